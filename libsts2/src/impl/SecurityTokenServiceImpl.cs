/*
 * Hands out security tokens for lists of service IDs. A token comes from a TokenCache while it
 * stays valid long enough; otherwise the missing ones are fetched from a TokenSupplier and cached.
 * Every public request method locks the instance and funnels into the private GetTokens, which
 * picks the cache slot and the supplier call by one precedence: user plus profile, then user, then
 * session, then none. The constructor picks the supplier from the test-mode setting and sets the
 * process-wide default web proxy. The class also turns token text or XML into SAML 2.0
 * SecurityToken objects, with or without validation.
 */
namespace com.brirenix.idm.sts.library.impl
{
	using System;
	using System.Collections;
	using System.Net;
	using System.Xml;

	using com.brirenix.idm.sts.library.util;
	
	public class SecurityTokenServiceImpl : SecurityTokenService
	{
		private SecurityTokenServiceConfiguration configuration;
		private AuthCallback authCallback;
		private TokenSupplier tokenSupplier;
		private TokenCache tokenCache;
		private static Logger logger = Logger.GetInstance();
		
		/// <summary>
		/// Write-only. It replaces the cache built by the constructor, and the setter takes no
		/// lock.
		/// </summary>
		public  TokenCache TokenCache 
		{
			set 
		    {
		        tokenCache = value;
		    }
		}

		/// <summary>
		/// Write-only. It replaces the supplier the constructor chose from the test-mode flag.
		/// </summary>
		public  TokenSupplier TokenSupplier 
		{
			set 
		    {
		        tokenSupplier = value;
		    }
		}

		public SecurityTokenServiceImpl(SecurityTokenServiceConfiguration configuration, AuthCallback callback)
		{
			// configuration must be stored before the supplier is built below, because
			// TestTokenSupplier reads it back through GetConfiguration in its own constructor and
			// throws if it is null.
			this.configuration = configuration;
			this.authCallback = callback;
			// Cache capacity and retention both come from the configuration.
			tokenCache = new TokenCache(configuration.GetMaxCachedTokens(), configuration.GetKeepCachedTokens());
			
			if (configuration.IsTestMode())
			{
				tokenSupplier = new TestTokenSupplier(this);
			}
			else
			{
				tokenSupplier = new StsClientTokenSupplier(this);
			}
			
			if (!string.IsNullOrEmpty(configuration.GetProxyHost()))
			{
                try
                {
                    // DefaultWebProxy is static, so this proxy applies to every WebRequest in the
                    // process that uses the default. A failure while creating it surfaces from
                    // this constructor as InvalidConfigurationException.
                    System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(configuration.GetProxyHost(), configuration.GetProxyPort());
                }
                catch (Exception e)
                {
                    logger.Append(e.Message, e.StackTrace, LogLevel.ERROR);
                    throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION, e);
                }
			}
			else
			{

                // With no proxy host configured, the process-wide default proxy is cleared, which
                // also affects other code in the process.
                System.Net.WebRequest.DefaultWebProxy = null;
			}
		}
		
		public virtual SecurityTokenServiceConfiguration GetConfiguration()
		{
			lock (this)
			{
				return configuration;
			}
		}
		
		public virtual void  SetAuthCallback(AuthCallback callback)
		{
			lock (this)
			{
				this.authCallback = callback;
				// Cached tokens were obtained under the previous callback, so the whole cache is
				// cleared. InvalidateAllTokens locks again, which works because Monitor locks are
				// re-entrant.
				InvalidateAllTokens();
			}
		}
		
		public virtual SecurityToken[] GetTokens(System.String[] services, long minValidity)
		{
			lock (this)
			{
				// With no user, profile or session, both the cache and the supplier use their
				// plain branch. In TestTokenSupplier that branch takes the user and realm from the
				// auth callback.
				return GetTokens(services, null, null, null, null, null, minValidity);
			}
		}
		
		public virtual SecurityToken[] GetTokensForSession(System.String[] services, System.String ssid, long minValidity)
		{
			lock (this)
			{
				// Only ssid is set, so the session slot and the session supplier call are used.
				return GetTokens(services, null, null, null, ssid, null, minValidity);
			}
		}
		
		public virtual SecurityToken[] GetTokensForUserID(System.String[] services, System.String uid, IDType idx, System.String[] authn, long minValidity)
		{
			lock (this)
			{
				// Passing profile as null selects the user-only branch of the precedence.
				return GetTokens(services, uid, idx, null, null, authn, minValidity);
			}
		}
		
