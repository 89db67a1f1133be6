/*
 * Read-only contract for a boolean decision on a feature, with an authentication instant.
 */
using System;

namespace com.brirenix.idm.sts.library {

    public interface AuthDecision {
        DateTime GetAuthnInstant();
        bool GetDecision();
        String GetFeature();
    }
}
