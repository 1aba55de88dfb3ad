/*
 * Holds what the session page returned at login: the session id, the query string name under which
 * the id must be sent, and the person name. Also names the session and server-time pages.
 */
using System;

namespace Drasanex.Libra {
	public sealed class LibraSession {
		public const string SYNC_URL_SESSION = "Libra.Web.Authentication.GetSession.aspx";
		public const string SYNC_URL_NOW = "Libra.Web.AppSync.AppSyncNow.aspx";

		private readonly Guid sessionId;
		private readonly string sessionQueryStringName;
		private readonly string personName;

		public
		LibraSession(Guid sessionId, string sessionQueryStringName, string personName) {
			this.sessionId = sessionId;
			this.sessionQueryStringName = sessionQueryStringName;
			this.personName = personName;
		}

		public Guid SessionId {
			get {
				return this.sessionId;
			}
		}

		public string SessionQueryStringName {
			get {
				return this.sessionQueryStringName;
			}
		}

		public string PersonName {
			get {
				return this.personName;
			}
		}
	}
}
