using System;
using System.Collections;
using System.Data;

namespace SettingsData {

   public partial class GlobalSettingsDataSet {

      private void CreateTables() {
         this.DataSetName = "GlobalSettings";
         this.EnforceConstraints = true;
         this.profileTable = new CredentialsTable();
         this.Tables.Add( this.profileTable );
         this.scheduleTable = new SettingsTable();
         this.Tables.Add( this.scheduleTable );
         this.profileTable2 = new JobSelectionTable();
         this.Tables.Add( this.profileTable2 );
         this.changeTable = new ChangeTable();
         this.Tables.Add( this.changeTable );
         this.reservationTable = new JobTable();
         this.Tables.Add( this.reservationTable );
         this.listTable = new AccountTable();
         this.Tables.Add( this.listTable );
         this.detailTable = new ConfigTable();
         this.Tables.Add( this.detailTable );
         this.clientTable = new ClientTable();
         this.Tables.Add( this.clientTable );
         this.versionTable = new VersionTable();
         this.Tables.Add( this.versionTable );
      }

      internal void RefreshTables() {
         this.BindTables( true );
      }

      internal void BindTables( bool bindColumns ) {
         this.profileTable = this.Tables["AmazonCredentials"] as CredentialsTable;
         this.scheduleTable = this.Tables["Schedule"] as SettingsTable;
         this.profileTable2 = this.Tables["JobSelection"] as JobSelectionTable;
         this.changeTable = this.Tables["BackupEngine"] as ChangeTable;
         this.reservationTable = this.Tables["RunningJob"] as JobTable;
         this.listTable = this.Tables["LastJob"] as AccountTable;
         this.detailTable = this.Tables["Pricing"] as ConfigTable;
         this.clientTable = this.Tables["License"] as ClientTable;
         this.versionTable = this.Tables["ProductVersion"] as VersionTable;
         if ( !bindColumns ) return;
         if ( this.profileTable != null ) this.profileTable.BindColumns();
         if ( this.scheduleTable != null ) this.scheduleTable.BindColumns();
         if ( this.changeTable != null ) this.changeTable.BindColumns();
         if ( this.reservationTable != null ) this.reservationTable.BindColumns();
         if ( this.listTable != null ) this.listTable.BindColumns();
         if ( this.detailTable != null ) this.detailTable.BindColumns();
         if ( this.versionTable != null ) this.versionTable.BindColumns();
      }

      private void SetDefaultViewExpression() {
      }

      private void OnTablesChanged( object sender, System.ComponentModel.CollectionChangeEventArgs e ) {
         if ( e.Action == System.ComponentModel.CollectionChangeAction.Remove ) {
            this.RefreshTables();
         }
      }

      private static DataColumn AddColumn( DataTable table, string name, Type type, object defaultValue ) {
         DataColumn column = new DataColumn( name, type, null, MappingType.Element );
         if ( defaultValue != null ) column.DefaultValue = defaultValue;
         table.Columns.Add( column );
         return column;
      }

      // One-row tables keep their row under a constant hidden key, so that SaveMerge updates it instead of adding another.
      private static DataColumn AddKey( DataTable table ) {
         DataColumn column = new DataColumn( "Key", typeof( int ), null, MappingType.Hidden );
         column.DefaultValue = 0;
         table.Columns.Add( column );
         table.PrimaryKey = new DataColumn[] { column };
         return column;
      }

      public class CredentialsTable : DataTable {

         internal DataColumn columnAccessKeyId;

         internal DataColumn columnSecretAccessKey;

         public CredentialsTable() {
            this.TableName = "AmazonCredentials";
            this.BeginInit();
            AddKey( this );
            this.columnAccessKeyId = AddColumn( this, "AccessKeyId", typeof( string ), null );
            this.columnSecretAccessKey = AddColumn( this, "SecretAccessKey", typeof( string ), null );
            this.EndInit();
         }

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

         protected override DataRow NewRowFromBuilder( DataRowBuilder builder ) {
            return new CredentialsRow( builder );
         }
      }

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

      public class SettingsTable : DataTable, IEnumerable {

         internal DataColumn columnJobSpecId, columnName, columnIsValid, columnFrequency, columnScheduleSuspended;

         internal DataColumn columnInterval, columnPeriod, columnStartTime, columnDayOfMonth, columnLastRun, columnSummary, columnNextRun;

         internal DataColumn[] columnDays;

         private static readonly string[] dayNames = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };

