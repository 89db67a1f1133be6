/*
 * An STSException subtype with no message or data; callers tell it apart by its type alone.
 */
namespace com.brirenix.idm.sts.library
{
    public class PreAuthorizationFailedException:STSException
    {
        public PreAuthorizationFailedException()
        {
        }
    }
}
