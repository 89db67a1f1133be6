/*
 * Reads and writes single values of an INI file by loading all its lines, locating the key with
 * Find and, on write, saving all lines back. Section and key names match without regard to case or
 * surrounding spaces, and values are trimmed on read. Find and IsSection share the rule for what
 * counts as a section header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fendavel.MSystemHlp.OS;

namespace Fendavel.MSystemHlp
{
    /// <summary>
    /// Reads and writes "key=value" entries in the [sections] of an INI file, as the Windows profile functions do.
    /// </summary>
    public static class IniFileHandler
    {
        /// <summary>
        /// A missing file, section or key gives the default and ERROR_FILE_NOT_FOUND.
        /// </summary>
        public static SystemErrorCodes GetPrivateProfileString(string section, string key, string defaultValue, string file, ref string value)
        {
            // The default is set up front so that every early return leaves it in value.
            value = defaultValue;
            if (!File.Exists(file))
            {
                return SystemErrorCodes.ERROR_FILE_NOT_FOUND;
            }
            List<string> lines = new List<string>(File.ReadAllLines(file));
            int index = Find(lines, section, key);
            if (index < 0)
            {
                return SystemErrorCodes.ERROR_FILE_NOT_FOUND;
            }
            // Only the first '=' splits the line, so a value may contain '='. Example: "Path = a=b
            // " gives "a=b".
            value = lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            return SystemErrorCodes.NO_ERROR;
        }

        /// <summary>
        /// Sets the key, adding the section and the file where they are missing.
        /// </summary>
        public static SystemErrorCodes WritePrivateProfileString(string section, string key, string value, string file)
        {
            return FileHelper.Do(() =>
            {
                List<string> lines = File.Exists(file) ? new List<string>(File.ReadAllLines(file)) : new List<string>();
                string entry = key + "=" + value;
                int index = Find(lines, section, key);
                if (index >= 0)
                {
                    lines[index] = entry;
                }
                else
                {
                    // A new key goes directly under its section header. A missing section is
                    // appended at the end of the file, with the key below it.
                    int sectionIndex = lines.FindIndex(l => IsSection(l, section));
                    if (sectionIndex < 0)
                    {
                        lines.Add("[" + section + "]");
                        sectionIndex = lines.Count - 1;
                    }
                    lines.Insert(sectionIndex + 1, entry);
                }
                // WriteAllLines creates a missing file. A missing folder gives
                // ERROR_FILE_NOT_FOUND through Do.
                File.WriteAllLines(file, lines);
            });
        }

        private static bool IsSection(string line, string section)
        {
            string trimmed = line.Trim();
            // Example: the line " [ Main ] " matches the section "main".
            return trimmed.StartsWith("[") && trimmed.EndsWith("]")
                && string.Equals(trimmed.Substring(1, trimmed.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
        }

        private static int Find(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string trimmed = lines[i].Trim();
                // Any line starting with '[' ends the current section, so a key is found only
                // between its header and the next one. A section that appears twice is searched in
                // each part, and the first match wins.
                if (trimmed.StartsWith("["))
                {
                    inSection = IsSection(trimmed, section);
                }
                else if (inSection && trimmed.Contains("=")
                         && string.Equals(trimmed.Substring(0, trimmed.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
