using System;

namespace NotificationSystem
{
    /// <summary>
    /// Zero is not a member, so a default value matches no type. Push notifications sit at 100,
    /// apart from the system types 1 to 8.
    /// </summary>
    public enum NotificationType : uint
    {
        OnlineNotification = 1,
        HotSpotWithCredentialsNotification = 2,
        HotSpotWithoutCredentialsNotification = 3,
        SELROLIAServicesNotification = 4,
        SELROLIAServiceAuthenticationFailedNotification = 5,
        NMUpdateNotification = 6,
        HotSpotSessionAliveErrNotification = 7,
        SELROLIAServiceBandwidthLoginFailedNotification = 8,

        /// <summary>
        /// A MessageType equal to this routes clicks, closes and pull-backs to the push info
        /// generator. The object is then cast with as PushNotification.
        /// </summary>
        PushNotification = 100,
    };

    public delegate void NotificationChangedEventHandler(object sender, NotificationChangedEventArgs args);

    /// <summary>
    /// Backed by ulong so the custom range can reach ulong.MaxValue - 1. Values are explicit, so
    /// inserting a member never shifts stored numbers. Built-in icons lie from NMImageMin 0 to
    /// NMImageMax 499, custom images start at 500, and ulong.MaxValue is reserved for DefaultIcon.
    /// </summary>
    public enum NotificationIconType : ulong
    {
        NMImageMin = 0,
        VerbUebersicht = 1,
        Netzwerkuebersicht = 2,
        Freigabe = 3,
        Netzwerkfreigabe = 4,
        RouterEinst = 5,
        Infos = 6,
        Hilfe = 7,
        Einstellungen = 8,
        VerbEinrichten = 9,
        MediaCenter = 10,
        Webcam = 11,
        MeineDienste = 12,
        /// <summary>
        /// Easy Support (Ferndiagnose) Icon
        /// </summary>
        EasySupport = 13,
        WlanChannel = 14,
        BandbreitenAnalyse = 15,
        StatusCheck = 16,

        //Neue Icons
        /// <summary>
        /// Win PC and Mac PC
        /// </summary>
        Computer = 17,
        /// <summary>
        /// Modem Router (7200, 7240, 7440)
        /// </summary>
        ModemRouter = 18,
        /// <summary>
        /// WLAN Router (7113)
        /// </summary>
        WLANRouter = 19,
        /// <summary>
        /// Hotspot Icon 
        /// </summary>
        HotSpot = 20,
        /// <summary>
        /// Settopbox
        /// </summary>
        Settopbox = 21,
        /// <summary>
        /// Konsole (xXXX, Wii, ...)
        /// </summary>
        Konsole = 22,
        /// <summary>
        /// Scanner
        /// </summary>
        Scanner = 23,
        /// <summary>
        /// Drucker (Multifunction Device)
        /// </summary>
        Drucker = 24,
        /// <summary>
        /// Kamera (VoIP)
        /// </summary>
        Kamera = 25,
        /// <summary>
        /// Netzwerk laufwerk
        /// </summary>
        CDLaufwerk = 26,
        /// <summary>
        /// PowerLAN
        /// </summary>
        PowerLan = 27,

        /// <summary>
        /// Verbunden (LAN, WLAN)
        /// </summary>
        Verbunden = 28,

        GerHinzufue = 29, 
        GemeinDateien = 30, 
        Ordner = 31,
        NuetzLinks = 32,
        Ferndiagnose = 33,

        TV = 34,
        Radio = 35,
        /// <summary>
        /// Nutzungsstatistik / Bandbreitenauslastung
        /// </summary>
        Statistik = 36,
        OK = 37,
        Achtung = 38,
        Fehler = 39,
        Mail = 40,

        BerechtigungenFreigabe = 41,
        ///---START_AVM_ROUTER---
        AVMRouter_7170 = 42,
        AVMRouter_7270 = 43,

        ///---START_AVM_REPEATER---
        Bridge_w100 = 44,
        Bridge_w101 = 45,
        Bridge_w102 = 46,

        Router_303v = 47,
        Router_502v = 48,
        Router_503v = 49,
        Router_504v = 50,
        Router_700v = 51,
        Router_701v = 52,
        Router_720v = 53,
        Router_721v = 54,
        Router_722v = 55,
        Router_723v = 56,
        Router_900v = 57,
        Router_920v = 58,
        Router_921v = 59,


        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "Eigene Dateien"<br/>
        /// "Eigener Computer"<br/>
        /// </summary>  
        EigenerComputer = 60,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "WLAN-Verbindung"<br/>
        /// </summary>  
        WLANVerbindung = 61,


        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "freigegebener Ordner"<br/>
        /// </summary>  
        OrdnerFreigabe = 62,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "NetzZugangAendern"<br/>
        /// </summary>  
        NetZugangAendern = 63,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "LAN-Verbindung"<br/>
        /// </summary>  
        LANVerbindung = 64,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "HotSpotTrennen"<br/>
        /// </summary>  
        HotSpotTrennen = 65,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "Einwahlverbindung"<br/>
        /// </summary>  
        Einwahlverbindung = 66,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "NeueVerbindung"<br/>
        /// </summary>  
        NeueVerbindung = 67,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "HotSpot online 3"<br/>
        /// </summary>  
        HotSpotOnline = 68,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "WebSuche"<br/>
        /// </summary>  
        WebSuche = 69,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "In Umgebung suchen"<br/>
        /// </summary>  
        HotSpotUmgebung = 70,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "WLAN WPS"<br/>
        /// </summary>
        WlanWPS = 71,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "HotSpotAktualisieren"<br/>
        /// </summary>  
        HotSpotAktualisieren = 72,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "HotSpotWählen"<br/>
        /// </summary>  
        HotSpotTarif = 73,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "WLAN Netzwerke anzeigen"<br/>
        /// </summary>  
        VerbNetzwerke = 74,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "EigenerComputerWithX"<br/>
        /// </summary>  
        EigenerComputerWithX = 75,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "EigenerComputerWithQuestionmark"<br/>
        /// </summary>  
        EigenerComputerWithQuestionmark = 76,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "ModemRouterWithX<br/>
        /// </summary>  
        ModemRouterWithX = 77,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "ModemRouterWithQuestionmark"<br/>
        /// </summary>  
        ModemRouterWithQuestionmark = 78,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "ModemRouterWithInfo"<br/>
        /// </summary>  
        ModemRouterWithInfo = 79,

