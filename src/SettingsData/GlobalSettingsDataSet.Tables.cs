using System;
using System.Collections;
using System.Data;

namespace SettingsData {

   public partial class GlobalSettingsDataSet {

      /// <summary>
      /// Builds the fixed schema. Each TableName set here must match the name BindTables looks up,
      /// or the typed fields come back null after a rebind or clone.
      /// </summary>
      private void CreateTables() {
         this.DataSetName = "GlobalSettings";
         this.EnforceConstraints = true;
         this.credentialsTable = new CredentialsTable();
         this.Tables.Add( this.credentialsTable );
         this.scheduleTable = new SettingsTable();
         this.Tables.Add( this.scheduleTable );
         this.jobSelectionTable = new JobSelectionTable();
         this.Tables.Add( this.jobSelectionTable );
         this.changeTable = new ChangeTable();
         this.Tables.Add( this.changeTable );
         this.reservationTable = new JobTable();
         this.Tables.Add( this.reservationTable );
         this.accountTable = new AccountTable();
         this.Tables.Add( this.accountTable );
         this.configTable = new ConfigTable();
         this.Tables.Add( this.configTable );
         this.clientTable = new ClientTable();
         this.Tables.Add( this.clientTable );
         this.versionTable = new VersionTable();
         this.Tables.Add( this.versionTable );
      }

      internal void RefreshTables() {
         this.BindTables( true );
      }

      /// <summary>
      /// Tables are looked up by name with 'as', so a missing table, or one not of the typed class,
      /// leaves its field null instead of throwing. Row accessors read columns through the tables'
      /// column fields, so those fields must be bound before any row property is used.
      /// </summary>
      internal void BindTables( bool bindColumns ) {
         this.credentialsTable = this.Tables["CredentialsTable"] as CredentialsTable;
         this.scheduleTable = this.Tables["SettingsTable"] as SettingsTable;
         this.jobSelectionTable = this.Tables["JobSelectionTable"] as JobSelectionTable;
         this.changeTable = this.Tables["ChangeTable"] as ChangeTable;
         this.reservationTable = this.Tables["JobTable"] as JobTable;
         this.accountTable = this.Tables["AccountTable"] as AccountTable;
         this.configTable = this.Tables["ConfigTable"] as ConfigTable;
         this.clientTable = this.Tables["ClientTable"] as ClientTable;
         this.versionTable = this.Tables["VersionTable"] as VersionTable;
         // With bindColumns false only the table fields change, and each table keeps whatever
         // column fields it already holds.
         if ( !bindColumns ) return;
         // JobSelectionTable and ClientTable declare no columns, so they have nothing to bind.
         if ( this.credentialsTable != null ) this.credentialsTable.BindColumns();
         if ( this.scheduleTable != null ) this.scheduleTable.BindColumns();
         if ( this.changeTable != null ) this.changeTable.BindColumns();
         if ( this.reservationTable != null ) this.reservationTable.BindColumns();
         if ( this.accountTable != null ) this.accountTable.BindColumns();
         if ( this.configTable != null ) this.configTable.BindColumns();
         if ( this.versionTable != null ) this.versionTable.BindColumns();
      }

      private void SetDefaultViewExpression() {
      }

      /// <summary>
      /// Only removals trigger a rebind, so adding a table to the collection does not refresh the
      /// typed fields.
      /// </summary>
      private void OnTablesChanged( object sender, System.ComponentModel.CollectionChangeEventArgs e ) {
         if ( e.Action == System.ComponentModel.CollectionChangeAction.Remove ) {
            this.RefreshTables();
         }
      }

      /// <summary>
      /// A null defaultValue keeps DataColumn's own default of DBNull, so a typed getter on such a
      /// column throws InvalidCastException until a value is set.
      /// </summary>
      private static DataColumn AddColumn( DataTable table, string name, Type type, object defaultValue ) {
         DataColumn column = new DataColumn( name, type, null, MappingType.Element );
         if ( defaultValue != null ) column.DefaultValue = defaultValue;
         table.Columns.Add( column );
         return column;
      }

      // One-row tables keep their row under a constant hidden key, so that SaveMerge updates it instead of adding another.
      private static DataColumn AddKey( DataTable table ) {
         // Hidden columns are not written as XML elements. When the file is read back, the default
         // 0 fills the key again.
         DataColumn column = new DataColumn( "Key", typeof( int ), null, MappingType.Hidden );
         // Every row gets key 0, so a second live row in the same table violates the primary key
         // and Rows.Add throws.
         column.DefaultValue = 0;
         table.Columns.Add( column );
         table.PrimaryKey = new DataColumn[] { column };
         return column;
      }

