/*
 * Wraps HttpRequestUtil GET, POST and generic requests so that a response shaped like the server's
 * error JSON becomes a thrown LibraRequestException. Each public method validates its arguments,
 * performs the request, then passes the body through a CheckResponseContent overload; any other
 * body is returned unchanged. GetErrorType maps the two known exception ids to their error kinds.
 */
using System;
using System.Reflection;
using Drasanex.Data.Json;
using Drasanex.Net;

namespace Drasanex.Libra {
	public static class LibraRequestUtil {
		private static readonly ILogger Logger = Log.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// These are the ids compared by GetErrorType; any other id maps to Other.
		/// </summary>
		public static readonly Guid UnauthenticatedExceptionId =
			new Guid("c4749a6d-0119-4321-ad2f-81a5b6d78ae8");
		public static readonly Guid UnauthorizedExceptionId =
			new Guid("efad86b2-8ef7-483b-8527-47abb30adc46");

		public static string GetString(string url, ILogger logger) {
			ArgumentValidation.CheckEmpty("url", url);
			ArgumentValidation.CheckNull("logger", logger);

			var content = HttpRequestUtil.GetString(url, logger);
			return CheckResponseContent(content);
		}

		public static string PostString(string url, string postData, ILogger logger) {
			ArgumentValidation.CheckEmpty("url", url);
			ArgumentValidation.CheckNull("logger", logger);

			var content = HttpRequestUtil.PostString(url, postData, logger);
			return CheckResponseContent(content);
		}

		public static byte[] Request(string url, WebRequestOptions requestOptions, ILogger logger) {
			ArgumentValidation.CheckEmpty("url", url);
			ArgumentValidation.CheckNull("requestOptions", requestOptions);
			ArgumentValidation.CheckNull("logger", logger);

			return CheckResponseContent(HttpRequestUtil.Request(url, requestOptions, logger));
		}

		public static string RequestString(string url, WebRequestOptions requestOptions, ILogger logger) {
			ArgumentValidation.CheckEmpty("url", url);
			ArgumentValidation.CheckNull("requestOptions", requestOptions);
			ArgumentValidation.CheckNull("logger", logger);

			var content = HttpRequestUtil.RequestString(url, System.Text.Encoding.UTF8, requestOptions, logger);
			return CheckResponseContent(content);
		}

		private static byte[] CheckResponseContent(byte[] content) {
			// Bodies under 64 bytes are never treated as errors, so short replies skip the checks.
			if (content == null || content.Length < 64) {
				return content;
			}

			// Probes fixed positions instead of parsing. A body starting {"exception":" has quotes
			// at 1, 11 and 13 and a colon at 12; a 36-character value then fills 14 to 49, so
			// positions 50 to 52 must hold "," before the next key.
			if (content[0] == '{'
				&& content[1] == '\"'
				&& content[content.Length - 1] == '}'
				&& content[11] == '\"'
				&& content[12] == ':'
				&& content[13] == '\"'
				&& content[50] == '\"'
				&& content[51] == ','
				&& content[52] == '\"'
				&& content[content.Length - 2] == '\"'
			) {
				LibraRequestException requestException;
				// If parsing or reading the fields throws, the body is returned as ordinary
				// content. The throw sits outside the try so that this catch cannot swallow it.
				try {
					var exceptionJsonObject = JsonObject.Deserialize(System.Text.Encoding.UTF8.GetString(content))
						.To<JsonDictionary>();
					requestException = new LibraRequestException(
						Plain.DeserializeGuid(exceptionJsonObject.GetValue<string>("exception")),
						exceptionJsonObject.GetValue<string>("brief"),
						exceptionJsonObject.GetValue<string>("detail")
					);
				}
				catch {
					return content;
				}
				throw requestException;
			}

			return content;
		}

		private static string CheckResponseContent(string content) {
			// Every string response is logged at debug level before it is checked.
			Logger.Debug(content);

			if (string.IsNullOrEmpty(content) || content.Length < 64) {
				return content;
			}

			// Same test as the byte version, done by prefix and suffix, without checking the
			// length of the id value.
			if (content[0] == '{'
				&& content[content.Length - 1] == '}'
				&& content.StartsWith("{\"exception\":\"")
				&& content.EndsWith("\"}")
			) {
				LibraRequestException requestException;
				try {
					var exceptionJsonObject = JsonObject.Deserialize(content).To<JsonDictionary>();
					requestException = new LibraRequestException(
						Plain.DeserializeGuid(exceptionJsonObject.GetValue<string>("exception")),
						exceptionJsonObject.GetValue<string>("brief"),
						exceptionJsonObject.GetValue<string>("detail")
					);
				}
				catch {
					return content;
				}
				throw requestException;
			}

			return content;
		}

		public static LibraRequestErrorType GetErrorType(Guid exceptionId) {
			if (exceptionId == UnauthenticatedExceptionId) {
				return LibraRequestErrorType.Unauthenticated;
			}
			if (exceptionId == UnauthorizedExceptionId) {
				return LibraRequestErrorType.Unauthorized;
			}
			return LibraRequestErrorType.Other;
		}
	}
}
