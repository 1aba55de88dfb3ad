using System;

namespace Drasanex {
    /// <summary>
    /// Helpers for dates and times.
    /// </summary>
    public static class DateTimeUtil {
        /// <summary>
        /// The fixed moment that the framework counts its ticks from.
        /// </summary>
        public static readonly DateTime Birthday = new DateTime(2010, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Returns the ticks from <see cref="Birthday"/> to now, so that numbers started from it grow across restarts.
        /// </summary>
        public static long GetTicksFromBirthday() {
            return DateTime.UtcNow.Ticks - Birthday.Ticks;
        }
    }
}
