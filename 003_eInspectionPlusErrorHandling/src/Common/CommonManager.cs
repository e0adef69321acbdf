using System.Linq;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Lookups shared by the admin pages and helpers shared by the managers.
    /// </summary>
    public class CommonManager
    {
        private static readonly char[] InvalidChars = { '\\', '*', '(', ')', '\0', '/', '"', '<', '>', ';', ',', '=', '+', '#' };

        /// <summary>
        /// Strips from a user name the characters that would change a directory (LDAP) search filter.
        /// </summary>
        public static string RemoveInvalidChar(string value)
        {
            return value == null ? null : new string(value.Where(c => !InvalidChars.Contains(c)).ToArray());
        }
    }
}
