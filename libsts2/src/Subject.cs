/*
 * Describes a token subject by its name, format, realm and confirmation strings.
 */
using System;

namespace com.brirenix.idm.sts.library {

    public interface Subject {
        String GetName();
        String GetFormat();
        String GetRealm();
        String GetConfirmation();
    }
}
