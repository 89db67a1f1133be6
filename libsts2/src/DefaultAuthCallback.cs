/*
 * Holds a fixed username, realm and password for login. GetPassword hands out a copy that callers
 * can wipe, Clear zeroes the stored characters and drops both names, and LoginFailed always
 * declines a retry.
 */
using System;
namespace com.brirenix.idm.sts.library
{
	public class DefaultAuthCallback : AuthCallback
	{
		private String username;
		private String realm;
		private char[] password;

		public DefaultAuthCallback(String username, String realm, char[] password)
		{
			this.username = username;
			this.realm = realm;
			this.password = password;
		}

		public char[] GetPassword() 
		{
			char[] tmp = new char[password.Length];
			Array.Copy(password, tmp, password.Length);
			return tmp;
		}

		public String GetRealm() 
		{
			return realm;
		}

		public String GetUsername()
		{
			return username;
		}

		public void Clear() 
		{
			Array.Clear(password, 0, password.Length);
			username = null;
			realm = null;
		}

		public bool LoginFailed() 
		{
			return false;
		}
	}
}