		public virtual SecurityToken[] GetTokensForUserIDAndProfile(System.String[] services, System.String uid, IDType idx, System.String[] authn, System.String profile, long minValidity)
		{
			lock (this)
			{
				return GetTokens(services, uid, idx, profile, null, authn, minValidity);
			}
		}
		
		public virtual void  InvalidateTokensForServices(System.String[] services)
		{
			lock (this)
			{
				// Each service's cached entries are cleared separately, and a null array throws
				// NullReferenceException.
				for (int i = 0; i < services.Length; i++)
				{
					tokenCache.ClearByService(services[i]);
				}
			}
		}
		
		public virtual void  InvalidateTokensForSession(System.String ssid)
		{
			lock (this)
			{
				tokenCache.ClearBySession(ssid);
			}
		}
		
		public virtual void  InvalidateTokensForUserID(System.String userID)
		{
			lock (this)
			{
				tokenCache.ClearByUser(userID);
			}
		}
		
		public virtual void  InvalidateAllTokens()
		{
			lock (this)
			{
				tokenCache.Clear();
			}
		}
		
		public virtual AuthCallback GetAuthCallback()
		{
			lock (this)
			{
				return authCallback;
			}
		}
		
		public virtual SecurityToken[] GetTokens(System.String[] services)
		{
			lock (this)
			{
				// A minValidity of 0 only asks that the token's lifetime, widened by the
				// configured clock difference, still covers now. The nested lock is re-entrant.
				return GetTokens(services, 0);
			}
		}
		
		/// <summary>
		/// Returns SAML 2.0 for any input; the argument isn't inspected.
		/// </summary>
		private System.String GetTokenType(System.String token)
		{
			return STSConstants.TYPE_SAML20_ASSERTION;
		}
		
		private System.String GetTokenType(XmlElement tokenElement)
		{
			return STSConstants.TYPE_SAML20_ASSERTION;
		}
		
		/// <summary>
		/// Works in two passes. First each service tries its cache slot and keeps the token if
		/// HasMinValidity accepts it. All other services then go to the supplier in one call.
		/// result keeps request order, so result[i] belongs to services[i], and a slot the supplier
		/// doesn't fill stays null.
		/// </summary>
		private SecurityToken[] GetTokens(System.String[] services, System.String uid, IDType idx, System.String profile, System.String ssid, System.String[] authn, long minValidity)
		{
			SecurityToken[] result = new SecurityToken[services.Length];
			ArrayList remainingServices = new ArrayList();
			// Maps each service ID to its position in services, so supplier tokens, which are
			// placed by audience and not by order, land in the right slot. For a repeated service
			// ID, Put keeps the later position.
			BetterDictionary<string, int?> serviceMap = new BetterDictionary<string, int?>();
			for (int i = 0; i < services.Length; i++)
			{
				System.String serviceId = services[i];
				serviceMap.Put(serviceId, i);
				SecurityToken token = GetCachedToken(serviceId, uid, idx, profile, ssid);
				// A cached token with too little validity left counts as missing and is requested
				// again.
				if (token != null && HasMinValidity(token, minValidity))
				{
					result[i] = token;
				}
				else
				{
					remainingServices.Add(serviceId);
				}
			}
			if (remainingServices.Count > 0)
			{
				// The supplier takes string[], so the ArrayList is copied element by element.
				object[] objectServices = remainingServices.ToArray();
				string[] arrayServices = new string[objectServices.Length];
				for (int i = 0;i < objectServices.Length;i++)
				{
					arrayServices[i] = (string)objectServices[i];
				}
				SecurityToken[] newTokens = GetTokensFromSupplier(arrayServices, uid, idx, authn, profile, ssid);
				foreach (SecurityToken token in newTokens)
				{
					// Supplier tokens are checked against minValidity only in test mode, where
					// they come from files loaded without validation. One failing token aborts the
					// whole request with VALIDATION_FAILED, and tokens cached earlier in this loop
					// stay cached.
					if (configuration.IsTestMode() && !HasMinValidity(token, minValidity))
					{
						throw new InvalidTokenException(ErrorCode.VALIDATION_FAILED, ErrorCode.VALIDATION_FAILED.GetMessage());
					}
					string audience = token.GetAudience();
					int? index = null;
					// A token whose audience is null or not among the requested IDs throws
					// UNEXPECTED_AUDIENCE, with the audience as the message.
					if (audience != null)
					{
                        if(serviceMap.ContainsKey(audience)) 
                        {
							index = serviceMap[audience];
						}
					}
					if (!index.HasValue)
					{
						throw new InvalidTokenException(ErrorCode.UNEXPECTED_AUDIENCE, audience);
					}
					result[index.Value] = token;
					// The token is cached under its audience and under the same identity branch
					// used for lookup, so the next request finds it.
					PutTokenInCache(token, audience, uid, idx, profile, ssid);
				}
			}
			return result;
		}
		
