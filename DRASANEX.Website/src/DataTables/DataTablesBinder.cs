/*
 * Builds a DataTablesRequest from the indexed form keys that DataTables posts. Columns are read
 * first, in index order, so the order entries can then mark them by position; paging and the
 * table's search are read last. Every value comes through getValue, which formats the indexed key
 * and returns the raw text or null.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace DRASANEX.Website.DataTables
{
    /// <summary>
    /// Binds the parameters that DataTables sends (draw, start, length, search[value],
    /// columns[i][data|name|searchable|search][value], order[i][column|dir]) into an IDataTablesRequest.
    /// </summary>
    public class DataTablesBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var values = bindingContext.ValueProvider;

            var columns = new List<Column>();
            // Reading stops at the first index with no data key, so columns must be numbered from
            // 0 without gaps; a gap drops every later column.
            for (var i = 0; getValue(values, "columns[{0}][data]", i) != null; i++)
            {
                columns.Add(new Column(getValue(values, "columns[{0}][data]", i),
                                       getValue(values, "columns[{0}][name]", i),
                                       getValue(values, "columns[{0}][searchable]", i) == "true",
                                       new Search(getValue(values, "columns[{0}][search][value]", i))));
            }

            for (var i = 0; getValue(values, "order[{0}][column]", i) != null; i++)
            {
                int column;
                // A non-numeric or out-of-range column index is skipped. The order entry's own
                // index becomes the column's place: order[0][column]=2 with dir desc makes
                // columns[2] sort first, descending.
                if (int.TryParse(getValue(values, "order[{0}][column]", i), out column) && column >= 0 && column < columns.Count)
                {
                    columns[column].SetOrder(i, getValue(values, "order[{0}][dir]", i));
                }
            }

            return new DataTablesRequest
            {
                Draw = getInt(values, "draw"),
                Start = getInt(values, "start"),
                Length = getInt(values, "length"),
                Search = new Search(getValue(values, "search[value]")),
                Columns = new ColumnCollection(columns)
            };
        }

        private static string getValue(IValueProvider values, string key, params object[] args)
        {
            var result = values.GetValue(string.Format(key, args));
            return result == null ? null : result.AttemptedValue;
        }

        private static int getInt(IValueProvider values, string key)
        {
            int value;
            // A missing or unparsable value leaves 0.
            int.TryParse(getValue(values, key), out value);
            return value;
        }
    }
}
