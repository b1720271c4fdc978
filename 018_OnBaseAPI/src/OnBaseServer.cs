/*
 * Wraps one connection to the OnBase store and turns its records into the library's document,
 * keyword and file type objects. Connect signs in and builds the file type, group, keyword type
 * and document type catalogues. Query, conversion and storing all look up IDs in these catalogues.
 * Every method that calls app directly needs a Connect that returned true. QueryDocuments, GetFile
 * and Store report failures through ShowError and give null or false. CheckOut, CheckIn, GetPages
 * and GetKeywordValues let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hyland.Types;
using Hyland.Unity;
using Hyland.Unity.WebIntegration;

namespace OnBaseAPI
{
    /// <summary>
    /// Reaches the OnBase server: sign-in, the document type, file type and keyword catalogues,
    /// queries, a revision's file, check-out and storing. Failures go to ErrorHandler.
    /// </summary>
    public class OnBaseApi
    {
        private Application app;

        public IPersistManager Persistor { get; set; }
        public IPreviewGenerator PreviewGenerator { get; set; }
        public IErrorHandler ErrorHandler { get; set; }

        public DocumentTypeGroupList DocumentTypeGroups { get; private set; }
        public DocumentTypeList DocumentTypes { get; private set; }
        public FileTypeList FileTypes { get; private set; }

        public bool IsConnected { get { return app != null && app.IsConnected; } }

        private void ShowError(string message, object error)
        {
            if (ErrorHandler != null)
                ErrorHandler.ShowError(message, error);
        }

        /// <summary>
        /// Signs in and loads the catalogues; a refused sign-in shows ErrLoginFailed and gives false.
        /// </summary>
        public bool Connect(string serverUrl, string dataSource, string userName, string password, bool ntAuthentication)
        {
            try
            {
                // LoadCatalogues is inside the try, so a catalogue that fails to load also fails
                // Connect.
                app = Application.Connect(new ConnectionInfo { ServerUrl = serverUrl, DataSource = dataSource, UserName = userName, Password = password, NTAuthentication = ntAuthentication });
                LoadCatalogues(app.Data);
                return true;
            }
            catch (Exception ex)
            {
                // Clearing app makes IsConnected false even when the sign-in worked but loading
                // the catalogues threw.
                app = null;
                ShowError(Properties.Resources.ErrLoginFailed, ex);
                return false;
            }
        }

        public void Disconnect()
        {
            if (app != null)
                app.Disconnect();
            app = null;
        }

        private void LoadCatalogues(StoreData data)
        {
            // The build order matters: document types look up groups, keyword types and default
            // file types by ID, so those lists are filled first. A null mime becomes an empty
            // string.
            FileTypes = new FileTypeList();
            foreach (StoreFileType ft in data.FileTypes)
                FileTypes.TryAddItem(new FileType(ft.ID, ft.Name, ft.DisplayType, ft.Extension, ft.Mime ?? ""));
            DocumentTypeGroups = new DocumentTypeGroupList();
            foreach (StoreGroup g in data.Groups)
                DocumentTypeGroups.TryAddItem(new DocumentTypeGroup(g.ID, g.Name));
            KeywordTypeList keywordTypes = new KeywordTypeList();
            foreach (StoreKeywordType kt in data.KeywordTypes)
            {
                // The store's data type string is parsed by enum name; a name with no matching
                // member throws, and Connect returns false.
                KeywordDataType dt = (KeywordDataType)Enum.Parse(typeof(KeywordDataType), kt.DataType);
                keywordTypes.TryAddItem(new KeywordType(kt.ID, kt.Name, dt, kt.Length, kt.CaseSensitive, "", false, kt.Mask, kt.Values != null));
            }
            DocumentTypes = new DocumentTypeList();
            foreach (StoreDocumentType t in data.DocumentTypes)
            {
                KeywordRecordTypeList records = new KeywordRecordTypeList();
                // Each document type gets only the record types whose IDs it lists. Their keyword
                // types are resolved from the shared keywordTypes list, so a document type's
                // keyword types are the same objects across document types.
                foreach (StoreRecordType rt in data.RecordTypes.Where(r => t.RecordTypeIDs.Contains(r.ID)))
                {
                    KeywordTypeList ktl = new KeywordTypeList();
                    foreach (long id in rt.KeywordTypeIDs)
                        ktl.TryAddItem(keywordTypes.Find(id));
                    records.TryAddItem(new KeywordRecordType(rt.ID, rt.Name, (RecordStorageType)Enum.Parse(typeof(RecordStorageType), rt.Storage), ktl));
                }
                UserPermissions up = new UserPermissions(t.CanCreateRevision, true, t.Versioning, true, t.CanCreateDocument, t.CanReindex);
                DocumentTypes.TryAddItem(new DocumentType(t.ID, t.Name, DocumentTypeGroups.Find(t.GroupID), t.DefaultFileTypeID, t.Revisable, t.Renditionable,
                    records, t.Versioning, t.ReadOnly, up, t.PersistentCheckout, t.ForceComments, t.NoFirstRevisionComment, t.DisableComments));
            }
        }

        public FileType FileTypeByExtension(string extension)
        {
            // Leading dots are removed and case is ignored, so ".PDF", "pdf" and "..Pdf" all match
            // a file type with extension "pdf"; a null extension becomes empty.
            string ext = (extension ?? "").TrimStart('.');
            return FileTypes.FirstOrDefault(ft => string.Equals(ft.Extension, ext, StringComparison.OrdinalIgnoreCase));
        }

        private Document ToDocument(StoreDocument sd)
        {
            DocumentType dt = DocumentTypes.Find(sd.DocumentTypeID);
            RevisionList revisions = new RevisionList();
            foreach (StoreRevision rev in sd.Revisions)
            {
                FileTypeList ftl = new FileTypeList();
                foreach (StoreRendition ren in rev.Renditions)
                    ftl.TryAddItem(FileTypes.Find(ren.FileTypeID));
                revisions.Add(new Revision(rev.ID, ftl));
            }
            // The latest revision is the one with the highest ID, not the last listed: for
            // revision IDs 3, 7, 5 it is 7, and its file types become the document's. With no
            // revisions the ID is 0 and the file type list is null.
            Revision latest = revisions.OrderByDescending(r => r.rvID).FirstOrDefault();
            long latestID = latest == null ? 0 : latest.rvID;
            Document doc = new Document(dt, sd.ID, sd.Name, sd.DocumentDate, sd.DateStored, latestID, new VersionList(), revisions,
                latestID, latest == null ? null : latest.ftList);
            // Keywords that share a record type and instance number form one KeywordRecord. A
            // record type that the document type does not list falls back to the stand-alone
            // record type.
            foreach (var rec in sd.Keywords.GroupBy(k => new { k.RecordTypeID, k.Instance }))
            {
                KeywordRecordType krt = dt.KeywordRecordTypes.Find(rec.Key.RecordTypeID) ?? KeywordRecordType.StandAloneKeywordRecordType;
                KeywordRecord kr = new KeywordRecord(krt);
                foreach (StoreKeyword k in rec)
                    kr.AddKeyword(new Keyword(dt.keywordTypes.Find(k.KeywordTypeID), k.Value));
                // The document's own rules take multi- and single-instance records; stand-alone
                // keywords are kept as they are.
                if (krt.Type == RecordStorageType.StandAlone || !doc.AddKeywordRecord(kr))
                    doc.KeywordRecords.Add(kr);
            }
            return doc;
        }

        private static List<StoreKeyword> ToStore(KeywordRecordList records)
        {
            List<StoreKeyword> list = new List<StoreKeyword>();
            if (records == null)
                return list;
            Dictionary<long, int> instances = new Dictionary<long, int>();
            foreach (KeywordRecord kr in records)
            {
                int n;
                instances.TryGetValue(kr.Type.ID, out n);
                instances[kr.Type.ID] = n + 1;
                foreach (Keyword k in kr.Keywords.Where(k => !string.IsNullOrWhiteSpace(k.Value)))
                    list.Add(new StoreKeyword { RecordTypeID = kr.Type.ID, Instance = n, KeywordTypeID = k.Type.ID, Value = k.Value });
            }
            return list;
        }

        /// <summary>
        /// Runs the query the constraints build. Null on failure or when progress cancels.
        /// </summary>
        public DocumentList QueryDocuments(DocumentQueryConstraints constraints, ProgressCallback progress)
        {
            try
            {
                DocumentQuery query = constraints.CreateDocumentQuery();
                StoreQuery sq = new StoreQuery { DocumentID = query.DocID };
                // An explicit document type list takes precedence. Without one, a group ID above 0
                // expands to every document type of that group. With neither, the list stays
                // empty.
                if (query.DocTypeList != null && query.DocTypeList.Count > 0)
                    sq.DocumentTypeIDs.AddRange(query.DocTypeList.Select(dt => dt.ID));
                else if (query.DocumentTypeGroup > 0)
                    sq.DocumentTypeIDs.AddRange(DocumentTypes.Where(dt => dt.DocumentTypeGroup.ID == query.DocumentTypeGroup).Select(dt => dt.ID));
                // A missing bound becomes the widest possible date, so the store always gets both
                // From and To.
                sq.From = query.FromDate ?? DateTime.MinValue;
                sq.To = query.ToDate ?? DateTime.MaxValue;
                if (query.KeywordRecordList != null)
                {
                    // Only keywords with a non-blank value become conditions. The operator is sent
                    // as its enum name, and Or is set only for the Or relation.
                    foreach (Keyword k in query.KeywordRecordList.SelectMany(kr => kr.Keywords).Where(k => !string.IsNullOrWhiteSpace(k.Value)))
                        sq.Conditions.Add(new StoreCondition { KeywordTypeID = k.Type.ID, Value = k.Value, Op = k.Operator.ToString(), Or = k.Relation == KeywordRelation.Or });
                }
                List<StoreDocument> found = app.Query(sq);
                DocumentList list = new DocumentList();
                // Progress is the integer percentage done: for 3 documents it reports 33, 66 and
                // 100. An empty result skips the loop, so there is no division by zero. A cancel
                // returns null and drops the documents already converted.
                for (int i = 0; i < found.Count; i++)
                {
                    list.TryAddItem(ToDocument(found[i]));
                    bool cancelled = false;
                    if (progress != null)
                        progress((i + 1) * 100 / found.Count, out cancelled);
                    if (cancelled)
                        return null;
                }
                return list;
            }
            catch (Exception ex)
            {
                ShowError(ex.Message, ex);
                return null;
            }
        }

        public Document GetDocument(long documentID)
        {
            // QueryDocuments runs with only the ID as constraint and no progress callback; a
            // failed query gives null here.
            DocumentQueryConstraints c = new DocumentQueryConstraints();
            c.AddDocumentID(documentID);
            DocumentList list = QueryDocuments(c, null);
            return list == null ? null : list.Find(documentID);
        }

        public List<string> GetKeywordValues(KeywordType keywordType)
        {
            return app.KeywordValues(keywordType.ID);
        }

        /// <summary>Copies the revision's file of that file type to targetFile.</summary>
        public bool GetFile(Document doc, Revision revision, FileType fileType, string targetFile)
        {
            try
            {
                app.GetFile(doc.ID, revision.rvID, fileType.ID, targetFile);
                return true;
            }
            catch (Exception ex)
            {
                ShowError(ex.Message, ex);
                return false;
            }
        }

        /// <summary>The page files of the revision's file of that type, for previews.</summary>
        public List<string> GetPages(Document doc, Revision revision, FileType fileType)
        {
            return app.GetPages(doc.ID, revision.rvID, fileType.ID);
        }

        /// <summary>Checks the document out and locks it for this session.</summary>
        public CheckLock CheckOut(Document doc)
        {
            CheckLock cl = new CheckLock();
            string holder;
            // The store's status strings are parsed by enum name. A lock is tried only after a
            // successful check-out, and the lock's holder replaces the check-out's holder in
            // lockedByUser.
            cl.checkOutStatus = (CheckOutStatus)Enum.Parse(typeof(CheckOutStatus), app.CheckOut(doc.ID, out holder));
            cl.lockedByUser = holder;
            if (cl.CheckedOutSucceeded)
            {
                cl.lockStatus = (LockStatus)Enum.Parse(typeof(LockStatus), app.Lock(doc.ID, out holder));
                cl.lockedByUser = holder;
            }
            return cl;
        }

        public void CheckIn(Document doc)
        {
            app.CheckIn(doc.ID);
        }

        /// <summary>
        /// Stores file as the upload model says: a new document with its keywords, or, on the
        /// conflict dialog's target, a revision, an appended revision, added pages, a rendition or
        /// an overwrite. Gives the stored document, or null on failure.
        /// </summary>
        public Document Store(DocUploadModel model, string file, string name)
        {
            try
            {
                DocUploadConflictModel cm = model.ConflictModel;
                // A new document starts with ID 0 and takes the ID that CreateDocument returns.
                // Every other action works on the conflict's target document.
                long id = cm.Action == StorageAction.New ? 0 : cm.TargetDocument.ID;
                switch (cm.Action)
                {
                    case StorageAction.New:
                        // With no date the document is dated today. The time part is always
                        // dropped.
                        id = app.CreateDocument(model.DocumentType.ID, name, (model.Date ?? DateTime.Today).Date, model.FileType.ID, file, ToStore(model.KeywordRecords), cm.Comment);
                        break;
                    case StorageAction.Revision:
                    case StorageAction.AppendRevision:
                        app.AddRevision(id, model.FileType.ID, file, cm.Comment, cm.Action == StorageAction.AppendRevision);
                        break;
                    // This branch covers every action not named above. Only AddPage passes true.
                    default:
                        app.ChangeLatestRevision(id, model.FileType.ID, file, cm.Action == StorageAction.AddPage);
                        break;
                }
                // The document is read back from the server by ID, so the caller gets the stored
                // state, including the new revision.
                return GetDocument(id);
            }
            catch (Exception ex)
            {
                ShowError(ex.Message, ex);
                return null;
            }
        }
    }
}
