using System;
using System.Net;
using Fendavel.MSystemHlp.OS;

namespace Fendavel.MSystemHlp.Web
{
    /// <summary>
    /// The proxy a connection uses, if any.
    /// </summary>
    public class InternetProxySettings
    {
        private readonly IWebProxy _proxy;

        public InternetProxySettings(IWebProxy proxy)
        {
            _proxy = proxy;
        }

        /// <summary>
        /// The proxy for requests to the address; one that connects directly when the connection has none or
        /// the address bypasses it.
        /// </summary>
        public IWebProxy GenerateWebProxy4(Uri target)
        {
            if (_proxy == null || _proxy.IsBypassed(target))
            {
                return new WebProxy();
            }
            Uri proxy = _proxy.GetProxy(target);
            return proxy == null || proxy == target ? new WebProxy() : new WebProxy(proxy);
        }
    }

    public static class IpRoutingHelper
    {
        /// <summary>
        /// The proxy settings of the named connection; null names the LAN connection. The system's settings
        /// apply to every connection.
        /// </summary>
        public static SystemErrorCodes GetConnProxySettings(string connectionName, out InternetProxySettings settings)
        {
            settings = new InternetProxySettings(WebRequest.GetSystemWebProxy());
            return SystemErrorCodes.NO_ERROR;
        }
    }
}
