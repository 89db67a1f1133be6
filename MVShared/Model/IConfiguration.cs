/*
 * Declares the program's settings as read-write properties: a start counter, the values kept from
 * the last bandwidth analysis, and a user name, password and login-check result for each of three
 * sign-in secured services.
 */
using System;

namespace MVShared.Model
{
    /// <summary>
    /// Result of the last login check of a sign-in secured service.
    /// </summary>
    public enum SELROLIAServicesLoginVerificationStatus
    {
        /// <summary>
        /// The first member has value 0, so a status that was never set reads as NOT_VERIFIED.
        /// </summary>
        NOT_VERIFIED,
        SUCCESSFUL,
        FAILED,
    }

    /// <summary>
    /// The program's settings.
    /// </summary>
    public interface IConfiguration
    {
        ulong NumberOfNetzmanagerStarts { get; set; }

        DateTime LastBandbreitenAnalyse { get; set; }
        string LastAccessType { get; set; }
        long LastUpstream { get; set; }
        long LastDownstream { get; set; }
        bool LastFastPathEnabled { get; set; }

        string BandbreitenAnalyseUser { get; set; }
        string BandbreitenAnalysePassword { get; set; }
        /// <summary>
        /// Each service pairs its own user and password with its own login status.
        /// </summary>
        SELROLIAServicesLoginVerificationStatus BandbreitenAnalyseLoginStatus { get; set; }
        string MeineDiensteUser { get; set; }
        string MeineDienstePassword { get; set; }
        SELROLIAServicesLoginVerificationStatus MeineDiensteLoginStatus { get; set; }
        string MedienCenterUser { get; set; }
        string MedienCenterPassword { get; set; }
        SELROLIAServicesLoginVerificationStatus MedienCenterLoginStatus { get; set; }
    }
}
