/*
 * The impl-namespace counterpart of SecurityTokenService's query methods, without the minValidity
 * argument, plus InvalidateStsToken. Method spellings differ, for example GetTokensForUserId here
 * against GetTokensForUserID there.
 */
using com.brirenix.idm.sts.library;
using com.brirenix.idm.sts.library.STS;
using System;

namespace com.brirenix.idm.sts.library.impl {
    public interface TokenSupplier {
        SecurityToken[] GetTokens(String[] services);
        SecurityToken[] GetTokensForSession(String[] services, String ssid);
        SecurityToken[] GetTokensForUserId(String[] services, String uid, IDType idx, String[] authn);        
        SecurityToken[] GetTokensForUserIdAndProfile(String[] services, String uid, IDType idx, String[] authn, String profile);        
        void InvalidateStsToken();
    }
}
