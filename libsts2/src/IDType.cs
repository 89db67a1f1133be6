/*
 * A fixed set of identifier kinds, each carrying a short code. The private constructor leaves the
 * three static instances as the only ones, so they can be compared by reference.
 */
namespace com.brirenix.idm.sts.library
{
    public class IDType
    {
        public static readonly IDType ID_GUID = new IDType("guid");
        public static readonly IDType ID_ALIA = new IDType("alia");
        public static readonly IDType ID_ANID = new IDType("anid");

        private string code;

        private IDType(string code)
        {
            this.code = code;
        }

        public string GetCode()
        {
            return this.code;
        }
    }
}
