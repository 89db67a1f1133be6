/*
 * Reports configuration errors as STSExceptions, taking the code and message as strings or from an
 * ErrorCode, optionally with a cause's message and type appended.
 */
using System;

namespace com.brirenix.idm.sts.library
{
	public class InvalidConfigurationException : STSException
	{
		public InvalidConfigurationException(String errorCode, String detail):
			base(errorCode, detail)
		{
		}
		public InvalidConfigurationException(ErrorCode errorCode):
			base(errorCode.GetErrorcode(), errorCode.GetMessage())	// need to do this to get the STSErrorcode into base-class.
		{
		}
		/// <summary>
		/// Reads the cause's Message and type, so the cause must not be null.
		/// </summary>
		public InvalidConfigurationException(ErrorCode errorCode, System.Exception cause):
			base(errorCode.GetErrorcode(), errorCode.GetMessage() + " Cause: " + cause.Message + "(Type:" + cause.GetType() + ")")
		{
		}
	}
}
