// Stand-in for the host's string helpers.
using System;

namespace Sitecore
{
    public static class MainUtil
    {
        /// <summary>Makes a name safe for one segment of a URL.</summary>
        public static string EncodeName(string name)
        {
            return Uri.EscapeDataString(name);
        }

        public static string[] RemoveEmptyStrings(string[] values)
        {
            return Array.FindAll(values, value => !string.IsNullOrEmpty(value));
        }

        public static bool IsID(string value)
        {
            return Data.ID.IsID(value);
        }
    }
}
