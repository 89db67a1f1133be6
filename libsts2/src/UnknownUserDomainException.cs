/*
 * An STSException subtype whose constructors turn an ErrorCode into its GetErrorcode() value and
 * pass it, with the detail strings, to the base constructor.
 */
using System;

namespace com.brirenix.idm.sts.library {

    public class UnknownUserDomainException : STSException {
        public UnknownUserDomainException() : base() {}        
        public UnknownUserDomainException(ErrorCode errorCode, String detail) : base(errorCode.GetErrorcode(), detail) {}
        public UnknownUserDomainException(ErrorCode errorCode, String detail, String detailinfo) : base(errorCode.GetErrorcode(), detail, detailinfo) {}
    }
}
