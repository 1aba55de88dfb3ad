namespace Drasanex {
    /// <summary>
    /// The services that the Drasanex libraries share within one application.
    /// </summary>
    public class Kernel {
        private readonly Plain plain = new Plain();
        private readonly ObjectPool objectPool = new ObjectPool();

        /// <summary>
        /// The codec that turns scalar values into plain invariant text and back.
        /// </summary>
        public Plain Plain {
            get {
                return this.plain;
            }
        }

        /// <summary>
        /// The objects kept once per kernel.
        /// </summary>
        public ObjectPool ObjectPool {
            get {
                return this.objectPool;
            }
        }
    }
}
