using System.Collections.Generic;

namespace Drasanex.Data {
    /// <summary>
    /// Reads lists page by page.
    /// </summary>
    public static class Inquiry {
        /// <summary>
        /// Returns the page of the matching records that the paging info asks for, and sets its record count.
        /// </summary>
        public static List<Edata> List(ICriteria criteria, ref PagingInfo pagingInfo) {
            ArgumentValidation.CheckNull("criteria", criteria);
            pagingInfo.RecordCount = criteria.GetRecordCount();
            if (pagingInfo.PageSize <= 0) {
                return criteria.List(0, -1);
            }
            return criteria.List(pagingInfo.PageIndex * pagingInfo.PageSize, pagingInfo.PageSize);
        }
    }
}
