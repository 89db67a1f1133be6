/*
 * Downloads one HTTP resource synchronously into a file and maps the outcome onto
 * SystemErrorCodes. An existing target is checked before any request is made, HTTP 404 and 403 get
 * their own codes, and other exceptions go through FileHelper.ToErrorCode.
 */
using System;
using System.IO;
using System.Net;
using Fendavel.MSystemHlp.OS;

namespace Fendavel.MSystemHlp.Web
{
    /// <summary>
    /// Downloads one file over HTTP.
    /// </summary>
    public class FileRequest : IDisposable
    {
        /// <summary>
        /// Stores the resource as dstDir\dstFile; an existing file is kept unless overwrite is set. An answer
        /// "not found" gives ERROR_FILE_NOT_FOUND.
        /// </summary>
        public SystemErrorCodes SyncDownloadFile(string uri, string dstDir, string dstFile, string agent, string product,
                                                 int timeoutSeconds, IWebProxy proxy, bool overwrite)
        {
            string target = Path.Combine(dstDir, dstFile);
            if (!overwrite && File.Exists(target))
            {
                return SystemErrorCodes.ERROR_ALREADY_EXISTS;
            }
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(uri);
                // Example: product "App" and agent "1.0" give the user agent "App 1.0".
                request.UserAgent = product + " " + agent;
                // Timeout is in milliseconds, so 30 seconds become 30000.
                request.Timeout = timeoutSeconds * 1000;
                if (proxy != null)
                {
                    // Without a proxy argument, the request keeps its default proxy.
                    request.Proxy = proxy;
                }
                // The file is created only after a response has arrived, so a request that fails
                // leaves no file behind.
                using (WebResponse response = request.GetResponse())
                using (Stream body = response.GetResponseStream())
                using (FileStream file = File.Create(target))
                {
                    body.CopyTo(file);
                }
                return SystemErrorCodes.NO_ERROR;
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                // Other HTTP errors, timeouts and connection failures all give
                // ERROR_INVALID_FUNCTION.
                return response != null && response.StatusCode == HttpStatusCode.NotFound ? SystemErrorCodes.ERROR_FILE_NOT_FOUND
                     : response != null && response.StatusCode == HttpStatusCode.Forbidden ? SystemErrorCodes.ERROR_ACCESS_DENIED
                     : SystemErrorCodes.ERROR_INVALID_FUNCTION;
            }
            catch (Exception e)
            {
                return FileHelper.ToErrorCode(e);
            }
        }

        public void Dispose()
        {
        }
    }
}
