/*
 * Carries an error the server reported: its exception id, brief message and detail text, plus an
 * error type derived from the id.
 */
using System;
using System.Runtime.Serialization;

namespace Drasanex.Libra {
	[Serializable]
	public class LibraRequestException : EaException {
		private readonly Guid exceptionId;
		private readonly LibraRequestErrorType errorType;
		private readonly string detail;

		public
		LibraRequestException(Guid exceptionId, string message, string detail)
		: base(message) {
			this.exceptionId = exceptionId;
			// The error type is never supplied by callers; it always comes from GetErrorType, both
			// here and after deserialization.
			this.errorType = LibraRequestUtil.GetErrorType(exceptionId);
			this.detail = detail;
		}

		protected
		LibraRequestException(SerializationInfo info, StreamingContext context)
		: base(info, context) {
			this.exceptionId = (Guid)info.GetValue("ExceptionId", typeof(Guid));
			this.errorType = LibraRequestUtil.GetErrorType(this.exceptionId);
			this.detail = info.GetString("Detail");
		}

		public override void
		GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			// Only the id and the detail are serialized; ErrorType is rebuilt from the id when the
			// exception is read back.
			info.AddValue("ExceptionId", this.exceptionId);
			info.AddValue("Detail", this.detail);
		}

		public Guid ExceptionId {
			get {
				return this.exceptionId;
			}
		}

		public LibraRequestErrorType ErrorType {
			get {
				return this.errorType;
			}
		}

		public string Detail {
			get {
				return this.detail;
			}
		}
	}
}
