/*
 * Fetches security tokens for services from a remote token service over SOAP, authenticating with
 * a SAML token that it first obtains through a username and password login. Each public GetTokens*
 * method points the shared proxy at the configured endpoint and renews the cached login token when
 * it is missing or outside its validity period. It then sends the request with that token attached
 * to the proxy's request context and clears the context afterwards. Responses are deserialized
 * into library tokens and checked for clock skew, while SOAP faults are logged and turned into
 * library exceptions by HandleFault. InvalidateStsToken drops the cached token, so the next
 * request logs in again.
 */
using System;
using com.brirenix.idm.sts.library.STS;
using com.brirenix.idm.sts.library.util;
using System.Collections;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Web.Services3.Security.Tokens;


namespace com.brirenix.idm.sts.library.impl
{
    public class StsClientTokenSupplier : TokenSupplier
    {
        /// <summary>
        /// Qualified names for the WS-Security header and for the service's request and response
        /// elements. The namespace constants they use are compile-time constants, so declaring
        /// those constants further down does not matter.
        /// </summary>
        private static XmlQualifiedName SECURITY_NAME = new XmlQualifiedName(NAMESPACE_OASIS_WSS_SECURITY_SECEXT, "Security");
        private static XmlQualifiedName USERNAME_TOKEN_NAME = new XmlQualifiedName(NAMESPACE_OASIS_WSS_SECURITY_SECEXT, "UsernameToken");
        private static XmlQualifiedName BINARY_SECURITY_TOKEN_NAME = new XmlQualifiedName(NAMESPACE_OASIS_WSS_SECURITY_SECEXT, "BinarySecurityToken");
        private static XmlQualifiedName ENCODING_TYPE_NAME = new XmlQualifiedName(NAMESPACE_OASIS_WSS_SECURITY_SECEXT, "EncodingType");
        private static XmlQualifiedName LOGIN_NAME = new XmlQualifiedName(NAMESPACE_IDM_SOAP, "login");
        private static XmlQualifiedName GET_TOKENS_NAME = new XmlQualifiedName(NAMESPACE_IDM_SOAP, "getTokens");
        private static XmlQualifiedName SERVICE_ID_NAME = new XmlQualifiedName(NAMESPACE_IDM_SOAP, "serviceId");
        private static XmlQualifiedName USERNAME_NAME = new XmlQualifiedName("Username");
        private static XmlQualifiedName PASSWORD_NAME = new XmlQualifiedName("Password");
        private static XmlQualifiedName TYPE_NAME = new XmlQualifiedName("Type");
        private static XmlQualifiedName FORMAT_NAME = new XmlQualifiedName(NAMESPACE_IDM_SOAP, "format");
        private static XmlQualifiedName SECURITY_TOKEN_NAME = new XmlQualifiedName(NAMESPACE_IDM_SOAP, "securityToken");
        private static XmlQualifiedName LOGIN_RESPONSE_NAME = new XmlQualifiedName(NAMESPACE_IDM_SOAP, "loginResponse");
        private static XmlQualifiedName GET_TOKENS_RESPONSE_NAME = new XmlQualifiedName(NAMESPACE_IDM_SOAP, "getTokensResponse");
        private static XmlQualifiedName SECURITY_TOKENS_NAME = new XmlQualifiedName(NAMESPACE_IDM_SOAP, "securityTokens");

        private const string NAMESPACE_STS_IDM_BRIRENIX = "http://sts.idm.brirenix.com/schema/";
        private const string NAMESPACE_OASIS_WSS_SECURITY_SECEXT = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string ENCODING_TYPE_VALUE = "http://idm.brirenix.com/sts/token";
        private const string TYPE_NAME_VALUE = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";

        /// <summary>
        /// Public alias of the service schema namespace. It holds the same value that HandleFault
        /// uses when searching a fault detail for the service's own code.
        /// </summary>
        public const string NAMESPACE_IDM_SOAP = NAMESPACE_STS_IDM_BRIRENIX;

