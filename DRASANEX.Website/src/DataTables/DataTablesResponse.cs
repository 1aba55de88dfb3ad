using System.Collections;

namespace DRASANEX.Website.DataTables
{
    /// <summary>
    /// The answer to a DataTables request; the property names are the ones DataTables reads.
    /// </summary>
    public class DataTablesResponse
    {
        public DataTablesResponse(int draw, IEnumerable data, int recordsFiltered, int recordsTotal)
        {
            this.draw = draw;
            this.data = data;
            this.recordsFiltered = recordsFiltered;
            this.recordsTotal = recordsTotal;
        }

        public int draw { get; private set; }
        public IEnumerable data { get; private set; }
        public int recordsFiltered { get; private set; }
        public int recordsTotal { get; private set; }
    }
}
