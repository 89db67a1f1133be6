/*
 * Static helpers for reading XML with System.Xml and for parsing xsd:dateTime-style strings. The
 * parse methods turn a string, UTF-8 bytes or a file into an XmlDocument with the resolver
 * cleared. The lookup methods find either one descendant element or all direct children by name,
 * and the serializers turn a node back into text or UTF-8 bytes. ParseDatetime first rewrites the
 * trailing time zone and then parses only strings that fit one of the anchored patterns in
 * DATETIME_DATEFORMAT_REGEXES.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

using System.Text;

using com.brirenix.idm.sts.library.util;

using System.Text.RegularExpressions;

namespace com.brirenix.idm.sts.library.impl
{
    public sealed class W3cDomHelpers
    {
        private static Logger logger = Logger.GetInstance();

        public const bool DOCBUILDER_NAMESPACE_AWARE = true;
        public const string REGEX_DATE_ENDS_WITH_TIMEZONE = @"^.*[+-]\d{2}:\d{2}$";
        public static string[] DATETIME_DATEFORMATS = new String[] {"yyyy-MM-dd'T'HH:mm:ss.SSSZ",
                "yyyy-MM-dd'T'HH:mm:ssZ", "yyyy-MM-dd'T'HH:mm:ss.SSS",
                "yyyy-MM-dd'T'HH:mm:ss" };

        /// <summary>
        /// The patterns cover four cases: fraction and offset, offset only, fraction only, and
        /// neither. These cases exclude each other, so at most one pattern fits a given string. The
        /// offset must be four digits with no colon, such as "+0100".
        /// </summary>
        public static string[] DATETIME_DATEFORMAT_REGEXES = new String[] {
            @"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}\.\d+[-+]\d{4}$",
            @"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}[-+]\d{4}$",
            @"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}\.\d+$",
            @"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}$"};


        public static String GetSingleChildElementText(XmlElement parent, String childName,
            String childNamespace)
        {
            XmlElement e = GetSingleChildElement(parent, childName, childNamespace);
            if (e == null)
            {
                return null;
            }
            String s = e.InnerText;
            return s;
        }

        public static XmlElement GetSingleChildElement(XmlElement parent, String childName,
            String childNamespace)
        {
            if (parent == null)
            {
                return null;
            }
            XmlNodeList e;
            // GetElementsByTagName searches all descendants, not only direct children. Without a
            // namespace it matches the qualified name, including any prefix.
            if(childNamespace != null)
            {
                e = parent.GetElementsByTagName(childName, childNamespace);
            }
            else
            {
                e = parent.GetElementsByTagName(childName);
            }
            // Zero matches and several matches both give null, so a missing element and a
            // duplicated element look the same to callers.
            if (e == null || e.Count != 1)
            {
                return null;
            }
            XmlElement s = (XmlElement)e[0];
            return s;
        }

        /// <summary>
        /// InnerXml serializes only the children, so the node's own start and end tags are left
        /// out.
        /// </summary>
        public static String ToString(XmlNode node)
        {
           return node.InnerXml;
        }

        public static XmlDocument ParseString(String xmlString)
        {
            // Clearing XmlResolver on both the reader and the document stops external DTDs and
            // entities from being fetched. Unlike ParseByteArray and ParseFile, this method does
            // not preserve whitespace.
            XmlTextReader doc = new XmlTextReader(new StringReader(xmlString));
            doc.Namespaces=true;
            doc.XmlResolver = null;
            XmlDocument res = new XmlDocument();
            res.XmlResolver = null;
            res.Load(doc);
            return res;
        }


        public static XmlDocument ParseByteArray(byte[] bytes)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.PreserveWhitespace = true;
            UTF8Encoding encoding;
            encoding = new UTF8Encoding();
            // The bytes are decoded as UTF-8 whatever encoding the XML declaration names.
            String xmlstring = encoding.GetString(bytes);
            doc.LoadXml(xmlstring);
            return doc;
        }

        public static XmlDocument ParseFile(String filename)
        {
            using (XmlTextReader doc = new XmlTextReader(filename))
            {
                doc.Namespaces = true;
                doc.XmlResolver = null;
                XmlDocument result = new XmlDocument();
                result.XmlResolver = null;
                result.PreserveWhitespace = true;
                result.Load(doc);
                return result;
            }
        }

        /// <summary>
        /// Example: "2010-05-01T12:00:00+01:00" loses its offset colon and fits the second pattern.
        /// "2010-05-01T12:00:00.5Z" becomes "...00.5+0000" and fits the first. A null input gives
        /// DateTime.MinValue, and so does the default DateTime returned when nothing fits or the
        /// parse throws.
        /// </summary>
        public static DateTime ParseDatetime(String instring)
        {
            if (instring == null)
            {
                return DateTime.MinValue;
            }
            DateTime date = new DateTime();
            TimeSpan ts = new TimeSpan();
            bool flag = false;
            // Fest 'ts' TimeSpan zum Nachkorrigieren des Zeitzonenversatzes auf 0, damit im TimeZoneoffsetformat
            // immer das Format "+HHmm" verwendet werden kann ("Z" wird nicht als Zeitzonenkennung von C# erkannt)
            // aber fuer xsd:dateTime definiert
            string adjustedDatestring = instring;
            if (adjustedDatestring.EndsWith("Z"))
            {
                adjustedDatestring = adjustedDatestring.Substring(0, adjustedDatestring.Length - 1);
                adjustedDatestring += "+0000";
            }
            // Nachkorrektur von nicht RFC822-konformen TimeZoneoffset-Angaben des Typs "+HH:mm"
            // Convert to timezone ambiguous date, if TimeZone-Offset was given - adjustement can be done afterwards, when timezone-offset is known
            else if (Regex.IsMatch(adjustedDatestring, REGEX_DATE_ENDS_WITH_TIMEZONE))
            {
                // The flag is true only for a negative offset. The date part contains '-' but
                // never '+', so the last '-' comes after the last '+' only when the offset sign is
                // '-'.
                flag = (adjustedDatestring.LastIndexOf('-') > adjustedDatestring.LastIndexOf('+'));
                if (flag)
                {
                    ts = TimeSpan.Parse(adjustedDatestring.Substring(adjustedDatestring.LastIndexOf('-') + 1));  // TimeSpan der Zeitzonenversatzes ermitteln, bei erstem '-' beginnend ...
                }
                else
                {
                    ts = TimeSpan.Parse(adjustedDatestring.Substring(adjustedDatestring.LastIndexOf('+') + 1));  // TimeSpan der Zeitzonenversatzes ermitteln, bei erstem '+' beginnend ...
                }
                // Ermittlung der beiden Strings ohne den Doppelpunkt in der Zeitzonenkennung
                int colon = adjustedDatestring.LastIndexOf(':');
                String beginning = adjustedDatestring.Substring(0, colon);
                String ending = adjustedDatestring.Substring(colon + 1);
                adjustedDatestring = beginning + ending;
            }
            // parse the dateString with the first format, that matches
            for (int i = 0; i < DATETIME_DATEFORMAT_REGEXES.Length; i++)
            {
                // A string reaches DateTime.Parse only if it fits a pattern, so free-form input
                // such as "May 1 2010" is rejected.
                if (Regex.IsMatch(adjustedDatestring, DATETIME_DATEFORMAT_REGEXES[i]))
                {
                    try
                    {
                        date = DateTime.Parse(adjustedDatestring);
                        
                        // calculate the date parsed with DateTimeOffset for comparison
                        try
                        {
                            ((Action<string>)((s) =>
                            {
                                date.Equals(DateTimeOffset.Parse(adjustedDatestring).DateTime);
                            }))("");
                        }
                        catch (TypeLoadException) { /* Mono throws that if parse date is currently not supported */ }
                        
                        // DateTime.Parse has already applied the offset and given local time.
                        return date;
                    }
                    catch (FormatException fe)
                    {
                        // After a logged failure the loop goes on, but no other pattern can fit
                        // the same string, so the default value is returned.
                        logger.Append("W3cDomHelpers.ParseDateTime(): FormatException while parsinga datetime value: " + fe.Message, fe.StackTrace, LogLevel.INFO);
                    }
                }
            }
            return date;
        }


        /// <summary>
        /// This looks only at direct children, in document order, and compares local names with the
        /// prefix stripped. A null nspace accepts any namespace; otherwise the namespace URI must
        /// match exactly. A null parent throws.
        /// </summary>
        public static List<XmlElement> GetChildrenElements(XmlElement parent, String name, String nspace)
        {
            List<XmlElement> list;
            list = new List<XmlElement>();
            XmlNodeList nl;
            nl = parent.ChildNodes;
            if (nl != null)
            {
                int max = nl.Count;
                for (int i = 0; i < max; i++)
                {
                    XmlNode n = nl.Item(i);
                    if ((n is XmlElement))
                    {
                        XmlElement e = (XmlElement)n;
                        String tag = e.Name;
                        tag = RemoveNamespacePrefix(tag);
                        if (name.Equals((tag)))
                        {
                            String ns = e.NamespaceURI;
                            if (nspace == null || nspace.Equals(ns))
                            {
                                list.Add(e);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Keeps everything after the first colon, so "saml:Assertion" becomes "Assertion".
        /// </summary>
        private static String RemoveNamespacePrefix(String tagName)
        {
            // Remove any namespace prefix
            if (tagName == null) return null;
            int index = tagName.IndexOf(':');
            if (index < 0 || index >= tagName.Length)
            {
                return tagName;
            }
            String base_Renamed = tagName.Substring(index + 1);
            return base_Renamed;
        }

        /// <summary>
        /// Unlike ToString, OuterXml includes the node itself, and UTF8Encoding.GetBytes writes no
        /// byte order mark.
        /// </summary>
        public static byte[] ToByteArray(XmlNode node)
        {
           return new UTF8Encoding().GetBytes(node.OuterXml);
        }
    }
}
