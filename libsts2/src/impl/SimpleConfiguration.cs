/*
 * Holds the settings of the security token service as plain fields, with a write-only property and
 * a getter method for each. The settings cover endpoints, SAM application credentials, cache
 * sizes, test and simulation switches, signature validation, issuer name, certificate file and
 * proxy. A caller fills the object in through the properties after construction and can then pass
 * it wherever a SecurityTokenServiceConfiguration is expected, where the values are read through
 * the Get and Is methods. Nothing is validated or derived, so each getter returns exactly what was
 * last set or the field's initial value.
 */
using com.brirenix.idm.sts.library.util;

namespace com.brirenix.idm.sts.library.impl
{
    public class SimpleConfiguration:SecurityTokenServiceConfiguration
    {
        /// <summary>
        /// These are const, so their values are compiled into every assembly that uses them, and
        /// changing one means rebuilding those callers as well. This int constant becomes the
        /// initial value of a long field through implicit widening.
        /// </summary>
        public const int DEFAULT_MAX_TOKEN_SERVICE_TIME_DIFFERENCE = 10000;
        public const int DEFAULT_MAX_CACHED_TOKENS = 10;
        public const int DEFAULT_KEEP_CACHED_TOKENS = 5;
        public const bool DEFAULT_TEST_MODE = false;
        public const bool DEFAULT_SIMULATE_SAM = false;
        public const bool DEFAULT_VALIDATE_SIGNATURE_IF_PRESENT = false;
        public const int DEFAULT_PROXY_PORT = 3128;

        /// <summary>
        /// Numeric and boolean fields start at the DEFAULT_ constants. The string fields and
        /// ssidUserNameMappings start as null and stay null until their setter runs.
        /// </summary>
        private int keepCachedTokens = DEFAULT_KEEP_CACHED_TOKENS;
        private int maxCachedTokens = DEFAULT_MAX_CACHED_TOKENS;
        private long maxTokenServiceTimeDifference = DEFAULT_MAX_TOKEN_SERVICE_TIME_DIFFERENCE;
        private string samAppId;
        private string samAppSecret;
        private string samEndpointAddress;
        /// <summary>
        /// The dictionary is kept by reference, and GetSSIDUserNameMappings returns that same
        /// object, so changes made through the setter's argument or the getter's result are seen by
        /// both.
        /// </summary>
        private BetterDictionary<string, string> ssidUserNameMappings;
        private string stsEndpointAddress;
        private string testTokenPath;
        private string testTokenConfigFile;
        private bool simulateSam = DEFAULT_SIMULATE_SAM;
        private bool testMode = DEFAULT_TEST_MODE;
        private bool validateSignaturesIfPresent = DEFAULT_VALIDATE_SIGNATURE_IF_PRESENT;
        private string serviceId;
        private string stsIssuerName;
        private string stsCertificateFile;
        private string proxyHost;
        private int proxyPort = DEFAULT_PROXY_PORT;

        /// <summary>
        /// Each property has only a setter, and values are read back through the matching Get or Is
        /// method below. No setter checks its value, so nulls, negative counts or an out-of-range
        /// port are stored as given.
        /// </summary>
        public int KeepCachedTokens {
		    set { this.keepCachedTokens = value; }
	    }
	    public int MaxCachedTokens {
            set { this.maxCachedTokens = value; }
	    }

	    public long MaxTokenServiceTimeDifference {
            set { this.maxTokenServiceTimeDifference = value; }
	    }
	    public string SamAppId {
            set { this.samAppId = value; }
	    }
	    public string SamAppSecret {
            set { this.samAppSecret = value; }
	    }
	    public string SamEndpointAddress {
            set { this.samEndpointAddress = value; }
	    }
	    public BetterDictionary<string, string> SsidUserNameMappings {
            set { this.ssidUserNameMappings = value; }
	    }
	    public string StsEndpointAddress {
            set { this.stsEndpointAddress = value; }
	    }
	    public string TestTokenPath {
            set { this.testTokenPath = value; }
	    }
        public string TestTokenConfigFile {
            set { this.testTokenConfigFile = value; }
        }
        public bool SimulateSam {
            set { this.simulateSam = value; }
        }
        public bool TestMode {
            set { this.testMode = value; }
        }
        public bool ValidateSignaturesIfPresent {
            set { this.validateSignaturesIfPresent = value; }
        }
        public string ServiceId {
            set { this.serviceId = value; }
        }
        public string STSIssuerName {
            set { this.stsIssuerName = value; }
        }
        public string STSCertificateFile {
            set { this.stsCertificateFile = value; }
        }
        public string ProxyHost {
            set { this.proxyHost = value; }
        }
        public int ProxyPort {
            set { this.proxyPort = value; }
        }

        /// <summary>
        /// Each getter returns its field as stored, with no fallback beyond the field initialisers.
        /// </summary>
        public string GetSTSEndpointAddress()
        {
            return this.stsEndpointAddress;
        }
        public string GetSAMEndpointAddress() {
            return this.samEndpointAddress;
        }
	    public string GetSAMAppId() {
            return this.samAppId;
	    }
	    public string GetSAMAppSecret() {
            return this.samAppSecret;
	    }
	    public bool IsTestMode() {
		    return this.testMode;
	    }
	    public bool IsSimulateSAM() {
		    return this.simulateSam;
	    }
        public string GetTestTokenPath() {
            return this.testTokenPath;
        }
        public string GetTestTokenConfigFile() {
            return this.testTokenConfigFile;
        }
	    public BetterDictionary<string, string> GetSSIDUserNameMappings() {
            return this.ssidUserNameMappings;
	    }
	    public long GetMaxTokenServiceTimeDifference() {
            return this.maxTokenServiceTimeDifference;
	    }
	    public int GetMaxCachedTokens() {
            return this.maxCachedTokens;
	    }
	    public int GetKeepCachedTokens() {
            return this.keepCachedTokens;
	    }
	    public bool IsValidateSignaturesIfPresent() {
            return this.validateSignaturesIfPresent;
	    }

	    public string GetServiceId() {
            return this.serviceId;
	    }

	    public string GetSTSIssuerName() {
            return this.stsIssuerName;
	    }

	    public string GetSTSCertificateFile() {
            return this.stsCertificateFile;
	    }
	    public string GetProxyHost() {
            return this.proxyHost;
	    }
	    public int GetProxyPort() {
            return this.proxyPort;
	    }
    }
}
