/*
 * Stores XML configuration documents, data sets and raw files under the environment's root,
 * global, program-data, user and temp folders. A configuration is built in layers. Resources
 * embedded in loaded assemblies come first, then a global file, then a program-data or per-user
 * file, each merged over the last unless a layer's root carries sealed="true". The result is
 * cached per lowercased name. Saving runs the other way: the edited document is compared with the
 * embedded-plus-global defaults, and only the difference is written, or the file is deleted when
 * nothing differs. File reads and writes not given an encryption mode get one from GetEncryption,
 * which reads the embedded ELBERENCoreStorage configuration, and all of them go through
 * ELBERENStream. Most public entry points first run CheckAssemblySecurity, and the define below
 * keeps the Debugout trace calls compiled in.
 */
#define DEBUG_OUT

namespace ELBEREN.CoreStorage
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;

    using System.Xml;
    using System.Xml.Serialization;
    using System.Data;

    using System.Resources;
    using System.Reflection;
    using System.Security;

    using System.Threading;

    using System.Runtime.Serialization.Formatters.Soap;

    using System.Management;
    #endregion

    /// <summary>
    /// All state lives in the three static caches below and in the files on disk. The class has no
    /// instance members, so every caller in the process shares the same cached documents, and edits
    /// to a returned XmlDocument are seen by later callers asking for the same name.
    /// </summary>
    public static class ELBERENCoreStorage
    {
        /// <summary>
        /// Cache for GetConfiguration, keyed by the lowercased, trimmed name. WriteConfiguration
        /// stores the caller's document here before writing, ResetConfiguration empties it and
        /// ResetMessages drops only the "messages" entry. Lookups read it without a lock, while
        /// inserts and clears lock on the dictionary object itself.
        /// </summary>
        private static Dictionary<string, XmlDocument> Configurations = new Dictionary<string, XmlDocument>();
        /// <summary>
        /// Cache shared by GetUserConfiguration, GetUser2Configuration and their writers, so the
        /// same name used through both paths returns one and the same cached document.
        /// ResetConfiguration does not touch it.
        /// </summary>
        private static Dictionary<string, XmlDocument> UserConfigurations = new Dictionary<string, XmlDocument>();
        /// <summary>
        /// Cache for GetUser2Datas and WriteUser2Datas. Like the others it is keyed by the
        /// lowercased, trimmed name, not by the root name.
        /// </summary>
        private static Dictionary<string, XmlDocument> UserDatas = new Dictionary<string, XmlDocument>();

        #region private static void CheckAssemblySecurity()
        /// <summary>
        /// Compares the public key token of the entry assembly with that of the assembly returned
        /// by GetCallingAssembly, byte by byte after a length check. On a mismatch, or on any
        /// exception while reading the tokens (such as a NullReferenceException when
        /// GetEntryAssembly returns null), it prints a message, aborts the current thread and
        /// throws SecurityException.
        /// </summary>
        private static void CheckAssemblySecurity()
        {
            bool check = false;
            try
            {
                // Tokens of differing length cannot match, so the byte loop below runs only when
                // both lengths agree.
                check = Assembly.GetEntryAssembly().GetName().GetPublicKeyToken().Length
                        == Assembly.GetCallingAssembly().GetName().GetPublicKeyToken().Length;

                if (check)
                {
                    //check key
                    for (int i = 0; i < Assembly.GetEntryAssembly().GetName().GetPublicKeyToken().Length; i++)
                    {
                        if (Assembly.GetEntryAssembly().GetName().GetPublicKeyToken()[i]
                                != Assembly.GetCallingAssembly().GetName().GetPublicKeyToken()[i])
                        {
                            check = false;
                            break;
                        }
                    }
                }
                if (!check)
                {
                    Console.WriteLine("Die Anwendung wird aus Sicherheitsgründen beendet. Grund: Der Anwendungskern ist unsicher.");
                    Thread.CurrentThread.Abort();
                    throw new SecurityException("Die Anwendung wird aus Sicherheitsgründen beendet. Grund: Der Anwendungskern ist unsicher.");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the try block, including those raised by the failure branch
                // above, are handled here the same way: the message is printed, followed by the
                // same abort-and-throw sequence.
                Console.WriteLine(ex.Message);
                Console.WriteLine("Die Anwendung wird aus Sicherheitsgründen beendet. Grund: Der Anwendungskern ist unsicher.");
                Thread.CurrentThread.Abort();
                throw new SecurityException("Die Anwendung wird aus Sicherheitsgründen beendet. Grund: Der Anwendungskern ist unsicher.");
            }
        }
        #endregion

        #region Difference functions for saving configuration documents
        /// <summary>
        /// Turns newdocument, which holds the defaults on entry, into the delta that
        /// MergeConfiguration must apply over those defaults to rebuild document, the edited
        /// configuration. Only the root's attributes and its direct child elements are compared,
        /// and a child that differs is copied whole from document. Example: defaults
        /// &lt;Configuration a="1"&gt;&lt;Item ID="x"&gt;v&lt;/Item&gt;&lt;/Configuration&gt; and
        /// edited &lt;Configuration a="2"&gt;&lt;Item ID="x"&gt;v&lt;/Item&gt;&lt;Item
        /// ID="y"&gt;w&lt;/Item&gt;&lt;/Configuration&gt; give &lt;Configuration a="2"&gt;&lt;Item
        /// ID="y"&gt;w&lt;/Item&gt;&lt;/Configuration&gt;. When nothing differs, newdocument
        /// becomes null.
        /// </summary>
        private static void GetDifference(ref XmlDocument newdocument, XmlDocument document)
        {
            // Passing the same object twice is treated like having no defaults, so the whole
            // document becomes the result.
            if (newdocument == document)
            {
                newdocument = null;
            }

            // With no defaults to compare against, the entire edited document is the delta. It is
            // returned as the same object, not a copy.
            if (newdocument == null || newdocument.DocumentElement == null)
            {
                newdocument = document;
                return;
            }

            // Set by every edit made to the delta. If it stays false, the delta is dropped at the
            // end so that the caller deletes the override file rather than writing an empty one.
            bool changed = false;

            XmlElement urElement = newdocument.DocumentElement;
            XmlElement orElement = document != null ? document.DocumentElement : null;

            //check root attributes
            List<XmlAttribute> todel = new List<XmlAttribute>();
            // Walks the default root's attributes. Ones whose value matches the edited root,
            // ignoring case, are queued for removal. The rest are overwritten with the edited
            // value, or with an empty string when the edited root lacks them. MergeConfiguration
            // reads an empty attribute as a removal, so the empty value records a deletion.
            foreach (XmlAttribute a in urElement.Attributes)
            {
                // The xmlns attribute is skipped here, in the second loop and in
                // MergeConfiguration, so a namespace declaration on the root is neither diffed nor
                // merged.
                if (a.Name != "xmlns")
                {
                    bool containsAttribute = orElement != null
                                && orElement.HasAttribute(a.Name);
                    // Values are compared ignoring case, so a change that only alters letter case,
                    // such as "True" to "true", is not saved.
                    bool attributeSame = containsAttribute
                                && (orElement.GetAttribute(a.Name).ToLower() == a.Value.ToLower());

                    if (attributeSame)
                    {
                        todel.Add(a);
                    }
                    else
                    {
                        a.Value = containsAttribute ? orElement.GetAttribute(a.Name) : "";
                        changed = true;
                    }
                }
            }


            // Attributes that exist only on the edited root are added to the delta. Empty ones are
            // skipped, because writing them would read back as a removal.
            if (orElement != null)
            {
                foreach (XmlAttribute a in orElement.Attributes)
                {
                    if (a.Name != "xmlns"
                        && !urElement.HasAttribute(a.Name)
                        && !string.IsNullOrEmpty(a.Value))
                    {
                        urElement.SetAttribute(a.Name, a.Value);
                        changed = true;
                    }
                }
            }

            // Removal waits until both attribute loops are done, since removing inside the foreach
            // over Attributes would alter the collection being enumerated.
            foreach (XmlAttribute a in todel)
            {
                urElement.RemoveAttributeNode(a);
            }

            //check all child elements
            List<XmlElement> delList = new List<XmlElement>();
            {
                // Snapshot of the default root's child elements, taken because the loop below
                // replaces children and would otherwise modify ChildNodes while iterating it.
                List<XmlElement> testList = new List<XmlElement>();
                foreach (XmlNode c in urElement.ChildNodes)
                {
                    if (c is XmlElement element
                        && element.NodeType != XmlNodeType.Comment)
                    {
                        testList.Add(element);
                    }
                }
                foreach (XmlElement c in testList)
                {
                    XmlAttribute id = c.Attributes["ID"];

                    // Children are matched by element name plus ID. An element with a non-empty ID
                    // matches only the same ID; one without matches the first same-named element
                    // that has no ID attribute at all. For <Item ID="x"> the XPath is
                    // Item[@ID='x']; for <Item> it is Item[not(@ID)].
                    string path = (id != null && !string.IsNullOrEmpty(id.Value))
                        ? string.Format("{0}[@ID='{1}']", c.Name, id.Value)
                        : string.Format("{0}[not(@ID)]", c.Name);

                    // Number of attributes an element may carry and still count as an empty stub:
                    // 1 when an ID identifies it, otherwise 0.
                    int attributeCount = (id != null && !string.IsNullOrEmpty(id.Value)) ? 1 : 0;

                    XmlElement oldElement = orElement != null ? orElement.SelectSingleNode(path) as XmlElement : null;

                    // A default child that is missing from the edited document, or present there
                    // only as an empty stub, is written as a stub holding just its name and ID.
                    // MergeConfiguration removes the matching element when it meets such a stub,
                    // so the stub records a deletion.
                    if (oldElement == null || (!oldElement.HasChildNodes && oldElement.Attributes.Count == attributeCount))
                    {
                        XmlElement stubElement = newdocument.CreateElement(c.Name);
                        if (attributeCount > 0)
                        {
                            stubElement.SetAttribute("ID", id.Value);
                        }
                        urElement.ReplaceChild(stubElement, c);
                        changed = true;
                    }
                    else
                    {
                        // Unchanged children are queued for removal from the delta. Changed ones
                        // are replaced by a deep copy of the edited element, imported because the
                        // two nodes belong to different XmlDocument instances.
                        if (ElementsEqual(c, oldElement))
                        {
                            delList.Add(c);
                        }
                        else
                        {
                            urElement.ReplaceChild(newdocument.ImportNode(oldElement, true), c);
                            changed = true;
                        }
                    }
                }

                // Adds edited children that have no counterpart in the defaults. The queued
                // unchanged children are still present at this point, so the lookup finds them and
                // they are not appended a second time. For this reason delList is applied only
                // after this loop.
                if (orElement != null)
                {
                    foreach (XmlNode c in orElement.ChildNodes)
                    {
                        if (c is XmlElement element
                            && element.NodeType != XmlNodeType.Comment)
                        {
                            XmlAttribute id = element.Attributes["ID"];
                            string path = (id != null && !string.IsNullOrEmpty(id.Value))
                                ? string.Format("{0}[@ID='{1}']", element.Name, id.Value)
                                : string.Format("{0}[not(@ID)]", element.Name);

                            XmlElement oldElement = urElement.SelectSingleNode(path) as XmlElement;
                            if (oldElement == null)
                            {
                                urElement.AppendChild(newdocument.ImportNode(element, true));
                                changed = true;
                            }
                        }
                    }
                }

                foreach (XmlElement del in delList)
                {
                    urElement.RemoveChild(del);
                }

                // A null result tells WriteDocument to delete the stored file, so an edit that
                // restores the defaults also removes the override.
                if (!changed)
                {
                    newdocument = null;
                }
            }
        }

        /// <summary>
        /// Deep comparison used by GetDifference. Two elements are equal when their attribute and
        /// child-node counts match, their InnerText matches, their attribute values match ignoring
        /// case, and each child element of element1, found in element2 by name and ID, compares
        /// equal recursively. The counts include xmlns declarations, comments and text nodes, so an
        /// added comment makes otherwise equal elements differ.
        /// </summary>
        private static bool ElementsEqual(XmlElement element1, XmlElement element2)
        {
            // The same reference, including both being null, counts as equal.
            if (element1 == element2)
            {
                return true;
            }
            if (element1 == null || element2 == null)
            {
                return false;
            }

            if (element1.Attributes.Count != element2.Attributes.Count
                || element1.ChildNodes.Count != element2.ChildNodes.Count)
            {
                return false;
            }

            // InnerText joins all descendant text, so this cheap check catches most value changes
            // before the recursive walk.
            if (element1.InnerText != element2.InnerText)
            {
                return false;
            }

            //check root attributes
            foreach (XmlAttribute a in element1.Attributes)
            {
                if (a.Name != "xmlns")
                {
                    // GetAttribute returns an empty string for a missing attribute, so an
                    // attribute present only on element1 with a non-empty value fails the
                    // comparison.
                    string value2 = element2.GetAttribute(a.Name);
                    if ((string.IsNullOrEmpty(a.Value) && !string.IsNullOrEmpty(value2)) || a.Value.ToLower() != value2.ToLower())
                    {
                        return false;
                    }
                }
            }

            //check all child elements
            foreach (XmlNode c in element1.ChildNodes)
            {
                if (c is XmlElement element
                    && element.NodeType != XmlNodeType.Comment)
                {
                    XmlAttribute id = element.Attributes["ID"];

                    string path = (id != null && !string.IsNullOrEmpty(id.Value))
                        ? string.Format("{0}[@ID='{1}']", element.Name, id.Value)
                        : string.Format("{0}[not(@ID)]", element.Name);

                    // Only children of element1 are looked up in element2; extra children in
                    // element2 are caught by the child-count check above.
                    XmlElement oldElement = element2.SelectSingleNode(path) as XmlElement;
                    if (oldElement == null)
                    {
                        return false;
                    }
                    if (!ElementsEqual(element, oldElement))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion

        #region public static string MapLocationToPath(ELBERENStorageLocation location, string fileName)
        /// <summary>
        /// Resolves fileName against the folder of the given location through MapPath; an unlisted
        /// location value returns fileName unchanged. MapPath keeps any path containing ':' as it
        /// is, so an already mapped absolute path maps to itself. That happens when ReadData,
        /// WriteData and the program-data readers pass in a name they mapped earlier.
        /// </summary>
        public static string MapLocationToPath(ELBERENStorageLocation location, string fileName)
        {
            CheckAssemblySecurity();
            switch (location)
            {
                case ELBERENStorageLocation.Root: return MapPath(ELBERENEnvironment.RootPath, fileName);
                case ELBERENStorageLocation.Global: return MapPath(ELBERENEnvironment.ConfigurationPath, fileName);
                case ELBERENStorageLocation.ProgramData: return MapPath(ELBERENEnvironment.ProgramDataPath, fileName);
                case ELBERENStorageLocation.User: return MapPath(ELBERENEnvironment.UserPath, fileName);
                case ELBERENStorageLocation.Temp: return MapPath(ELBERENEnvironment.TempDataPath, fileName);
            }
            return fileName;
        }
        #endregion

        #region private static XmlDocument GetEmbeddedConfiguration(string name)
        /// <summary>
        /// Finds manifest resources whose lowercased name ends in "." plus the configuration name,
        /// with or without ".config", and combines them. The first matching resource with a root
        /// becomes the result, and the root children of every later match are appended to it. A
        /// dotted name is resolved as a type among the loaded assemblies, ignoring case, and only
        /// that type's assembly is searched, by its short type name. A name without a dot searches
        /// every loaded assembly. Returns null when nothing matches.
        /// </summary>
        private static XmlDocument GetEmbeddedConfiguration(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            XmlDocument doc = null;

            Assembly[] assemblies = null;
            string configurationName = null;
            // Example: "my.app.mainform" resolves to the type My.App.MainForm, so resources ending
            // in ".mainform" or ".mainform.config" in its assembly are used.
            if (name.IndexOf('.') >= 0)
            {
                assemblies = AppDomain.CurrentDomain.GetAssemblies();
                System.Type type = null;
                foreach (Assembly a in assemblies)
                {
                    string[] res = a.GetManifestResourceNames();
                    Type[] ass = a.GetTypes();
                    type = a.GetType(name, false, true);
                    if (type != null) break;
                }
                // An unresolvable dotted name throws ApplicationException here. GetConfiguration
                // and the other getters turn it into their own ApplicationException unless a
                // cached document already exists.
                if (type == null)
                {
                    Debugout("GetEmbeddedConfiguration error to AppEx: Unbekannter Type");
                    throw new ApplicationException(string.Format("Unbekannter Type '{0}'.", name));
                }
                configurationName = "." + type.Name.ToLower();
                Assembly assembly = type.Assembly;
                // For a type defined in a dynamic assembly, such as a generated subclass, the base
                // type's name and assembly are used instead, since dynamic assemblies are skipped
                // during the resource search below.
                if (assembly is System.Reflection.Emit.AssemblyBuilder)
                {
                    configurationName = "." + type.BaseType.Name.ToLower();
                    assembly = type.BaseType.Assembly;
                }

                // A name of the form "<outer type>.subcomponent.<inner>" also searches the
                // assembly of the outer type, ahead of the named type's own assembly, so that
                // assembly's resource becomes the base document. Example:
                // "app.mainform.subcomponent.grid" adds the assembly of App.MainForm in front.
                if (name.ToLower().IndexOf(".subcomponent.") > -1)
                {
                    int i = name.ToLower().IndexOf(".subcomponent.");
                    string subname = name.Substring(0, i);

                    assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    type = null;
                    foreach (Assembly a in assemblies)
                    {
                        type = a.GetType(subname, false, true);
                        if (type != null) break;
                    }
                    if (type == null)
                    {
                        Debugout("GetEmbeddedConfiguration error b to AppEx: Unbekannter Type");
                        throw new ApplicationException(string.Format("Unbekannter Type '{0}'.", subname));
                    }
                    Assembly subassembly = type.Assembly;
                    assemblies = new Assembly[] { subassembly, assembly };
                }
                else
                {
                    assemblies = new Assembly[] { assembly };
                }
            }
            else
            {
                assemblies = AppDomain.CurrentDomain.GetAssemblies();
                // Without a dot the name itself is the suffix. For example, "messages" matches a
                // resource named "Some.Namespace.Messages.config" in any loaded assembly.
                configurationName = "." + name.ToLower();
            }

            {
                string configFileName = configurationName + ".config";
                foreach (Assembly assembly in assemblies)
                {
                    if (assembly is System.Reflection.Emit.AssemblyBuilder) continue;
                    string[] resourceNames = assembly.GetManifestResourceNames();
                    foreach (string resourceName in resourceNames)
                    {
                        string lrName = resourceName.ToLower();
                        if(lrName != null)
                        {
                            // The leading dot in configurationName keeps "messages" from matching
                            // a resource named "usermessages.config". Both suffix forms are
                            // tested, so a resource may be embedded with or without the .config
                            // extension.
                            if (lrName.EndsWith(configurationName) || lrName.EndsWith(configFileName))
                            {
                                using (System.IO.Stream stream = assembly.GetManifestResourceStream(resourceName))
                                {
                                    if (stream != null)
                                    {
                                        XmlDocument newDoc = new XmlDocument();
                                        newDoc.Load(stream);
                                        if (newDoc.DocumentElement != null)
                                        {
                                            // The first document becomes the base. Later matches
                                            // contribute only their root's children, so their root
                                            // attributes, including sealed, are not taken over.
                                            if (doc == null)
                                            {
                                                doc = newDoc;
                                            }
                                            else
                                            {
                                                if (newDoc.DocumentElement != null)
                                                {
                                                    foreach (XmlNode childNode in newDoc.DocumentElement.ChildNodes)
                                                    {
                                                        doc.DocumentElement.AppendChild(doc.ImportNode(childNode, true));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return doc;
        }
        #endregion

        #region private static void MergeConfiguration(ref XmlDocument original, XmlDocument overload)
        /// <summary>
        /// Applies an override document over original in place. Root attributes are set, or removed
        /// when the override gives them an empty value. Each direct child element of the override
        /// replaces the original child with the same name and ID, is appended when none exists, or
        /// deletes it when the override child is an empty stub. A stub has no children and no
        /// attributes other than ID and xmlns; a stub with no counterpart is ignored. Only the top
        /// level is merged.
        /// </summary>
        private static void MergeConfiguration(ref XmlDocument original, XmlDocument overload)
        {
            // A missing or rootless override leaves original untouched, which is how absent
            // global, program-data or user files drop out of the layering.
            if (overload == null || overload.DocumentElement == null) return;

            // With no original, the override object itself becomes the result, so later merges
            // modify that loaded document.
            if (original == null)
            {
                original = overload;
                return;
            }

            // An original without a root gets an empty root named after the override's root, so
            // the attribute and child steps below have somewhere to write.
            if (original.DocumentElement == null)
            {
                original.AppendChild(original.CreateElement(overload.DocumentElement.Name));
            }

            foreach (XmlAttribute attribute in overload.DocumentElement.Attributes)
            {
                if (attribute.Name != "xmlns")
                {
                    if (string.IsNullOrEmpty(attribute.Value))
                    {
                        original.DocumentElement.RemoveAttribute(attribute.Name);
                    }
                    else
                    {
                        original.DocumentElement.SetAttribute(attribute.Name, attribute.Value);
                    }
                }
            }

            foreach (XmlNode node in overload.DocumentElement.ChildNodes)
            {
                if (node is XmlElement && node.NodeType != XmlNodeType.Comment)
                {
                    XmlElement element = (XmlElement)node;
                    XmlAttribute idAttribute = element.Attributes["ID"];
                    // Same key as in GetDifference: Item[@ID='x'] for a non-empty ID,
                    // Item[not(@ID)] otherwise.
                    string path = (idAttribute != null && idAttribute.Value != "")
                        ? string.Format("{0}[@ID='{1}']", element.Name, idAttribute.Value)
                        : string.Format("{0}[not(@ID)]", element.Name);
                    XmlElement contained = original.DocumentElement.SelectSingleNode(path) as XmlElement;
                    // Counts the attributes that do not count as content: ID when present, even if
                    // empty, and an xmlns declaration. Example: <Item ID="x"/> has 1 attribute
                    // against an idAttrCount of 1, so it is a stub; <Item ID="x" Value="5"/> has 2
                    // and counts as content.
                    int idAttrCount = idAttribute == null ? 0 : 1;
                    if (element.HasAttribute("xmlns")) idAttrCount++;

                    if (contained == null)
                    {
                        // A stub with no counterpart has nothing to delete and is dropped.
                        if (element.Attributes.Count > idAttrCount || element.HasChildNodes)
                        {
                            original.DocumentElement.AppendChild(original.ImportNode(element, true));
                        }
                    }
                    else
                    {
                        if (element.Attributes.Count <= idAttrCount && !element.HasChildNodes)
                        {
                            original.DocumentElement.RemoveChild(contained);
                        }
                        else
                        {
                            // The whole original child is swapped for a copy of the override
                            // child, so any child elements that the override leaves out are lost.
                            // An override therefore has to carry the complete element.
                            original.DocumentElement.ReplaceChild(original.ImportNode(element, true), contained);
                        }
                    }
                }
            }

        }
        #endregion

        #region private static void GetZipAndUseFromNode(ref string zip, ref string use, XmlNode node)
        /// <summary>
        /// Copies the Use and Zip attributes of node into use and zip when they are present, and
        /// leaves them unchanged otherwise. Calling it on successively more specific nodes
        /// therefore lets each node override only what it sets. A null node changes nothing.
        /// </summary>
        private static void GetZipAndUseFromNode(ref string zip, ref string use, XmlNode node)
        {
            if (node == null) return;

            foreach (XmlAttribute at in node.Attributes)
            {
                switch (at.Name)
                {
                    case "Use":
                        use = at.Value;
                        break;
                    case "Zip":
                        zip = at.Value;
                        break;
                }
            }
        }
        #endregion

        #region private static XmlDocument GetGlobalConfiguration(string name)
        /// <summary>
        /// Reads the global override file for name from the Global location. For a dotted name only
        /// the part after the last dot is used, so "my.app.mainform" reads "mainform.config".
        /// </summary>
        private static XmlDocument GetGlobalConfiguration(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;

            return ReadDocument(ELBERENStorageLocation.Global, GetConfigFilename(name));
        }
        #endregion

        #region private static XmlDocument GetProgramDataConfiguration(string name)
        /// <summary>
        /// Reads the program-data override layer. For a dotted name the type is looked up only to
        /// choose the folder; the file name is mapped into that folder here and mapped again inside
        /// ReadDocument, where a path containing ':' passes through unchanged. The type may be null
        /// when no loaded assembly defines it.
        /// </summary>
        private static XmlDocument GetProgramDataConfiguration(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;

            string filename = GetConfigFilename(name);
            if (name.IndexOf('.') > 0)
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                System.Type type = null;

                foreach (Assembly a in assemblies)
                {
                    type = a.GetType(name, false, true);
                    if (type != null) break;
                }
                filename = MapPath(GetProgramDataPath(type), GetConfigFilename(name));
            }

            return ReadDocument(ELBERENStorageLocation.ProgramData, filename);
        }
        #endregion

        #region private static XmlDocument GetProgramDataData(string name)
        /// <summary>
        /// Same lookup as GetProgramDataConfiguration, but for the ".data" file that GetUser2Datas
        /// layers over its root configuration.
        /// </summary>
        private static XmlDocument GetProgramDataData(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;

            string filename = GetDataFilename(name);
            if (name.IndexOf('.') > 0)
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                System.Type type = null;

                foreach (Assembly a in assemblies)
                {
                    type = a.GetType(name, false, true);
                    if (type != null) break;
                }
                filename = MapPath(GetProgramDataPath(type), GetDataFilename(name));
            }

            return ReadDocument(ELBERENStorageLocation.ProgramData, filename);
        }
        #endregion

        #region private static XmlDocument GetUserDataConfiguration(string name)
        /// <summary>
        /// Same lookup as GetProgramDataConfiguration, but in the User location, giving the
        /// per-user layer of GetUserConfiguration.
        /// </summary>
        private static XmlDocument GetUserDataConfiguration(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;

            string filename = GetConfigFilename(name);
            if (name.IndexOf('.') > 0)
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                System.Type type = null;

                foreach (Assembly a in assemblies)
                {
                    type = a.GetType(name, false, true);
                    if (type != null) break;
                }
                filename = MapPath(GetUserPath(type), GetConfigFilename(name));
            }

            return ReadDocument(ELBERENStorageLocation.User, filename);
        }
        #endregion

        #region public static ELBERENStorageEncryption GetEncryption(string filename)
        /// <summary>
        /// Decides the encryption using only the embedded ELBERENCoreStorage configuration, without
        /// any global or program-data override of it. GetEmbeddedConfiguration scans the loaded
        /// assemblies again on each call, so every read or write that uses this overload repeats
        /// that search.
        /// </summary>
        public static ELBERENStorageEncryption GetEncryption(string filename)
        {
            return GetEncryption(filename, GetEmbeddedConfiguration("ELBERENCoreStorage"));
        }
        #endregion

        #region public static ELBERENStorageEncryption GetEncryption(string filename, XmlDocument config)
        public static ELBERENStorageEncryption GetEncryption(string filename, XmlDocument config)
        {
            CheckAssemblySecurity();

            string use, zip;
            use = zip = "";
            bool isTemp = false;
            string scope, fn;

            // The prefix tests run in a fixed order: the temp folder before the user folder, and
            // the root folder last. When folders are nested, a path therefore takes the more
            // specific scope. Comparison ignores case.
            if (filename.StartsWith(ELBERENEnvironment.ConfigurationPath, StringComparison.CurrentCultureIgnoreCase))
            {
                scope = "Global";
                int l = ELBERENEnvironment.ConfigurationPath.Length;
                fn = filename.Substring(l, filename.Length - l);
            }
            else if (filename.StartsWith(ELBERENEnvironment.ProgramDataPath, StringComparison.CurrentCultureIgnoreCase))
            {
                scope = "ProgramData";
                int l = ELBERENEnvironment.ProgramDataPath.Length;
                fn = filename.Substring(l, filename.Length - l);
            }
            else if (filename.StartsWith(ELBERENEnvironment.TempDataPath, StringComparison.CurrentCultureIgnoreCase))
            {
                // Temp files use the User rules; isTemp later turns a User result into Temp.
                scope = "User";
                isTemp = true;
                int l = ELBERENEnvironment.TempDataPath.Length;
                fn = filename.Substring(l, filename.Length - l);
            }
            else if (filename.StartsWith(ELBERENEnvironment.UserPath, StringComparison.CurrentCultureIgnoreCase))
            {
                scope = "User";
                int l = ELBERENEnvironment.UserPath.Length;
                fn = filename.Substring(l, filename.Length - l);
            }
            else if (filename.StartsWith(ELBERENEnvironment.RootPath, StringComparison.CurrentCultureIgnoreCase))
            {
                scope = "Root";
                int l = ELBERENEnvironment.RootPath.Length;
                fn = filename.Substring(l, filename.Length - l);
            }
            else
            {
                //no scope found — no encryption
                return ELBERENStorageEncryption.None;
            }

            // A scope with no Encryption section is a configuration error and throws, whereas a
            // path outside all known folders has already returned None above.
            XmlNode encryption = config.SelectSingleNode("//Encryption[@ID='" + scope + "']");

            if (encryption == null)
            {
                Debugout("GetEncryption error to AppEx: Fehler beim lesen der Konfiguration");
                throw new ApplicationException(
                    string.Format("Fehler beim lesen der Konfiguration für '{0}'.", "ELBERENCoreStorage"));
            }

            // Both separator characters are accepted when splitting, but the directory walk below
            // splits only on DirectorySeparatorChar.
            char[] trimmer = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

            bool found = false;

            // Directories marked ForAllSubs apply to everything below them and are checked before
            // the ordinary walk.
            XmlNodeList dirList = encryption.SelectNodes("child::Directory[@ForAllSubs='True']");
            if (dirList.Count != 0)
            {
                // Example: fn "\a\b\x.config" splits into ["a","b","x.config"], and a rule with
                // Path "a\b" splits into ["a","b"]. The rule matches at i = 0, so the file takes
                // that rule's Use and Zip. The last segment is the file name and is never
                // compared. A rule may match starting at any segment of the path, not only the
                // first.
                string[] path = fn.Split(trimmer, StringSplitOptions.RemoveEmptyEntries);
                int length = 0;
                foreach (XmlNode dir in dirList)
                {
                    bool inside = false;
                    string[] pathinside = dir.Attributes["Path"].Value.Split(trimmer, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < path.Length - 1 && !inside; i++)
                    {
                        int i2 = 0;
                        if (path[i].Equals(pathinside[i2], StringComparison.CurrentCultureIgnoreCase))
                        {
                            i2++;
                            inside = true;
                            for (int i1 = i + 1; i2 < pathinside.Length; i1++, i2++)
                            {
                                if (i1 >= path.Length - 1 || !path[i1].Equals(pathinside[i2], StringComparison.CurrentCultureIgnoreCase))
                                {
                                    inside = false;
                                    break;
                                }
                            }
                        }
                    }
                    // When several rules contain the path, the one with the longest Path string is
                    // kept, for example "a\b" (3 characters) over "a" (1).
                    if (inside)
                    {
                        found = true;
                        int l = dir.Attributes["Path"].Value.Length;
                        if (l > length)
                        {
                            encryption = dir;
                            length = l;
                        }
                    }
                }
                // Runs even when no rule matched, in which case encryption is still the scope
                // node. The walk below then reads the same attributes again as its starting point.
                GetZipAndUseFromNode(ref zip, ref use, encryption);
            }

            if (!found)
            {
                // Ordinary walk. relPath shrinks from the front as matching Directory nodes are
                // entered. The loop ends once only the file name is left or when no nested
                // Directory matches.
                string fileName = Path.GetFileName(fn);
                string relPath = fn.Trim(trimmer);
                XmlNode child = null;
                bool rootnode = false;
                while (fileName.Length != relPath.Length)
                {
                    GetZipAndUseFromNode(ref zip, ref use, encryption);
                    string dirName = relPath;
                    // Tries the longest directory prefix first. For relPath "a\b\x.config" it
                    // looks for Directory[@Path='a\b'], then Directory[@Path='a'], so a Path value
                    // may span several segments. When no separator remains, the current node is
                    // kept and the walk stops.
                    do
                    {
                        int ind = dirName.LastIndexOf(Path.DirectorySeparatorChar);
                        if (ind == 0 || ind == -1)
                        {
                            //rootnode found
                            rootnode = true;
                            child = encryption;
                            break;
                        }
                        dirName = dirName.Substring(0, ind);
                        child = encryption.SelectSingleNode("child::Directory[@Path='" + dirName + "']");
                    } while (child == null);
                    if (rootnode) break;
                    rootnode = false;
                    encryption = child;
                    child = null;
                    // Drops the matched prefix and its separator: relPath "a\b\x.config" with
                    // dirName "a" becomes "b\x.config".
                    relPath = relPath.Substring(dirName.Length + 1, relPath.Length - dirName.Length - 1);
                }
                // Later reads override earlier ones. The innermost Directory is read first, then a
                // File rule for the extension such as FileName="*.config", then a File rule for
                // the exact name. The exact name is compared in lower case through translate,
                // which folds only the letters A to Z.
                GetZipAndUseFromNode(ref zip, ref use, encryption);
                child = encryption.SelectSingleNode("child::File[@FileName='*" + Path.GetExtension(fn) + "']");
                GetZipAndUseFromNode(ref zip, ref use, child);
                child = encryption.SelectSingleNode("child::File[translate(@FileName, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='" + fileName.ToLower() + "']");
                GetZipAndUseFromNode(ref zip, ref use, child);
            }

            // Use must spell an ELBERENStorageEncryption member exactly, because this Enum.Parse
            // overload is case-sensitive. If no node on the path set Use, it is still empty and
            // Enum.Parse throws ArgumentException.
            ELBERENStorageEncryption ret = (ELBERENStorageEncryption)Enum.Parse(typeof(ELBERENStorageEncryption), use);
            if (ret == ELBERENStorageEncryption.User)
            {
                if (isTemp)
                {
                    ret = ELBERENStorageEncryption.Temp;
                }
            }
            // Only the value "GZip" adds compression; any other Zip value leaves the mode
            // unchanged. Example: Use="User" and Zip="GZip" on a temp file give Temp | GZip.
            switch (zip)
            {
                case "GZip":
                    ret |= ELBERENStorageEncryption.GZip;
                    break;
            }
            return ret;
        }
        #endregion

        #region public static string GetProgramDataPath(Type type)
        /// <summary>
        /// Both branches return the program-data root, so callers may pass the null type they get
        /// when a name resolves to no loaded type.
        /// </summary>
        public static string GetProgramDataPath(Type type)
        {
            CheckAssemblySecurity();
            if (type == null)
            {
                return ELBERENEnvironment.ProgramDataPath;
            }
            else
            {
                return ELBERENEnvironment.ProgramDataPath;
            }
        }
        #endregion

        #region public static string GetUserPath(Type type)

        /// <summary>
        /// Returns the user root whether or not the type could be resolved.
        /// </summary>
        public static string GetUserPath(Type type)
        {
            CheckAssemblySecurity();
            if (type == null)
            {
                return ELBERENEnvironment.UserPath;
            }
            return ELBERENEnvironment.UserPath;
        }
        #endregion

        #region private static bool IsSealed(XmlDocument doc)
        /// <summary>
        /// A document is sealed when its root has sealed="true", ignoring case and surrounding
        /// spaces; null or rootless documents are not sealed. A sealed layer stops later layers
        /// from being merged over it and makes the Write methods refuse to save.
        /// </summary>
        private static bool IsSealed(XmlDocument doc)
        {

            if (doc == null || doc.DocumentElement == null) return false;
            string sealed_ = doc.DocumentElement.GetAttribute("sealed");
            return !string.IsNullOrEmpty(sealed_) && sealed_.ToLower().Trim() == "true";
        }
        #endregion


        /// <summary>
        /// Returns the cached configuration for name, or builds it from three layers merged in
        /// order by MergeConfiguration: embedded resources, the global file, then the program-data
        /// file. A sealed layer ends the chain. When no layer exists, an empty
        /// &lt;Configuration/&gt; document is cached instead, so a non-empty name yields either a
        /// document or an exception. The returned document is the cached object itself.
        /// </summary>
        public static XmlDocument GetConfiguration(string name)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(name)) return null;
            // Names are case-insensitive, so "My.App" and " my.app " share one cache entry and one
            // set of files.
            name = name.ToLower().Trim();

            XmlDocument list;
            // The cache read takes no lock. Two threads that miss at the same time both build the
            // document, and the later store replaces the earlier one.
            if (Configurations.TryGetValue(name, out list))
            {
                return list;
            }

            try
            {
                list = GetEmbeddedConfiguration(name);
                if (!IsSealed(list))
                {
                    XmlDocument sub = GetGlobalConfiguration(name);
                    MergeConfiguration(ref list, sub);
                    // A sealed global file stops the program-data file from being read at all.
                    if (!IsSealed(sub))
                    {
                        sub = IsSealed(list) ? null : GetProgramDataConfiguration(name);
                        MergeConfiguration(ref list, sub);
                    }
                }
                // When no layer is found, an empty root named Configuration is used, so GetElement
                // and SetValue have a root to work on.
                if (list == null)
                {
                    list = new XmlDocument();
                    list.AppendChild(list.CreateElement("Configuration"));
                }
                // Stores under a lock on the dictionary, the same object that ResetConfiguration
                // and ResetMessages lock.
                lock (Configurations)
                {
                    Configurations[name] = list;
                }
                return list;
            }
            catch(Exception ex)
            {
                Debugout("GetConfiguration pre ex:" + ex.Message);
                // A failure still returns a document if another call cached one meanwhile.
                // Otherwise the cause is logged and replaced by an ApplicationException naming the
                // configuration.
                if (Configurations.TryGetValue(name, out list))
                {
                    return list;
                }
                Debugout("GetConfiguration Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Lesen der Konfiguration '{0}'.", name));
            }
        }

        #region public static XmlDocument GetUserConfiguration(string name)
        /// <summary>
        /// Same layering and caching as GetConfiguration, but the third layer is the per-user file
        /// from GetUserDataConfiguration. The result goes into UserConfigurations, which
        /// GetUser2Configuration shares.
        /// </summary>
        public static XmlDocument GetUserConfiguration(string name)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(name)) return null;
            name = name.ToLower().Trim();

            XmlDocument list;
            if (UserConfigurations.TryGetValue(name, out list))
            {
                return list;
            }

            try
            {
                list = GetEmbeddedConfiguration(name);
                if (!IsSealed(list))
                {
                    XmlDocument sub = GetGlobalConfiguration(name);
                    MergeConfiguration(ref list, sub);
                    if (!IsSealed(sub))
                    {
                        sub = IsSealed(list) ? null : GetUserDataConfiguration(name);
                        MergeConfiguration(ref list, sub);
                    }
                }
                if (list == null)
                {
                    list = new XmlDocument();
                    list.AppendChild(list.CreateElement("Configuration"));
                }
                lock (UserConfigurations)
                {
                    UserConfigurations[name] = list;
                }
                return list;
            }
            catch(Exception ex)
            {
                Debugout("GetUserConfiguration pre ex:" + ex.Message);
                if (UserConfigurations.TryGetValue(name, out list))
                {
                    return list;
                }
                Debugout("GetUserConfiguration Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Lesen der User Konfiguration '{0}'.", name));
            }
        }
        #endregion

        #region public static XmlDocument GetUser2Configuration(string name, string rootname)
        /// <summary>
        /// Builds a document cached under name from the defaults of rootname. The embedded and
        /// global layers are looked up by rootname, while the third layer is the program-data file
        /// of name. Example: name "report1" with rootname "reports" merges the embedded and global
        /// "reports" configuration with program-data "report1.config". Because the cache is
        /// UserConfigurations, a name used both here and in GetUserConfiguration returns whichever
        /// document was stored first.
        /// </summary>
        public static XmlDocument GetUser2Configuration(string name, string rootname)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(rootname)) return null;
            name = name.ToLower().Trim();

            XmlDocument list;
            if (UserConfigurations.TryGetValue(name, out list))
            {
                return list;
            }

            // rootname is normalized only after the cache check, so a cache hit ignores it
            // entirely; the first call for a name fixes which rootname it was built from.
            rootname = rootname.ToLower().Trim();

            try
            {
                list = GetEmbeddedConfiguration(rootname);
                if (!IsSealed(list))
                {
                    XmlDocument sub = GetGlobalConfiguration(rootname);
                    MergeConfiguration(ref list, sub);
                    if (!IsSealed(sub))
                    {
                        sub = IsSealed(list) ? null : GetProgramDataConfiguration(name);
                        MergeConfiguration(ref list, sub);
                    }
                }
                if (list == null)
                {
                    list = new XmlDocument();
                    list.AppendChild(list.CreateElement("Configuration"));
                }
                lock (UserConfigurations)
                {
                    UserConfigurations[name] = list;
                }
                return list;
            }
            catch(Exception ex)
            {
                Debugout("GetUser2Configuration pre ex:" + ex.Message);
                if (UserConfigurations.TryGetValue(name, out list))
                {
                    return list;
                }
                Debugout("GetUser2Configuration Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Lesen der User2 Konfiguration '{0}' '{1}'.", name, rootname));
            }
        }
        #endregion

        #region public static XmlDocument GetUser2Datas(string name, string rootname)
        /// <summary>
        /// Like GetUser2Configuration, but the third layer is the ".data" file of name and the
        /// cache is UserDatas.
        /// </summary>
        public static XmlDocument GetUser2Datas(string name, string rootname)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(rootname)) return null;
            name = name.ToLower().Trim();

            XmlDocument list;
            if (UserDatas.TryGetValue(name, out list))
            {
                return list;
            }

            rootname = rootname.ToLower().Trim();

            try
            {
                list = GetEmbeddedConfiguration(rootname);
                if (!IsSealed(list))
                {
                    XmlDocument sub = GetGlobalConfiguration(rootname);
                    MergeConfiguration(ref list, sub);
                    if (!IsSealed(sub))
                    {
                        sub = IsSealed(list) ? null : GetProgramDataData(name);
                        MergeConfiguration(ref list, sub);
                    }
                }
                if (list == null)
                {
                    list = new XmlDocument();
                    list.AppendChild(list.CreateElement("Configuration"));
                }
                lock (UserDatas)
                {
                    UserDatas[name] = list;
                }
                return list;
            }
            catch(Exception ex)
            {
                Debugout("GetUser2Datas pre ex:" + ex.Message);
                if (UserDatas.TryGetValue(name, out list))
                {
                    return list;
                }
                Debugout("GetUser2Datas Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Lesen der User2 Daten '{0}' '{1}'.", name, rootname));
            }
        }
        #endregion

        #region public static XmlDocument GetDefaultConfiguration(string name)
        /// <summary>
        /// Returns only the embedded layer, built fresh on each call and never cached, so it shows
        /// the shipped defaults regardless of any global or program-data override. An empty
        /// &lt;Configuration/&gt; stands in when no resources exist.
        /// </summary>
        public static XmlDocument GetDefaultConfiguration(string name)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(name)) return null;

            try
            {
                name = name.ToLower().Trim();
                XmlDocument list = GetEmbeddedConfiguration(name);
                if (list == null)
                {
                    list = new XmlDocument();
                    list.AppendChild(list.CreateElement("Configuration"));
                }
                return list;
            }
            catch (Exception ex)
            {
                Debugout("GetDefaultConfiguration Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Lesen der Standardkonfiguration '{0}'.", name), ex);
            }
        }
        #endregion

        #region public static void ResetConfiguration()
        /// <summary>
        /// Drops every cached configuration so that the next GetConfiguration reloads all layers.
        /// Documents already handed out stay as they are, and the user and data caches are kept.
        /// </summary>
        public static void ResetConfiguration()
        {
            CheckAssemblySecurity();
            try
            {
                lock (Configurations)
                {
                    Configurations.Clear();
                }
            }
            catch (Exception ex)
            {
                Debugout("ResetConfiguration Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException("Fehler beim Zurücksetzen der Konfiguration.", ex);
            }
        }
        #endregion

        #region public static void ResetMessages()
        /// <summary>
        /// Drops only the "messages" entry, the lowercased key that GetConfiguration("Messages")
        /// uses, so that one configuration is rebuilt on next access.
        /// </summary>
        public static void ResetMessages()
        {
            CheckAssemblySecurity();
            try
            {
                lock (Configurations)
                {
                    Configurations.Remove("messages");
                }
            }
            catch (Exception ex)
            {
                Debugout("ResetMessages Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException("Fehler beim Zurücksetzen der Konfiguration.", ex);
            }
        }
        #endregion

        #region public static void WriteConfiguration(string name, XmlDocument document)
        /// <summary>
        /// Serializes the four document-taking Write methods, each of which rebuilds the defaults,
        /// diffs and writes a file. The readers do not take this lock.
        /// </summary>
        static object File_Lock = new object();
        /// <summary>
        /// Saves document as the program-data override of name. It caches document first, rebuilds
        /// the defaults from the embedded and global layers and refuses to save when they are
        /// sealed. It then reduces the defaults to the delta against document with GetDifference
        /// and writes that delta, or deletes the file when the delta is null. GetConfiguration,
        /// merging the delta over those same defaults, then rebuilds the edited root attributes and
        /// children.
        /// </summary>
        public static void WriteConfiguration(string name, XmlDocument document)
        {
            CheckAssemblySecurity();
            try
            {
                if (string.IsNullOrEmpty(name)) return;
                XmlDocument orgDoc;

                lock (File_Lock)
                {
                    if (document == null)
                    {
                        // A null document becomes an empty one. GetDifference then turns every
                        // default child into a stub and blanks every default root attribute,
                        // recording them all as deleted.
                        document = new XmlDocument();
                    }

                    name = name.ToLower().Trim();
                    // The cache is updated before the sealed check and the write, so even a failed
                    // save leaves document as the cached configuration.
                    Configurations[name] = document;

                    XmlDocument ufile = GetEmbeddedConfiguration(name);
                    orgDoc = ufile;
                    // Only the embedded and global layers form the baseline, being the layers
                    // below the file that is written.
                    if (!IsSealed(ufile))
                    {
                        XmlDocument subdoc = GetGlobalConfiguration(name);
                        MergeConfiguration(ref orgDoc, subdoc);
                    }

                    if (IsSealed(orgDoc))
                    {
                        Debugout("WriteConfiguration to AppEx Konfiguration ist schreibgeschützt.");
                        throw new ApplicationException("Konfiguration ist schreibgeschützt.");
                    }

                    // With no defaults at all, GetDifference receives a rootless document and
                    // returns document itself, so the whole configuration is written.
                    if (orgDoc == null)
                    {
                        orgDoc = new XmlDocument();
                    }

                    GetDifference(ref orgDoc, document);

                    string fileName = GetConfigFilename(name);
                    // For a dotted name the target folder comes from GetProgramDataPath;
                    // WriteDocument maps the resulting full path again, and a path containing ':'
                    // stays unchanged.
                    if (name.IndexOf('.') > 0)
                    {
                        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        System.Type type = null;

                        foreach (Assembly a in assemblies)
                        {
                            type = a.GetType(name, false, true);
                            if (type != null) break;
                        }
                        fileName = MapPath(GetProgramDataPath(type), GetConfigFilename(name));
                    }
                    WriteDocument(ELBERENStorageLocation.ProgramData, fileName, orgDoc);
                }
            }
            catch (Exception ex)
            {
                Debugout("WriteConfiguration Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Schreiben der Konfiguration '{0}'.", name), ex);
            }
        }
        #endregion

        #region public static void WriteUserConfiguration(string name, XmlDocument document)
        /// <summary>
        /// Counterpart of WriteConfiguration for the per-user layer. It uses the same baseline and
        /// diff, but the cache is UserConfigurations and the file goes to the User location, where
        /// GetUserConfiguration reads it.
        /// </summary>
        public static void WriteUserConfiguration(string name, XmlDocument document)
        {
            CheckAssemblySecurity();
            try
            {
                if (string.IsNullOrEmpty(name)) return;
                XmlDocument orgDoc;
                lock (File_Lock)
                {
                    if (document == null)
                    {
                        document = new XmlDocument();
                    }

                    name = name.ToLower().Trim();
                    UserConfigurations[name] = document;

                    XmlDocument ufile = GetEmbeddedConfiguration(name);
                    orgDoc = ufile;
                    if (!IsSealed(ufile))
                    {
                        XmlDocument subdoc = GetGlobalConfiguration(name);
                        MergeConfiguration(ref orgDoc, subdoc);
                    }

                    if (IsSealed(orgDoc))
                    {
                        Debugout("WriteUserConfiguration to AppEx Konfiguration ist schreibgeschützt.");
                        throw new ApplicationException("Konfiguration ist schreibgeschützt.");
                    }

                    if (orgDoc == null)
                    {
                        orgDoc = new XmlDocument();
                    }

                    GetDifference(ref orgDoc, document);

                    string fileName = GetConfigFilename(name);
                    if (name.IndexOf('.') > 0)
                    {
                        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        System.Type type = null;

                        foreach (Assembly a in assemblies)
                        {
                            type = a.GetType(name, false, true);
                            if (type != null) break;
                        }
                        fileName = MapPath(GetUserPath(type), GetConfigFilename(name));
                    }
                    WriteDocument(ELBERENStorageLocation.User, fileName, orgDoc);
                }
            }
            catch (Exception ex)
            {
                Debugout("WriteUserConfiguration Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Schreiben der Konfiguration '{0}'.", name), ex);
            }
        }
        #endregion

        #region public static void WriteUser2Configuration(string name, XmlDocument document, string rootname)
        /// <summary>
        /// Saves the program-data file of name as a delta against the embedded and global layers of
        /// rootname, matching how GetUser2Configuration builds the document.
        /// </summary>
        public static void WriteUser2Configuration(string name, XmlDocument document, string rootname)
        {
            CheckAssemblySecurity();
            try
            {
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(rootname)) return;
                XmlDocument orgDoc;
                lock (File_Lock)
                {
                    if (document == null)
                    {
                        document = new XmlDocument();
                    }

                    name = name.ToLower().Trim();
                    UserConfigurations[name] = document;

                    rootname = rootname.ToLower().Trim();

                    XmlDocument ufile = GetEmbeddedConfiguration(rootname);
                    orgDoc = ufile;
                    if (!IsSealed(ufile))
                    {
                        XmlDocument subdoc = GetGlobalConfiguration(rootname);
                        MergeConfiguration(ref orgDoc, subdoc);
                    }

                    if (IsSealed(orgDoc))
                    {
                        Debugout("WriteUser2Configuration to AppEx Konfiguration ist schreibgeschützt.");
                        throw new ApplicationException("User2 Konfiguration ist schreibgeschützt.");
                    }

                    if (orgDoc == null)
                    {
                        orgDoc = new XmlDocument();
                    }

                    GetDifference(ref orgDoc, document);

                    string fileName = GetConfigFilename(name);
                    if (name.IndexOf('.') > 0)
                    {
                        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        System.Type type = null;

                        foreach (Assembly a in assemblies)
                        {
                            type = a.GetType(name, false, true);
                            if (type != null) break;
                        }
                        fileName = MapPath(GetProgramDataPath(type), GetConfigFilename(name));
                    }

                    WriteDocument(ELBERENStorageLocation.ProgramData, fileName, orgDoc);
                }
            }
            catch (Exception ex)
            {
                Debugout("WriteUser2Configuration Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Schreiben der User2 Konfiguration '{0}' '{1}'.", name, rootname), ex);
            }
        }
        #endregion

        #region public static void WriteUser2Datas(string name, XmlDocument document, string rootname)
        /// <summary>
        /// Same as WriteUser2Configuration, but it writes the ".data" file of name and caches in
        /// UserDatas, matching GetUser2Datas.
        /// </summary>
        public static void WriteUser2Datas(string name, XmlDocument document, string rootname)
        {
            CheckAssemblySecurity();
            try
            {
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(rootname)) return;
                XmlDocument orgDoc;
                lock (File_Lock)
                {
                    if (document == null)
                    {
                        document = new XmlDocument();
                    }

                    name = name.ToLower().Trim();
                    UserDatas[name] = document;

                    rootname = rootname.ToLower().Trim();

                    XmlDocument ufile = GetEmbeddedConfiguration(rootname);
                    orgDoc = ufile;
                    if (!IsSealed(ufile))
                    {
                        XmlDocument subdoc = GetGlobalConfiguration(rootname);
                        MergeConfiguration(ref orgDoc, subdoc);
                    }

                    if (IsSealed(orgDoc))
                    {
                        Debugout("WriteUser2Datas to AppEx Konfiguration ist schreibgeschützt.");
                        throw new ApplicationException("User2 Konfiguration ist schreibgeschützt.");
                    }

                    if (orgDoc == null)
                    {
                        orgDoc = new XmlDocument();
                    }

                    GetDifference(ref orgDoc, document);

                    string fileName = GetDataFilename(name);
                    if (name.IndexOf('.') > 0)
                    {
                        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        System.Type type = null;

                        foreach (Assembly a in assemblies)
                        {
                            type = a.GetType(name, false, true);
                            if (type != null) break;
                        }
                        fileName = MapPath(GetProgramDataPath(type), GetDataFilename(name));
                    }
                    WriteDocument(ELBERENStorageLocation.ProgramData, fileName, orgDoc);
                }
            }
            catch (Exception ex)
            {
                Debugout("WriteUser2Datas Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Schreiben der User2 Konfiguration '{0}' '{1}'.", name, rootname), ex);
            }
        }
        #endregion

        #region public static void WriteDocument(ELBERENStorageLocation location, string fileName, XmlDocument document)
        /// <summary>
        /// Writes document to the mapped path through ELBERENStream, using the encryption chosen
        /// for that path, and creates missing folders first. A null or rootless document deletes
        /// the file instead, which is how an empty delta from the Write methods removes an
        /// override.
        /// </summary>
        public static void WriteDocument(ELBERENStorageLocation location, string fileName, XmlDocument document)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(fileName)) return;
            try
            {
                fileName = MapLocationToPath(location, fileName);

                // Encryption is resolved from the final full path before any file is touched, so a
                // missing Encryption section fails the call without deleting or writing anything.
                ELBERENStorageEncryption enc = GetEncryption(fileName);

                if (document == null || document.DocumentElement == null)
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                else
                {
                    string dirName = Path.GetDirectoryName(fileName);
                    if (!Directory.Exists(dirName))
                    {
                        Directory.CreateDirectory(dirName);
                    }

                    using (ELBERENStream stream = new ELBERENStream(fileName, enc))
                    {
                        document.Save(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Debugout("WriteDocument Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Dokument '{0}' in '{1}' konnte nicht geschrieben werden.", fileName, location.ToString()), ex);
            }
        }
        #endregion

        #region public static void WriteConfiguration(string name)
        /// <summary>
        /// Saves the cached configuration of name; a name that was never loaded or written is not
        /// cached, and then nothing happens. GetConfiguration here returns the cached document
        /// itself, including edits made through SetValue.
        /// </summary>
        public static void WriteConfiguration(string name)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(name)) return;
            name = name.ToLower().Trim();
            if (Configurations.ContainsKey(name))
            {
                WriteConfiguration(name, GetConfiguration(name));
            }
        }
        #endregion

        #region public static void WriteUserConfiguration(string name)
        /// <summary>
        /// Same for the user cache: only a cached name is saved, and GetUserConfiguration returns
        /// that cached document.
        /// </summary>
        public static void WriteUserConfiguration(string name)
        {
            if (string.IsNullOrEmpty(name)) return;
            name = name.ToLower().Trim();
            if (UserConfigurations.ContainsKey(name))
            {
                WriteUserConfiguration(name, GetUserConfiguration(name));
            }
        }
        #endregion

        #region public static void WriteUser2Configuration(string name, string rootname)
        /// <summary>
        /// Checks UserConfigurations for name, then saves the cached document as a delta against
        /// the rootname given in this call.
        /// </summary>
        public static void WriteUser2Configuration(string name, string rootname)
        {
            if (string.IsNullOrEmpty(name)) return;
            name = name.ToLower().Trim();
            if (UserConfigurations.ContainsKey(name))
            {
                WriteUser2Configuration(name, GetUser2Configuration(name, rootname), rootname);
            }
        }
        #endregion

        #region public static void WriteUser2Datas(string name, string rootname)
        /// <summary>
        /// Checks UserDatas for name, then saves the cached data document as a delta against the
        /// rootname given in this call.
        /// </summary>
        public static void WriteUser2Datas(string name, string rootname)
        {
            if (string.IsNullOrEmpty(name)) return;
            name = name.ToLower().Trim();
            if (UserDatas.ContainsKey(name))
            {
                WriteUser2Datas(name, GetUser2Datas(name, rootname), rootname);
            }
        }
        #endregion

        #region public static XmlNode GetElement(string name, string section, string id)
        public static XmlNode GetElement(string name, string section, string id)
        {
            CheckAssemblySecurity();
            // Loads or builds the configuration, so the first lookup for a name triggers the full
            // layering.
            XmlDocument config = GetConfiguration(name);
            // A null or empty section returns null before any XPath is built.
            if (config == null || config.DocumentElement == null || section == null || section == "") return null;
            try
            {
                // Only the separators change, and the result is used as XPath as it stands, so a
                // malformed section throws and is reported as an ApplicationException.
                section = section.Replace('.', '/').Trim();

                if (section.StartsWith("@"))
                {
                    return config.DocumentElement.GetAttributeNode(section.Substring(1));
                }
                else
                {
                    string path = null;
                    if (string.IsNullOrEmpty(id))
                    {
                        path = string.Format("{0}[not(@ID)]", section);
                    }
                    else if (id == "*")
                    {
                        path = string.Format("{0}", section);
                    }
                    else
                    {
                        path = string.Format("{0}[@ID='{1}']", section, id.Trim());
                    }
                    return config.DocumentElement.SelectSingleNode(path);
                }
            }
            catch (Exception ex)
            {
                Debugout("GetElement Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Lesen des Konfigurationselements '{0}:{1}.{2}'.", name, section, id), ex);
            }
        }
        #endregion

        #region public static string GetValue(string name, string section, string id)
        /// <summary>
        /// Returns the InnerText of the matched element, which joins all of its descendant text, or
        /// the value of an attribute selected with "@". Returns null when nothing matches.
        /// </summary>
        public static string GetValue(string name, string section, string id)
        {
            CheckAssemblySecurity();
            XmlNode element = GetElement(name, section, id);
            if (element == null) return null;
            try
            {
                return element.InnerText;
            }
            catch (Exception ex)
            {
                Debugout("GetValue Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Lesen des Konfigurationselements '{0}:{1}.{2}'.", name, section, id), ex);
            }
        }
        #endregion

        #region public static string GetValue(string name, string section)
        public static string GetValue(string name, string section)
        {
            return GetValue(name, section, null);
        }
        #endregion

        #region public static void SetValue(string name, string section, string id, string value)
        public static void SetValue(string name, string section, string id, string value)
        {
            CheckAssemblySecurity();
            XmlNode element = GetElement(name, section, id);

            try
            {
                if (element == null)
                {
                    XmlDocument config = GetConfiguration(name);
                    // section here is the caller's original string, so "@Theme" creates the root
                    // attribute Theme.
                    if (config != null && section.StartsWith("@"))
                    {
                        // Locks on the document object, the same object that every caller of
                        // GetConfiguration(name) receives.
                        lock (config)
                        {
                            config.DocumentElement.SetAttribute(section.Substring(1), value);
                        }
                    }
                }
                else
                {
                    lock (element)
                    {
                        if (element is XmlAttribute)
                        {
                            ((XmlAttribute)element).Value = value;
                        }
                        else
                        {
                            // Setting InnerText replaces all child nodes of the element with a
                            // single text node.
                            element.InnerText = value;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Debugout("SetValue Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Setzen des Konfigurationswertes '{0}:{1}.{2}'.", name, section, id), ex);
            }

        }
        #endregion

        #region public static void SetValue(string name, string section, string value)
        /// <summary>
        /// Sets the value of the element without an ID.
        /// </summary>
        public static void SetValue(string name, string section, string value)
        {
            SetValue(name, section, null, value);
        }
        #endregion

        #region public static void Copy(string source, string destination)
        /// <summary>
        /// Creates the destination folder, then copies using the encryption chosen for the
        /// destination path. The same mode is used to read the source, so the source must be stored
        /// in that mode too. Both paths are used as given, without MapLocationToPath.
        /// </summary>
        public static void Copy(string source, string destination)
        {
            FileInfo fi = new FileInfo(destination);
            if (!fi.Directory.Exists)
            {
                Directory.CreateDirectory(fi.Directory.FullName);
            }

            Copy(source, destination, GetEncryption(destination));
        }
        #endregion

        #region public static void Copy(string source, string destination, ELBERENStorageEncryption encryption)
        /// <summary>
        /// Reads the whole source through one ELBERENStream and writes it through another opened
        /// with the same encryption.
        /// </summary>
        public static void Copy(string source, string destination, ELBERENStorageEncryption encryption)
        {
            CheckAssemblySecurity();

            FileInfo fi = new FileInfo(destination);
            if (!fi.Directory.Exists)
            {
                Directory.CreateDirectory(fi.Directory.FullName);
            }

            using (ELBERENStream source2 = new ELBERENStream(source, encryption, false))
            {
                using (ELBERENStream dest2 = new ELBERENStream(destination, encryption))
                {
                    // The complete file is held in memory as one array before it is written.
                    byte[] data = source2.ReadAllBytes();
                    dest2.Write(data, 0, data.Length);
                }
            }
        }
        #endregion

        #region public static DataSet ReadDataSet(ELBERENStorageLocation location, string fileName, string dataSetType)
        /// <summary>
        /// Resolves dataSetType by name among the loaded assemblies, ignoring case, and reads with
        /// the first match. Returns null when no assembly defines it.
        /// </summary>
        public static DataSet ReadDataSet(ELBERENStorageLocation location, string fileName, string dataSetType)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(fileName)) return null;

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            System.Type type = null;

            foreach (Assembly a in assemblies)
            {
                type = a.GetType(dataSetType, false, true);
                if (type != null)
                {
                    return ReadDataSet(location, fileName, type);
                }
            }
            return null;
        }
        #endregion

        #region public static DataSet ReadDataSet(ELBERENStorageLocation location, string fileName, Type dataSetType)
        public static DataSet ReadDataSet(ELBERENStorageLocation location, string fileName, System.Type dataSetType)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(fileName)) return null;
            try
            {
                fileName = MapLocationToPath(location, fileName);

                // Resolved before the existence check, so a scope without an Encryption section
                // throws even for a missing file.
                ELBERENStorageEncryption enc = GetEncryption(fileName);


                if (!File.Exists(fileName) && !fileName.StartsWith("http://"))
                {
                    return null;
                }

                DataSet set = null;
                if (dataSetType != null)
                {
                    DataSet typedDataSet = Activator.CreateInstance(dataSetType) as DataSet;
                    bool isSoap = false;
                    // ReadXml runs first, both to fill the instance and to let the stream detect
                    // SOAP content. IsSoap is read before the stream is disposed.
                    using (ELBERENStream stream = new ELBERENStream(fileName, enc))
                    {
                        typedDataSet.ReadXml(stream);
                        isSoap = stream.IsSoap;
                    }

                    set = typedDataSet;
                    if (isSoap)
                    {
                        SoapFormatter soap = new SoapFormatter();
                        soap.Binder = DataSetBinder.Create(dataSetType);
                        // A fresh stream is opened because the first one has already been read and
                        // disposed.
                        using (ELBERENStream stream = new ELBERENStream(fileName, enc))
                        {
                            set = (DataSet)soap.Deserialize(stream);
                        }
                    }
                }
                return set;
            }
            catch (FileNotFoundException)
            {
                // A file removed between the existence check and the open yields null, like a
                // missing file.
                return null;
            }
            catch (ELBERENWrongKeyException ex)
            {
                Debugout("ReadDataSet Exception to AppEx ex:" + ex.Message);
                // Decryption and header errors become a plain Exception rather than
                // ApplicationException, so callers that catch only ApplicationException do not see
                // them.
                throw new Exception(string.Format("Die Datei '{0}' kann nicht entschlüsselt werden.", fileName), ex);
            }
            catch (ELBERENFileHeaderBrokenException ex)
            {
                Debugout("ReadDataSet Exception to AppEx ex:" + ex.Message);
                throw new Exception(string.Format("Die Datei '{0}' ist beschädigt und kann nicht geöffnet werden.", fileName), ex);
            }
            catch (Exception ex)
            {
                Debugout("ReadDataSet Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("DataSet '{0}' nicht gefunden.", fileName), ex);
            }
        }
        #endregion

        #region public static byte[] ReadData(ELBERENStorageLocation location, string fileName)
        /// <summary>
        /// Maps the path and chooses the encryption from it, then reads through the three-argument
        /// overload. That overload maps the already full path again, and a path containing ':'
        /// stays unchanged.
        /// </summary>
        public static byte[] ReadData(ELBERENStorageLocation location, string fileName)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(fileName)) return null;

            fileName = MapLocationToPath(location, fileName);

            ELBERENStorageEncryption enc = GetEncryption(fileName);
            return ReadData(location, fileName, GetEncryption(fileName));
        }
        #endregion

        #region public static byte[] ReadData(ELBERENStorageLocation location, string fileName, ELBERENStorageEncryption encryption)
        public static byte[] ReadData(ELBERENStorageLocation location, string fileName, ELBERENStorageEncryption encryption)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(fileName)) return null;
            try
            {
                fileName = MapLocationToPath(location, fileName);

                if (!File.Exists(fileName) && !fileName.StartsWith("http://"))
                {
                    return null;
                }

                using (ELBERENStream stream = new ELBERENStream(fileName, encryption))
                {
                    return stream.ReadAllBytes();
                }
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (ELBERENWrongKeyException ex)
            {
                Debugout("ReadData Exception to AppEx ex:" + ex.Message);
                throw new Exception(string.Format("Die Datei '{0}' kann nicht entschlüsselt werden.", fileName), ex);
            }
            catch (ELBERENFileHeaderBrokenException ex)
            {
                Debugout("ReadData Exception to AppEx ex:" + ex.Message);
                throw new Exception(string.Format("Die Datei '{0}' ist beschädigt und kann nicht geöffnet werden.", fileName), ex);
            }
            catch (Exception ex)
            {
                Debugout("ReadData Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Dokument '{0}' nicht gefunden.", fileName), ex);
            }
        }
        #endregion

        #region public static void WriteDataSet(ELBERENStorageLocation location, string fileName, DataSet dataSet)
        /// <summary>
        /// Writes dataSet as XML through an encrypted stream at the mapped path, or deletes the
        /// file when dataSet is null. Unlike in WriteDocument, the encryption is resolved only on
        /// the write branch, so deleting needs no matching Encryption section.
        /// </summary>
        public static void WriteDataSet(ELBERENStorageLocation location, string fileName, DataSet dataSet)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(fileName)) return;
            try
            {
                fileName = MapLocationToPath(location, fileName);
                if (dataSet == null)
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                else
                {
                    string dirName = Path.GetDirectoryName(fileName);
                    ELBERENStorageEncryption enc = GetEncryption(fileName);

                    if (!Directory.Exists(dirName))
                    {
                        Directory.CreateDirectory(dirName);
                    }

                    using (ELBERENStream stream = new ELBERENStream(fileName, enc))
                    {
                        // WriteXml without a mode writes the data without its schema, so
                        // ReadDataSet relies on the typed DataSet class to supply the schema on
                        // reading.
                        dataSet.WriteXml(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Debugout("WriteDataSet Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("DataSet '{0}' in '{1}' konnte nicht erstellt werden.", fileName, location.ToString()), ex);
            }
        }
        #endregion

        #region public static void WriteData(ELBERENStorageLocation location, string fileName, byte[] binaryData)
        /// <summary>
        /// Maps the name, picks the encryption for the resulting path and delegates. The delegate
        /// maps the full path again, leaving a path containing ':' unchanged.
        /// </summary>
        public static void WriteData(ELBERENStorageLocation location, string fileName, byte[] binaryData)
        {
            CheckAssemblySecurity();

            if (string.IsNullOrEmpty(fileName)) return;

            fileName = MapLocationToPath(location, fileName);

            ELBERENStorageEncryption enc = GetEncryption(fileName);

            WriteData(location, fileName, binaryData, enc);
        }
        #endregion

        #region public static void WriteData(ELBERENStorageLocation location, string fileName, byte[] binaryData, ELBERENStorageEncryption encryption)
        /// <summary>
        /// Writes binaryData through ELBERENStream with the given encryption. Null data deletes the
        /// file, while an empty array writes a zero-length payload.
        /// </summary>
        public static void WriteData(ELBERENStorageLocation location, string fileName, byte[] binaryData, ELBERENStorageEncryption encryption)
        {
            CheckAssemblySecurity();
            if (string.IsNullOrEmpty(fileName)) return;
            try
            {
                fileName = MapLocationToPath(location, fileName);
                if (binaryData == null)
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                else
                {
                    string dirName = Path.GetDirectoryName(fileName);
                    if (!Directory.Exists(dirName))
                    {
                        Directory.CreateDirectory(dirName);
                    }

                    using (ELBERENStream stream = new ELBERENStream(fileName, encryption))
                    {
                        stream.Write(binaryData, 0, binaryData.Length);
                        stream.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                Debugout("WriteData Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Datei '{0}' in '{1}' konnte nicht geschrieben werden.", fileName, location.ToString()), ex);
            }
        }
        #endregion

        #region public static string GetConfigFilename(string ownertypename)
        /// <summary>
        /// Keeps the part after the last dot and adds ".config": "my.app.mainform" gives
        /// "mainform.config" and "messages" gives "messages.config". Types with the same short name
        /// in different namespaces therefore share one file name within a folder. A null argument
        /// throws NullReferenceException; the callers here reject empty names first.
        /// </summary>
        public static string GetConfigFilename(string ownertypename)
        {
            CheckAssemblySecurity();
            int pos = ownertypename.LastIndexOf('.');
            if (pos >= 0)
            {
                ownertypename = ownertypename.Substring(pos + 1);
            }
            ownertypename += ".config";
            return ownertypename;
        }
        #endregion

        #region public static string GetDataFilename(string ownertypename)
        /// <summary>
        /// Same rule with ".data": "app.report1" gives "report1.data".
        /// </summary>
        public static string GetDataFilename(string ownertypename)
        {
            CheckAssemblySecurity();
            int pos = ownertypename.LastIndexOf('.');
            if (pos >= 0)
            {
                ownertypename = ownertypename.Substring(pos + 1);
            }
            ownertypename += ".data";
            return ownertypename;
        }
        #endregion

        #region public static string MapPath(string rootpath, string path)
        /// <summary>
        /// Joins path to rootpath, using the environment root when rootpath is empty, and passes
        /// the result through ELBERENEnvironment.StoredPath. With rootpath "C:\Data": "" gives
        /// "C:\Data", "\cfg\a.config" gives "C:\Data\cfg\a.config", "D:\x.config" is kept as it is,
        /// and "cfg\a.config" gives "C:\Data\cfg\a.config".
        /// </summary>
        public static string MapPath(string rootpath, string path)
        {
            CheckAssemblySecurity();
            try
            {
                if (string.IsNullOrEmpty(rootpath))
                {
                    rootpath = ELBERENEnvironment.RootPath;
                }
                string fullpath = "";

                path = path != null ? path.Trim() : "";

                if (path == "")
                {
                    fullpath = rootpath;
                }
                else if (path.StartsWith("\\") || path.StartsWith("/"))
                {
                    fullpath = rootpath + path;
                }
                else if (path.IndexOf(':') >= 0)
                {
                    fullpath = path;
                }
                else if (rootpath.EndsWith("\\") || rootpath.EndsWith("/"))
                {
                    if (path.StartsWith("\\") || path.StartsWith("/"))
                    {
                        fullpath = rootpath + path.Substring(1);
                    }
                    else
                    {
                        fullpath = rootpath + path;
                    }
                }
                else
                {
                    // Joins with a backslash whatever the platform separator is.
                    fullpath = rootpath + "\\" + path;
                }
                return ELBERENEnvironment.StoredPath(fullpath);
            }
            catch (Exception ex)
            {
                Debugout("MapPath Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Fehler beim Mappen der Pfade '{0}' und '{1}'.", rootpath, path), ex);
            }
        }
        #endregion

        #region public static XmlDocument ReadDocument(ELBERENStorageLocation location, string fileName)
        public static XmlDocument ReadDocument(ELBERENStorageLocation location, string fileName)
        {
            CheckAssemblySecurity();

            if (string.IsNullOrEmpty(fileName)) return null;
            try
            {
                fileName = MapLocationToPath(location, fileName);

                // The existence check comes before GetEncryption, so a missing file returns null
                // even when its scope has no Encryption section.
                if (!File.Exists(fileName) && !fileName.StartsWith("http://"))
                {
                    return null;
                }

                ELBERENStorageEncryption enc = GetEncryption(fileName);

                XmlDocument doc = new XmlDocument();
                {
                    using (ELBERENStream stream = new ELBERENStream(fileName, enc))
                    {
                        doc.Load(XmlReader.Create(stream));
                    }
                }
                return doc != null && doc.DocumentElement != null ? doc : null;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (ELBERENWrongKeyException ex)
            {
                Debugout("ReadDocument Exception to AppEx ex:" + ex.Message);
                throw new Exception(string.Format("Die Datei '{0}' kann nicht entschlüsselt werden.", fileName), ex);
            }
            catch (ELBERENFileHeaderBrokenException ex)
            {
                Debugout("ReadDocument Exception to AppEx ex:" + ex.Message);
                throw new Exception(string.Format("Die Datei '{0}' ist beschädigt und kann nicht geöffnet werden.", fileName), ex);
            }
            catch (Exception ex)
            {
                Debugout("ReadDocument Exception to AppEx ex:" + ex.Message);
                throw new ApplicationException(string.Format("Dokument '{0}' nicht gefunden oder ungenügende Zugriffsrechte.", fileName), ex);
            }
        }
        #endregion

        #region private static void Debugout(string str)
        /// <summary>
        /// Prefixes trace text with "CS: " and hands it to WriteLine. The Conditional attribute
        /// removes every call when DEBUG_OUT is not defined in the calling file; the #define at the
        /// top of this file keeps the calls here in place.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_OUT")]
        private static void Debugout(string str)
        {
            WriteLine("CS: " + str);
        }

        /// <summary>
        /// DebuggerNonUserCode makes the debugger step over this method, and the Conditional
        /// attribute ties its calls to DEBUG_OUT like Debugout.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_OUT")]
        [System.Diagnostics.DebuggerNonUserCode]
        private static void WriteLine(string str)
        {
            System.Threading.Thread ct = Thread.CurrentThread;
            StringBuilder sb = new StringBuilder();
            sb.Append("tahm<");
            sb.Append(ct.Name);
            sb.Append(ct.GetHashCode().ToString());
            sb.Append("_");
            if (ct.IsBackground) sb.Append("b");
            if (ct.IsThreadPoolThread) sb.Append("p");
            sb.Append("|");
            sb.Append(DateTime.Now.ToString("mm:ss."));
            sb.Append(DateTime.Now.Millisecond.ToString("000"));
            sb.Append("> ");
            sb.Append(str);
        }
        #endregion

        #region private class DataSetBinder
        /// <summary>
        /// Lets the SOAP formatter build only the expected data set and the types of System.Data it holds.
        /// </summary>
        private class DataSetBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// The one DataSet type that BindToType admits besides System.Data types and Version.
            /// </summary>
            private System.Type dataSetType;

            private DataSetBinder(System.Type dataSetType)
            {
                this.dataSetType = dataSetType;
            }

            /// <summary>
            /// The constructor is private, so instances come only from this factory, which
            /// ReadDataSet calls with the type it expects.
            /// </summary>
            public static DataSetBinder Create(System.Type dataSetType)
            {
                return new DataSetBinder(dataSetType);
            }

            /// <summary>
            /// Resolves each type named in the SOAP stream with Type.GetType, which throws when the
            /// type cannot be loaded. A type is admitted only when it is the expected data set
            /// type, is defined in the assembly that defines DataSet, or is Version; anything else
            /// stops deserialization with SerializationException. For example,
            /// System.Data.DataTable passes, while a type from any other assembly is refused.
            /// </summary>
            public override System.Type BindToType(string assemblyName, string typeName)
            {
                System.Type type = System.Type.GetType(typeName + ", " + assemblyName, true);
                if (type != dataSetType && type.Assembly != typeof(DataSet).Assembly && type != typeof(Version))
                {
                    throw new System.Runtime.Serialization.SerializationException(string.Format("Typ '{0}' ist in einem DataSet nicht erlaubt.", type));
                }
                return type;
            }
        }
        #endregion
    }
}
