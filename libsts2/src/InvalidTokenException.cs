using System;

namespace com.brirenix.idm.sts.library
{
    /// <summary>
    /// Exception for signaling that a token is not valid: unreadable, of an unknown format, for another
    /// audience, expired or wrongly signed.
    /// </summary>
    public class InvalidTokenException : STSException
    {
        public InvalidTokenException(ErrorCode errorCode)
            : base(errorCode.GetErrorcode(), errorCode.GetMessage())
        {
        }

        public InvalidTokenException(ErrorCode errorCode, String detail)
            : base(errorCode.GetErrorcode(), errorCode.GetMessage(), detail)
        {
        }

        public InvalidTokenException(ErrorCode errorCode, Exception cause)
            : base(errorCode.GetErrorcode(), errorCode.GetMessage(), cause.GetType().Name + " " + cause.Message)
        {
        }
    }

    /// <summary>
    /// Exception for signaling that the test token repository holds no token for a request.
    /// </summary>
    public class MissingTokenException : STSException
    {
        public MissingTokenException(ErrorCode errorCode)
            : base(errorCode.GetErrorcode(), errorCode.GetMessage())
        {
        }
    }
}