      /// <summary>
      /// Single-row table holding one stored key pair. AddKey keeps it to one row.
      /// </summary>
      public class CredentialsTable : DataTable {

         internal DataColumn columnAccessKeyId;

         internal DataColumn columnSecretAccessKey;

         public CredentialsTable() {
            this.TableName = "CredentialsTable";
            this.BeginInit();
            AddKey( this );
            this.columnAccessKeyId = AddColumn( this, "AccessKeyId", typeof( string ), null );
            this.columnSecretAccessKey = AddColumn( this, "SecretAccessKey", typeof( string ), null );
            this.EndInit();
         }

         /// <summary>
         /// Used when rebuilding from a serialized schema. Only the name is copied here; columns
         /// and rows arrive through the later Merge, and BindColumns then binds the column fields.
         /// </summary>
         internal CredentialsTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public CredentialsRow this[int index] {
            get { return (CredentialsRow)this.Rows[index]; }
         }

         internal void BindColumns() {
            this.columnAccessKeyId = this.Columns["AccessKeyId"];
            this.columnSecretAccessKey = this.Columns["SecretAccessKey"];
         }

         public CredentialsRow NewItemRow() {
            return (CredentialsRow)this.NewRow();
         }

         /// <summary>
         /// Makes every NewRow and every row loaded from XML a CredentialsRow, which the casts in
         /// the indexer and NewItemRow rely on.
         /// </summary>
         protected override DataRow NewRowFromBuilder( DataRowBuilder builder ) {
            return new CredentialsRow( builder );
         }
      }

      /// <summary>
      /// Both getters cast directly, so reading a column that is still DBNull throws.
      /// </summary>
      public class CredentialsRow : DataRow {

         private CredentialsTable table;

         internal CredentialsRow( DataRowBuilder rb ) : base( rb ) {
            this.table = (CredentialsTable)this.Table;
         }

         public string AccessKeyId {
            get { return (string)this[this.table.columnAccessKeyId]; }
            set { this[this.table.columnAccessKeyId] = value; }
         }

         public string SecretAccessKey {
            get { return (string)this[this.table.columnSecretAccessKey]; }
            set { this[this.table.columnSecretAccessKey] = value; }
         }
      }

      /// <summary>
      /// One row per schedule, keyed by UniqueId rather than by the hidden key, so it may hold many
      /// rows.
      /// </summary>
      public class SettingsTable : DataTable, IEnumerable {

         internal DataColumn columnUniqueId, columnTitle, columnIsValid, columnSequence, columnIsSuspended;

         internal DataColumn columnInterval, columnPeriod, columnStartTime, columnPriority, columnTimestamp, columnSummary, columnLastRunTime;

         internal DataColumn[] columnDays;

         /// <summary>
         /// Index i in this array is the slot read by GetDay(i). ComputeNextRunAt indexes these
         /// flags by (int)DayOfWeek, so slot 0 goes with Sunday and slot 6 with Saturday.
         /// </summary>
         private static readonly string[] dayMembers = { "IsActive", "IsPaused", "IsHidden", "IsLocked", "IsVisible", "IsFixed", "IsArchived" };

         public SettingsTable() {
            this.TableName = "SettingsTable";
            this.BeginInit();
            this.columnUniqueId = AddColumn( this, "UniqueId", typeof( Guid ), null );
            this.columnTitle = AddColumn( this, "Title", typeof( string ), null );
            this.columnIsValid = AddColumn( this, "IsValid", typeof( bool ), true );
            // Defaults to Manual, for which ComputeNextRunAt returns DateTime.MaxValue.
            this.columnSequence = AddColumn( this, "Sequence", typeof( int ), (int)Category.Manual );
            this.columnIsSuspended = AddColumn( this, "IsSuspended", typeof( bool ), false );
            // Hourly schedules add this many hours. The default of 1 means every hour.
            this.columnInterval = AddColumn( this, "Interval", typeof( int ), 1 );
            // Daily schedules start counting from today plus Period - 1 days, so the default of 1
            // tries today first.
            this.columnPeriod = AddColumn( this, "Period", typeof( int ), 1 );
            // The next-run calculation uses only the hour, minute and second. The date part is
            // ignored.
            this.columnStartTime = AddColumn( this, "StartTime", typeof( DateTime ), DateTime.MinValue );
            this.columnDays = new DataColumn[7];
            for ( int i = 0 ; i < 7 ; i++ ) {
               this.columnDays[i] = AddColumn( this, dayMembers[i], typeof( bool ), false );
            }
            // Monthly schedules use this as the day of the month, so the default of 1 is the
            // first.
            this.columnPriority = AddColumn( this, "Priority", typeof( int ), 1 );
            // No default, so the value is DBNull until it is set and the getter throws before
            // then.
            this.columnTimestamp = AddColumn( this, "Timestamp", typeof( DateTime ), null );
            this.columnSummary = AddColumn( this, "Summary", typeof( string ), null );
            // UpdateSchedule stores the result of GetNextRunTime here. MinValue means no value has
            // been computed yet.
            this.columnLastRunTime = AddColumn( this, "LastRunTime", typeof( DateTime ), DateTime.MinValue );
            // UniqueId has no default. A row must get an id before Rows.Add, or the key constraint
            // rejects it.
            this.PrimaryKey = new DataColumn[] { this.columnUniqueId };
            this.EndInit();
         }

