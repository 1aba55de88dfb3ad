using System.Data;

namespace Drasanex.Data {
    /// <summary>
    /// The data type of an entity field.
    /// </summary>
    public abstract class Primitive {
        private readonly DbType dbType;

        private Primitive(DbType dbType) {
            this.dbType = dbType;
        }

        /// <summary>
        /// The type of the field's command parameters.
        /// </summary>
        public DbType DbType {
            get {
                return this.dbType;
            }
        }

        public sealed class GuidType : Primitive {
            public static readonly GuidType Default = new GuidType();

            private GuidType()
                : base(DbType.Guid) {
            }
        }

        public sealed class Int64Type : Primitive {
            public static readonly Int64Type Default = new Int64Type();

            private Int64Type()
                : base(DbType.Int64) {
            }
        }

        public sealed class Int32Type : Primitive {
            public static readonly Int32Type Default = new Int32Type();

            private Int32Type()
                : base(DbType.Int32) {
            }
        }

        public sealed class StringType : Primitive {
            /// <summary>
            /// Text of any length.
            /// </summary>
            public static readonly StringType Max = new StringType(int.MaxValue);

            private readonly int length;

            public StringType(int length)
                : base(DbType.String) {
                this.length = length;
            }

            /// <summary>
            /// The most characters that the field holds.
            /// </summary>
            public int Length {
                get {
                    return this.length;
                }
            }
        }
    }
}
