// Stand-in for the records system's .NET SDK: application, databases, records, record types,
// locations and offline records, with the members that 006's LorreLor_net calls, working over the
// local store (Store.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HP.HPTRIM.SDK.Store;

namespace HP.HPTRIM.SDK
{
    public class TrimException : Exception
    {
        public TrimException(string message) : base(message) { }
    }

    public enum BaseObjectTypes { Record = 6, RecordType = 10, OfflineRecord = 75 }

    public enum SearchClauseIds { RecTypeRequestedObject, IsCheckedOutTo }

    public enum TrimPathType { UserDocuments = 17 }

    /// <summary>A window handle that the SDK's dialogs are owned by.</summary>
    public class Hwnd
    {
        public Hwnd(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; private set; }
    }

    public static class TrimApplicationBase
    {
        /// <summary>Fails when no store is configured, as the SDK does when the client is not installed.</summary>
        public static void Initialize()
        {
            string root = StoreFolder.Root;
        }
    }

    /// <summary>Unique id of an object in its database; ids compare by value.</summary>
    public class TrimURI
    {
        public TrimURI(long value) { Value = value; }
        public long Value { get; private set; }

        public static bool operator ==(TrimURI a, TrimURI b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : !ReferenceEquals(b, null) && a.Value == b.Value;
        }
        public static bool operator !=(TrimURI a, TrimURI b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj as TrimURI; }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    public abstract class TrimObject
    {
        public Database Database { get; protected set; }
    }

    public abstract class TrimMainObject : TrimObject
    {
        protected TrimMainObject(Database database) { Database = database; }
        internal abstract string Line { get; }
    }

    public class Database : TrimObject, IDisposable
    {
        string id;
        bool connected;

        /// <summary>
        /// Setting this has no effect in this stub; in the SDK it lets one Database be used from
        /// several threads.
        /// </summary>
        public static bool AllowAccessFromMultipleThreads { get; set; }

        /// <summary>The default dataset, as the client is configured.</summary>
        public Database() : this(StoreFolder.DefaultId()) { }

        internal Database(string id)
        {
            this.id = id;
            Database = this;
        }

        public string Id
        {
            get { return id; }
            set { Disconnect(); id = value; }
        }

        public bool IsValid { get { return StoreFolder.Exists(id); } }
        public bool IsDefault { get { return id != null && id == StoreFolder.DefaultId(); } }
        public bool IsConnected { get { return connected; } }
        public string ErrorMessage { get; private set; } = "";
        public string Name { get { return IsValid ? StoreFolder.Load(id).Name ?? id : id; } }

        public void Connect()
        {
            if (!IsValid)
            {
                ErrorMessage = "Dataset " + id + " is not configured";
                throw new TrimException(ErrorMessage);
            }
            connected = true;
        }

        public void Disconnect() { connected = false; }
        public void Dispose() { Disconnect(); }

        /// <summary>Every read goes to the store, so there is nothing cached to drop.</summary>
        public void RefreshCache() { }

        public Location CurrentUser { get { return new Location(this, Data.CurrentUser); } }

        public string GetTRIMFolder(TrimPathType pathType, bool asIfInsideAService)
        {
            return Path.Combine(StoreFolder.Folder(id), pathType.ToString());
        }

        internal DatasetData Data
        {
            get
            {
                if (!connected)
                    throw new TrimException("Not connected to dataset " + id);
                return StoreFolder.Load(id);
            }
        }

        internal void Update(Action<DatasetData> change)
        {
            DatasetData data = Data;
            change(data);
            StoreFolder.Save(id, data);
        }
    }

    public class DatabaseList
    {
        readonly List<Database> list;
        internal DatabaseList(IEnumerable<Database> databases) { list = databases.ToList(); }
        public int Count { get { return list.Count; } }
        public Database this[int index] { get { return list[index]; } }
    }

