using System;
using System.Collections.Generic;

namespace Drasanex {
    /// <summary>
    /// Objects kept once per kernel, one for each type.
    /// </summary>
    public sealed class ObjectPool {
        private readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();

        /// <summary>
        /// Returns the instance of <typeparamref name="T"/>, creating it with the factory the first time.
        /// </summary>
        public T GetSingleton<T>(Func<T> factory) {
            lock (this.singletons) {
                object instance;
                if (!this.singletons.TryGetValue(typeof(T), out instance)) {
                    instance = factory();
                    this.singletons.Add(typeof(T), instance);
                }
                return (T)instance;
            }
        }
    }
}
