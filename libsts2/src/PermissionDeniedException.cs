/*
 * An STSException subtype whose constructors turn an ErrorCode into its GetErrorcode() value
 * before passing it, with the detail strings, to the base constructor.
 */
using System;

namespace com.brirenix.idm.sts.library {
    public class PermissionDeniedException : STSException {
        public PermissionDeniedException()
            : base() {
        }
        /// <summary>
        /// A null errorCode throws NullReferenceException before the base constructor runs.
        /// </summary>
        public PermissionDeniedException(ErrorCode errorCode, String detail)
            : base(errorCode.GetErrorcode(), detail) {
        }
        public PermissionDeniedException(ErrorCode errorCode, String detail, String detailinfo)
            : base(errorCode.GetErrorcode(), detail, detailinfo) {
        }
    }
}
