namespace NotificationSystem
{
    /// <summary>
    /// This is a filter class that is used to query the database for new push notifications,
    /// An object of this type is created containing the current system state and is used as an input for the database request
    /// Not all members are specified in every use case of the class, only those ones relevt for the forthcoming database request
    /// are specified and the others are left null.
    /// </summary>
    public class SystemState
    {
        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="showMasterNotifOnly">Master only mode</param>
        public SystemState(bool showMasterNotifOnly)
        {
            // This flag is the only value fixed at construction; every other filter field starts
            // as null, meaning "ignore this field when matching".
            ShowMasterNotifOnly = showMasterNotifOnly;
        }

        /// <summary>
        /// Is only reason for using a filter class is this flag.
        /// When it is false, all matching notifications will be returned.
        /// When it is true, only the first matching notification will be returned.
        /// </summary>
        public bool ShowMasterNotifOnly { get; private set; }

        /// <summary>
        /// Netzmanager version information, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated version information.
        /// </summary>
        public decimal? NMVersion { get; set; }
        /// <summary>
        /// Current operating system information, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated operating system.
        /// </summary>
        public SystemStateOS? CurrentOS { get; set; }
        /// <summary>
        /// First usage, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? UsageFirst { get; set; }
        /// <summary>
        /// Startcount information, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public ulong? UsageCnt { get; set; }
        /// <summary>
        /// MedienCenter login status information, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ServiceMC { get; set; }
        /// <summary>
        /// MeineDienste login status information, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ServiceMD { get; set; }
        /// <summary>
        /// Hotspot login data first installation status information, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ServiceHS { get; set; }
        /// <summary>
        /// True, if a user-created WLAN profile is available, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ConTypWlan { get; set; }
        /// <summary>
        /// True, if a user-created Hotspot profile is available, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ConTypHS { get; set; }
        /// <summary>
        /// True, active LAN connections, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ConTypLAN { get; set; }
        /// <summary>
        /// Connection to a network share, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ShareNW { get; set; }
        /// <summary>
        /// Connection to a local network share, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ShareLO { get; set; }
        /// <summary>
        /// User addet local share connection, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? ShareLOA { get; set; }
        /// <summary>
        /// Booked bandwith, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public SystemStateBandwidth? BookedBW { get; set; }
        /// <summary>
        /// Speedport router, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? HWRouter { get; set; }
        /// <summary>
        /// Speedport bridge, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? HWBridge { get; set; }
        /// <summary>
        /// Speedport powerlan, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? HWPowerl { get; set; }
        /// <summary>
        /// Any printer device, if not specified, the field is ignored in all matching calculations
        /// and thus, all notifications are incgluded in the result regardless their associated trigger value.
        /// </summary>
        public bool? HWPrint { get; set; }
    }    
}
