using System;

namespace Drasanex {
    /// <summary>
    /// Checks of method arguments that throw the matching argument exception.
    /// </summary>
    public static class ArgumentValidation {
        /// <summary>
        /// Throws when the value is null or empty.
        /// </summary>
        public static void CheckEmpty(string paramName, string value) {
            if (value == null) {
                throw new ArgumentNullException(paramName);
            }
            if (value.Length == 0) {
                throw new ArgumentException("The value must not be empty.", paramName);
            }
        }

        /// <summary>
        /// Throws when the value is <see cref="Guid.Empty"/>.
        /// </summary>
        public static void CheckEmpty(string paramName, Guid value) {
            if (value == Guid.Empty) {
                throw new ArgumentException("The value must not be an empty Guid.", paramName);
            }
        }

        /// <summary>
        /// Throws when the value lies outside min..max (both inclusive).
        /// </summary>
        public static void CheckRange(string paramName, int value, int min, int max) {
            if (value < min || value > max) {
                throw new ArgumentOutOfRangeException(paramName, value,
                    string.Format("The value must lie between {0} and {1}.", min, max));
            }
        }

        /// <summary>
        /// Throws when the value is null.
        /// </summary>
        public static void CheckNull(string paramName, object value) {
            if (value == null) {
                throw new ArgumentNullException(paramName);
            }
        }
    }
}
