namespace com.brirenix.idm.sts.library.SAM {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="csaBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class csaBinding : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback CreateCSASessionOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateCSAServiceSessionOperationCompleted;
        
        private System.Threading.SendOrPostCallback LogEventOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        public csaBinding() {
            this.Url = "https://sam-test.example/csa/";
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
        
        public event CreateCSASessionCompletedEventHandler CreateCSASessionCompleted;
        
        public event CreateCSAServiceSessionCompletedEventHandler CreateCSAServiceSessionCompleted;
        
        public event LogEventCompletedEventHandler LogEventCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/CreateCSASession", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string CreateCSASession(string guid, string profile, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")] string applicationurl, string csaid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string caseid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("CreateCSASession", new object[] {
                        guid,
                        profile,
                        applicationurl,
                        csaid,
                        caseid});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        public void CreateCSASessionAsync(string guid, string profile, string applicationurl, string csaid, string caseid) {
            this.CreateCSASessionAsync(guid, profile, applicationurl, csaid, caseid, null);
        }
        
        public void CreateCSASessionAsync(string guid, string profile, string applicationurl, string csaid, string caseid, object userState) {
            if ((this.CreateCSASessionOperationCompleted == null)) {
                this.CreateCSASessionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCSASessionOperationCompleted);
            }
            this.InvokeAsync("CreateCSASession", new object[] {
                        guid,
                        profile,
                        applicationurl,
                        csaid,
                        caseid}, this.CreateCSASessionOperationCompleted, userState);
        }
        
        private void OnCreateCSASessionOperationCompleted(object arg) {
            if ((this.CreateCSASessionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateCSASessionCompleted(this, new CreateCSASessionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/CreateCSAServiceSession", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string CreateCSAServiceSession(string guid, string profile, string csaid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string caseid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, out string ssid) {
            object[] results = this.Invoke("CreateCSAServiceSession", new object[] {
                        guid,
                        profile,
                        csaid,
                        caseid});
            errormessage = ((string)(results[1]));
            ssid = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        public void CreateCSAServiceSessionAsync(string guid, string profile, string csaid, string caseid) {
            this.CreateCSAServiceSessionAsync(guid, profile, csaid, caseid, null);
        }
        
        public void CreateCSAServiceSessionAsync(string guid, string profile, string csaid, string caseid, object userState) {
            if ((this.CreateCSAServiceSessionOperationCompleted == null)) {
                this.CreateCSAServiceSessionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCSAServiceSessionOperationCompleted);
            }
            this.InvokeAsync("CreateCSAServiceSession", new object[] {
                        guid,
                        profile,
                        csaid,
                        caseid}, this.CreateCSAServiceSessionOperationCompleted, userState);
        }
        
        private void OnCreateCSAServiceSessionOperationCompleted(object arg) {
            if ((this.CreateCSAServiceSessionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateCSAServiceSessionCompleted(this, new CreateCSAServiceSessionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/LogEvent", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string LogEvent(string ssid, System.DateTime ServiceTimeStamp, string ServiceEventCode, string ServiceObject, string ServiceName, string ServiceEventType, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string ServiceDescription, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string slot, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("LogEvent", new object[] {
                        ssid,
                        ServiceTimeStamp,
                        ServiceEventCode,
                        ServiceObject,
                        ServiceName,
                        ServiceEventType,
                        ServiceDescription,
                        slot});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void LogEventAsync(string ssid, System.DateTime ServiceTimeStamp, string ServiceEventCode, string ServiceObject, string ServiceName, string ServiceEventType, string ServiceDescription, string slot) {
            this.LogEventAsync(ssid, ServiceTimeStamp, ServiceEventCode, ServiceObject, ServiceName, ServiceEventType, ServiceDescription, slot, null);
        }
        
        public void LogEventAsync(string ssid, System.DateTime ServiceTimeStamp, string ServiceEventCode, string ServiceObject, string ServiceName, string ServiceEventType, string ServiceDescription, string slot, object userState) {
            if ((this.LogEventOperationCompleted == null)) {
                this.LogEventOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLogEventOperationCompleted);
            }
            this.InvokeAsync("LogEvent", new object[] {
                        ssid,
                        ServiceTimeStamp,
                        ServiceEventCode,
                        ServiceObject,
                        ServiceName,
                        ServiceEventType,
                        ServiceDescription,
                        slot}, this.LogEventOperationCompleted, userState);
        }

        private void OnLogEventOperationCompleted(object arg) {
            if ((this.LogEventCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LogEventCompleted(this, new LogEventCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
