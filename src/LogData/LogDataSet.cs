namespace LogData {
    
    
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public partial class LogDataSet : global::System.Data.DataSet {
        /// <summary>
        /// The only table in this data set, created in the constructor, so Entries is never null.
        /// </summary>
        private EntriesDataTable tableEntries;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public LogDataSet() {
            this.DataSetName = "LogDataSet";
            // The table has to be in base.Tables so that the data set clears, copies and
            // serializes it along with its own state.
            this.tableEntries = new EntriesDataTable();
            base.Tables.Add(this.tableEntries);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public EntriesDataTable Entries {
            get {
                return this.tableEntries;
            }
        }

        /// <summary>
        /// Typed table with the columns Date, SourceId, ProcessId and Message, added in that order,
        /// so ItemArray positions follow that order.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class EntriesDataTable : global::System.Data.DataTable {
            internal global::System.Data.DataColumn columnDate;

            internal global::System.Data.DataColumn columnSourceId;

            internal global::System.Data.DataColumn columnProcessId;

            internal global::System.Data.DataColumn columnMessage;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public EntriesDataTable() {
                this.TableName = "Entries";
                // No column sets AllowDBNull to false or a default value, so new rows hold DBNull
                // until each LogRow property is assigned.
                this.columnDate = new global::System.Data.DataColumn("Date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDate);
                this.columnSourceId = new global::System.Data.DataColumn("SourceId", typeof(global::System.Guid), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSourceId);
                this.columnProcessId = new global::System.Data.DataColumn("ProcessId", typeof(global::System.Guid), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnProcessId);
                this.columnMessage = new global::System.Data.DataColumn("Message", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMessage);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public LogRow NewLogRow() {
                // NewRow builds its row through NewRowFromBuilder, so this cast holds only while
                // that override returns a LogRow.
                return ((LogRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public void AddLogRow(LogRow row) {
                // Rows.Add throws if the row already belongs to a table.
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new LogRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(LogRow);
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class LogRow : global::System.Data.DataRow {
            private EntriesDataTable tableEntries;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal LogRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                // The owning table is cached so the accessors can reach its internal column fields
                // directly.
                this.tableEntries = ((EntriesDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.DateTime Date {
                get {
                    // An unset column holds DBNull, which this cast and the casts below reject
                    // with InvalidCastException.
                    return ((global::System.DateTime)(this[this.tableEntries.columnDate]));
                }
                set {
                    this[this.tableEntries.columnDate] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Guid SourceId {
                get {
                    return ((global::System.Guid)(this[this.tableEntries.columnSourceId]));
                }
                set {
                    this[this.tableEntries.columnSourceId] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Guid ProcessId {
                get {
                    return ((global::System.Guid)(this[this.tableEntries.columnProcessId]));
                }
                set {
                    this[this.tableEntries.columnProcessId] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public string Message {
                get {
                    return ((string)(this[this.tableEntries.columnMessage]));
                }
                set {
                    this[this.tableEntries.columnMessage] = value;
                }
            }
        }
    }
}
