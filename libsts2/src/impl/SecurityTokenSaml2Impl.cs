/*
 * Parses a SAML 2.0 assertion, given as text (XML or base64) or as a DOM element, into the base
 * class's token data: id, issuer, issue instant, subject, validity window, authentication methods,
 * attributes and authorization decisions, with the last two grouped per instance where one is
 * declared. Parsing runs on a deep copy of the assertion that is decrypted in place first. Each
 * xenc EncryptedKey is unwrapped with a key derived from the callback password. Each EncryptedID
 * or EncryptedAttribute is then replaced by its plaintext, or removed when no key fits. The
 * untouched element is kept for signature checks and serialization, so decryption does not alter
 * what is verified or sent back out. Signatures are checked as HMAC-SHA1 with a password-derived
 * key, or as RSA-SHA1 against a configured certificate or an embedded one whose names must match
 * configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using com.brirenix.idm.sts.library.util;

namespace com.brirenix.idm.sts.library.impl
{
    /// <summary>
    /// An instance is fully populated when either constructor returns; any parse failure leaves the
    /// constructor through an exception instead.
    /// </summary>
    public class SecurityTokenSaml2Impl : SecurityTokenImpl
    {
        /// <summary>
        /// Attribute values of feature-format attributes must equal this or DECISION_DENY exactly
        /// (case-sensitive) after trimming; DecisionString2Boolean rejects the token for anything
        /// else, such as "TRUE" or "1".
        /// </summary>
        public const string DECISION_PERMIT = "true";

        public const string DECISION_DENY = "false";

        /* XML attributes*/

        public const string ATTRIBUTENAME_ASSERTION_TOKENID = "ID";

	    public const string ATTRIBUTENAME_ASSERTION_ISSUEINSTANT = "IssueInstant";

        public const string ATTRIBUTENAME_CONDITIONS_NOTBEFORE = "NotBefore";

        public const string ATTRIBUTENAME_CONDITIONS_NOTONORAFTER = "NotOnOrAfter";

        public const string ATTRIBUTENAME_AUTHNSTATEMENT_AUTHNINSTANT = "AuthnInstant";

        public const string ATTRIBUTENAME_SUBJECTCONFIRMATION_METHOD = "Method";

        public const string ATTRIBUTENAME_NAMEID_NAMEQUALIFIER = "NameQualifier";

        public const string ATTRIBUTENAME_NAMEID_FORMAT = "Format";

        public const string ATTRIBUTENAME_ATTRIBUTE_NAME = "Name";

        public const string ATTRIBUTENAME_ATTRIBUTE_NAMEFORMAT = "NameFormat";

        public const string ATTRIBUTENAME_ATTRIBUTE_INSTANCE = "Instance";

        public const string ATTRIBUTENAME_ATTRIBUTE_INSTANCETYPE = "InstanceType";

	    public const string ATTRIBUTENAME_ENCRYPTEDKEY_ID = "Id";

	    public const string ATTRIBUTENAME_ENCRYPTIONMETHOD_ALGORITHM = "Algorithm";

	    public const string ATTRIBUTENAME_RETRIEVALMETHOD_URI = "URI";

        /* XML ELEMENTS*/

        public const string ELEMENTNAME_ASSERTION = "Assertion";

        public const string ELEMENTNAME_ISSUER = "Issuer";

        public const string ELEMENTNAME_CONDITIONS = "Conditions";

        public const string ELEMENTNAME_SUBJECT = "Subject";

        public const string ELEMENTNAME_SUBJECTCONFIRMATION = "SubjectConfirmation";

        public const string ELEMENTNAME_AUDIENCERESTRICTION = "AudienceRestriction";

        public const string ELEMENTNAME_AUDIENCE = "Audience";

        public const string ELEMENTNAME_AUTHNSTATEMENT = "AuthnStatement";

        public const string ELEMENTNAME_AUTHNCONTEXT = "AuthnContext";

        public const string ELEMENTNAME_AUTHNCONTEXTCLASSREF = "AuthnContextClassRef";

        public const string ELEMENTNAME_NAMEID = "NameID";

        public const string ELEMENTNAME_ATTRIBUTESTATEMENT = "AttributeStatement";

        public const string ELEMENTNAME_ATTRIBUTE = "Attribute";

        public const string ELEMENTNAME_ATTRIBUTEVALUE = "AttributeValue";

	    public const string ELEMENTNAME_ENCRYPTEDDATA = "EncryptedData";

	    public const string ELEMENTNAME_KEYINFO = "KeyInfo";

	    public const string ELEMENTNAME_ENCRYPTEDKEY = "EncryptedKey";

	    public const string ELEMENTNAME_ENCRYPTEDID = "EncryptedID";

	    public const string ELEMENTNAME_ENCRYPTEDATTRIBUTE = "EncryptedAttribute";

	    public const string ELEMENTNAME_ENCRYPTIONMETHOD = "EncryptionMethod";

	    public const string ELEMENTNAME_CIPHERREFERENCE = "CipherReference";

	    public const string ELEMENTNAME_CIPHERDATA = "CipherData";

	    public const string ELEMENTNAME_RETRIEVALMETHOD = "RetrievalMethod";

	    public const string ELEMENTNAME_SIGNATURE = "Signature";

        /* XML NAMESPACE*/

        public const string NAMESPACE_SAML = "urn:oasis:names:tc:SAML:2.0:assertion";

        /// <summary>
        /// Namespace of the Instance and InstanceType attributes that
        /// IsAttributeWithInstanceDeclaration and ReadAttributeElement look for on Attribute
        /// elements.
        /// </summary>
        public const string NAMESPACE_IDM = "http://token.idm.brirenix.com/saml/assertion/extension";

        public const string NAMESPACE_XENC = "http://www.w3.org/2001/04/xmlenc#";

        public const string NAMESPACE_DSIG = "http://www.w3.org/2000/09/xmldsig#";

        /// <summary>
        /// Key-wrap algorithm URIs compared with an EncryptedKey's EncryptionMethod in DecryptKey
        /// to decide how many bytes of the SHA-256 password hash form the key-encryption key.
        /// </summary>
        public static string AES128 = "http://www.w3.org/2001/04/xmlenc#kw-aes128";

	    public static string AES192 = "http://www.w3.org/2001/04/xmlenc#kw-aes192";

	    public static string AES256 = "http://www.w3.org/2001/04/xmlenc#kw-aes256";

        /// <summary>
        /// Bit lengths; DecryptKey divides by 8, so 128 gives a 16-byte key and 256 a 32-byte key.
        /// </summary>
        private const int KEY_LENGTH_AES_128 = 128;

        private const int KEY_LENGTH_AES_256 = 256;

        /* IDMCore-Attribut Namensformen für Name-Attribute von <AttributeStatement> */

        public const string NAMEFORMAT_FEATURE = "urn:com:brirenix:idm:1.0:attrname-format:feature";

        public const string NAMEFORMAT_FIELD = "urn:com:brirenix:idm:1.0:attrname-format:field";

        /// <summary>
        /// Returned by GetFormat for every token of this class.
        /// </summary>
        public static string TOKEN_TYPE = "saml20";

        public static int TOKEN_TYPE_LENGTH = TOKEN_TYPE.Length;

        private static Logger logger = Logger.GetInstance();

        /* <AuthnStatement@AuthnInstant> als DateTime*/
        private DateTime authnInstant;

        /* Token im DOM-Format unverändert; wird zur Validierung der Signatur benötigt*/
        private XmlElement originalDomElement;

        /* Gibt an, ob das geparsete Token eine Signatur enthält*/
        private bool tokenIsSigned;

        /// <summary>
        /// Session keys unwrapped by ReadKeys, keyed by the EncryptedKey's Id attribute or "NOID"
        /// when it has none; DecryptToken looks keys up here and clears the map after its
        /// replacement loop ends.
        /// </summary>
        private BetterDictionary<string, byte[]> keysById = new BetterDictionary<string, byte[]>();


        public SecurityTokenSaml2Impl(SecurityTokenServiceImpl securityTokenServiceImpl, string tokenText, string tokenEncoding):
            base(securityTokenServiceImpl)
        {

            string METHOD = "SecurityTokenSaml2Impl() : ";
            logger.Append(METHOD + "Start", LogLevel.INFO);
            // With no encoding given, base64 is tried first and the decoded UTF-8 text is taken as
            // XML; when the text is not valid base64 (for example it starts with '<'),
            // FromBase64String throws a FormatException and the text is used unchanged as XML.
            if (tokenEncoding == null)
            {
                // check if base64 encoding can be detected
                try
                {
                    byte[] content = Convert.FromBase64String(tokenText);
                    tokenText = new UTF8Encoding().GetString(content);
                    tokenEncoding = "text/xml";
                }
                catch (Exception)
                {
                    tokenEncoding = "text/xml";
                }
            }
            // BASE64 decode if necessary
            if (tokenEncoding.Equals("text/base64"))
            {
                byte[] content = Convert.FromBase64String(tokenText);
                tokenText = new UTF8Encoding().GetString(content);
            }
            try
            {
                // read tokenbytes xml format
                XmlElement tokenElement;
                XmlDocument doc = new XmlDocument();
                // Whitespace is kept so the stored element reproduces the signed bytes; dropping
                // it would alter text nodes and make signature validation fail.
                doc.PreserveWhitespace = true;
                doc.LoadXml(tokenText);
                tokenElement = doc.DocumentElement;
                Parse(tokenElement);
            }
            catch (Exception exp)
            {
                // TranslateParseException throws in every branch, so the constructor does not
                // complete after a parse error.
                TranslateParseException(exp, METHOD);
            }
            logger.Append(METHOD + "End", LogLevel.INFO);
        }

        public SecurityTokenSaml2Impl(SecurityTokenServiceImpl securityTokenServiceImpl, XmlElement tokenElement):
            base(securityTokenServiceImpl)
        {

            string METHOD = "SecurityTokenSaml2Impl() : ";
            logger.Append(METHOD + "Start", LogLevel.INFO);
            try
            {
                // Same parsing path as the text constructor, but the caller's element itself
                // becomes originalDomElement; only its deep copy is decrypted.
                Parse(tokenElement);
            }
            catch (Exception exp)
            {
                TranslateParseException(exp, METHOD);
            }
            logger.Append(METHOD + "End", LogLevel.INFO);
        }

	    /// <summary>
	    /// Maps parse errors onto the library's exceptions and throws in every branch:
	    /// FormatException and XmlException become InvalidTokenException with NOT_VALID_TOKEN, an
	    /// STSException (including an InvalidTokenException thrown during parsing) is rethrown, and
	    /// IOException or anything else becomes STSRuntimeException with INTERNAL_ERROR.
	    /// </summary>
	    private void TranslateParseException(Exception exp, string method)
        {
            if (exp is FormatException)
            {
                logger.Append(method + "FormatException while parsing text token: " + exp.GetType().Name + " " + exp.Message, exp.StackTrace, LogLevel.ERROR);
                throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, exp);
            }
            else if (exp is STSException)
            {
                throw exp;
            }
            else if (exp is XmlException)
            {
                logger.Append(method + "XMLException while parsing text token: " + exp.GetType().Name + " " + exp.Message, exp.StackTrace, LogLevel.ERROR);
                throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, exp);
            }
            else if (exp is IOException)
            {
                logger.Append(method + "IOException while parsing text token: " + exp.GetType().Name + " " + exp.Message, exp.StackTrace, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), exp.GetType().ToString() + " " + exp.Message);
            }
            else
            {
                logger.Append(method + "Exception while parsing text token: " + exp.GetType().Name + " " + exp.Message, exp.StackTrace, LogLevel.ERROR);
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), exp.GetType().ToString() + " " + exp.Message);
            }
        }

	    /// <summary> method which initializes the token with the XML-Parser </summary>
	    /// <exception cref="InvalidTokenException"></exception>
	    private void Parse(XmlElement tokenElement)
	    {
		    string METHOD = "parse() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    // The prefix is stripped from the qualified name, so "saml:Assertion" becomes
		    // "Assertion"; together with the namespace URI check, any prefix for the SAML
		    // namespace is accepted.
		    string tokenElementName = tokenElement.Name;
            if(tokenElementName.Contains(":")){
                int indexOfColon = tokenElementName.IndexOf(':');
                tokenElementName = tokenElementName.Substring(indexOfColon+1);
            }
		    string tokenElementNamespaceUri = tokenElement.NamespaceURI;
            if( !ELEMENTNAME_ASSERTION.Equals(tokenElementName) || !NAMESPACE_SAML.Equals(tokenElementNamespaceUri)) {
			    logger.Append(METHOD + "the root element of the token is invalid. element name: " 
				    + tokenElementName +",namespace: " + tokenElementNamespaceUri, LogLevel.INFO);
			    throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN);
		    }
		    // Decryption rewrites the tree, so it works on a deep copy; originalDomElement stays
		    // exactly as received for ValidateSignatureInternal and the serializers.
		    XmlElement decryptedToken = (XmlElement) tokenElement.CloneNode(true);
		    DecryptToken(decryptedToken);
		    // Basic information is read first so TokenId is set before later checks put GetID()
		    // into their error messages.
		    InitBasicInformation(decryptedToken);
		    // Subject, conditions, statements and attributes are all read from the decrypted copy,
		    // because NameID and attributes may have arrived as EncryptedID or EncryptedAttribute.
		    XmlElement xmlElementSubject = W3cDomHelpers.GetSingleChildElement(decryptedToken, ELEMENTNAME_SUBJECT, NAMESPACE_SAML);
		    InitSubject(xmlElementSubject);

		    XmlElement xmlElementConditions = W3cDomHelpers.GetSingleChildElement(decryptedToken, ELEMENTNAME_CONDITIONS, NAMESPACE_SAML);
		    InitConditions(xmlElementConditions);

		    // Authentication statements are read before attribute statements because
		    // RegisterAuthDecision and RegisterInstanceAuthDecision stamp each decision with the
		    // authnInstant found here.
		    List<XmlElement> xmlElementsAuthn = W3cDomHelpers.GetChildrenElements(decryptedToken, ELEMENTNAME_AUTHNSTATEMENT, NAMESPACE_SAML);
		    InitAuthnStatements(xmlElementsAuthn);

		    List<XmlElement> attributeStmts = W3cDomHelpers.GetChildrenElements(decryptedToken, ELEMENTNAME_ATTRIBUTESTATEMENT, NAMESPACE_SAML);
		    InitAttributes(attributeStmts);

		    // The signature is looked up on the unmodified element, not the decrypted copy.
		    XmlElement signatureElement = W3cDomHelpers.GetSingleChildElement(tokenElement, ELEMENTNAME_SIGNATURE, NAMESPACE_DSIG);
            // Only the presence of a signature is recorded here; it is verified later, when
            // ValidateSignature is called.
            tokenIsSigned = (signatureElement != null) ? true : false;

		    originalDomElement = tokenElement;

		    logger.Append(METHOD + "End", LogLevel.INFO);
	    }

	    private void DecryptToken(XmlElement decryptedToken)
	    {
		    // A cloned node keeps the original's owner document, so this flag applies to the
		    // document that also holds originalDomElement.
		    decryptedToken.OwnerDocument.PreserveWhitespace = true;
		    try {
			    // A CryptographicException while unwrapping any key ends decryption early:
			    // encrypted elements stay in the copy, and later steps see no NameID or attribute
			    // for them instead of failing on the ciphertext.
			    ReadKeys(decryptedToken);
		    }
            catch (CryptographicException)
            {
			    logger.Append("could not decrypt session key, token information probably wasn't meant for us.",
					    LogLevel.INFO);
			    return;
		    }

		    // use brute force to find and replace all <EncryptedId> and <EncryptedAttribute> elements
		    XmlElement elementEncryptedID;
            // The lists are queried again on every pass because each pass replaces or removes one
            // element and so changes the tree; EncryptedID elements are handled before
            // EncryptedAttribute ones, and the loop ends when neither is left (an empty
            // XmlNodeList yields null for index 0).
            while ((elementEncryptedID = decryptedToken.GetElementsByTagName(ELEMENTNAME_ENCRYPTEDID, NAMESPACE_SAML)[0] as XmlElement) != null ||
                   (elementEncryptedID = decryptedToken.GetElementsByTagName(ELEMENTNAME_ENCRYPTEDATTRIBUTE, NAMESPACE_SAML)[0] as XmlElement) != null)
            {

			    XmlElement xmlEncryptedData = elementEncryptedID.GetElementsByTagName(ELEMENTNAME_ENCRYPTEDDATA, NAMESPACE_XENC)[0] as XmlElement;
			    XmlElement elementKeyInfo = elementEncryptedID.GetElementsByTagName(ELEMENTNAME_KEYINFO, NAMESPACE_DSIG)[0] as XmlElement;

			    byte[] sessionKey = null;
			    // Key choice: a RetrievalMethod URI names the key; without one, the only unwrapped
			    // key is used when exactly one exists; otherwise the key stays null. Example: keys
			    // "k1" and "k2" with no RetrievalMethod leave it null, and the element is dropped.
			    string keyId = GetKeyId(elementKeyInfo);
			    if(keyId != null)
			    {
				    sessionKey = this.keysById[keyId];
			    }
			    else if(this.keysById.Count == 1)
			    {
                    var enumerator = this.keysById.Values.GetEnumerator();
				    byte[] value = null;
                    if (enumerator.MoveNext())
                    {
                        value = enumerator.Current;
                    }
				    sessionKey = value;
			    }

			    // no key -> remove element
			    if(sessionKey == null)
			    {
                    // Removing an element that cannot be decrypted leaves the token without that
                    // subject name or attribute, rather than rejecting it.
                    elementEncryptedID.ParentNode.RemoveChild(elementEncryptedID);
			    }
			    // decrypt element
			    else
			    {
				    // The session key is used with Rijndael (AES); EncryptedXml decrypts the
				    // CipherData of the EncryptedData, and ReplaceData swaps the whole EncryptedID
				    // or EncryptedAttribute element for the decrypted XML fragment.
				    RijndaelManaged algorithm = new RijndaelManaged();
				    algorithm.Key = sessionKey;

				    EncryptedData encData = new EncryptedData();
                    encData.LoadXml(xmlEncryptedData);

				    EncryptedXml encDataXml = new EncryptedXml();
				    byte[] decryptedBytes = encDataXml.DecryptData(encData, algorithm);
				    encDataXml.ReplaceData(elementEncryptedID, decryptedBytes);
			    }
		    }

		    // Session keys are needed only during decryption, so they are dropped once every
		    // encrypted element is handled.
		    keysById.Clear();
	    }

	    private void ReadKeys(XmlElement tokenElement)
	    {
		    string METHOD = "readKeys() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    // read all keys in the token - despite the fact that there ought to be maximum of one key
		    XmlNodeList nodeEncryptedKey = tokenElement.GetElementsByTagName(ELEMENTNAME_ENCRYPTEDKEY, NAMESPACE_XENC);
		    if(nodeEncryptedKey != null)
		    {
			    int count = nodeEncryptedKey.Count;
			    for(int i = 0; i < count; i++)
			    {
				    XmlElement node = (XmlElement)nodeEncryptedKey.Item(i);

				    string id;
				    if(node.HasAttribute(ATTRIBUTENAME_ENCRYPTEDKEY_ID))
				    {
					    id = node.GetAttribute(ATTRIBUTENAME_ENCRYPTEDKEY_ID);
				    }
				    else
				    {
					    id = "NOID";
				    }
				    // DecryptKey throws on a key that cannot be unwrapped, which aborts the whole
				    // loop; keys stored before the failure remain in keysById.
				    byte[] key = DecryptKey(node);
				    keysById.Put(id, key);
			    }
		    }

		    logger.Append(METHOD + "End", LogLevel.INFO);
	    }

	    /// <summary>
	    /// Returns the RetrievalMethod URI with every '#' removed, for example "#key1" becomes
	    /// "key1", matching the Id that ReadKeys stored; it returns null when KeyInfo holds no
	    /// RetrievalMethod, and it rejects the token when the element lacks its URI attribute.
	    /// </summary>
	    private String GetKeyId(XmlElement elementKeyInfo)
	    {
		    string METHOD = "getKeyId() : ";
		    String keyId = null;

		    XmlElement elementRetrievalMethod = W3cDomHelpers.GetSingleChildElement(elementKeyInfo, ELEMENTNAME_RETRIEVALMETHOD, NAMESPACE_DSIG);
		    if(elementRetrievalMethod != null)
		    {
			    // make sure URI-Attribute is present
			    if(!elementRetrievalMethod.HasAttribute(ATTRIBUTENAME_RETRIEVALMETHOD_URI))
			    {
				    logger.Append(METHOD + "invalid cipher reference found in the token: attribute \"URI\" is missing", LogLevel.INFO);
				    throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN);
			    }

			    // read and prepare value of URI-Attribute
			    keyId = elementRetrievalMethod.GetAttribute(ATTRIBUTENAME_RETRIEVALMETHOD_URI);
			    keyId = System.Text.RegularExpressions.Regex.Replace(keyId, "#", "");
		    }
		    return keyId;
	    }

	    private byte[] DecryptKey(XmlElement encryptedKey)
	    {
		    string METHOD = "DecryptKey() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    // search cipher data
		    XmlElement elementCipherData = encryptedKey.GetElementsByTagName(ELEMENTNAME_CIPHERDATA, NAMESPACE_XENC)[0] as XmlElement;
		    string cipheredKeyAsBase64 = elementCipherData.InnerText;
		    var cipheredKey = Convert.FromBase64String(cipheredKeyAsBase64);

            // The key-encryption key is derived from the password: its UTF-8 bytes are hashed with
            // SHA-256 (32 bytes), and the first keyLength/8 bytes are kept. Example: kw-aes128
            // gives keyLength 128, so the first 16 hash bytes are the key.
            var password = GetAuthCallback().GetPassword();
            byte[] pw = new UTF8Encoding().GetBytes(password);

            var sha256 = new SHA256Managed();
            pw = sha256.ComputeHash(pw);

            var keyEncryptionKey = new EncryptedKey();
            keyEncryptionKey.LoadXml(encryptedKey);

            // For an algorithm URI other than the three AES key-wrap URIs, keyLength stays 0, an
            // empty key results, and assigning it to the Rijndael instance raises a
            // CryptographicException that DecryptToken treats as undecryptable.
            int keyLength = 0;
            var symmetricAlgorithm = SymmetricAlgorithm.Create(keyEncryptionKey.EncryptionMethod.KeyAlgorithm);
            if (keyEncryptionKey.EncryptionMethod.KeyAlgorithm == AES128)
            {
                keyLength = KEY_LENGTH_AES_128;
            }
            else if (keyEncryptionKey.EncryptionMethod.KeyAlgorithm == AES192)
            {
                keyLength = 192;
            }
            else if (keyEncryptionKey.EncryptionMethod.KeyAlgorithm == AES256)
            {
                keyLength = KEY_LENGTH_AES_256;
            }

            var password2 = new byte[keyLength / 8];

            Array.Copy(pw, password2, keyLength / 8);

		    RijndaelManaged algorithm = new RijndaelManaged();

            algorithm.Key = password2;
            // With a symmetric algorithm, EncryptedXml.DecryptKey performs AES key unwrap and
            // returns the plain session key bytes.
            var decrypted = EncryptedXml.DecryptKey(cipheredKey, algorithm);

            logger.Append(METHOD + "End", LogLevel.INFO);

            return decrypted;
	    }

	    /// <summary> method which initializes the basic information of the token </summary>
	    /// <exception cref="InvalidTokenException"></exception>
	    private void InitBasicInformation(XmlElement tokenElement)
	    {
		    // Reads the assertion ID, Issuer text and IssueInstant; each must be present, the
		    // strings are trimmed, and a missing value rejects the token through
		    // InvalidTokenException.
		    string METHOD = "initBasicInformation() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    /* TokenId aus dem Token lesen und als Objekt ablegen*/
		    TokenId = tokenElement.GetAttribute(ATTRIBUTENAME_ASSERTION_TOKENID);
		    // CheckStringValue rejects null and stores the trimmed value, so surrounding
		    // whitespace in the ID is not part of TokenId.
		    TokenId = CheckStringValue(GetID(), ATTRIBUTENAME_ASSERTION_TOKENID);
		    /* Issuer aus dem Token lesen und als Objekt ablegen*/
		    Issuer = W3cDomHelpers.GetSingleChildElementText(tokenElement, ELEMENTNAME_ISSUER, NAMESPACE_SAML);
		    Issuer = CheckStringValue(GetIssuer(), ELEMENTNAME_ISSUER);
		    
            /* IssueInstant aus dem Token lesen und als Objekt ablegen*/
		    var issueInstant = tokenElement.GetAttribute(ATTRIBUTENAME_ASSERTION_ISSUEINSTANT);
            // The timestamp string is converted by W3cDomHelpers.ParseDatetime, and a null result
            // rejects the token.
            IssueInstant = W3cDomHelpers.ParseDatetime(issueInstant);
            ThrowInvalidTokenExceptionIfNull(GetIssueInstant(), ATTRIBUTENAME_ASSERTION_ISSUEINSTANT);

		    logger.Append(METHOD + "End", LogLevel.INFO);
	    }


	    /// <summary> method which initializes the AuthStatement Informations</summary>
	    /// <exception cref="InvalidTokenException"></exception>
        private void InitAuthnStatements(List<XmlElement> xmlElementAuthnList)
	    {
		    // Collects the AuthnContextClassRef of every AuthnStatement into AuthMethods in
		    // document order, and takes AuthnInstant from the first statement only; a statement
		    // without a class ref rejects the token, and no statements give an empty array.
		    string METHOD = "initAuthnStatement() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    List<string> authnMethodRef = new List<string>();

		    if ((xmlElementAuthnList != null) && (xmlElementAuthnList.Count > 0))
		    {
				foreach( var xmlElementAuthnStmt in xmlElementAuthnList)
				{
					/* den AuthnInstant nur ein Mal lesen - erste gefundenes <AuthnStatement>-Element genügt*/
					if (authnInstant.Ticks == 0)
					{
						String authnInstantString = xmlElementAuthnStmt.GetAttribute(ATTRIBUTENAME_AUTHNSTATEMENT_AUTHNINSTANT);
						authnInstant = W3cDomHelpers.ParseDatetime(authnInstantString);
                        ThrowInvalidTokenExceptionIfNull(authnInstant, ATTRIBUTENAME_AUTHNSTATEMENT_AUTHNINSTANT);
					}

					/* AuthnContext aus dem Token lesen und als Objekt ablegen*/
					XmlElement xmlElementAuthnContext = W3cDomHelpers.GetSingleChildElement(xmlElementAuthnStmt, ELEMENTNAME_AUTHNCONTEXT, NAMESPACE_SAML);
					/* AuthnContextClassRef aus dem Token lesen und als Objekt ablegen*/
					String authnContextText = W3cDomHelpers.GetSingleChildElementText(xmlElementAuthnContext, ELEMENTNAME_AUTHNCONTEXTCLASSREF, NAMESPACE_SAML);
					authnContextText = CheckStringValue(authnContextText, ELEMENTNAME_AUTHNCONTEXTCLASSREF);
					authnMethodRef.Add(authnContextText);
				}
		    }
		    /* AuthMethods als String-Array im Objekt ablegen*/
		    AuthMethods = authnMethodRef.ToArray();
		    logger.Append(METHOD + "End", LogLevel.INFO);
	    }

	    /// <summary> method which initializes the Condition Informations</summary>
	    /// <exception cref="InvalidTokenException"></exception>
	    private void InitConditions(XmlElement xmlElementConditions)
	    {
		    // Conditions are required, as are the Audience inside AudienceRestriction and the
		    // NotBefore and NotOnOrAfter timestamps; each missing value rejects the token.
		    string METHOD = "initAuthnStatement() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);
		    ThrowInvalidTokenExceptionIfNull(xmlElementConditions, ELEMENTNAME_CONDITIONS);

		    /* Audience <AudienceRestriction> aus dem Token lesen und als Objekt ablegen*/
		    XmlElement xmlElementAudienceRestric = W3cDomHelpers.GetSingleChildElement(xmlElementConditions, ELEMENTNAME_AUDIENCERESTRICTION, NAMESPACE_SAML);
		    Audience = W3cDomHelpers.GetSingleChildElementText(xmlElementAudienceRestric, ELEMENTNAME_AUDIENCE, NAMESPACE_SAML);
		    // The trimmed Audience is what IsSignatureValidatable compares with the configured
		    // service id.
		    Audience = CheckStringValue(GetAudience(), ELEMENTNAME_AUDIENCE);
    		
		    /* NotBefore aus dem Token lesen und als Objekt ablegen*/
		    String notBeforeString = xmlElementConditions.GetAttribute(ATTRIBUTENAME_CONDITIONS_NOTBEFORE);
		    NotBefore = W3cDomHelpers.ParseDatetime(notBeforeString);
            ThrowInvalidTokenExceptionIfNull(GetNotBefore(), ATTRIBUTENAME_CONDITIONS_NOTBEFORE);

		    /* NotOnOrAfter aus dem Token lesen und als Objekt ablegen*/
		    String notOnOrAfter = xmlElementConditions.GetAttribute(ATTRIBUTENAME_CONDITIONS_NOTONORAFTER);
		    NotOnOrAfter = W3cDomHelpers.ParseDatetime(notOnOrAfter);
            ThrowInvalidTokenExceptionIfNull(GetNotOnOrAfter(), ATTRIBUTENAME_CONDITIONS_NOTONORAFTER);
		    logger.Append(METHOD + "End", LogLevel.INFO);
	    }

	    /// <summary> method which initializes the Subject-Informations</summary>
	    /// <exception cref="InvalidTokenException"></exception>
	    private void InitSubject(XmlElement xmlElementSubject)
	    {
		    // Subject and its SubjectConfirmation Method are required; when NameID is missing (for
		    // example because its EncryptedID could not be decrypted and was dropped), Subject
		    // gets only the confirmation method and the method returns early. Otherwise Format,
		    // name text and NameQualifier are all required and trimmed.
		    string METHOD = "initSubject() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    ThrowInvalidTokenExceptionIfNull(xmlElementSubject, ELEMENTNAME_SUBJECT);

		    SubjectImpl subject = new SubjectImpl();

		    /* <SubjectConfirmation> */
		    XmlElement xmlElementSubjectConfirmation = W3cDomHelpers.GetSingleChildElement(xmlElementSubject, ELEMENTNAME_SUBJECTCONFIRMATION, NAMESPACE_SAML);
		    ThrowInvalidTokenExceptionIfNull(xmlElementSubjectConfirmation, ELEMENTNAME_SUBJECTCONFIRMATION);

		    /* Confirmation-Methode aus dem Token lesen und als Objekt ablegen*/
		    String confirmationMethod = xmlElementSubjectConfirmation.GetAttribute(ATTRIBUTENAME_SUBJECTCONFIRMATION_METHOD);
		    confirmationMethod = CheckStringValue(confirmationMethod, ELEMENTNAME_SUBJECTCONFIRMATION);
		    subject.Confirmation = confirmationMethod;
    		
		    /* <NameId> */
		    XmlElement nodeElementNameId = W3cDomHelpers.GetSingleChildElement(xmlElementSubject, ELEMENTNAME_NAMEID, NAMESPACE_SAML);
		    if (nodeElementNameId == null) {
			    /* STS ist darauf angewiesen, dass die Information ({<Subject>|<EncryptedId> entschlüsselt werden kann. Ist das nicht der Fall
			     * haben wir diese Information nicht zu verarbeiten. Ein entsprechender Warning-Hinweis soll abgesetzt werden*/
			    logger.Append("no NameId found, probably couldn't decrypt it.", LogLevel.INFO);
			    Subject = subject;
			    return;
		    }

		    /* NameId-Format aus dem Token lesen und als Objekt ablegen*/
		    String nameIdFormat = nodeElementNameId.GetAttribute(ATTRIBUTENAME_NAMEID_FORMAT);
		    nameIdFormat = CheckStringValue(nameIdFormat, "Subject.NameID.Format");
		    subject.Format = nameIdFormat;
    		
		    /* Name im <NameId>-Element lesen und als Objekt ablegen*/
		    String subjectName = nodeElementNameId.InnerText;
		    subjectName = CheckStringValue(subjectName, "Subject.NameID.Name");
		    subject.Name = subjectName;
    		
		    /* Realm aus dem Token lesen und als Objekt ablegen*/
		    String nameIdRealm = nodeElementNameId.GetAttribute(ATTRIBUTENAME_NAMEID_NAMEQUALIFIER);
		    nameIdRealm = CheckStringValue(nameIdRealm, "Subject.NameID.NameQualifier");
		    subject.Realm = nameIdRealm;
		    
		    /* Subject als Objekt ablegen*/
		    Subject = subject;
		    logger.Append(METHOD + "End", LogLevel.INFO);
	    }

	    /// <summary> method which initializes the Attribute Information of the XML-Token </summary>
	    /// <exception cref="InvalidTokenException"></exception>
	    private void InitAttributes(List<XmlElement> xmlAttribStmtList)
	    {
		    string METHOD = "initAttributes() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

            // A null list means no attribute statements to read; the token stays valid without
            // attributes.
            if(xmlAttribStmtList==null){
                return;
            }

		    // Each Attribute child of each AttributeStatement is read in document order;
		    // EncryptedAttribute elements were already decrypted into Attribute elements or
		    // removed by DecryptToken.
		    foreach(var attribStmt in xmlAttribStmtList) {
			    /* alle <Attribute>-Elemente herausfiltern */
			    List<XmlElement> xmlAttribList = W3cDomHelpers.GetChildrenElements(attribStmt, ELEMENTNAME_ATTRIBUTE, NAMESPACE_SAML);

			    foreach(var xmlAttribElement in xmlAttribList)
			    {
				    ReadAttributeElement(xmlAttribElement);
			    }
		    }
		    logger.Append(METHOD + "End", LogLevel.INFO);
	    }

	    private void ReadAttributeElement(XmlElement xmlAttribElement)
	    {
		    // Chooses one of four registrations from NameFormat (feature or field) and whether an
		    // instance is declared. Example: NameFormat field with Instance "i1" and InstanceType
		    // "t" registers or reuses instance "i1", then stores the attribute under "i1" via
		    // RegisterInstanceAttribute.
		    string METHOD = "readAttributeElement() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    /* NameFormat aus dem Token lesen und als Objekt ablegen*/
		    string nameFormat = xmlAttribElement.GetAttribute(ATTRIBUTENAME_ATTRIBUTE_NAMEFORMAT);
		    // Exact string comparison; GetAttribute returns an empty string for a missing
		    // NameFormat, which matches neither format and so rejects the token.
		    bool isAuthDecision = nameFormat.Equals(NAMEFORMAT_FEATURE);
		    bool isAttribute = nameFormat.Equals(NAMEFORMAT_FIELD);

		    if(!isAuthDecision && !isAttribute)
		    {
			    logger.Append(METHOD + "Invalid name format specified for an attribute of the token: " + nameFormat,
					    LogLevel.INFO);
			    throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN);
		    }

		    /* Name aus dem Token lesen und als Objekt ablegen*/
		    string name = xmlAttribElement.GetAttribute(ATTRIBUTENAME_ATTRIBUTE_NAME);
		    name = CheckStringValue(name, "Attribute.Name");
    		
		    /* <AttributeValue> aus dem Token lesen und als Objekt ablegen*/
		    string attribValueText = W3cDomHelpers.GetSingleChildElementText(xmlAttribElement, ELEMENTNAME_ATTRIBUTEVALUE, NAMESPACE_SAML);
		    // Every Attribute needs an AttributeValue; its trimmed text becomes the attribute
		    // value or, for features, is parsed as the decision.
		    attribValueText = CheckStringValue(attribValueText, ELEMENTNAME_ATTRIBUTEVALUE);

		    bool instanceDeclaration = IsAttributeWithInstanceDeclaration(xmlAttribElement);
		    if(instanceDeclaration)
		    {
			    // Both are read in the extension namespace; IsAttributeWithInstanceDeclaration has
			    // already ensured both exist.
			    String instanceIdStr = xmlAttribElement.GetAttribute(ATTRIBUTENAME_ATTRIBUTE_INSTANCE, NAMESPACE_IDM);
			    String instanceTypeStr = xmlAttribElement.GetAttribute(ATTRIBUTENAME_ATTRIBUTE_INSTANCETYPE, NAMESPACE_IDM);
    			
			    Instance instance = RegisterInstance(instanceIdStr, instanceTypeStr);
			    if(isAuthDecision)
			    {
				    RegisterInstanceAuthDecision(instance, name, attribValueText);
			    }
			    else if(isAttribute)
			    {
				    RegisterInstanceAttribute(instance, name, nameFormat, attribValueText);
			    }
		    } else if(isAuthDecision) {
			    RegisterAuthDecision(name, attribValueText);
		    } else if(isAttribute) {
			    RegisterAttribute(name, nameFormat, attribValueText);
		    }
    		
		    logger.Append(METHOD + "End", LogLevel.INFO);
	    }

	    /// <summary>
	    /// Instance and InstanceType must appear together or not at all; exactly one of them
	    /// rejects the token, and the result is true only when both exist.
	    /// </summary>
	    private bool IsAttributeWithInstanceDeclaration(XmlElement xmlAttribElement)
	    {
            string METHOD = "isAttributeWithInstanceDeclaration() : ";
            logger.Append(METHOD + "Start", LogLevel.INFO);

            bool hasInstAtt = xmlAttribElement.HasAttribute(ATTRIBUTENAME_ATTRIBUTE_INSTANCE, NAMESPACE_IDM);
            bool hasInstTypeAtt = xmlAttribElement.HasAttribute(ATTRIBUTENAME_ATTRIBUTE_INSTANCETYPE, NAMESPACE_IDM);

            if (hasInstAtt != hasInstTypeAtt)
            {
                String missingAtt = ATTRIBUTENAME_ATTRIBUTE_INSTANCE;
                String existingAtt = ATTRIBUTENAME_ATTRIBUTE_INSTANCETYPE;
                if (hasInstAtt)
                {
                    missingAtt = ATTRIBUTENAME_ATTRIBUTE_INSTANCETYPE;
                    existingAtt = ATTRIBUTENAME_ATTRIBUTE_INSTANCE;
                }
                logger.Append(METHOD + "Found attribute '" + existingAtt + "' inside the element 'Attribute', but the attribute '" + missingAtt + "' is missing (only both or none of these attributes are allowed)",
                        LogLevel.ERROR);
                throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN);
            }

            logger.Append(METHOD + "End", LogLevel.INFO);
            return hasInstAtt;
	    }

	    /// <summary>
	    /// Stores a plain attribute in the base class's attributesByName map under its name.
	    /// </summary>
	    private void RegisterAttribute(string name, string nameFormat, string value)
	    {
		    AttributeImpl attr = new AttributeImpl();
		    attr.Name = name;
		    attr.NameFormat = nameFormat;
		    attr.Value = value;
		    attributesByName.Put(name, attr);
	    }

	    /// <summary>
	    /// The decision carries the AuthnInstant from the first AuthnStatement, already read
	    /// because Parse runs InitAuthnStatements before InitAttributes.
	    /// </summary>
	    private void RegisterAuthDecision(string name, string value)
	    {
		    AuthDecisionImpl authDecision = new AuthDecisionImpl();
		    authDecision.AuthnInstant = authnInstant;
		    authDecision.Feature = name;
		    authDecision.Decision = DecisionString2Boolean(value);
		    authDecisionsByName.Put(name, authDecision);
	    }

	    /// <summary>
	    /// Builds a two-level map, INID to feature name to decision; the inner map is created the
	    /// first time an instance gets a decision.
	    /// </summary>
	    private void RegisterInstanceAuthDecision(Instance instance, string name, string value)
	    {
		    string instanceId = instance.GetINID();
		    InstanceAuthDecisionImpl decision = new InstanceAuthDecisionImpl(instance);
		    decision.Feature = name;
		    decision.Decision = DecisionString2Boolean(value);
		    decision.AuthnInstant = authnInstant;

            BetterDictionary<string, InstanceAuthDecision> decisionsForInstance;
		    if(authDecisionsByInst.ContainsKey(instanceId))
			    decisionsForInstance = authDecisionsByInst[instanceId];
		    else
		    {
			    decisionsForInstance = new BetterDictionary<string, InstanceAuthDecision>();
			    authDecisionsByInst.Put(instanceId, decisionsForInstance);
		    }

		    decisionsForInstance.Put(decision.GetFeature(), decision);
	    }

	    /// <summary>
	    /// Same two-level layout as RegisterInstanceAuthDecision, INID to attribute name to
	    /// attribute, with the inner map created on first use.
	    /// </summary>
	    private void RegisterInstanceAttribute(Instance instance, string name, string nameFormat, string value)
	    {
		    InstanceAttributeImpl attr = new InstanceAttributeImpl(instance);
		    attr.Name = name;
		    attr.NameFormat = nameFormat;
		    attr.Value = value;
		    string instanceId = instance.GetINID();

            BetterDictionary<string, InstanceAttribute> attributesForInstance;

            if (attributesByInst.ContainsKey(instanceId))
            {
                attributesForInstance = attributesByInst[instanceId];
            }
            else
            {
			    attributesForInstance = new BetterDictionary<string, InstanceAttribute>();
			    attributesByInst.Put(instanceId, attributesForInstance);
		    }

		    attributesForInstance.Put(name, attr);
	    }

	    /// <summary>
	    /// Adds a new instance to three base-class collections: instances by INID, the per-type
	    /// list in instancesByType, and instanceTypes, which receives the type once per instance,
	    /// so a type shared by two instances appears twice.
	    /// </summary>
	    private void RegisterInstance(Instance instance)
	    {
		    String inid = instance.GetINID();
		    String type = instance.GetInstanceType();
    		
		    instances.Put(inid, instance);

		    //wenn bereits vorhanden, dann um instance erweitern
		    //ansonsten um eine neue liste mit instance erzeugen
            LinkedList<Instance> instancesSameType;
            if (instancesByType.ContainsKey(type))
            {
                instancesSameType = instancesByType[type];
            }
            else
            {
                instancesSameType = new LinkedList<Instance>();
                instancesByType.Put(type, instancesSameType);
            }

		    instancesSameType.AddLast(instance);
		    instanceTypes.AddLast(type);
	    }

	    /// <summary>
	    /// Looks up the trimmed INID first and returns an existing instance as is, so only the
	    /// first occurrence of an INID creates an instance and the InstanceType of later
	    /// occurrences is not compared.
	    /// </summary>
	    private Instance RegisterInstance(string inid, string instType) {
		    string checkedInid = CheckStringValue(inid, "INID");
		    string checkedInstType = CheckStringValue(instType, ATTRIBUTENAME_ATTRIBUTE_INSTANCETYPE);
		    if (instances.ContainsKey(checkedInid))
		    {
			    return instances[checkedInid];
		    }
		    Instance instance = new InstanceImpl(checkedInid, checkedInstType);
		    RegisterInstance(instance);
		    return instance;
	    }

	    /// <summary> method which transform authdecisionenum of soap to boolean</summary>
	    private bool DecisionString2Boolean(string decisionString) {
		    String METHOD = "authDecisionEnum2Boolean() : ";

		    bool decision;
		    if (DECISION_PERMIT.Equals(decisionString))
		    {
			    decision = true;
		    }
		    else if (DECISION_DENY.Equals(decisionString))
		    {
			    decision = false;
		    }
		    else
		    {
			    string errorMessage = "invalid authorization decision: " + decisionString;
                logger.Append(METHOD + errorMessage, LogLevel.ERROR);
			    throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, errorMessage);
		    }
		    return decision;
	    }

	    
        /// <summary>
        /// Used for every required token field; the message includes the field name and GetID(),
        /// which is still null while the ID itself is being checked.
        /// </summary>
        private void ThrowInvalidTokenExceptionIfNull(object value, string fieldName)
	    {
		    string METHOD = "throwInvalidTokenExceptionIfNull() : ";
		    if (value == null) {
			    string errorMessage = "invalid field value: " + fieldName + "=" +value 
					    + " (token ID: " + GetID()+ ")";

			    logger.Append(METHOD + errorMessage, LogLevel.ERROR);
                throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, errorMessage);
		    }
	    }

        /// <summary>
        /// Rejects a null string and otherwise returns it trimmed, so "  x " is stored as "x".
        /// </summary>
        private string CheckStringValue(string value, string fieldName)
	    {
		    ThrowInvalidTokenExceptionIfNull(value, fieldName);
		    return value.Trim();
	    }

        public override string GetFormat()
        {
            return TOKEN_TYPE;
        }


	    /// <summary>
	    /// True only when the token carries a signature and its Audience equals the configured
	    /// service id, meaning the token was issued for this STS.
	    /// </summary>
	    public override bool IsSignatureValidatable()
	    {
		    string METHOD = "isSignatureValidatable() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    bool isSignatureValidatable = false;
		    if ( tokenIsSigned)
		    {
			    // das Token muss signiert und für den aktuellen STS bestimmt sein
			    string audience = tokenService.GetConfiguration().GetServiceId();
                isSignatureValidatable = GetAudience().Equals(audience);
		    }

		    logger.Append(METHOD + "End", LogLevel.INFO);
		    return isSignatureValidatable;
	    }

	    /// <summary>
	    /// An unsigned token yields false without an exception; a signed one is checked by
	    /// ValidateSignatureInternal, which may throw.
	    /// </summary>
	    public override bool ValidateSignature()
	    {
		    String METHOD = "validateSignature() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);

		    bool valid = false;
		    if ( tokenIsSigned)
		    {
			    valid = ValidateSignatureInternal();
		    }
		    logger.Append(METHOD + "End", LogLevel.INFO);
		    return valid;
	    }

	    private bool ValidateSignatureInternal()
	    {
		    //Preserve Whitespace as of Signature-Check would fail otherwise
		    originalDomElement.OwnerDocument.PreserveWhitespace = true;

		    // The signature is taken from the unmodified original, whose bytes are the ones that
		    // were signed.
		    XmlElement signatureElement = W3cDomHelpers.GetSingleChildElement(originalDomElement, ELEMENTNAME_SIGNATURE,
				    NAMESPACE_DSIG);
		    bool valid = false;
		    try
		    {
			    // SignedXml is built over the whole owner document so reference URIs can be
			    // resolved to elements by Id.
			    SignedXml signature = new SignedXml(originalDomElement.OwnerDocument);

                signature.LoadXml(signatureElement);

			    // The reference check runs before any cryptography so that a valid signature over
			    // some other element cannot vouch for this assertion.
			    if (!ReferencesAssertion(signature))
			    {
				    logger.Append("the token's signature does not reference the assertion", LogLevel.ERROR);
				    return false;
			    }

			    string signatureMethod = signature.SignedInfo.SignatureMethod;
                // HMAC-SHA1 uses a shared secret: the SHA-1 hash of the callback password from
                // GenerateSigKey.
                if ("http://www.w3.org/2000/09/xmldsig#hmac-sha1".Equals(signatureMethod) )
			    {
                    var hmac = new HMACSHA1();
				    hmac.Key = GenerateSigKey();
				    valid = signature.CheckSignature(hmac);
			    }
                else if ("http://www.w3.org/2000/09/xmldsig#rsa-sha1".Equals(signatureMethod))
			    {
                    // With a certificate file configured, the signature is checked against that
                    // certificate only; passing true to CheckSignature checks the signature alone
                    // without building a certificate chain.
                    string filename = tokenService.GetConfiguration().GetSTSCertificateFile();
				    if (filename != null)
				    {
					    X509Certificate cert = ReadStsCertificateFile();
                        X509Certificate2 cert2 = new X509Certificate2(cert);
						valid = signature.CheckSignature(cert2, true);
				    }
				    else
				    {
					    // Without a configured file, the certificate embedded in KeyInfo is used,
					    // and only after ValidateCertificate accepts its names and issuing
					    // authority.
					    X509Certificate cert = GetCertificate(signature);
					    if (!ValidateCertificate(cert))
						    valid = false;
						else
                        {
                            X509Certificate2 cert2 = new X509Certificate2(cert);
                            valid = signature.CheckSignature(cert2, true);
                        }
				    }
			    }
			    else
			    {
				    string errorMessage = "token uses invalid signature method uri: " + signatureMethod;
				    logger.Append(errorMessage, LogLevel.ERROR);
				    // Only HMAC-SHA1 and RSA-SHA1 are supported; any other method rejects the
				    // token, and this exception is not caught by the handler below.
				    throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, errorMessage);
			    }
		    }
		    catch (CryptographicException e)
		    {
			    Logger.GetInstance().Append("Exception while validating the signature: " 
					    + e.GetType().Name + " " + e.Message, e.StackTrace, LogLevel.ERROR);
			    throw new InvalidSignatureException();
		    }
		    return valid;
	    }

	    /// <summary>
	    /// Accepts only a signature with exactly one Reference covering this assertion: an empty
	    /// URI (whole document) counts only when the assertion is the document root, and "#id"
	    /// counts only when id equals the assertion's ID attribute and resolves to this very
	    /// element. Example: URI "#_a1" with ID="_a1" passes.
	    /// </summary>
	    private bool ReferencesAssertion(SignedXml signature)
	    {
		    if (signature.SignedInfo == null || signature.SignedInfo.References.Count != 1)
			    return false;
		    Reference reference = signature.SignedInfo.References[0] as Reference;
		    if (reference == null || reference.Uri == null)
			    return false;
		    string uri = reference.Uri;
		    if (uri.Length == 0)
			    return ReferenceEquals(originalDomElement, originalDomElement.OwnerDocument.DocumentElement);
		    if (!uri.StartsWith("#", StringComparison.Ordinal))
			    return false;
		    string id = uri.Substring(1);
		    if (!id.Equals(originalDomElement.GetAttribute(ATTRIBUTENAME_ASSERTION_TOKENID)))
			    return false;
		    return ReferenceEquals(signature.GetIdElement(originalDomElement.OwnerDocument, id), originalDomElement);
	    }

	    /// <summary>
	    /// Takes the signature's KeyInfo; when it has several X509Data entries, the loop keeps the
	    /// last one, and the first certificate in it is returned. A missing KeyInfo, X509Data or
	    /// certificate rejects the token.
	    /// </summary>
	    private X509Certificate GetCertificate(SignedXml signature)
	    {
		    string METHOD = "getCertificate() : ";

		    KeyInfo keyInfo = signature.KeyInfo;
		    if (keyInfo == null)
		    {

			    string errorMessage = "no element <KeyInfo> found inside the token's signature";
			    logger.Append(METHOD + errorMessage, LogLevel.ERROR);
			    throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, errorMessage);
		    }
		    IEnumerator enumerator = keyInfo.GetEnumerator();
		    KeyInfoX509Data keyInfoX509Data = null;

            while (enumerator.MoveNext())
            {
                var possibleKeyInfoX509Data = enumerator.Current;
                if ((possibleKeyInfoX509Data) is KeyInfoX509Data)
                {
                    keyInfoX509Data = (KeyInfoX509Data)(possibleKeyInfoX509Data);
                }
            }

		    if (keyInfoX509Data == null)
		    {
			    string errorMessage = "no element <X509Data> found inside the token's signature";
			    logger.Append(METHOD + errorMessage, LogLevel.ERROR);
			    throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, errorMessage);
		    }

		    ArrayList certArray = keyInfoX509Data.Certificates;
            if (certArray == null || certArray.Count == 0)
            {
                var errorMessage = "the token's signature doesn't contain a X509 certificate";
                logger.Append(METHOD + errorMessage, LogLevel.ERROR);
                throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, errorMessage);
            }
		    X509Certificate cert = (X509Certificate) certArray[0];
            if (cert == null)
            {
                var errorMessage = "the token's signature doesn't contain a X509 certificate";
                logger.Append(METHOD + errorMessage, LogLevel.ERROR);
                throw new InvalidTokenException(ErrorCode.NOT_VALID_TOKEN, errorMessage);
            }

			return cert;
	    }

        /// <summary>
        /// Loads the configured certificate file; a missing file or an unreadable format is treated
        /// as a configuration error, not an invalid token.
        /// </summary>
        private X509Certificate ReadStsCertificateFile()
	    {
		    String METHOD = "readStsCertificateFile() : ";
            X509Certificate cert;
		    string filename = tokenService.GetConfiguration().GetSTSCertificateFile();

            if (!System.IO.File.Exists(filename))
            {
                logger.Append(METHOD + "certificate file not found: " + filename, LogLevel.ERROR);
                throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION);

            }


            try
		    {
                cert = X509Certificate.CreateFromCertFile(filename);
		    }
		    catch (CryptographicException e)
		    {
                    string errorMessage = "certificate " + filename + " seems to have an unsupported format (expected X509 certificate as PEM with PKCS7 encoding): "
                            + e.Message + ", " + e.StackTrace;
                logger.Append(METHOD + errorMessage, LogLevel.ERROR);
                throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION.GetErrorcode(), errorMessage);
		    }
		    return cert;
	    }

	    /// <summary>
	    /// Checks an embedded certificate in a fixed order: the configured issuer name must equal
	    /// the token's Issuer, then the certificate subject's CN, and the certificate must be
	    /// signed by a trusted authority. Only the first failure is logged, and the result is
	    /// false. Example: configured "sts-a", Issuer "sts-a", subject "CN=sts-a, O=x" passes the
	    /// name checks.
	    /// </summary>
	    private bool ValidateCertificate(X509Certificate cert)
	    {
		    String METHOD = "validateCertificate() : ";
		    String trustedIssuer = tokenService.GetConfiguration().GetSTSIssuerName();

            // A missing issuer name in configuration throws instead of returning false, so
            // misconfiguration surfaces as InvalidConfigurationException.
            if (trustedIssuer == null)
            {
                String errorMessage = "configuration property STSIssuerName is missing";
                logger.Append(METHOD + errorMessage, LogLevel.ERROR);
                throw new InvalidConfigurationException(ErrorCode.INVALID_CONFIGURATION.GetErrorcode(), errorMessage);
            }

		    bool checkDNs = true;

			    string subject = cert.Subject;
                string subjectCN = X509CertificateHelpers.GetDnAttribute(subject, "CN");

			    if (!trustedIssuer.Equals(GetIssuer()))
			    {
				    logger.Append(METHOD + "unexpected token issuer: expected: " + trustedIssuer + " but was: " + GetIssuer(), LogLevel.ERROR);
				    checkDNs = false;
			    }
			    else if (!trustedIssuer.Equals(subjectCN))
			    {
				    logger.Append(METHOD + "unexpected certificate subject: expected: " + trustedIssuer
						    + " but was: " + subjectCN, LogLevel.ERROR);
				    checkDNs = false;
			    }
			    else if (!X509CertificateHelpers.IsSignedByTrustedAuthority(cert))
			    {
				    logger.Append(METHOD + "the token's certificate is not signed by a trusted authority", LogLevel.ERROR);
				    checkDNs = false;
			    }
		    return checkDNs;
	    }

	    /// <summary>
	    /// Produces the 20-byte SHA-1 hash of the UTF-8 password as the HMAC key; it must match the
	    /// key the issuer used to sign.
	    /// </summary>
	    private byte[] GenerateSigKey()
	    {
            var password = GetAuthCallback().GetPassword();
            var encodedPassword = new UTF8Encoding().GetBytes(password);

            var hasher = new SHA1Managed();
            return hasher.ComputeHash(encodedPassword);
	    }


        /// <summary>
        /// Returns a clone of the unmodified original, so encrypted parts stay encrypted and the
        /// signature still matches.
        /// </summary>
        public override XmlElement SerializeAsDOM()
        {
            return (XmlElement) originalDomElement.Clone();
        }

        /// <summary>
        /// Serializes the original element to bytes with W3cDomHelpers and returns them
        /// base64-encoded.
        /// </summary>
        public override string SerializeAsText()
	    {
		    String METHOD = "serializeAsText() : ";
		    logger.Append(METHOD + "Start", LogLevel.INFO);
		    
            byte[] content = W3cDomHelpers.ToByteArray(originalDomElement);
		    string tokenText = Convert.ToBase64String(content);
		    
            logger.Append(METHOD + "End", LogLevel.INFO);
		    return tokenText;
	    }

	    /// <summary>
	    /// Only "text/base64" and "text/xml" are supported; any other encoding, including null,
	    /// throws INVALID_TOKENENCODING.
	    /// </summary>
	    public override string SerializeAsText(string encoding)
        {
            switch (encoding)
            {
                case "text/base64":
                    return SerializeAsText();
                case "text/xml":
                    return SerializeAsDOM().OuterXml;
            }

            throw new InvalidTokenException(ErrorCode.INVALID_TOKENENCODING);
        }
    }// end class SecurityTokenSaml2Impl

}// end namespace