        //error codes of the sts
        private const string STS_ERRORCODE_PERMISSION_DENIED = "F001";
        private const string STS_ERRORCODE_PREAUTH_FAILED = "F002";
        private const string STS_ERRORCODE_INTERNAL_ERROR = "F003";
        private const string STS_ERRORCODE_WRONG_SERVICEID = "F004";
        private const string STS_ERRORCODE_INVALID_SAM_SESSION = "F005";
        private const string STS_ERRORCODE_INSUFFICIENT_AUTHENTICATION_SAM_SESSION = "F006";
        private const string STS_ERRORCODE_UNKNOWN_USER_DOMAIN = "F007";
        private const string STS_ERRORCODE_UNKNOWN_USER_ID = "F008";
        private const string STS_ERRORCODE_UNKNOWN_PROFILE_ID = "F009";

        //error codes of the wss
        public const string WSSE_FAILED_AUTHENTICATION = "FailedAuthentication";
        public const string WSSE_UNSUPPORTED_SECURITY_TOKEN = "UnsupportedSecurityToken";
        public const string WSSE_UNSUPPORTED_ALGORITHM = "UnsupportedAlgorithm";
        public const string WSSE_INVALID_SECURITY = "InvalidSecurity";
        public const string WSSE_INVALID_SECURITY_TOKEN = "InvalidSecurityToken";
        public const string WSSE_FAILED_CHECK = "FailedCheck";
        public const string WSSE_MESSAGE_EXPIRED = "MessageExpired";

        //deprecated error codes
        public const string STS_ERRORCODE_INVALID_DOMAIN = "B018";

        /// <summary>
        /// Set once in the constructor; serviceImpl supplies the configuration, the auth callback
        /// and token deserialization.
        /// </summary>
        SecurityTokenServiceImpl serviceImpl;
        /// <summary>
        /// One proxy serves every call, so tokens in its request context carry over from one call
        /// to the next unless cleared, which is why each request path clears them.
        /// </summary>
        SecurityTokenWebService webservice;
        SecurityTokenServiceConfiguration serviceConfig;

        /// <summary>
        /// Cached login token. It is null until the first login and again after InvalidateStsToken,
        /// and either way StsTokenIsValid reports false.
        /// </summary>
        SecurityToken stsToken = null;
        /// <summary>
        /// Shared logger; HandleFault and CheckTimeDifference write their error messages here.
        /// </summary>
        Logger logger = Logger.GetInstance();

        /// <summary>
        /// Fails fast with an InvalidConfigurationException carrying an empty code when either the
        /// service or its configuration is null, so later methods can use serviceConfig without
        /// checks.
        /// </summary>
        public StsClientTokenSupplier(SecurityTokenServiceImpl securityTokenServiceImpl)
        {
            serviceImpl = securityTokenServiceImpl;
            if (securityTokenServiceImpl == null)
            {
                throw new InvalidConfigurationException("", "Missing configuration.");
            }
            serviceConfig = serviceImpl.GetConfiguration();
            if (serviceConfig == null)
            {
                throw new InvalidConfigurationException("", "Missing configuration.");
            }

            webservice = new SecurityTokenWebService();
        }
        /// <summary>
        /// Order matters here. The endpoint is set before UpdateStsToken because a login is itself
        /// a call on the proxy, and the login token must be current before GetTokensFromSts
        /// serializes it.
        /// </summary>
        public SecurityToken[] GetTokens(String[] services)
        {
            UpdateSTSEndpointAddress();
            UpdateStsToken();
            SecurityToken[] securityTokens = GetTokensFromSts(services);
            return securityTokens;
        }
        /// <summary>
        /// The STS token is added to the shared request context and removed after the call, also
        /// when HandleFault rethrows a fault, so the next request sends only its own token.
        /// </summary>
        private SecurityToken[] GetTokensFromSts(String[] services)
        {
            // Relies on UpdateStsToken having run: the cached login token is serialized as XML and
            // wrapped as a SAML token for the security header.
            Microsoft.Web.Services3.Security.Tokens.SecurityToken samltoken = new SamlToken(stsToken.SerializeAsText("text/xml"));
            webservice.RequestSoapContext.Security.Tokens.Add(samltoken);
            SecurityTokenResponse[] responses = null;
            try
            {
                responses = webservice.getTokens(services);
            }
            catch (SoapException se)
            {
                HandleFault(se);
            }
            finally
            {
                webservice.RequestSoapContext.Security.Tokens.Clear();
            }
            // HandleFault always throws, so this line is reached only after getTokens returned
            // normally.
            SecurityToken[] securityTokens = this.ExtractSecurityTokens(responses);
            return securityTokens;
        }

