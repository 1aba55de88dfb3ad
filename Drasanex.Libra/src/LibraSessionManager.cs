/*
 * Keeps one cached server session per manager, creating it on first use and sending its id with
 * each request. RequestString and Request attach the session to the URL. If the server answers
 * that the session is unauthenticated, they discard the cached session and send the request once
 * more with a new one. RequestJson and GetNow parse JSON obtained through RequestString.
 */
using System;
using System.Reflection;
using Drasanex.Concurrent;
using Drasanex.Data.Json;
using Drasanex.Net;

namespace Drasanex.Libra {
	public sealed class LibraSessionManager {
		private static readonly ILogger Logger = Log.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly string appUrl;
		private readonly string loginName;
		private readonly string password;
		/// <summary>
		/// Set lazily by GetSession and cleared by Discard, which makes the next GetSession log in
		/// again.
		/// </summary>
		private LibraSession session;

		public
		LibraSessionManager(string appUrl, string loginName, string password) {
			this.appUrl = appUrl;
			this.loginName = loginName;
			this.password = password;
		}

		public string AppUrl {
			get {
				return this.appUrl;
			}
		}

		public string LoginName {
			get {
				return this.loginName;
			}
		}

		public string Password {
			get {
				return this.password;
			}
		}

		public LibraSession GetSession(Kernel kernel) {
			ArgumentValidation.CheckNull("kernel", kernel);

			return ConcurrentInitializer<LibraSession>.EnsureInitialized(
				ref this.session,
				() => RequestSession(kernel, Logger)
			);
		}

		public void Discard() {
			ConcurrentInitializer<LibraSession>.Clear(ref this.session);
		}

		private LibraSession RequestSession(Kernel kernel, ILogger logger) {
			var urlBuilder = new SimpleUrlBuilder(AppUrl + LibraSession.SYNC_URL_SESSION);
			var postData = new JsonDictionary()
				.Add("LoginName", this.LoginName)
				.Add("Password", this.Password);
			var postDataText = postData.ToString();

			// Login goes through PostString with no session parameter, so a rejected login in the
			// error JSON format throws LibraRequestException and is not retried.
			var content = LibraRequestUtil.PostString(urlBuilder.ToString(kernel), postDataText, logger);
			var resultJsonObject = JsonObject.Deserialize(content).To<JsonDictionary>();

			return new LibraSession(
				Plain.DeserializeGuid(resultJsonObject.GetValue<string>("Session")),
				resultJsonObject.GetValue<string>("SessionQueryStringName"),
				resultJsonObject.GetValue<string>("PersonName")
			);
		}

		public DateTime GetNow(Kernel kernel) {
			return this.GetNow(kernel, Logger);
		}

		public DateTime GetNow(Kernel kernel, ILogger logger) {
			var urlBuilder = new SimpleUrlBuilder(AppUrl + LibraSession.SYNC_URL_NOW);
			var options = new WebRequestOptions("GET");

			var content = this.RequestString(kernel, urlBuilder, options, logger);
			var resultJsonObject = JsonObject.Deserialize(content).To<JsonDictionary>();
			// Now is decoded with the kernel's Plain serializer, not the static Plain used for
			// Guids.
			return kernel.Plain.Deserialize<DateTime>(resultJsonObject.GetValue<string>("Now"));
		}

		public string RequestString(Kernel kernel, SimpleUrlBuilder urlBuilder, WebRequestOptions options, ILogger logger) {
			try {
				return LibraRequestUtil.RequestString(this.ToWithSession(kernel, urlBuilder).ToString(kernel), options, logger);
			}
			catch (LibraRequestException le) {
				// Only Unauthenticated leads to a retry; Unauthorized and Other are rethrown
				// unchanged.
				if (le.ErrorType != LibraRequestErrorType.Unauthenticated) {
					throw;
				}
			}

			// Discarding first forces ToWithSession to log in again. The retry is not caught, so a
			// second failure propagates.
			this.Discard();
			return LibraRequestUtil.RequestString(this.ToWithSession(kernel, urlBuilder).ToString(kernel), options, logger);
		}

		public byte[] Request(Kernel kernel, SimpleUrlBuilder urlBuilder, WebRequestOptions options, ILogger logger) {
			try {
				return LibraRequestUtil.Request(this.ToWithSession(kernel, urlBuilder).ToString(kernel), options, logger);
			}
			catch (LibraRequestException le) {
				if (le.ErrorType != LibraRequestErrorType.Unauthenticated) {
					throw;
				}
			}

			// Same single retry as RequestString, for byte responses.
			this.Discard();
			return LibraRequestUtil.Request(this.ToWithSession(kernel, urlBuilder).ToString(kernel), options, logger);
		}

		private SimpleUrlBuilder ToWithSession(Kernel kernel, SimpleUrlBuilder urlBuilder) {
			var session = this.GetSession(kernel);
			// Adds the session id under the query name the server chose at login.
			return urlBuilder.Clone().Add(session.SessionQueryStringName, session.SessionId);
		}

		public T RequestJson<T>(Kernel kernel, SimpleUrlBuilder urlBuilder, WebRequestOptions options, ILogger logger)
		where T : JsonObject {
			var content = this.RequestString(kernel, urlBuilder, options, logger);
			return JsonObject.Deserialize(content).To<T>();
		}
	}
}
