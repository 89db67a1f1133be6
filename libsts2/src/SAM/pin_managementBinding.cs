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
    [System.Web.Services.WebServiceBindingAttribute(Name="pin_managementBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class pin_managementBinding : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback AddPINUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback ListPINUsersOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManagePINUsersOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        public pin_managementBinding() {
            this.Url = "https://sam-test.example/pin_management/";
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
        
        public event AddPINUserCompletedEventHandler AddPINUserCompleted;
        
        public event ListPINUsersCompletedEventHandler ListPINUsersCompleted;
        
        public event ManagePINUsersCompletedEventHandler ManagePINUsersCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/AddPINUser", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string AddPINUser([System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] string wdycf, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string pwdId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string username, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] PINUser PINUser, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] PINListKeyType PINListKey, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("AddPINUser", new object[] {
                        wdycf,
                        pwdId,
                        username,
                        PINUser,
                        PINListKey});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        public void AddPINUserAsync(string wdycf, string pwdId, string username, PINUser PINUser, PINListKeyType PINListKey) {
            this.AddPINUserAsync(wdycf, pwdId, username, PINUser, PINListKey, null);
        }
        
        public void AddPINUserAsync(string wdycf, string pwdId, string username, PINUser PINUser, PINListKeyType PINListKey, object userState) {
            if ((this.AddPINUserOperationCompleted == null)) {
                this.AddPINUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddPINUserOperationCompleted);
            }
            this.InvokeAsync("AddPINUser", new object[] {
                        wdycf,
                        pwdId,
                        username,
                        PINUser,
                        PINListKey}, this.AddPINUserOperationCompleted, userState);
        }
        
        private void OnAddPINUserOperationCompleted(object arg) {
            if ((this.AddPINUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddPINUserCompleted(this, new AddPINUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/ListPINUsers", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string ListPINUsers(string ssid, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] string wdycf, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string pwdId, PINListKeyType PINListKey, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL, [System.Xml.Serialization.XmlElementAttribute("PINUserList", IsNullable=true)] out ListedPINUser[] PINUserList) {
            object[] results = this.Invoke("ListPINUsers", new object[] {
                        ssid,
                        wdycf,
                        pwdId,
                        PINListKey});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            PINUserList = ((ListedPINUser[])(results[6]));
            return ((string)(results[0]));
        }
        
        public void ListPINUsersAsync(string ssid, string wdycf, string pwdId, PINListKeyType PINListKey) {
            this.ListPINUsersAsync(ssid, wdycf, pwdId, PINListKey, null);
        }
        
        public void ListPINUsersAsync(string ssid, string wdycf, string pwdId, PINListKeyType PINListKey, object userState) {
            if ((this.ListPINUsersOperationCompleted == null)) {
                this.ListPINUsersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListPINUsersOperationCompleted);
            }
            this.InvokeAsync("ListPINUsers", new object[] {
                        ssid,
                        wdycf,
                        pwdId,
                        PINListKey}, this.ListPINUsersOperationCompleted, userState);
        }
        
        private void OnListPINUsersOperationCompleted(object arg) {
            if ((this.ListPINUsersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListPINUsersCompleted(this, new ListPINUsersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/ManagePINUsers", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string ManagePINUsers([System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")] string wdycf, string command, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string pwdId, [System.Xml.Serialization.XmlElementAttribute("usernames")] ref string[] usernames, [System.Xml.Serialization.XmlElementAttribute("PINUsers")] PINUser[] PINUsers, PINListKeyType PINListKey, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL, [System.Xml.Serialization.XmlElementAttribute("PINUserList", IsNullable=true)] out ListedPINUser[] PINUserList) {
            object[] results = this.Invoke("ManagePINUsers", new object[] {
                        wdycf,
                        command,
                        pwdId,
                        usernames,
                        PINUsers,
                        PINListKey});
            usernames = ((string[])(results[1]));
            errormessage = ((string)(results[2]));
            TID = ((string)(results[3]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[4]));
            TIDtimeoutSpecified = ((bool)(results[5]));
            RedirectURL = ((string)(results[6]));
            PINUserList = ((ListedPINUser[])(results[7]));
            return ((string)(results[0]));
        }
        
        public void ManagePINUsersAsync(string wdycf, string command, string pwdId, string[] usernames, PINUser[] PINUsers, PINListKeyType PINListKey) {
            this.ManagePINUsersAsync(wdycf, command, pwdId, usernames, PINUsers, PINListKey, null);
        }
        
        public void ManagePINUsersAsync(string wdycf, string command, string pwdId, string[] usernames, PINUser[] PINUsers, PINListKeyType PINListKey, object userState) {
            if ((this.ManagePINUsersOperationCompleted == null)) {
                this.ManagePINUsersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnManagePINUsersOperationCompleted);
            }
            this.InvokeAsync("ManagePINUsers", new object[] {
                        wdycf,
                        command,
                        pwdId,
                        usernames,
                        PINUsers,
                        PINListKey}, this.ManagePINUsersOperationCompleted, userState);
        }
        
        private void OnManagePINUsersOperationCompleted(object arg) {
            if ((this.ManagePINUsersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ManagePINUsersCompleted(this, new ManagePINUsersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
