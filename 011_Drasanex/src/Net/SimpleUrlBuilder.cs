using System;
using System.Collections.Generic;
using System.Text;

namespace Drasanex.Net {
    /// <summary>
    /// Builds an URL from a base URL and query parameters.
    /// </summary>
    public class SimpleUrlBuilder {
        private readonly string url;
        private readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

        public SimpleUrlBuilder(string url) {
            this.url = url;
        }

        /// <summary>
        /// Adds a query parameter and returns this builder.
        /// </summary>
        public SimpleUrlBuilder Add(string name, object value) {
            this.parameters.Add(new KeyValuePair<string, object>(name, value));
            return this;
        }

        /// <summary>
        /// Returns a builder with the same URL and its own copy of the parameters.
        /// </summary>
        public SimpleUrlBuilder Clone() {
            var clone = new SimpleUrlBuilder(this.url);
            clone.parameters.AddRange(this.parameters);
            return clone;
        }

        /// <summary>
        /// Returns the URL with the parameters URL-encoded, their values written by the kernel's <see cref="Plain"/> codec.
        /// </summary>
        public string ToString(Kernel kernel) {
            var text = new StringBuilder(this.url);
            var separator = this.url.IndexOf('?') < 0 ? '?' : '&';
            foreach (var parameter in this.parameters) {
                text.Append(separator)
                    .Append(Uri.EscapeDataString(parameter.Key))
                    .Append('=')
                    .Append(Uri.EscapeDataString(kernel.Plain.Serialize(parameter.Value) ?? string.Empty));
                separator = '&';
            }
            return text.ToString();
        }
    }
}
