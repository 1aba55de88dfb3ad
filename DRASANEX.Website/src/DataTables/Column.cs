namespace DRASANEX.Website.DataTables
{
    /// <summary>
    /// A column of the DataTables request: the row property it shows, its name, its search and its
    /// place in the sort order.
    /// </summary>
    public class Column
    {
        public Column(string data, string name, bool searchable, Search search)
        {
            Data = data ?? string.Empty;
            Name = name ?? string.Empty;
            Searchable = searchable;
            Search = search;
            OrderNumber = -1;
            SortDirection = "asc";
        }

        /// <summary>
        /// The name of the row property that the column shows, never null.
        /// </summary>
        public string Data { get; private set; }

        /// <summary>
        /// The column's name, never null.
        /// </summary>
        public string Name { get; private set; }

        public bool Searchable { get; private set; }

        public Search Search { get; private set; }

        /// <summary>
        /// True when the table is sorted on this column.
        /// </summary>
        public bool IsOrdered
        {
            get { return OrderNumber >= 0; }
        }

        /// <summary>
        /// The column's place among the sorted columns (0 first), or -1.
        /// </summary>
        public int OrderNumber { get; private set; }

        /// <summary>
        /// "asc" or "desc".
        /// </summary>
        public string SortDirection { get; private set; }

        /// <summary>
        /// Sorts the table on this column.
        /// </summary>
        /// <param name="orderNumber">place among the sorted columns, 0 first</param>
        /// <param name="direction">"desc" for descending, anything else for ascending</param>
        public void SetOrder(int orderNumber, string direction)
        {
            OrderNumber = orderNumber;
            SortDirection = "desc".Equals(direction) ? "desc" : "asc";
        }

        /// <summary>
        /// Points the column at another row property, for a column whose shown value is sorted by
        /// another property.
        /// </summary>
        public void ChangeData(string data)
        {
            Data = data;
        }
    }
}