		/// <summary>
		/// The branch order must match GetCachedToken and GetTokensFromSupplier; otherwise a token
		/// would be stored in one slot and looked up in another.
		/// </summary>
		private void  PutTokenInCache(SecurityToken token, System.String serviceId, System.String uid, IDType idx, System.String profile, System.String ssid)
		{
			if (uid != null && profile != null)
			{
				tokenCache.PutTokenForUserAndProfile(token, serviceId, uid, idx, profile);
			}
			else if (uid != null)
			{
				tokenCache.PutTokenForUser(token, serviceId, uid, idx);
			}
			else if (ssid != null)
			{
				tokenCache.PutTokenForSession(token, serviceId, ssid);
			}
			else
			{
				tokenCache.PutToken(token, serviceId);
			}
		}
		
		/// <summary>
		/// Accepts the token unless it starts later than now plus the allowed clock difference, or
		/// ends before now minus that difference plus minValidity. Both values are milliseconds,
		/// and 10000 ticks make one millisecond. Example: a difference of 300000 (5 min) and a
		/// minValidity of 60000 (1 min) reject a NotBefore after now+5 min or a NotOnOrAfter before
		/// now-4 min.
		/// </summary>
		private bool HasMinValidity(SecurityToken token, long minValidity)
		{
			bool result = true;
			long tMinValidity = minValidity;
			if (tMinValidity < 0)
			{
				tMinValidity = 0;
			}
			// DateTime.Now is local time, and the token dates are compared with it as raw tick
			// counts.
			long now = DateTime.Now.Ticks;
			long tmax = 10000 * configuration.GetMaxTokenServiceTimeDifference(); // convert to 100ns periods
			long tMaxNow = now + tmax;
            long tMinNow = now - tmax + 10000L * tMinValidity;
			DateTime dateToken1 = token.GetNotBefore();
			long tokenNotBefore = dateToken1.Ticks;
			DateTime dateToken2 = token.GetNotOnOrAfter();
			long tokenNotOnOrAfter = dateToken2.Ticks;
			if (tokenNotBefore > tMaxNow)
			{
				result = false;
			}
			else if (tokenNotOnOrAfter < tMinNow)
			{
				result = false;
			}
			return result;
		}
		
		/// <summary>
		/// A uid takes priority over ssid, and a profile given without a uid is ignored.
		/// </summary>
		private SecurityToken GetCachedToken(System.String serviceId, System.String uid, IDType idx, System.String profile, System.String ssid)
		{
			if (uid != null && profile != null)
			{
				return tokenCache.GetTokenForUserAndProfile(serviceId, uid, idx, profile);
			}
			else if (uid != null)
			{
				return tokenCache.GetTokenForUser(serviceId, uid, idx);
			}
			else if (ssid != null)
			{
				return tokenCache.GetTokenForSession(serviceId, ssid);
			}
			else
			{
				return tokenCache.GetToken(serviceId);
			}
		}
		
