// Stands in for the LonWorks network services server's COM interop (Echelon.LNS.Interop), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Echelon.LNS.Interop
{
    /// <summary>
    /// Finds an item of a collection by name, as the server's collections do: case is ignored and a
    /// missing name throws.
    /// </summary>
    internal static class Lookup
    {
        internal static T ByName<T>(IEnumerable<T> items, Func<T, string> nameOf, string name, string kind) where T : class
        {
            T item = items.FirstOrDefault(i => string.Equals(nameOf(i), name, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                throw new ArgumentException(string.Format("{0} '{1}' was not found.", kind, name));
            }
            return item;
        }
    }
}
