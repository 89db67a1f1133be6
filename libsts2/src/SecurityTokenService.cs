/*
 * Public entry point for obtaining, parsing and invalidating security tokens. An AuthCallback is
 * registered through SetAuthCallback. Tokens are requested for an array of services, optionally
 * narrowed to a session id, or to a user id of a given IDType with authentication methods and an
 * optional profile. Tokens can be rebuilt from text or from an XmlElement, and invalidated by
 * service, session, user or all at once.
 */
using System;
using System.Xml;
using com.brirenix.idm.sts.library.STS;

namespace com.brirenix.idm.sts.library {

    public interface SecurityTokenService {
        
        #region AuthCallback

        void SetAuthCallback(AuthCallback callback);
        #endregion
        #region Querying tokens

        /// <summary>
        /// Example: a minValidity of 60000 asks for tokens that stay valid for at least one minute.
        /// </summary>
        SecurityToken[] GetTokens(String[] services, long minValidity /* minimal validity of token in milliseconds */);
        
        SecurityToken[] GetTokensForSession(String[] services, String ssid, long minValidity /* minimal validity of token in milliseconds */);

        /// <summary>
        /// idx says how uid is to be read: guid, anid or alia.
        /// </summary>
        SecurityToken[] GetTokensForUserID(String[] services, String uid, IDType idx, String[] authn, long minValidity /* minimal validity of token in milliseconds */);
            
        SecurityToken[] GetTokensForUserIDAndProfile(String[] services, String uid, IDType idx, String[] authn, String profile, long minValidity /* minimal validity of token in milliseconds */);

        #endregion

        #region Parsing Tokens

        SecurityToken DeserializeToken(String tokenText, String tokenFormat);

        SecurityToken DeserializeToken(String tokenText, String tokenFormat, String tokenEncoding);

        SecurityToken DeserializeToken(XmlElement tokenElement, String tokenFormat);
        #endregion

        #region Invalidating tokens

        void InvalidateTokensForServices(String[] service);

        void InvalidateTokensForSession(String ssid);

        void InvalidateTokensForUserID(String userID);
        
        void InvalidateAllTokens();
        #endregion
    }
}