		/// <summary>
		/// Same precedence as the cache lookup; authn is passed on only in the user branches.
		/// </summary>
		private SecurityToken[] GetTokensFromSupplier(string[] services, System.String uid, IDType idx, System.String[] authn, System.String profile, System.String ssid)
		{
			if (uid != null && profile != null)
			{
				return tokenSupplier.GetTokensForUserIdAndProfile(services, uid, idx, authn, profile);
			}
			else if (uid != null)
			{
				return tokenSupplier.GetTokensForUserId(services, uid, idx, authn);
			}
			else if (ssid != null)
			{
				return tokenSupplier.GetTokensForSession(services, ssid);
			}
			else
			{
				return tokenSupplier.GetTokens(services);
			}
		}
		/// <summary> creates a SecurityToken from a given token string without validating it</summary>
		/// <param name="tokenText">the token string
		///
		/// </param>
		/// <param name="tokenType">the type of the token, according to the
		/// TYPE_* constants of STSConstants.
		/// if <code>null</code> is given, TYPE_SAML20_ASSERTION is assumed.
		///
		/// </param>
		/// <param name="tokenEncoding">the encoding of the token string;
		/// if <code>null</code> is given, ENCODING_TEXT_XML is assumed.
		///
		/// </param>
		/// <returns> the SecurityToken
		///
		/// </returns>
		/// <throws>  InvalidTokenFormatException if the token type is not supported</throws>
		/// <throws>  InvalidTokenEncodingException if the token encoding is unknown </throws>
		internal virtual SecurityToken DeserializeTokenNoValidation(System.String tokenText, System.String tokenType, System.String tokenEncoding)
		{
			System.String logPrefix = "DeserializeToken() : ";
			if (tokenType == null)
			{
				tokenType = STSConstants.TYPE_SAML20_ASSERTION;
			}
			// Only SAML 2.0 is accepted, and the format is checked before the encoding.
			if (!tokenType.Equals(STSConstants.TYPE_SAML20_ASSERTION))
			{
				logger.Append(logPrefix + "invalid token format specified: " + tokenType, null, LogLevel.ERROR);
				throw new InvalidTokenFormatException();
			}
			// Only Base64 text and XML text pass; any other non-null encoding throws
			// InvalidTokenEncodingException.
			if (tokenEncoding == null)
			{
				tokenEncoding = STSConstants.ENCODING_TEXT_XML;
			}
			else if (!tokenEncoding.Equals(STSConstants.ENCODING_TEXT_BASE64) && !tokenEncoding.Equals(STSConstants.ENCODING_TEXT_XML))
			{
				logger.Append(logPrefix + "invalid token encoding specified: " + tokenEncoding, null, LogLevel.ERROR);
				throw new InvalidTokenEncodingException(tokenEncoding);
			}
			// No Validate call here. TestTokenSupplier relies on this to load stored tokens whose
			// signature or lifetime may not hold.
			SecurityToken securityToken = DeserializeTokenInternal(tokenText, tokenType, tokenEncoding);
			return (securityToken);
		}
		
		private SecurityToken DeserializeTokenInternal(System.String tokenText, System.String format, System.String tokenEncoding)
		{
			System.String logPrefix = "deserializeTokenInternal() : ";

			SecurityToken token = null;
			switch (format) 
			{
				case STSConstants.TYPE_SAML20_ASSERTION:
					token = new SecurityTokenSaml2Impl(this, tokenText, tokenEncoding);
					break;
				// DeserializeTokenNoValidation already rejects other formats, so this branch is
				// reached only by a direct call with another format.
				default:
					System.String errormsg = "unknown token format enum value: " + format;
					logger.Append(logPrefix + errormsg, null, LogLevel.ERROR);
					throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), errormsg);
			}
			return (token);
		}
		
		
		public virtual SecurityToken DeserializeToken(System.String tokenText, System.String tokenFormat)
		{
			// Encoding is passed as null, so the text is read as XML. A token that fails Validate
			// is logged and throws VALIDATION_FAILED.
			SecurityToken result = DeserializeTokenNoValidation(tokenText, tokenFormat, null);
			if (!result.Validate())
			{
				logger.Append("Token validation failed", null, LogLevel.ERROR);
				throw new InvalidTokenException(ErrorCode.VALIDATION_FAILED, "Token was not validatable");
			}
			return result;
		}
		public virtual SecurityToken DeserializeToken(System.String tokenText, System.String tokenFormat, System.String tokenEncoding)
		{
			// Same as the two-argument overload, but with an explicit encoding that
			// DeserializeTokenNoValidation checks.
			SecurityToken result = DeserializeTokenNoValidation(tokenText, tokenFormat, tokenEncoding);
			if (!result.Validate())
			{
				logger.Append("Token validation failed", null, LogLevel.ERROR);
				throw new InvalidTokenException(ErrorCode.VALIDATION_FAILED, "Token was not validatable");
			}
			return result;
		}
		
		public  virtual SecurityToken DeserializeToken(System.Xml.XmlElement tokenElement, System.String tokenFormat)
		{
			SecurityToken result = null;
			// Unlike the string overloads, a null format isn't defaulted here. It falls to the
			// default branch and throws INVALID_TOKENFORMAT.
			switch (tokenFormat) 
			{
				case STSConstants.TYPE_SAML20_ASSERTION:
					result = new SecurityTokenSaml2Impl(this, tokenElement);
					break;
				default:
					throw new InvalidTokenException(ErrorCode.INVALID_TOKENFORMAT, tokenFormat);
			}
			if (!result.Validate())
			{
				logger.Append("Token validation failed", null, LogLevel.ERROR);
				throw new InvalidTokenException(ErrorCode.VALIDATION_FAILED, "Token was not validatable");
			}
			return result;
		}
	}
}
