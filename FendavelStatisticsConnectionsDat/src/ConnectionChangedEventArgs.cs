/*
 * Defines the event signature and argument type used to announce a new or changed connection.
 */
namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;

    using Fendavel.CommonUtils;
    using Fendavel.Transferrate;
   
    /// delegate for connection changed events
    public delegate void ConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs eventArgs);

    public class ConnectionChangedEventArgs : EventArgs
    {
        public ConnectionChangedEventArgs(IConnection newConn)
        {
            // Throws for a null connection, so handlers can rely on NewConnection being set.
            ParameterTester.TestObjectArgumentsOnNull(newConn);
            NewConnection = newConn;
        }
        public IConnection NewConnection { get; private set; }
    }
}
