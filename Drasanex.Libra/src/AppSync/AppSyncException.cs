/*
 * Exception type for app sync failures. It derives from EaException and has the usual four
 * constructors, including the protected one used for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Drasanex.Libra.AppSync {
	[Serializable]
	public class AppSyncException : EaException {
		public
		AppSyncException() {
		}

		public
		AppSyncException(string message)
		: base(message) {
		}

		public
		AppSyncException(string message, Exception innerException)
		: base(message, innerException) {
		}

		protected
		AppSyncException(SerializationInfo info, StreamingContext context)
		: base(info, context) {
		}
	}
}
