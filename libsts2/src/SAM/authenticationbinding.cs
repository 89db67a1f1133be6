#pragma warning disable 1591

namespace com.brirenix.idm.sts.library.SAM {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="authenticationBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class authenticationBinding : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback LoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetResultOperationCompleted;
        
        private System.Threading.SendOrPostCallback AuthorizeOperationCompleted;
        
        private System.Threading.SendOrPostCallback LogoutOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLastLoginOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public authenticationBinding() {
            this.Url = global::com.brirenix.idm.sts.library.Properties.Settings.Default.libsts2_SAM_sam;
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
        
        public event LoginCompletedEventHandler LoginCompleted;
        
        public event GetResultCompletedEventHandler GetResultCompleted;
        
        public event AuthorizeCompletedEventHandler AuthorizeCompleted;
        
        public event LogoutCompletedEventHandler LogoutCompleted;
        
        public event GetLastLoginCompletedEventHandler GetLastLoginCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/Login", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string Login(Dialog SAMDialog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("Login", new object[] {
                        SAMDialog});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        public void LoginAsync(Dialog SAMDialog) {
            this.LoginAsync(SAMDialog, null);
        }
        
        public void LoginAsync(Dialog SAMDialog, object userState) {
            if ((this.LoginOperationCompleted == null)) {
                this.LoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoginOperationCompleted);
            }
            this.InvokeAsync("Login", new object[] {
                        SAMDialog}, this.LoginOperationCompleted, userState);
        }
        
        private void OnLoginOperationCompleted(object arg) {
            if ((this.LoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoginCompleted(this, new LoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetResult", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetResult(string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ssid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> ssidtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool ssidtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string anid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string guid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domn, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string usta, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string inid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string ityp, [System.Xml.Serialization.XmlElementAttribute("features", IsNullable=true)] out featureItem[] features, [System.Xml.Serialization.XmlElementAttribute("instFeatures", IsNullable=true)] out instanceItem[] instFeatures, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string payTID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> payTIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool payTIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string partialClaiming, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> ReservationTimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool ReservationTimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string serviceObject, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] out string remaining, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] out string agelevel, [System.Xml.Serialization.XmlElementAttribute("serviceObjectsSet", IsNullable=true)] out string[] serviceObjectsSet, [System.Xml.Serialization.XmlElementAttribute("instances", IsNullable=true)] out instance[] instances, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraGUID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraANID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraCalledStationId, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string astraAcctSessionId, [System.Xml.Serialization.XmlElementAttribute("usernames", IsNullable=true)] out string[] usernames, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string auth, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string alia, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string domt, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string displayName, [System.Xml.Serialization.XmlElementAttribute("PINUserList", IsNullable=true)] out ListedPINUser[] PINUserList, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out PINListKeyType PINListKey, [System.Xml.Serialization.XmlElementAttribute("fields", IsNullable=true)] out field[] fields, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out PayInfoType payInfo, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string miun, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string kdnr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> last, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool lastSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string MSISDN, [System.Xml.Serialization.XmlElementAttribute("additionalPaymentParameters", IsNullable=true)] out field[] additionalPaymentParameters) {
            object[] results = this.Invoke("GetResult", new object[] {
                        TID});
            errormessage = ((string)(results[1]));
            ssid = ((string)(results[2]));
            ssidtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            ssidtimeoutSpecified = ((bool)(results[4]));
            anid = ((string)(results[5]));
            guid = ((string)(results[6]));
            domn = ((string)(results[7]));
            usta = ((string)(results[8]));
            inid = ((string)(results[9]));
            ityp = ((string)(results[10]));
            features = ((featureItem[])(results[11]));
            instFeatures = ((instanceItem[])(results[12]));
            payTID = ((string)(results[13]));
            payTIDtimeout = ((System.Nullable<System.DateTime>)(results[14]));
            payTIDtimeoutSpecified = ((bool)(results[15]));
            partialClaiming = ((string)(results[16]));
            ReservationTimeout = ((System.Nullable<System.DateTime>)(results[17]));
            ReservationTimeoutSpecified = ((bool)(results[18]));
            serviceObject = ((string)(results[19]));
            remaining = ((string)(results[20]));
            agelevel = ((string)(results[21]));
            serviceObjectsSet = ((string[])(results[22]));
            instances = ((instance[])(results[23]));
            astraGUID = ((string)(results[24]));
            astraANID = ((string)(results[25]));
            astraCalledStationId = ((string)(results[26]));
            astraAcctSessionId = ((string)(results[27]));
            usernames = ((string[])(results[28]));
            auth = ((string)(results[29]));
            alia = ((string)(results[30]));
            domt = ((string)(results[31]));
            displayName = ((string)(results[32]));
            PINUserList = ((ListedPINUser[])(results[33]));
            PINListKey = ((PINListKeyType)(results[34]));
            fields = ((field[])(results[35]));
            payInfo = ((PayInfoType)(results[36]));
            miun = ((string)(results[37]));
            kdnr = ((string)(results[38]));
            last = ((System.Nullable<System.DateTime>)(results[39]));
            lastSpecified = ((bool)(results[40]));
            MSISDN = ((string)(results[41]));
            additionalPaymentParameters = ((field[])(results[42]));
            return ((string)(results[0]));
        }
        
        public void GetResultAsync(string TID) {
            this.GetResultAsync(TID, null);
        }
        
        public void GetResultAsync(string TID, object userState) {
            if ((this.GetResultOperationCompleted == null)) {
                this.GetResultOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetResultOperationCompleted);
            }
            this.InvokeAsync("GetResult", new object[] {
                        TID}, this.GetResultOperationCompleted, userState);
        }
        
        private void OnGetResultOperationCompleted(object arg) {
            if ((this.GetResultCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetResultCompleted(this, new GetResultCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/Authorize", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string Authorize([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string ssid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] Dialog SAMDialog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string feature, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL, [System.Xml.Serialization.XmlElementAttribute("features", IsNullable=true)] out featureItem[] features, [System.Xml.Serialization.XmlElementAttribute("instFeatures", IsNullable=true)] out instanceItem[] instFeatures, [System.Xml.Serialization.XmlElementAttribute("auth", IsNullable=true)] out string[] auth) {
            object[] results = this.Invoke("Authorize", new object[] {
                        ssid,
                        SAMDialog,
                        feature});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            features = ((featureItem[])(results[6]));
            instFeatures = ((instanceItem[])(results[7]));
            auth = ((string[])(results[8]));
            return ((string)(results[0]));
        }
        
        public void AuthorizeAsync(string ssid, Dialog SAMDialog, string feature) {
            this.AuthorizeAsync(ssid, SAMDialog, feature, null);
        }
        
        public void AuthorizeAsync(string ssid, Dialog SAMDialog, string feature, object userState) {
            if ((this.AuthorizeOperationCompleted == null)) {
                this.AuthorizeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAuthorizeOperationCompleted);
            }
            this.InvokeAsync("Authorize", new object[] {
                        ssid,
                        SAMDialog,
                        feature}, this.AuthorizeOperationCompleted, userState);
        }
        
        private void OnAuthorizeOperationCompleted(object arg) {
            if ((this.AuthorizeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AuthorizeCompleted(this, new AuthorizeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/Logout", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string Logout([System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")] string cancelURL, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")] string doneURL, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string sknID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string lang, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<bool> skipConsentPage, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] bool skipConsentPageSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<bool> skipSuccessPage, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] bool skipSuccessPageSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<bool> skipErrorPage, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] bool skipErrorPageSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string logoutITYP, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<bool> allcoguid, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] bool allcoguidSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<bool> remloco, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] bool remlocoSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string ssid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string guid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("Logout", new object[] {
                        cancelURL,
                        doneURL,
                        sknID,
                        lang,
                        skipConsentPage,
                        skipConsentPageSpecified,
                        skipSuccessPage,
                        skipSuccessPageSpecified,
                        skipErrorPage,
                        skipErrorPageSpecified,
                        logoutITYP,
                        allcoguid,
                        allcoguidSpecified,
                        remloco,
                        remlocoSpecified,
                        ssid,
                        guid});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        public void LogoutAsync(string cancelURL, string doneURL, string sknID, string lang, System.Nullable<bool> skipConsentPage, bool skipConsentPageSpecified, System.Nullable<bool> skipSuccessPage, bool skipSuccessPageSpecified, System.Nullable<bool> skipErrorPage, bool skipErrorPageSpecified, string logoutITYP, System.Nullable<bool> allcoguid, bool allcoguidSpecified, System.Nullable<bool> remloco, bool remlocoSpecified, string ssid, string guid) {
            this.LogoutAsync(cancelURL, doneURL, sknID, lang, skipConsentPage, skipConsentPageSpecified, skipSuccessPage, skipSuccessPageSpecified, skipErrorPage, skipErrorPageSpecified, logoutITYP, allcoguid, allcoguidSpecified, remloco, remlocoSpecified, ssid, guid, null);
        }
        
        public void LogoutAsync(string cancelURL, string doneURL, string sknID, string lang, System.Nullable<bool> skipConsentPage, bool skipConsentPageSpecified, System.Nullable<bool> skipSuccessPage, bool skipSuccessPageSpecified, System.Nullable<bool> skipErrorPage, bool skipErrorPageSpecified, string logoutITYP, System.Nullable<bool> allcoguid, bool allcoguidSpecified, System.Nullable<bool> remloco, bool remlocoSpecified, string ssid, string guid, object userState) {
            if ((this.LogoutOperationCompleted == null)) {
                this.LogoutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLogoutOperationCompleted);
            }
            this.InvokeAsync("Logout", new object[] {
                        cancelURL,
                        doneURL,
                        sknID,
                        lang,
                        skipConsentPage,
                        skipConsentPageSpecified,
                        skipSuccessPage,
                        skipSuccessPageSpecified,
                        skipErrorPage,
                        skipErrorPageSpecified,
                        logoutITYP,
                        allcoguid,
                        allcoguidSpecified,
                        remloco,
                        remlocoSpecified,
                        ssid,
                        guid}, this.LogoutOperationCompleted, userState);
        }
        
        private void OnLogoutOperationCompleted(object arg) {
            if ((this.LogoutCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LogoutCompleted(this, new LogoutCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/GetLastLogin", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string GetLastLogin(string uid, string idx, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> last, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out bool lastSpecified) {
            object[] results = this.Invoke("GetLastLogin", new object[] {
                        uid,
                        idx});
            errormessage = ((string)(results[1]));
            last = ((System.Nullable<System.DateTime>)(results[2]));
            lastSpecified = ((bool)(results[3]));
            return ((string)(results[0]));
        }
        
        public void GetLastLoginAsync(string uid, string idx) {
            this.GetLastLoginAsync(uid, idx, null);
        }
        
        public void GetLastLoginAsync(string uid, string idx, object userState) {
            if ((this.GetLastLoginOperationCompleted == null)) {
                this.GetLastLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLastLoginOperationCompleted);
            }
            this.InvokeAsync("GetLastLogin", new object[] {
                        uid,
                        idx}, this.GetLastLoginOperationCompleted, userState);
        }
        
        private void OnGetLastLoginOperationCompleted(object arg) {
            if ((this.GetLastLoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLastLoginCompleted(this, new GetLastLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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

#pragma warning restore 1591
