using System;
using System.Collections.Generic;
using System.Text;

namespace Common
{
    /// <summary>
    /// Static class, which provides methods to format IEnumerable objects
    /// </summary>
    public static class FormatHelper
    {
        /// <summary>
        /// Return the list as string, where each item is separated by separator
        /// </summary>
        /// <typeparam name="TData">Type of the underlying data</typeparam>
        /// <param name="list">list to format</param>
        /// <param name="separator">separator for items</param>
        /// <returns>separated string</returns>
        public static string EnumerableToString<TData>(IEnumerable<TData> list, string separator)
        {
            // The separator is also required; only null is rejected, an empty separator is
            // allowed.
            Fendavel.CommonUtils.ParameterTester.TestObjectArgumentsOnNull(list, separator);

            StringBuilder sb = new StringBuilder();
            foreach(TData arg in list) {
                // The separator is appended after every item, so [1,2] with "," gives "1,2,". An
                // empty list gives an empty string.
                sb.AppendFormat("{0}{1}", arg, separator);
            }
            return sb.ToString();
        }
    }
}
