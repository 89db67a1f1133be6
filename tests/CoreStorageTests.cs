/*
 * Checks ELBERENCoreStorage and ELBERENStream inside EntryDomain.Run. It covers layered
 * configuration (default, global file next to the assembly, per-user file) and per-user writes
 * that keep only differences from the layers beneath. It also covers values on section paths,
 * byte, XmlDocument and DataSet round trips under each encryption mode (including a read over
 * HTTP), copying, policy lookup by path, and separate exceptions for a broken header and a wrong
 * key. The assertions rely on a default "storagetest" configuration whose Item a is "embedded-a",
 * Item b is "embedded-b" and Section/Value is "embedded". ELBERENStream.UserKey is set before
 * User-mode writes.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Security;
using System.Xml;
using ELBEREN.CoreStorage;
using Xunit;

namespace TAHM.Tests
{
    public class CoreStorageTests
    {
        /// <summary>
        /// LoadXml throws XmlException on malformed text, so a typo in a test document fails the
        /// test at this point.
        /// </summary>
        private static XmlDocument Xml(string text)
        {
            var doc = new XmlDocument();
            doc.LoadXml(text);
            return doc;
        }

        /// <summary>
        /// Copies the text one char at a time into a SecureString for ELBERENStream.UserKey.
        /// </summary>
        private static SecureString Key(string text)
        {
            var key = new SecureString();
            foreach (char c in text)
            {
                key.AppendChar(c);
            }
            return key;
        }

        [Fact]
        public void ConfigurationIsReadInLayers()
        {
            EntryDomain.Run(() =>
            {
                // The global layer is a file in the directory of the assembly that holds
                // EntryDomain; finally deletes it.
                string global = Path.Combine(Path.GetDirectoryName(typeof(EntryDomain).Assembly.Location), "storagetest.config");
                try
                {
                    Xml("<Configuration Mode='global'><Item ID='b'>global-b</Item></Configuration>").Save(global);
                    ELBERENCoreStorage.WriteDocument(ELBERENStorageLocation.User, "storagetest.config",
                        Xml("<Configuration><Item ID='a'>user-a</Item></Configuration>"));

                    // In the merged document, Mode comes from the global root, a from the user
                    // file, b from the global file, and Section/Value from the default.
                    // GetDefaultConfiguration still gives embedded-a afterwards, so the merge
                    // leaves the default untouched.
                    XmlDocument user = ELBERENCoreStorage.GetUserConfiguration("storagetest");

                    Assert.Equal("global", user.DocumentElement.GetAttribute("Mode"));
                    Assert.Equal("user-a", user.SelectSingleNode("//Item[@ID='a']").InnerText);
                    Assert.Equal("global-b", user.SelectSingleNode("//Item[@ID='b']").InnerText);
                    Assert.Equal("embedded", user.SelectSingleNode("//Section/Value").InnerText);
                    Assert.Equal("embedded-a", ELBERENCoreStorage.GetDefaultConfiguration("storagetest").SelectSingleNode("//Item[@ID='a']").InnerText);
                }
                finally
                {
                    File.Delete(global);
                }
            });
        }

        [Fact]
        public void UserConfigurationStoresOnlyTheDifference()
        {
            EntryDomain.Run(() =>
            {
                string file = ELBERENCoreStorage.MapLocationToPath(ELBERENStorageLocation.User, "storagetest.config");
                XmlDocument config = ELBERENCoreStorage.GetUserConfiguration("storagetest");
                // WriteUserConfiguration takes only the name, so the edit must be made on the same
                // document instance that GetUserConfiguration returned.
                config.SelectSingleNode("//Item[@ID='b']").InnerText = "changed";

                ELBERENCoreStorage.WriteUserConfiguration("storagetest");

                // Only b differs from the lower layers. a and Section equal the default and are
                // left out of the stored file.
                XmlDocument stored = ELBERENCoreStorage.ReadDocument(ELBERENStorageLocation.User, "storagetest.config");
                Assert.Equal("changed", stored.SelectSingleNode("//Item[@ID='b']").InnerText);
                Assert.Null(stored.SelectSingleNode("//Item[@ID='a']"));
                Assert.Null(stored.SelectSingleNode("//Section"));

                // Setting b back to its default value leaves no difference, and the user file is
                // removed instead of being kept empty.
                config.SelectSingleNode("//Item[@ID='b']").InnerText = "embedded-b";
                ELBERENCoreStorage.WriteUserConfiguration("storagetest");
                Assert.False(File.Exists(file));
            });
        }

        [Fact]
        public void ValuesAreReadAndSetOnASectionPath()
        {
            EntryDomain.Run(() =>
            {
                // A name plus an ID selects one Item, and a dotted path walks child elements.
                // "Item" without an ID returns null, since more than one Item exists.
                Assert.Equal("embedded-a", ELBERENCoreStorage.GetValue("storagetest", "Item", "a"));
                Assert.Equal("embedded", ELBERENCoreStorage.GetValue("storagetest", "Section.Value"));
                Assert.Null(ELBERENCoreStorage.GetValue("storagetest", "Item"));

                ELBERENCoreStorage.SetValue("storagetest", "Section.Value", "set");
                // A path starting with "@" addresses an attribute on the root. Setting it creates
                // it, and GetValue reads it back.
                ELBERENCoreStorage.SetValue("storagetest", "@Extra", "yes");

                Assert.Equal("set", ELBERENCoreStorage.GetValue("storagetest", "Section.Value"));
                Assert.Equal("yes", ELBERENCoreStorage.GetValue("storagetest", "@Extra"));
            });
        }

        [Fact]
        public void DataRoundTripsInEveryEncryption()
        {
            EntryDomain.Run(() =>
            {
                ELBERENStream.UserKey = Key("user secret");
                // The fixed seed 3 gives the same 5000 bytes on every run.
                byte[] data = new byte[5000];
                new Random(3).NextBytes(data);
                foreach (ELBERENStorageEncryption enc in new[]
                {
                    ELBERENStorageEncryption.None,
                    ELBERENStorageEncryption.None | ELBERENStorageEncryption.GZip,
                    ELBERENStorageEncryption.Generated,
                    ELBERENStorageEncryption.User,
                    ELBERENStorageEncryption.User | ELBERENStorageEncryption.GZip,
                })
                {
                    ELBERENCoreStorage.WriteData(ELBERENStorageLocation.User, "round.bin", data, enc);
                    byte[] raw = File.ReadAllBytes(ELBERENCoreStorage.MapLocationToPath(ELBERENStorageLocation.User, "round.bin"));

                    Assert.Equal(data, ELBERENCoreStorage.ReadData(ELBERENStorageLocation.User, "round.bin", enc));
                    // Only plain None keeps both the length (5000) and the first byte. GZip,
                    // Generated and User each change the size or the first byte, so the comparison
                    // must be false for them.
                    Assert.Equal(enc == ELBERENStorageEncryption.None, raw.Length == data.Length && data[0] == raw[0]);
                }
            });
        }

        [Fact]
        public void DocumentsAndDataSetsRoundTripThroughEncryptedStreams()
        {
            EntryDomain.Run(() =>
            {
                ELBERENStream.UserKey = Key("user secret");
                string file = ELBERENCoreStorage.MapLocationToPath(ELBERENStorageLocation.User, "doc.xml");
                // ELBERENStream is opened by path in both directions, so the same User|GZip mode
                // and key decode what was written.
                var enc = ELBERENStorageEncryption.User | ELBERENStorageEncryption.GZip;
                using (var stream = new ELBERENStream(file, enc))
                {
                    Xml("<Doc><Entry>text</Entry></Doc>").Save(stream);
                }
                var doc = new XmlDocument();
                using (var stream = new ELBERENStream(file, enc))
                {
                    doc.Load(stream);
                }
                Assert.Equal("text", doc.SelectSingleNode("//Entry").InnerText);

                // The port is picked at random between 20000 and 40000. The prefix is the URL
                // minus "doc.xml", which ends in "/" as HttpListener requires.
                var listener = new HttpListener();
                string url = "http://127.0.0.1:" + new Random().Next(20000, 40000) + "/doc.xml";
                listener.Prefixes.Add(url.Substring(0, url.Length - "doc.xml".Length));
                listener.Start();
                byte[] served = File.ReadAllBytes(file);
                // Serves the encrypted file bytes for exactly one request; ELBERENStream given the
                // URL decodes the download just like the local file.
                listener.BeginGetContext(result =>
                {
                    HttpListenerContext context = listener.EndGetContext(result);
                    context.Response.OutputStream.Write(served, 0, served.Length);
                    context.Response.Close();
                }, null);
                doc = new XmlDocument();
                using (var stream = new ELBERENStream(url, enc))
                {
                    doc.Load(stream);
                }
                listener.Close();
                Assert.Equal("text", doc.SelectSingleNode("//Entry").InnerText);

                var set = new DataSet("Set");
                set.Tables.Add("Rows").Columns.Add("Name");
                set.Tables[0].Rows.Add("first");
                // The same file is overwritten with a DataSet in Generated mode and read back with
                // the same mode.
                using (var stream = new ELBERENStream(file, ELBERENStorageEncryption.Generated))
                {
                    set.WriteXml(stream);
                }
                var read = new DataSet();
                using (var stream = new ELBERENStream(file, ELBERENStorageEncryption.Generated))
                {
                    read.ReadXml(stream);
                }
                Assert.Equal("first", read.Tables["Rows"].Rows[0]["Name"]);
            });
        }

        [Fact]
        public void DocumentsAndDataSetsRoundTripUnderThePolicy()
        {
            EntryDomain.Run(() =>
            {
                // No encryption is passed here; the mode comes from the policy for the path, so
                // reading back needs only the location and name.
                ELBERENCoreStorage.WriteDocument(ELBERENStorageLocation.ProgramData, "policy-doc.xml", Xml("<Doc a='1' />"));
                Assert.Equal("1", ELBERENCoreStorage.ReadDocument(ELBERENStorageLocation.ProgramData, "policy-doc.xml").DocumentElement.GetAttribute("a"));

                var set = new DataSet("Set");
                set.Tables.Add("Rows").Columns.Add("Name");
                set.Tables[0].Rows.Add("row");
                ELBERENCoreStorage.WriteDataSet(ELBERENStorageLocation.User, "policy-set.xml", set);
                DataSet read = ELBERENCoreStorage.ReadDataSet(ELBERENStorageLocation.User, "policy-set.xml", typeof(DataSet));
                Assert.Equal("row", read.Tables["Rows"].Rows[0]["Name"]);
                // Writing a null DataSet makes the next read return null.
                ELBERENCoreStorage.WriteDataSet(ELBERENStorageLocation.User, "policy-set.xml", null);
                Assert.Null(ELBERENCoreStorage.ReadDataSet(ELBERENStorageLocation.User, "policy-set.xml", typeof(DataSet)));
            });
        }

        [Fact]
        public void CopyReencryptsForTheDestination()
        {
            EntryDomain.Run(() =>
            {
                byte[] data = { 1, 2, 3, 4, 5 };
                ELBERENCoreStorage.WriteData(ELBERENStorageLocation.User, "copy-src.bin", data, ELBERENStorageEncryption.Generated);

                // The copy reads the Generated source and writes the destination under the given
                // mode. Reading the destination back with Generated returns the original five
                // bytes.
                ELBERENCoreStorage.Copy(ELBERENCoreStorage.MapLocationToPath(ELBERENStorageLocation.User, "copy-src.bin"),
                    ELBERENCoreStorage.MapLocationToPath(ELBERENStorageLocation.User, "sub\\copy-dst.bin"), ELBERENStorageEncryption.Generated);

                Assert.Equal(data, ELBERENCoreStorage.ReadData(ELBERENStorageLocation.User, "sub\\copy-dst.bin", ELBERENStorageEncryption.Generated));
            });
        }

        [Fact]
        public void PolicyIsFoundForAPath()
        {
            EntryDomain.Run(() =>
            {
                // Global uses None. ProgramData defaults to Generated, with directory rules for
                // Stats and Stats\Deep and file rules for *.bin and plain.xml. User uses User.
                // Temp has no entry.
                XmlDocument policy = Xml(
                    "<Configuration>" +
                    "<Encryption ID='Global' Use='None' />" +
                    "<Encryption ID='ProgramData' Use='Generated'>" +
                    "  <Directory Path='Stats' ForAllSubs='True' Use='None' Zip='GZip' />" +
                    "  <Directory Path='Stats\\Deep' ForAllSubs='True' Use='User' />" +
                    "  <File FileName='*.bin' Use='None' />" +
                    "  <File FileName='plain.xml' Use='None' Zip='GZip' />" +
                    "</Encryption>" +
                    "<Encryption ID='User' Use='User' />" +
                    "</Configuration>");
                Func<ELBERENStorageLocation, string, ELBERENStorageEncryption> lookup =
                    (location, name) => ELBERENCoreStorage.GetEncryption(ELBERENCoreStorage.MapLocationToPath(location, name), policy);

                // Tracing the rules: other.xml matches nothing, so Generated applies. data.bin
                // matches *.bin, giving None. PLAIN.xml matches plain.xml regardless of case,
                // giving None|GZip.
                Assert.Equal(ELBERENStorageEncryption.Generated, lookup(ELBERENStorageLocation.ProgramData, "other.xml"));
                Assert.Equal(ELBERENStorageEncryption.None, lookup(ELBERENStorageLocation.ProgramData, "data.bin"));
                Assert.Equal(ELBERENStorageEncryption.None | ELBERENStorageEncryption.GZip, lookup(ELBERENStorageLocation.ProgramData, "PLAIN.xml"));
                // stats\x\a.xml lies under Stats with ForAllSubs, giving None|GZip; the lower-case
                // path still matches. stats\deep\a.xml is taken by the deeper Stats\Deep rule,
                // giving User.
                Assert.Equal(ELBERENStorageEncryption.None | ELBERENStorageEncryption.GZip, lookup(ELBERENStorageLocation.ProgramData, "stats\\x\\a.xml"));
                Assert.Equal(ELBERENStorageEncryption.User, lookup(ELBERENStorageLocation.ProgramData, "stats\\deep\\a.xml"));
                // deep\stats.xml is not under Stats, so only the ProgramData default, Generated,
                // applies.
                Assert.Equal(ELBERENStorageEncryption.Generated, lookup(ELBERENStorageLocation.ProgramData, "deep\\stats.xml"));
                Assert.Equal(ELBERENStorageEncryption.None, lookup(ELBERENStorageLocation.Global, "any.config"));
                Assert.Equal(ELBERENStorageEncryption.User, lookup(ELBERENStorageLocation.User, "any.config"));
                // Temp has no Encryption entry in the policy, and the lookup still gives Temp.
                Assert.Equal(ELBERENStorageEncryption.Temp, lookup(ELBERENStorageLocation.Temp, "any.config"));
                // A path outside every mapped location gives None.
                Assert.Equal(ELBERENStorageEncryption.None, ELBERENCoreStorage.GetEncryption("\\elsewhere\\file.xml", policy));
                // Without a policy argument, the lookup for a user .config file gives None.
                Assert.Equal(ELBERENStorageEncryption.None, ELBERENCoreStorage.GetEncryption(ELBERENCoreStorage.MapLocationToPath(ELBERENStorageLocation.User, "x.config")));
            });
        }

        [Fact]
        public void WrongKeyAndBrokenHeaderGiveTheirOwnExceptions()
        {
            EntryDomain.Run(() =>
            {
                ELBERENCoreStorage.WriteData(ELBERENStorageLocation.User, "plain.bin", new byte[] { 1, 2, 3 }, ELBERENStorageEncryption.None);
                // Reading a None file as User throws a plain Exception whose InnerException is
                // ELBERENFileHeaderBrokenException.
                Exception broken = Assert.Throws<Exception>(() => ELBERENCoreStorage.ReadData(ELBERENStorageLocation.User, "plain.bin", ELBERENStorageEncryption.User));
                Assert.IsType<ELBERENFileHeaderBrokenException>(broken.InnerException);

                // CBC padding tells a wrong key from the right one except about once in 256 writes (each write has
                // its own IV), so the file is written anew up to three times.
                Exception wrong = null;
                for (int attempt = 0; attempt < 3 && wrong == null; attempt++)
                {
                    ELBERENStream.UserKey = Key("right");
                    ELBERENCoreStorage.WriteData(ELBERENStorageLocation.User, "secret.bin", new byte[100], ELBERENStorageEncryption.User);
                    ELBERENStream.UserKey = Key("wrong");
                    wrong = Record.Exception(() => ELBERENCoreStorage.ReadData(ELBERENStorageLocation.User, "secret.bin", ELBERENStorageEncryption.User));
                }
                // If none of the three attempts raised an exception, wrong is still null and this
                // line throws NullReferenceException.
                Assert.IsType<ELBERENWrongKeyException>(wrong.InnerException);
            });
        }
    }
}
