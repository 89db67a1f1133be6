/*
 * Caches security tokens in memory under two kinds of keys that map to token IDs, and each token
 * is stored once in tokenMap. Per-service entries live in tokenIdMap, while tab-separated
 * composite keys for user, user-and-profile and session entries live in userTokenIdMap. Every
 * public method locks the instance, and the private helpers rely on the caller holding that lock.
 * Each Get first runs CleanupCache, which drops expired entries and trims the least recently used
 * composite keys when there are too many. Access times are kept only for composite keys, so
 * service tokens are never trimmed by age, only by expiry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.brirenix.idm.sts.library.util;

namespace com.brirenix.idm.sts.library.impl
{
    public class TokenCache {

        /// <summary>
        /// Maps a token ID to its token, with one entry per distinct ID however many keys refer to
        /// it.
        /// </summary>
        private BetterDictionary<string, SecurityToken> tokenMap;
        /// <summary>
        /// Maps a composite key from BuildKey to a token ID.
        /// </summary>
        private BetterDictionary<string, string> userTokenIdMap;
	    /// <summary>
	    /// Maps a service ID to a token ID, for tokens cached for the service itself.
	    /// </summary>
	    private BetterDictionary<string, string> tokenIdMap;
        /// <summary>
        /// Holds the DateTime.Now ticks of the last put or hit for each userTokenIdMap key, which
        /// the least-recently-used trimming reads.
        /// </summary>
        private BetterDictionary<string, long> userTokenAccessTimeMap;
        /// <summary>
        /// Trimming starts only when userTokenIdMap holds more keys than this; keepUserTokens is
        /// how many of the most recent keys are left afterwards.
        /// </summary>
        private int maxUserTokens;
        private int keepUserTokens;


        public TokenCache(int maxUserTokens, int keepUserTokens) {
            this.maxUserTokens = maxUserTokens;
            this.keepUserTokens = keepUserTokens;
            this.tokenMap = new BetterDictionary<string, SecurityToken>();
            this.tokenIdMap = new BetterDictionary<string, string>();
            this.userTokenIdMap = new BetterDictionary<string, string>();
            this.userTokenAccessTimeMap = new BetterDictionary<string, long>();
        }

        public void PutToken(SecurityToken token, string serviceId) {
            lock(this){
                String tokenId = token.GetID();
                // Each service holds one token ID. A second put for the same service replaces the
                // ID and drops the earlier token unless another key still refers to it.
                if (tokenIdMap.ContainsKey(serviceId)) {
                    RemoveTokenByService(serviceId);
                }
                tokenMap.Put(tokenId, token);
                tokenIdMap.Put(serviceId, tokenId);
            }
        }
        /// <summary>
        /// An existing key is removed first so its old token can leave tokenMap if nothing else
        /// refers to it. Puts don't run CleanupCache, so the key count may exceed the maximum until
        /// the next Get.
        /// </summary>
        public void PutTokenForUser(SecurityToken token, string serviceId, string uid, IDType idx) {
            lock (this)
            {
                string uidKey = BuildKey(serviceId, uid, idx, null, null);
                string tokenId = token.GetID();
                if (userTokenIdMap.ContainsKey(uidKey)) {
                    RemoveTokenByKey(uidKey);
                }
                tokenMap.Put(tokenId, token);
                userTokenIdMap.Put(uidKey, tokenId);
                UpdateKeyTimestamp(uidKey);
            }
        }
        public void PutTokenForUserAndProfile(SecurityToken token, string serviceId, string uid, IDType idx, string profile) {
            lock (this)
            {
                string uidKey = BuildKey(serviceId, uid, idx, profile, null);
                string tokenId = token.GetID();
                if (userTokenIdMap.ContainsKey(uidKey)) {
                    RemoveTokenByKey(uidKey);
                }
                tokenMap.Put(tokenId, token);
                userTokenIdMap.Put(uidKey, tokenId);
                UpdateKeyTimestamp(uidKey);
            }
        }
        public void PutTokenForSession(SecurityToken token, string serviceId, string ssid) {
            lock (this)
            {
                // A session key has "*" in the user, type and profile fields, so only the service
                // and session fields tell session entries apart.
                string sessionKey = BuildKey(serviceId, null, null, null, ssid);
                string tokenId = token.GetID();
                if (userTokenIdMap.ContainsKey(sessionKey)) {
                    RemoveTokenByKey(sessionKey);
                }
                tokenMap.Put(tokenId, token);
                userTokenIdMap.Put(sessionKey, tokenId);
                UpdateKeyTimestamp(sessionKey);
            }
        }

        public SecurityToken GetToken(string serviceId) {
            lock (this){
                CleanupCache();
			    SecurityToken st = null;
                if (tokenIdMap.ContainsKey(serviceId)) {
                    string tokenId = tokenIdMap[serviceId];
				    st = tokenMap[tokenId];
				    // An expired token is removed on read, so the caller gets null just as for a
				    // missing entry.
				    if (TokenExpired(st)) {
					    st = null;
					    RemoveTokenByService(serviceId);
				    }
			    }
			    return st;
            }
        }
        public SecurityToken GetTokenForUser(string serviceId, string uid, IDType idx) {
            lock (this)
            {
                CleanupCache();
                // A null idx writes "*" in the type field, so a lookup without idx finds only
                // entries stored without idx.
                string key = BuildKey(serviceId, uid, idx, null, null);
                SecurityToken st = GetTokenForKey(key);
                return st;
            }
        }
        public SecurityToken GetTokenForUserAndProfile(string serviceId, string uid, IDType idx, string profile) {
            lock (this)
            {
                CleanupCache();
                string key = BuildKey(serviceId, uid, idx, profile, null);
                SecurityToken st = GetTokenForKey(key);
                return st;
            }
        }
        public SecurityToken GetTokenForSession(string serviceId, string ssid) {
            lock (this)
            {
                CleanupCache();
                string key = BuildKey(serviceId, null, null, null, ssid);
                SecurityToken st = GetTokenForKey(key);
                return st;
            }
        }

        public void Clear() {
            lock (this)
            {
                userTokenIdMap.Clear();
                userTokenAccessTimeMap.Clear();
                tokenIdMap.Clear();
                tokenMap.Clear();
            }
        }
        /// <summary>
        /// Matching keys are collected first and removed afterwards so userTokenIdMap isn't changed
        /// while it is being enumerated.
        /// </summary>
        public void ClearBySession(string ssid) {
             lock (this)
             {
                 Set<string> keys = new Set<string>();
                 foreach (string key in userTokenIdMap.Keys) {
                     if (MatchesSessionId(key, ssid)) {
                         keys.SetAdd(key);
                     }
                 }
                 foreach (string key in keys) {
                     RemoveTokenByKey(key);
                 }
             }
        }
        public void ClearByUser(string userId) {
            lock (this)
            {
                Set<string> keys = new Set<string>();
                foreach (string key in userTokenIdMap.Keys) {
                    // Compares field 1 of each key, so session keys, which hold "*" there, are not
                    // matched by a real user ID.
                    if (MatchesUserId(key, userId)) {
                        keys.SetAdd(key);
                    }
                }
                foreach (string key in keys) {
                    RemoveTokenByKey(key);
                }
            }
        }
        /// <summary>
        /// Removes the service's own token and every composite key whose first field is that
        /// service.
        /// </summary>
        public void ClearByService(string serviceId) {
            lock (this)
            {
                if (tokenIdMap.ContainsKey(serviceId)) {
                    RemoveTokenByService(serviceId);
                }
                Set<string> keys = new Set<string>();
                foreach (string key in userTokenIdMap.Keys) {
                    if (MatchesServiceId(key, serviceId)) {
                        keys.SetAdd(key);
                    }
                }
                foreach (string key in keys) {
                    RemoveTokenByKey(key);
                }
            }
        }

        /// <summary>
        /// A token counts as expired once the current local time reaches NotOnOrAfter, so equal
        /// ticks already count as expired.
        /// </summary>
        private bool TokenExpired(SecurityToken token) {
            bool expired = false;
            DateTime notOnOrAfter = token.GetNotOnOrAfter();
            long notExecuteTime = notOnOrAfter.Ticks;
            if (DateTime.Now.Ticks >= notExecuteTime) {
                expired = true;
            }
            return expired;
        }
        private SecurityToken GetTokenForKey(string key) {
            SecurityToken token = null;
            if (userTokenIdMap.ContainsKey(key)) {
                string tokenId = userTokenIdMap[key];
                token = tokenMap[tokenId];
                // The timestamp is refreshed on every hit, even when the token then turns out to
                // be expired, and in that case the removal drops the timestamp again.
                UpdateKeyTimestamp(key);

                if (TokenExpired(token)) {
                    token = null;
                    RemoveTokenByKey(key);
                }
            }
            return token;
        }
        /// <summary>
        /// Works in two passes, first over service entries and then over composite keys, each
        /// collecting keys before removing them.
        /// </summary>
        private void ClearExpired() {
            Set<string> keys = new Set<string>();
		    foreach (string key in tokenIdMap.Keys) {
			    string tokenId = tokenIdMap[key];
			    SecurityToken token = tokenMap[tokenId];
			    if (TokenExpired(token)) {
				    keys.SetAdd(key);
			    }
		    }
		    foreach (string key in keys) {
			    RemoveTokenByService(key);
		    }
		    keys.Clear();
		    foreach (string key in userTokenIdMap.Keys) {
			    string tokenId = userTokenIdMap[key];
			    SecurityToken token = tokenMap[tokenId];
			    if (TokenExpired(token)) {
				    keys.SetAdd(key);
			    }
		    }
		    foreach (string key in keys) {
			    RemoveTokenByKey(key);
		    }
	    }

        private bool MatchesServiceId(string key, string serviceId) {
		    bool matches = false;
		    // Field 0 holds the service ID. Tabs are stripped from the argument just as BuildKey
		    // stripped them when writing, so a service ID of "a\tb" matches a key built from
		    // "a\tb".
		    String[] parts = key.Split('\t');
		    string sid = serviceId.Replace("\t", "");
		    if (sid.Equals(parts[0]))
			    matches = true;
		    return matches;
	    }
	    private bool MatchesUserId(string key, string userId) {
		    bool matches = false;
		    string[] parts = key.Split('\t');
		    string uid = userId.Replace("\t", "");
		    if (uid.Equals(parts[1]))
			    matches = true;
		    return matches;
	    }
	    private bool MatchesSessionId(string key, string ssid) {
            bool matches = false;
            string[] parts = key.Split('\t');
            string sid = ssid.Replace("\t", "");
            // Field 4 holds the session ID.
            if (sid.Equals(parts[4]))
                matches = true;
            return matches;
        }

        /// <summary>
        /// Builds service, uid, type code, profile and ssid joined by tabs. For example, ("svc",
        /// "u1", ID_GUID, null, null) gives "svc\tu1\tguid\t*\t*", and ("svc", null, null, null,
        /// "s9") gives "svc\t*\t*\t*\ts9". Tabs are stripped from every part, so each key splits
        /// into exactly five fields. The service ID does not go through GetKeyPart, so it is never
        /// replaced by "*".
        /// </summary>
        private string BuildKey(string serviceId, string uid, IDType idx, string profile, string ssid) {
            StringBuilder sb = new StringBuilder();
		    sb.Append(serviceId.Replace("\t", ""));
		    sb.Append("\t");
		    sb.Append(GetKeyPart(uid));
		    sb.Append("\t");
		    if (idx == null)
			    sb.Append(GetKeyPart(null));
		    else
			    sb.Append(GetKeyPart(idx.GetCode()));
		    sb.Append("\t");
		    sb.Append(GetKeyPart(profile));
		    sb.Append("\t");
		    sb.Append(GetKeyPart(ssid));
		    string key = sb.ToString();
		    return key;
	    }

        /// <summary>
        /// Null and empty both become "*", so they produce the same key.
        /// </summary>
        private object GetKeyPart(string id) {
		    object ret;
		    if (id == null || id.Length == 0)
			    ret = "*";
		    else
			    ret = id.Replace("\t", "");
		    return ret;
	    }

        private void RemoveTokenByKey(string key) {
            string tokenId = userTokenIdMap[key];
            if (tokenId != null) {
                userTokenIdMap.Remove(key);
                userTokenAccessTimeMap.Remove(key);
                RemoveTokenIfUnused(tokenId);
            }
        }

        private void RemoveTokenByService(string serviceId) {
            string tokenId = tokenIdMap[serviceId];
            if (tokenId != null) {
                tokenIdMap.Remove(serviceId);
                RemoveTokenIfUnused(tokenId);
            }
        }

        /// <summary>
        /// One token can stand under several keys, for example for a user and for a session, so it
        /// leaves tokenMap only when no key refers to its ID any more.
        /// </summary>
        private void RemoveTokenIfUnused(string tokenId) {
            // Scans the values of both key maps, so the cost grows with the number of cached
            // entries.
            if (!tokenIdMap.ContainsValue(tokenId) && !userTokenIdMap.ContainsValue(tokenId)) {
                tokenMap.Remove(tokenId);
            }
        }

        private void CleanupCache() {
            ClearExpired();
            // Only composite keys count against the maximum; service entries are not included.
            if (userTokenIdMap.Count > maxUserTokens) {
                ClearLRUTokens();
            }
        }

        private void ClearLRUTokens() { 
            LinkedList<string> sortedList = SortUserTokensByAccess();
            int s = sortedList.Count;
            // For example, with 12 keys and keepUserTokens 5, removeIdx is 7 and the seven oldest
            // keys go. When keepUserTokens is at least the count, removeIdx is zero or negative
            // and nothing is removed.
            int removeIdx = s-keepUserTokens;
            string[] keys = new string[sortedList.Count];
            sortedList.CopyTo(keys, 0);
            for (int i = 0; i < removeIdx; i++) {
                RemoveTokenByKey(keys[i]);
            }
        }

        private LinkedList<string> SortUserTokensByAccess() {
            LinkedList<string> sortedKeys = new LinkedList<string>();
            ICollection<long> accessTimestamps = (ICollection<long>)userTokenAccessTimeMap.Values;
            List<long> stampset = new List<long>(accessTimestamps);
            // Sorting the timestamps ascending puts the oldest keys first in the result.
            stampset.Sort();
            ICollection<string> allusers = (ICollection<string>)userTokenAccessTimeMap.Keys;
            List<string> allKeys = new List<string>(allusers);
            // A timestamp shared by several keys appears more than once in stampset. Removing
            // handled keys from allKeys stops such a key from being added twice, and keys with
            // equal stamps keep the map's key order.
            foreach (long stamp in stampset) {
                LinkedList<string> handled = new LinkedList<string>();
                foreach (string key in allKeys) {
                    if (userTokenAccessTimeMap[key].Equals(stamp)) {
                        sortedKeys.AddLast(key);
                        handled.AddLast(key);
                    }
                }
                foreach(string key in handled){
                    allKeys.Remove(key);
                }
            }
            return sortedKeys;
        }

        private void UpdateKeyTimestamp(string key) {
            // Two updates within the clock's resolution can get the same stamp.
            long stamp = DateTime.Now.Ticks;
            userTokenAccessTimeMap.Put(key, stamp);
        }
    }
}
