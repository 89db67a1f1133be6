/*
 * Serves tokens in test mode from an XML index file whose TokenReference elements each name a
 * token file plus its user, service and profile. The constructor loads every referenced file once,
 * deserializes it without validation and stores it in tokenMap under a tab-separated
 * service/user/profile key, recording the known service IDs, user local parts, domains and
 * profiles. Each request first checks the requested IDs against those known lists. It then builds
 * the same key for every service and returns the tokens in request order, throwing
 * MissingTokenException if any key is absent. Session requests get the user from a configured map
 * or a SAM session query.
 */
namespace com.brirenix.idm.sts.library.impl
{
	using System;
	using System.Collections;
	using System.Text;
	using System.Xml;
	
	using com.brirenix.idm.sts.library.util;
	
	public class TestTokenSupplier : TokenSupplier
	{
		/// <summary>
		/// Element name that is searched at any depth below the index root.
		/// </summary>
		private const System.String TAGNAME_TOKEN = "TokenReference";
		
		private const System.String ATTRNAME_USERID = "userId";
		private const System.String ATTRNAME_SERVICEID = "serviceId";
		private const System.String ATTRNAME_PROFILE = "profile";
		private const System.String ATTRNAME_FORMAT = "tokenFormat";
		private const System.String ATTRNAME_ENCODING = "tokenEncoding";
		private const System.String ATTRDEFVALUE_FORMAT = STSConstants.TYPE_SAML20_ASSERTION;
		private const System.String ATTRDEFVALUE_ENCODE = STSConstants.ENCODING_TEXT_XML;
		
		private SecurityTokenServiceImpl tokenService;
		/// <summary>
		/// Keyed by BuildKey(serviceId, userId, profile). It is filled once by InitTokenConfig and
		/// only read afterwards.
		/// </summary>
		private BetterDictionary<string, SecurityToken> tokenMap;
		private SecurityTokenServiceConfiguration serviceConfig;
		
		/// <summary>
		/// Filled by RegisterKnownIds and consulted by ValidateIds. Users and domains are stored
		/// separately, so a local part from one entry and a domain from another both pass
		/// validation and then fail the key lookup instead.
		/// </summary>
		private System.Collections.IList knownUserIds = new System.Collections.ArrayList();
		private System.Collections.IList knownUserDomains = new System.Collections.ArrayList();
		private System.Collections.IList knownServiceIds = new System.Collections.ArrayList();
		private System.Collections.IList knownProfileIds = new System.Collections.ArrayList();
		
