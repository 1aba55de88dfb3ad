namespace Drasanex.Net {
    /// <summary>
    /// The method and the body of an HTTP request.
    /// </summary>
    public class WebRequestOptions {
        private readonly string method;
        private readonly byte[] body;

        public WebRequestOptions(string method)
            : this(method, null) {
        }

        public WebRequestOptions(string method, byte[] body) {
            this.method = method;
            this.body = body;
        }

        /// <summary>
        /// The HTTP method, e.g. "GET" or "POST".
        /// </summary>
        public string Method {
            get {
                return this.method;
            }
        }

        /// <summary>
        /// The bytes sent as the request body; null sends none.
        /// </summary>
        public byte[] Body {
            get {
                return this.body;
            }
        }
    }
}
