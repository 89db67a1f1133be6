using System;
using Fendavel.MSystemHlp.Container;

namespace NotificationSystem
{
    /// <summary>
    /// Base class of Network Notification (printers, devices,...), NotificationPrioBase is not extended!
    /// </summary>
    public abstract class NetworkNotification
    {
        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="messageType">NetworkMessageType</param>
        /// <param name="cMIOBBaseGuid">guid of the device</param>
        /// <param name="name">name of device, printer or share</param>
        public NetworkNotification(NetworkNotificationType messageType, Guid cMIOBBaseGuid, string name)
        {
            // Network notifications do not derive from NotificationPrioBase, so they carry no
            // priority, delay or lifetime values.
            MessageType = messageType;
            CMIOBBaseGuid = cMIOBBaseGuid;
            // Name may be null; DeviceNotification always passes null here.
            Name = name;
        }

        /// <summary>
        /// Type of the network notification
        /// </summary>
        public NetworkNotificationType MessageType { get; private set; }
        /// <summary>
        /// Icon of the notification
        /// </summary>
        public NotificationIconType? Image { get; set; }
        /// <summary>
        /// Singular Name of the MessageType, used for list headers.
        /// </summary>        
        public string MessageTypeFriendlyNameSingular { get; set; }
        /// <summary>
        /// Plural Name of the device. Used when multiple devices of the same MessageType exist.
        /// </summary>
        public string MessageTypeFriendlyNamePlural { get; set; }
        /// <summary>
        /// Globally Unique ID of the device
        /// </summary>
        public Guid CMIOBBaseGuid { get; set; }
        /// <summary>
        /// Name of the device / share / printer
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Notification type to handle the device list
    /// </summary>
    public class DeviceNotification : NetworkNotification
    {
        /// <summary>
        /// Constructor of the class which handles the devices
        /// </summary>
        /// <param name="cMIOBBaseGuid">guid of the device</param>
        public DeviceNotification(Guid cMIOBBaseGuid) : base(NetworkNotificationType.Device, cMIOBBaseGuid, null) { }
    }

    /// <summary>
    /// Notification type to handle the printer list
    /// </summary>
    public class PrinterNotification : NetworkNotification
    {
        /// <summary>
        /// Constructor of the notification class which handles the printers
        /// </summary>
        /// <param name="CMIOBBaseGuid">guid of the printer</param>
        /// <param name="printerName">name of the printer</param>
        public PrinterNotification(Guid CMIOBBaseGuid, string printerName) : base(NetworkNotificationType.Printer, CMIOBBaseGuid, printerName) { }
    }

    /// <summary>
    /// Notification type to handle the share list
    /// </summary>
    public class ShareNotification : NetworkNotification
    {
        /// <summary>
        /// Constructor of the notification class which handles the shares
        /// </summary>
        /// <param name="CMIOBBaseGuid">guid of the share</param>
        /// <param name="shareName">share name</param>
        public ShareNotification(Guid CMIOBBaseGuid, string shareName) : base(NetworkNotificationType.Share, CMIOBBaseGuid, shareName) { }
    }
}


namespace NotificationSystem
{
    /// <summary>
    /// Group key for network status notifications. Device is 0, Share 1, Printer 2.
    /// </summary>
    public enum NetworkNotificationType : uint
    {
        Device = 0,
        Share,
        Printer,
    };

    public delegate void NetworkNotificationChangedEventHandler(object sender, NetworkNotificationChangedEventArgs args);

}
