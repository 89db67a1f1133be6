/*
 * Supplies and stores the credentials for the bandwidth analysis, reading and writing them through
 * the shared configuration object. The analysis's own stored login counts as present only when its
 * status flag in the configuration is SUCCESSFUL. Credentials from two other services are offered
 * as alternatives when their own status flags are SUCCESSFUL. Saving a chosen pair writes user,
 * password and a SUCCESSFUL status back into the configuration.
 */
using System;
using System.Collections.Generic;

using Fendavel.BookedBandwidth;
using Fendavel.CommonUtils;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp.Web;
using MVShared.Model;


namespace Fendavel.TAHM.BookedBandwidthAdaptor
{
    /// <summary>
    /// This class is the Adaptor for providing login data to the Bandwidth Analysis Dialog
    /// </summary>
    public class BandwidthLoginData : IBookedBandwidthLogin
    {
        private ITrace _tracer;
        private IConfiguration _configuration;

        private BandwidthLoginData(ITrace tracer, IConfiguration configuration)
        {
            ParameterTester.TestObjectArgumentsOnNull(tracer, configuration);
            _tracer = tracer;
            _configuration = configuration;
        }

        public static IBookedBandwidthLogin Create(ITrace tracer, IConfiguration configuration)
        {
            return new BandwidthLoginData(tracer, configuration);
        }

        public Boolean DoWeHaveLoginData()
        {
            // Only the status flag is checked, not whether the user name or password are filled.
            return _configuration.BandbreitenAnalyseLoginStatus 
                == SELROLIAServicesLoginVerificationStatus.SUCCESSFUL;
        }

        public ILoginData GetLoginPair()
        {
            // Reads whatever is stored, even when DoWeHaveLoginData is false.
            return LoginData.Create(_configuration.BandbreitenAnalyseUser, _configuration.BandbreitenAnalysePassword);
        }

        public List<ILoginData> GetListOfPossibleUserData()
        {
            List<ILoginData> result = new List<ILoginData>();

            // The order is fixed: the MeineDienste pair comes first, then MedienCenter. The list
            // is empty when neither status is SUCCESSFUL.
            if (_configuration.MeineDiensteLoginStatus == SELROLIAServicesLoginVerificationStatus.SUCCESSFUL)
            {
                result.Add(LoginData.Create(_configuration.MeineDiensteUser, _configuration.MeineDienstePassword));
            }
            if (_configuration.MedienCenterLoginStatus == SELROLIAServicesLoginVerificationStatus.SUCCESSFUL)
            {
                result.Add(LoginData.Create(_configuration.MedienCenterUser,_configuration.MedienCenterPassword));
            }

            return result;
        }

        public void SaveUserLoginDataForBandwidthAnalysis(ILoginData loginData)
        {
            // A null loginData throws here, before anything is written.
            _configuration.BandbreitenAnalyseUser = loginData.UserName;
            _configuration.BandbreitenAnalysePassword = loginData.Password;
            // The status becomes SUCCESSFUL without contacting any service, so DoWeHaveLoginData
            // returns true from now on.
            _configuration.BandbreitenAnalyseLoginStatus = SELROLIAServicesLoginVerificationStatus.SUCCESSFUL;
        }

        public Boolean DoOtherSELROLIALoginsExist()
        {
            // True exactly when GetListOfPossibleUserData would return at least one entry.
            return _configuration.MedienCenterLoginStatus == SELROLIAServicesLoginVerificationStatus.SUCCESSFUL
                || _configuration.MeineDiensteLoginStatus == SELROLIAServicesLoginVerificationStatus.SUCCESSFUL;
        }

        /// <summary>
        /// Immutable credential pair: the setters and constructor are private, so only Create can
        /// build one, using an object initializer that is allowed inside the class.
        /// </summary>
        private class LoginData : ILoginData
        {
            public string UserName
            {
                get;
                private set;
            }

            public string Password
            {
                get;
                private set;
            }

            private LoginData()
            {
            }

            public static ILoginData Create(string username, string password)
            {
                return new LoginData{UserName = username, Password = password};
            }
        }
    }
}
