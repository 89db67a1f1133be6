/*
 * Read-only view of an issued security token. It exposes the token's id, format, issue instant and
 * validity window, checks on its signature and period, and serialization as an XmlElement or text.
 * Convenience lookups return the issuer, audience, subject, authentication methods, attributes and
 * authorization decisions, either across the whole token or scoped to one Instance.
 */
using System;
using System.Xml;
using System.Collections.Generic;
namespace com.brirenix.idm.sts.library {

    public interface SecurityToken {

        #region Token properties

        String GetID();
        String GetFormat();

        DateTime GetIssueInstant();
        DateTime GetNotBefore();
        DateTime GetNotOnOrAfter();
        
        bool IsSignatureValidatable();
        bool ValidateSignature();
        bool ValidatePeriod();
        /// <summary>
        /// Overload that takes the instant to check explicitly, rather than leaving the choice of
        /// instant to the implementation.
        /// </summary>
        bool ValidatePeriod(DateTime target);
        bool Validate();
        
        XmlElement SerializeAsDOM();
        String SerializeAsText();
        String SerializeAsText(String encoding);
        #endregion

        #region Subject convenience methods
        
        String GetIssuer();
        String GetAudience();
        Subject GetSubject();
        String GetAuthn();
        String[] GetAuthnList();
        Attribute GetAttribute(String attributeName);
        InstanceAttribute GetAttributeForInstance(Instance instance, String attributeName);
         
        /// <summary>
        /// These return enumerators rather than collections, so callers step with MoveNext before
        /// reading Current and get no count.
        /// </summary>
        IEnumerator<Attribute> GetAttributes();
        IEnumerator<InstanceAttribute> GetAttributesForInstance(Instance instance);

        AuthDecision GetAuthDecision(String feature);
        InstanceAuthDecision GetAuthDecisionForInstance(Instance instance, String feature);

        IEnumerator<AuthDecision> GetAuthDecisions();
        IEnumerator<InstanceAuthDecision> GetAuthDecisionsForInstance(Instance instance);

        IEnumerator<Instance> GetInstances();
        IEnumerator<String> GetInstanceTypes();
        IEnumerator<Instance> GetInstancesForType(String instanceType);        
        #endregion
        

        // Validation methods
        bool ValidateAudience();
 }
}
