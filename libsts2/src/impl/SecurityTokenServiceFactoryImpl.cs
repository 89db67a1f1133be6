/*
 * Builds SecurityTokenServiceImpl instances, either from a configuration and callback the caller
 * supplies or from an XML configuration file. The file path comes from the STSLibraryConfiguration
 * setting. When that setting is null or empty, libsts2cfg.xml is used instead. The parameterless
 * NewService reads the file twice: ReadConfigFile turns its elements into a SimpleConfiguration,
 * and ReadAuthCallback loads the callback class it names. Both strip whitespace next to tags
 * before parsing. Read failures, and in ReadConfigFile any load failure or malformed number or
 * boolean, are logged and rethrown as InvalidConfigurationException with INVALID_TESTMODECONFIG.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Reflection;

using com.brirenix.idm.sts.library.util;
using com.brirenix.idm.sts.library.SAM;
using com.brirenix.idm.sts.library.impl;
using com.brirenix.idm.sts.library.Properties;


namespace com.brirenix.idm.sts.library.impl
{
	/// <summary>
	/// Simple factory with no constraints on the number of instances created.
	/// </summary>
	///
	/// <since>3.4.0</since>
	public class SecurityTokenServiceFactoryImpl : SecurityTokenServiceFactory
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="com.brirenix.idm.sts.library.impl.SecurityTokenServiceFactoryImpl"/> class.
        /// </summary>
        public SecurityTokenServiceFactoryImpl() { }

	    /// <see cref="com.brirenix.idm.sts.library.SecurityTokenServiceFactory#newService(SecurityTokenServiceConfiguration, AuthCallback)"/>
		public override SecurityTokenService NewService(
		    SecurityTokenServiceConfiguration configuration, AuthCallback callback) {
			// Each call yields a new service; the factory keeps no state and no cache.
			return new SecurityTokenServiceImpl(configuration, callback);
		}

		/// <see cref="com.brirenix.idm.sts.library.SecurityTokenServiceFactory#newService()"/>
        public override SecurityTokenService NewService()
        {
            // The configuration is read first, so an unreadable or malformed file fails in
            // ReadConfigFile before any callback assembly is loaded.
            SecurityTokenServiceConfiguration configuration = ReadConfigFile();
            // When the file has no AuthCallbackClass element, a null callback is passed on
            // unchanged.
            AuthCallback callback = ReadAuthCallback();
            return new SecurityTokenServiceImpl(configuration, callback);
        }

        private AuthCallback ReadAuthCallback() {
            try{
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmldoc.XmlResolver = null;
                String xmlFile;
                try{
                    // A null or empty setting selects libsts2cfg.xml, which is a relative path and
                    // so is resolved against the current working directory.
                    if ((Settings.Default.STSLibraryConfiguration != null)
                        && Settings.Default.STSLibraryConfiguration != "") {
                        xmlFile =
                            File.ReadAllText(Settings.Default.STSLibraryConfiguration);
                        xmlFile = CleanupWhitespace(xmlFile);
                        xmldoc.LoadXml(xmlFile);
                    } else {
                        xmlFile = File.ReadAllText("libsts2cfg.xml");
                        xmlFile = CleanupWhitespace(xmlFile);
                        xmldoc.LoadXml(xmlFile);
                    }
                }catch (IOException e) {
                    // FileNotFoundException derives from IOException, so a missing configuration
                    // file is handled here and not by the outer handler.
                    Logger.GetInstance().Append("Could not load configuration: "
                            +e.GetType().Name +" "+ e.Message, e.StackTrace, LogLevel.ERROR);
                    throw new InvalidConfigurationException(
                            ErrorCode.INVALID_TESTMODECONFIG, e);
                }
                // Only the first AuthCallbackClass element in the document is used.
                XmlNodeList elemList = xmldoc.GetElementsByTagName("AuthCallbackClass");
                if (elemList.Count > 0) {
                    String containingAssemblyAndClass = elemList[0].InnerText;
                    // The value has the form assembly~class. For example,
                    // "Callbacks.dll~My.Callback" splits into the assembly path at index 0 and the
                    // type name at index 1.
                    String[] assemblyAndClass = containingAssemblyAndClass.Split('~');
                    String className = assemblyAndClass[1];
                    String containingAssembly = assemblyAndClass[0];
                    // A missing assembly file raises FileNotFoundException, which the outer
                    // handler catches.
                    Assembly assembly = Assembly.LoadFrom(containingAssembly);
                    // CreateInstance calls the public parameterless constructor and throws
                    // MissingMethodException, caught below, when there is none. It returns null
                    // when the type name is not found, and the cast throws InvalidCastException
                    // when the type does not implement AuthCallback.
                    AuthCallback retval = (AuthCallback)assembly.CreateInstance(className);
                    return retval;

                }
            } catch (FileNotFoundException e) {
				Logger.GetInstance().Append("Could not init AuthCallbackClass from ConfigFile Resource: "
						+ e.GetType().Name + " "+ e.Message, e.StackTrace, LogLevel.ERROR);
				throw new InvalidConfigurationException(ErrorCode.INVALID_TESTMODECONFIG, e);
            } catch (MissingMethodException e) {
				Logger.GetInstance().Append("Could not init AuthCallbackClass from ConfigFile Resource: "
						+ e.GetType().Name + " "+ e.Message, e.StackTrace, LogLevel.ERROR);
				throw new InvalidConfigurationException(ErrorCode.INVALID_TESTMODECONFIG, e);
            }
            // Reached only when the file has no AuthCallbackClass element.
            return null;
        }

        private SecurityTokenServiceConfiguration ReadConfigFile() {
            XmlDocument xmldoc;
            String xmlFile;
            SimpleConfiguration conf;
            XmlNodeList elemList;
            try {
                xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                // Whitespace is preserved during parsing, but CleanupWhitespace has already
                // removed it next to every tag, so InnerText values arrive trimmed.
                xmldoc.PreserveWhitespace = true;
                try {
                    if ((Settings.Default.STSLibraryConfiguration != null)
                        && Settings.Default.STSLibraryConfiguration != "") {
                        xmlFile =
                            File.ReadAllText(Settings.Default.STSLibraryConfiguration);
                        xmlFile = CleanupWhitespace(xmlFile);
                        xmldoc.LoadXml(xmlFile);
                    } else {
                        xmlFile = File.ReadAllText("libsts2cfg.xml");
                        xmlFile = CleanupWhitespace(xmlFile);
                        xmldoc.LoadXml(xmlFile);
                    }
                }catch (Exception e) { 
                    // Unlike ReadAuthCallback, this catches any exception, so malformed XML also
                    // becomes InvalidConfigurationException.
                    Logger.GetInstance().Append("Could not load configuration: "
                            +e.GetType().Name +" "+ e.Message, e.StackTrace, LogLevel.ERROR);
                    throw new InvalidConfigurationException(
                            ErrorCode.INVALID_TESTMODECONFIG, e);
                }
                // Elements missing from the file leave the SimpleConfiguration defaults in place.
                // For each tag, only the first occurrence anywhere in the document is read,
                // whatever its nesting.
                conf = new SimpleConfiguration();
                elemList = xmldoc.GetElementsByTagName("STSEndpointAddress");
                if (elemList.Count > 0) {
                    conf.StsEndpointAddress = elemList[0].InnerText;
                }
                elemList = xmldoc.GetElementsByTagName("MaxTokenServiceTimeDifference");
                if (elemList.Count > 0) {
                    // Non-numeric text throws FormatException, which the outer catch handles. A
                    // value outside the Int64 range raises OverflowException, which that catch
                    // does not handle.
                    conf.MaxTokenServiceTimeDifference = Int64.Parse(elemList[0].InnerText);
                }
				elemList = xmldoc.GetElementsByTagName("MaxCachedTokens");
				if (elemList.Count > 0) {
					conf.MaxCachedTokens = Int32.Parse(elemList[0].InnerText);
				}
				elemList = xmldoc.GetElementsByTagName("KeepCachedTokens");
				if (elemList.Count > 0) {
					conf.KeepCachedTokens = Int32.Parse(elemList[0].InnerText);
				}
                elemList = xmldoc.GetElementsByTagName("STSIssuerName");
                if (elemList.Count > 0) {
                    conf.STSIssuerName = elemList[0].InnerText;
                }
                elemList = xmldoc.GetElementsByTagName("STSCertificateFile");
                if (elemList.Count > 0) {
                    conf.STSCertificateFile = elemList[0].InnerText;
                }
                elemList = xmldoc.GetElementsByTagName("SAMEndpointAddress");
                if (elemList.Count > 0) {
                    conf.SamEndpointAddress = elemList[0].InnerText;
                }
                elemList = xmldoc.GetElementsByTagName("SAMAppId");
                if (elemList.Count > 0) {   
                    conf.SamAppId = elemList[0].InnerText;
                }
                elemList = xmldoc.GetElementsByTagName("SAMAppSecret");
                if (elemList.Count > 0) {   
                    conf.SamAppSecret = elemList[0].InnerText;
                }
                elemList = xmldoc.GetElementsByTagName("ServiceId");
                if (elemList.Count > 0) {
                    conf.ServiceId = elemList[0].InnerText;
                }
                elemList = xmldoc.GetElementsByTagName("TestMode");
                if (elemList.Count > 0) {
                    // Boolean.Parse accepts only "true" or "false", ignoring case; a value such as
                    // "yes" throws FormatException.
                    conf.TestMode = Boolean.Parse(elemList[0].InnerText);
                }
				elemList = xmldoc.GetElementsByTagName("ProxyHost");
				if (elemList.Count > 0) {
					conf.ProxyHost = elemList[0].InnerText;
				}
				elemList = xmldoc.GetElementsByTagName("ProxyPort");
				if (elemList.Count > 0) {
					conf.ProxyPort = Int32.Parse(elemList[0].InnerText);
				}
                elemList = xmldoc.GetElementsByTagName("ValidateSignaturesIfPresent");
                if (elemList.Count > 0) {
                    conf.ValidateSignaturesIfPresent = Boolean.Parse(elemList[0].InnerText);
                }
                elemList = xmldoc.GetElementsByTagName("SimulateSAM");
                if (elemList.Count > 0) {
                    conf.SimulateSam = Boolean.Parse(elemList[0].InnerText);
                }
                elemList = xmldoc.GetElementsByTagName("TestTokenPath");
                if (elemList.Count > 0) {
                    conf.TestTokenPath = elemList[0].InnerText;
                }
                // The ssidmappings element only switches this step on; mapping elements are
                // collected from the whole document, not just from inside it.
                elemList = xmldoc.GetElementsByTagName("ssidmappings");
                if (elemList.Count > 0) {
                    BetterDictionary<String, String> mappings 
                        = new BetterDictionary<String, String>();
                    XmlNodeList mappingsList = xmldoc.GetElementsByTagName("mapping");
                    foreach (XmlElement mapping in mappingsList) {
                        String ssid = mapping.GetAttribute("ssid");
                        String userId = mapping.GetAttribute("userId");
                        // Each mapping adds ssid to userId; an absent attribute yields an empty
                        // string from GetAttribute.
                        mappings.Add(ssid, userId);
                    }
                    conf.SsidUserNameMappings = mappings;
                }
                elemList = xmldoc.GetElementsByTagName("TestTokens");
                if (elemList.Count > 0) {
                    // OuterXml keeps the whole TestTokens element, its own tags included, as the
                    // stored string.
                    conf.TestTokenConfigFile = elemList[0].OuterXml;
                }
            } catch (FormatException e) {
                // Only FormatException is caught here; an InvalidConfigurationException thrown by
                // the inner catch passes through unchanged.
                Logger.GetInstance().Append("Could not init TokenService from ConfigFile Resource: "
                        + e.GetType().Name +" "+ e.Message, e.StackTrace, LogLevel.ERROR);
                throw new InvalidConfigurationException(ErrorCode.INVALID_TESTMODECONFIG, e);
            }
            return conf;
        }

        /// <summary>
        /// Removes all whitespace after each '&gt;' and before each '&lt;'. For example,
        /// "&lt;a&gt;\n  &lt;b&gt; x &lt;/b&gt;\n&lt;/a&gt;" becomes
        /// "&lt;a&gt;&lt;b&gt;x&lt;/b&gt;&lt;/a&gt;".
        /// </summary>
        private string CleanupWhitespace(string dirtyXML) {
            Regex replacebegin = new Regex(@">\s*");
            dirtyXML = replacebegin.Replace(dirtyXML,">");
            Regex replaceend = new Regex(@"\s*<");
            return replaceend.Replace(dirtyXML,"<");
        }
	}
}
