// A backup job's specs, read from AppPaths2.GetFolderForId(jobSpecId):
// <BackupJobSpecs><Crate>bucket</Crate><StorageFolder>optional local store</StorageFolder>
//   <Selection Source="/" Path="/some/folder" Included="true" /> ...</BackupJobSpecs>
namespace Talrinia.Shared
{
    using System;
    using System.Xml;
    using AppPaths;
    using JobSelections;

    /// <summary>
    /// A backup job's target crate, optional local store folder and file selections.
    /// </summary>
    public class BackupJobSpecs : IJobSpecs
    {
        private Guid jobSpecId;
        private string crateName;
        private string storageFolder;
        private SelectionDataSet selections = new SelectionDataSet();

        public BackupJobSpecs(Guid jobSpecId, string crateName, string storageFolder)
        {
            this.jobSpecId = jobSpecId;
            this.crateName = crateName;
            this.storageFolder = storageFolder;
        }

        public Guid JobSpecId
        {
            get { return this.jobSpecId; }
        }

        public string CrateName
        {
            get { return this.crateName; }
        }

        public string StorageFolder
        {
            get { return this.storageFolder; }
        }

        public SelectionDataSet Selections
        {
            get { return this.selections; }
        }

        /// <summary>
        /// A missing Crate element throws NullReferenceException. A missing StorageFolder gives
        /// null.
        /// </summary>
        public static BackupJobSpecs Load(Guid jobSpecId)
        {
            XmlDocument document = new XmlDocument();
            document.Load(AppPaths2.GetFolderForId(jobSpecId));
            XmlElement root = document.DocumentElement;
            XmlElement folder = root["StorageFolder"];
            BackupJobSpecs specs = new BackupJobSpecs(jobSpecId, root["Crate"].InnerText, folder == null ? null : folder.InnerText);
            // GetElementsByTagName finds Selection elements at any depth, in document order.
            foreach (XmlElement selection in root.GetElementsByTagName("Selection"))
            {
                // Included goes through XmlConvert.ToBoolean, which takes "true", "false", "1" or
                // "0". A missing attribute reads as empty and throws FormatException.
                specs.selections.UpdateSelection(selection.GetAttribute("Source"), selection.GetAttribute("Path"), false, XmlConvert.ToBoolean(selection.GetAttribute("Included")));
            }
            return specs;
        }
    }
}
