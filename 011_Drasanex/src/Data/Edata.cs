using System;
using System.Collections.Generic;
using System.Linq;

namespace Drasanex.Data {
    /// <summary>
    /// A record of an entity: its field values by field name.
    /// </summary>
    public sealed class Edata {
        private readonly Entity entity;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Edata(Entity entity) {
            ArgumentValidation.CheckNull("entity", entity);
            this.entity = entity;
        }

        public Entity Entity {
            get {
                return this.entity;
            }
        }

        /// <summary>
        /// The value of the field; null when it has none.
        /// </summary>
        public object this[string fieldName] {
            get {
                object value;
                this.values.TryGetValue(this.entity.Fields[fieldName].Name, out value);
                return value;
            }
            set {
                this.values[this.entity.Fields[fieldName].Name] = value;
            }
        }

        public long GetInt64(string fieldName) {
            return Convert.ToInt64(this[fieldName]);
        }

        public int GetInt32(string fieldName) {
            return Convert.ToInt32(this[fieldName]);
        }

        /// <summary>
        /// Returns the record as a row with the entity's columns.
        /// </summary>
        public SimpleTableRow ToSimpleTableRow() {
            return ToSimpleTableRow(this.entity.ToSimpleTableDefine());
        }

        /// <summary>
        /// Returns the record as a row with the columns of the table.
        /// </summary>
        public SimpleTableRow ToSimpleTableRow(SimpleTable table) {
            ArgumentValidation.CheckNull("table", table);
            return ToSimpleTableRow(table.Define);
        }

        private SimpleTableRow ToSimpleTableRow(SimpleTableDefine define) {
            return new SimpleTableRow(define, define.ColumnNames.Select(name => this[name]).ToArray());
        }
    }
}