         internal SettingsTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         /// <summary>
         /// Yields every row, including deleted ones. Callers must check RowState before reading
         /// columns.
         /// </summary>
         public IEnumerator GetEnumerator() {
            return this.Rows.GetEnumerator();
         }

         /// <summary>
         /// Must use the same names as the constructor. A mismatch leaves a field null, and every
         /// row accessor on that column then fails.
         /// </summary>
         internal void BindColumns() {
            this.columnUniqueId = this.Columns["UniqueId"];
            this.columnTitle = this.Columns["Title"];
            this.columnIsValid = this.Columns["IsValid"];
            this.columnSequence = this.Columns["Sequence"];
            this.columnIsSuspended = this.Columns["IsSuspended"];
            this.columnInterval = this.Columns["Interval"];
            this.columnPeriod = this.Columns["Period"];
            this.columnStartTime = this.Columns["StartTime"];
            // A fresh array is built so rows read the rebound columns rather than those of the old
            // schema.
            this.columnDays = new DataColumn[7];
            for ( int i = 0 ; i < 7 ; i++ ) {
               this.columnDays[i] = this.Columns[dayMembers[i]];
            }
            this.columnPriority = this.Columns["Priority"];
            this.columnTimestamp = this.Columns["Timestamp"];
            this.columnSummary = this.Columns["Summary"];
            this.columnLastRunTime = this.Columns["LastRunTime"];
         }

         /// <summary>
         /// Returns null when no row has this key.
         /// </summary>
         public JobEntry FindById( Guid jobSpecId ) {
            return (JobEntry)this.Rows.Find( jobSpecId );
         }

         public JobEntry NewSettingsRow() {
            return (JobEntry)this.NewRow();
         }

         protected override DataRow NewRowFromBuilder( DataRowBuilder builder ) {
            return new JobEntry( builder );
         }
      }

      /// <summary>
      /// One schedule. Only Title maps DBNull to null; every other getter throws on DBNull.
      /// </summary>
      public class JobEntry : DataRow {

         private SettingsTable table;

         internal JobEntry( DataRowBuilder rb ) : base( rb ) {
            this.table = (SettingsTable)this.Table;
         }

         public Guid UniqueId {
            get { return (Guid)this[this.table.columnUniqueId]; }
            set { this[this.table.columnUniqueId] = value; }
         }

         public string Title {
            get { return this.IsNull( this.table.columnTitle ) ? null : (string)this[this.table.columnTitle]; }
            set { this[this.table.columnTitle] = value; }
         }

         /// <summary>
         /// Alias of Title. CreateSchedule leaves it empty, so saving fails validation until a
         /// title is set.
         /// </summary>
         public string Name {
            get { return this.Title; }
            set { this.Title = value; }
         }

         public bool IsValid {
            get { return (bool)this[this.table.columnIsValid]; }
            set { this[this.table.columnIsValid] = value; }
         }

         /// <summary>
         /// Any stored int casts to Category. Values outside the enum fall through ComputeNextRunAt
         /// to DateTime.MaxValue.
         /// </summary>
         public Category Sequence {
            get { return (Category)(int)this[this.table.columnSequence]; }
            set { this[this.table.columnSequence] = (int)value; }
         }

         public bool IsSuspended {
            get { return (bool)this[this.table.columnIsSuspended]; }
            set { this[this.table.columnIsSuspended] = value; }
         }

