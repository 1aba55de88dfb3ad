// Stand-in for the Libra web server that 008 (Drasanex.Libra) talks to: an HTTP server on 127.0.0.1
// that answers the pages 008 requests (session, server time, AppSync batch read and write) and
// keeps written rows in memory. Batch write body: {"<operation guid>":[{row},...]}; the Uniques
// parameter "<count>,<name>,..." names the fields whose equal values make a written row replace
// a kept one. Errors are answered as {"exception":"<guid>","brief":"..","detail":".."}.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace LibraServer {
	public sealed class LibraWebServer : IDisposable {
		public static readonly TimeSpan DefaultSessionLifetime = TimeSpan.FromMinutes(20);

		public const string SESSION_QUERY_STRING_NAME = "SessionId";
		public const string DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss.fff";

		public static readonly Guid UnauthenticatedExceptionId = new Guid("c4749a6d-0119-4321-ad2f-81a5b6d78ae8");
		public static readonly Guid BadRequestExceptionId = new Guid("5b0e8f4c-2d7a-4f61-9c3e-8a1d6b2f7e90");

		private readonly HttpListener listener = new HttpListener();
		private readonly string loginName;
		private readonly string password;
		private readonly TimeSpan sessionLifetime;
		private readonly ConcurrentDictionary<Guid, DateTime> sessionLastUses = new ConcurrentDictionary<Guid, DateTime>();
		private readonly Dictionary<Guid, List<Dictionary<string, object>>> operationRows = new Dictionary<Guid, List<Dictionary<string, object>>>();
		private readonly JavaScriptSerializer serializer = new JavaScriptSerializer();
		private Thread thread;

		public LibraWebServer(int port, string loginName, string password, TimeSpan sessionLifetime) {
			this.AppUrl = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
			this.loginName = loginName;
			this.password = password;
			this.sessionLifetime = sessionLifetime;
			this.listener.Prefixes.Add(this.AppUrl);
		}

		/// <summary>
		/// The URL that the pages are under; ends with '/'.
		/// </summary>
		public string AppUrl { get; private set; }

		public void Start() {
			this.listener.Start();
			this.thread = new Thread(this.Serve) { IsBackground = true };
			this.thread.Start();
		}

		public void Dispose() {
			this.listener.Close();
		}

		private void Serve() {
			while (true) {
				HttpListenerContext context;
				try {
					context = this.listener.GetContext();
				}
				catch (Exception) {
					return;
				}
				string answer;
				try {
					answer = this.Answer(context.Request);
				}
				catch (Exception e) {
					answer = this.ErrorJson(BadRequestExceptionId, e.Message, e.ToString());
				}
				var body = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private string Answer(HttpListenerRequest request) {
			var page = request.Url.Segments.Last();
			if (page == "Libra.Web.Authentication.GetSession.aspx") {
				var login = (IDictionary<string, object>)this.serializer.DeserializeObject(ReadBody(request));
				if (!Equals(login["LoginName"], this.loginName) || !Equals(login["Password"], this.password)) {
					return this.ErrorJson(UnauthenticatedExceptionId, "The login name or the password is wrong.", "");
				}
				var session = Guid.NewGuid();
				this.sessionLastUses[session] = DateTime.UtcNow;
				return this.serializer.Serialize(new Dictionary<string, object> {
					{ "Session", session.ToString("D") },
					{ "SessionQueryStringName", SESSION_QUERY_STRING_NAME },
					{ "PersonName", this.loginName },
				});
			}
			if (!this.CheckSession(request)) {
				return this.ErrorJson(UnauthenticatedExceptionId, "The session is missing or has expired.", "");
			}
			if (page == "Libra.Web.AppSync.AppSyncNow.aspx") {
				return this.serializer.Serialize(new Dictionary<string, object> {
					{ "Now", DateTime.Now.ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture) },
				});
			}
			if (page == "Libra.Web.AppSync.AppSyncBatchReadData.aspx") {
				return this.serializer.Serialize(this.BatchRead(request.QueryString));
			}
			if (page == "Libra.Web.AppSync.AppSyncBatchWriteData.aspx") {
				return this.serializer.Serialize(new Dictionary<string, object> {
					{ "Rows", this.BatchWrite(request.QueryString["Uniques"], ReadBody(request)) },
				});
			}
			throw new ArgumentException("Unknown page: " + page);
		}

		private bool CheckSession(HttpListenerRequest request) {
			Guid session;
			DateTime lastUse;
			if (!Guid.TryParse(request.QueryString[SESSION_QUERY_STRING_NAME], out session)
				|| !this.sessionLastUses.TryGetValue(session, out lastUse)) {
				return false;
			}
			var now = DateTime.UtcNow;
			if (now - lastUse > this.sessionLifetime) {
				this.sessionLastUses.TryRemove(session, out lastUse);
				return false;
			}
			this.sessionLastUses[session] = now;
			return true;
		}

		private List<Dictionary<string, object>> BatchRead(System.Collections.Specialized.NameValueCollection query) {
			var operation = Guid.Parse(query["Operation"]);
			var items = query["Items"];
			var rangeItem = query["RangeItem"];
			var filter = query["Filter"] == null
				? new Dictionary<string, object>()
				: (IDictionary<string, object>)this.serializer.DeserializeObject(query["Filter"]);

			IEnumerable<Dictionary<string, object>> rows;
			lock (this.operationRows) {
				List<Dictionary<string, object>> kept;
				rows = this.operationRows.TryGetValue(operation, out kept) ? kept.ToList() : new List<Dictionary<string, object>>();
			}
			rows = rows.Where(row => filter.All(f => row.ContainsKey(f.Key) && Equals(row[f.Key], f.Value)));
			if (!string.IsNullOrEmpty(rangeItem)) {
				var begin = ParseDateTime(query["Begin"]);
				var end = ParseDateTime(query["End"]);
				rows = rows.Where(row => {
					var value = ParseDateTime((string)row[rangeItem]);
					return begin <= value && value <= end;
				});
			}
			if (!string.IsNullOrEmpty(items)) {
				var names = items.Split(',');
				rows = rows.Select(row => names.Where(row.ContainsKey).ToDictionary(name => name, name => row[name]));
			}
			return rows.ToList();
		}

		private int BatchWrite(string uniques, string body) {
			var uniqueNames = new string[0];
			if (uniques != null) {
				var parts = uniques.Split(',');
				uniqueNames = parts.Skip(1).Take(int.Parse(parts[0], CultureInfo.InvariantCulture)).ToArray();
			}
			var written = 0;
			var data = (IDictionary<string, object>)this.serializer.DeserializeObject(body);
			lock (this.operationRows) {
				foreach (var operation in data) {
					var operationId = Guid.Parse(operation.Key);
					List<Dictionary<string, object>> kept;
					if (!this.operationRows.TryGetValue(operationId, out kept)) {
						kept = new List<Dictionary<string, object>>();
						this.operationRows.Add(operationId, kept);
					}
					foreach (Dictionary<string, object> row in (IList)operation.Value) {
						if (uniqueNames.Length > 0) {
							kept.RemoveAll(keptRow => uniqueNames.All(name => Equals(keptRow[name], row[name])));
						}
						kept.Add(row);
						written++;
					}
				}
			}
			return written;
		}

		private string ErrorJson(Guid exceptionId, string brief, string detail) {
			return "{\"exception\":\"" + exceptionId.ToString("D")
				+ "\",\"brief\":" + this.serializer.Serialize(brief)
				+ ",\"detail\":" + this.serializer.Serialize(detail) + "}";
		}

		private static DateTime ParseDateTime(string text) {
			return DateTime.ParseExact(text, DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
		}

		private static string ReadBody(HttpListenerRequest request) {
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
				return reader.ReadToEnd();
			}
		}
	}
}
