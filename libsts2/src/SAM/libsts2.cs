namespace com.brirenix.idm.sts.library.SAM {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="billingBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class billingBinding : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback ClearingOperationCompleted;
        
        private System.Threading.SendOrPostCallback ClearingClaimOperationCompleted;
        
        private System.Threading.SendOrPostCallback ClearingCancelOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        private ClearingCompletedEventHandler ClearingCompletedEvent;

        private ClearingClaimCompletedEventHandler ClearingClaimCompletedEvent;

        private ClearingCancelCompletedEventHandler ClearingCancelCompletedEvent;

        /// <remarks/>
        public billingBinding() {
            this.Url = "https://sts-gateway.example/billing/";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event ClearingCompletedEventHandler ClearingCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.ClearingCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.ClearingCompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        public event ClearingClaimCompletedEventHandler ClearingClaimCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.ClearingClaimCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.ClearingClaimCompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        public event ClearingCancelCompletedEventHandler ClearingCancelCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.ClearingCancelCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.ClearingCancelCompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/Clearing", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string Clearing([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] Dialog SAMDialog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string ssid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] BasarMetadataType PRICETAG, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] ShopBasket shopBasket, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string preferredClearingMethod, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> riskFlag, [System.Xml.Serialization.XmlIgnoreAttribute()] [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] bool riskFlagSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] idDataType idData, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] string mobileContentURL, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string MSISDN, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL) {
            object[] results = this.Invoke("Clearing", new object[] {
                        SAMDialog,
                        ssid,
                        PRICETAG,
                        shopBasket,
                        preferredClearingMethod,
                        riskFlag,
                        riskFlagSpecified,
                        idData,
                        mobileContentURL,
                        MSISDN});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void ClearingAsync(Dialog SAMDialog, string ssid, BasarMetadataType PRICETAG, ShopBasket shopBasket, string preferredClearingMethod, System.Nullable<int> riskFlag, bool riskFlagSpecified, idDataType idData, string mobileContentURL, string MSISDN) {
            this.ClearingAsync(SAMDialog, ssid, PRICETAG, shopBasket, preferredClearingMethod, riskFlag, riskFlagSpecified, idData, mobileContentURL, MSISDN, null);
        }
        
        /// <remarks/>
        public void ClearingAsync(Dialog SAMDialog, string ssid, BasarMetadataType PRICETAG, ShopBasket shopBasket, string preferredClearingMethod, System.Nullable<int> riskFlag, bool riskFlagSpecified, idDataType idData, string mobileContentURL, string MSISDN, object userState) {
            if ((this.ClearingOperationCompleted == null)) {
                this.ClearingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnClearingOperationCompleted);
            }
            this.InvokeAsync("Clearing", new object[] {
                        SAMDialog,
                        ssid,
                        PRICETAG,
                        shopBasket,
                        preferredClearingMethod,
                        riskFlag,
                        riskFlagSpecified,
                        idData,
                        mobileContentURL,
                        MSISDN}, this.ClearingOperationCompleted, userState);
        }
        
        private void OnClearingOperationCompleted(object arg) {
            if ((this.ClearingCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ClearingCompletedEvent(this, new ClearingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/ClearingClaim", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string ClearingClaim([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string ssid, string payTID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string amount, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string currency, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("ClearingClaim", new object[] {
                        ssid,
                        payTID,
                        amount,
                        currency});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void ClearingClaimAsync(string ssid, string payTID, string amount, string currency) {
            this.ClearingClaimAsync(ssid, payTID, amount, currency, null);
        }
        
        /// <remarks/>
        public void ClearingClaimAsync(string ssid, string payTID, string amount, string currency, object userState) {
            if ((this.ClearingClaimOperationCompleted == null)) {
                this.ClearingClaimOperationCompleted = new System.Threading.SendOrPostCallback(this.OnClearingClaimOperationCompleted);
            }
            this.InvokeAsync("ClearingClaim", new object[] {
                        ssid,
                        payTID,
                        amount,
                        currency}, this.ClearingClaimOperationCompleted, userState);
        }
        
        private void OnClearingClaimOperationCompleted(object arg) {
            if ((this.ClearingClaimCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ClearingClaimCompletedEvent(this, new ClearingClaimCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/ClearingCancel", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string ClearingCancel([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string ssid, string payTID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("ClearingCancel", new object[] {
                        ssid,
                        payTID});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }

        /// <remarks/>
        public void ClearingCancelAsync(string ssid, string payTID) {
            this.ClearingCancelAsync(ssid, payTID, null);
        }
        
        /// <remarks/>
        public void ClearingCancelAsync(string ssid, string payTID, object userState) {
            if ((this.ClearingCancelOperationCompleted == null)) {
                this.ClearingCancelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnClearingCancelOperationCompleted);
            }
            this.InvokeAsync("ClearingCancel", new object[] {
                        ssid,
                        payTID}, this.ClearingCancelOperationCompleted, userState);
        }
        
        private void OnClearingCancelOperationCompleted(object arg) {
            if ((this.ClearingCancelCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ClearingCancelCompletedEvent(this, new ClearingCancelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="avsBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class avsBinding : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback CheckAuthenticateOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckAuthenticate2OperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        private CheckAuthenticateCompletedEventHandler CheckAuthenticateCompletedEvent;

        private CheckAuthenticate2CompletedEventHandler CheckAuthenticate2CompletedEvent;

        /// <remarks/>
        public avsBinding() {
            this.Url = "https://sts-gateway.example/avs/";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event CheckAuthenticateCompletedEventHandler CheckAuthenticateCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.CheckAuthenticateCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.CheckAuthenticateCompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        public event CheckAuthenticate2CompletedEventHandler CheckAuthenticate2Completed {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.CheckAuthenticate2CompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.CheckAuthenticate2CompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/CheckAuthenticate", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string CheckAuthenticate(string ssid, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] string lag, Dialog SAMDialog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] out string remaining) {
            object[] results = this.Invoke("CheckAuthenticate", new object[] {
                        ssid,
                        lag,
                        SAMDialog});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            remaining = ((string)(results[6]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CheckAuthenticateAsync(string ssid, string lag, Dialog SAMDialog) {
            this.CheckAuthenticateAsync(ssid, lag, SAMDialog, null);
        }
        
        /// <remarks/>
        public void CheckAuthenticateAsync(string ssid, string lag, Dialog SAMDialog, object userState) {
            if ((this.CheckAuthenticateOperationCompleted == null)) {
                this.CheckAuthenticateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckAuthenticateOperationCompleted);
            }
            this.InvokeAsync("CheckAuthenticate", new object[] {
                        ssid,
                        lag,
                        SAMDialog}, this.CheckAuthenticateOperationCompleted, userState);
        }
        
        private void OnCheckAuthenticateOperationCompleted(object arg) {
            if ((this.CheckAuthenticateCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckAuthenticateCompletedEvent(this, new CheckAuthenticateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/CheckAuthenticate2", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string CheckAuthenticate2(string ssid, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] string lag, Dialog SAMDialog, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string TID, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> TIDtimeout, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] out bool TIDtimeoutSpecified, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", IsNullable=true)] out string RedirectURL, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] out string remaining, [System.Xml.Serialization.XmlElementAttribute(DataType="integer", IsNullable=true)] out string agelevel) {
            object[] results = this.Invoke("CheckAuthenticate2", new object[] {
                        ssid,
                        lag,
                        SAMDialog});
            errormessage = ((string)(results[1]));
            TID = ((string)(results[2]));
            TIDtimeout = ((System.Nullable<System.DateTime>)(results[3]));
            TIDtimeoutSpecified = ((bool)(results[4]));
            RedirectURL = ((string)(results[5]));
            remaining = ((string)(results[6]));
            agelevel = ((string)(results[7]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CheckAuthenticate2Async(string ssid, string lag, Dialog SAMDialog) {
            this.CheckAuthenticate2Async(ssid, lag, SAMDialog, null);
        }
        
        /// <remarks/>
        public void CheckAuthenticate2Async(string ssid, string lag, Dialog SAMDialog, object userState) {
            if ((this.CheckAuthenticate2OperationCompleted == null)) {
                this.CheckAuthenticate2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckAuthenticate2OperationCompleted);
            }
            this.InvokeAsync("CheckAuthenticate2", new object[] {
                        ssid,
                        lag,
                        SAMDialog}, this.CheckAuthenticate2OperationCompleted, userState);
        }
        
        private void OnCheckAuthenticate2OperationCompleted(object arg) {
            if ((this.CheckAuthenticate2CompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckAuthenticate2CompletedEvent(this, new CheckAuthenticate2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="issue_trackingBinding", Namespace="http://sam.idm.brirenix.com/sam/")]
    public class issue_trackingBinding : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private System.Threading.SendOrPostCallback CreateIssueOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteIssueOperationCompleted;

        private System.Threading.SendOrPostCallback ListIssuesOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateIssueOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        private CreateIssueCompletedEventHandler CreateIssueCompletedEvent;

        private DeleteIssueCompletedEventHandler DeleteIssueCompletedEvent;

        private ListIssuesCompletedEventHandler ListIssuesCompletedEvent;

        private UpdateIssueCompletedEventHandler UpdateIssueCompletedEvent;

        /// <remarks/>
        public issue_trackingBinding() {
            this.Url = "https://sts-gateway.example/issue_tracking/";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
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
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event CreateIssueCompletedEventHandler CreateIssueCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.CreateIssueCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.CreateIssueCompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        public event DeleteIssueCompletedEventHandler DeleteIssueCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.DeleteIssueCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.DeleteIssueCompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        public event ListIssuesCompletedEventHandler ListIssuesCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.ListIssuesCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.ListIssuesCompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        public event UpdateIssueCompletedEventHandler UpdateIssueCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.UpdateIssueCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.UpdateIssueCompletedEvent -= value;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/CreateIssue", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string CreateIssue(string uid, string idx, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")] string url, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string prio, string type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string forAppIDs, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string issueid) {
            object[] results = this.Invoke("CreateIssue", new object[] {
                        uid,
                        idx,
                        url,
                        prio,
                        type,
                        forAppIDs});
            errormessage = ((string)(results[1]));
            issueid = ((string)(results[2]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateIssueAsync(string uid, string idx, string url, string prio, string type, string forAppIDs) {
            this.CreateIssueAsync(uid, idx, url, prio, type, forAppIDs, null);
        }
        
        /// <remarks/>
        public void CreateIssueAsync(string uid, string idx, string url, string prio, string type, string forAppIDs, object userState) {
            if ((this.CreateIssueOperationCompleted == null)) {
                this.CreateIssueOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateIssueOperationCompleted);
            }
            this.InvokeAsync("CreateIssue", new object[] {
                        uid,
                        idx,
                        url,
                        prio,
                        type,
                        forAppIDs}, this.CreateIssueOperationCompleted, userState);
        }
        
        private void OnCreateIssueOperationCompleted(object arg) {
            if ((this.CreateIssueCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateIssueCompletedEvent(this, new CreateIssueCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/DeleteIssue", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string DeleteIssue(string uid, string idx, string issueid, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("DeleteIssue", new object[] {
                        uid,
                        idx,
                        issueid});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteIssueAsync(string uid, string idx, string issueid) {
            this.DeleteIssueAsync(uid, idx, issueid, null);
        }
        
        /// <remarks/>
        public void DeleteIssueAsync(string uid, string idx, string issueid, object userState) {
            if ((this.DeleteIssueOperationCompleted == null)) {
                this.DeleteIssueOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteIssueOperationCompleted);
            }
            this.InvokeAsync("DeleteIssue", new object[] {
                        uid,
                        idx,
                        issueid}, this.DeleteIssueOperationCompleted, userState);
        }
        
        private void OnDeleteIssueOperationCompleted(object arg) {
            if ((this.DeleteIssueCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteIssueCompletedEvent(this, new DeleteIssueCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/ListIssues", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string ListIssues(string uid, string idx, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage, [System.Xml.Serialization.XmlElementAttribute("issues", IsNullable=true)] out issue[] issues) {
            object[] results = this.Invoke("ListIssues", new object[] {
                        uid,
                        idx});
            errormessage = ((string)(results[1]));
            issues = ((issue[])(results[2]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void ListIssuesAsync(string uid, string idx) {
            this.ListIssuesAsync(uid, idx, null);
        }
        
        /// <remarks/>
        public void ListIssuesAsync(string uid, string idx, object userState) {
            if ((this.ListIssuesOperationCompleted == null)) {
                this.ListIssuesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListIssuesOperationCompleted);
            }
            this.InvokeAsync("ListIssues", new object[] {
                        uid,
                        idx}, this.ListIssuesOperationCompleted, userState);
        }
        
        private void OnListIssuesOperationCompleted(object arg) {
            if ((this.ListIssuesCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListIssuesCompletedEvent(this, new ListIssuesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sam.idm.brirenix.com/sam/UpdateIssue", RequestNamespace="http://sam.idm.brirenix.com/schema/", ResponseNamespace="http://sam.idm.brirenix.com/schema/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returncode")]
        public string UpdateIssue(string uid, string idx, string issueid, [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")] string url, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string prio, string type, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string forAppIDs, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out string errormessage) {
            object[] results = this.Invoke("UpdateIssue", new object[] {
                        uid,
                        idx,
                        issueid,
                        url,
                        prio,
                        type,
                        forAppIDs});
            errormessage = ((string)(results[1]));
            return ((string)(results[0]));
        }

        /// <remarks/>
        public void UpdateIssueAsync(string uid, string idx, string issueid, string url, string prio, string type, string forAppIDs) {
            this.UpdateIssueAsync(uid, idx, issueid, url, prio, type, forAppIDs, null);
        }
        
        /// <remarks/>
        public void UpdateIssueAsync(string uid, string idx, string issueid, string url, string prio, string type, string forAppIDs, object userState) {
            if ((this.UpdateIssueOperationCompleted == null)) {
                this.UpdateIssueOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateIssueOperationCompleted);
            }
            this.InvokeAsync("UpdateIssue", new object[] {
                        uid,
                        idx,
                        issueid,
                        url,
                        prio,
                        type,
                        forAppIDs}, this.UpdateIssueOperationCompleted, userState);
        }
        
        private void OnUpdateIssueOperationCompleted(object arg) {
            if ((this.UpdateIssueCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateIssueCompletedEvent(this, new UpdateIssueCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