        /// <summary>
        /// Diese Kategorie soll auf dem Desktop genutzt werden:
        /// "USBFestplatte"<br/>
        /// </summary>  
        USBFestplatte = 80,
        USBStick = 81,
        NAS = 82,
        DruckerEinbinden = 83,
        DruckerStandard = 84,
        NichtVerbunden = 85,
        Aktualisieren = 86,
        VerschlWPA = 87,
        AnsWechsel = 88,
        OrdnerOeffnen = 89,
        UnbekanntesNetzwerkgeraet = 90,
        UnbekanntesNetzwerkgeraetWithX = 91,
        UnbekanntesNetzwerkgeraetWithQuestionmark = 92,
        OrdnerFilm = 93,
        OrdnerMusik = 94,
        OrdnerBilder = 95,
        Entfernen = 96,
        WinMedienFreig = 97,
        Einbinden = 98,
        FunkEinst = 99,
        TelefonieEinst = 100,
        SicherStatus = 101,
        Systemanalyse = 102,
        VerbTest = 103,
        VerbTestFailed = 104,
        Status_gruen = 105,
        Status_gelb = 106,
        Status_rot = 107,
        OnlineHilfe = 108,
        Produkte = 109,
        WLANSuchen = 110,
        HotSpotSuchen = 111,
        BlauPfeil1 = 112,
        WLANFehlerAusrufezeichen = 113,
        WLANFehlerHaken = 114,
        LANFehlerAusrufezeichen = 115,
        LANFehlerHaken = 116,
        Calendar = 117,
        Hinweis = 118,
        Nutzungskontrolle = 119,
        CloseSymWithBorder = 120,
        MaxSym = 121,
        MinSym = 122,
        CloseSymRed = 123,
        GruenerHaken = 124,

        Repeater_w100 = 125,
        AVMRouter_7390 = 126,
        Router_LTE = 127,
        LGNas = 128,
        Router_724v = 129,


        /// <summary>
        /// Built-in icons must stay below this bound. The highest one in use is 129, so the next
        /// free value is 130.
        /// </summary>
        NMImageMax = 499,

        /// <summary>
        /// Mini:
        /// jpg from Updateserver into ResourcesTemp
        /// pass-thru certain jpgs into iconlist (via applicable AggregateIconsXX.dll to be found in ExternalIcons (Themes Install Dir))
        /// </summary>
        CustomImageMin = 500,
        /// <summary>
        /// Ending one below ulong.MaxValue keeps DefaultIcon out of the custom range.
        /// </summary>
        CustomImageMax = ulong.MaxValue - 1,

        DefaultIcon = ulong.MaxValue,
    }

    /// <summary>
    /// Each member is one bit, from bit 0 to bit 17, so missing items combine with OR. For example,
    /// NMVersion | CurrentOS is 0x3, and all members together are 0x3FFFF. None is 0 and means
    /// nothing is missing. Test single items with a mask or HasFlag, not equality.
    /// </summary>
    [Flags]
    public enum SystemStateMissingData : uint
    {
        None = 0x0,

        NMVersion = (1u << 0),
        CurrentOS = (1u << 1),
     
        UsageFirst = (1u << 2),
        UsageCnt = (1u << 3),
     
        ServiceMC = (1u << 4),
        ServiceMD = (1u << 5),
        ServiceHS = (1u << 6),
     
        ConTypWlan = (1u << 7),
        ConTypHS = (1u << 8),
        ConTypLAN = (1u << 9),
     
        ShareNW = (1u << 10),
        ShareLO = (1u << 11),
        ShareLOA = (1u << 12),
     
        BookedBW = (1u << 13),
     
        HWRouter = (1u << 14),
        HWBridge = (1u << 15),
        HWPowerl = (1u << 16),
        /// <summary>
        /// Bit 17 is the highest in use, so a new item takes 1u &lt;&lt; 18.
        /// </summary>
        HWPrint = (1u << 17),    
    
    };

    /// <summary>
    /// Named versions count up from 0. WinFut sits at uint.MaxValue, above any value appended after
    /// Win7.
    /// </summary>
    public enum SystemStateOS : uint
    {
        WinXP = 0,
        WinVista,
        Win7,
        WinFut = uint.MaxValue,
    }

    /// <summary>
    /// Steps count up from _1M at 0 to _50M at 4. _Hi is 65535 even though the type is uint,
    /// leaving room for more steps below it. _Undef at uint.MaxValue stays above every step.
    /// </summary>
    public enum SystemStateBandwidth : uint
    {
        _1M = 0,
        _6M,
        _16M,
        _25M,
        _50M,
        _Hi = ushort.MaxValue,

        _Undef = uint.MaxValue
    }

    /// <summary>
    /// Ready is 0, so an unset field of this type reads as Ready. NotOpen is 1.
    /// </summary>
    public enum PushInfoDBState : int
    {
        Ready = 0,
        NotOpen,

        OpenInProgress,
        SearchOrEditInProgress,
        UpdateInProgress,
        CloseInProgress
    }

}
