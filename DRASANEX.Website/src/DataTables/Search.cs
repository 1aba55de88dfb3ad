namespace DRASANEX.Website.DataTables
{
    /// <summary>
    /// A search sent by DataTables: the whole table's or one column's.
    /// </summary>
    public class Search
    {
        public Search(string value)
        {
            Value = value ?? string.Empty;
        }

        /// <summary>
        /// The text to search for, never null.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// True when there is something to search for.
        /// </summary>
        public bool Present
        {
            get { return !string.IsNullOrWhiteSpace(Value); }
        }
    }
}
