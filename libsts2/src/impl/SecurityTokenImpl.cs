namespace com.brirenix.idm.sts.library.impl {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using com.brirenix.idm.sts.library;
	using com.brirenix.idm.sts.library.util;
	using System.Xml;
	using Attribute = com.brirenix.idm.sts.library.Attribute;

	/*	@brief		Provides minimun implementation of the interface SecurityToken.
	 */
	public abstract class SecurityTokenImpl : SecurityToken {
		protected SecurityTokenServiceImpl tokenService;
		private DateTime issueInstant;
		private DateTime notBefore;
		private DateTime notOnOrAfter;
		private String tokenId;
		private String issuer;
		private String audience;
		private String[] authMethods;
		private Subject subject;

		/// <summary>
		/// The creator supplies the configuration used by validation and the auth callback; the
		/// methods that use it fail if it is null.
		/// </summary>
		protected SecurityTokenImpl(SecurityTokenServiceImpl creator) {
			//1 member initialization
			tokenService = creator;
			// All lookup collections are created here, so derived classes may fill them in their
			// own constructors and the getters never see null collections.
			instances = new BetterDictionary<String, Instance>();
			instancesByType = new BetterDictionary<String, LinkedList<Instance>>();
			instanceTypes = new LinkedList<String>();
			attributesByName = new BetterDictionary<String, Attribute>();
			authDecisionsByName = new BetterDictionary<String, AuthDecision>();
			attributesByInst = new BetterDictionary<String, BetterDictionary<String, InstanceAttribute>>();
			authDecisionsByInst = new BetterDictionary<String, BetterDictionary<String, InstanceAuthDecision>>();
		}

		/// <summary>
		/// Replacing the service also changes which configuration Validate and ValidatePeriod
		/// consult.
		/// </summary>
		protected SecurityTokenServiceImpl TokenService {
			set {
				this.tokenService = value;
			}
		}

		protected DateTime IssueInstant {
			set {
				this.issueInstant = value;
			}
		}

		protected DateTime NotBefore {
			set {
				this.notBefore = value;
			}
		}

		protected DateTime NotOnOrAfter {
			set {
				this.notOnOrAfter = value;
			}
		}

		protected String TokenId {
			set {
				this.tokenId = value;
			}
		}

		protected String Issuer {
			set {
				this.issuer = value;
			}
		}

		protected String Audience {
			set {
				this.audience = value;
			}
		}

		protected String[] AuthMethods {
			set {
				this.authMethods = value;
			}
		}

		protected Subject Subject {
			set {
				this.subject = value;
			}
		}
		/*	@brief	supports derived classes to get the callback to e.g. implement a corresponding interface of the token class
		 *	@return	the AuthCallback implementation as defined inside the token service implementation
		 */
		protected AuthCallback GetAuthCallback() {
			// Delegates to the owning token service, so the callback reflects whichever service is
			// currently set through TokenService.
			return this.tokenService.GetAuthCallback();
		}

		/*	@brief	Retrieves the id associated with this object.
		 *	@return a String that represent the object id
		 */
		public String GetID() {
			return this.tokenId;
		}

		/*	@brief	Retrieves the issuer of the token data.
		 *	@return a string that represents the url of the issuer of the security token data
		 */
		public String GetIssuer() {
			return this.issuer;
		}

		/*	@brief	Retrieves the id corresponding to the party specified in the audience.
		 *	@return a string that represents the audience of the token
		 */
		public String GetAudience() {
			return audience;
		}

		/*	@brief	Retrieves the authentication method, default authentication method in urn binding.
		 *	@return the authentication method, default authentication method in urn binding.
		 */
		public String GetAuthn() {
			String ret = null;
			// Returns the first listed method, or null when the list is null or empty.
			if (authMethods != null && authMethods.Length > 0) {
				ret = authMethods[0];
			}
			return ret;
		}

		/*	@brief	Retrieves the authentication method list.
		 *	@return the authentication method list.
		 */
		public String[] GetAuthnList() {
			// Returns the stored array itself, so changes by the caller are seen by the token.
			return authMethods;
		}

		/*	@brief	Retrieves the subject authenticated by the authentication method.
		 *	@return the subject authenticated by the authentication method.
		 */
		public Subject GetSubject() {
			return subject;
		}

		/*	@brief	Retrieves the time instant of issue of the token.
		 *	@return the time instant of issue of the token
		 */
		public DateTime GetIssueInstant() {
			return this.issueInstant;
		}

		/*	@brief	Retrieves the lower limit of the time interval reserved for the validity of the token.
		 *	@return the lower limit of the time interval reserved for the validity of the token.
		 */
		public DateTime GetNotBefore() {
			return this.notBefore;
		}

		/*	@brief	Retrieves the upper limit of the time interval reserved for the validity of the token.
		 *	@return the upper limit of the time interval reserved for the validity of the token.
		 */
		public DateTime GetNotOnOrAfter() {
			return this.notOnOrAfter;
		}

		/*	@brief	Checks if the current time instant is included inside the time interval reserved for the validity of the token.
		 *	@return true if the current time instant is included, false otherwise.
		 */
		public bool ValidatePeriod() {
			// Uses local time, so the stored bounds must be local as well for the comparison to
			// mean anything.
			return ValidatePeriod(DateTime.Now);
		}

		/*	@brief	Checks if the given time instant is included inside the time interval reserved for the validity of the token.
		 *	@return true if the given time instant is included, false otherwise.
		 */
		public bool ValidatePeriod(DateTime target) {
			bool ret = false;
			// The configured skew is taken as milliseconds: one millisecond is 10,000 ticks, so a
			// setting of 300000 (five minutes) becomes 3,000,000,000 ticks. The product is
			// computed in the configured value's type before widening to long.
			long maxTolerance = tokenService.GetConfiguration().GetMaxTokenServiceTimeDifference() * 10000; // transform to ticks!
			long refBefore = notBefore.Ticks - (long)maxTolerance; // decrease the time by max tolerance of the token service
			long refOnOrAfter = notOnOrAfter.Ticks + (long)maxTolerance; // increase the time by max tolerance of the token service
			// The window is half-open and widened on both sides by the skew: with notBefore 10:00,
			// notOnOrAfter 11:00 and five minutes of skew, 09:55 is accepted and 11:05 is
			// rejected. Ticks are compared without regard to DateTimeKind, so the bounds and the
			// target must be in the same time zone.
			if (target.Ticks >= refBefore && target.Ticks < refOnOrAfter) {
				ret = true;
			}
			return ret;
		}

		// The token service configuration has influence on validation:
		// - in testmode with enabled signature validation all checks are performed
		// - in testmode with disabled signature validation there is no check of signature
		//   but all others are performed
		// - in productive mode all checks are performed.
		/*	@brief	Validates the token according to the next assumptions:	
		 *		The token has not expired;
		 *		Refers to this party;
		 *		The signature is valid...;
		 *	@return		<i>true</i> if all checks have succeeded and <i>false</i> otherwise.
		*/
		public bool Validate() {
			// The configuration is read once per call, so test mode and signature settings are
			// fixed for the whole validation.
			SecurityTokenServiceConfiguration config = tokenService.GetConfiguration();
			bool testMode = config.IsTestMode();
			bool validateSignature = config.IsValidateSignaturesIfPresent();
			//-------- 1.) check period
			if (!ValidatePeriod())
				return false;
			//-------- 2.) check audience
			if (!ValidateAudience())
				return false;
			//-------- 3.) go on only in certain cases
			if (testMode && !validateSignature) {
				// Test mode alone does not skip the signature; both test mode and disabled
				// signature validation are needed. Period and audience are still enforced before
				// this point.
				return true; // testmode and do not validate signature => everything is ok
			}
			// A token whose signature cannot be checked fails outside the test case above, rather
			// than passing unchecked.
			if (!IsSignatureValidatable())
				return false; // is not valid for sure!
			//-------- 4.) check signature
			try {
				return ValidateSignature(); // as final result
			} catch (STSException) {
				return false;
			}
		}

		/*	@brief	Retrieves the attribute with the specified name.
		*	@param attributeName	a String that represent the attribute's name
		*	@return					the attribute, null if none is found
		*/
		public Attribute GetAttribute(String attributeName) {
			Attribute ret = null;
			// Returns null for an unknown name; a null name is passed to the dictionary lookup as
			// is.
			if (attributesByName.ContainsKey(attributeName)) {
				ret = attributesByName[attributeName];
			}
			return ret;
		}

		/*	@brief	Ensures that only the expected party (service) is able to read the token.
		*	@return					true if the expected party can do this
		*/
		public bool ValidateAudience() {
			String myId = tokenService.GetConfiguration().GetServiceId();
			// Exact, case-sensitive match against this service's id; a token with no audience
			// never validates.
			return audience != null && audience.Equals(myId);
		}

		/*	@brief	Returns the value of the attribute _attributeName_ for the instance _instance_.
		*	@param instance			The instance
		*	@param attributeName	a String that represent the attribute's name
		*	@return					the value of the attribute
		*/
		public InstanceAttribute GetAttributeForInstance(Instance instance, String attributeName) {
			InstanceAttribute ret = null;
			// Per-instance data is keyed by the instance's INID, so two Instance objects with the
			// same INID share attributes; a null instance throws here.
			if (attributesByInst.ContainsKey(instance.GetINID())) {
				BetterDictionary<String, InstanceAttribute> lattrs = attributesByInst[instance.GetINID()];
				if (lattrs.ContainsKey(attributeName)) {
					ret = lattrs[attributeName];
				}
			}
			return ret;
		}

		/*	@brief	Get the attributes.
		*	@return	A binary pair iterator which iterates over token attributes
		*/
		public IEnumerator<Attribute> GetAttributes() {
			return (IEnumerator<Attribute>)attributesByName.Values.GetEnumerator();
		}

		/*	@brief	Get the attributes dependent on a given instance.
		*	@param	instance	The instance
		*	@return	A binary pair iterator which iterates over instance attributes
		*/
		public IEnumerator<InstanceAttribute> GetAttributesForInstance(Instance instance) {
			BetterDictionary<String, InstanceAttribute> h;
			if (attributesByInst.ContainsKey(instance.GetINID())) {
				h = attributesByInst[instance.GetINID()];
			}
			else {
				// An unknown instance yields an empty enumerator rather than null, so callers can
				// always iterate.
				h = new BetterDictionary<String, InstanceAttribute>();
			}
			return (IEnumerator<InstanceAttribute>)h.Values.GetEnumerator();
		}

		/*	@brief	Get an authorization decision according to a feature
		*	@param	feature		The feature
		*	@return				An authorization decision
		*/
		public AuthDecision GetAuthDecision(String feature) {
			AuthDecision ret = null;
			// Returns null when no decision exists for the feature.
			if (authDecisionsByName.ContainsKey(feature)) {
				ret = authDecisionsByName[feature];
			}
			return ret;
		}

		/*	@brief	Get an authorization decision according to a feature and a given instance.
		*	@param	instance	The instance the attribute is dependent on.
		*	@param	feature		The feature to request a decision about
		*	@return				An authorization decision for the given instance
		*/
		public InstanceAuthDecision GetAuthDecisionForInstance(Instance instance, String feature) {
			InstanceAuthDecision ret = null;
			if (authDecisionsByInst.ContainsKey(instance.GetINID())) {
				BetterDictionary<String, InstanceAuthDecision> lauths = authDecisionsByInst[instance.GetINID()];
				if (lauths.ContainsKey(feature)) {
					ret = lauths[feature];
				}
			}
			return ret;
		}

		/*	@brief	Get the authorization decisions.
		*	@return	A binary pair iterator which iterates over token authorization decision
		*/
		public IEnumerator<AuthDecision> GetAuthDecisions() {
			return (IEnumerator<AuthDecision>)authDecisionsByName.Values.GetEnumerator();
		}

		/*	@brief	Get the authorization decision dependent on a given instance.
		*	@param	instance	The instance
		*	@return	A binary pair iterator which iterates over instance authorization decisions
		*/
		public IEnumerator<InstanceAuthDecision> GetAuthDecisionsForInstance(Instance instance) {
			BetterDictionary<String, InstanceAuthDecision> h;
			if (authDecisionsByInst.ContainsKey(instance.GetINID())) {
				h = authDecisionsByInst[instance.GetINID()];
			}
			else {
				// As for attributes, an unknown instance gives an empty enumerator.
				h = new BetterDictionary<String, InstanceAuthDecision>();
			}
			return (IEnumerator<InstanceAuthDecision>)h.Values.GetEnumerator();
		}

		/*	@brief	Get the instances.
		*	@return	A binary pair iterator which iterates over instances.
		*/
		public IEnumerator<Instance> GetInstances() {
			return (IEnumerator<Instance>)instances.Values.GetEnumerator();
		}

		/*	@brief	Get the instance types in the order they come.
		*	@return	A binary pair iterator which iterates over instance types.
		*/
		public IEnumerator<String> GetInstanceTypes() {
			// Enumerates in insertion order of the linked list, which is the order types were
			// first added by derived classes.
			return (IEnumerator<String>)instanceTypes.GetEnumerator();
		}

		/*	@brief	Get the instance for a given type.
		*	@return	A binary pair iterator which iterates over instances.
		*/
		public IEnumerator<Instance> GetInstancesForType(String instanceType) {
			LinkedList<Instance> h;
			if (instancesByType.ContainsKey(instanceType)) {
				h = instancesByType[instanceType];
			}
			else {
				// An unknown type gives an empty enumerator rather than null.
				h = new LinkedList<Instance>();
			}
			return (IEnumerator<Instance>)h.GetEnumerator();
		}

		/* Implementations SHOULD use this function only. The structure of the token may be
		 * dependent on token type and/or format and it will be the task of these kind of
		 * implementations to expose the right tokens according to those properties.
		 */
		protected BetterDictionary<String, Instance> instances;
		protected BetterDictionary<String, Attribute> attributesByName;
		protected BetterDictionary<String, AuthDecision> authDecisionsByName;
		protected BetterDictionary<String, LinkedList<Instance>> instancesByType;
		protected LinkedList<String> instanceTypes;
		/// <summary>
		/// Outer key is the instance INID, inner key the attribute name.
		/// </summary>
		protected BetterDictionary<String, BetterDictionary<String, InstanceAttribute>> attributesByInst;
		/// <summary>
		/// Outer key is the instance INID, inner key the feature name.
		/// </summary>
		protected BetterDictionary<String, BetterDictionary<String, InstanceAuthDecision>> authDecisionsByInst;

		/* Following functions are abstract and must be implemented by derived classes.
		 * These functions are used to acces the token contents directly.
		 */
		abstract public bool IsSignatureValidatable();

		// Validates the digital signature of the token
		// @return		<i>true</i> if the signature validation success and <i>false</i> otherwise.
		abstract public bool ValidateSignature();

		/*	@brief	Gets the underlying token format.
		 *	@return	name of this token format
		 */
		abstract public String GetFormat();

		/*	@brief	Construct the dom representation of the token.
		 *	@return		Document element of the saml object.
		 */
		abstract public XmlElement SerializeAsDOM();

		/*	@brief	Construct the xml string representation of the token.
		 *	@return		XML string representation of the saml object.
		 */
		abstract public String SerializeAsText();
		abstract public String SerializeAsText(String encoding);

	}
}
