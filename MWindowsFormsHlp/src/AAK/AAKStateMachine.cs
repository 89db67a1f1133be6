/*
 * Maps an HtmlDocument to an AAKState by looking first at its URL and then at the text of its p
 * and h2 elements. A URL containing "login" gives either the invalid user data state or the login
 * state. A URL containing "autoconfig" is scanned for success, failure or progress messages. If no
 * message matches, the page falls through to the error500 check and then to a scan for an RDM
 * system error or an already configured message. Unknown is returned for a null document or when
 * nothing matches.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Fendavel.MSystemHlp;

namespace MWindowsFormsHlp.AAK
{
    public static class AAKStateMachine
    {
        /// <summary>
        /// Retrieve the current state of the browser object. An sophisticated ifthenelse is needed.
        /// </summary>
        /// <param name="htmlDoc"></param>
        /// <returns></returns>
        public static AAKState GetAakState(HtmlDocument htmlDoc)
        {
            // Stays Unknown when htmlDoc is null or when no rule below matches.
            AAKState state = AAKState.Unknown;

            if(null!=htmlDoc && htmlDoc.Url.ToString() != null)
            {
                // The URL is lowercased before the Contains test, so "Login" also matches. This
                // branch is tested first, so a URL that contains both "login" and "autoconfig" is
                // treated as a login page.
                if(htmlDoc.Url.ToString().ToLower().Contains("login"))
                {
                    /*
                     * Find out, whether invalid user data had been provided. If that is the case, 
                     * the user is directed to the login page again, but this time containing
                     * information why the login failed.
                     * */
                    foreach(HtmlElement tagElem in htmlDoc.All)
                    {
                        // The tag name is compared ignoring case and the text is lowercased, so
                        // "P" with "Nicht gestartet" also matches. The first matching element
                        // returns at once.
                        if(null!=tagElem && tagElem.TagName != null && 
                            tagElem.InnerText != null &&
                                string.Compare(tagElem.TagName, "p", true) == 0 && 
                                    tagElem.InnerText.ToLower().Contains("nicht gestartet"))
                        {
                            state = AAKState.AakInvalidUserData;
                            return state;
                        }
                    }

                    // Reached only when no paragraph on the login page carried the failure text.
                    state = AAKState.AakLogin;
                }
                else
                {
                    /*
                     * If the UF is in progress, autoconfig is appended.
                     * */
                    if (htmlDoc.Url.ToString().ToLower().Contains("autoconfig"))
                    {
                        // Elements are visited in document order, and the first element that
                        // matches any of the three messages decides the state. For example, a
                        // "wird nun konfiguriert" paragraph that comes before a "konfiguration
                        // erfolgreich" h2 yields AakInProgress.
                        foreach (HtmlElement tagElem in htmlDoc.All)
                        {
                            if (null != tagElem && tagElem.TagName != null && tagElem.InnerText != null)
                            {
                                if (string.Compare(tagElem.TagName, "h2", true) == 0 && tagElem.InnerText.ToLower().Contains("konfiguration erfolgreich"))
                                {
                                    state = AAKState.AakCompletedSuccesfully;
                                    return state;
                                }
                                else if (string.Compare(tagElem.TagName, "h2", true) == 0 && tagElem.InnerText.ToLower().Contains("konfiguration fehlgeschlagen"))
                                {
                                    state = AAKState.AakCompletedWithErrors;
                                    return state;
                                }
                                else if (string.Compare(tagElem.TagName, "p", true) == 0 && tagElem.InnerText.ToLower().Contains("wird nun konfiguriert"))
                                {
                                    state = AAKState.AakInProgress;
                                    return state;
                                }
                            }
                        }
                    }

                    /*
                     * Analyze, whether a 500 server error occured.
                     * */
                    if (htmlDoc.Url.ToString().ToLower().EndsWith("error500.html"))
                    {
                        // Autoconfig pages with no matching message also reach this check.
                        // EndsWith means a URL with a query string after "error500.html" does not
                        // match here.
                        state = AAKState.InternalServerError;
                    }

                    /*
                     * Analyze, whether a system error occured at the RDM server.
                     * */
                    else
                    {
                        // This loop breaks instead of returning, so the first matching p or h2
                        // sets the state. If no element matches, the state stays Unknown.
                        foreach (HtmlElement tagElem in htmlDoc.All)
                        {
                            if (null != tagElem && tagElem.TagName != null && tagElem.InnerText != null)
                            {
                                if (string.Compare(tagElem.TagName, "p", true) == 0 && 
                                        tagElem.InnerText.ToLower().Contains("zur zeit nicht möglich"))
                                {
                                    state = AAKState.AakRdmSystemError;
                                    break;
                                }
                                /*
                                 * This message occurs if the RDM has already been configured on the PC
                                 * that displays this message.
                                 * */
                                else if (string.Compare(tagElem.TagName, "h2", true) == 0 && 
                                        tagElem.InnerText.ToLower().Contains("konfiguration nicht möglich"))
                                {
                                    state = AAKState.AakAlreadyConfigured;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return state;
        }


        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are left out of builds that do not
        /// define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        static void Debugout(string str)
        {
            OutputHelper.WriteLine("aak state machine: " + str);
        }
    }
}