		public TestTokenSupplier(SecurityTokenServiceImpl tokenService)
		{
			this.tokenService = tokenService;
			if (tokenService == null)
			{
				// Both checks throw INVALID_CONFIGURATION with the same message, so a null service
				// and a service without configuration look alike to the caller.
				throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION.GetErrorcode(), "Missing configuration.");
			}
			serviceConfig = this.tokenService.GetConfiguration();
			if (serviceConfig == null)
			{
				throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION.GetErrorcode(), "Missing configuration.");
			}
			// Must run after serviceConfig is set, because it reads the token path and the index
			// file name from it.
			InitTokenConfig();
		}
		
		private void  InitTokenConfig()
		{
			System.String logPrefix = "InitTokenConfig(): ";
			tokenMap = new BetterDictionary<string, SecurityToken>();
			XmlDocument doc = new XmlDocument();
			// With no resolver, DTDs or external entities referenced by the index aren't fetched.
			doc.XmlResolver = null;
			try
			{
				// The path prefix is concatenated directly with the file name, so the prefix needs
				// its own trailing separator; prefix "tokens/" and file "index.xml" give
				// "tokens/index.xml".
				doc.Load(serviceConfig.GetTestTokenPath() + serviceConfig.GetTestTokenConfigFile());
			}
			catch (System.Exception e)
			{
				Logger.GetInstance().Append(logPrefix + "Could not init config via path, trying to parse as XML now" + e.Message, null, LogLevel.INFO);
				try
				{
					// If loading from the path fails for any reason, the configured file value
					// itself is parsed as XML text. Only an XmlException here becomes
					// INVALID_TESTMODECONFIG.
					doc.LoadXml(serviceConfig.GetTestTokenConfigFile());
				}
				catch (XmlException e1)
				{
					Logger.GetInstance().Append(logPrefix + "Could not init config from XML string" + e1.Message, e1.StackTrace, LogLevel.ERROR);
					throw new InvalidConfigurationException(ErrorCode.INVALID_TESTMODECONFIG, e1);
				}
			}
			XmlElement root = doc.DocumentElement;
			// GetElementsByTagName matches descendants at any depth, not only direct children.
			XmlNodeList nodes = ((XmlElement)root).GetElementsByTagName(TAGNAME_TOKEN);
			for (int i = 0; i < nodes.Count; i++)
			{
				XmlNode nextNode = (XmlNode)nodes.Item(i);
				if (nextNode is XmlElement)
				{
					XmlElement tokenElement = (XmlElement)nextNode;
					InsertToken(tokenElement);
				}
			}
		}
		
		private void  InsertToken(XmlElement tokenElement)
		{
			// GetAttribute returns an empty string for a missing attribute, so absent IDs arrive
			// as empty rather than null.
			System.String userId = tokenElement.GetAttribute(ATTRNAME_USERID);
			System.String serviceId = tokenElement.GetAttribute(ATTRNAME_SERVICEID);
			System.String profile = tokenElement.GetAttribute(ATTRNAME_PROFILE);
			// Runs before the file is read, so a malformed userId fails the whole load even when
			// the token file is fine.
			RegisterKnownIds(userId, serviceId, profile);
			
			System.String format = tokenElement.GetAttribute(ATTRNAME_FORMAT);
			if (format.Length == 0)
			{
				format = ATTRDEFVALUE_FORMAT;
			}
			// An empty value means no encoding was given, and the encoding is then detected from
			// the file content below.
			System.String encoding = tokenElement.GetAttribute(ATTRNAME_ENCODING);
			System.String fileName = tokenElement.InnerText;
			fileName = fileName.Trim();
			// Token files are resolved against the same path prefix as the index.
			System.String filePath = serviceConfig.GetTestTokenPath() + fileName;
			System.String tokenString;
			try
			{
				byte[] b;
				using (System.IO.FileStream fis = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					long tokenFileLength = fis.Length;
					b = new byte[tokenFileLength];
					fis.Read(b, 0, b.Length);
				}
				// The whole file is decoded as UTF-8 text.
				tokenString = new UTF8Encoding().GetString(b);
				// Content that Convert.FromBase64String accepts is treated as Base64. Anything
				// else is treated as XML text; XML fails the Base64 check because '<' isn't a
				// Base64 character.
				if (encoding.Length == 0)
				{
					try
					{
						System.Convert.FromBase64String(tokenString);
						encoding = STSConstants.ENCODING_TEXT_BASE64;
					}
					catch (System.FormatException)
					{
						encoding = ATTRDEFVALUE_ENCODE;
					}
				}
			}
			catch (System.Exception e)
			{
				// Any failure while reading the file is wrapped as INVALID_TESTTOKENFILE.
				throw new InvalidConfigurationException(ErrorCode.INVALID_TESTTOKENFILE, e);
			}
			
			System.String tokenKey = BuildKey(serviceId, userId, profile);
			// Not validated, so expired or unsigned test tokens still load. In test mode,
			// SecurityTokenServiceImpl checks their lifetime on each request.
			SecurityToken token = tokenService.DeserializeTokenNoValidation(tokenString, format, encoding);
			// A later entry with the same key replaces the earlier one.
			tokenMap.Put(tokenKey, token);
		}
		
		private void  RegisterKnownIds(System.String userId, System.String serviceId, System.String profileId)
		{
			// Exactly one '@' is required. "u@d" splits into two parts, while "u" or "u@d@e" give
			// one or three parts and are rejected.
			System.String[] split = userId.Split(new char[]{'@'});
			if (split.Length != 2)
			{
				throw new InvalidConfigurationException(
                    ErrorCode.INVALID_TESTMODECONFIG.GetErrorcode(), "invalid user id specified: " + userId + ". A user id must have a local part and a domain, separated by @.");
			}
			System.String user = split[0];
			System.String domain = split[1];
			// An entry without a profile attribute registers the empty string.
			if (!knownProfileIds.Contains(profileId))
			{
				knownProfileIds.Add(profileId);
			}
			if (!knownServiceIds.Contains(serviceId))
			{
				knownServiceIds.Add(serviceId);
			}
			if (!knownUserIds.Contains(user))
			{
				knownUserIds.Add(user);
			}
			if (!knownUserDomains.Contains(domain))
			{
				knownUserDomains.Add(domain);
			}
		}
		
		/// <summary>
		/// Null or empty parts become "*", tabs inside a part are removed so they can't shift the
		/// separators, and the parts are joined with tabs: ("svc", "u@d", null) gives
		/// "svc\tu@d\t*". The "*" is a literal, not a wildcard, so a profile-less entry matches
		/// only profile-less requests.
		/// </summary>
		private System.String BuildKey(System.String serviceId, System.String userId, System.String profile)
		{
			System.Text.StringBuilder keyBuffer = new System.Text.StringBuilder();
			if (profile == null || profile.Length == 0)
			{
				profile = "*";
			}
			if (serviceId == null || serviceId.Length == 0)
			{
				serviceId = "*";
			}
			if (userId == null || userId.Length == 0)
			{
				userId = "*";
			}
			keyBuffer.Append(serviceId.Replace("\t", ""));
			keyBuffer.Append('\t');
			keyBuffer.Append(userId.Replace("\t", ""));
			keyBuffer.Append('\t');
			keyBuffer.Append(profile.Replace("\t", ""));
			System.String result = keyBuffer.ToString();
			return result;
		}
		
		private System.String GetUserIdForSession(System.String ssid)
		{
			System.String userId = null;
			// With SimulateSAM, the session ID is looked up in the configured map and an unknown
			// ID throws InvalidSessionFailure. Otherwise a SamSessionClient is queried, and the
			// user ID is built as getAlia, '@', getDomt.
			if (serviceConfig.IsSimulateSAM())
			{
				System.Collections.Generic.Dictionary<System.String, System.String> mapSessionIdToUserName = serviceConfig.GetSSIDUserNameMappings();
				if (!mapSessionIdToUserName.ContainsKey(ssid))
				{
					throw new InvalidSessionFailure();
				}
				userId = mapSessionIdToUserName[ssid];
			}
			else
			{
				SamSessionClient samClient = new SamSessionClient(GetSamEndpointUrl(), serviceConfig.GetSAMAppId(), serviceConfig.GetSAMAppSecret());
				SamSessionClient.SessionInformationResponse sessionInformation = samClient.sessionInformation(ssid);
				userId = sessionInformation.getAlia() + '@' + sessionInformation.getDomt();
			}
			return userId;
		}
		
		private System.String GetSamEndpointUrl()
		{
			System.String logPrefix = "getSamUrl() : ";
			System.String epa = serviceConfig.GetSAMEndpointAddress();
			// A null or blank address, or one that Uri can't parse as an absolute URI, throws
			// INVALID_CONFIGURATION. The address is returned untrimmed.
			if (epa == null || epa.Trim().Length == 0)
			{
				System.String errormsg = "sam endpoint address is missing";
				Logger.GetInstance().Append(logPrefix + errormsg, "", LogLevel.ERROR);
				throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION.GetErrorcode(), errormsg);
			}
			else
			{
				try
				{
					new Uri(epa);
				}
				catch (UriFormatException e)
				{
					System.String errormsg = "sam endpoint address is invalid: " + epa + ", " + e.Message;
					Logger.GetInstance().Append(logPrefix + errormsg, "", LogLevel.ERROR);
					throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION.GetErrorcode(), errormsg);
				}
			}
			return epa;
		}
		
		public virtual SecurityToken[] GetTokens(System.String[] services)
		{
			System.Collections.ArrayList tokenList = new System.Collections.ArrayList();
			// User and realm come from the auth callback current at call time, so SetAuthCallback
			// changes which tokens are returned.
			AuthCallback callback = tokenService.GetAuthCallback();
			System.String user = callback.GetUsername();
			System.String realm = callback.GetRealm();
			// Four-argument ValidateIds: the user is the local part and the realm is the domain,
			// and each is checked separately.
			ValidateIds(services, user, realm, null);
			
			System.String wholeUid = user + '@' + realm;
			for (int i = 0; i < services.Length; i++)
			{
				System.String key = BuildKey(services[i], wholeUid, null);
				if (tokenMap.ContainsKey(key))
				{
					tokenList.Add(tokenMap[key]);
				}
				else
				{
					// A single missing service aborts the call, and no partial array is returned.
					throw new MissingTokenException(ErrorCode.MISSING_TESTTOKEN);
				}
			}
			SecurityToken[] result = (SecurityToken[]) tokenList.ToArray(typeof(SecurityToken));
			return result;
		}
		
		public virtual SecurityToken[] GetTokensForSession(System.String[] services, System.String ssid)
		{
			// Only the service IDs are checked here; the user derived from the session isn't
			// checked against the known lists.
			ValidateIds(services, null, null, null);
			System.Collections.ArrayList tokenList = new System.Collections.ArrayList();
			for (int i = 0; i < services.Length; i++)
			{
				// The user lookup runs once per service, so without SimulateSAM each service
				// triggers its own SAM query.
				System.String wholeUid = GetUserIdForSession(ssid);
				System.String key = BuildKey(services[i], wholeUid, null);
				if (tokenMap.ContainsKey(key))
				{
					tokenList.Add(tokenMap[key]);
				}
				else
				{
					throw new MissingTokenException(ErrorCode.MISSING_TESTTOKEN);
				}
			}
			SecurityToken[] result = (SecurityToken[]) tokenList.ToArray(typeof(SecurityToken));
			return result;
		}
		
		public virtual SecurityToken[] GetTokensForUserId(System.String[] services, System.String uid, IDType idx, System.String[] authn)
		{
			// Three-argument ValidateIds splits uid at '@' and checks both parts. A null profile
			// skips the profile check.
			ValidateIds(services, uid, null);
			System.Collections.ArrayList tokenList = new System.Collections.ArrayList();
			for (int i = 0; i < services.Length; i++)
			{
				System.String key = BuildKey(services[i], uid, null);
				if (tokenMap.ContainsKey(key))
				{
					tokenList.Add(tokenMap[key]);
				}
				else
				{
					throw new MissingTokenException(ErrorCode.MISSING_TESTTOKEN);
				}
			}
			SecurityToken[] result = (SecurityToken[]) tokenList.ToArray(typeof(SecurityToken));
			return result;
		}
		
		public virtual SecurityToken[] GetTokensForUserIdAndProfile(System.String[] services, System.String uid, IDType idx, System.String[] authn, System.String profile)
		{
			// The profile must have been registered by some index entry.
			ValidateIds(services, uid, profile);
			System.Collections.ArrayList tokenList = new System.Collections.ArrayList();
			for (int i = 0; i < services.Length; i++)
			{
				System.String key = BuildKey(services[i], uid, profile);
				if (tokenMap.ContainsKey(key))
				{
					tokenList.Add(tokenMap[key]);
				}
				else
				{
					throw new MissingTokenException(ErrorCode.MISSING_TESTTOKEN);
				}
			}
			SecurityToken[] result = (SecurityToken[]) tokenList.ToArray(typeof(SecurityToken));
			return result;
		}
		
		/// <summary>
		/// Has no effect; tokenMap keeps the tokens loaded at construction.
		/// </summary>
		public virtual void  InvalidateStsToken()
		{
		}
		
		private void  ValidateIds(System.String[] services, System.String user, System.String profile)
		{
			System.String logPrefix = "validateIds() : ";
			// A null user and a user without exactly one '@' both throw InvalidUserIDFailure
			// before any list is consulted.
			if (user == null)
			{
				Logger.GetInstance().Append(logPrefix + "invalid user id: " + user, null, LogLevel.ERROR);
				throw new InvalidUserIDFailure();
			}
			System.String[] split = user.Split(new char[]{'@'});
			if (split.Length != 2)
			{
				Logger.GetInstance().Append(logPrefix + "invalid user id specified: " + user + ". A user id must have a local part and a domain, separated by @.", null, LogLevel.ERROR);
				throw new InvalidUserIDFailure();
			}
			ValidateIds(services, split[0], split[1], profile);
		}
		
		/// <summary>
		/// Checks run in the order services, user, domain, profile, and the first unknown value
		/// throws its own exception type. A null argument skips its check, and a null service list
		/// skips the service check.
		/// </summary>
		private void  ValidateIds(System.String[] serviceIds, System.String userId, System.String domain, System.String profileId)
		{
			System.String logPrefix = "validateIds() : ";
			if (serviceIds != null)
			{
				for (int k = 0; k < serviceIds.Length; k++)
				{
					if (!knownServiceIds.Contains(serviceIds[k]))
					{
						System.String errormsg = "unknown service id: " + serviceIds[k];
						Logger.GetInstance().Append(logPrefix + errormsg, null, LogLevel.ERROR);
						throw new WrongServiceIdException();
					}
				}
			}
			if (userId != null && !knownUserIds.Contains(userId))
			{
				System.String errormsg = "unknown user id: " + userId;
				Logger.GetInstance().Append(logPrefix + errormsg, null, LogLevel.ERROR);
				throw new InvalidUserIDFailure();
			}
			if (domain != null && !knownUserDomains.Contains(domain))
			{
				System.String errormsg = "unknown user domain: " + domain;
				Logger.GetInstance().Append(logPrefix + errormsg, null, LogLevel.ERROR);
				throw new UnknownUserDomainException();
			}
			if (profileId != null && !knownProfileIds.Contains(profileId))
			{
				System.String errormsg = "unknown profile: " + profileId;
				Logger.GetInstance().Append(logPrefix + errormsg, null, LogLevel.ERROR);
				throw new InvalidProfileFailure();
			}
		}
	}
}
