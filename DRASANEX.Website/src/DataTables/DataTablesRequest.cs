namespace DRASANEX.Website.DataTables
{
    /// <summary>
    /// The request that DataTables sends for a page of its table.
    /// </summary>
    public class DataTablesRequest : IDataTablesRequest
    {
        public int Draw { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public Search Search { get; set; }
        public ColumnCollection Columns { get; set; }
    }
}
