using System;

namespace com.brirenix.idm.sts.library
{
    /// <summary>
    /// Base of the library's exceptions: an error code and a detail message.
    /// </summary>
    /// <since>1.8.0</since>
    public class STSException : Exception
    {
        /// <summary>
        /// auto generated.
        /// </summary>
        private const long serialVersionUID = 4058312871113920017L;


        /// <summary>
        /// Holds the internal error code. 
        /// </summary>
        public string fErrorCode;
        /// <summary>
        /// Holds the message, usually nothing of interest to the client. 
        /// </summary>
        public string fDetail;

        /// <summary>
        /// Constructor without arguments. 
        /// </summary>
        public STSException()
        {
            // With both fields null, Message yields just ": ".
            this.fErrorCode = null;
            this.fDetail = null;
        }

        /// <summary>
        /// Constructor with errorCode and detail argument.
        /// </summary>
        /// <param name="errorCode">the generated internam errorCode</param>
        /// <param name="detail">the detail error message</param>
        public STSException(string errorCode, string detail)
        {
            this.fErrorCode = errorCode;
            this.fDetail = detail;
        }

        /// <summary>
        /// Constructor with error code and details including detail information.
        /// </summary>
        /// <param name="errorCode">the error code.</param>
        /// <param name="detail">the error message.</param>
        /// <param name="detailinfo">the error message details.</param>
        public STSException(string errorCode, string detail, string detailinfo)
        {
            this.fErrorCode = errorCode;
            // Detail and detail info are joined with " : ". For example, code "E1", detail "bad"
            // and info "x" give the Message "E1: bad : x".
            this.fDetail = detail + " : " + detailinfo;
        }

        /// <summary>
        /// Returns the internal error code.
        /// </summary>
        public string getErrorCode()
        {
            return fErrorCode;
        }

        /// <summary>
        /// Returns error details, usually nothing of interest to the end user.
        /// </summary>
        public string getDetail()
        {
            return fDetail;
        }

        /// <summary>
        /// Returns the error plus the formatted string.
        /// </summary>
        public override string Message
        {
            // Built from the two fields only. No constructor here passes a message to the base
            // Exception, so this override supplies the text.
            get
            {
                return fErrorCode + ": " + fDetail;
            }
        }
    }
}