    public class DatasetConfiguration
    {
        public DatabaseList GetDatabases()
        {
            return new DatabaseList(StoreFolder.Ids().Select(i => new Database(i)));
        }
    }

    public class Location : TrimMainObject
    {
        internal Location(Database database, long uri) : base(database)
        {
            Uri = new TrimURI(uri);
            var data = database.Data.Locations.FirstOrDefault(l => l.Uri == uri);
            FormattedName = data != null ? data.Name : uri.ToString();
        }
        public TrimURI Uri { get; private set; }
        public string FormattedName { get; private set; }
        internal override string Line { get { return FormattedName; } }
    }

    public class RecordType : TrimMainObject
    {
        internal RecordType(Database database, string name) : base(database) { Name = name; }
        public string Name { get; private set; }
        internal override string Line { get { return Name; } }
    }

    public class TrimAccessControlList
    {
        readonly int[] denied;
        internal TrimAccessControlList(string denied)
        {
            this.denied = denied.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }
        public bool GetAccessAllowed(int access) { return !denied.Contains(access); }
    }

    public class InputDocument
    {
        internal string FileName { get; private set; }
        public void SetAsFile(string fileName) { FileName = fileName; }
    }

    public class Record : TrimMainObject
    {
        RecordData data;
        InputDocument pending;
        bool pendingNewRevision, pendingKeepCheckedOut;

        /// <summary>Looks the record up by its number; throws when there is none.</summary>
        public Record(Database database, string number) : base(database)
        {
            data = database.Data.Records.FirstOrDefault(r => r.Number == number);
            if (data == null)
                throw new TrimException("No record with number " + number);
            data = data.Copy();
        }

        /// <summary>A new record of the type; it gets its number when saved.</summary>
        public Record(Database database, RecordType recordType) : base(database)
        {
            data = new RecordData { RecordType = recordType.Name, Title = "" };
        }

        internal Record(Database database, RecordData data) : base(database) { this.data = data.Copy(); }

        public string Number { get { return data.Number; } }
        public string Title { get { return data.Title; } set { data.Title = value; } }
        public string Extension { get { return data.Extension; } }
        public bool IsElectronic { get { return data.Revisions > 0 || pending != null; } }
        public bool IsContainer { get { return data.Uri != 0 && Database.Data.Records.Any(r => r.Container == data.Uri); } }
        public bool IsCheckedOut { get { return data.CheckedOutTo != 0; } }
        public string CheckedOutPath { get { return data.CheckedOutPath; } }
        public Location CheckedOutTo { get { return data.CheckedOutTo == 0 ? null : new Location(Database, data.CheckedOutTo); } }
        public DateTime DateClosed { get { return data.DateClosed; } }
        public string ErrorMessage { get; private set; } = "";
        public TrimAccessControlList AccessControlList { get { return new TrimAccessControlList(data.Denied); } }
        internal string RecordTypeName { get { return data.RecordType; } }

        public Record Container
        {
            get
            {
                var c = data.Container == 0 ? null : Database.Data.Records.FirstOrDefault(r => r.Uri == data.Container);
                return c == null ? null : new Record(Database, c);
            }
        }

        /// <summary>The title, with the document's extension where the title lacks it.</summary>
        public string SuggestedFileName
        {
            get
            {
                string ext = data.Extension.Length > 0 ? "." + data.Extension : "";
                return data.Title.EndsWith(ext, StringComparison.OrdinalIgnoreCase) ? data.Title : data.Title + ext;
            }
        }

        internal override string Line { get { return data.Number + "  " + data.Title; } }

