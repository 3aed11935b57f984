namespace FileSystem3
{
    using System.Data;

    public class FileSystemDataSet : DataSet
    {
        public class EntryRow : DataRow
        {
            /// <summary>
            /// Rows are created by the table through DataRowBuilder, not constructed directly.
            /// </summary>
            internal EntryRow(DataRowBuilder rb)
                : base(rb)
            {
            }
        }
    }
}
