namespace Fendavel.MSystemHlp.SELROLIA.Soap2Access {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="soap2accessSoapBinding", Namespace="http://soap2access/")]
    public class Soap2AccessService : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://soap2access/", ResponseNamespace="http://soap2access/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("status")]
        public ResultStatus getAccessInfo(string ip, string profile, out string details, [System.Xml.Serialization.XmlElementAttribute("fields")] out KeyValueType[] fields) {
            object[] results = this.Invoke("getAccessInfo", new object[] {
                        ip,
                        profile});
            details = ((string)(results[1]));
            fields = ((KeyValueType[])(results[2]));
            return ((ResultStatus)(results[0]));
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://soap2access/")]
    public partial class ResultStatus {
        
        public string statusCode;
        
        public string statusMessage;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://soap2access/")]
    public partial class KeyValueType {
        
        public string key;
        
        public string value;
    }
}
