// Stand-in for the records system's .NET SDK: the local store it works over. The folder named by
// HPTRIM_STORE holds one folder a dataset (database); the text file "default" at its top names the
// default dataset. A dataset folder holds dataset.xml (name, current user, locations, record types,
// records, offline records), documents/<record uri>/<revision>.<ext> and the user's folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace HP.HPTRIM.SDK.Store
{
    [XmlRoot("Dataset")]
    public class DatasetData
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public long CurrentUser;
        public List<LocationData> Locations = new List<LocationData>();
        public List<RecordTypeData> RecordTypes = new List<RecordTypeData>();
        public List<RecordData> Records = new List<RecordData>();
        public List<OfflineRecordData> OfflineRecords = new List<OfflineRecordData>();
    }

    public class LocationData
    {
        [XmlAttribute] public long Uri;
        [XmlAttribute] public string Name;
    }

    public class RecordTypeData
    {
        [XmlAttribute] public string Name;
    }

    public class RecordData
    {
        [XmlAttribute] public long Uri;
        [XmlAttribute] public string Number;
        [XmlAttribute] public string Title;
        [XmlAttribute] public string RecordType;
        /// <summary>Uri of the containing record, 0 for none.</summary>
        [XmlAttribute] public long Container;
        /// <summary>Extension of the document, without the dot; empty when there is none.</summary>
        [XmlAttribute] public string Extension = "";
        /// <summary>Number of document revisions; 0 means the record has no electronic document.</summary>
        [XmlAttribute] public int Revisions;
        [XmlAttribute] public long CheckedOutTo;
        [XmlAttribute] public string CheckedOutPath = "";
        [XmlAttribute] public DateTime DateClosed;
        /// <summary>Access rights (numbers as GetAccessAllowed takes them) denied to the current user, space separated.</summary>
        [XmlAttribute] public string Denied = "";

        public RecordData Copy() { return (RecordData)MemberwiseClone(); }
    }

    public class OfflineRecordData
    {
        [XmlAttribute] public string FullFileName;
        /// <summary>Number of the record the offline file belongs to.</summary>
        [XmlAttribute] public string Record;
    }

    public static class StoreFolder
    {
        static readonly XmlSerializer serializer = new XmlSerializer(typeof(DatasetData));

        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("HPTRIM_STORE");
                if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                    throw new TrimException("No records store: set HPTRIM_STORE to the store folder");
                return root;
            }
        }

        public static string DefaultId()
        {
            string file = Path.Combine(Root, "default");
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }

        public static IEnumerable<string> Ids()
        {
            return Directory.GetDirectories(Root).Where(d => File.Exists(Path.Combine(d, "dataset.xml")))
                .Select(Path.GetFileName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase);
        }

        public static string Folder(string id)
        {
            return Path.Combine(Root, id);
        }

        public static bool Exists(string id)
        {
            return !string.IsNullOrEmpty(id) && File.Exists(Path.Combine(Folder(id), "dataset.xml"));
        }

        public static DatasetData Load(string id)
        {
            using (var stream = File.OpenRead(Path.Combine(Folder(id), "dataset.xml")))
                return (DatasetData)serializer.Deserialize(stream);
        }

        public static void Save(string id, DatasetData data)
        {
            string file = Path.Combine(Folder(id), "dataset.xml");
            using (var stream = File.Create(file + ".new"))
                serializer.Serialize(stream, data);
            File.Copy(file + ".new", file, true);
            File.Delete(file + ".new");
        }

        public static string DocumentFile(string id, RecordData rec, int revision)
        {
            return Path.Combine(Folder(id), "documents", rec.Uri.ToString(), revision + (rec.Extension.Length > 0 ? "." + rec.Extension : ""));
        }
    }
}
