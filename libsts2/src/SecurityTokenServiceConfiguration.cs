/*
 * Read-only source of settings for the token service. It covers the STS endpoint, issuer name and
 * certificate file, the SAM endpoint and app credentials, and test-mode switches with sample token
 * paths. It also supplies session-to-user-name mappings, token cache limits, the
 * signature-validation policy, a service id and HTTP proxy settings.
 */
using System;
using com.brirenix.idm.sts.library.util;

namespace com.brirenix.idm.sts.library {
    /// <summary>
    /// Configuration Interface for SecurityTokenService
    /// </summary>
    public interface SecurityTokenServiceConfiguration {
        #region Token Service Endpoint
        String GetSTSEndpointAddress();
        String GetSTSIssuerName();
        String GetSTSCertificateFile();
        #endregion

        #region SAM Configuration
        String GetSAMEndpointAddress();
        String GetSAMAppId();
        /// <summary>
        /// The secret is returned as a plain String, unlike AuthCallback.GetPassword, which returns
        /// a char array.
        /// </summary>
        String GetSAMAppSecret();
        #endregion

        #region Local test Configuration
        // Enable test mode
        bool IsTestMode();
        
        // Simulate authentication through SAM
        bool IsSimulateSAM();

        // Path to local sample token used for test
        String GetTestTokenPath();
        String GetTestTokenConfigFile();
        #endregion

        #region Sessionscache Configuration
        /// <summary>
        /// The mappings are string-to-string pairs held in a BetterDictionary from the util
        /// namespace imported above.
        /// </summary>
        BetterDictionary<String, String> GetSSIDUserNameMappings();
        #endregion

        #region Tokencache Configuration
        long GetMaxTokenServiceTimeDifference();

        /// <summary>
        /// Two separate integer limits, a maximum count and a keep count, alongside the long time
        /// difference above.
        /// </summary>
        int GetMaxCachedTokens();
        
        int GetKeepCachedTokens();
        #endregion

        #region SecurityToken Configuration
        bool IsValidateSignaturesIfPresent();
        #endregion

        #region ServiceID Configuration
        String GetServiceId();
        #endregion

        #region HTTP_PROXY Configuration
        String GetProxyHost();
        int GetProxyPort();
        #endregion
    }
}
