/*
 * Message-less exception that TestTokenSupplier throws for null, malformed or unregistered user
 * IDs.
 */
namespace com.brirenix.idm.sts.library
{
	
	public class InvalidUserIDFailure : STSException
	{
		public InvalidUserIDFailure():base()
		{
		}
	}
}
