namespace com.brirenix.idm.sts.library
{
    public class STSConstants
    {
        /// <summary>
        /// Identifiers for token format and encoding. The encodings use media-type style strings
        /// for XML or Base64 text.
        /// </summary>
        public const string TOKEN_FORMAT_SAML20 = "saml20";
        public const string TOKEN_ENCODING_XML = "text/xml";
        public const string TOKEN_ENCODING_BASE64 = "text/base64";
        public const string TYPE_SAML20_ASSERTION = TOKEN_FORMAT_SAML20;
        public const string ENCODING_TEXT_XML = TOKEN_ENCODING_XML;
        public const string ENCODING_TEXT_BASE64 = TOKEN_ENCODING_BASE64;
        //Zusammenfassung:
        //     ID type for token requests of alias accounts 
        public const string ID_TYPE_ALIA = "alia";
        //Zusammenfassung:
        //     ID type for token requests of ANIDs 
        public const string ID_TYPE_ANID = "anid";
        //Zusammenfassung:
        //     ID type for token requests of globally unique identifiers 
        public const string ID_TYPE_GUID = "guid";
    }
}
