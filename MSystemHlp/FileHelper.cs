/*
 * Wraps file, folder and zip operations so they return a SystemErrorCodes value instead of
 * throwing. Do runs an action and gives NO_ERROR when it completes; otherwise it maps the
 * exception through ToErrorCode, and other helpers of the library use both the same way.
 * MoveDirectory merges a whole tree by moving file by file, and UnzipFile writes archive entries
 * one at a time.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security;
using Fendavel.MSystemHlp.OS;

namespace Fendavel.MSystemHlp
{
    /// <summary>
    /// File and folder operations that answer with an error code instead of throwing.
    /// </summary>
    public static class FileHelper
    {
        public static SystemErrorCodes DeleteDirectory(string path)
        {
            // The delete is recursive, so contents go too. A missing folder gives
            // ERROR_FILE_NOT_FOUND.
            return Do(() => Directory.Delete(path, true));
        }

        public static SystemErrorCodes CreateDirectory(string path)
        {
            return Do(() => Directory.CreateDirectory(path));
        }

        public static SystemErrorCodes DeleteFile(string path)
        {
            return Do(() => File.Delete(path));
        }

        /// <summary>
        /// Moves the files and folders of source into destination, merging with what is there; an existing
        /// file is replaced only when overwrite is set. The emptied source is removed.
        /// </summary>
        public static SystemErrorCodes MoveDirectory(string source, string destination, bool overwrite)
        {
            return Do(() => Move(source, destination, overwrite));
        }

        /// <summary>
        /// Extracts every entry of the archive below the folder.
        /// </summary>
        public static SystemErrorCodes UnzipFile(string zipFile, string destination, bool overwrite)
        {
            return Do(() =>
            {
                using (ZipArchive archive = ZipFile.OpenRead(zipFile))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string target = Path.Combine(destination, entry.FullName);
                        // An entry whose name ends in a slash is a folder and only creates the
                        // directory.
                        if (entry.FullName.EndsWith("/"))
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        // Parent folders are created for each file because an archive need not
                        // list folder entries. ExtractToFile throws for an existing file unless
                        // overwrite is set, which gives ERROR_INVALID_FUNCTION.
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, overwrite);
                    }
                }
            });
        }

        private static void Move(string source, string destination, bool overwrite)
        {
            Directory.CreateDirectory(destination);
            foreach (string file in Directory.GetFiles(source))
            {
                string target = Path.Combine(destination, Path.GetFileName(file));
                // Without overwrite, an existing target makes File.Move throw. The move stops
                // there, and files already moved stay moved.
                if (overwrite && File.Exists(target))
                {
                    File.Delete(target);
                }
                File.Move(file, target);
            }
            foreach (string directory in Directory.GetDirectories(source))
            {
                Move(directory, Path.Combine(destination, Path.GetFileName(directory)), overwrite);
            }
            // This delete is not recursive, so it succeeds only when every file and subfolder has
            // been moved out.
            Directory.Delete(source);
        }

        internal static SystemErrorCodes Do(Action action)
        {
            try
            {
                action();
                return SystemErrorCodes.NO_ERROR;
            }
            catch (Exception e)
            {
                return ToErrorCode(e);
            }
        }

        internal static SystemErrorCodes ToErrorCode(Exception e)
        {
            if (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                return SystemErrorCodes.ERROR_FILE_NOT_FOUND;
            }
            if (e is UnauthorizedAccessException || e is SecurityException)
            {
                return SystemErrorCodes.ERROR_ACCESS_DENIED;
            }
            // ArgumentNullException and other subclasses map here too. Every other exception,
            // plain IOException included, gives ERROR_INVALID_FUNCTION.
            if (e is ArgumentException)
            {
                return SystemErrorCodes.ERROR_INVALID_PARAMETER;
            }
            return SystemErrorCodes.ERROR_INVALID_FUNCTION;
        }
    }
}
