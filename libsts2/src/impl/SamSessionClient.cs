/*
 * Asks the remote session service over SOAP for the information on a session id and keeps only the
 * alias and domain outputs. The caller is authenticated by a username token built from the app id
 * and secret. A SOAP fault is logged with a one-line summary and then rethrown. If its detail
 * carries the invalid-session return code it becomes InvalidSessionFailure; otherwise it becomes
 * STSRuntimeException. The client keeps only its three constructor values, and each call builds a
 * fresh binding.
 */
using System;
using System.Text;
using System.Xml;

using com.brirenix.idm.sts.library.SAM;
using com.brirenix.idm.sts.library.util;

namespace com.brirenix.idm.sts.library.impl
{
    /// <summary>
    /// Simple client for querying session information from the SAM service.
    /// </summary>
    internal class SamSessionClient
    {
        private const String NAMESPACE_SAM_SOAP = "http://sam.idm.brirenix.com/schema/";
        /// <summary>
        /// HandleSamFault compares the return code read from the fault detail against this value;
        /// any other code, or no code, is treated as an internal error.
        /// </summary>
        private const String SAMRETURNCODE_INVALID_SSID = "F118";
        /// <summary>
        /// Local name of the detail element that holds the return code, looked up within
        /// NAMESPACE_SAM_SOAP.
        /// </summary>
        private const String SOAPFAULT_TAGNAME_SAMRETURNCODE = "code";

        private String endpoint;
        private String appid;
        private String appsec;

        public SamSessionClient(String endpoint, String appid, String appsec)
        {
            this.endpoint = endpoint;
            this.appid = appid;
            this.appsec = appsec;
        }

        /// <summary>
        /// Returns only the alia and domt outputs; all other session fields are discarded. A SOAP
        /// fault never returns here, because HandleSamFault always throws. Exceptions other than
        /// SoapException are not caught and propagate unchanged.
        /// </summary>
        public SessionInformationResponse sessionInformation(String ssid)
        {
            // A new binding is built on every call, so each request carries exactly one username
            // token.
            sessionBinding sambinding = new sessionBinding();
            sambinding.Url = endpoint;
            // The app id and secret are wrapped in a WS-Security username token and attached to
            // the request's security context.
            Microsoft.Web.Services3.Security.Tokens.UsernameToken token =
                new Microsoft.Web.Services3.Security.Tokens.UsernameToken(
                        this.appid,
                        this.appsec,
                        Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
            sambinding.RequestSoapContext.Security.Tokens.Add(token);

            SessionInformationResponse response = null;
            try
            {
                String alia;
                String domt;
                String newssid;
                String tgticket;
                String useraccountstatus;
                String quauc;
                String pwnid;
                String prsn;
                String uid;
                String language;
                String profileid;
                String forcepwdchange;
                String mail;
                String stamid;
                String motp;
                String xuserprincipal;
                String pwdchangerequired;
                instance[] instances;

                // The second argument is passed as null. Every out variable must be declared to
                // receive its output, even though only alia and domt are used.
                sambinding.SessionInformation(
                        ssid,
                        null,
                        out quauc,
                        out useraccountstatus,
                        out newssid,
                        out tgticket,
                        out pwnid,
                        out forcepwdchange,
                        out motp,
                        out xuserprincipal,
                        out uid,
                        out prsn,
                        out alia,
                        out domt,
                        out mail,
                        out profileid,
                        out language,
                        out stamid,
                        out instances);
                response = new SessionInformationResponse(alia, domt);
            }
            catch (System.Web.Services.Protocols.SoapException e)
            {
                HandleSamFault(e);
            }
            return response;
        }

        private void HandleSamFault(System.Web.Services.Protocols.SoapException e)
        {
            String methodname = "handleSoapFault() : ";
            String message = "SAM returned: " + CreateLogMessageForFault(e);
            String returncode = null;

            // The detail is searched only when it is an XmlElement. Otherwise returncode stays
            // null and the fault falls to the internal-error branch.
            if (e.Detail is System.Xml.XmlElement)
            {
                System.Xml.XmlElement detail = (System.Xml.XmlElement)e.Detail;
                System.Xml.XmlNodeList nodes = detail.GetElementsByTagName(
                        SOAPFAULT_TAGNAME_SAMRETURNCODE, NAMESPACE_SAM_SOAP);
                // When several elements match, only the first one's text is read.
                if (nodes.Count > 0)
                {
                    XmlElement samreturncode = (XmlElement)nodes.Item(0);
                    returncode = samreturncode.InnerText;
                }
            }
            // Calling Equals on the constant means a null returncode compares as false instead of
            // throwing.
            if (SAMRETURNCODE_INVALID_SSID.Equals(returncode))
            {
                Logger.GetInstance().Append(methodname + message +
                        " - invalid session id", "", LogLevel.ERROR);
                throw new InvalidSessionFailure(ErrorCode.INVALID_SESSIONID);
            }
            else
            {
                Logger.GetInstance().Append(methodname + message,
                        "", LogLevel.ERROR);
                // The exception detail carries the full fault summary, including the detail XML
                // when present.
                throw new STSRuntimeException(ErrorCode.INTERNAL_ERROR.GetErrorcode(), message);
            }
        }

        /// <summary>
        /// Builds a single line such as "SOAP fault - Fault code: c, Fault string: [m], Detail:
        /// [&lt;x/&gt;], Fault actor = a". The detail and actor parts are left out when they are
        /// null.
        /// </summary>
        private String CreateLogMessageForFault(System.Web.Services.Protocols.SoapException e)
        {
            StringBuilder logEntry = new StringBuilder();
            logEntry.Append("SOAP fault - Fault code: ").Append(e.Code)
                .Append(", Fault string: [").Append(e.Message).Append("]");
            if (e.Detail != null)
            {
                XmlNode detailNode = e.Detail;
                logEntry.Append(", Detail: [").Append(detailNode.OuterXml).Append("]");
            }
            if (e.Actor != null)
            {
                logEntry.Append(", Fault actor = ").Append(e.Actor);
            }
            return logEntry.ToString();
        }

        /// <summary>
        /// Read-only pair holding the two values that sessionInformation keeps, set once in the
        /// constructor.
        /// </summary>
        public class SessionInformationResponse
        {
            private String domt;
            private String alia;

            public SessionInformationResponse(String alia, String domt)
            {
                this.alia = alia;
                this.domt = domt;
            }

            public String getDomt()
            {
                return domt;
            }

            public String getAlia()
            {
                return alia;
            }
        }
    }
}
