/*
 * Extends AuthDecision with the Instance that the decision is tied to.
 */
namespace com.brirenix.idm.sts.library {
    public interface InstanceAuthDecision : AuthDecision {
        Instance GetInstance();
    }
}
