/*
 * Wraps a parsed or given list; ToRaw returns that same list for serializing or nesting.
 */
using System.Collections;

namespace Drasanex.Data.Json {
    /// <summary>
    /// A JSON array.
    /// </summary>
    public class JsonArray : JsonObject {
        private readonly IList items;

        internal JsonArray(IList items) {
            this.items = items;
        }

        internal override object ToRaw() {
            return this.items;
        }
    }
}
