using System;
using System.Collections.Generic;
using System.Globalization;

namespace Drasanex.Data.Json {
    /// <summary>
    /// A JSON object: names with their values.
    /// </summary>
    public class JsonDictionary : JsonObject {
        private readonly IDictionary<string, object> values;

        public JsonDictionary()
            : this(new Dictionary<string, object>()) {
        }

        internal JsonDictionary(IDictionary<string, object> values) {
            this.values = values;
        }

        /// <summary>
        /// Adds a value (a string, number, boolean, null or <see cref="JsonObject"/>) and returns this object.
        /// </summary>
        public JsonDictionary Add(string key, object value) {
            var jsonObject = value as JsonObject;
            this.values.Add(key, jsonObject != null ? jsonObject.ToRaw() : value);
            return this;
        }

        /// <summary>
        /// Returns the value of the name as <typeparamref name="T"/>; throws <see cref="KeyNotFoundException"/> when it is missing.
        /// </summary>
        public T GetValue<T>(string key) {
            var value = this.values[key];
            if (typeof(JsonObject).IsAssignableFrom(typeof(T))) {
                return (T)(object)FromRaw(value);
            }
            if (value == null || value is T) {
                return (T)value;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        internal override object ToRaw() {
            return this.values;
        }
    }
}