        /// <summary>
        /// Copies the latest revision to outputDocumentName (the user's documents folder when empty)
        /// and returns that path; checkOut reserves the record for the current user at that path.
        /// </summary>
        public string GetDocument(string outputDocumentName, bool checkOut, string comments, string saveCheckoutPathAs)
        {
            // The comments argument is dropped here, as it is in SetDocument and UndoCheckout,
            // whereas the SDK keeps checkout and revision comments with the record.
            if (data.Revisions == 0)
                throw new TrimException("Record " + Number + " has no electronic document");
            if (checkOut && data.CheckedOutTo != 0)
                throw new TrimException("Record " + Number + " is already checked out to " + CheckedOutTo.FormattedName);
            string path = string.IsNullOrEmpty(outputDocumentName)
                ? Path.Combine(Database.GetTRIMFolder(TrimPathType.UserDocuments, false), SuggestedFileName)
                : outputDocumentName;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            if (File.Exists(path))
                File.SetAttributes(path, FileAttributes.Normal);
            File.Copy(StoreFolder.DocumentFile(Database.Id, data, data.Revisions), path, true);
            if (checkOut)
            {
                data.CheckedOutTo = Database.CurrentUser.Uri.Value;
                data.CheckedOutPath = path;
                Commit();
            }
            return path;
        }

        /// <summary>Sets the document that Save stores, as a new revision or over the last one.</summary>
        public void SetDocument(InputDocument document, bool makeNewRevision, bool keepCheckedOut, string comments)
        {
            if (data.CheckedOutTo != 0 && data.CheckedOutTo != Database.CurrentUser.Uri.Value)
                throw new TrimException("Record " + Number + " is checked out to " + CheckedOutTo.FormattedName);
            if (document.FileName == null || !File.Exists(document.FileName))
                throw new TrimException("Document not found: " + document.FileName);
            pending = document;
            pendingNewRevision = makeNewRevision;
            pendingKeepCheckedOut = keepCheckedOut;
        }

        public void UndoCheckout(string comments)
        {
            data.CheckedOutTo = 0;
            data.CheckedOutPath = "";
            Commit();
        }

        public bool Verify(bool failOnWarning)
        {
            // Only the title and record type are checked here, and failOnWarning is ignored; the
            // SDK's Verify also checks the record's other required fields.
            ErrorMessage = string.IsNullOrWhiteSpace(data.Title) ? "The record has no title"
                : !Database.Data.RecordTypes.Any(t => t.Name == data.RecordType) ? "Unknown record type " + data.RecordType : "";
            return ErrorMessage.Length == 0;
        }

        public void Save()
        {
            if (!Verify(false))
                throw new TrimException(ErrorMessage);
            if (data.Uri == 0)
            {
                var all = Database.Data.Records;
                // The number is the year's last two digits, a slash and the new URI, whatever the
                // record type, whereas in the SDK a new record's number follows its record type's
                // numbering pattern.
                data.Uri = all.Count == 0 ? 1 : all.Max(r => r.Uri) + 1;
                data.Number = DateTime.Today.ToString("yy") + "/" + data.Uri;
            }
            if (pending != null)
            {
                if (pendingNewRevision || data.Revisions == 0)
                    data.Revisions++;
                data.Extension = Path.GetExtension(pending.FileName).TrimStart('.');
                string file = StoreFolder.DocumentFile(Database.Id, data, data.Revisions);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.Copy(pending.FileName, file, true);
                File.SetAttributes(file, FileAttributes.Normal);
                if (!pendingKeepCheckedOut)
                {
                    data.CheckedOutTo = 0;
                    data.CheckedOutPath = "";
                }
                pending = null;
            }
            Commit();
        }

        void Commit()
        {
            var saved = data.Copy();
            Database.Update(d =>
            {
                d.Records.RemoveAll(r => r.Uri == saved.Uri);
                d.Records.Add(saved);
            });
        }
    }

    public class OfflineRecord : TrimMainObject
    {
        readonly OfflineRecordData data;
        internal OfflineRecord(Database database, OfflineRecordData data) : base(database) { this.data = data; }
        public string FullFileName { get { return data.FullFileName; } }
        public bool IsADocument { get { return File.Exists(data.FullFileName); } }
        public Record Record { get { return new Record(Database, data.Record); } }
        internal override string Line { get { return data.FullFileName; } }
    }
}