        /// <summary>
        /// Same sequence as GetTokens, with the session id passed through to the service.
        /// </summary>
        public SecurityToken[] GetTokensForSession(String[] services, String ssid)
        {
            UpdateSTSEndpointAddress();
            UpdateStsToken();
            SecurityToken[] securityTokens = GetTokensForSessionFromSts(services, ssid);
            return securityTokens;
        }

        /// <summary>
        /// Reread on every request so that a changed endpoint in the configuration takes effect.
        /// When the configuration gives null, the proxy keeps its current Url, and a malformed
        /// address becomes an InvalidConfigurationException.
        /// </summary>
        private void UpdateSTSEndpointAddress()
        {
            if (serviceConfig.GetSTSEndpointAddress() != null)
            {

                try
                {
                    webservice.Url = serviceConfig.GetSTSEndpointAddress();
                }
                catch (UriFormatException e)
                {
                    throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION, e);
                }
            }
        }

        private SecurityToken[] GetTokensForSessionFromSts(String[] services, String ssid)
        {
            // As in GetTokensFromSts, stsToken must already have been set by UpdateStsToken.
            Microsoft.Web.Services3.Security.Tokens.SecurityToken samltoken = new SamlToken(stsToken.SerializeAsText("text/xml"));
            webservice.RequestSoapContext.Security.Tokens.Add(samltoken);

            // The request wrapper carries only the service ids and the session id; the login token
            // travels in the SOAP security header instead.
            STS.getTokensForSession getTokensForSession = new STS.getTokensForSession();
            getTokensForSession.serviceId = services;
            getTokensForSession.ssid = ssid;

            SecurityTokenResponse[] responses = null;
            try
            {
                responses = webservice.getTokensForSession(getTokensForSession);
            }
            catch (SoapException se)
            {
                HandleFault(se);
            }
            finally
            {
                webservice.RequestSoapContext.Security.Tokens.Clear();
            }
            SecurityToken[] securityTokens = ExtractSecurityTokens(responses);

            return securityTokens;
        }

        /// <summary>
        /// Fetches tokens on behalf of a user given by id, id type and authentication values, after
        /// the same endpoint and login steps as GetTokens.
        /// </summary>
        public SecurityToken[] GetTokensForUserId(String[] services, String uid, IDType idx, String[] authn)
        {
            UpdateSTSEndpointAddress();
            UpdateStsToken();
            SecurityToken[] securityTokens = GetTokensForUserIdFromSts(services, uid, idx, authn);
            return securityTokens;
        }

        private SecurityToken[] GetTokensForUserIdFromSts(String[] services, String uid, IDType idx, String[] authn)
        {
            Microsoft.Web.Services3.Security.Tokens.SecurityToken samltoken = new SamlToken(stsToken.SerializeAsText("text/xml"));
            webservice.RequestSoapContext.Security.Tokens.Add(samltoken);

            STS.getTokensForUserId getTokensForUserId = new STS.getTokensForUserId();
            getTokensForUserId.serviceId = services;
            getTokensForUserId.uid = uid;
            // When idx is null, the idx field of the request is not assigned.
            if (idx != null)
            {
                // Only the codes alia, anid and guid are accepted; for any other code,
                // TranslateToIDX throws InvalidUserIDFailure before the request is sent.
                getTokensForUserId.idx = TranslateToIDX(idx.GetCode());
            }
            getTokensForUserId.authn = authn;

            SecurityTokenResponse[] responses = null;
            try
            {
                responses = webservice.getTokensForUserId(getTokensForUserId);
            }
            catch (SoapException se)
            {
                HandleFault(se);
            }
            finally
            {
                webservice.RequestSoapContext.Security.Tokens.Clear();
            }
            SecurityToken[] securityTokens = ExtractSecurityTokens(responses);
            return securityTokens;
        }

        public SecurityToken[] GetTokensForUserIdAndProfile(String[] services, String uid, IDType idx, String[] authn, String profile)
        {
            UpdateSTSEndpointAddress();
            UpdateStsToken();
            SecurityToken[] securityTokens = GetTokensForUserIdAndProfileFromSts(services, uid, idx, authn, profile);
            return securityTokens;
        }

