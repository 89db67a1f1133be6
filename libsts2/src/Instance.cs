/*
 * Identifies an instance by its INID string and its instance type name.
 */
using System;
namespace com.brirenix.idm.sts.library {
    public interface Instance {
        String GetINID();
        
        String GetInstanceType();
    }
}
