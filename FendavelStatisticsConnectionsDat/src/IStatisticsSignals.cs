/*
 * Calls that feed statistics: a connection seen, its end, and pruning of records before a date.
 */
namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;

    using Fendavel.Transferrate;

    public interface IStatisticsSignals
    {
        void SignalConnection(IConnection connection);
        void SignalConnectionEnd();
        void ClearOldRecords(DateTime olderThan);
    }
}
