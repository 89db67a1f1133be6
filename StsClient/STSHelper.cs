using com.brirenix.idm.sts.library;
using com.brirenix.idm.sts.library.impl;

namespace com.brirenix.selrolia.sts.client.util
{
    /// <summary>
    /// Fetches one service's token from the token service for a user.
    /// </summary>
    public static class STSHelper
    {
        /// <summary>
        /// Logs "user@domain" in at the token service and returns the token for the service; with validate set,
        /// a token whose period, audience or signature does not hold throws InvalidTokenException. A wrong
        /// password throws AuthenticationFailure.
        /// </summary>
        public static SecurityToken GetToken(string stsUrl, string serviceId, string user, string domain, string password, bool validate)
        {
            var configuration = new SimpleConfiguration { StsEndpointAddress = stsUrl, ServiceId = serviceId, ValidateSignaturesIfPresent = validate };
            SecurityToken token = SecurityTokenServiceFactory.CreateFactory()
                .NewService(configuration, new DefaultAuthCallback(user, domain, password.ToCharArray()))
                .GetTokens(new[] { serviceId }, 0)[0];
            if (validate && !token.Validate())
            {
                throw new InvalidTokenException(ErrorCode.VALIDATION_FAILED, serviceId);
            }
            return token;
        }
    }
}
