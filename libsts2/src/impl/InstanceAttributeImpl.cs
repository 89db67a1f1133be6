/*
 * An attribute that carries one Instance reference. The reference is given to the constructor or
 * set later by a subclass through the protected setter, and GetInstance returns null until one of
 * these runs.
 */
namespace com.brirenix.idm.sts.library.impl
{
    class InstanceAttributeImpl:AttributeImpl, InstanceAttribute
    {
        private Instance instance;

        protected Instance Instance
        {
            set { this.instance = value; }
        }

        public InstanceAttributeImpl(Instance instance)
        {
            this.instance = instance;
        }

        public InstanceAttributeImpl()
        {
        }

        public Instance GetInstance()
        {
            return this.instance;
        }
    }
}
