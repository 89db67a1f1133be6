namespace com.brirenix.idm.sts.library.SAM {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="bsp_backendBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class bsp_backendBinding : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SetServiceObjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetUserLockOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteUserLockOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateServiceObjectPWDOperationCompleted;
        
        private System.Threading.SendOrPostCallback ChangeServiceObjectPWDOperationCompleted;
        
        private System.Threading.SendOrPostCallback ChangeAliasOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateCustomerOperationCompleted;
        
        private System.Threading.SendOrPostCallback ChangeCustomerOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomerDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateCustomerOnDemandOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteCustomerOnDemandOperationCompleted;
        
        private System.Threading.SendOrPostCallback QuotaInUseOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTOIDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBackendDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRequestDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetResponseOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetResponseOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAuthReqDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetAuthResponseOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public bsp_backendBinding() {
            this.Url = "https://samt2.example/bsp_backend/";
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

        public event SetServiceObjectCompletedEventHandler SetServiceObjectCompleted;
        
        public event SetUserLockCompletedEventHandler SetUserLockCompleted;
        
        public event DeleteUserLockCompletedEventHandler DeleteUserLockCompleted;
        
        public event CreateServiceObjectPWDCompletedEventHandler CreateServiceObjectPWDCompleted;
        
        public event ChangeServiceObjectPWDCompletedEventHandler ChangeServiceObjectPWDCompleted;
        
        public event ChangeAliasCompletedEventHandler ChangeAliasCompleted;
        
        public event CreateCustomerCompletedEventHandler CreateCustomerCompleted;
        
        public event ChangeCustomerCompletedEventHandler ChangeCustomerCompleted;
        
        public event GetCustomerDataCompletedEventHandler GetCustomerDataCompleted;
        
        public event CreateCustomerOnDemandCompletedEventHandler CreateCustomerOnDemandCompleted;
        
        public event DeleteCustomerOnDemandCompletedEventHandler DeleteCustomerOnDemandCompleted;
        
        public event QuotaInUseCompletedEventHandler QuotaInUseCompleted;
        
        public event GetTOIDataCompletedEventHandler GetTOIDataCompleted;
        
        public event GetBackendDataCompletedEventHandler GetBackendDataCompleted;
        
        public event GetRequestDataCompletedEventHandler GetRequestDataCompleted;
        
        public event GetResponseCompletedEventHandler GetResponseCompleted;
        
        public event SetResponseCompletedEventHandler SetResponseCompleted;
        
        public event GetAuthReqDataCompletedEventHandler GetAuthReqDataCompleted;
        
        public event SetAuthResponseCompletedEventHandler SetAuthResponseCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SetServiceObject", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string SetServiceObject(string ssid, Dialog SAMDialog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string serviceObject, [System.Xml.Serialization.XmlElementAttribute("serviceObjectGroups", IsNullable=true)] serviceObjectsGroup[] serviceObjectGroups, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("SetServiceObject", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject,
                        serviceObjectGroups});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void SetServiceObjectAsync(string ssid, Dialog SAMDialog, string serviceObject, serviceObjectsGroup[] serviceObjectGroups) {
            this.SetServiceObjectAsync(ssid, SAMDialog, serviceObject, serviceObjectGroups, null);
        }
        
        /// <remarks/>
        public void SetServiceObjectAsync(string ssid, Dialog SAMDialog, string serviceObject, serviceObjectsGroup[] serviceObjectGroups, object userState) {
            if ((this.SetServiceObjectOperationCompleted == null)) {
                this.SetServiceObjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetServiceObjectOperationCompleted);
            }
            this.InvokeAsync("SetServiceObject", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject,
                        serviceObjectGroups}, this.SetServiceObjectOperationCompleted, userState);
        }
        
        private void OnSetServiceObjectOperationCompleted(object arg) {
            if ((this.SetServiceObjectCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetServiceObjectCompleted(this, new SetServiceObjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SetUserLock", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string SetUserLock(string ssid, Dialog SAMDialog, string serviceObject, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("SetUserLock", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void SetUserLockAsync(string ssid, Dialog SAMDialog, string serviceObject) {
            this.SetUserLockAsync(ssid, SAMDialog, serviceObject, null);
        }
        
        /// <remarks/>
        public void SetUserLockAsync(string ssid, Dialog SAMDialog, string serviceObject, object userState) {
            if ((this.SetUserLockOperationCompleted == null)) {
                this.SetUserLockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetUserLockOperationCompleted);
            }
            this.InvokeAsync("SetUserLock", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject}, this.SetUserLockOperationCompleted, userState);
        }
        
        private void OnSetUserLockOperationCompleted(object arg) {
            if ((this.SetUserLockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetUserLockCompleted(this, new SetUserLockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/DeleteUserLock", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string DeleteUserLock(string ssid, Dialog SAMDialog, string serviceObject, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("DeleteUserLock", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteUserLockAsync(string ssid, Dialog SAMDialog, string serviceObject) {
            this.DeleteUserLockAsync(ssid, SAMDialog, serviceObject, null);
        }
        
        /// <remarks/>
        public void DeleteUserLockAsync(string ssid, Dialog SAMDialog, string serviceObject, object userState) {
            if ((this.DeleteUserLockOperationCompleted == null)) {
                this.DeleteUserLockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteUserLockOperationCompleted);
            }
            this.InvokeAsync("DeleteUserLock", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject}, this.DeleteUserLockOperationCompleted, userState);
        }
        
        private void OnDeleteUserLockOperationCompleted(object arg) {
            if ((this.DeleteUserLockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteUserLockCompleted(this, new DeleteUserLockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/CreateServiceObjectPWD", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string CreateServiceObjectPWD(string ssid, Dialog SAMDialog, string serviceObject, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("CreateServiceObjectPWD", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateServiceObjectPWDAsync(string ssid, Dialog SAMDialog, string serviceObject) {
            this.CreateServiceObjectPWDAsync(ssid, SAMDialog, serviceObject, null);
        }
        
        /// <remarks/>
        public void CreateServiceObjectPWDAsync(string ssid, Dialog SAMDialog, string serviceObject, object userState) {
            if ((this.CreateServiceObjectPWDOperationCompleted == null)) {
                this.CreateServiceObjectPWDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateServiceObjectPWDOperationCompleted);
            }
            this.InvokeAsync("CreateServiceObjectPWD", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject}, this.CreateServiceObjectPWDOperationCompleted, userState);
        }
        
        private void OnCreateServiceObjectPWDOperationCompleted(object arg) {
            if ((this.CreateServiceObjectPWDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateServiceObjectPWDCompleted(this, new CreateServiceObjectPWDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/ChangeServiceObjectPWD", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string ChangeServiceObjectPWD(string ssid, Dialog SAMDialog, string serviceObject, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("ChangeServiceObjectPWD", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void ChangeServiceObjectPWDAsync(string ssid, Dialog SAMDialog, string serviceObject) {
            this.ChangeServiceObjectPWDAsync(ssid, SAMDialog, serviceObject, null);
        }
        
        /// <remarks/>
        public void ChangeServiceObjectPWDAsync(string ssid, Dialog SAMDialog, string serviceObject, object userState) {
            if ((this.ChangeServiceObjectPWDOperationCompleted == null)) {
                this.ChangeServiceObjectPWDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeServiceObjectPWDOperationCompleted);
            }
            this.InvokeAsync("ChangeServiceObjectPWD", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject}, this.ChangeServiceObjectPWDOperationCompleted, userState);
        }
        
        private void OnChangeServiceObjectPWDOperationCompleted(object arg) {
            if ((this.ChangeServiceObjectPWDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangeServiceObjectPWDCompleted(this, new ChangeServiceObjectPWDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/ChangeAlias", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string ChangeAlias(string ssid, Dialog SAMDialog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("ChangeAlias", new object[] {
                        ssid,
                        SAMDialog});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void ChangeAliasAsync(string ssid, Dialog SAMDialog) {
            this.ChangeAliasAsync(ssid, SAMDialog, null);
        }
        
        /// <remarks/>
        public void ChangeAliasAsync(string ssid, Dialog SAMDialog, object userState) {
            if ((this.ChangeAliasOperationCompleted == null)) {
                this.ChangeAliasOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeAliasOperationCompleted);
            }
            this.InvokeAsync("ChangeAlias", new object[] {
                        ssid,
                        SAMDialog}, this.ChangeAliasOperationCompleted, userState);
        }
        
        private void OnChangeAliasOperationCompleted(object arg) {
            if ((this.ChangeAliasCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangeAliasCompleted(this, new ChangeAliasCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/CreateCustomer", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string CreateCustomer(Dialog SAMDialog, string domn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("CreateCustomer", new object[] {
                        SAMDialog,
                        domn});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateCustomerAsync(Dialog SAMDialog, string domn) {
            this.CreateCustomerAsync(SAMDialog, domn, null);
        }
        
        /// <remarks/>
        public void CreateCustomerAsync(Dialog SAMDialog, string domn, object userState) {
            if ((this.CreateCustomerOperationCompleted == null)) {
                this.CreateCustomerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCustomerOperationCompleted);
            }
            this.InvokeAsync("CreateCustomer", new object[] {
                        SAMDialog,
                        domn}, this.CreateCustomerOperationCompleted, userState);
        }
        
        private void OnCreateCustomerOperationCompleted(object arg) {
            if ((this.CreateCustomerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateCustomerCompleted(this, new CreateCustomerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/ChangeCustomer", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string ChangeCustomer(string ssid, Dialog SAMDialog, string serviceObject, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("ChangeCustomer", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void ChangeCustomerAsync(string ssid, Dialog SAMDialog, string serviceObject) {
            this.ChangeCustomerAsync(ssid, SAMDialog, serviceObject, null);
        }
        
        /// <remarks/>
        public void ChangeCustomerAsync(string ssid, Dialog SAMDialog, string serviceObject, object userState) {
            if ((this.ChangeCustomerOperationCompleted == null)) {
                this.ChangeCustomerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeCustomerOperationCompleted);
            }
            this.InvokeAsync("ChangeCustomer", new object[] {
                        ssid,
                        SAMDialog,
                        serviceObject}, this.ChangeCustomerOperationCompleted, userState);
        }
        
        private void OnChangeCustomerOperationCompleted(object arg) {
            if ((this.ChangeCustomerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangeCustomerCompleted(this, new ChangeCustomerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetCustomerData", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetCustomerData(Dialog SAMDialog, string serviceObject, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string publicKey, string datasetType, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("GetCustomerData", new object[] {
                        SAMDialog,
                        serviceObject,
                        publicKey,
                        datasetType});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetCustomerDataAsync(Dialog SAMDialog, string serviceObject, string publicKey, string datasetType) {
            this.GetCustomerDataAsync(SAMDialog, serviceObject, publicKey, datasetType, null);
        }
        
        /// <remarks/>
        public void GetCustomerDataAsync(Dialog SAMDialog, string serviceObject, string publicKey, string datasetType, object userState) {
            if ((this.GetCustomerDataOperationCompleted == null)) {
                this.GetCustomerDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomerDataOperationCompleted);
            }
            this.InvokeAsync("GetCustomerData", new object[] {
                        SAMDialog,
                        serviceObject,
                        publicKey,
                        datasetType}, this.GetCustomerDataOperationCompleted, userState);
        }
        
        private void OnGetCustomerDataOperationCompleted(object arg) {
            if ((this.GetCustomerDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomerDataCompleted(this, new GetCustomerDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/CreateCustomerOnDemand", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string CreateCustomerOnDemand([System.Xml.Serialization.XmlElementAttribute("fieldsIn", IsNullable=true)] field[] fieldsIn, [System.Xml.Serialization.XmlElementAttribute("dealsIn", IsNullable=true)] string[] dealsIn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string guid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string anid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domn) {
            object[] results = this.Invoke("CreateCustomerOnDemand", new object[] {
                        fieldsIn,
                        dealsIn});
            errormessage = ((string)(results[1]));
            guid = ((string)(results[2]));
            anid = ((string)(results[3]));
            domn = ((string)(results[4]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateCustomerOnDemandAsync(field[] fieldsIn, string[] dealsIn) {
            this.CreateCustomerOnDemandAsync(fieldsIn, dealsIn, null);
        }
        
        /// <remarks/>
        public void CreateCustomerOnDemandAsync(field[] fieldsIn, string[] dealsIn, object userState) {
            if ((this.CreateCustomerOnDemandOperationCompleted == null)) {
                this.CreateCustomerOnDemandOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCustomerOnDemandOperationCompleted);
            }
            this.InvokeAsync("CreateCustomerOnDemand", new object[] {
                        fieldsIn,
                        dealsIn}, this.CreateCustomerOnDemandOperationCompleted, userState);
        }
        
        private void OnCreateCustomerOnDemandOperationCompleted(object arg) {
            if ((this.CreateCustomerOnDemandCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateCustomerOnDemandCompleted(this, new CreateCustomerOnDemandCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/DeleteCustomerOnDemand", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string DeleteCustomerOnDemand(string uid, string index, string domn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("DeleteCustomerOnDemand", new object[] {
                        uid,
                        index,
                        domn});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteCustomerOnDemandAsync(string uid, string index, string domn) {
            this.DeleteCustomerOnDemandAsync(uid, index, domn, null);
        }
        
        /// <remarks/>
        public void DeleteCustomerOnDemandAsync(string uid, string index, string domn, object userState) {
            if ((this.DeleteCustomerOnDemandOperationCompleted == null)) {
                this.DeleteCustomerOnDemandOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteCustomerOnDemandOperationCompleted);
            }
            this.InvokeAsync("DeleteCustomerOnDemand", new object[] {
                        uid,
                        index,
                        domn}, this.DeleteCustomerOnDemandOperationCompleted, userState);
        }
        
        private void OnDeleteCustomerOnDemandOperationCompleted(object arg) {
            if ((this.DeleteCustomerOnDemandCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteCustomerOnDemandCompleted(this, new DeleteCustomerOnDemandCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/QuotaInUse", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string QuotaInUse(string guid, string inid, string serviceObject, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, out string quota) {
            object[] results = this.Invoke("QuotaInUse", new object[] {
                        guid,
                        inid,
                        serviceObject});
            errormessage = ((string)(results[1]));
            quota = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void QuotaInUseAsync(string guid, string inid, string serviceObject) {
            this.QuotaInUseAsync(guid, inid, serviceObject, null);
        }
        
        /// <remarks/>
        public void QuotaInUseAsync(string guid, string inid, string serviceObject, object userState) {
            if ((this.QuotaInUseOperationCompleted == null)) {
                this.QuotaInUseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnQuotaInUseOperationCompleted);
            }
            this.InvokeAsync("QuotaInUse", new object[] {
                        guid,
                        inid,
                        serviceObject}, this.QuotaInUseOperationCompleted, userState);
        }
        
        private void OnQuotaInUseOperationCompleted(object arg) {
            if ((this.QuotaInUseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.QuotaInUseCompleted(this, new QuotaInUseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetTOIData", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetTOIData(string uid, string idx, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute("fields", IsNullable=true)] out field[] fields) {
            object[] results = this.Invoke("GetTOIData", new object[] {
                        uid,
                        idx});
            errormessage = ((string)(results[1]));
            fields = ((field[])(results[2]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetTOIDataAsync(string uid, string idx) {
            this.GetTOIDataAsync(uid, idx, null);
        }
        
        /// <remarks/>
        public void GetTOIDataAsync(string uid, string idx, object userState) {
            if ((this.GetTOIDataOperationCompleted == null)) {
                this.GetTOIDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTOIDataOperationCompleted);
            }
            this.InvokeAsync("GetTOIData", new object[] {
                        uid,
                        idx}, this.GetTOIDataOperationCompleted, userState);
        }
        
        private void OnGetTOIDataOperationCompleted(object arg) {
            if ((this.GetTOIDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTOIDataCompleted(this, new GetTOIDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetBackendData", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetBackendData(string appid, string appsec, string ssid, [System.Xml.Serialization.XmlElementAttribute("itypes", IsNullable=true)] string[] itypes, [System.Xml.Serialization.XmlElementAttribute("requestedInfos", IsNullable=true)] requestInfoStruct[] requestedInfos, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute("requestedInfos", IsNullable=true)] out responseInfoStruct[] requestedInfos1) {
            object[] results = this.Invoke("GetBackendData", new object[] {
                        appid,
                        appsec,
                        ssid,
                        itypes,
                        requestedInfos});
            errormessage = ((string)(results[1]));
            requestedInfos1 = ((responseInfoStruct[])(results[2]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetBackendDataAsync(string appid, string appsec, string ssid, string[] itypes, requestInfoStruct[] requestedInfos) {
            this.GetBackendDataAsync(appid, appsec, ssid, itypes, requestedInfos, null);
        }
        
        /// <remarks/>
        public void GetBackendDataAsync(string appid, string appsec, string ssid, string[] itypes, requestInfoStruct[] requestedInfos, object userState) {
            if ((this.GetBackendDataOperationCompleted == null)) {
                this.GetBackendDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBackendDataOperationCompleted);
            }
            this.InvokeAsync("GetBackendData", new object[] {
                        appid,
                        appsec,
                        ssid,
                        itypes,
                        requestedInfos}, this.GetBackendDataOperationCompleted, userState);
        }
        
        private void OnGetBackendDataOperationCompleted(object arg) {
            if ((this.GetBackendDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBackendDataCompleted(this, new GetBackendDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetRequestData", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetRequestData(string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string method, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ssid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> ssidtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool ssidtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string guid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string anid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string usta, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string inid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ityp, [System.Xml.Serialization.XmlElementAttribute("instances", IsNullable=true)] out instance[] instances, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraGUID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraANID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraCalledStationId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraAcctSessionId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ClientType, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string DeviceId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string serviceObject, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string wdycf, [System.Xml.Serialization.XmlElementAttribute("serviceObjectGroups", IsNullable=true)] out serviceObjectsGroup[] serviceObjectGroups, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out BasarMetadataType PRICETAG, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out ShopBasket shopBasket, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string username, [System.Xml.Serialization.XmlElementAttribute("usernames", IsNullable=true)] out string[] usernames, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string publicKey, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string datasetType, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string callerappid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out clearingDataType clearingData) {
            object[] results = this.Invoke("GetRequestData", new object[] {
                        TID});
            errormessage = ((string)(results[1]));
            method = ((string)(results[2]));
            ssid = ((string)(results[3]));
            ssidtimeout = ((System.Nullable<System.DateTime>)(results[4]));
            ssidtimeoutSpecified = ((bool)(results[5]));
            guid = ((string)(results[6]));
            anid = ((string)(results[7]));
            domn = ((string)(results[8]));
            usta = ((string)(results[9]));
            inid = ((string)(results[10]));
            ityp = ((string)(results[11]));
            instances = ((instance[])(results[12]));
            astraGUID = ((string)(results[13]));
            astraANID = ((string)(results[14]));
            astraCalledStationId = ((string)(results[15]));
            astraAcctSessionId = ((string)(results[16]));
            ClientType = ((string)(results[17]));
            DeviceId = ((string)(results[18]));
            serviceObject = ((string)(results[19]));
            wdycf = ((string)(results[20]));
            serviceObjectGroups = ((serviceObjectsGroup[])(results[21]));
            PRICETAG = ((BasarMetadataType)(results[22]));
            shopBasket = ((ShopBasket)(results[23]));
            username = ((string)(results[24]));
            usernames = ((string[])(results[25]));
            publicKey = ((string)(results[26]));
            datasetType = ((string)(results[27]));
            callerappid = ((string)(results[28]));
            clearingData = ((clearingDataType)(results[29]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetRequestDataAsync(string TID) {
            this.GetRequestDataAsync(TID, null);
        }
        
        /// <remarks/>
        public void GetRequestDataAsync(string TID, object userState) {
            if ((this.GetRequestDataOperationCompleted == null)) {
                this.GetRequestDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRequestDataOperationCompleted);
            }
            this.InvokeAsync("GetRequestData", new object[] {
                        TID}, this.GetRequestDataOperationCompleted, userState);
        }
        
        private void OnGetRequestDataOperationCompleted(object arg) {
            if ((this.GetRequestDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRequestDataCompleted(this, new GetRequestDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetResponse", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetResponse(string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, out string bspReturncode, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string bspErrormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string bspServiceObject, [System.Xml.Serialization.XmlElementAttribute("bspServiceObjectsSet", IsNullable=true)] out string[] bspServiceObjectsSet, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out BSPClearingResponse bspClearingResponse) {
            object[] results = this.Invoke("GetResponse", new object[] {
                        TID});
            errormessage = ((string)(results[1]));
            bspReturncode = ((string)(results[2]));
            bspErrormessage = ((string)(results[3]));
            bspServiceObject = ((string)(results[4]));
            bspServiceObjectsSet = ((string[])(results[5]));
            bspClearingResponse = ((BSPClearingResponse)(results[6]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetResponseAsync(string TID) {
            this.GetResponseAsync(TID, null);
        }
        
        /// <remarks/>
        public void GetResponseAsync(string TID, object userState) {
            if ((this.GetResponseOperationCompleted == null)) {
                this.GetResponseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetResponseOperationCompleted);
            }
            this.InvokeAsync("GetResponse", new object[] {
                        TID}, this.GetResponseOperationCompleted, userState);
        }
        
        private void OnGetResponseOperationCompleted(object arg) {
            if ((this.GetResponseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetResponseCompleted(this, new GetResponseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SetResponse", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string SetResponse(string TID, string bspReturncode, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string bspErrormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string bspServiceObject, [System.Xml.Serialization.XmlElementAttribute("bspServiceObjectsSet", IsNullable=true)] string[] bspServiceObjectsSet, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] BSPClearingResponse bspClearingResponse, [System.Xml.Serialization.XmlElementAttribute("bspFields", IsNullable=true)] field[] bspFields, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("SetResponse", new object[] {
                        TID,
                        bspReturncode,
                        bspErrormessage,
                        bspServiceObject,
                        bspServiceObjectsSet,
                        bspClearingResponse,
                        bspFields});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void SetResponseAsync(string TID, string bspReturncode, string bspErrormessage, string bspServiceObject, string[] bspServiceObjectsSet, BSPClearingResponse bspClearingResponse, field[] bspFields) {
            this.SetResponseAsync(TID, bspReturncode, bspErrormessage, bspServiceObject, bspServiceObjectsSet, bspClearingResponse, bspFields, null);
        }
        
        /// <remarks/>
        public void SetResponseAsync(string TID, string bspReturncode, string bspErrormessage, string bspServiceObject, string[] bspServiceObjectsSet, BSPClearingResponse bspClearingResponse, field[] bspFields, object userState) {
            if ((this.SetResponseOperationCompleted == null)) {
                this.SetResponseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetResponseOperationCompleted);
            }
            this.InvokeAsync("SetResponse", new object[] {
                        TID,
                        bspReturncode,
                        bspErrormessage,
                        bspServiceObject,
                        bspServiceObjectsSet,
                        bspClearingResponse,
                        bspFields}, this.SetResponseOperationCompleted, userState);
        }
        
        private void OnSetResponseOperationCompleted(object arg) {
            if ((this.SetResponseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetResponseCompleted(this, new SetResponseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetAuthReqData", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetAuthReqData(string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string callerappid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string method, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ssid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> ssidtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool ssidtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string guid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string anid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string usta, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string inid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ityp, [System.Xml.Serialization.XmlElementAttribute("instances", IsNullable=true)] out instance[] instances, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraGUID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraANID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraCalledStationId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraAcctSessionId, [System.Xml.Serialization.XmlElementAttribute("features", IsNullable=true)] out featureItem[] features) {
            object[] results = this.Invoke("GetAuthReqData", new object[] {
                        TID});
            errormessage = ((string)(results[1]));
            callerappid = ((string)(results[2]));
            method = ((string)(results[3]));
            ssid = ((string)(results[4]));
            ssidtimeout = ((System.Nullable<System.DateTime>)(results[5]));
            ssidtimeoutSpecified = ((bool)(results[6]));
            guid = ((string)(results[7]));
            anid = ((string)(results[8]));
            domn = ((string)(results[9]));
            usta = ((string)(results[10]));
            inid = ((string)(results[11]));
            ityp = ((string)(results[12]));
            instances = ((instance[])(results[13]));
            astraGUID = ((string)(results[14]));
            astraANID = ((string)(results[15]));
            astraCalledStationId = ((string)(results[16]));
            astraAcctSessionId = ((string)(results[17]));
            features = ((featureItem[])(results[18]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetAuthReqDataAsync(string TID) {
            this.GetAuthReqDataAsync(TID, null);
        }
        
        /// <remarks/>
        public void GetAuthReqDataAsync(string TID, object userState) {
            if ((this.GetAuthReqDataOperationCompleted == null)) {
                this.GetAuthReqDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAuthReqDataOperationCompleted);
            }
            this.InvokeAsync("GetAuthReqData", new object[] {
                        TID}, this.GetAuthReqDataOperationCompleted, userState);
        }
        
        private void OnGetAuthReqDataOperationCompleted(object arg) {
            if ((this.GetAuthReqDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAuthReqDataCompleted(this, new GetAuthReqDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/SetAuthResponse", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RedirectURL", DataType="anyURI", IsNullable=true)]
        public string SetAuthResponse(string TID, ref string returncode, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] ref string errormessage, bool callerredirect) {
            object[] results = this.Invoke("SetAuthResponse", new object[] {
                        TID,
                        returncode,
                        errormessage,
                        callerredirect});
            returncode = ((string)(results[1]));
            errormessage = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void SetAuthResponseAsync(string TID, string returncode, string errormessage, bool callerredirect) {
            this.SetAuthResponseAsync(TID, returncode, errormessage, callerredirect, null);
        }
        
        /// <remarks/>
        public void SetAuthResponseAsync(string TID, string returncode, string errormessage, bool callerredirect, object userState) {
            if ((this.SetAuthResponseOperationCompleted == null)) {
                this.SetAuthResponseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetAuthResponseOperationCompleted);
            }
            this.InvokeAsync("SetAuthResponse", new object[] {
                        TID,
                        returncode,
                        errormessage,
                        callerredirect}, this.SetAuthResponseOperationCompleted, userState);
        }
        
        private void OnSetAuthResponseOperationCompleted(object arg) {
            if ((this.SetAuthResponseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetAuthResponseCompleted(this, new SetAuthResponseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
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
#pragma warning restore 1591