         /// <summary>
         /// GetNextRunTime checks this first, so a DBNull flag counts as not suspended instead of
         /// throwing.
         /// </summary>
         public bool IsSuspendedNull() {
            return this.IsNull( this.table.columnIsSuspended );
         }

         public int Interval {
            get { return (int)this[this.table.columnInterval]; }
            set { this[this.table.columnInterval] = value; }
         }

         public int Period {
            get { return (int)this[this.table.columnPeriod]; }
            set { this[this.table.columnPeriod] = value; }
         }

         public DateTime StartTime {
            get { return (DateTime)this[this.table.columnStartTime]; }
            set { this[this.table.columnStartTime] = value; }
         }

         /// <summary>
         /// Each of these seven flags is a fixed slot in columnDays; dayMembers gives the order.
         /// </summary>
         public bool IsActive { get { return this.GetDay( 0 ); } set { this.SetDay( 0, value ); } }

         public bool IsPaused { get { return this.GetDay( 1 ); } set { this.SetDay( 1, value ); } }

         public bool IsHidden { get { return this.GetDay( 2 ); } set { this.SetDay( 2, value ); } }

         public bool IsLocked { get { return this.GetDay( 3 ); } set { this.SetDay( 3, value ); } }

         public bool IsVisible { get { return this.GetDay( 4 ); } set { this.SetDay( 4, value ); } }

         public bool IsFixed { get { return this.GetDay( 5 ); } set { this.SetDay( 5, value ); } }

         public bool IsArchived { get { return this.GetDay( 6 ); } set { this.SetDay( 6, value ); } }

         /// <summary>
         /// day must be 0..6. Any other value throws IndexOutOfRangeException.
         /// </summary>
         private bool GetDay( int day ) {
            return (bool)this[this.table.columnDays[day]];
         }

         private void SetDay( int day, bool value ) {
            this[this.table.columnDays[day]] = value;
         }

         public int Priority {
            get { return (int)this[this.table.columnPriority]; }
            set { this[this.table.columnPriority] = value; }
         }

         public DateTime Timestamp {
            get { return (DateTime)this[this.table.columnTimestamp]; }
            set { this[this.table.columnTimestamp] = value; }
         }

         public string Summary {
            get { return (string)this[this.table.columnSummary]; }
            set { this[this.table.columnSummary] = value; }
         }

         public DateTime LastRunTime {
            get { return (DateTime)this[this.table.columnLastRunTime]; }
            set { this[this.table.columnLastRunTime] = value; }
         }
      }

      /// <summary>
      /// Declared with no columns and no typed row class. Any content comes from the loaded data.
      /// </summary>
      public class JobSelectionTable : DataTable {

         public JobSelectionTable() {
            this.TableName = "JobSelectionTable";
         }

         internal JobSelectionTable( DataTable table ) {
            this.TableName = table.TableName;
         }
      }

      /// <summary>
      /// Single-row table holding one int, which GetState and SetState read and write as a Mode.
      /// The default is 0.
      /// </summary>
      public class ChangeTable : DataTable {

         internal DataColumn columnId;

         public ChangeTable() {
            this.TableName = "ChangeTable";
            this.BeginInit();
            AddKey( this );
            // Default 0, so a freshly created state row reads back as (Mode)0.
            this.columnId = AddColumn( this, "Id", typeof( int ), 0 );
            this.EndInit();
         }

         internal ChangeTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public ChangeRow this[int index] {
            get { return (ChangeRow)this.Rows[index]; }
         }

         internal void BindColumns() {
            this.columnId = this.Columns["Id"];
         }

         public ChangeRow NewSettingsRow() {
            return (ChangeRow)this.NewRow();
         }

         protected override DataRow NewRowFromBuilder( DataRowBuilder builder ) {
            return new ChangeRow( builder );
         }
      }

      public class ChangeRow : DataRow {

         private ChangeTable table;

         internal ChangeRow( DataRowBuilder rb ) : base( rb ) {
            this.table = (ChangeTable)this.Table;
         }

         public int Id {
            get { return (int)this[this.table.columnId]; }
            set { this[this.table.columnId] = value; }
         }
      }

      /// <summary>
      /// Single-row table (hidden key 0) for the current reservation. FindActiveReservation returns
      /// its first row that is not deleted.
      /// </summary>
      public class JobTable : DataTable {

         internal DataColumn columnJobId, columnSourceId, columnPriority;

