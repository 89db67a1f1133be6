/*
 * Read-only contract for a named string value with a name format.
 */
using System;

namespace com.brirenix.idm.sts.library {

    public interface Attribute {
        String GetName();
        String GetNameFormat();
        String GetValue();
    }
}
