using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Drasanex.Data.Json {
    /// <summary>
    /// A JSON value that is an object (<see cref="JsonDictionary"/>) or an array (<see cref="JsonArray"/>).
    /// </summary>
    public abstract class JsonObject {
        /// <summary>
        /// Parses JSON text whose outermost value is an object or an array.
        /// </summary>
        public static JsonObject Deserialize(string json) {
            var value = FromRaw(new JavaScriptSerializer().DeserializeObject(json));
            if (value == null) {
                throw new FormatException("The JSON text is neither an object nor an array.");
            }
            return value;
        }

        /// <summary>
        /// Returns this value as the given kind; throws <see cref="InvalidCastException"/> when it is another kind.
        /// </summary>
        public T To<T>() where T : JsonObject {
            return (T)this;
        }

        /// <summary>
        /// Returns the compact JSON text.
        /// </summary>
        public override string ToString() {
            return new JavaScriptSerializer().Serialize(this.ToRaw());
        }

        /// <summary>
        /// Returns the dictionary or list that holds the values.
        /// </summary>
        internal abstract object ToRaw();

        /// <summary>
        /// Wraps a parsed dictionary or list; other values give null.
        /// </summary>
        internal static JsonObject FromRaw(object raw) {
            var dictionary = raw as IDictionary<string, object>;
            if (dictionary != null) {
                return new JsonDictionary(dictionary);
            }
            var list = raw as IList;
            if (list != null) {
                return new JsonArray(list);
            }
            return null;
        }
    }
}
