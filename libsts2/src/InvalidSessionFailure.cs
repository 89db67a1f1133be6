/*
 * Exception for an invalid session; the ErrorCode overload passes that code's own code and message
 * to STSException.
 */
using System;
namespace com.brirenix.idm.sts.library {
	[Serializable]
    public class InvalidSessionFailure : STSException {

        public InvalidSessionFailure()
            : base() {

        }

        public InvalidSessionFailure(ErrorCode errorcode):
            base(errorcode.GetErrorcode(), errorcode.GetMessage()) {
        }
	}
}