         public JobTable() {
            this.TableName = "JobTable";
            this.BeginInit();
            AddKey( this );
            this.columnJobId = AddColumn( this, "JobId", typeof( Guid ), null );
            this.columnSourceId = AddColumn( this, "SourceId", typeof( Guid ), null );
            // Starts at 0 through EnsureReservation. ReserveSlots only ever raises it.
            this.columnPriority = AddColumn( this, "Priority", typeof( int ), 0 );
            this.EndInit();
         }

         internal JobTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         internal void BindColumns() {
            this.columnJobId = this.Columns["JobId"];
            this.columnSourceId = this.Columns["SourceId"];
            this.columnPriority = this.Columns["Priority"];
         }

         public ExtraRow NewJobRow() {
            return (ExtraRow)this.NewRow();
         }

         protected override DataRow NewRowFromBuilder( DataRowBuilder builder ) {
            return new ExtraRow( builder );
         }
      }

      /// <summary>
      /// JobId and SourceId have no default, so reading them before they are set throws.
      /// </summary>
      public class ExtraRow : DataRow {

         private JobTable table;

         internal ExtraRow( DataRowBuilder rb ) : base( rb ) {
            this.table = (JobTable)this.Table;
         }

         public Guid JobId {
            get { return (Guid)this[this.table.columnJobId]; }
            set { this[this.table.columnJobId] = value; }
         }

         public Guid SourceId {
            get { return (Guid)this[this.table.columnSourceId]; }
            set { this[this.table.columnSourceId] = value; }
         }

         public int Priority {
            get { return (int)this[this.table.columnPriority]; }
            set { this[this.table.columnPriority] = value; }
         }
      }

      /// <summary>
      /// Single-row table for the last finished run, written by SetNotification. Every column may
      /// be DBNull.
      /// </summary>
      public class AccountTable : DataTable {

         internal DataColumn columnIdentifier, columnJobId, columnName, columnCompletedAt, columnResult, columnCompletedSuccessfully;

         public AccountTable() {
            this.TableName = "AccountTable";
            this.BeginInit();
            AddKey( this );
            this.columnIdentifier = AddColumn( this, "Identifier", typeof( Guid ), null );
            this.columnJobId = AddColumn( this, "JobId", typeof( Guid ), null );
            this.columnName = AddColumn( this, "Name", typeof( string ), null );
            this.columnCompletedAt = AddColumn( this, "CompletedAt", typeof( DateTime ), null );
            this.columnResult = AddColumn( this, "Result", typeof( string ), null );
            // No default for the flag either, so call IsCompletedSuccessfullyNull before the
            // getter on rows not filled by SetNotification.
            this.columnCompletedSuccessfully = AddColumn( this, "CompletedSuccessfully", typeof( bool ), null );
            this.EndInit();
         }

         internal AccountTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public AccountRow this[int index] {
            get { return (AccountRow)this.Rows[index]; }
         }

         internal void BindColumns() {
            this.columnIdentifier = this.Columns["Identifier"];
            this.columnJobId = this.Columns["JobId"];
            this.columnName = this.Columns["Name"];
            this.columnCompletedAt = this.Columns["CompletedAt"];
            this.columnResult = this.Columns["Result"];
            this.columnCompletedSuccessfully = this.Columns["CompletedSuccessfully"];
         }

         public AccountRow NewAccountRow() {
            return (AccountRow)this.NewRow();
         }

         protected override DataRow NewRowFromBuilder( DataRowBuilder builder ) {
            return new AccountRow( builder );
         }
      }

      public class AccountRow : DataRow {

         private AccountTable table;

         internal AccountRow( DataRowBuilder rb ) : base( rb ) {
            this.table = (AccountTable)this.Table;
         }

         public Guid Identifier {
            get { return (Guid)this[this.table.columnIdentifier]; }
            set { this[this.table.columnIdentifier] = value; }
         }

         public Guid JobId {
            get { return (Guid)this[this.table.columnJobId]; }
            set { this[this.table.columnJobId] = value; }
         }

         public string Name {
            get { return (string)this[this.table.columnName]; }
            set { this[this.table.columnName] = value; }
         }

         public DateTime CompletedAt {
            get { return (DateTime)this[this.table.columnCompletedAt]; }
            set { this[this.table.columnCompletedAt] = value; }
         }

         public string Result {
            get { return (string)this[this.table.columnResult]; }
            set { this[this.table.columnResult] = value; }
         }

         public bool CompletedSuccessfully {
            get { return (bool)this[this.table.columnCompletedSuccessfully]; }
            set { this[this.table.columnCompletedSuccessfully] = value; }
         }

