using System;
using System.Globalization;

namespace Drasanex {
    /// <summary>
    /// Turns scalar values into plain invariant text and back, as they travel in URLs and JSON strings.
    /// </summary>
    public sealed class Plain {
        /// <summary>
        /// The text form of a <see cref="DateTime"/>.
        /// </summary>
        public const string DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss.fff";

        /// <summary>
        /// Returns the plain text of the value; null gives null.
        /// </summary>
        public string Serialize(object value) {
            if (value == null) {
                return null;
            }
            if (value is DateTime) {
                return ((DateTime)value).ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
            }
            if (value is Guid) {
                return ((Guid)value).ToString("D");
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a value of type <typeparamref name="T"/> from its plain text.
        /// </summary>
        public T Deserialize<T>(string text) {
            if (typeof(T) == typeof(DateTime)) {
                return (T)(object)DateTime.ParseExact(text, DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
            }
            if (typeof(T) == typeof(Guid)) {
                return (T)(object)DeserializeGuid(text);
            }
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a <see cref="Guid"/> from its plain text.
        /// </summary>
        public static Guid DeserializeGuid(string text) {
            return Guid.ParseExact(text, "D");
        }
    }
}
