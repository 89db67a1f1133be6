using System;


namespace  com.brirenix.idm.sts.library
{

    /// <summary>
    /// Exception for signaling, that a client request could not be authenticated.
    /// </summary>
    /// <see cref="STSException"/>
    /// <see cref="STSRuntimeException"/>
    /// <since>1.8.0</since>
    /// <version>$LastChangedRevision: 1161 $</version>
    [Serializable]
    public class AuthenticationFailure : STSException
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AuthenticationFailure()
            : base()
        {

        }
    }
}