         /// <summary>
         /// These checks let callers avoid the InvalidCastException the typed getters raise on
         /// DBNull.
         /// </summary>
         public bool IsJobIdNull() {
            return this.IsNull( this.table.columnJobId );
         }

         public bool IsNameNull() {
            return this.IsNull( this.table.columnName );
         }

         public bool IsCompletedAtNull() {
            return this.IsNull( this.table.columnCompletedAt );
         }

         public bool IsResultNull() {
            return this.IsNull( this.table.columnResult );
         }

         public bool IsCompletedSuccessfullyNull() {
            return this.IsNull( this.table.columnCompletedSuccessfully );
         }
      }

      /// <summary>
      /// Single-row table of three decimal rates filled by EnsureLicenseRow and UpdateLicense.
      /// There are no defaults, so a row created any other way throws on read.
      /// </summary>
      public class ConfigTable : DataTable {

         internal DataColumn columnBalance, columnLimit, columnThreshold;

         public ConfigTable() {
            this.TableName = "ConfigTable";
            this.BeginInit();
            AddKey( this );
            this.columnBalance = AddColumn( this, "Balance", typeof( decimal ), null );
            this.columnLimit = AddColumn( this, "Limit", typeof( decimal ), null );
            this.columnThreshold = AddColumn( this, "Threshold", typeof( decimal ), null );
            this.EndInit();
         }

         internal ConfigTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public ConfigRow this[int index] {
            get { return (ConfigRow)this.Rows[index]; }
         }

         internal void BindColumns() {
            this.columnBalance = this.Columns["Balance"];
            this.columnLimit = this.Columns["Limit"];
            this.columnThreshold = this.Columns["Threshold"];
         }

         public ConfigRow NewEntryRow() {
            return (ConfigRow)this.NewRow();
         }

         protected override DataRow NewRowFromBuilder( DataRowBuilder builder ) {
            return new ConfigRow( builder );
         }
      }

      public class ConfigRow : DataRow {

         private ConfigTable table;

         internal ConfigRow( DataRowBuilder rb ) : base( rb ) {
            this.table = (ConfigTable)this.Table;
         }

         public decimal Balance {
            get { return (decimal)this[this.table.columnBalance]; }
            set { this[this.table.columnBalance] = value; }
         }

         public decimal Limit {
            get { return (decimal)this[this.table.columnLimit]; }
            set { this[this.table.columnLimit] = value; }
         }

         public decimal Threshold {
            get { return (decimal)this[this.table.columnThreshold]; }
            set { this[this.table.columnThreshold] = value; }
         }
      }

      /// <summary>
      /// Declared with no columns and no typed row class.
      /// </summary>
      public class ClientTable : DataTable {

         public ClientTable() {
            this.TableName = "ClientTable";
         }

         internal ClientTable( DataTable table ) {
            this.TableName = table.TableName;
         }
      }

      /// <summary>
      /// Single-row table (hidden key 0) whose rows are ProfileRow.
      /// </summary>
      public class VersionTable : DataTable {

         internal DataColumn columnLabel, columnTimestamp;

         public VersionTable() {
            this.TableName = "VersionTable";
            this.BeginInit();
            AddKey( this );
            this.columnLabel = AddColumn( this, "Label", typeof( string ), null );
            this.columnTimestamp = AddColumn( this, "Timestamp", typeof( DateTime ), null );
            this.EndInit();
         }

         internal VersionTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public ProfileRow this[int index] {
            get { return (ProfileRow)this.Rows[index]; }
         }

         internal void BindColumns() {
            this.columnLabel = this.Columns["Label"];
            this.columnTimestamp = this.Columns["Timestamp"];
         }

         public ProfileRow NewProfileRow() {
            return (ProfileRow)this.NewRow();
         }

         protected override DataRow NewRowFromBuilder( DataRowBuilder builder ) {
            return new ProfileRow( builder );
         }
      }

      public class ProfileRow : DataRow {

         private VersionTable table;

         internal ProfileRow( DataRowBuilder rb ) : base( rb ) {
            this.table = (VersionTable)this.Table;
         }

         public string Label {
            get { return (string)this[this.table.columnLabel]; }
            set { this[this.table.columnLabel] = value; }
         }

         public DateTime Timestamp {
            get { return (DateTime)this[this.table.columnTimestamp]; }
            set { this[this.table.columnTimestamp] = value; }
         }
      }
   }
}
