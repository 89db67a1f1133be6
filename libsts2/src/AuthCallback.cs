/*
 * Supplies a realm, username and password characters, and reports whether login failed.
 */
using System;

namespace com.brirenix.idm.sts.library {

    public interface AuthCallback {
        String GetRealm();
        String GetUsername();
        char[] GetPassword();
        bool LoginFailed();
    }
}
