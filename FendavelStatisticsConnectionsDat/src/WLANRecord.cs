/*
 * A record holding a Guid key, an SSID and a profile name, all read-only to outside code.
 */
namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;

    public class WLANRecord
    {
        public Guid Key { get; private set; }

        public string SSID { get; private set; }
        public string ProfileName { get; private set; }
    }
}
