namespace com.brirenix.idm.sts.library.SAM {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="sessionBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class sessionBinding : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        private System.Threading.SendOrPostCallback SessionStartOperationCompleted;
        
        private System.Threading.SendOrPostCallback SessionAliveOperationCompleted;
        
        private System.Threading.SendOrPostCallback SessionStopOperationCompleted;
        
        private System.Threading.SendOrPostCallback SessionInformationOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public sessionBinding() {
            this.Url = "https://sessions.example/session/";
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
        
        public event SessionStartCompletedEventHandler SessionStartCompleted;
        
        public event SessionAliveCompletedEventHandler SessionAliveCompleted;
        
        public event SessionStopCompletedEventHandler SessionStopCompleted;
        
        public event SessionInformationCompletedEventHandler SessionInformationCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SessionStart", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string SessionStart(string ssid, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] string slot, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string description, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] string logoutURL, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string logoutMethod, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string logoutData, [System.Xml.Serialization.XmlElementAttribute("logoutHeader", IsNullable=true)] string[] logoutHeader, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> SessionTimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool SessionTimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string anid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string guid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string usta, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string inid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ityp, [System.Xml.Serialization.XmlElementAttribute("instances", IsNullable=true)] out instance[] instances, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string alia, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domt, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string displayName) {
            object[] results = this.Invoke("SessionStart", new object[] {
                        ssid,
                        slot,
                        description,
                        logoutURL,
                        logoutMethod,
                        logoutData,
                        logoutHeader});
            errormessage = ((string)(results[1]));
            SessionTimeout = ((System.Nullable<System.DateTime>)(results[2]));
            SessionTimeoutSpecified = ((bool)(results[3]));
            anid = ((string)(results[4]));
            guid = ((string)(results[5]));
            domn = ((string)(results[6]));
            usta = ((string)(results[7]));
            inid = ((string)(results[8]));
            ityp = ((string)(results[9]));
            instances = ((instance[])(results[10]));
            alia = ((string)(results[11]));
            domt = ((string)(results[12]));
            displayName = ((string)(results[13]));
            return ((string)(results[0]));
        }
        
        public void SessionStartAsync(string ssid, string slot, string description, string logoutURL, string logoutMethod, string logoutData, string[] logoutHeader) {
            this.SessionStartAsync(ssid, slot, description, logoutURL, logoutMethod, logoutData, logoutHeader, null);
        }
        
        public void SessionStartAsync(string ssid, string slot, string description, string logoutURL, string logoutMethod, string logoutData, string[] logoutHeader, object userState) {
            if ((this.SessionStartOperationCompleted == null)) {
                this.SessionStartOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSessionStartOperationCompleted);
            }
            this.InvokeAsync("SessionStart", new object[] {
                        ssid,
                        slot,
                        description,
                        logoutURL,
                        logoutMethod,
                        logoutData,
                        logoutHeader}, this.SessionStartOperationCompleted, userState);
        }
        
        private void OnSessionStartOperationCompleted(object arg) {
            if ((this.SessionStartCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SessionStartCompleted(this, new SessionStartCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SessionAlive", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string SessionAlive(string ssid, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] string slot, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> SessionTimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool SessionTimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string anid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string guid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string usta, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string inid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ityp, [System.Xml.Serialization.XmlElementAttribute("instances", IsNullable=true)] out instance[] instances, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string alia, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domt, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string displayName) {
            object[] results = this.Invoke("SessionAlive", new object[] {
                        ssid,
                        slot});
            errormessage = ((string)(results[1]));
            SessionTimeout = ((System.Nullable<System.DateTime>)(results[2]));
            SessionTimeoutSpecified = ((bool)(results[3]));
            anid = ((string)(results[4]));
            guid = ((string)(results[5]));
            domn = ((string)(results[6]));
            usta = ((string)(results[7]));
            inid = ((string)(results[8]));
            ityp = ((string)(results[9]));
            instances = ((instance[])(results[10]));
            alia = ((string)(results[11]));
            domt = ((string)(results[12]));
            displayName = ((string)(results[13]));
            return ((string)(results[0]));
        }
        
        public void SessionAliveAsync(string ssid, string slot) {
            this.SessionAliveAsync(ssid, slot, null);
        }
        
        public void SessionAliveAsync(string ssid, string slot, object userState) {
            if ((this.SessionAliveOperationCompleted == null)) {
                this.SessionAliveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSessionAliveOperationCompleted);
            }
            this.InvokeAsync("SessionAlive", new object[] {
                        ssid,
                        slot}, this.SessionAliveOperationCompleted, userState);
        }
        
        private void OnSessionAliveOperationCompleted(object arg) {
            if ((this.SessionAliveCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SessionAliveCompleted(this, new SessionAliveCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SessionStop", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string SessionStop(string ssid, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] string slot, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("SessionStop", new object[] {
                        ssid,
                        slot});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void SessionStopAsync(string ssid, string slot) {
            this.SessionStopAsync(ssid, slot, null);
        }
        
        public void SessionStopAsync(string ssid, string slot, object userState) {
            if ((this.SessionStopOperationCompleted == null)) {
                this.SessionStopOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSessionStopOperationCompleted);
            }
            this.InvokeAsync("SessionStop", new object[] {
                        ssid,
                        slot}, this.SessionStopOperationCompleted, userState);
        }
        
        private void OnSessionStopOperationCompleted(object arg) {
            if ((this.SessionStopCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SessionStopCompleted(this, new SessionStopCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SessionInformation", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string SessionInformation(string ssid, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] string slot, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string AuthType, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ClientType, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string DeviceId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string anid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string guid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string usta, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string inid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ityp, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string alia, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domt, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string csaId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string csaProfile, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string csaCaseId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string displayName, [System.Xml.Serialization.XmlElementAttribute("instances", IsNullable=true)] out instance[] instances) {
            object[] results = this.Invoke("SessionInformation", new object[] {
                        ssid,
                        slot});
            errormessage = ((string)(results[1]));
            AuthType = ((string)(results[2]));
            ClientType = ((string)(results[3]));
            DeviceId = ((string)(results[4]));
            anid = ((string)(results[5]));
            guid = ((string)(results[6]));
            domn = ((string)(results[7]));
            usta = ((string)(results[8]));
            inid = ((string)(results[9]));
            ityp = ((string)(results[10]));
            alia = ((string)(results[11]));
            domt = ((string)(results[12]));
            csaId = ((string)(results[13]));
            csaProfile = ((string)(results[14]));
            csaCaseId = ((string)(results[15]));
            displayName = ((string)(results[16]));
            instances = ((instance[])(results[17]));
            return ((string)(results[0]));
        }
        
        public void SessionInformationAsync(string ssid, string slot) {
            this.SessionInformationAsync(ssid, slot, null);
        }
        
        public void SessionInformationAsync(string ssid, string slot, object userState) {
            if ((this.SessionInformationOperationCompleted == null)) {
                this.SessionInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSessionInformationOperationCompleted);
            }
            this.InvokeAsync("SessionInformation", new object[] {
                        ssid,
                        slot}, this.SessionInformationOperationCompleted, userState);
        }
        
        private void OnSessionInformationOperationCompleted(object arg) {
            if ((this.SessionInformationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SessionInformationCompleted(this, new SessionInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
