namespace com.brirenix.idm.sts.library.STS {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SecurityTokenServiceBinding", Namespace="http://sts.idm.brirenix.com/sts/")]
    public class SecurityTokenWebService : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        public SecurityTokenWebService() {
            this.Url = "https://sts.example/sts/";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sts.idm.brirenix.com/sts/login", RequestNamespace="http://sts.idm.brirenix.com/schema/", ResponseNamespace="http://sts.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void login(out SecurityTokenEncodingId tokenEncoding, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool tokenEncodingSpecified, out string tokenData) {
            object[] results = this.Invoke("login", new object[0]);
            tokenEncoding = ((SecurityTokenEncodingId)(results[0]));
            tokenEncodingSpecified = ((bool)(results[1]));
            tokenData = ((string)(results[2]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sts.idm.brirenix.com/sts/getTokens", RequestNamespace="http://sts.idm.brirenix.com/schema/", ResponseNamespace="http://sts.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("securityTokens")]
        public SecurityTokenResponse[] getTokens([System.Xml.Serialization.XmlElementAttribute("serviceId")] string[] serviceId) {
            object[] results = this.Invoke("getTokens", new object[] {
                        serviceId});
            return ((SecurityTokenResponse[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sts.idm.brirenix.com/sts/getTokensForSession", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("getTokensForSessionResponse", Namespace="http://sts.idm.brirenix.com/schema/")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("securityTokens", IsNullable=false)]
        public SecurityTokenResponse[] getTokensForSession([System.Xml.Serialization.XmlElementAttribute(Namespace="http://sts.idm.brirenix.com/schema/")] getTokensForSession getTokensForSession) {
            object[] results = this.Invoke("getTokensForSession", new object[] {
                        getTokensForSession});
            return ((SecurityTokenResponse[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sts.idm.brirenix.com/sts/getTokensForUserId", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("getTokensForUserIdResponse", Namespace="http://sts.idm.brirenix.com/schema/")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("securityTokens", IsNullable=false)]
        public SecurityTokenResponse[] getTokensForUserId([System.Xml.Serialization.XmlElementAttribute(Namespace="http://sts.idm.brirenix.com/schema/")] getTokensForUserId getTokensForUserId) {
            object[] results = this.Invoke("getTokensForUserId", new object[] {
                        getTokensForUserId});
            return ((SecurityTokenResponse[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sts.idm.brirenix.com/sts/getTokensForUserIdAndProfile", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("getTokensForUserIdAndProfileResponse", Namespace="http://sts.idm.brirenix.com/schema/")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("securityTokens", IsNullable=false)]
        public SecurityTokenResponse[] getTokensForUserIdAndProfile([System.Xml.Serialization.XmlElementAttribute(Namespace="http://sts.idm.brirenix.com/schema/")] getTokensForUserIdAndProfile getTokensForUserIdAndProfile) {
            object[] results = this.Invoke("getTokensForUserIdAndProfile", new object[] {
                        getTokensForUserIdAndProfile});
            return ((SecurityTokenResponse[])(results[0]));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sts.idm.brirenix.com/schema/")]
    public partial class SecurityTokenResponse {
        
        public string tokenData;
        
        public SecurityTokenFormatId tokenFormat;
        
        public SecurityTokenEncodingId tokenEncoding;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tokenEncodingSpecified;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://sts.idm.brirenix.com/schema/")]
    public partial class getTokensForSession {
        
        [System.Xml.Serialization.XmlElementAttribute("serviceId")]
        public string[] serviceId;
        
        public string ssid;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://sts.idm.brirenix.com/schema/")]
    public partial class getTokensForUserId {
        
        [System.Xml.Serialization.XmlElementAttribute("serviceId")]
        public string[] serviceId;
        
        public string uid;
        
        public IDType idx;
        
        [System.Xml.Serialization.XmlElementAttribute("authn")]
        public string[] authn;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://sts.idm.brirenix.com/schema/")]
    public partial class getTokensForUserIdAndProfile {
        
        [System.Xml.Serialization.XmlElementAttribute("serviceId")]
        public string[] serviceId;
        
        public string uid;
        
        public IDType idx;
        
        [System.Xml.Serialization.XmlElementAttribute("authn")]
        public string[] authn;
        
        public string profileId;
    }
}
