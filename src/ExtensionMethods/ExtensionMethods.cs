using System;

namespace ExtensionMethods
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Gives a case-insensitive check, e.g. with StringComparison.OrdinalIgnoreCase. A null
        /// source throws.
        /// </summary>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }
    }


}
