/*
 * Host-supplied queries about the OS, user, login state, existing profiles, shares, devices and
 * booked bandwidth. NotificationQueueManager passes an implementation to PushInfoGenerator.Init
 * when the push generator is started.
 */
using Fendavel.MSystemHlp;

namespace NotificationSystem
{
    public interface IPushinfoDataCallback
    {
        SystemStateOS GetOS();
        decimal GetNetzmanagerVersion();

        string GetCurrentUser();

        bool ShowMasterNotifOnly();
        bool MedienCenterLoginStatusValidated();
        bool MeineDiensteLoginStatusValidated();
        bool HotspotLoginDataExists();
        /// <summary>
        /// Counted as an unsigned 64-bit value, so it cannot be negative.
        /// </summary>
        ulong NumberOfNetzmanagerStarts();
        bool IsFirstUse();
        bool UserCreatedWLanProfileExists();
        bool UserCreatedHotspotProfileExists();
        bool ActiveLANConnectionExists();
        bool NetworkShareExists();
        bool LocalShareExists();
        bool UserCreatedLocalShareExists();
        bool SpeedportRouterExists();
        bool SpeedportBridgeExists();
        bool SpeedportPowerlanExists();
        bool NetworkPrinterExists();
        SystemStateBandwidth GetBookedBandwidth();
    }
}