         public SettingsTable() {
            this.TableName = "Schedule";
            this.BeginInit();
            this.columnJobSpecId = AddColumn( this, "JobSpecId", typeof( Guid ), null );
            this.columnName = AddColumn( this, "Name", typeof( string ), null );
            this.columnIsValid = AddColumn( this, "IsValid", typeof( bool ), true );
            this.columnFrequency = AddColumn( this, "Frequency", typeof( int ), (int)Category.Manual );
            this.columnScheduleSuspended = AddColumn( this, "ScheduleSuspended", typeof( bool ), false );
            this.columnInterval = AddColumn( this, "Interval", typeof( int ), 1 );
            this.columnPeriod = AddColumn( this, "Period", typeof( int ), 1 );
            this.columnStartTime = AddColumn( this, "StartTime", typeof( DateTime ), DateTime.MinValue );
            this.columnDays = new DataColumn[7];
            for ( int i = 0 ; i < 7 ; i++ ) {
               this.columnDays[i] = AddColumn( this, dayNames[i], typeof( bool ), false );
            }
            this.columnDayOfMonth = AddColumn( this, "DayOfMonth", typeof( int ), 1 );
            this.columnLastRun = AddColumn( this, "LastRun", typeof( DateTime ), null );
            this.columnSummary = AddColumn( this, "Summary", typeof( string ), null );
            this.columnNextRun = AddColumn( this, "NextRun", typeof( DateTime ), DateTime.MinValue );
            this.PrimaryKey = new DataColumn[] { this.columnJobSpecId };
            this.EndInit();
         }

         internal SettingsTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public IEnumerator GetEnumerator() {
            return this.Rows.GetEnumerator();
         }

         internal void BindColumns() {
            this.columnJobSpecId = this.Columns["JobSpecId"];
            this.columnName = this.Columns["Name"];
            this.columnIsValid = this.Columns["IsValid"];
            this.columnFrequency = this.Columns["Frequency"];
            this.columnScheduleSuspended = this.Columns["ScheduleSuspended"];
            this.columnInterval = this.Columns["Interval"];
            this.columnPeriod = this.Columns["Period"];
            this.columnStartTime = this.Columns["StartTime"];
            this.columnDays = new DataColumn[7];
            for ( int i = 0 ; i < 7 ; i++ ) {
               this.columnDays[i] = this.Columns[dayNames[i]];
            }
            this.columnDayOfMonth = this.Columns["DayOfMonth"];
            this.columnLastRun = this.Columns["LastRun"];
            this.columnSummary = this.Columns["Summary"];
            this.columnNextRun = this.Columns["NextRun"];
         }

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

      public class JobEntry : DataRow {

         private SettingsTable table;

         internal JobEntry( DataRowBuilder rb ) : base( rb ) {
            this.table = (SettingsTable)this.Table;
         }

         public Guid UniqueId {
            get { return (Guid)this[this.table.columnJobSpecId]; }
            set { this[this.table.columnJobSpecId] = value; }
         }

         public string Title {
            get { return this.IsNull( this.table.columnName ) ? null : (string)this[this.table.columnName]; }
            set { this[this.table.columnName] = value; }
         }

         public string Name {
            get { return this.Title; }
            set { this.Title = value; }
         }

         public bool IsValid {
            get { return (bool)this[this.table.columnIsValid]; }
            set { this[this.table.columnIsValid] = value; }
         }

         public Category Sequence {
            get { return (Category)(int)this[this.table.columnFrequency]; }
            set { this[this.table.columnFrequency] = (int)value; }
         }

         public bool IsSuspended {
            get { return (bool)this[this.table.columnScheduleSuspended]; }
            set { this[this.table.columnScheduleSuspended] = value; }
         }

         public bool IsSuspendedNull() {
            return this.IsNull( this.table.columnScheduleSuspended );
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

         public bool IsActive { get { return this.GetDay( 0 ); } set { this.SetDay( 0, value ); } }

         public bool IsPaused { get { return this.GetDay( 1 ); } set { this.SetDay( 1, value ); } }

         public bool IsHidden { get { return this.GetDay( 2 ); } set { this.SetDay( 2, value ); } }

         public bool IsLocked { get { return this.GetDay( 3 ); } set { this.SetDay( 3, value ); } }

         public bool IsVisible { get { return this.GetDay( 4 ); } set { this.SetDay( 4, value ); } }

         public bool IsFixed { get { return this.GetDay( 5 ); } set { this.SetDay( 5, value ); } }

         public bool IsArchived { get { return this.GetDay( 6 ); } set { this.SetDay( 6, value ); } }

         private bool GetDay( int day ) {
            return (bool)this[this.table.columnDays[day]];
         }

         private void SetDay( int day, bool value ) {
            this[this.table.columnDays[day]] = value;
         }

         public int Priority {
            get { return (int)this[this.table.columnDayOfMonth]; }
            set { this[this.table.columnDayOfMonth] = value; }
         }

         public DateTime Timestamp {
            get { return (DateTime)this[this.table.columnLastRun]; }
            set { this[this.table.columnLastRun] = value; }
         }

         public string Summary {
            get { return (string)this[this.table.columnSummary]; }
            set { this[this.table.columnSummary] = value; }
         }

         public DateTime LastRunTime {
            get { return (DateTime)this[this.table.columnNextRun]; }
            set { this[this.table.columnNextRun] = value; }
         }
      }

