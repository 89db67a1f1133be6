using System;
using System.Text.RegularExpressions;

namespace Fendavel.CommonUtils
{
    /// <summary>
    /// Helper class for testing on valid data
    /// </summary>
    public class DataValidation
    {
        /// <summary>
        /// Test for a valid EMail-Address
        /// </summary>
        /// <param name="text">String to check</param>
        /// <returns>true if testdata is emailaddress</returns>
        public static bool IsValidEMailAddress(string text)
        {
            // Null and empty input never reach the regex and count as not an address.
            if (String.IsNullOrEmpty(text))
            {
                return false;
            }
            else
            {
                // The pattern is not anchored, so it can match only part of the text; the
                // full-length check below is what rejects leading or trailing extra characters.
                Regex regex = new 
                Regex(@"\w+([-.]\w+)*@\w[-\w]*([.][-\w]+)*\.[\w]+");
                MatchCollection matches = regex.Matches(text);
                foreach (Match candidate in matches)
                {
                    if (text.Length == candidate.Length && 
                        text.Equals(candidate.ToString()))
                    {
                        return true;
                    }
                }
                // No match, or only partial matches, means the text is not an address.
                return false;
            }
        }

        /// <summary>
        /// Check in value is positive, return 0 if not
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <param name="varName">Name of the var for debugging</param>
        /// <param name="handler">Debug output device</param>
        /// <returns>Value if positive, else 0</returns>
        public static long CheckOnPositive(long value, string varName, DebugOutHandler handler)
        {
            return CheckOnPositive(value, varName, handler, 0);
        }

        /// <summary>
        /// Check in value is positive
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <param name="varName">Name of the var for debugging</param>
        /// <param name="handler">Debug output device</param>
        /// <param name="substitute">Value to return if passed value is negative</param>
        /// <returns>Value if positive, else substitute</returns>
        public static long CheckOnPositive(long value, string varName, DebugOutHandler handler, long substitute)
        {
            // Zero counts as valid; only values below zero are traced and replaced.
            if (value < 0)
            {
                // The handler is called without a null check, so a null handler throws here for
                // negative values only.
                handler("!!! Negative Value were non was expected !!! {0}: {1}", varName, value);
                return substitute;
            }
            return value;
        }
    }
}
