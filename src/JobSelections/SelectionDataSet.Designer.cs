namespace JobSelections {
    using System;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetSelectionSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("JobSelections")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public partial class SelectionDataSet : global::System.Data.DataSet {
        private SelectionTable tableSelections;

        private global::System.Data.SchemaSerializationMode schemaMode = global::System.Data.SchemaSerializationMode.IncludeSchema;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public SelectionDataSet() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected SelectionDataSet(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context, false) {
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler;
            if ((this.IsBinarySerialized(info, context) == true)) {
                this.BindTable(false);
                schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
                this.TableCollection.CollectionChanged += schemaChangedHandler;
                this.RelationCollection.CollectionChanged += schemaChangedHandler;
                return;
            }
            string schemaXml = ((string)(info.GetValue(NativeLoader.DecodeBase64Unicode(""), typeof(string))));
            global::System.Data.DataSet dataSet;
            if ((this.DetermineSchemaSerializationMode(info, context) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                dataSet = new global::System.Data.DataSet();
                global::System.Xml.XmlTextReader schemaReader = new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(schemaXml));
                schemaReader.XmlResolver = null;
                dataSet.ReadXmlSchema(schemaReader);
                if ((dataSet.Tables[NativeLoader.DecodeBase64Unicode("")] != null)) {
                    base.Tables.Add(new SelectionTable(dataSet.Tables[NativeLoader.DecodeBase64Unicode("")]));
                }
                this.DataSetName = dataSet.DataSetName;
                this.Prefix = dataSet.Prefix;
                this.Namespace = dataSet.Namespace;
                this.Locale = dataSet.Locale;
                this.CaseSensitive = dataSet.CaseSensitive;
                this.EnforceConstraints = dataSet.EnforceConstraints;
                this.Merge(dataSet, false, global::System.Data.MissingSchemaAction.Add);
                this.RefreshTable();
            }
            else {
                global::System.Xml.XmlTextReader schemaReader = new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(schemaXml));
                schemaReader.XmlResolver = null;
                this.ReadXmlSchema(schemaReader);
            }
            this.GetSerializationData(info, context);
            global::System.ComponentModel.CollectionChangeEventHandler changedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += changedHandler;
            this.RelationCollection.CollectionChanged += changedHandler;
        }

        public SelectionMatch CheckSelection(string source, string path) {
            string normalizedSource = this.NormalizePath(source);
            string normalizedPath = this.NormalizePath(path);
            SelectionRow[] rows = this.FindRows(normalizedSource, normalizedPath);
            bool included = false;
            if ((rows.Length == 1)) {
                included = rows[0].Included;
            }
            else {
                string[] parts = normalizedPath.Split(global::System.IO.Path.DirectorySeparatorChar);
                int count = parts.Length;
                while ((count > 1)) {
                    count = (count - 1);
                    string parentPath = (string.Join(NativeLoader.DecodeBase64Unicode("XAA="), parts, 0, count) + NativeLoader.DecodeBase64Unicode("XAA="));
                    rows = this.FindRows(normalizedSource, parentPath);
                    if ((rows.Length == 1)) {
                        included = rows[0].Included;
                        break;
                    }
                }
            }
            SelectionTable table = this.Selections;
            string filter = NativeLoader.DecodeBase64Unicode("UwBvAHUAcgBjAGUAIAA9ACAAJwB7ADAAfQAnACAAQQBOAEQAIABMAEUATgAoAEYAdQBsAGwAUABhAHQAaAApACAAPgAgAHsAMQB9ACAAQQBOAEQAIABGAHUAbABsAFAAYQB0AGgAIABMAEkASwBFACAAJwB7ADIAfQAqACcAIABBAE4ARAAgAEkAbgBjAGwAdQBkAGUAZAAgADwAPgAgAHsAMwB9AA==");
            object[] arguments = new object[4];
            arguments[0] = Filters.EscapeHelper.EscapeQuotes(normalizedSource);
            arguments[1] = normalizedPath.Length;
            arguments[2] = Filters.EscapeHelper.EscapeQuotes(normalizedPath);
            arguments[3] = included;
            rows = (((SelectionRow[])(table.Select(string.Format(filter, arguments)))));
            if ((rows.Length > 0)) {
                return SelectionMatch.Ancestor;
            }
            if (included) {
                return SelectionMatch.Allowed;
            }
            return SelectionMatch.Missing;
        }
        
        public void GetSelectionState(string source, string path, out bool isMissing, out SelectionState state) {
            string normalizedSource = this.NormalizePath(source);
            string normalizedPath = this.NormalizePath(path);
            SelectionRow[] rows = this.FindRows(normalizedSource, normalizedPath);
            if ((rows.Length == 0)) {
                isMissing = true;
                state = SelectionState.Unknown;
                return;
            }
            isMissing = false;
            if (rows[0].Included) {
                state = SelectionState.Selected;
                return;
            }
            state = SelectionState.Deselected;
        }
        
        public void UpdateSelection(string source, string path, bool remove, bool included) {
            string normalizedSource = this.NormalizePath(source);
            string normalizedPath = this.NormalizePath(path);
            SelectionRow[] rows = this.FindRows(normalizedSource, normalizedPath);
            if (remove) {
                if ((rows.Length == 1)) {
                    rows[0].Delete();
                }
                return;
            }
            if ((rows.Length == 0)) {
                this.Selections.AddSelection(normalizedSource, normalizedPath, included);
                return;
            }
            rows[0].Included = included;
        }
        
        private SelectionRow[] FindRows(string source, string path) {
            return ((SelectionRow[])(this.Selections.Select(string.Format(NativeLoader.DecodeBase64Unicode("UwBvAHUAcgBjAGUAIAA9ACAAJwB7ADAAfQAnACAAQQBOAEQAIABGAHUAbABsAFAAYQB0AGgAIAA9ACAAJwB7ADEAfQAnAA=="), Filters.EscapeHelper.EscapeQuotes(source), Filters.EscapeHelper.EscapeQuotes(path)))));
        }
        
        private string NormalizePath(string value) {
            this.CaseSensitive = false;
            if (((value == null) 
                        || (value.Length == 0))) {
                throw new global::System.ArgumentNullException();
            }
            string trimmed = value.Trim();
            if (!trimmed.EndsWith(NativeLoader.DecodeBase64Unicode("XAA="))) {
                trimmed = (trimmed + NativeLoader.DecodeBase64Unicode("XAA="));
            }
            return trimmed;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        [global::System.ComponentModel.Browsable(false)]
        public SelectionTable Selections {
            get {
                return this.tableSelections;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [global::System.ComponentModel.Browsable(true)]
        public override global::System.Data.SchemaSerializationMode SchemaSerializationMode {
            get {
                return this.schemaMode;
            }
            set {
                this.schemaMode = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::System.Data.DataTableCollection TableCollection {
            get {
                return base.Tables;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public global::System.Data.DataRelationCollection RelationCollection {
            get {
                return base.Relations;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void InitializeDerivedDataSet() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public override global::System.Data.DataSet Clone() {
            SelectionDataSet clone = ((SelectionDataSet)(base.Clone()));
            clone.RefreshTable();
            clone.SchemaSerializationMode = this.SchemaSerializationMode;
            return clone;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override bool ShouldSerializeTables() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override bool ShouldSerializeRelations() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
            if ((this.DetermineSchemaSerializationMode(reader) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                this.Reset();
                global::System.Data.DataSet dataSet = new global::System.Data.DataSet();
                dataSet.ReadXml(reader);
                if ((dataSet.Tables[NativeLoader.DecodeBase64Unicode("")] != null)) {
                    base.Tables.Add(new SelectionTable(dataSet.Tables[NativeLoader.DecodeBase64Unicode("")]));
                }
                this.DataSetName = dataSet.DataSetName;
                this.Prefix = dataSet.Prefix;
                this.Namespace = dataSet.Namespace;
                this.Locale = dataSet.Locale;
                this.CaseSensitive = dataSet.CaseSensitive;
                this.EnforceConstraints = dataSet.EnforceConstraints;
                this.Merge(dataSet, false, global::System.Data.MissingSchemaAction.Add);
                this.RefreshTable();
            }
            else {
                this.ReadXml(reader);
                this.RefreshTable();
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override global::System.Xml.Schema.XmlSchema GetSchemaSerializable() {
            global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream();
            this.WriteXmlSchema(new global::System.Xml.XmlTextWriter(stream, null));
            stream.Position = 0;
            return global::System.Xml.Schema.XmlSchema.Read(new global::System.Xml.XmlTextReader(stream), null);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal void RefreshTable() {
            this.BindTable(true);
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal void BindTable(bool bindColumns) {
            this.tableSelections = ((SelectionTable)(base.Tables[NativeLoader.DecodeBase64Unicode("")]));
            if ((bindColumns 
                        && (this.tableSelections != null))) {
                this.tableSelections.BindColumns();
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private void InitClass() {
            this.DataSetName = "";
            this.Prefix = "";
            this.Namespace = NativeLoader.DecodeBase64Unicode("aAB0AHQAcAA6AC8ALwB0AGUAbQBwAHUAcgBpAC4AbwByAGcALwBKAG8AYgBTAGUAbABlAGMAdABpAG8AbgBzAC4AeABzAGQA");
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableSelections = new SelectionTable();
            base.Tables.Add(this.tableSelections);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeSelections() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private void SchemaChanged(object sender, global::System.ComponentModel.CollectionChangeEventArgs e) {
            if ((e.Action == global::System.ComponentModel.CollectionChangeAction.Remove)) {
                this.RefreshTable();
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public static global::System.Xml.Schema.XmlSchemaComplexType GetSelectionSchema(global::System.Xml.Schema.XmlSchemaSet schemaSet) {
            SelectionDataSet dataSet = new SelectionDataSet();
            global::System.Xml.Schema.XmlSchemaComplexType complexType = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = dataSet.Namespace;
            sequence.Items.Add(any);
            complexType.Particle = sequence;
            global::System.Xml.Schema.XmlSchema dataSetSchema = dataSet.GetSchemaSerializable();
            if (schemaSet.Contains(dataSetSchema.TargetNamespace)) {
                global::System.IO.MemoryStream first = new global::System.IO.MemoryStream();
                global::System.IO.MemoryStream second = new global::System.IO.MemoryStream();
                try {
                    global::System.Xml.Schema.XmlSchema schema = null;
                    dataSetSchema.Write(first);
                    global::System.Collections.IEnumerator schemas = schemaSet.Schemas(dataSetSchema.TargetNamespace).GetEnumerator();
                    while (schemas.MoveNext()) {
                        schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                        second.SetLength(0);
                        schema.Write(second);
                        if ((first.Length == second.Length)) {
                            first.Position = 0;
                            second.Position = 0;
                            for (
                            ; ((first.Position != first.Length) 
                                        && (first.ReadByte() == second.ReadByte())); ) {
                                ;
                            }
                            if ((first.Position == first.Length)) {
                                return complexType;
                            }
                        }
                    }
                }
                finally {
                    if ((first != null)) {
                        first.Close();
                    }
                    if ((second != null)) {
                        second.Close();
                    }
                }
            }
            schemaSet.Add(dataSetSchema);
            return complexType;
        }

        /// <summary>
        ///Row event argument class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class SelectionRowChangeEvent : global::System.EventArgs {
            private SelectionRow row;

            private global::System.Data.DataRowAction action;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public SelectionRowChangeEvent(SelectionRow row, global::System.Data.DataRowAction action) {
                this.row = row;
                this.action = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public SelectionRow Row {
                get {
                    return this.row;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.action;
                }
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class SelectionRow : global::System.Data.DataRow {
            private SelectionTable tableSelections;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal SelectionRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSelections = ((SelectionTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public string Source {
                get {
                    return ((string)(this[this.tableSelections.SourceColumn]));
                }
                set {
                    this[this.tableSelections.SourceColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public string Path {
                get {
                    return ((string)(this[this.tableSelections.SecondColumn]));
                }
                set {
                    this[this.tableSelections.SecondColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public bool Included {
                get {
                    try {
                        return ((bool)(this[this.tableSelections.IncludedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException(NativeLoader.DecodeBase64Unicode("VABoAGUAIAB2AGEAbAB1AGUAIABmAG8AcgAgAGMAbwBsAHUAbQBuACAAJwBJAG4AYwBsAHUAZABlAGQAJwAgAGkAbgAgAHQAYQBiAGwAZQAgACcAUwBlAGwAZQBjAHQAaQBvAG4AcwAnACAAaQBzACAARABCAE4AdQBsAGwALgA="), e);
                    }
                }
                set {
                    this[this.tableSelections.IncludedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public bool IsIncludedNull() {
                return this.IsNull(this.tableSelections.IncludedColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public void SetIncludedNull() {
                this[this.tableSelections.IncludedColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTableSchema")]
        public class SelectionTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            private global::System.Data.DataColumn columnSource;

            private global::System.Data.DataColumn columnSecond;

            private global::System.Data.DataColumn columnIncluded;

            private SelectionRowChangeEventHandler rowChangingHandler;

            private SelectionRowChangeEventHandler rowChangedHandler;

            private SelectionRowChangeEventHandler rowDeletingHandler;

            private SelectionRowChangeEventHandler rowDeletedHandler;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public SelectionTable() {
                this.TableName = NativeLoader.DecodeBase64Unicode("");
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal SelectionTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected SelectionTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.BindColumns();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn SourceColumn {
                get {
                    return this.columnSource;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn SecondColumn {
                get {
                    return this.columnSecond;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn IncludedColumn {
                get {
                    return this.columnIncluded;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public SelectionRow this[int index] {
                get {
                    return ((SelectionRow)(this.Rows[index]));
                }
            }
            
            public event SelectionDataSet.SelectionRowChangeEventHandler SelectionRowChanging {
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    this.rowChangingHandler += value;
                }
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    this.rowChangingHandler -= value;
                }
            }
            
            public event SelectionDataSet.SelectionRowChangeEventHandler SelectionRowChanged {
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    this.rowChangedHandler += value;
                }
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    this.rowChangedHandler -= value;
                }
            }
            
            public event SelectionDataSet.SelectionRowChangeEventHandler SelectionRowDeleting {
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    this.rowDeletingHandler += value;
                }
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    this.rowDeletingHandler -= value;
                }
            }
            
            public event SelectionDataSet.SelectionRowChangeEventHandler SelectionRowDeleted {
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    this.rowDeletedHandler += value;
                }
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    this.rowDeletedHandler -= value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public void AddSelectionRow(SelectionRow row) {
                this.Rows.Add(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public SelectionRow AddSelection(string source, string path, bool included) {
                SelectionRow row = ((SelectionRow)(this.NewRow()));
                object[] columnValues = new object[3];
                columnValues[0] = source;
                columnValues[1] = path;
                columnValues[2] = included;
                row.ItemArray = columnValues;
                this.Rows.Add(row);
                return row;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                SelectionTable clone = ((SelectionTable)(base.Clone()));
                clone.BindColumns();
                return clone;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new SelectionTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void BindColumns() {
                this.columnSource = base.Columns[NativeLoader.DecodeBase64Unicode("UwBvAHUAcgBjAGUA")];
                this.columnSecond = base.Columns[NativeLoader.DecodeBase64Unicode("")];
                this.columnIncluded = base.Columns[NativeLoader.DecodeBase64Unicode("SQBuAGMAbAB1AGQAZQBkAA==")];
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnSource = new global::System.Data.DataColumn(NativeLoader.DecodeBase64Unicode("UwBvAHUAcgBjAGUA"), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSource);
                this.columnSecond = new global::System.Data.DataColumn(NativeLoader.DecodeBase64Unicode(""), typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSecond);
                this.columnIncluded = new global::System.Data.DataColumn(NativeLoader.DecodeBase64Unicode("SQBuAGMAbAB1AGQAZQBkAA=="), typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIncluded);
                this.columnSource.AllowDBNull = false;
                this.columnSecond.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public SelectionRow NewSelectionRow() {
                return ((SelectionRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new SelectionRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(SelectionRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.rowChangedHandler != null)) {
                    this.rowChangedHandler(this, new SelectionRowChangeEvent(((SelectionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.rowChangingHandler != null)) {
                    this.rowChangingHandler(this, new SelectionRowChangeEvent(((SelectionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.rowDeletedHandler != null)) {
                    this.rowDeletedHandler(this, new SelectionRowChangeEvent(((SelectionRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.rowDeletingHandler != null)) {
                    this.rowDeletingHandler(this, new SelectionRowChangeEvent(((SelectionRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public void RemoveSelectionRow(SelectionRow row) {
                this.Rows.Remove(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public static global::System.Xml.Schema.XmlSchemaComplexType GetTableSchema(global::System.Xml.Schema.XmlSchemaSet schemaSet) {
                global::System.Xml.Schema.XmlSchemaComplexType complexType = new global::System.Xml.Schema.XmlSchemaComplexType();
                global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
                SelectionDataSet dataSet = new SelectionDataSet();
                global::System.Xml.Schema.XmlSchemaAny schemaAny = new global::System.Xml.Schema.XmlSchemaAny();
                schemaAny.Namespace = NativeLoader.DecodeBase64Unicode("aAB0AHQAcAA6AC8ALwB3AHcAdwAuAHcAMwAuAG8AcgBnAC8AMgAwADAAMQAvAFgATQBMAFMAYwBoAGUAbQBhAA==");
                schemaAny.MinOccurs = new decimal(0);
                schemaAny.MaxOccurs = decimal.MaxValue;
                schemaAny.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(schemaAny);
                global::System.Xml.Schema.XmlSchemaAny diffgramAny = new global::System.Xml.Schema.XmlSchemaAny();
                diffgramAny.Namespace = NativeLoader.DecodeBase64Unicode("dQByAG4AOgBzAGMAaABlAG0AYQBzAC0AbQBpAGMAcgBvAHMAbwBmAHQALQBjAG8AbQA6AHgAbQBsAC0AZABpAGYAZgBnAHIAYQBtAC0AdgAxAA==");
                diffgramAny.MinOccurs = new decimal(1);
                diffgramAny.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(diffgramAny);
                global::System.Xml.Schema.XmlSchemaAttribute namespaceAttribute = new global::System.Xml.Schema.XmlSchemaAttribute();
                namespaceAttribute.Name = NativeLoader.DecodeBase64Unicode("");
                namespaceAttribute.FixedValue = dataSet.Namespace;
                complexType.Attributes.Add(namespaceAttribute);
                global::System.Xml.Schema.XmlSchemaAttribute tableNameAttribute = new global::System.Xml.Schema.XmlSchemaAttribute();
                tableNameAttribute.Name = NativeLoader.DecodeBase64Unicode("");
                tableNameAttribute.FixedValue = NativeLoader.DecodeBase64Unicode("");
                complexType.Attributes.Add(tableNameAttribute);
                complexType.Particle = sequence;
                global::System.Xml.Schema.XmlSchema dataSetSchema = dataSet.GetSchemaSerializable();
                if (schemaSet.Contains(dataSetSchema.TargetNamespace)) {
                    global::System.IO.MemoryStream first = new global::System.IO.MemoryStream();
                    global::System.IO.MemoryStream second = new global::System.IO.MemoryStream();
                    try {
                        global::System.Xml.Schema.XmlSchema schema = null;
                        dataSetSchema.Write(first);
                        global::System.Collections.IEnumerator schemas = schemaSet.Schemas(dataSetSchema.TargetNamespace).GetEnumerator();
                        while (schemas.MoveNext()) {
                            schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                            second.SetLength(0);
                            schema.Write(second);
                            if ((first.Length == second.Length)) {
                                first.Position = 0;
                                second.Position = 0;
                                for (
                                ; ((first.Position != first.Length) 
                                            && (first.ReadByte() == second.ReadByte())); ) {
                                    ;
                                }
                                if ((first.Position == first.Length)) {
                                    return complexType;
                                }
                            }
                        }
                    }
                    finally {
                        if ((first != null)) {
                            first.Close();
                        }
                        if ((second != null)) {
                            second.Close();
                        }
                    }
                }
                schemaSet.Add(dataSetSchema);
                return complexType;
            }
        }

        public enum SelectionMatch {
            
            Allowed = 0,
            
            Ancestor = 1,
            
            Missing = 2,
        }

        public enum SelectionState {
            
            Selected = 0,
            
            Deselected = 1,
            
            Unknown = 2,
        }
    }
}
