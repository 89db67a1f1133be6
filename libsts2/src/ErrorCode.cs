/*
 * Pairs a short error code with a human-readable message and predefines the codes the library
 * raises, grouped into configuration, token and generic failures. Exceptions take the code string
 * from GetErrorcode, as InvalidTokenEncodingException does.
 */
using System;
namespace com.brirenix.idm.sts.library
{
	
	public struct ErrorCode
	{
		public static ErrorCode OK = new ErrorCode("0000", "OK");
		
		public static ErrorCode INVALID_CONFIGURATION = new ErrorCode("LC03", "configuration error");
		public static ErrorCode INVALID_TESTMODECONFIG = new ErrorCode("LC01", "test mode configuration cannot be read or parsed");
		public static ErrorCode INVALID_TESTTOKENFILE = new ErrorCode("LC02", "test token file cannot be read or parsed");
		
		/// <summary>
		/// Token failures. SecurityTokenServiceImpl raises UNEXPECTED_AUDIENCE and
		/// VALIDATION_FAILED when a token's audience or lifetime doesn't fit the request, and
		/// TestTokenSupplier raises MISSING_TESTTOKEN.
		/// </summary>
		public static ErrorCode MISSING_TESTTOKEN = new ErrorCode("LT01", "no matching token found in test token repository");
		public static ErrorCode NOT_VALID_TOKEN = new ErrorCode("LT02", "text is not a valid token");
		public static ErrorCode INVALID_TOKENFORMAT = new ErrorCode("LT03", "invalid or unknown token format");
		public static ErrorCode UNEXPECTED_AUDIENCE = new ErrorCode("LT04", "The token audience does not match any requested service ID.");
		public static ErrorCode VALIDATION_FAILED = new ErrorCode("LT05", "The token could not be validated because of invalid signature or expired lifetime.");
		public static ErrorCode INVALID_TOKENENCODING = new ErrorCode("LT06", "invalid or unknown token encoding");
		public static ErrorCode INVALID_SESSIONID = new ErrorCode("LT07", "invalid session id");
		
		public static ErrorCode NOT_IMPLEMENTED = new ErrorCode("L998", "not implemented");
		public static ErrorCode INTERNAL_ERROR = new ErrorCode("L999", "internal error");


		/// <summary>
		/// ErrorCode is a struct, so default(ErrorCode) or an unset array slot holds a null code
		/// and a null message.
		/// </summary>
		private System.String errorcode;
		private System.String message;
		
		/// <summary>
		/// Stores both strings as given, with no check on null or on the code's format.
		/// </summary>
		public ErrorCode(System.String errorcode, System.String message)
		{
			this.errorcode = errorcode;
			this.message = message;
		}
		
		public System.String GetErrorcode()
		{
			return errorcode;
		}
		
		public System.String GetMessage()
		{
			return message;
		}
	}
}
