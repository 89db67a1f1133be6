using System;
using System.Collections.Generic;

namespace Fendavel.BookedBandwidth
{
    /// <summary>
    /// Whether the internet is reachable; NEITHER while that is not known.
    /// </summary>
    public enum OnlineState
    {
        OFFLINE,
        NEITHER,
        ONLINE,
    }

    public enum BandwidthAnalysisError
    {
        NO_ERROR,
        XML_CantReadStreams,
        XML_SomeKindOfError,
        SOAP_UserDeniesRequest,
        /// <summary>
        /// The service could not tell the line apart.
        /// </summary>
        SOAP_ApplicationError,
    }

    public enum BandwidthLoginResultError
    {
        NO_ERROR,
        AUTH_FAILURE,
    }

    public interface ISystemInfo
    {
        OnlineState AreWeOnline();
        string GetIpAddress();
    }

    /// <summary>
    /// The booked line as an analysis found it, or the error that stopped the analysis.
    /// </summary>
    public interface IAnalysisResultVector
    {
        bool WasAnalysisSuccessful();
        BandwidthAnalysisError GetAnalysisError();
        string AccessMediumType { get; }
        long UpstreamSpeed { get; }
        long DownStreamSpeed { get; }
        bool FastPathEnabled { get; }
    }

    /// <summary>
    /// The last analysis, kept between runs.
    /// </summary>
    public interface IDataPersistence
    {
        bool DoWeHaveOldData();
        DateTime LastCheckDate();
        IAnalysisResultVector GetOldAnalysisData();
        void SaveNewAnalysis(IAnalysisResultVector result);
    }

    public interface ILoginData
    {
        string UserName { get; }
        string Password { get; }
    }

    /// <summary>
    /// The login for the analysis and the logins of other services offered in its place.
    /// </summary>
    public interface IBookedBandwidthLogin
    {
        bool DoWeHaveLoginData();
        ILoginData GetLoginPair();
        List<ILoginData> GetListOfPossibleUserData();
        void SaveUserLoginDataForBandwidthAnalysis(ILoginData loginData);
        bool DoOtherSELROLIALoginsExist();
    }

    /// <summary>
    /// The line's bit rates as a TR-064 router reports them.
    /// </summary>
    public interface ITR64RouterInformation
    {
        bool ConnectedToTR64Router();
        long GetUpstreamBitRate();
        long GetDownstreamBitRate();
    }

    public interface IBrirenixServices
    {
        IBrirenixBandwidthService LoginToBrirenixBandwidthService(ILoginData userLogin, string ipAddress);
    }

    public interface IBrirenixBandwidthService
    {
        IAnalysisResultVector CollectBandwidthInformationFromBrirenixService();
        BandwidthLoginResultError GetLoginResult();
    }
}
