/*
 * Exception carrying the INVALID_TOKENENCODING code and the rejected encoding name in its message.
 */
namespace com.brirenix.idm.sts.library
{
	
	public class InvalidTokenEncodingException : STSException
	{
		public InvalidTokenEncodingException(System.String encoding) : base(ErrorCode.INVALID_TOKENENCODING.GetErrorcode(), "encoding was: " + encoding)
		{
		}
	}
}
