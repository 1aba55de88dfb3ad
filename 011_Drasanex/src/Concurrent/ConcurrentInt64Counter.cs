using System.Threading;

namespace Drasanex.Concurrent {
    /// <summary>
    /// A counter that threads may increment at the same time.
    /// </summary>
    public sealed class ConcurrentInt64Counter {
        private long value;

        public ConcurrentInt64Counter(long initialValue) {
            this.value = initialValue;
        }

        /// <summary>
        /// Adds one and returns the new value.
        /// </summary>
        public long Increment() {
            return Interlocked.Increment(ref this.value);
        }
    }
}
