namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;
    using System.Collections.Generic;

    using Fendavel.Transferrate;

    /// delegate used for result handling in the connection database
    public delegate void UseResultDelegate(IEnumerable<ConnectionRecord> result);

    /// interface to get a basic understanding what is required of a statistics object
    public interface IStatisticsDatabase : IDisposable, IStatisticsSignals
    {
        void DoQuery(bool kabelgebunden, bool funknetzwerk, bool isdn, bool hotspot, DateTime begin, DateTime end, 
            UseResultDelegate resultDelegate);
        /// <summary>
        /// Covers all records from DateTime.MinValue up to the current time.
        /// </summary>
        void DoQuery(bool kabelgebunden, bool funknetzwerk, bool isdn, bool hotspot, 
            UseResultDelegate resultDelegate);

        ConnectionRecord GetRecordForCurrentSession();
        void SaveDatabase();

        event ConnectionChangedEventHandler ConnectionChanged;
    }
}
