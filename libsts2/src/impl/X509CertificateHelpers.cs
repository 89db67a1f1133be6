/*
 * Static certificate helpers with no shared state. GetDnAttribute pulls an attribute value out of
 * a distinguished-name string by plain text search. IsSignedByTrustedAuthority builds the
 * certificate's chain and reports whether every chain status is NoError, logging each status that
 * is not.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using com.brirenix.idm.sts.library.util;

namespace com.brirenix.idm.sts.library.impl
{
	public class X509CertificateHelpers
	{
		public static String GetDnAttribute(String dn, String attributeName) {
			if( dn == null || attributeName == null ) {
				return null;
			}
			String retVal = null;
			int dnlength = dn.Length;
			String beginsWith = attributeName + "=";
			String delimiter = ",";
			// The first match wins and the search is case-sensitive. For example, for "CN=a, OU=b"
			// and "OU", the match is at 6, the value starts at 9, no comma follows, and "b" is
			// returned.
			int indexOfAttribute = dn.IndexOf(beginsWith);
			if (indexOfAttribute >= 0 && indexOfAttribute < dnlength) {
				indexOfAttribute += beginsWith.Length;
				int nextDelimiterIndex = dn.IndexOf(delimiter, indexOfAttribute);
				if (nextDelimiterIndex < 0 || nextDelimiterIndex >= dnlength) {
					nextDelimiterIndex = dnlength;
				}
				retVal = dn.Substring(indexOfAttribute,
                        nextDelimiterIndex - indexOfAttribute);
			}
			return retVal;
		}

        public static bool IsSignedByTrustedAuthority(X509Certificate cert) {
			String methodname = "isSignedByTrustedAuthority() : ";
			// Starts true and is cleared by any status other than NoError, so an empty ChainStatus
			// counts as valid. The return value of Build itself is not used.
			bool retval = true;
            // validate the entire chain
            X509Chain chain = new X509Chain();
            // Revocation is not consulted; only the other chain checks affect the result.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.Build(new X509Certificate2(cert));
            foreach (X509ChainStatus status in chain.ChainStatus)
            {
                if (status.Status != X509ChainStatusFlags.NoError)
                {
					Logger.GetInstance().Append(methodname+"certificate chain validation failed: "+status.Status,
						null, LogLevel.ERROR);
					retval = false;
                }
            }

			return retval;
		}
	}
}
