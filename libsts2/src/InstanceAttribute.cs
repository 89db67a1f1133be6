/*
 * Extends Attribute so that each attribute also reports the Instance it belongs to.
 */
using System;

namespace com.brirenix.idm.sts.library {

    public interface InstanceAttribute : Attribute {
        Instance GetInstance();
    }
}
