using System;

namespace com.brirenix.idm.sts.library
{

    /// <summary>
    /// Exception for signaling that a client request could not be authenticated due to an invalid service id
    /// (not known by the sts library).
    /// </summary>
    /// <see cref="STSException"/>
    /// <see cref="STSRuntimeException"/>
    /// <since>1.8.0</since> 
    /// <version>$LastChangedRevision: 1160 $</version>
    [Serializable]
    public class WrongServiceIdException : STSException 
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public WrongServiceIdException()
            : base()
        {
        }

        /// <summary>
        /// Constructor for specifying and error code as well as a descriptive error message.
        /// The Exception message is errorCode + ": " + detail.
        /// </summary>
        /// <param name="errorCode">the error code.</param>
        /// <param name="detail">the error detail message.</param>
        public WrongServiceIdException(ErrorCode errorCode, String detail)
            : base(errorCode.GetErrorcode(), detail)
        {
        }

        /// <summary>
        /// Constructor for specifying an error code as well as a descriptive error message and
        /// additional detail information.
        /// The Exception message is errorCode + ": " + detail + " : " + detailinfo.
        /// </summary>
        /// <param name="errorCode">the error code.</param>
        /// <param name="detail">the error message.</param>
        /// <param name="detailinfo">the more detailed error information.</param>
        public WrongServiceIdException(ErrorCode errorCode, String detail, String detailinfo)
            : base(errorCode.GetErrorcode(), detail, detailinfo)
        {
        }
    }
}
