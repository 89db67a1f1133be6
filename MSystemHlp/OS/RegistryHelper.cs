/*
 * Reads string values from HKEY_LOCAL_MACHINE and reports the outcome in its own RegistryError
 * codes. It hands back the default value when the key is missing or access is refused.
 */
using System;
using System.Security;
using Microsoft.Win32;

namespace Fendavel.MSystemHlp.OS
{
    public enum RegistryError
    {
        NO_ERROR,
        ERROR_KEY_NOT_FOUND,
        ERROR_ACCESS_DENIED,
    }

    public static class RegistryHelper
    {
        /// <summary>
        /// Reads a text value below HKEY_LOCAL_MACHINE; a missing value gives the default.
        /// </summary>
        public static RegistryError GetValueHKLM(string key, string name, string defaultValue, ref string value)
        {
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key))
                {
                    if (regKey == null)
                    {
                        value = defaultValue;
                        return RegistryError.ERROR_KEY_NOT_FOUND;
                    }
                    // A missing value name gives the default but still NO_ERROR. Convert.ToString
                    // turns non-string values, such as DWORDs, into text.
                    value = Convert.ToString(regKey.GetValue(name, defaultValue));
                    return RegistryError.NO_ERROR;
                }
            }
            catch (Exception e) when (e is SecurityException || e is UnauthorizedAccessException)
            {
                // Only security and access exceptions are caught here; others reach the caller.
                value = defaultValue;
                return RegistryError.ERROR_ACCESS_DENIED;
            }
        }
    }
}
