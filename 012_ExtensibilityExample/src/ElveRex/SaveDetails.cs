/*
 * Plain property holders with no logic: SaveDetails pairs a SaveConfirm choice with an official
 * flag and description, HostInfo is filled through its constructor, and NdSaveInformation names a
 * target document, file and version.
 */
using NetDocuments.Interfaces;

namespace ElveRex
{
    public class SaveDetails
    {
        public SaveConfirm Choice { get; set; }
        public bool IsOfficial { get; set; }
        public string Description { get; set; }
    }

    public class HostInfo
    {
        public string Name { get; set; }
        public string ClientID { get; set; }
        public string ClientSecret { get; set; }
        /// <summary>
        /// Arguments are stored as given, with no null or empty checks.
        /// </summary>
        public HostInfo(string name, string id, string secret)
        {
            this.Name = name;
            this.ClientID = id;
            this.ClientSecret = secret;
        }
    }

    public class NdSaveInformation
    {
        public bool IsNewVersion { get; set; }
        public string DocumentId { get; set; }
        public string FileName { get; set; }
        public int TargetDocVersion { get; set; }
    }
}
