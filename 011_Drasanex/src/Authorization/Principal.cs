using System;

namespace Drasanex.Authorization {
    /// <summary>
    /// The user that the current thread works for.
    /// </summary>
    public sealed class Principal {
        [ThreadStatic]
        private static Principal current;

        private readonly PrincipalIdentity identity;

        public Principal(PrincipalIdentity identity) {
            ArgumentValidation.CheckNull("identity", identity);
            this.identity = identity;
        }

        /// <summary>
        /// The principal of the current thread; null when nobody is signed in.
        /// </summary>
        public static Principal Current {
            get {
                return current;
            }
            set {
                current = value;
            }
        }

        public PrincipalIdentity Identity {
            get {
                return this.identity;
            }
        }
    }

    /// <summary>
    /// Who a <see cref="Principal"/> is.
    /// </summary>
    public sealed class PrincipalIdentity {
        private readonly Guid sessionId;

        public PrincipalIdentity(Guid sessionId) {
            this.sessionId = sessionId;
        }

        /// <summary>
        /// The session that the user signed in with.
        /// </summary>
        public Guid SessionId {
            get {
                return this.sessionId;
            }
        }
    }
}
