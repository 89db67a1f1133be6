/*
 * Holds one logged connection session: the user, the gateway, the network types, when it started
 * and ended, and how many bytes went each way. InitRecord fills a fresh record from an IConnection
 * and an ISystem. UpdateRecord later refreshes the end time, duration, types and byte counts, and
 * only for the same connection key. GetDataRow flattens the values in a fixed column order. The
 * class is marked Serializable so that the connection table can write and read its dictionary of
 * records.
 */
namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;
    using Fendavel.Transferrate;
    using Fendavel.CommonUtils;

    /// Represents a record in a DB. Has to specified as a Serializable class because it has 
    /// to be saved and loaded from the HDD. Be careful with implementing this class due to the 
    /// serialization facilities.
    [Serializable]
    public class ConnectionRecord
    {
        /// <summary>
        /// Cached hash of ConnectionKey, set in InitRecord. Records that share a connection key
        /// share this hash even though their Key values differ.
        /// </summary>
        private int _hashcode;

        public Guid Key { get; private set; }
        public string ConnectionKey { get; private set; }

        public WideAreaNetworkType WideConnectionType { get; private set; }
        public LocalAreaNetworkType LocalConnectionType { get; private set; }

        public string GateWayIP { get; private set; }
        public string GateWayMACAddress { get;  private set; }

        public long StartTime { get; private set; }
        public long EndTime { get; private set; }
        /// <summary>
        /// EndTime minus StartTime, in the units ISystem.GetCurrentTime returns. It is 0 until the
        /// first update.
        /// </summary>
        public long Duration { get; private set; }

        public ulong SessionNo { get; private set; }

        public long UploadedVolumeInBytes { get; private set; }
        public long DownloadVolumeInBytes { get; private set; }
        public string ConnectionName { get; private set; }
        public string UserName { get; private set; }

        public object[] GetDataRow()
        {
            // Consumers of this row get the values in this order: key, connection key, WAN type,
            // LAN type, gateway IP and MAC, start, end, duration, session, upload, download,
            // connection name, user name.
            return new object[] { Key, ConnectionKey, WideConnectionType, LocalConnectionType, 
                                    GateWayIP, GateWayMACAddress, StartTime, EndTime, Duration,
                                    SessionNo, UploadedVolumeInBytes, DownloadVolumeInBytes, 
                                    ConnectionName, UserName };
        }

        /// Empty constructor needed for serialization methods
        public ConnectionRecord() { }

        /// Constructor to set initial values 
        public ConnectionRecord(IConnection connection, ISystem system)
        {
            InitRecord(connection, system);
        }

        /// Copy constructor
        public ConnectionRecord(ConnectionRecord rValue)
        {
            Key = rValue.Key;
            ConnectionKey = rValue.ConnectionKey;

            WideConnectionType = rValue.WideConnectionType;
            LocalConnectionType = rValue.LocalConnectionType;

            GateWayIP = rValue.GateWayIP;
            GateWayMACAddress = rValue.GateWayMACAddress;

            StartTime = rValue.StartTime;
            EndTime = rValue.EndTime;
            Duration = rValue.Duration;
            
            SessionNo = rValue.SessionNo;

            UploadedVolumeInBytes = rValue.UploadedVolumeInBytes;
            DownloadVolumeInBytes = rValue.DownloadVolumeInBytes;

            ConnectionName = rValue.ConnectionName;
            UserName = rValue.UserName;
        }

        /// Factory method to create a new connection record
        public static ConnectionRecord Create(IConnection connection, ISystem system)
        {
            return new ConnectionRecord(connection, system);
        }

        /// Initializes a new connection record
        public void InitRecord(IConnection connection, ISystem system)
        {
            // Both arguments must be non-null. The connection key must also be non-null, because
            // its hash is taken right after it is read.
            ParameterTester.TestObjectArgumentsOnNull(connection, system);

            Key = system.CreateGUID();
            ConnectionKey = connection.GetConnectionKey();
            _hashcode = ConnectionKey.GetHashCode();
            StartTime = system.GetCurrentTime();
            SessionNo = system.GetSessionNo();
            ConnectionName = connection.GetName();
            UserName = system.GetUserName();

            // The gateway address and MAC are kept as their ToString text, not as the returned
            // objects.
            GateWayIP = connection.GetGateWayIPAddress().ToString();
            GateWayMACAddress = connection.GateWayMACAddress().ToString();

            WideConnectionType = connection.GetWideAreaConnectionType();
            LocalConnectionType = connection.GetLocalAreaConnectionType();

            UploadedVolumeInBytes = 0;
            DownloadVolumeInBytes = 0;
            Duration = 0;
        }

        /// Updates a connection record
        public void UpdateRecord(IConnection connection, ISystem system)
        {
            // Keeps a record from taking another connection's data. DatabaseManager compares keys
            // before it calls this, so the throw only signals a caller passing the wrong
            // connection.
            if (connection.GetConnectionKey() != ConnectionKey)
            {
                throw new ArgumentException("Wrong connection specified!");
            }

            EndTime = system.GetCurrentTime();
            // For example, StartTime 1000 and a current time of 4000 give EndTime 4000 and
            // Duration 3000. Each update recomputes from the fixed StartTime, so the duration
            // never adds up across calls.
            Duration = EndTime - StartTime;
            WideConnectionType = connection.GetWideAreaConnectionType(); // update because test may done on wlan connect
            LocalConnectionType = connection.GetLocalAreaConnectionType();
            // The byte counts replace the earlier ones rather than being summed, so the record
            // holds the interface counters read at the last update.
            UploadedVolumeInBytes = connection.GetNetworkInterfaceStatistics().GetSentBytes();
            DownloadVolumeInBytes = connection.GetNetworkInterfaceStatistics().GetReceivedBytes();

        }

        /// Hashcode of this record. Should not be overriden as it is used from the database.
        public override int GetHashCode()
        {
            // Returns the connection key's hash cached by InitRecord. A record made with the
            // parameterless constructor and never initialised returns 0.
            return _hashcode;
        }
    }
}
