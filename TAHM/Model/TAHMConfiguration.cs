/*
 * Keeps the program's settings as text in an XML document that ELBERENCoreStorage returns for the
 * name "TAHM". Each property hands its own name to Get or Set through CallerMemberName, so the
 * property name is the ID of its Value element. Get searches for that element on every read and
 * parses its text. Set finds the element or adds it, writes the text under a lock on the document,
 * and then asks the storage to write the configuration. Create raises the start counter, so every
 * call of it is stored as one more start.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml;
using ELBEREN.CoreStorage;
using MVShared.Model;

namespace TAHM.Model
{
    /// <summary>
    /// The program's settings, kept in the user configuration "TAHM" of the core storage: each value is a
    /// <c>&lt;Value ID="name"&gt;</c> element, and each change is written back at once.
    /// </summary>
    public class TAHMConfiguration : IConfiguration
    {
        #region Members

        /// <summary>
        /// Name of the user configuration that every read and write passes to the core storage.
        /// </summary>
        private const string ConfigurationName = "TAHM";

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so instances come only from Create and each one counts a start.
        /// </summary>
        private TAHMConfiguration()
        {
        }

        /// <summary>
        /// Counts this start of the program.
        /// </summary>
        public static IConfiguration Create()
        {
            IConfiguration configuration = new TAHMConfiguration();
            // Reads the stored count, which is 0 when no element exists, adds one and writes it
            // back at once; a stored 4 becomes 5.
            configuration.NumberOfNetzmanagerStarts++;
            return configuration;
        }

        #endregion

        #region IConfiguration

        /// <summary>
        /// The element ID is the property name, so renaming a property leaves its stored value
        /// behind under the old ID.
        /// </summary>
        public ulong NumberOfNetzmanagerStarts { get { return Get(0UL); } set { Set(value); } }

        /// <summary>
        /// Written in round-trip "o" format so that the invariant-culture conversion in Get can
        /// parse it back.
        /// </summary>
        public DateTime LastBandbreitenAnalyse { get { return Get(DateTime.MinValue); } set { Set(value.ToString("o")); } }
        public string LastAccessType { get { return Get<string>(null); } set { Set(value); } }
        public long LastUpstream { get { return Get(0L); } set { Set(value); } }
        public long LastDownstream { get { return Get(0L); } set { Set(value); } }
        public bool LastFastPathEnabled { get { return Get(false); } set { Set(value); } }

        public string BandbreitenAnalyseUser { get { return Get<string>(null); } set { Set(value); } }
        public string BandbreitenAnalysePassword { get { return Get<string>(null); } set { Set(value); } }
        /// <summary>
        /// Enum values are stored by name and read back with Enum.Parse; NOT_VERIFIED is returned
        /// while nothing is stored.
        /// </summary>
        public SELROLIAServicesLoginVerificationStatus BandbreitenAnalyseLoginStatus { get { return Get(SELROLIAServicesLoginVerificationStatus.NOT_VERIFIED); } set { Set(value); } }
        public string MeineDiensteUser { get { return Get<string>(null); } set { Set(value); } }
        public string MeineDienstePassword { get { return Get<string>(null); } set { Set(value); } }
        public SELROLIAServicesLoginVerificationStatus MeineDiensteLoginStatus { get { return Get(SELROLIAServicesLoginVerificationStatus.NOT_VERIFIED); } set { Set(value); } }
        public string MedienCenterUser { get { return Get<string>(null); } set { Set(value); } }
        public string MedienCenterPassword { get { return Get<string>(null); } set { Set(value); } }
        public SELROLIAServicesLoginVerificationStatus MedienCenterLoginStatus { get { return Get(SELROLIAServicesLoginVerificationStatus.NOT_VERIFIED); } set { Set(value); } }

        #endregion

        #region Methods

        private static XmlNode Find(XmlDocument document, string id)
        {
            // Selects the first Value child of the root whose ID attribute matches, or null when
            // there is none.
            return document.DocumentElement.SelectSingleNode("Value[@ID='" + id + "']");
        }

        private T Get<T>(T defaultValue, [CallerMemberName] string id = null)
        {
            XmlNode node = Find(ELBERENCoreStorage.GetUserConfiguration(ConfigurationName), id);
            if (node == null)
            {
                return defaultValue;
            }
            // Convert.ChangeType cannot turn a string into an enum, so enums are parsed by name;
            // other types are converted in invariant culture, for example "1234" to 1234L or
            // "True" to true.
            return typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), node.InnerText)
                                    : (T)Convert.ChangeType(node.InnerText, typeof(T), CultureInfo.InvariantCulture);
        }

        private void Set(object value, [CallerMemberName] string id = null)
        {
            XmlDocument document = ELBERENCoreStorage.GetUserConfiguration(ConfigurationName);
            // The lock is taken on the document that was returned, so Set calls holding that same
            // document cannot interleave their find-or-append.
            lock (document)
            {
                // Reuses the existing element or appends a new empty Value to the root; the next
                // line gives a new element its ID.
                XmlElement node = (XmlElement)Find(document, id) ?? (XmlElement)document.DocumentElement.AppendChild(document.CreateElement("Value"));
                node.SetAttribute("ID", id);
                // A null value becomes an empty string, so a later Get<string> returns "" and not
                // its null default.
                node.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            // The write happens after every single change and outside the lock.
            ELBERENCoreStorage.WriteUserConfiguration(ConfigurationName);
        }

        #endregion
    }
}
