/*
 * Message-less exception that TestTokenSupplier throws for an unregistered profile.
 */
namespace com.brirenix.idm.sts.library
{
	
	public class InvalidProfileFailure : STSException
	{
		public InvalidProfileFailure():base()
		{
		}
	}
}
