using System.Collections.Generic;

namespace Drasanex {
    /// <summary>
    /// Small helpers for collections.
    /// </summary>
    public static class CUtil {
        /// <summary>
        /// Joins the strings with the separator between them.
        /// </summary>
        public static string Join(IEnumerable<string> values, string separator) {
            return string.Join(separator, values);
        }
    }
}
