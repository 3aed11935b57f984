/*
 * Holds the program's global settings as a typed DataSet and persists them to GlobalSettings.xml
 * in the data folder, either as plain XML or as ProtectedData (DPAPI) bytes, depending on the
 * EncryptConfigFiles setting. Loading runs LoadIfPresent, then LoadWithRetry, then
 * LoadEncryptedOrPlain or LoadPlain, and each of those falls back to the other format. Saving runs
 * SaveWithRetry, then SaveToFile or SaveMerged; SaveMerged reloads the file into a fresh instance,
 * merges this instance's pending changes into it, writes it and copies the result back. The static
 * fileLock guards file access by all instances in the process, while each table's Rows.SyncRoot
 * guards row lookups and edits. Static helpers work out a schedule row's next run time from its
 * category, interval, day flags and start time.
 */
using System;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.Xml;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Threading;

using AppPaths;
using Validation4; using Pricing;
using Modes;
using Tracing;
using Talrinia.Properties;

namespace SettingsData {
   
   
   
   /// <summary>
   ///Represents a strongly typed in-memory cache of data.
   ///</summary>
   [global::System.Serializable()]
   [global::System.ComponentModel.DesignerCategoryAttribute("code")]
   [global::System.ComponentModel.ToolboxItem(true)]
   [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
   [global::System.Xml.Serialization.XmlRootAttribute("GlobalSettings")]
   [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
   public partial class GlobalSettingsDataSet : global::System.Data.DataSet {

      /// <summary>
      /// Set once in the static constructor from the machine name followed by a decoded suffix.
      /// </summary>
      public static readonly string MachineScope;

      /// <summary>
      /// Static, so every instance in the process shares it; LoadIfPresent and SaveWithRetry hold
      /// it around all reads and writes of the settings file.
      /// </summary>
      private static object fileLock;

      /// <summary>
      /// Extra entropy passed to both ProtectedData.Protect and Unprotect; the same bytes must be
      /// used on both sides, or decryption throws CryptographicException.
      /// </summary>
      private static byte[] entropy;

      /// <summary>
      /// Recomputed on every access from AppPaths2.GetDataFolder(); every load, save and ACL helper
      /// reads and writes this one path.
      /// </summary>
      private static string SettingsFilePath { get { return Path.Combine( AppPaths2.GetDataFolder(), "GlobalSettings.xml" ); } }

      /// <summary>
      /// Backing field returned by SessionTableProperty.
      /// </summary>
      private CredentialsTable credentialsTable;

      /// <summary>
      /// Backing field returned by ScheduleTableProperty, the table every schedule lookup,
      /// validation and count works on.
      /// </summary>
      private SettingsTable scheduleTable;

      private JobSelectionTable jobSelectionTable;

      private ChangeTable changeTable;

      /// <summary>
      /// Backing field returned by ReservationTableProperty.
      /// </summary>
      private JobTable reservationTable;

      private AccountTable accountTable;

      private ConfigTable configTable;

      private ClientTable clientTable;

      private VersionTable versionTable;

      private global::System.Data.DataRelation defaultRelation;

      /// <summary>
      /// Starts as IncludeSchema; Clone copies the current value onto the clone.
      /// </summary>
      private global::System.Data.SchemaSerializationMode schemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;

      /// <summary>
      /// EnsureNativeLoaded is called before the first DecodeBase64Unicode call, which builds
      /// MachineScope and the entropy bytes. The entropy is ASCII-encoded, so it must stay the same
      /// for files written earlier to decrypt.
      /// </summary>
      static GlobalSettingsDataSet() {
         NativeLoader.EnsureNativeLoaded();
         MachineScope = (global::System.Environment.MachineName + NativeLoader.DecodeBase64Unicode("XAA="));
         fileLock = new object();
         entropy = global::System.Text.Encoding.ASCII.GetBytes(NativeLoader.DecodeBase64Unicode("MAAxAGgAWQBhACYAcQAhAGYASwAyADcAdQApAGUAQAA="));
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public GlobalSettingsDataSet() {
         // Table creation sits between BeginInit and EndInit. One handler is hooked to both Tables
         // and Relations, so OnTablesChanged sees any schema change made after construction.
         this.BeginInit();
         this.CreateTables();
         global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler1 = new global::System.ComponentModel.CollectionChangeEventHandler(this.OnTablesChanged);
         this.Tables.CollectionChanged += schemaChangedHandler1;
         this.Relations.CollectionChanged += schemaChangedHandler1;
         this.EndInit();
         this.SetDefaultViewExpression();
      }

      /// <summary>
      /// Deserialization constructor with two paths. Binary payloads bind to the tables the base
      /// already restored and return early. Otherwise the schema string is read from info and
      /// either rebuilt table by table into the typed classes (IncludeSchema) or read directly, and
      /// the rows are loaded by GetSerializationData.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      protected GlobalSettingsDataSet(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
            base(info, context, false) {
         if ((this.IsBinarySerialized(info, context) == true)) {
            this.BindTables(false);
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler1 = new global::System.ComponentModel.CollectionChangeEventHandler(this.OnTablesChanged);
            this.Tables.CollectionChanged += schemaChangedHandler1;
            this.Relations.CollectionChanged += schemaChangedHandler1;
            return;
         }
         // The schema is needed by both branches below, so it is read before the mode is tested.
         string strSchema = ((string)(info.GetValue(NativeLoader.DecodeBase64Unicode(""), typeof(string))));
         if ((this.DetermineSchemaSerializationMode(info, context) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
            global::System.Data.DataSet ds = new global::System.Data.DataSet();
            ds.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
            // Each typed table is wrapped and added only if the deserialized schema holds a table
            // of that name; an absent table is skipped, not created.
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("QQBtWTDCuhGjVW2QLSGnEZUDybT8IN6SjITEKTSQjIGnPDQIZMTaWPfVBGS=")] != null)) {
               this.Tables.Add(new CredentialsTable(ds.Tables[NativeLoader.DecodeBase64Unicode("QQBtWTDCuhGjVW2QLSGnEZUDybT8IN6SjITEKTSQjIGnPDQIZMTaWPfVBGS=")]));
            }
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("")] != null)) {
               this.Tables.Add(new SettingsTable(ds.Tables[NativeLoader.DecodeBase64Unicode("")]));
            }
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("")] != null)) {
               this.Tables.Add(new JobSelectionTable(ds.Tables[NativeLoader.DecodeBase64Unicode("")]));
            }
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("QgBhAGMAawB1AHAARQBuAGcAaQBuAGUA")] != null)) {
               this.Tables.Add(new ChangeTable(ds.Tables[NativeLoader.DecodeBase64Unicode("QgBhAGMAawB1AHAARQBuAGcAaQBuAGUA")]));
            }
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("UgB1AG4AbgBpAG4AZwBKAG8AYgA=")] != null)) {
               this.Tables.Add(new JobTable(ds.Tables[NativeLoader.DecodeBase64Unicode("UgB1AG4AbgBpAG4AZwBKAG8AYgA=")]));
            }
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("TABhAHMAdABKAG8AYgA=")] != null)) {
               this.Tables.Add(new AccountTable(ds.Tables[NativeLoader.DecodeBase64Unicode("TABhAHMAdABKAG8AYgA=")]));
            }
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("")] != null)) {
               this.Tables.Add(new ConfigTable(ds.Tables[NativeLoader.DecodeBase64Unicode("")]));
            }
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("TABpAGMAZQBuAHMAZQA=")] != null)) {
               this.Tables.Add(new ClientTable(ds.Tables[NativeLoader.DecodeBase64Unicode("TABpAGMAZQBuAHMAZQA=")]));
            }
            if ((ds.Tables[NativeLoader.DecodeBase64Unicode("UAByAG8AZAB1AGMAdABWAGUAcgBzAGkAbwBuAA==")] != null)) {
               this.Tables.Add(new VersionTable(ds.Tables[NativeLoader.DecodeBase64Unicode("UAByAG8AZAB1AGMAdABWAGUAcgBzAGkAbwBuAA==")]));
            }
            // These DataSet-level properties are copied from the temporary set before the merge,
            // so the merged data is read with the same locale, case rules and constraint setting.
            this.DataSetName = ds.DataSetName;
            this.Prefix = ds.Prefix;
            this.Namespace = ds.Namespace;
            this.Locale = ds.Locale;
            this.CaseSensitive = ds.CaseSensitive;
            this.EnforceConstraints = ds.EnforceConstraints;
            // Merge with preserveChanges false and MissingSchemaAction.Add brings across any
            // schema parts the typed tables lack; RefreshTables then rebinds the typed fields to
            // the final tables.
            this.Merge(ds, false, global::System.Data.MissingSchemaAction.Add);
            this.RefreshTables();
         }
         else {
            this.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
            this.SetDefaultViewExpression();
         }
         // Row data is read only after the schema is in place. The change handler is attached
         // last, so the table and relation additions above don't raise it.
         this.GetSerializationData(info, context);
         global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.OnTablesChanged);
         this.Tables.CollectionChanged += schemaChangedHandler;
         this.RelationCollection.CollectionChanged += schemaChangedHandler;
      }

      /// <summary>
      /// Holds fileLock for the whole load. If the file doesn't exist, the in-memory data is left
      /// exactly as it is, with no Clear.
      /// </summary>
      public void LoadIfPresent() {
         lock (fileLock) {
            if (File.Exists(SettingsFilePath)) {
               LoadWithRetry();
            }
         }
      }

      /// <summary>
      /// Shorthand for SaveWithRetry in merge mode, which keeps edits that other instances or
      /// processes wrote to the file since it was loaded.
      /// </summary>
      public void SaveMerge() {
         SaveWithRetry( SaveMode.Merge );
      }

      /// <summary>
      /// Validation runs first, so a schedule with an empty Title throws InvalidOperationException
      /// before the file is touched. After that, each IOException is retried after 500 ms for up to
      /// three minutes, and the last IOException is rethrown if time runs out. Any other exception
      /// escapes at once.
      /// </summary>
      public void SaveWithRetry( SaveMode mode ) {
         ValidationResult validation = ValidateSchedules();
         if ( !validation.IsValid ) {
            throw new InvalidOperationException( validation.ErrorMessage );
         }
         DateTime tryDeadlineDt = DateTime.Now.AddMinutes( 3 );
         bool saved = false;
         IOException lastError = null;
         while ( !saved && DateTime.Now < tryDeadlineDt ) {
            try {
               lock ( fileLock ) {
                  if ( mode == SaveMode.Overwrite ) {
                     // Event id 1200 marks an overwrite save, and 1201 below marks a merge save.
                     TraceLogger.LogEventWithMessage( NativeLoader.DecodeBase64Unicode( "RwBlAG4AZQByAGEAbAA=" ), System.Diagnostics.TraceEventType.Information, 1200, NativeLoader.DecodeBase64Unicode( "" ) );
                     SaveToFile();
                  } else {
                     TraceLogger.LogEventWithMessage( NativeLoader.DecodeBase64Unicode( "RwBlAG4AZQByAGEAbAA=" ), System.Diagnostics.TraceEventType.Information, 1201, NativeLoader.DecodeBase64Unicode( "" ) );
                     SaveMerged();
                  }
                  // Set only after the write returned without throwing, which ends the retry loop.
                  saved = true;
               }
            } catch ( IOException err ) {
               lastError = err;
               System.Threading.Thread.Sleep( 500 );
            }
         }
         if ( !saved && lastError != null ) {
            throw lastError;
         }
      }

      /// <summary>
      /// Adds a row with a fresh Guid, which is the return value, and an empty Name, but doesn't
      /// save it. The caller must set Title before the next save, because ValidateSchedules rejects
      /// rows whose Title is null or empty.
      /// </summary>
      public Guid CreateSchedule() {
         JobEntry row = ScheduleTableProperty.NewSettingsRow();
         row.UniqueId = Guid.NewGuid();
         row.Name = "";
         ScheduleTableProperty.Rows.Add( row );
         return row.UniqueId;
      }

      /// <summary>
      /// Runs a Select filter built from the id, under the table's row lock. A row is returned only
      /// when exactly one row matches; zero matches or duplicates give null.
      /// </summary>
      public JobEntry FindSchedule( Guid scheduleId ) {
         lock ( ScheduleTableProperty.Rows.SyncRoot ) {
            DataRow[] rows = ScheduleTableProperty.Select( string.Format( NativeLoader.DecodeBase64Unicode( "SgBvAGIAUwBwAGUAYwBJAGQAIAA9ACAAJwB7ADAAfQAnAA==" ), scheduleId ) );
            if ( rows.Length == 1 )
               return rows[0] as JobEntry;
            else
               return null;
         }
      }

      /// <summary>
      /// Like FindSchedule, but also returns null when the row's IsValid is false.
      /// </summary>
      public JobEntry FindActiveSchedule( Guid scheduleId ) {
         JobEntry row = FindSchedule( scheduleId );
         if ( row == null || !row.IsValid ) return null;
         return row;
      }

      /// <summary>
      /// Follows the active reservation's JobId to its schedule. Returns null when there is no
      /// reservation, or when that schedule is missing, duplicated or invalid.
      /// </summary>
      public JobEntry FindCurrentSchedule() {
         ExtraRow reservation = FindActiveReservation();
         if ( reservation == null ) return null;
         return FindActiveSchedule( reservation.JobId );
      }

      /// <summary>
      /// Returns the first row Select yields for the filter, or null when nothing matches; when
      /// several rows match, which one wins depends on Select's row order.
      /// </summary>
      public JobEntry FindEnabledSchedule() {
         DataRow[] rows;
         lock ( ScheduleTableProperty.Rows.SyncRoot ) {
            rows = ScheduleTableProperty.Select( NativeLoader.DecodeBase64Unicode( "SQBzAFYAYQBsAGkAZAAgAEEATgBEACAARgByAGUAcQB1AGUAbgBjAHkAIAA8AD4AIAAwACAAQQBOAEQAIABOAE8AVAAgAFMAYwBoAGUAZAB1AGwAZQBTAHUAcwBwAGUAbgBkAGUAZAA=" ), "" );
            if ( rows.Length == 0 ) return null;
            return rows[0] as JobEntry;
         }
      }

      /// <summary>
      /// Select returns only current rows, so rows marked deleted but not yet accepted are left out
      /// of the count.
      /// </summary>
      public int CountSchedules() {
         DataRow[] rows;
         lock ( ScheduleTableProperty.Rows.SyncRoot ) {
            rows = ScheduleTableProperty.Select( "" );
            return rows.Length;
         }
      }

      /// <summary>
      /// Adds one empty row only when the table has none. Rows.Count includes rows in any state,
      /// deleted ones too.
      /// </summary>
      public void EnsureProfileRow() {
         if ( SessionTableProperty.Rows.Count == 0 ) {
            CredentialsRow row = SessionTableProperty.NewItemRow();
            SessionTableProperty.Rows.Add( row );
         }
      }

      /// <summary>
      /// Seeds the single config row from a new PricingRates: Balance gets the storage rate, Limit
      /// the transfer rate and Threshold the request rate. Nothing happens if a row already exists.
      /// </summary>
      public void EnsureLicenseRow() {
         if ( LicenseTableProperty.Rows.Count == 0 ) {
            PricingRates rates = new PricingRates();
            ConfigRow row = LicenseTableProperty.NewEntryRow();
            row.Balance = rates.GetStorageRate();
            row.Limit = rates.GetTransferRate();
            row.Threshold = rates.GetRequestRate();
            LicenseTableProperty.Rows.Add( row );
         }
      }

      /// <summary>
      /// Always updates row 0, creating it first if the table is empty, so repeated calls overwrite
      /// the same row and never add more.
      /// </summary>
      public void UpdateLicense( PricingRates rates ) {
         EnsureLicenseRow();
         ConfigRow row = LicenseTableProperty[0];
         row.Balance = rates.GetStorageRate();
         row.Limit = rates.GetTransferRate();
         row.Threshold = rates.GetRequestRate();
      }

      public bool HasScheduleNamed( Guid scheduleId, string name ) {
         // Null is treated as empty, and single quotes are doubled so the name stays inside its
         // quoted filter literal; for example, O'Brien becomes O''Brien.
         string escapedName = ( name ?? string.Empty ).Replace( "'", "''" );
         DataRow[] rows = ScheduleTableProperty.Select( string.Format( NativeLoader.DecodeBase64Unicode( "SgBvAGIAUwBwAGUAYwBJAGQAIAA8AD4AIAAnAHsAMAB9ACcAIABBAE4ARAAgAE4AYQBtAGUAIAA9ACAAJwB7ADEAfQAnAA==" ), scheduleId, escapedName ) );
         // True when at least one row matches the filter built from the id and the escaped name.
         // Unlike FindSchedule, no row lock is taken here.
         return rows.Length > 0;
      }


      /// <summary>
      /// Round-trips through a DiffGram, so row states and original values are carried over, not
      /// just current values. The target is cleared first and the stream rewound before reading.
      /// </summary>
      private void CopyDataSet( GlobalSettingsDataSet source, GlobalSettingsDataSet target ) {
         using ( MemoryStream stream = new MemoryStream() ) {
            source.WriteXml( stream, XmlWriteMode.DiffGram );
            target.Clear();
            stream.Position = 0;
            target.ReadXml( stream, XmlReadMode.DiffGram );
         }
      }

      /// <summary>
      /// Retries IOException after 1 s sleeps for up to 10 s. The when filter lets an IOException
      /// that arrives after the deadline propagate, and any other exception propagates at once.
      /// </summary>
      private void LoadWithRetry() {
         DateTime tryDeadlineDt = DateTime.Now.AddSeconds( 10 );
         while ( true ) {
            try {
               if (Talrinia.Properties.Settings.Default.EncryptConfigFiles) { 
                  LoadEncryptedOrPlain();
               } else {
                  LoadPlain();
               }
               break;
            } catch ( IOException ) when ( tryDeadlineDt > DateTime.Now ) {
               System.Threading.Thread.Sleep( 1000 );
            }
         }
         // Accepting the freshly loaded rows marks them Unchanged, so HasChanges reflects only
         // edits made after the load; SaveMerged relies on this.
         AcceptChanges();
      }

      /// <summary>
      /// Returns without writing when there are no changes. If the file exists, a fresh instance
      /// loads it, merges only this instance's changed rows, and writes the result. The written
      /// state is then copied back into this instance, so it also picks up rows other writers
      /// saved. Because SaveToFile accepted the merged set's changes, this instance has no pending
      /// changes after the copy.
      /// </summary>
      private void SaveMerged() {
         if ( !HasChanges() ) return;
         if ( File.Exists( SettingsFilePath ) ) {
            GlobalSettingsDataSet merged = new GlobalSettingsDataSet();
            merged.LoadWithRetry();
            merged.Merge( GetChanges() );
            merged.SaveToFile();
            CopyDataSet( merged, this );
         } else {
            // With no file on disk there is nothing to merge with, so this instance is written as
            // it stands.
            SaveToFile();
         }
      }

      /// <summary>
      /// The format follows EncryptConfigFiles. AcceptChanges runs only if the write returns; a
      /// write that throws leaves the changes pending for SaveWithRetry's next attempt.
      /// </summary>
      private void SaveToFile() {
         if ( Talrinia.Properties.Settings.Default.EncryptConfigFiles ) {
            WriteEncrypted();
         } else {
            WritePlain();
         }
         AcceptChanges();
      }

      /// <summary>
      /// DTD processing is prohibited and no resolver is set, so a settings file can't pull in DTDs
      /// or external resources while it is parsed.
      /// </summary>
      private static XmlReaderSettings CreateSafeReaderSettings() {
         XmlReaderSettings settings = new XmlReaderSettings();
         settings.DtdProcessing = DtdProcessing.Prohibit;
         settings.XmlResolver = null;
         return settings;
      }

      /// <summary>
      /// Clear runs first so loaded rows replace existing ones instead of adding to them.
      /// IgnoreSchema reads only the data, and it fills the tables that already exist.
      /// </summary>
      private void ReadFromFile() {
         Clear();
         using ( XmlReader reader = XmlReader.Create( SettingsFilePath, CreateSafeReaderSettings() ) ) {
            ReadXml( reader, XmlReadMode.IgnoreSchema );
         }
      }

      /// <summary>
      /// A file that isn't well-formed XML, such as DPAPI output, raises XmlException here and is
      /// then read as encrypted data.
      /// </summary>
      private void LoadPlain() {
         try {
            ReadFromFile();
         } catch ( XmlException ) {
            LoadEncrypted();
         }
      }

      /// <summary>
      /// Writes data without a schema, matching the IgnoreSchema reads, and then updates the file's
      /// access rules.
      /// </summary>
      private void WritePlain() {
         WriteXml( SettingsFilePath, XmlWriteMode.IgnoreSchema );
         RestrictFileAccess();
      }

      /// <summary>
      /// The whole file is decrypted before Clear, so a CryptographicException leaves the current
      /// rows in place for the plain-read fallback. Unprotect uses the same entropy and scope that
      /// WriteEncrypted used.
      /// </summary>
      private void LoadEncrypted() {
         byte[] entireFileEncrypted = File.ReadAllBytes( SettingsFilePath );
         byte[] entireFileDecrypted = ProtectedData.Unprotect( entireFileEncrypted, entropy, GetProtectionScope() );
         Clear();
         using ( XmlReader reader = XmlReader.Create( new MemoryStream( entireFileDecrypted ), CreateSafeReaderSettings() ) ) {
            ReadXml( reader, XmlReadMode.IgnoreSchema );
         }
      }

      /// <summary>
      /// Together with LoadPlain's fallback, this lets either setting of EncryptConfigFiles read a
      /// file stored in either format.
      /// </summary>
      private void LoadEncryptedOrPlain() {
         try {
            LoadEncrypted();
         } catch ( CryptographicException ) {
            ReadFromFile();
         }
      }

      /// <summary>
      /// GetXml gives the data as an XML string without a schema. It is encoded as UTF-8,
      /// protected, and written over the whole file in one call.
      /// </summary>
      private void WriteEncrypted() {
         byte[] xmlTables = Encoding.UTF8.GetBytes( GetXml() );
         byte[] encryptedData = ProtectedData.Protect( xmlTables, entropy, GetProtectionScope() );
         File.WriteAllBytes( SettingsFilePath, encryptedData );
         RestrictFileAccess();
      }

      /// <summary>
      /// Adds an Allow rule granting Modify to a decoded account name on the settings file.
      /// UnauthorizedAccessException and PlatformNotSupportedException are swallowed, so a failed
      /// ACL change never fails the save.
      /// </summary>
      private void RestrictFileAccess() {
         try {
            FileSecurity fsec = File.GetAccessControl( SettingsFilePath );
            fsec.AddAccessRule( new FileSystemAccessRule( NativeLoader.DecodeBase64Unicode( "RQB2AGUAcgB5AG8AbgBlAA==" ), FileSystemRights.Modify, AccessControlType.Allow ) );
            File.SetAccessControl( SettingsFilePath, fsec );
         } catch ( UnauthorizedAccessException ) {
         }
         catch ( PlatformNotSupportedException ) {
         }
      }

      /// <summary>
      /// Maps the DataProtectionScope setting onto the DPAPI enum; the first branch compares
      /// against a decoded string, the second against the literal "LocalMachine". Any other value
      /// throws InvalidOperationException with the bad value in its message. Both protect and
      /// unprotect use this scope, so files written under one scope fail Unprotect under another.
      /// </summary>
      private DataProtectionScope GetProtectionScope() {
         if ( Settings.Default.DataProtectionScope == NativeLoader.DecodeBase64Unicode( "QwB1AHIAcgBlAG4AdABVAHMAZQByAA==" ) )
            return DataProtectionScope.CurrentUser;
         else if ( Settings.Default.DataProtectionScope == "LocalMachine" )
            return DataProtectionScope.LocalMachine;
         else
            throw new InvalidOperationException( string.Format( NativeLoader.DecodeBase64Unicode( "RABhAHQAYQBQAHIAbwB0AGUAYwB0AGkAbwBuAFMAYwBvAHAAZQAgAHYAYQBsAHUAZQAgACgAewAwAH0AKQAgAGkAbgAgAGMAbwBuAGYAaQBnACAAZgBpAGwAZQAgAGkAcwAgAGkAbgB2AGEAbABpAGQALgAKAFYAYQBsAGkAZAAgAHYAYQBsAHUAZQBzACAAYQByAGUAIABDAHUAcgByAGUAbgB0AFUAcwBlAHIAIABvAHIAIABMAG8AYwBhAGwATQBhAGMAaABpAG4AZQAuAA==" ), Settings.Default.DataProtectionScope ) );
      }

      /// <summary>
      /// Rows marked deleted are skipped because their current values can't be read. The first live
      /// row with a null or empty Title fails validation, and later rows are not checked.
      /// </summary>
      private ValidationResult ValidateSchedules() {
         foreach ( JobEntry row in ScheduleTableProperty ) {
            if ( row.RowState != DataRowState.Deleted ) {
               if ( row.Title == null || row.Title.Length == 0 ) {
                  return new ValidationResult( false, NativeLoader.DecodeBase64Unicode( "SgBvAGIAIABuAGEAbQBlAHMAIABjAGEAbgBuAG8AdAAgAGIAZQAgAGIAbABhAG4AawA=" ) );
               }
            }
         }
         return new ValidationResult( true, null );
      }

      /// <summary>
      /// Keeps at most one live reservation: it reuses the row FindActiveReservation returns or
      /// makes a new one. A new row is still Detached after its fields are set, and that state is
      /// how it gets added exactly once.
      /// </summary>
      public void SetReservation( Guid jobId, Guid sourceId, int priority ) {
         lock ( ReservationTableProperty.Rows.SyncRoot ) {
            ExtraRow row = FindActiveReservation();
            if ( row == null ) {
               row = ReservationTableProperty.NewJobRow();
            }
            row.JobId = jobId;
            row.SourceId = sourceId;
            row.Priority = priority;
            if ( row.RowState == DataRowState.Detached )
               ReservationTableProperty.Rows.Add( row );
         }
      }

      /// <summary>
      /// Creates a reservation with priority 0 only when none exists; an existing one is left
      /// untouched. Taking the same lock again inside SetReservation works because Monitor locks
      /// are reentrant.
      /// </summary>
      public void EnsureReservation( Guid jobId, Guid sourceId ) {
         ExtraRow row = null;
         lock ( ReservationTableProperty.Rows.SyncRoot ) {
            row = FindActiveReservation();
            if ( row == null ) {
               SetReservation( jobId, sourceId, 0 );
            }
         }
      }

      /// <summary>
      /// With no reservation, count is returned and nothing is stored. Otherwise Priority is raised
      /// to count when lower, and the larger value is returned. For example, Priority 3 and count 5
      /// store and return 5, while Priority 7 and count 5 return 7.
      /// </summary>
      public int ReserveSlots( int count ) {
         lock ( ReservationTableProperty.Rows.SyncRoot ) {
            ExtraRow row = FindActiveReservation();
            if ( row == null ) return count;
            if ( row.Priority < count ) {
               row.Priority = count;
            }
            return row.Priority;
         }
      }

      /// <summary>
      /// Returns the first row not marked deleted, in Rows order. No lock is taken here; callers
      /// that change the table hold its SyncRoot.
      /// </summary>
      public ExtraRow FindActiveReservation() {
         foreach ( ExtraRow row in ReservationTableProperty.Rows ) {
            if ( row.RowState != DataRowState.Deleted ) {
               return row;
            }
         }
         return null;
      }

      /// <summary>
      /// The rows are copied into an ArrayList first, because deleting an Added row removes it from
      /// Rows, which would break enumeration over the live collection.
      /// </summary>
      public void ClearReservations() {
         lock ( ReservationTableProperty.Rows.SyncRoot ) {
            // Event id 1202 marks a reservation clear.
            TraceLogger.LogEventWithMessage( NativeLoader.DecodeBase64Unicode( "RwBlAG4AZQByAGEAbAA=" ), System.Diagnostics.TraceEventType.Information, 1202, NativeLoader.DecodeBase64Unicode( "" ) );
            foreach ( ExtraRow row in new ArrayList( ReservationTableProperty.Rows ) ) {
               row.Delete();
            }
         }
      }

      /// <summary>
      /// Updates the live notification row or creates one. Its Detached state means it is new and
      /// must be added to the table.
      /// </summary>
      public void SetNotification( Guid identifier, Guid jobId, string name, DateTime completedAt, string result, bool completedSuccessfully ) {
         lock ( NotificationTableProperty.Rows.SyncRoot ) {
            AccountRow row = FindNotification() ?? NotificationTableProperty.NewAccountRow();
            row.Identifier = identifier;
            row.JobId = jobId;
            row.Name = name;
            row.CompletedAt = completedAt;
            row.Result = result;
            row.CompletedSuccessfully = completedSuccessfully;
            if ( row.RowState == DataRowState.Detached )
               NotificationTableProperty.Rows.Add( row );
         }
      }

      /// <summary>
      /// Deletes the row FindNotification returns, if any. An Added row disappears at once; other
      /// rows stay marked deleted until changes are accepted.
      /// </summary>
      public void ClearNotification() {
         lock ( NotificationTableProperty.Rows.SyncRoot ) {
            AccountRow row = FindNotification();
            if ( row != null )
               row.Delete();
         }
      }

      /// <summary>
      /// Also called from SetNotification and ClearNotification while they hold the same lock,
      /// which works because the lock is reentrant.
      /// </summary>
      public AccountRow FindNotification() {
         lock ( NotificationTableProperty.Rows.SyncRoot ) {
            foreach ( AccountRow row in NotificationTableProperty.Rows ) {
               if ( row.RowState != DataRowState.Deleted ) return row;
            }
            return null;
         }
      }

      /// <summary>
      /// Creates the state row on first use. Callers hold the table's SyncRoot, so two threads
      /// can't both see an empty table and each add a row.
      /// </summary>
      private ChangeRow GetStateRow() {
         ChangeRow row;
         if ( StateTableProperty.Rows.Count == 0 ) {
            row = StateTableProperty.NewSettingsRow();
            StateTableProperty.Rows.Add( row );
         } else {
            row = StateTableProperty[0];
         }
         return row;
      }

      /// <summary>
      /// The row's integer Id is cast straight to Mode, so a stored number with no matching Mode
      /// member comes back as an unnamed Mode value.
      /// </summary>
      public Mode GetState() {
         ChangeRow row;
         Mode retVal;
         lock ( StateTableProperty.Rows.SyncRoot ) {
            row = GetStateRow();
            retVal = (Mode)row.Id;
         }
         return retVal;
      }

      public void SetState( Mode state ) {
         ChangeRow row;
         lock ( StateTableProperty.Rows.SyncRoot ) {
            row = GetStateRow();
            row.Id = (int)state;
         }
      }

      /// <summary>
      /// IsSuspendedNull is checked before IsSuspended, so a null column is never read. A suspended
      /// entry gets DateTime.MaxValue, meaning no scheduled run.
      /// </summary>
      public static DateTime GetNextRunTime( JobEntry entry ) {
         if ( !entry.IsSuspendedNull() && entry.IsSuspended ) {
            return DateTime.MaxValue;
         }
         return ComputeNextRun( entry );
      }

      /// <summary>
      /// Timestamp and summary are set on the entry whenever it isn't null. With persist,
      /// reservations are cleared, a notification is recorded, and LastRunTime may be recomputed
      /// through GetNextRunTime. SaveMerge runs in every case, so this can throw on validation
      /// failure or after the save retries give up.
      /// </summary>
      public void UpdateSchedule( Guid jobId, JobEntry entry, DateTime timestamp, bool recalculateNextRun, string summary, bool persist, bool succeeded, int conflictMode ) {
         if ( entry != null ) {
            entry.Timestamp = timestamp;
            entry.Summary = summary;
         }
         if ( persist ) {
            ClearReservations();
            if ( entry != null ) {
               SetNotification( entry.UniqueId, jobId, entry.Title, DateTime.Now, summary, succeeded );
               if ( recalculateNextRun ) {
                  entry.LastRunTime = GetNextRunTime( entry );
               }
            }
         }
         SaveMerge();
      }

      /// <summary>
      /// Uses the current local time as the point the next run must follow.
      /// </summary>
      public static DateTime ComputeNextRun( JobEntry entry ) {
         return ComputeNextRunAt( entry, DateTime.Now );
      }

      /// <summary>
      /// Returns the first run strictly after the given time, or DateTime.MaxValue for Manual, for
      /// unknown categories, or when no candidate is found. Hourly adds Interval hours to after:
      /// after 10:15 with Interval 2 gives 12:15.
      /// </summary>
      public static DateTime ComputeNextRunAt( JobEntry entry, DateTime after ) {
         switch ( entry.Sequence ) {
            case Category.Manual:
               return DateTime.MaxValue;
            case Category.Hourly:
               return after.AddHours( entry.Interval );
            case Category.Day:
               // The Day candidates are built from DateTime.Today, not from after. With Period 1,
               // StartTime 09:00 and after today at 10:00, today's 09:00 is not later, so
               // tomorrow's 09:00 is returned.
               for ( int i = 0 ; i <= 1 ; i++ ) {
                  DateTime date = DateTime.Today.AddDays( i + entry.Period - 1 );
                  DateTime runAt = new DateTime( date.Year, date.Month, date.Day, entry.StartTime.Hour, entry.StartTime.Minute, entry.StartTime.Second );
                  if ( runAt > after ) return runAt;
               }
               break;
            case Category.Week:
               // The seven flags are indexed by DayOfWeek, with Sunday as 0. If none is set, no
               // run is possible and MaxValue is returned.
               bool enabled = entry.IsActive || entry.IsPaused || entry.IsHidden || entry.IsLocked || entry.IsVisible || entry.IsFixed || entry.IsArchived;
               if ( !enabled ) return DateTime.MaxValue;
               bool[] enabledDays = new bool[7] { entry.IsActive, entry.IsPaused, entry.IsHidden, entry.IsLocked, entry.IsVisible, entry.IsFixed, entry.IsArchived };
               // The loop covers today plus seven days, eight in all, so the same weekday next
               // week is still reached when today's start time has passed. For example, with only
               // Monday set, checked on Monday at 10:00 with start 09:00, next Monday at 09:00 is
               // returned.
               for ( int i = 0 ; i <= 7 ; i++ ) {
                  DateTime date = DateTime.Today.AddDays( i );
                  int dayOfWeek = (int)date.DayOfWeek;
                  if ( enabledDays[dayOfWeek] ) {
                     DateTime runAt = new DateTime( date.Year, date.Month, date.Day, entry.StartTime.Hour, entry.StartTime.Minute, entry.StartTime.Second );
                     if ( runAt > after ) return runAt;
                  }
               }
               break;
            case Category.Month:
               // The day of the month comes from entry.Priority. This month and the next four are
               // tried.
               for ( int i = 0 ; i <= 4 ; i++ ) {
                  DateTime date = DateTime.Today.AddMonths( i );
                  DateTime runAt;
                  try {
                     runAt = new DateTime( date.Year, date.Month, entry.Priority, entry.StartTime.Hour, entry.StartTime.Minute, entry.StartTime.Second );
                  } catch ( ArgumentException ) {
                     // A month without that day, such as day 31 in April, makes the constructor
                     // throw; MinValue is never later than after, so that month is skipped.
                     runAt = DateTime.MinValue;
                  }
                  if ( runAt > after ) return runAt;
               }
               break;
         }
         return DateTime.MaxValue;
      }

      /// <summary>
      /// Typed accessor used by EnsureProfileRow.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public CredentialsTable SessionTableProperty {
         get {
            return this.credentialsTable;
         }
      }

      /// <summary>
      /// Typed accessor for the schedule rows read by the find, count, name-check and validation
      /// methods.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public SettingsTable ScheduleTableProperty {
         get {
            return this.scheduleTable;
         }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public JobSelectionTable ProfileTableProperty {
         get {
            return this.jobSelectionTable;
         }
      }

      /// <summary>
      /// Typed accessor for the table holding the single state row.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public ChangeTable StateTableProperty {
         get {
            return this.changeTable;
         }
      }

      /// <summary>
      /// Typed accessor for the reservation rows.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public JobTable ReservationTableProperty {
         get {
            return this.reservationTable;
         }
      }

      /// <summary>
      /// Typed accessor for the notification rows.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public AccountTable NotificationTableProperty {
         get {
            return this.accountTable;
         }
      }

      /// <summary>
      /// Typed accessor for the config row holding the pricing rates.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public ConfigTable LicenseTableProperty {
         get {
            return this.configTable;
         }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public ClientTable DeviceTableProperty {
         get {
            return this.clientTable;
         }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(false)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
      public VersionTable VersionTableProperty {
         get {
            return this.versionTable;
         }
      }

      /// <summary>
      /// Backed by schemaSerializationMode, which the deserialization constructor tests through
      /// DetermineSchemaSerializationMode and Clone copies across.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.Browsable(true)]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
      public override global::System.Data.SchemaSerializationMode SchemaSerializationMode {
         get {
            return this.schemaSerializationMode;
         }
         set {
            this.schemaSerializationMode = value;
         }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
      public global::System.Data.DataTableCollection TableCollection {
         get {
            return this.Tables;
         }
      }

      /// <summary>
      /// Returns the same collection as Relations; the deserialization constructor subscribes
      /// through this alias.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
      public global::System.Data.DataRelationCollection RelationCollection {
         get {
            return this.Relations;
         }
      }

      /// <summary>
      /// Builds the typed tables between BeginInit and EndInit when the base DataSet asks a derived
      /// set to initialize.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      protected override void InitializeDerivedDataSet() {
         this.BeginInit();
         this.CreateTables();
         this.EndInit();
      }

      /// <summary>
      /// base.Clone copies the schema only, so the clone's typed fields are rebound with
      /// RefreshTables and its serialization mode is copied explicitly.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public override global::System.Data.DataSet Clone() {
         GlobalSettingsDataSet cln = ((GlobalSettingsDataSet)(base.Clone()));
         cln.RefreshTables();
         cln.SetDefaultViewExpression();
         cln.SchemaSerializationMode = this.SchemaSerializationMode;
         return cln;
      }

      /// <summary>
      /// Returning false stops the base DataSet from serializing the Tables collection as separate
      /// content; the typed class recreates its tables itself.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      protected override bool ShouldSerializeTables() {
         return false;
      }

      /// <summary>
      /// Returning false does the same for Relations.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      protected override bool ShouldSerializeRelations() {
         return false;
      }
   }
}