        private SecurityToken[] GetTokensForUserIdAndProfileFromSts(String[] services, String uid, IDType idx, String[] authn, String profile)
        {
            Microsoft.Web.Services3.Security.Tokens.SecurityToken samltoken = new SamlToken(stsToken.SerializeAsText("text/xml"));
            webservice.RequestSoapContext.Security.Tokens.Add(samltoken);

            STS.getTokensForUserIdAndProfile getTokensForUserIdAndProfile = new STS.getTokensForUserIdAndProfile();
            getTokensForUserIdAndProfile.serviceId = services;
            getTokensForUserIdAndProfile.uid = uid;
            if (idx != null)
            {
                getTokensForUserIdAndProfile.idx = TranslateToIDX(idx.GetCode());
            }
            getTokensForUserIdAndProfile.authn = authn;
            // Same as the user id request plus a profile id; the service reports an unknown
            // profile as code F009, which HandleFault turns into InvalidProfileFailure.
            getTokensForUserIdAndProfile.profileId = profile;

            SecurityTokenResponse[] responses = null;
            try
            {
                responses = webservice.getTokensForUserIdAndProfile(getTokensForUserIdAndProfile);
            }
            catch (SoapException se)
            {
                HandleFault(se);
            }
            finally
            {
                webservice.RequestSoapContext.Security.Tokens.Clear();
            }
            SecurityToken[] securityTokens = ExtractSecurityTokens(responses);
            return securityTokens;
        }

        /// <summary>
        /// Logs in again only when no token is cached or its validity period check fails; otherwise
        /// the cached token is reused.
        /// </summary>
        private void UpdateStsToken()
        {
            if (!StsTokenIsValid())
            {
                RenewStsLogin();
            }
        }

