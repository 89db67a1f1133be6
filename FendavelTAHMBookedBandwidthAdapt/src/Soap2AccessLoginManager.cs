/*
 * Logs a user into the remote access-information service and queries it for the line's access
 * data. LoginToBrirenixBandwidthService creates a BrirenixBandwidthService whose constructor
 * fetches a security token at once. An authentication failure is recorded and exposed through
 * GetLoginResult instead of being thrown. CollectBandwidthInformationFromBrirenixService then
 * attaches that token to a SOAP request for the given IP address and maps the returned status code
 * to a BandwidthAnalysisError. On success it parses the returned key/value fields into an
 * IAnalysisResultVector. The token and service URLs come from application settings, with built-in
 * fallbacks.
 */
using System;
using System.Configuration;

using com.brirenix.selrolia.sts.client.util;
using com.brirenix.idm.sts.library;
using com.brirenix.idm.sts.library.util;


using Fendavel.MSystemHlp;
using Fendavel.BookedBandwidth;

using Fendavel.CommonUtils;
using Fendavel.MSystemHlp.Web;
using Fendavel.MSystemHlp.SELROLIA.Soap2Access;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Security.Tokens;



namespace Fendavel.TAHM.BookedBandwidthAdaptor
{
    /// <summary>
    /// Subclass contains the login into the soap2access service
    /// </summary>
    public class Soap2AccessLoginManager : IBrirenixServices
    {
        private ITraceFactory _tFactory;

        private Soap2AccessLoginManager(ITraceFactory tFactory)
        {
            ParameterTester.TestObjectArgumentsOnNull(tFactory);
            _tFactory = tFactory;
        }

        public static IBrirenixServices Create(ITraceFactory tFactory)
        {
            return new Soap2AccessLoginManager(tFactory);
        }

        public IBrirenixBandwidthService LoginToBrirenixBandwidthService(ILoginData userLogin, String ipAddress)
        {
            ParameterTester.TestObjectArgumentsOnNull(userLogin);
            // Each call performs a fresh token request; the returned object keeps that token for
            // later queries.
            return BrirenixBandwidthService.DoLogin(userLogin, _tFactory, ipAddress);
        }

        private static String _serviceID = "http://s2a.p3gw.t-online.de";
        /// <summary>
        /// Static initializers run once per process, so later changes to these app settings are not
        /// picked up.
        /// </summary>
        private static String _tokenServiceURL = ConfigurationManager.AppSettings["Soap2AccessTokenServiceURL"] ?? "https://sts.idm.brirenix.com/TokenService";
        private static String _serviceURL = ConfigurationManager.AppSettings["Soap2AccessServiceURL"] ?? "https://gateway.developer.brirenix.com/p3gw-mod-soap2access/services/soap2access";
        private static String _domain = "t-online.de";
        private static String _profile = "profil1";

        // THE FOLLOWING CODE REPRESENTS THE LOGIN TO THE SERVICE
        public class BrirenixBandwidthService : IBrirenixBandwidthService
        {
            /// <summary>
            /// Stays NO_ERROR unless the token request raised AuthenticationFailure.
            /// </summary>
            private BandwidthLoginResultError _loginError;

            ITraceFactory _tFactory; ITrace _tracer; String _ipAddress;

            /// <summary> represents the security token which is needed for soap login </summary>
            com.brirenix.idm.sts.library.SecurityToken _token;

            public static IBrirenixBandwidthService DoLogin(ILoginData loginData, ITraceFactory tFactory, String ipAddress)
            {
                return new BrirenixBandwidthService(loginData, tFactory, ipAddress);
            }

            private BrirenixBandwidthService(ILoginData userLogin, ITraceFactory tFactory, String ipAddress)
            {
                _loginError = BandwidthLoginResultError.NO_ERROR;
                ParameterTester.TestObjectArgumentsOnNull(userLogin, tFactory);
                ParameterTester.TestStringArgumentsOnNullOrEmpty(ipAddress);
                _tFactory = tFactory;
                _ipAddress = ipAddress;
                _tracer = tFactory.GetDebugTracer();

                try
                {
                    _tracer.Writeline("Fetching security token for SOAP service.");
                    // The user name is cut at '@' before the request, and the domain and password
                    // are passed separately. Exceptions other than AuthenticationFailure leave the
                    // constructor and reach whoever called DoLogin.
                    _token = STSHelper.GetToken(_tokenServiceURL,
                                                _serviceID,
                                                ParseUserString(userLogin.UserName),
                                                _domain,
                                                userLogin.Password,
                                                true);
                }
                catch (AuthenticationFailure)
                {
                    // _token stays null here. A later data request then fails inside
                    // GetFieldsViaSOAP and is reported as XML_SomeKindOfError.
                    _loginError = BandwidthLoginResultError.AUTH_FAILURE;
                }
            }

