using System;

namespace Drasanex {
    /// <summary>
    /// Makes COMB Guids: random Guids whose last six bytes are the time, so that keys made later sort later.
    /// </summary>
    public static class Comb {
        /// <summary>
        /// Returns a new COMB Guid.
        /// </summary>
        public static Guid NewGuid() {
            byte[] bytes = Guid.NewGuid().ToByteArray();
            long milliseconds = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
            for (int i = 15; i >= 10; i--) {
                bytes[i] = (byte)milliseconds;
                milliseconds >>= 8;
            }
            return new Guid(bytes);
        }
    }
}
