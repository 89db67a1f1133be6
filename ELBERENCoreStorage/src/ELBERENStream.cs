/*
 * Wraps a file or downloaded HTTP content as a Stream in a container format. The format holds a
 * magic number, a flag word naming the key source and compression, the plaintext length and an
 * optional IV, followed by the payload. The payload may be GZip-compressed and Rijndael-encrypted
 * with a SHA-256 hash of a key taken from the disk serial, a passphrase, the user, a temp key or a
 * generated value. Nothing is opened until the first read or write, which builds the matching
 * stream chain once. Read and Write track the plaintext length in StreamSize, and Dispose writes
 * it back into the header.
 */
namespace ELBEREN.CoreStorage
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Management;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Security.Principal;
    using System.Text;

    /// <summary>
    /// Thrown by CreateReadStream when the stored flag word, or its absence, doesn't fit the
    /// expected encryption.
    /// </summary>
    public class ELBERENFileHeaderBrokenException : ApplicationException
    {
        public ELBERENFileHeaderBrokenException(string s)
            : base(s)
        {
        }
    }

    /// <summary>
    /// Thrown when reading or decrypting the payload fails, and when the RSA key file can't be
    /// loaded.
    /// </summary>
    public class ELBERENWrongKeyException : ApplicationException
    {
        public ELBERENWrongKeyException(string s)
            : base(s)
        {
        }
    }

    public class ELBERENStream : Stream
    {
        /// <summary>
        /// First four bytes of every file written with a header; a file without them is read as
        /// plain data.
        /// </summary>
        private const uint MAGICNUMBER = 0x89ABCDEF;
        /// <summary>
        /// Requested flags at construction; a read replaces them with the flags stored in the file.
        /// </summary>
        private ELBERENStorageEncryption Encryption = ELBERENStorageEncryption.None;
        private bool CheckHeader = true;
        private SecureString phrase = null;
        private Stream VariableStream = null;
        private Stream BaseStream = null;
        private string FileName = null;
        private byte[] IVec = null;
        /// <summary>
        /// When writing, the plaintext byte count, written into the header in Dispose. When
        /// reading, the bytes still to deliver, taken from the header or from the plain file's
        /// length.
        /// </summary>
        private long StreamSize = 0;
        /// <summary>
        /// Offset of the 8-byte length slot inside the header.
        /// </summary>
        private long StreamSizePosition = 0;
        private bool UsedForWrite = false;
        private bool StreamReadToEnd = false;
        /// <summary>
        /// Shared by the read and write checks, so an instance is set up only once, for whichever
        /// use comes first.
        /// </summary>
        private bool checkedstream = false;
        /// <summary>
        /// Per-instance generator; after its first Create it returns the same values on every call.
        /// </summary>
        ELBERENProxy ElberenProxy = new ELBERENProxy();
        /// <summary>
        /// Static, so these keys are shared by every instance in the process.
        /// </summary>
        static System.Security.SecureString ukey = null;
        static System.Security.SecureString tkey = null;

        /// <summary>
        /// Uses the serial number of the physical disk behind the system directory's drive, as
        /// ASCII bytes. Without a serial it falls back to the generated key, which also sets IVec.
        /// </summary>
        private byte[] GetHardwareKey()
        {
            // The first two characters: the drive letter and colon.
            string cdrive = System.Environment.SystemDirectory.Substring(0, 2);
            string serial = GetSerial(cdrive);
            if (string.IsNullOrEmpty(serial))
            {
                return GetGeneratedKey();
            }
            ASCIIEncoding encoding = new ASCIIEncoding();
            var bytes = encoding.GetBytes(serial);
            return bytes;

        }

        /// <summary>
        /// Builds a 32-byte key and a 16-byte IVec deterministically from the SHA-512 hash of the
        /// public key token of the assembly that contains ELBERENCoreStorage. Every instance with
        /// the same assembly and the same debugger state therefore gets the same pair.
        /// </summary>
        private unsafe byte[] GetGeneratedKey()
        {
            uint[] ukeys = new uint[100];
            var tmp = typeof(ELBERENCoreStorage).Assembly.GetName().GetPublicKeyToken();
            var tmp2 = System.Security.Cryptography.SHA512.Create().ComputeHash(tmp, 0, tmp.Length);
           
            // The 64-byte hash fills words 0 to 15 of the 100-word state; words 16 to 63 stay zero
            // and Init derives words 64 to 99.
            System.Buffer.BlockCopy(tmp2, 0, ukeys, 0, tmp2.Length);
            IVec = new byte[16];
            ElberenProxy.Init(ukeys);
            ElberenProxy.Create();

            ukeys = new uint[8];  // 32 byte Key

            // The 16 output words are 64 bytes: bytes 0-31 become the key and bytes 32-47 the IV.
            var list = ElberenProxy.Get().ToArray(); // random bytes from ElberenProxy Object
            fixed (uint* f = ukeys)
            {
                fixed (uint* h = list)
                {
                    byte* tb = (byte*)f;
                    byte* sb = (byte*)h;
                    for (int i = 0; i < 32; i++)
                        tb[i] = sb[i]; // Copy bytes for encryption key
                    for (int i = 0; i < 16; i++)
                        IVec[i] = sb[32 + i]; // Copy bytes for IVector
                }
               
            }
    
            byte[] retVec = new byte[ukeys.Length * 4];
            System.Buffer.BlockCopy(ukeys, 0, retVec, 0, retVec.Length);
            return retVec;
        }

        /// <summary>
        /// Follows WMI associations from the logical disk to its partition, and from the partition
        /// to the physical drive, then returns that drive's SerialNumber. Any exception along the
        /// way yields null, which makes GetHardwareKey fall back to the generated key.
        /// </summary>
        private string GetSerial(string driveletter)
        {
            ManagementObjectCollection.ManagementObjectEnumerator enumerator = null;
            ManagementObjectSearcher serialNumberQuery = null;
            try
            {
                serialNumberQuery = new ManagementObjectSearcher(@"root\cimv2",
                                                                     "ASSOCIATORS OF {Win32_LogicalDisk.DeviceID='" +
                                                                     driveletter +
                                                                     @"'} WHERE AssocClass = Win32_LogicalDiskToPartition");

                enumerator = serialNumberQuery.Get().GetEnumerator();
                enumerator.MoveNext();
                ManagementObject disk = ((ManagementObject)enumerator.Current);

                serialNumberQuery.Query = new ObjectQuery(
               "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" +
               disk["DeviceID"] +
               "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition");
                serialNumberQuery.Scope = new ManagementScope(@"root\cimv2");

                enumerator = serialNumberQuery.Get().GetEnumerator();
                enumerator.MoveNext();
                disk = ((ManagementObject)enumerator.Current);
                return disk["SerialNumber"].ToString();
            }
            catch
            {
                return null;
            }
            finally
            {
                if (serialNumberQuery != null)
                {
                    serialNumberQuery.Dispose();
                    serialNumberQuery = null;
                }

                if (enumerator != null)
                {
                    enumerator.Dispose();
                    enumerator = null;
                }
            }
        }

        /// <summary>
        /// With the static UserKey set, returns its UTF-16 bytes. Otherwise it returns the current
        /// Windows account's SID string as ASCII, so the file then opens only under the same
        /// account.
        /// </summary>
        private byte[] GetUserKey()
        {
            if (UserKey != null)
            {
                IntPtr valuePtr = IntPtr.Zero;
                try
                {
                    // The BSTR copy is zeroed and freed in finally, even when the conversion
                    // throws.
                    valuePtr = Marshal.SecureStringToBSTR(UserKey);
                    
                    return System.Text.Encoding.Unicode.GetBytes(Marshal.PtrToStringBSTR(valuePtr));
                }
                finally
                {
                    Marshal.ZeroFreeBSTR(valuePtr);
                }

            }
            else
            {
                // Use a Unique User Key!
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                string s = identity.User.Value;
                ASCIIEncoding encoding = new ASCIIEncoding();
                return encoding.GetBytes(s);
            }
        }

        /// <summary>
        /// Falls back to the user key when no TempUserKey is set, so Temp and User files then share
        /// a key.
        /// </summary>
        private byte[] GetTempKey()
        {
            if (TempUserKey != null)
            {
                IntPtr valuePtr = IntPtr.Zero;
                try
                {
                    valuePtr = Marshal.SecureStringToBSTR(TempUserKey);
                    return System.Text.Encoding.Unicode.GetBytes(Marshal.PtrToStringBSTR(valuePtr));
                }
                finally
                {
                    Marshal.ZeroFreeBSTR(valuePtr);
                }

            }
            else
            {
                return GetUserKey();
            }
        }

        /// <summary>
        /// Needs Phrase to be set; the phrase's UTF-16 bytes become the key input.
        /// </summary>
        private byte[] GetPhraseKey()
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToBSTR(Phrase);
                return System.Text.Encoding.Unicode.GetBytes(Marshal.PtrToStringBSTR(valuePtr));
            }
            finally
            {
                Marshal.ZeroFreeBSTR(valuePtr);
            }
        }

        /// <summary>
        /// Chooses the key source from the flags with GZip masked off, then hashes it with SHA-256
        /// to get a 32-byte key. For example, User | GZip (18) masks to User (2). Other
        /// combinations, such as User | Generated, throw NotSupportedException, and None returns
        /// null without hashing.
        /// </summary>
        private byte[] GetKey(ref ELBERENStorageEncryption enc)
        {
            byte[] key = null;
            switch (enc & ~ELBERENStorageEncryption.GZip)
            {
                case ELBERENStorageEncryption.Hardware:
                    key = GetHardwareKey();
                    if (key == null)
                    {
                        key = GetGeneratedKey(); // falls die Hardware den Key nicht liefert ... Generiere Key

                        enc = ((enc & (ELBERENStorageEncryption)0xF0) | ELBERENStorageEncryption.Generated);
                    }
                    break;

                case ELBERENStorageEncryption.Phrase:
                    key = GetPhraseKey();
                    break;
                case ELBERENStorageEncryption.User:
                    key = GetUserKey();
                    break;
                case ELBERENStorageEncryption.Temp:
                    key = GetTempKey();
                    break;
                case ELBERENStorageEncryption.None:
                    return null;
                case ELBERENStorageEncryption.Generated:
                    key = GetGeneratedKey();
                    break;
                default:
                    throw new NotSupportedException("Unknown Encryption!");
            }
            SHA256 sha = new SHA256Managed();
            return sha.ComputeHash(key);
        }

        /// <summary>
        /// Truncates the base file and writes the header: the magic number, the flag word (Temp
        /// stored as User) and an empty 8-byte length slot. Encrypted modes then add the IV length
        /// and the IV. Returns the stream to write the payload into: the base stream itself for
        /// exactly None, otherwise a chain that encrypts first and then compresses the ciphertext.
        /// </summary>
        private Stream CreateWriteStream(Stream filestream)
        {
            // checkWriteVariableStream passes BaseStream as the argument too.
            Stream retStream = BaseStream;
            retStream.SetLength(0);
            if (Encryption != ELBERENStorageEncryption.None)
            {
                byte[] bmagic = BitConverter.GetBytes(MAGICNUMBER);
                retStream.Write(bmagic, 0, bmagic.Length);

                byte[] bkey = GetKey(ref Encryption);

                ELBERENStorageEncryption OldEncryption = Encryption;

                // The key comes from GetTempKey, but the header says User, so CreateReadStream can
                // match a Temp request against it and swap in the temp key.
                if ((Encryption & ELBERENStorageEncryption.Temp) != 0)
                {
                    OldEncryption = ((OldEncryption & ~ELBERENStorageEncryption.Temp) | ELBERENStorageEncryption.User);
                }

                retStream.Write(BitConverter.GetBytes((int)OldEncryption), 0, 4);


                StreamSizePosition = retStream.Position;

                byte[] bsize = new byte[8];
                retStream.Write(bsize, 0, bsize.Length);

                RijndaelManaged rija = null;
                // Encrypted unless the None bit is set: None | GZip (20) gets a header and
                // compression but no IV and no encryption.
                if ((Encryption & ELBERENStorageEncryption.None) == 0)
                {
                    rija = new RijndaelManaged();
                    rija.Key = bkey;
                    // IVec is set only after a generated key was made; otherwise RijndaelManaged's
                    // own random IV is kept and stored in the header.
                    if (IVec != null)
                        rija.IV = IVec;
                    retStream.Write(BitConverter.GetBytes(rija.IV.LongLength), 0, 8);
                    retStream.Write(rija.IV, 0, rija.IV.Length);
                }


                // GZip sits beneath the CryptoStream, so compression applies to the ciphertext;
                // reading undoes both in reverse order.
                if ((Encryption & ELBERENStorageEncryption.GZip) == ELBERENStorageEncryption.GZip)
                {
                    retStream = new GZipStream(retStream, CompressionMode.Compress, true);
                }

                if ((Encryption & ELBERENStorageEncryption.None) != ELBERENStorageEncryption.None)
                {
                    retStream = new CryptoStream(retStream, rija.CreateEncryptor(rija.Key, rija.IV), CryptoStreamMode.Write);
                }
            }
            return retStream;
        }

        /// <summary>
        /// Parses the header written by CreateWriteStream and checks its flag word against
        /// ExpectedEncryption. It stores the found flags, StreamSize and soap, and returns a chain
        /// that yields plaintext. A stream without the magic number is returned as is, rewound,
        /// when no encryption is expected or CheckHeader is off.
        /// </summary>
        private Stream CreateReadStream(Stream stream, ELBERENStorageEncryption ExpectedEncryption)
        {
            Stream tmpStream = stream;
            // Only FileStreams named *.xml are probed for a SOAP prefix; downloaded MemoryStreams
            // never are.
            bool readXmlFile = (stream is System.IO.FileStream && Path.GetExtension(((FileStream)stream).Name).ToLower() == ".xml");
            soap = false;
            byte[] btest = new byte[4];
            tmpStream.Read(btest, 0, 4);
            uint magic = BitConverter.ToUInt32(btest, 0);
            if (magic == MAGICNUMBER)
            {
                byte[] btype = new byte[4];
                tmpStream.Read(btype, 0, 4);
                ELBERENStorageEncryption encType = (ELBERENStorageEncryption)BitConverter.ToInt32(btype, 0);

                // The key is derived from the stored flags, not from the expected ones.
                byte[] bkey = GetKey(ref encType);

                // When a Temp request reads a User header, the temp key is swapped in, and the
                // expectation becomes User so the check below passes.
                if ((ExpectedEncryption & ELBERENStorageEncryption.Temp) != 0)
                {
                    if ((encType & ELBERENStorageEncryption.User) != 0)
                    {
                        ELBERENStorageEncryption tempEncryption = ELBERENStorageEncryption.Temp;
                        bkey = GetKey(ref tempEncryption);
                    }

                    ExpectedEncryption = ((ExpectedEncryption & ~ELBERENStorageEncryption.Temp) | ELBERENStorageEncryption.User);
                }

                // Files whose low four flag bits equal Generated (8) skip the check. All others
                // must match the expectation exactly, GZip bit included: expecting Phrase (1) and
                // finding Phrase | GZip (17) throws.
                if ((8 != ((int)encType & 0xf)) && encType != ExpectedEncryption && CheckHeader)
                    throw new ELBERENFileHeaderBrokenException("Expected Header does not match found File Header!");

                Encryption = encType;

                byte[] bsize = new byte[8];
                tmpStream.Read(bsize, 0, bsize.Length);
                StreamSize = BitConverter.ToInt64(bsize, 0);

                RijndaelManaged rija = null;

                if ((Encryption & ELBERENStorageEncryption.None) == 0)
                {

                    byte[] bl = new byte[8];
                    tmpStream.Read(bl, 0, bl.Length);

                    long ivlength = BitConverter.ToInt64(bl, 0);
                    byte[] vec = new byte[ivlength];
                    tmpStream.Read(vec, 0, (int)ivlength);

                    rija = new RijndaelManaged();
                    rija.Key = bkey;
                    rija.IV = vec;
                }

                // Start of the payload, kept so the chain can be rebuilt after the SOAP probe.
                long IVStart = stream.Position;


                if ((encType & ELBERENStorageEncryption.GZip) == ELBERENStorageEncryption.GZip)
                {
                    tmpStream = new GZipStream(tmpStream, CompressionMode.Decompress, true);

                }

                // With a stored length of 0, no decryptor is added.
                if ((encType & ELBERENStorageEncryption.None) != ELBERENStorageEncryption.None && StreamSize > 0)
                {
                    tmpStream = new CryptoStream(tmpStream, rija.CreateDecryptor(), CryptoStreamMode.Read);
                }

                // The probe consumes six bytes from the chain, and decompressing or decrypting
                // streams can't rewind. The base stream is therefore moved back to the payload
                // start and the chain built again.
                if (readXmlFile) // Soap Serialized File
                {
                    byte[] shead = new byte[6];
                    int res = tmpStream.Read(shead, 0, shead.Length);
                    if (res == 6)
                    {
                        string strh = null;
                        foreach (byte b in shead)
                            strh += (char)b;

                        soap = strh.ToLower() == "<soap-";
                    }

                    stream.Seek(IVStart, SeekOrigin.Begin);
                    tmpStream = stream;

                    if ((encType & ELBERENStorageEncryption.GZip) == ELBERENStorageEncryption.GZip)
                    {
                        tmpStream = new GZipStream(tmpStream, CompressionMode.Decompress, true);
                    }

                    if ((encType & ELBERENStorageEncryption.None) != ELBERENStorageEncryption.None && StreamSize > 0)
                    {
                        tmpStream = new CryptoStream(tmpStream, rija.CreateDecryptor(), CryptoStreamMode.Read);
                    }

                }
            }
            else
            {
                if (ExpectedEncryption != ELBERENStorageEncryption.None && CheckHeader)
                    throw new ELBERENFileHeaderBrokenException("Expected Header does not match found File Header!");

                // The magic-number probe already consumed four bytes, so the stream is rewound
                // before the SOAP probe and again before it is returned.
                if (readXmlFile) // Soap Serialized File
                {
                    tmpStream.Seek(0, SeekOrigin.Begin);
                    byte[] shead = new byte[6];
                    int res = tmpStream.Read(shead, 0, shead.Length);
                    if (res == 6)
                    {
                        string strh = null;
                        foreach (byte b in shead)
                            strh += (char)b;

                        soap = strh.ToLower() == "<soap-";
                    }
                }

                tmpStream.Seek(0, SeekOrigin.Begin);
                // A plain file reports its whole length as the readable size; this needs a stream
                // that supports Seek and Length.
                StreamSize = tmpStream.Length;
            }
            return tmpStream;
        }

        /// <summary>
        /// Opens the file on the first read, unless the constructor already downloaded it into
        /// BaseStream, and builds VariableStream from the header. A missing file with no downloaded
        /// content ends in FileNotFoundException.
        /// </summary>
        private void checkReadVariableStream()
        {
            if (checkedstream)
                return;

            checkedstream = true;
           
                // A stream from an HTTP address already holds the downloaded data in BaseStream.
                if (this.FileName != null && (System.IO.File.Exists(FileName) || this.BaseStream != null))
                {
                    if (this.VariableStream == null && this.CanRead)
                    {
                        if (this.BaseStream == null)
                        {
                           FileAccess a= TryFileAccess(this.FileName, FileAccess.Read);
                            this.BaseStream = new FileStream(this.FileName, FileMode.Open, a);
                        }
                            // Encryption here is the caller's expectation; CreateReadStream
                            // replaces it with the flags found in the file.
                            this.VariableStream = CreateReadStream(this.BaseStream, this.Encryption);
                    
                    }
                }
                else
                {
                    if(!System.IO.File.Exists(FileName))
                        throw new FileNotFoundException("File: " + this.FileName + " nicht gefunden!");
                    else if (!this.VariableStream.CanRead)
                        throw new InvalidOperationException(
                                "VariableStream has been opened for write-operations and is used for read-operations!");
                }
        }

        /// <summary>
        /// Opens or creates the file on the first write and builds the write chain, which truncates
        /// the file. UsedForWrite makes Dispose write the length into the header.
        /// </summary>
        private void checkWriteVariableStream()
        {
            if (this.checkedstream)
                return;

            this.checkedstream = true;

          
            if (this.FileName != null)
                {
                    if (this.VariableStream == null && this.CanWrite)
                    {
                        FileAccess a = TryFileAccess(this.FileName, FileAccess.ReadWrite);
                        this.BaseStream = new FileStream(this.FileName, FileMode.OpenOrCreate, a);
                        this.VariableStream = CreateWriteStream(this.BaseStream);
                        UsedForWrite = true;
                    }
                }
                else
                {
                    if (!this.VariableStream.CanWrite)
                        throw new InvalidOperationException(
                            "VariableStream has been opened for read-operations and is used for write-operations!");
                }

        }

        /// <summary>
        /// Loads an RSA key pair from AsymKeys.xml, one folder above ELBERENEnvironment.RootPath.
        /// Returns null when the file is missing; a read or parse failure becomes
        /// ELBERENWrongKeyException.
        /// </summary>
        private RSACryptoServiceProvider GetEncryptionProvider()
        {
            string keyfile = ELBERENEnvironment.RootPath + "..\\AsymKeys.xml";
            RSACryptoServiceProvider rsa = null;
            try
            {
                if (File.Exists(keyfile))
                {
                    rsa = new RSACryptoServiceProvider();
                    StreamReader reader = new StreamReader(keyfile);
                    string xml = reader.ReadToEnd();
                    reader.Close();
                    rsa.FromXmlString(xml);
                }
                return rsa;
            }
            catch
            {
                throw new ELBERENWrongKeyException(keyfile + " kann nicht gelesen werden.");
            }
        }

        public ELBERENStream(string filename, ELBERENStorageEncryption encryption, bool checkheader)
        {
            this.FileName = filename;
            this.Encryption = encryption;
            this.CheckHeader = checkheader;

            if (filename.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase))
            {
                HttpWebRequest request = null; ;
                HttpWebResponse response = null;
                Stream s = null;
                try
                {
                    request = (HttpWebRequest)WebRequest.Create(filename);
                    response = (HttpWebResponse)request.GetResponse();
                    s = response.GetResponseStream();
                    // The content is taken byte for byte, since encrypted or compressed data is binary.
                    MemoryStream content = new MemoryStream();
                    s.CopyTo(content);
                    var bytes = content.ToArray();
                    this.BaseStream = new MemoryStream(bytes, false);
                    // Provisional size; CreateReadStream overwrites it from the header or from the
                    // length.
                    this.StreamSize = bytes.Length;
                    s.Close();
                    response.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (s != null) s.Close();
                    if (response != null) response.Close();
                }
            }
           
        }

        /// <summary>
        /// Demands code-access permission for the path and returns the access to open with: Read
        /// stays Read, and any other request becomes ReadWrite. A denied demand is rethrown as a
        /// SecurityException whose message names the file.
        /// </summary>
        private static FileAccess TryFileAccess(string filename, FileAccess access)
        {
        
            try
            {
                if (access == FileAccess.Read)
                {
                    try
                    {
                        FileIOPermission f = new FileIOPermission(FileIOPermissionAccess.Read, filename);
                        f.Demand();
                        access = FileAccess.Read;
                    }
                    catch (SecurityException)
                    {
                        throw new SecurityException("Kein Lesezugriff auf Datei " + filename);
                    }
                }
                else
                {
                    try
                    {
                        FileIOPermission f = new FileIOPermission(FileIOPermissionAccess.Read | FileIOPermissionAccess.Write, filename);
                        f.Demand();
                        access = FileAccess.ReadWrite;
                    }
                    catch (SecurityException)
                    {
                        throw new SecurityException("Kein Schreibzugriff auf Datei " + filename);
                    }
                    
                }
                
            }
            catch (IOException e)
            {
                throw e;
            }
            return access;
        }
        
        
        /// <summary>
        /// Keeps header checking on.
        /// </summary>
        public ELBERENStream(string filename, ELBERENStorageEncryption encryption)
            : this(filename, encryption, true)
        { }


        /// <summary>
        /// Per-instance passphrase, used only for Phrase encryption.
        /// </summary>
        public SecureString Phrase
        {
            get { return phrase; }
            set {  phrase = value; }
        }

        /// <summary>
        /// Static, so setting it changes the key of every stream in the process that uses User, and
        /// of Temp streams while no TempUserKey is set.
        /// </summary>
        public static SecureString UserKey
        {
            get { return ukey; }
            set { ukey = value; }
        }

        /// <summary>
        /// Static key for Temp encryption; written files still record User in their header.
        /// </summary>
        public static SecureString TempUserKey
        {
            get { return tkey; }
            set { tkey = value; }
        }

        

 
          /// <summary>
          /// Returns the payload as one array sized by StreamSize, so after earlier Read calls only
          /// the rest is returned. Any failure, such as a padding error from a wrong key, becomes
          /// ELBERENWrongKeyException. If the stream ends early, the tail of the array stays zero.
          /// </summary>
          public byte[] ReadAllBytes()
          {
              checkReadVariableStream();
              try
              {
                  byte[] retBuffer = new byte[StreamSize];
                  // Decompressing and decrypting streams may return fewer bytes per Read.
                  int read = 0, count;
                  while (read < retBuffer.Length && (count = VariableStream.Read(retBuffer, read, retBuffer.Length - read)) > 0)
                  {
                      read += count;
                  }
                  return retBuffer;
              }
              catch
              {
                  throw new ELBERENWrongKeyException("Falscher Schlüssel, die Datei kann nicht gelesen werden.");
              }
        }

        /// <summary>
        /// For written files with a header, writes StreamSize into the length slot. It then
        /// restores the position, so the final block flushed when VariableStream is disposed lands
        /// at the end of the payload.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.BaseStream != null)
            {
                if (UsedForWrite && this.Encryption != ELBERENStorageEncryption.None)
                {
                    long pos = this.BaseStream.Position;
                    this.BaseStream.Position = this.StreamSizePosition;
                    this.BaseStream.Write(BitConverter.GetBytes(StreamSize), 0, 8);
                    this.BaseStream.Position = pos;
                }

                if (this.VariableStream != null)
                {
                    try
                    {
                        this.VariableStream.Dispose();
                    }
                    // A failed final flush of a written file is passed on, since the file is incomplete.
                    catch(Exception) when (!UsedForWrite)
                    {
                    }
                }
                this.BaseStream.Dispose();
            }
            
        }

        /// <summary>
        /// Set by CreateReadStream when an .xml file's payload starts with "&lt;soap-" in any case;
        /// false until a read has set up the stream.
        /// </summary>
        private bool soap = false;

        public bool IsSoap
        {
            get { return soap; }
        }

        /// <summary>
        /// CanRead and CanWrite are both true until the first read or write chooses the direction.
        /// </summary>
        public override bool CanRead
        {
            get { return VariableStream == null || VariableStream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return VariableStream == null || VariableStream.CanWrite; }
        }

   

        public override void Flush()
        {
            if (VariableStream != null)
                this.VariableStream.Flush();
            else if (BaseStream != null)
                BaseStream.Flush();
         
        }

        /// <summary>
        /// No length is available; use ReadAllBytes, or read until Read returns 0.
        /// </summary>
        public override long Length
        {
            get
            {
                throw new NotSupportedException("Not supported!");
            }
        }

        /// <summary>
        /// Returns -1 while no stream exists.
        /// </summary>
        public override long Position
        {
            get
            {
                if (VariableStream != null)
                    return VariableStream.Position;
                if (BaseStream != null)
                    return BaseStream.Position;
                return -1;
            }
            set
            {
                if (VariableStream != null) VariableStream.Position = value;
                else if (BaseStream != null) BaseStream.Position = value;
               
            }
        }

        /// <summary>
        /// StreamSize acts as the remaining count. A request larger than it is cut to it and marks
        /// the end, after which Read returns 0 without touching the chain. Example: with 10 bytes
        /// left, Read(buf, 0, 4096) asks for 10, and later calls return 0. Failures become
        /// ELBERENWrongKeyException.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        { 
            if (!StreamReadToEnd)
            {
                checkReadVariableStream();
                try
                {
                    if (count > StreamSize)
                    {
                        count = (int)StreamSize;
                        StreamReadToEnd = true;

                    }
                    int c = VariableStream.Read(buffer, offset, count);
                    StreamSize -= c;
                    return c;
                }
                catch
                {
                    throw new ELBERENWrongKeyException("Falscher Key, Datei kann nicht gelesen werden.");
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads straight from the chain, without lowering StreamSize or checking the end flag.
        /// </summary>
        public override int ReadByte()
        {
            
            checkReadVariableStream();
            try
            {
                return VariableStream.ReadByte();
            }
            catch
            {
                throw new ELBERENWrongKeyException("Falscher Key, Datei kann nicht gelesen werden.");
            }
        }

        /// <summary>
        /// Forwards to VariableStream, which exists only after the first read or write.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            return this.VariableStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            VariableStream.SetLength(value);
        }

        /// <summary>
        /// StreamSize counts plaintext bytes before compression and encryption: writes of 100 and
        /// 28 bytes store 128 in the header on Dispose.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            checkWriteVariableStream();
            StreamSize += count;
            VariableStream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            checkWriteVariableStream();
            StreamSize ++;
            VariableStream.WriteByte(value);
        }
    }
}