        /// <summary>
        /// Logs in with a UsernameToken and caches the returned SAML token. The loop repeats only
        /// when the server reports FailedAuthentication and the auth callback's LoginFailed returns
        /// true. Every other outcome leaves the loop or throws.
        /// </summary>
        private void RenewStsLogin()
        {
            String tokenData = null;
            SecurityTokenEncodingId securityTokenEncoding = SecurityTokenEncodingId.textxml;
            bool securityTokenEncodingSpecified = false;

            bool authenticationFailed = false;

            do
            {
                // Clears whatever an earlier request or failed attempt left in the shared context,
                // so the login carries only the new UsernameToken.
                webservice.RequestSoapContext.Security.Tokens.Clear();

                // Create the username token
                AuthCallback authCallback = serviceImpl.GetAuthCallback();

                // The callback is fetched anew on each pass, so a retry can pick up changed
                // credentials; the login name is username@realm, e.g. user u1 in realm r1 gives
                // u1@r1.
                String username = authCallback.GetUsername() + "@" + authCallback.GetRealm();
                char[] password = authCallback.GetPassword();
                if (username != null)
                {
                    // The password goes as plain text inside the WS-Security UsernameToken, per
                    // PasswordOption.SendPlainText.
                    UsernameToken userNameToken = new UsernameToken(username, new String(password), PasswordOption.SendPlainText);
                    webservice.RequestSoapContext.Security.Tokens.Add(userNameToken);
                }
                authenticationFailed = false;

                try
                {
                    // The out parameters return the token data and its encoding, and
                    // securityTokenEncodingSpecified tells whether the encoding value is
                    // meaningful.
                    webservice.login(out securityTokenEncoding, out securityTokenEncodingSpecified, out tokenData);
                    Array.Clear(password, 0, password.Length);
                }
                catch (SoapException se)
                {

                    // A FailedAuthentication fault goes to the callback instead of HandleFault. A
                    // true from LoginFailed sets the flag for another attempt, and a false ends
                    // with AuthenticationFailure.
                    if (se.Code.Name == WSSE_FAILED_AUTHENTICATION)
                    {
                        if (serviceImpl.GetAuthCallback().LoginFailed())
                        {
                            authenticationFailed = true;
                        }
                        else
                        {
                            throw new AuthenticationFailure();
                        }
                    } 
                    else 
                    {
                        // Any other fault is logged and thrown as a library exception; HandleFault
                        // never returns.
                        HandleFault(se);
                    }
                }
                catch (WebException we)
                {
                    // Transport errors surface as STSRuntimeException with the internal error code
                    // and the transport message.
                    throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), we.Message);
                }
                finally
                {
                    // Clears the password copy whatever happened, including before a retry.
                    Array.Clear(password, 0, password.Length);
                }
            } while (authenticationFailed);

            // Removes the UsernameToken so it is not sent along with the token request that
            // follows, which adds the SAML token to this same context.
            webservice.RequestSoapContext.Security.Tokens.Clear();

            // A login that returns without token data counts as an internal error, so a null token
            // is never cached.
            if (tokenData == null)
            {
                String error = "sts server returned no login token (tokenData is null)";
                logger.Append(error, null, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), error);
            }

            // An unspecified encoding becomes null; the data is deserialized as saml20 through
            // DeserializeTokenNoValidation and replaces the cached token.
            String tokenEncoding = TranslateToString(securityTokenEncoding, securityTokenEncodingSpecified);
            stsToken = serviceImpl.DeserializeTokenNoValidation(tokenData, "saml20", tokenEncoding);
        }

        /// <summary>
        /// False when no token is cached or ValidatePeriod rejects it.
        /// </summary>
        private bool StsTokenIsValid()
        {
            bool isValid = false;
            if (stsToken != null)
            {
                if (stsToken.ValidatePeriod())
                {
                    isValid = true;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Turns a SOAP fault into a logged library exception and always throws. It first builds
        /// one message with the fault code, its local name and namespace, and the fault string,
        /// adding the detail children and the actor when present. It then checks the WS-Security
        /// fault names, and after that the service's own code element in the detail.
        /// </summary>
        private void HandleFault(SoapException se)
        {
            String me = "handleFault() : ";
            logger.Append(me + "Start", null, LogLevel.INFO);
            SoapException e = se;
            XmlQualifiedName faultCode = e.Code;
            String faultString = e.Message;
            String faultActor = e.Actor;
            XmlNode detail = e.Detail;

            StringBuilder messageStringBuilder = new StringBuilder();
            messageStringBuilder.Append("SOAP fault contains: " +
                    "Fault code = " + faultCode.ToString() +
                    ", Local name = " + faultCode.Name +
                    " bound to " + faultCode.Namespace +
                    ", Fault string = " + faultString);

            // Detail and actor are optional in a SOAP fault, so each part is added only when
            // present.
            if (detail != null)
            {
                messageStringBuilder.Append(", Detail: [");
                // Each detail child becomes name=text followed by a comma, e.g. a child code
                // holding F004 gives ", Detail: [code=F004,]".
                IEnumerator enumerator = detail.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Object o = enumerator.Current;
                    if (o is XmlNode)
                    {
                        XmlNode receivedNode = (XmlNode)o;
                        messageStringBuilder.Append(receivedNode.Name + "=" + receivedNode.InnerText + ",");//$NON-NLS-1$//$NON-NLS-2$
                    }
                }
                messageStringBuilder.Append("]");
            }

            if (faultActor != null)
            {
                messageStringBuilder.Append(", Fault actor = " + faultActor);
            }

            String messageString = messageStringBuilder.ToString();

            String faultCodeName = faultCode.Name;
            // Every WS-Security fault name checked below ends as STSRuntimeException with the
            // internal error code; the logged hint only names the likely cause.
            if (WSSE_UNSUPPORTED_SECURITY_TOKEN.Equals(faultCodeName))
            {
                logger.Append(me + messageString + " This probably means that a login request didn't contain a security header with a UsernameToken.", se.StackTrace, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), messageString);
            }
            if (WSSE_UNSUPPORTED_ALGORITHM.Equals(faultCodeName))
            {
                logger.Append(me + messageString + " This probably means that an invalid password encoding was used inside a UsernameToken.", se.StackTrace, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), messageString);
            }

            if (WSSE_INVALID_SECURITY.Equals(faultCodeName))
            {
                logger.Append(me + messageString + " This probably means that a SOAP request didn't contain a security header.", se.StackTrace, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), messageString);
            }
            if (WSSE_INVALID_SECURITY_TOKEN.Equals(faultCodeName))
            {
                logger.Append(me + messageString + " This probably means that the security header of a SOAP request contained an invalid security token.", se.StackTrace, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), messageString);
            }

            if (WSSE_FAILED_CHECK.Equals(faultCodeName))
            {
                logger.Append(me + messageString + " This probably means that the signature of the sts token is invalid", se.StackTrace, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), messageString);
            }

            if (WSSE_MESSAGE_EXPIRED.Equals(faultCodeName))
            {
                logger.Append(me + messageString + " This probably means that the validation period of the sts token has expired.", se.StackTrace, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), messageString);
            }

            // The service's code is searched anywhere under the detail element in its own
            // namespace, and only the first match is used.
            String stsFaultCode = null;
            if (detail is XmlElement)
            {
                XmlElement element = (XmlElement)detail;
                XmlNodeList nodeList = element.GetElementsByTagName("code", NAMESPACE_STS_IDM_BRIRENIX);
                if (nodeList.Count > 0)
                {
                    stsFaultCode = nodeList.Item(0).InnerText;

                    // Each known code is logged with its meaning and then mapped to its own
                    // exception. Only some exceptions carry the composed message:
                    // PreAuthorizationFailedException, for instance, is created without it, so
                    // those details survive only in the log.
                    if (STS_ERRORCODE_PERMISSION_DENIED.Equals(stsFaultCode))
                    {
                        String error = "sts returned " + stsFaultCode + " (Permission Denied) - Details: " + messageString;
                        logger.Append(me + error, se.StackTrace, LogLevel.ERROR);
                        throw new PermissionDeniedException(ErrorCode.INTERNAL_ERROR, error);
                    }
                    if (STS_ERRORCODE_PREAUTH_FAILED.Equals(stsFaultCode))
                    {
                        String error = "sts returned " + stsFaultCode + " (preauthorization failed) - Details: " + messageString;
                        logger.Append(me + error, se.StackTrace, LogLevel.ERROR);
                        throw new PreAuthorizationFailedException();
                    }
                    if (STS_ERRORCODE_WRONG_SERVICEID.Equals(stsFaultCode))
                    {
                        String error = "sts returned " + stsFaultCode + " (wrong service id) - Details: " + messageString;
                        logger.Append(me + error, se.StackTrace, LogLevel.ERROR);
                        throw new WrongServiceIdException(ErrorCode.INTERNAL_ERROR, error);
                    }
                    if (STS_ERRORCODE_INVALID_SAM_SESSION.Equals(stsFaultCode))
                    {
                        String error = "sts returned " + stsFaultCode + " (invalid sam session) - Details: " + messageString;
                        logger.Append(me + error, se.StackTrace, LogLevel.ERROR);
                        throw new InvalidSessionFailure(ErrorCode.INVALID_SESSIONID);
                    }
                    if (STS_ERRORCODE_INSUFFICIENT_AUTHENTICATION_SAM_SESSION.Equals(stsFaultCode))
                    {
                        String error = "sts returned " + stsFaultCode + " (insufficient authentication for SAM session) - Details: " + messageString;
                        logger.Append(me + error, se.StackTrace, LogLevel.ERROR);
                        // Unlike the other mapped codes, this one keeps the service's own code in
                        // the exception.
                        throw new STSRuntimeException(stsFaultCode, error);
                    }
                    if (STS_ERRORCODE_UNKNOWN_USER_DOMAIN.Equals(stsFaultCode))
                    {
                        String error = "sts returned " + stsFaultCode + " (unknown user domain) - Details: " + messageString;
                        logger.Append(me + error, se.StackTrace, LogLevel.ERROR);
                        throw new UnknownUserDomainException(ErrorCode.INTERNAL_ERROR, error);
                    }
                    if (STS_ERRORCODE_UNKNOWN_USER_ID.Equals(stsFaultCode))
                    {
                        String error = "sts returned " + stsFaultCode + " (unknown user id) - Details: " + messageString;
                        logger.Append(me + error, se.StackTrace, LogLevel.ERROR);
                        throw new InvalidUserIDFailure();
                    }
                    if (STS_ERRORCODE_UNKNOWN_PROFILE_ID.Equals(stsFaultCode))
                    {
                        String error = "sts returned " + stsFaultCode + " (unknown profile id) - Details: " + messageString;
                        logger.Append(me + error, se.StackTrace, LogLevel.ERROR);
                        throw new InvalidProfileFailure();
                    }
                }
            }

            // With no mapping matched, an unlisted code such as F003 is kept as the exception
            // code, while a missing code falls back to the internal error code.
            if (stsFaultCode == null)
            {
                stsFaultCode = ErrorCode.INTERNAL_ERROR.GetErrorcode();
            }

            logger.Append(me + messageString, se.StackTrace, LogLevel.ERROR);
            throw new STSRuntimeException(stsFaultCode, messageString);
        }

        /// <summary>
        /// Deserializes the responses in order, one token per response, so an empty array gives an
        /// empty result. A format other than saml20 throws InvalidTokenFormatException, and an
        /// unrecognized encoding that is flagged as specified throws InvalidTokenEncodingException.
        /// </summary>
        private SecurityToken[] ExtractSecurityTokens(SecurityTokenResponse[] rs)
        {

            SecurityToken[] tokens = new SecurityToken[rs.Length];
            SecurityToken token;
            for (int i = 0; i < rs.Length; i++)
            {
                SecurityTokenResponse response = rs[i];
                token = serviceImpl.DeserializeTokenNoValidation(response.tokenData, TranslateToString(response.tokenFormat), TranslateToString(response.tokenEncoding, response.tokenEncodingSpecified));
                // The skew check only logs; the token is returned either way.
                CheckTimeDifference(token);
                tokens[i] = token;

            }
            return tokens;
        }

        /// <summary>
        /// Compares the token's NotBefore time with the local clock in milliseconds, in either
        /// direction. For example, with a configured maximum of 1000 and NotBefore 2500 ms ahead of
        /// local time, the absolute difference of 2500 exceeds 1000 and an error is logged, but
        /// nothing is thrown.
        /// </summary>
        private void CheckTimeDifference(SecurityToken token)
        {
            String me = "CheckTimeDifference() : ";
            DateTime samlTime = token.GetNotBefore();
            DateTime localTime = DateTime.Now;
            long maxdif = serviceConfig.GetMaxTokenServiceTimeDifference();

            long difference = localTime.Ticks - samlTime.Ticks;
            // Integer division truncates toward zero, so any sub-millisecond part is dropped
            // before Math.Abs and the comparison.
            difference /= TimeSpan.TicksPerMillisecond;
            difference = Math.Abs(difference);

            if (difference > maxdif)
            {
                logger.Append(
                    me + "sts server time differs more than " + (maxdif) + "ms from local time. "
                    + "server time: " + samlTime + ", local time: " + localTime + ", difference: " + difference + "ms", null, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Maps an IDType code to the service enum. The match is exact and case-sensitive, and any
        /// other code throws InvalidUserIDFailure.
        /// </summary>
        private STS.IDType TranslateToIDX(String value)
        {
            if (value.Equals("alia"))
            {
                return STS.IDType.alia;
            }
            else if (value.Equals("anid"))
            {
                return STS.IDType.anid;
            }
            else if (value.Equals("guid"))
            {
                return STS.IDType.guid;
            }
            else
            {
                throw new InvalidUserIDFailure();
            }
        }

        /// <summary>
        /// Reverse of TranslateToIDX for the three enum values; any other value throws
        /// InvalidUserIDFailure.
        /// </summary>
        private String TranslateToString(STS.IDType idType)
        {
            if (idType == STS.IDType.alia)
            {
                return "alia";
            }
            else if (idType == STS.IDType.anid)
            {
                return "anid";
            }
            else if (idType == STS.IDType.guid)
            {
                return "guid";
            }
            else
            {
                throw new InvalidUserIDFailure();
            }
        }

        /// <summary>
        /// saml20 is the only format accepted.
        /// </summary>
        private String TranslateToString(SecurityTokenFormatId securityTokenFormatId)
        {
            if (securityTokenFormatId.Equals(SecurityTokenFormatId.saml20))
            {
                return "saml20";
            }
            throw new InvalidTokenFormatException();
        }

        private String TranslateToString(SecurityTokenEncodingId tokenEncoding, bool tokenEncodingSpecified)
        {
            // Returns null whenever the encoding is not flagged as specified, whatever value the
            // enum holds.
            if (!tokenEncodingSpecified)
            {
                return null;
            }

            if (tokenEncoding.Equals(SecurityTokenEncodingId.textbase64))
            {
                return "text/base64";
            }
            else if (tokenEncoding.Equals(SecurityTokenEncodingId.textxml))
            {
                return "text/xml";
            }
            throw new InvalidTokenEncodingException("unknown");
        }

        /// <summary>
        /// Setting the token to null makes the next public request log in again; the lock covers
        /// only this assignment.
        /// </summary>
        public void InvalidateStsToken()
        {
            lock (this)
            {
                logger.Append("Resetting STS Token...", null, LogLevel.INFO);
                stsToken = null;
            }
        }
    }
}
