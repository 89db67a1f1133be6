/*
 * Adds a single Instance to the plain authentication decision and exposes it through GetInstance.
 */
namespace com.brirenix.idm.sts.library.impl
{
	/// <summary>
    /// Implements <see cref="com.brirenix.idm.sts.library.InstanceAuthDecision"/>.
	/// </summary>
    /// <since>1.8.0</since>
    /// <version>$LastChangedRevision: 1161 $</version>
    internal class InstanceAuthDecisionImpl : AuthDecisionImpl, InstanceAuthDecision
    {
        private Instance instance;

        /// <summary>
        /// The setter replaces the instance given to the constructor; GetInstance returns whichever
        /// value was stored last.
        /// </summary>
        public Instance Instance
        {
            set { instance = value; }
        }

		public InstanceAuthDecisionImpl(Instance instance) {
            this.instance = instance;
		}

        /// <see cref="InstanceAuthDecision.GetInstance()"/>
		public Instance GetInstance() {
			return instance;
		}
	}
}
