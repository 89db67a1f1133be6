namespace com.brirenix.idm.sts.library.SAM {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="sessiondata_exchangeBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class sessiondata_exchangeBinding : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetSessionDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetSessionDataOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public sessiondata_exchangeBinding() {
            this.Url = "https://sessions.example/sessiondata_exchange/";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetSessionDataCompletedEventHandler GetSessionDataCompleted;
        
        public event SetSessionDataCompletedEventHandler SetSessionDataCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetSessionData", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetSessionData(string ssid, string fields, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute("fields", IsNullable=true)] out field[] fields1) {
            object[] results = this.Invoke("GetSessionData", new object[] {
                        ssid,
                        fields});
            errormessage = ((string)(results[1]));
            fields1 = ((field[])(results[2]));
            return ((string)(results[0]));
        }
        
        public void GetSessionDataAsync(string ssid, string fields) {
            this.GetSessionDataAsync(ssid, fields, null);
        }
        
        public void GetSessionDataAsync(string ssid, string fields, object userState) {
            if ((this.GetSessionDataOperationCompleted == null)) {
                this.GetSessionDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSessionDataOperationCompleted);
            }
            this.InvokeAsync("GetSessionData", new object[] {
                        ssid,
                        fields}, this.GetSessionDataOperationCompleted, userState);
        }
        
        private void OnGetSessionDataOperationCompleted(object arg) {
            if ((this.GetSessionDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSessionDataCompleted(this, new GetSessionDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SetSessionData", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string SetSessionData(string ssid, [System.Xml.Serialization.XmlElementAttribute("fields", IsNullable=true)] field[] fields, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("SetSessionData", new object[] {
                        ssid,
                        fields});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void SetSessionDataAsync(string ssid, field[] fields) {
            this.SetSessionDataAsync(ssid, fields, null);
        }
        
        public void SetSessionDataAsync(string ssid, field[] fields, object userState) {
            if ((this.SetSessionDataOperationCompleted == null)) {
                this.SetSessionDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetSessionDataOperationCompleted);
            }
            this.InvokeAsync("SetSessionData", new object[] {
                        ssid,
                        fields}, this.SetSessionDataOperationCompleted, userState);
        }
        
        private void OnSetSessionDataOperationCompleted(object arg) {
            if ((this.SetSessionDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetSessionDataCompleted(this, new SetSessionDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
