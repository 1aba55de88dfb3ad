/*
 * Holds tabular results. A SimpleTableDefine fixes the column names, and each SimpleTableRow keeps
 * its values by position in those names. SimpleTable gathers rows under one define, together with
 * the page info of the list they came from. Edata fills a row in column order, so the row's values
 * line up with its define.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Drasanex.Data {
    /// <summary>
    /// Rows of values under named columns, with the page that they are.
    /// </summary>
    public sealed class SimpleTable {
        private readonly SimpleTableDefine define;
        private readonly List<SimpleTableRow> rows = new List<SimpleTableRow>();

        public SimpleTable(SimpleTableDefine define) {
            ArgumentValidation.CheckNull("define", define);
            this.define = define;
        }

        public SimpleTableDefine Define {
            get {
                return this.define;
            }
        }

        /// <summary>
        /// Returns the backing list itself, not a copy.
        /// </summary>
        public IList<SimpleTableRow> Rows {
            get {
                return this.rows;
            }
        }

        /// <summary>
        /// PagingInfo is a struct, so reading this property gives a copy; to change it, assign a
        /// whole new value.
        /// </summary>
        public PagingInfo PagingInfo { get; set; }

        public void AddRow(SimpleTableRow row) {
            ArgumentValidation.CheckNull("row", row);
            this.rows.Add(row);
        }
    }

    /// <summary>
    /// The columns of a <see cref="SimpleTable"/>.
    /// </summary>
    public sealed class SimpleTableDefine {
        private readonly ReadOnlyCollection<string> columnNames;

        public SimpleTableDefine(IEnumerable<string> columnNames) {
            ArgumentValidation.CheckNull("columnNames", columnNames);
            // Copies the names, so later changes to the source sequence do not reach the define.
            this.columnNames = new List<string>(columnNames).AsReadOnly();
        }

        public ReadOnlyCollection<string> ColumnNames {
            get {
                return this.columnNames;
            }
        }
    }

    /// <summary>
    /// A row of a <see cref="SimpleTable"/>.
    /// </summary>
    public sealed class SimpleTableRow {
        private readonly SimpleTableDefine define;
        private readonly object[] values;

        internal SimpleTableRow(SimpleTableDefine define, object[] values) {
            this.define = define;
            this.values = values;
        }

        /// <summary>
        /// The value in the column.
        /// </summary>
        public object this[string columnName] {
            get {
                // Linear, case-sensitive search; with columns Id and Name, row["Name"] finds index
                // 1 and returns values[1].
                int index = this.define.ColumnNames.IndexOf(columnName);
                if (index < 0) {
                    throw new ArgumentOutOfRangeException("columnName", columnName, "No such column.");
                }
                return this.values[index];
            }
        }
    }
}
