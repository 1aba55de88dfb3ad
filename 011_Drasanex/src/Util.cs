using System.IO;

namespace Drasanex {
    /// <summary>
    /// Small helpers.
    /// </summary>
    public static class Util {
        /// <summary>
        /// Returns the text of the value; null gives null.
        /// </summary>
        public static string NullSafeToString(object value) {
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// Reads the stream to its end.
        /// </summary>
        public static byte[] ReadAllBytes(Stream stream) {
            using (var memory = new MemoryStream()) {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
