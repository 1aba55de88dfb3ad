namespace Drasanex.Data {
    /// <summary>
    /// Which page of a list to read, and how many records the whole list has.
    /// </summary>
    public struct PagingInfo {
        public PagingInfo(int pageIndex, int pageSize)
            : this() {
            this.PageIndex = pageIndex;
            this.PageSize = pageSize;
        }

        /// <summary>
        /// The page to read, from 0.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// The records of a page; 0 or less reads the whole list.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// The records of the whole list, set when the list is read.
        /// </summary>
        public long RecordCount { get; set; }
    }
}
