using System;
using System.Threading;

namespace Drasanex.Concurrent {
    /// <summary>
    /// Thread-safe lazy initialisation of a field.
    /// </summary>
    public static class ConcurrentInitializer<T> where T : class {
        /// <summary>
        /// Returns the value of the field, setting it with the factory first if it is null.
        /// When threads race, one value wins and all of them return it.
        /// </summary>
        public static T EnsureInitialized(ref T target, Func<T> factory) {
            return LazyInitializer.EnsureInitialized(ref target, factory);
        }

        /// <summary>
        /// Sets the field to null, so that the next <see cref="EnsureInitialized"/> creates a new value.
        /// </summary>
        public static void Clear(ref T target) {
            Volatile.Write(ref target, null);
        }
    }
}
