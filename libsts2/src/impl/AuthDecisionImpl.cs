/*
 * Mutable holder behind the AuthDecision interface. Values go in only through the write-only
 * properties and come out only through the interface's Get methods.
 */
using System;

namespace com.brirenix.idm.sts.library.impl
{

	/// <summary>
	/// Simple implementation of <see cref="com.brirenix.idm.sts.library.AuthDecision"/>.
	/// </summary>
	/// <since>1.8.0</since>
    /// <version>$LastChangedRevision: 1161 $</version>
	internal class AuthDecisionImpl : AuthDecision 
	{
        private DateTime authnInstant;
        private bool decision;
        private String feature;

        /// <summary>
        /// Fields that are never set keep their defaults: GetAuthnInstant returns
        /// DateTime.MinValue, GetDecision returns false and GetFeature returns null.
        /// </summary>
        public DateTime AuthnInstant
        {
            set { authnInstant = value; }
        }

        public bool Decision {
            set { decision = value; }
        }

        public String Feature {
            set { feature = value; }
        }

        /// <see cref="AuthDecision.GetAuthnInstant()"/>
        public DateTime GetAuthnInstant()
        {
            return authnInstant;
        }

        /// <see cref="AuthDecision.GetDecision()"/>
        public bool GetDecision()
        {
            return decision;
        }

        /// <see cref="AuthDecision.GetFeature()"/>
        public String GetFeature()
        {
            return feature;
        }
    }
}
