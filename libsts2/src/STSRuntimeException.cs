using System;

namespace com.brirenix.idm.sts.library
{
    /// <summary>
    /// Exception for signaling internal, severe errors within the libsts2 - library or its
    /// underlying infrastructure.
    /// </summary>
    /// <since>1.8.0</since>
    public class STSRuntimeException : STSException
    {
        public STSRuntimeException()
        {
        }

        public STSRuntimeException(string errorCode, string detail)
            : base(errorCode, detail)
        {
        }

        public STSRuntimeException(string errorCode, string detail, string detailinfo)
            : base(errorCode, detail, detailinfo)
        {
        }
    }
}
