using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DRASANEX.Website.DataTables
{
    /// <summary>
    /// The columns of the DataTables request, in the table's order.
    /// </summary>
    public class ColumnCollection : IEnumerable<Column>
    {
        private readonly List<Column> _columns;

        public ColumnCollection(IEnumerable<Column> columns)
        {
            _columns = columns.ToList();
        }

        /// <summary>
        /// The searchable columns that have something to search for.
        /// </summary>
        public IEnumerable<Column> GetFilteredColumns()
        {
            return _columns.Where(c => c.Searchable && c.Search.Present);
        }

        /// <summary>
        /// The sort order as System.Linq.Dynamic takes it, e.g. "RunTimeTurnOn asc, PortName desc";
        /// the first column ascending when the request sorts on none.
        /// </summary>
        /// <exception cref="InvalidOperationException">the request has no column</exception>
        public string GetSortedColumnsExpression()
        {
            var ordered = _columns.Where(c => c.IsOrdered).OrderBy(c => c.OrderNumber).ToList();
            if (ordered.Count == 0)
            {
                ordered = _columns.Take(1).ToList();
            }

            if (ordered.Count == 0)
            {
                throw new InvalidOperationException("The request has no column to sort on.");
            }

            return string.Join(", ", ordered.Select(c => c.Data + " " + c.SortDirection));
        }

        public IEnumerator<Column> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