            public IAnalysisResultVector CollectBandwidthInformationFromBrirenixService()
            {
                try
                {
                    KeyValueType[] fields = null;
                    // Fields are only parsed when the status maps to NO_ERROR; otherwise the
                    // mapped error is returned and the fields are discarded.
                    BandwidthAnalysisError error = GetFieldsViaSOAP(out fields);
                    if (error == BandwidthAnalysisError.NO_ERROR)
                    {
                        return AnalysisResultVector.Create(fields);
                    }
                    return AnalysisResultVector.Create(error);
                }
                catch (Exception)
                {
                    // Any exception during proxy lookup, token use or the SOAP call becomes a
                    // generic failed result instead of propagating.
                    return AnalysisResultVector.Create(BandwidthAnalysisError.XML_SomeKindOfError);
                }
            }

            public BandwidthLoginResultError GetLoginResult()
            {
                return _loginError;
            }

            /// <summary> Removes @ and everything behind </summary>
            private String ParseUserString(String userName)
            {
                // Example: "name@domain" becomes "name". A name without '@' comes back unchanged,
                // and a leading '@' yields an empty string.
                if (userName.Contains("@"))
                {
                    userName = userName.Substring(0, userName.IndexOf("@"));
                }
                return userName;
            }

            /// <summary> Creates a web proxy for soap beeing up </summary>
            private System.Net.IWebProxy GetWebProxy()
            {
                InternetProxySettings ipSettings = null;
                // Builds the proxy for the service URL from the proxy settings this helper
                // reports.
                IpRoutingHelper.GetConnProxySettings(null, out ipSettings);
                return ipSettings.GenerateWebProxy4(new Uri(_serviceURL));
            }

            /// <summary>
            /// This method sends a session setup soap query to the soap2access web service and collects the results.
            /// </summary>
            /// <param name="fields">A set of fields sent from the soap2access service.</param>
            /// <returns>The error enum value indicating the actual success status. Check it by comparison to BandwidthAnalysisError.NO_ERROR</returns>
            private BandwidthAnalysisError GetFieldsViaSOAP(out KeyValueType[] fields)
            {
                String details;
                Soap2AccessService soap2AccessService = new Soap2AccessService();
                soap2AccessService.Url = _serviceURL;
                soap2AccessService.Proxy = GetWebProxy();

                // The token is serialized to XML text and wrapped as a SAML token so it can travel
                // in the request's security header.
                Microsoft.Web.Services3.Security.Tokens.SecurityToken trustToken = new SamlToken(_token.SerializeAsText("text/xml"));
                soap2AccessService.RequestSoapContext.Security.Tokens.Add(trustToken);

                _tracer.Writeline("Requesting soap2access (Bandbreitenanalyse) infos ...");
                ResultStatus resultStatus = soap2AccessService.getAccessInfo(_ipAddress, _profile, out details, out fields);
                _tracer.Writeline("soap2acces result value: {0}, result string: {1}", resultStatus.statusCode, resultStatus.statusMessage);

                // Removes the token from the request context once the answer has arrived.
                soap2AccessService.RequestSoapContext.Security.Tokens.Clear();

                // Mapping order: "0000" means success, and "0004" and "0100" map to their specific
                // errors. Any other code falls through to the field-count check.
                if (String.Equals(resultStatus.statusCode, "0000"))
                {
                    return BandwidthAnalysisError.NO_ERROR;
                }

                // 0004 User denies the request because it does not fit the profile
                if (String.Equals(resultStatus.statusCode, "0004"))
                {
                    return BandwidthAnalysisError.SOAP_UserDeniesRequest;
                }

                // 0100 Applikationsfehler
                // "Linienkennung im DSLAM nicht hinreichend eindeutig identifizierbar" folgt immer
                if (String.Equals(resultStatus.statusCode, "0100"))
                {
                    return BandwidthAnalysisError.SOAP_ApplicationError;
                }

                // For an unrecognised status code, an empty field array is reported as
                // XML_CantReadStreams and a non-empty one as XML_SomeKindOfError.
                if (fields.Length == 0)
                {
                    return BandwidthAnalysisError.XML_CantReadStreams;
                }
                else
                {
                    return BandwidthAnalysisError.XML_SomeKindOfError;
                }
            }
        }
    }
}