      public class JobSelectionTable : DataTable {

         public JobSelectionTable() {
            this.TableName = "JobSelection";
         }

         internal JobSelectionTable( DataTable table ) {
            this.TableName = table.TableName;
         }
      }

      public class ChangeTable : DataTable {

         internal DataColumn columnState;

         public ChangeTable() {
            this.TableName = "BackupEngine";
            this.BeginInit();
            AddKey( this );
            this.columnState = AddColumn( this, "State", typeof( int ), 0 );
            this.EndInit();
         }

         internal ChangeTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public ChangeRow this[int index] {
            get { return (ChangeRow)this.Rows[index]; }
         }

         internal void BindColumns() {
            this.columnState = this.Columns["State"];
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
            get { return (int)this[this.table.columnState]; }
            set { this[this.table.columnState] = value; }
         }
      }

      public class JobTable : DataTable {

         internal DataColumn columnJobId, columnSourceId, columnPriority;

         public JobTable() {
            this.TableName = "RunningJob";
            this.BeginInit();
            AddKey( this );
            this.columnJobId = AddColumn( this, "JobId", typeof( Guid ), null );
            this.columnSourceId = AddColumn( this, "SourceId", typeof( Guid ), null );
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

      public class AccountTable : DataTable {

         internal DataColumn columnIdentifier, columnJobId, columnName, columnCompletedAt, columnResult, columnCompletedSuccessfully;

         public AccountTable() {
            this.TableName = "LastJob";
            this.BeginInit();
            AddKey( this );
            this.columnIdentifier = AddColumn( this, "Identifier", typeof( Guid ), null );
            this.columnJobId = AddColumn( this, "JobId", typeof( Guid ), null );
            this.columnName = AddColumn( this, "Name", typeof( string ), null );
            this.columnCompletedAt = AddColumn( this, "CompletedAt", typeof( DateTime ), null );
            this.columnResult = AddColumn( this, "Result", typeof( string ), null );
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

      public class ConfigTable : DataTable {

         internal DataColumn columnStorageRate, columnTransferRate, columnRequestRate;

         public ConfigTable() {
            this.TableName = "Pricing";
            this.BeginInit();
            AddKey( this );
            this.columnStorageRate = AddColumn( this, "StorageRate", typeof( decimal ), null );
            this.columnTransferRate = AddColumn( this, "TransferRate", typeof( decimal ), null );
            this.columnRequestRate = AddColumn( this, "RequestRate", typeof( decimal ), null );
            this.EndInit();
         }

         internal ConfigTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public ConfigRow this[int index] {
            get { return (ConfigRow)this.Rows[index]; }
         }

         internal void BindColumns() {
            this.columnStorageRate = this.Columns["StorageRate"];
            this.columnTransferRate = this.Columns["TransferRate"];
            this.columnRequestRate = this.Columns["RequestRate"];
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
            get { return (decimal)this[this.table.columnStorageRate]; }
            set { this[this.table.columnStorageRate] = value; }
         }

         public decimal Limit {
            get { return (decimal)this[this.table.columnTransferRate]; }
            set { this[this.table.columnTransferRate] = value; }
         }

         public decimal Threshold {
            get { return (decimal)this[this.table.columnRequestRate]; }
            set { this[this.table.columnRequestRate] = value; }
         }
      }

      public class ClientTable : DataTable {

         public ClientTable() {
            this.TableName = "License";
         }

         internal ClientTable( DataTable table ) {
            this.TableName = table.TableName;
         }
      }

      public class VersionTable : DataTable {

         internal DataColumn columnVersion, columnCheckedAt;

         public VersionTable() {
            this.TableName = "ProductVersion";
            this.BeginInit();
            AddKey( this );
            this.columnVersion = AddColumn( this, "Version", typeof( string ), null );
            this.columnCheckedAt = AddColumn( this, "CheckedAt", typeof( DateTime ), null );
            this.EndInit();
         }

         internal VersionTable( DataTable table ) {
            this.TableName = table.TableName;
         }

         public ProfileRow this[int index] {
            get { return (ProfileRow)this.Rows[index]; }
         }

         internal void BindColumns() {
            this.columnVersion = this.Columns["Version"];
            this.columnCheckedAt = this.Columns["CheckedAt"];
         }

         public ProfileRow caf() {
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
            get { return (string)this[this.table.columnVersion]; }
            set { this[this.table.columnVersion] = value; }
         }

         public DateTime Timestamp {
            get { return (DateTime)this[this.table.columnCheckedAt]; }
            set { this[this.table.columnCheckedAt] = value; }
         }
      }
   }
}
