using System.IO;
using System.Net;
using System.Text;

namespace Drasanex.Net {
    /// <summary>
    /// HTTP requests that return the response body.
    /// </summary>
    public static class HttpRequestUtil {
        /// <summary>
        /// Sends a GET request and returns the response body as UTF-8 text.
        /// </summary>
        public static string GetString(string url, ILogger logger) {
            return RequestString(url, Encoding.UTF8, new WebRequestOptions("GET"), logger);
        }

        /// <summary>
        /// Sends a POST request with the text as its UTF-8 body and returns the response body as UTF-8 text.
        /// </summary>
        public static string PostString(string url, string postData, ILogger logger) {
            return RequestString(url, Encoding.UTF8, new WebRequestOptions("POST", Encoding.UTF8.GetBytes(postData)), logger);
        }

        /// <summary>
        /// Sends a request and returns the response body decoded with the encoding.
        /// </summary>
        public static string RequestString(string url, Encoding encoding, WebRequestOptions options, ILogger logger) {
            return encoding.GetString(Request(url, options, logger));
        }

        /// <summary>
        /// Sends a request and returns the response body; a response status other than 2xx throws <see cref="WebException"/>.
        /// </summary>
        public static byte[] Request(string url, WebRequestOptions options, ILogger logger) {
            logger.Debug(options.Method + " " + url);

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = options.Method;
            if (options.Body != null) {
                request.ContentLength = options.Body.Length;
                using (var requestStream = request.GetRequestStream()) {
                    requestStream.Write(options.Body, 0, options.Body.Length);
                }
            }

            using (var response = request.GetResponse())
            using (var responseStream = response.GetResponseStream())
            using (var content = new MemoryStream()) {
                responseStream.CopyTo(content);
                return content.ToArray();
            }
        }
    }
}
