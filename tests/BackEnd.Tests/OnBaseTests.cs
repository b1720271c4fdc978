/*
 * Tests the connector for a second back end at three levels: the COM-facing wrapper, the core
 * connector with its dialog steps overridden, and the API client and model classes on their own.
 * Each test gets a private copy of the repository's seed data in a temp folder, named by an
 * environment variable. The connector settings for server, user, protected secret and
 * authentication mode are written before each test. Core-level tests script the retrieve and
 * upload dialogs through DialogFreeConnector's Pick and Upload, then drive selection, open, save,
 * add and close as the host would. Model tests build keyword, record and document types by hand.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DMSConnector;
using OnBaseAPI;
using OnBaseConnectorCore;
using OnBaseConnectorWrapper;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// OnBase: the wrapper and its core, OnBaseApi over the Hyland.Unity stand-in's store (a copy of
    /// data/OnBase per test), and the model layer. The WPF dialogs don't run under Mono: the core's
    /// dialog steps are replaced by what the dialogs write into their models.
    /// </summary>
    public class OnBaseTests : IDisposable
    {
        /// <summary>
        /// Temp copy of the seed data, so that tests can write revisions and check-outs freely.
        /// Dispose deletes it.
        /// </summary>
        private readonly string store;

        public OnBaseTests()
        {
            // Walks up from the test binaries' folder one parent at a time. Precondition: some
            // ancestor holds the data/OnBase folder.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "data", "OnBase")))
                dir = Path.GetDirectoryName(dir);
            store = Path.Combine(Path.GetTempPath(), "onbase-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(store, "files"));
            // Each file is copied to the same relative path under the store. Only the files
            // subfolder is created beforehand, so seed files are expected at the top level or in
            // files.
            foreach (string f in Directory.GetFiles(Path.Combine(dir, "data", "OnBase"), "*", SearchOption.AllDirectories))
                File.Copy(f, Path.Combine(store, f.Substring(Path.Combine(dir, "data", "OnBase").Length + 1)));
            // The back end reads from the folder this variable names, as the file contents
            // compared below show.
            Environment.SetEnvironmentVariable("ONBASE_STORE", store);
            // Settings are written through a static call, so every Connector created afterwards in
            // the process sees them. The secret is stored in protected form, and Core signs in
            // with these values.
            Connector.SetSetting("ServerUrl", "http://127.0.0.1/onbase");
            Connector.SetSetting("UserName", "clerk");
            Connector.SetSetting("Secret", DmsNetCommon.Security.DataProtection.Protect("secret"));
            Connector.SetSetting("NTAuthentication", "0");
        }

        public void Dispose()
        {
            Directory.Delete(store, true);
        }

        private class Errors : IErrorHandler
        {
            /// <summary>
            /// Keeps only the most recent message, which tests compare with resource strings.
            /// </summary>
            public string Last;
            public void ShowError(string message, object error) { Last = message; }
        }

        private static OnBaseApi Api(string user = "clerk", string password = "secret")
        {
            // Connects directly, without the connector. A failed login is not thrown here: it
            // shows as IsConnected false and a message in Errors.
            OnBaseApi api = new OnBaseApi { ErrorHandler = new Errors() };
            api.Connect("http://127.0.0.1/onbase", "", user, password, false);
            return api;
        }

        /// <summary>
        /// The core with the dialogs replaced: the retrieve dialog picks Pick, the upload dialog
        /// runs Upload on its model.
        /// </summary>
        private class DialogFreeConnector : Connector
        {
            /// <summary>
            /// Null until a test sets it. The selection in Core then receives null from the
            /// retrieve step and treats it as nothing chosen.
            /// </summary>
            public DocRevFt Pick;
            /// <summary>
            /// Must be assigned before any step that reaches the upload dialog. Invoking it while
            /// null throws NullReferenceException.
            /// </summary>
            public Func<DocUploadModel, bool> Upload;
            public Errors Errors = new Errors();
            /// <summary>
            /// The connector gets its error handler through this hook, so its messages land in
            /// Errors instead of a window.
            /// </summary>
            protected override IErrorHandler CreateErrorHandler() { return Errors; }
            protected override DocRevFt ShowRetrieveDialog(DocRetrieveModel model) { return Pick; }
            protected override bool ShowUploadDialog(DocUploadModel model) { return Upload(model); }
        }

        /// <summary>
        /// Initialised and, unless connect is false, signed in by a cancelled selection.
        /// </summary>
        private static DialogFreeConnector Core(bool connect = true)
        {
            DialogFreeConnector c = new DialogFreeConnector();
            c.Init(null, "enu");
            if (connect)
            {
                // Pick is still null here, so the retrieve step returns nothing. The selection
                // still signs in, which later calls through c.OnBase need.
                c.DocSelectFiles(SelectType.SELECT_DEFAULT, 0, out string[] ids);
                Assert.Null(ids);
            }
            return c;
        }

        private static string Open(DialogFreeConnector c, long docId, long revId, long ftId, OpenMode mode)
        {
            // Fetches the document, then the revision with the matching rvID and the file type by
            // id. The next selection returns exactly that choice, and ids[0] is the connector's id
            // for it.
            Document doc = c.OnBase.GetDocument(docId);
            c.Pick = new DocRevFt { SelectedDocument = doc, SelectedRevision = doc.Revisions.First(r => r.rvID == revId), SelecedFileType = c.OnBase.FileTypes.Find(ftId) };
            string[] ids;
            c.DocSelectFiles(SelectType.SELECT_DEFAULT, 0, out ids);
            c.DocOpen(ids[0], mode);
            return ids[0];
        }

        private static DocumentQueryConstraints VendorQuery(OnBaseApi api, params Keyword[] keywords)
        {
            // Limits the query to document type 10 and puts all keywords into one record of its
            // record type 1. The second AddKeyword argument lets several keywords of one type
            // share a single-instance record, as the record-rules test shows.
            DocumentQueryConstraints q = new DocumentQueryConstraints();
            DocumentType invoice = api.DocumentTypes.Find(10);
            q.AddDocumentType(invoice);
            KeywordRecord kr = new KeywordRecord(invoice.KeywordRecordTypes.Find(1));
            foreach (Keyword k in keywords)
                kr.AddKeyword(k, true);
            q.AddKeywordRecord(kr);
            return q;
        }

        // Job 1: Init, menus and Shutdown through the wrapper; the settings page.
        [Fact]
        public void WrapperInitGivesOpenAndSaveMenusAndShutsDown()
        {
            // Uses the wrapper alone. It offers two menu items: open works without a document, and
            // save is reported disabled when no document id is given.
            ConnectorWrapper w = new ConnectorWrapper();
            w.Init(null, "enu");
            int num; string title;
            w.MenuGetNumberOfItems(out num, out title);
            Assert.Equal(2, num);
            Assert.Equal("OnBase", w.ConnectorName);
            int id, big, small; string text, tip; bool toolbar, noDoc; CallbackType cb;
            w.MenuGetMenuItem(0, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
            Assert.Equal(CallbackType.CALLBACK_OPEN, cb);
            Assert.Equal("Open", text);
            Assert.True(noDoc);
            w.MenuGetMenuItem(1, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
            Assert.Equal(CallbackType.CALLBACK_SAVE, cb);
            Assert.False(w.MenuGetItemState(id, null));
            w.Shutdown();
        }

        /// <summary>
        /// The page is created under a shown host form and found again from its handle. CheckData
        /// validates, and UpdateData writes the typed server and user into the shared settings,
        /// while the untouched secret still unprotects to the constructor's value. A server URL of
        /// only a space makes CheckData throw COMException.
        /// </summary>
        [Fact]
        public void SettingsPageWritesSettingsAndRefusesMissingServer()
        {
            ConnectorWrapper w = new ConnectorWrapper();
            w.Init(null, "enu");
            using (Form host = new Form())
            {
                host.Show();
                int hwnd = w.Create(host.Handle.ToInt32());
                Control page = Control.FromHandle(new IntPtr(hwnd));
                page.Controls.Find("serverUrl", true)[0].Text = "http://127.0.0.1:8080/ob";
                page.Controls.Find("userName", true)[0].Text = "auditor";
                w.CheckData(hwnd);
                w.UpdateData(hwnd);
                Assert.Equal("http://127.0.0.1:8080/ob", Connector.GetSetting("ServerUrl"));
                Assert.Equal("auditor", Connector.GetSetting("UserName"));
                Assert.Equal("secret", DmsNetCommon.Security.DataProtection.Unprotect(Connector.GetSetting("Secret")));
                page.Controls.Find("serverUrl", true)[0].Text = " ";
                Assert.Throws<COMException>(() => w.CheckData(hwnd));
            }
            w.Shutdown();
        }

        // Job 2: search and open.
        [Fact]
        public void QueryFindsDocumentsByKeywordAndOpenFetchesPickedRevision()
        {
            // A lowercase vendor value finds exactly one document. Its revisions list newest
            // first, its last revision has file type 3, and it carries two records of record type
            // 2. Opening revision 1 in file type 1 adds the extension to the title and gives a
            // local file equal to files/1.pdf.
            DialogFreeConnector c = Core();
            OnBaseApi api = c.OnBase;
            KeywordType vendor = api.DocumentTypes.Find(10).keywordTypes.Find(3);
            DocumentList found = api.QueryDocuments(VendorQuery(api, vendor.CreateKeyword("acme")), null);
            Document doc = Assert.Single(found);
            Assert.Equal("Invoice 4711", doc.Name);
            Assert.Equal(new long[] { 2, 1 }, doc.Revisions.Select(r => r.rvID));
            Assert.True(doc.LastRevisionHasFileType(3));
            Assert.Equal(2, doc.KeywordRecords.Count(kr => kr.Type.ID == 2));

            string id = Open(c, 1, 1, 1, OpenMode.OPEN_READONLY);
            Assert.Equal("Invoice 4711.pdf", c.DocGetTitle(id));
            Assert.Equal(File.ReadAllText(Path.Combine(store, "files", "1.pdf")), File.ReadAllText(c.DocGetLocalFile(id)));
            Assert.Equal(OpenMode.OPEN_READONLY, c.DocGetOpenMode(id));
            c.Shutdown();
        }

        /// <summary>
        /// Or on the first keyword joins it with the next, which gives two documents. Without Or
        /// both vendor values must hold and nothing matches. GreaterThan compares amounts,
        /// AddFromDate alone filters by date, and GetKeywordValues lists the vendor values in the
        /// asserted order.
        /// </summary>
        [Fact]
        public void QueryJoinsOrRelationsAndNumericOperators()
        {
            OnBaseApi api = Api();
            KeywordType vendor = api.DocumentTypes.Find(10).keywordTypes.Find(3);
            KeywordType amount = api.DocumentTypes.Find(10).keywordTypes.Find(2);
            Assert.Equal(2, api.QueryDocuments(VendorQuery(api, vendor.CreateKeyword("Acme", KeywordRelation.Or, KeywordOperator.Equal), vendor.CreateKeyword("Globex")), null).Count);
            Assert.Empty(api.QueryDocuments(VendorQuery(api, vendor.CreateKeyword("Acme"), vendor.CreateKeyword("Globex")), null));
            Assert.Equal("Invoice 4712", api.QueryDocuments(VendorQuery(api, amount.CreateKeyword("200", KeywordRelation.And, KeywordOperator.GreaterThan)), null).Single().Name);
            DocumentQueryConstraints dates = new DocumentQueryConstraints();
            dates.AddFromDate(new DateTime(2026, 4, 1));
            Assert.Equal(2, api.QueryDocuments(dates, null).Single().ID);
            Assert.Equal(new[] { "Acme", "Globex", "Initech" }, api.GetKeywordValues(vendor));
        }

        /// <summary>
        /// The direct API reports the failed login through its handler. The core, given the same
        /// wrong secret in the settings, throws UnauthorizedAccessException from selection instead
        /// of returning null.
        /// </summary>
        [Fact]
        public void LoginWithWrongPasswordFailsWithMessage()
        {
            OnBaseApi api = Api("clerk", "wrong");
            Assert.False(api.IsConnected);
            Assert.Equal(OnBaseAPI.Properties.Resources.ErrLoginFailed, ((Errors)api.ErrorHandler).Last);
            Connector.SetSetting("Secret", DmsNetCommon.Security.DataProtection.Protect("wrong"));
            DialogFreeConnector c = Core(false);
            Assert.Throws<UnauthorizedAccessException>(() => c.DocSelectFiles(SelectType.SELECT_DEFAULT, 0, out string[] ids));
            c.Shutdown();
        }

        // Job 3: save as a new revision, as a new document, appended.
        [Fact]
        public void SaveStoresNewRevisionOfOpenedDocument()
        {
            // Revision 2 opened read-write enables the SAVE item. Upload sends the file to the
            // same document as a new revision with a comment. Afterwards the latest revision is 3,
            // and since Revisions lists newest first, First() fetches the saved text. newId is
            // null, and the id now maps to the target file.
            DialogFreeConnector c = Core();
            string id = Open(c, 1, 2, 1, OpenMode.OPEN_READWRITE);
            Assert.Equal(OpenMode.OPEN_READWRITE, c.DocGetOpenMode(id));
            Assert.True(c.MenuGetItemState((int)DmsNetCommon.ItemId.SAVE, id));
            c.Upload = m =>
            {
                Assert.Equal(10, m.DocumentType.ID);
                m.FileType = m.FileTypeByFile;
                m.ConflictModel.Action = StorageAction.Revision;
                m.ConflictModel.TargetDocument = m.Document;
                m.ConflictModel.Comment = "signed";
                return true;
            };
            c.DocPrepareSave(id, 0, null, out string target);
            // The content is written between prepare and save, so DocSave is the step that uploads
            // the file.
            File.WriteAllText(target, "%PDF-1.4 signed");
            c.DocSave(id, target, out string newId);
            Assert.Null(newId);
            Document doc = c.OnBase.GetDocument(1);
            Assert.Equal(3, doc.LatestRevisionID);
            string fetched = Path.Combine(store, "r3.pdf");
            c.OnBase.GetFile(doc, doc.Revisions.First(), c.OnBase.FileTypes.Find(1), fetched);
            Assert.Equal("%PDF-1.4 signed", File.ReadAllText(fetched));
            Assert.Equal(target, c.DocGetLocalFile(id));
            c.Shutdown();
        }

        /// <summary>
        /// Menu item 1, with the conflict action left untouched, stores a new document. In this
        /// data it gets id 100, keeps the name and both multi-instance records, and takes the
        /// edited keyword value. The new id owns the target file, while the original id still owns
        /// its own local copy.
        /// </summary>
        [Fact]
        public void SaveAsNewDocumentKeepsKeywordRecordsAndGivesNewId()
        {
            DialogFreeConnector c = Core();
            string id = Open(c, 1, 2, 1, OpenMode.OPEN_READONLY);
            c.Upload = m =>
            {
                m.FileType = m.FileTypeByFile;
                // Edits keyword type 1 in the first record of type 1. The other records stay as
                // copied from the opened document.
                m.KeywordRecords.First(kr => kr.Type.ID == 1).Keywords.First(k => k.Type.ID == 1).Value = "INV-4711-B";
                return true;
            };
            c.DocPrepareSave(id, 1, null, out string target);
            File.WriteAllText(target, "%PDF-1.4 copy");
            c.DocSave(id, target, out string newId);
            Assert.NotNull(newId);
            Assert.Equal(target, c.DocGetLocalFile(newId));
            Assert.Equal(id, c.FileIsFromDms(c.DocGetLocalFile(id)));
            Document copy = c.OnBase.GetDocument(100);
            Assert.Equal("Invoice 4711", copy.Name);
            Assert.Equal(new[] { "Paper", "Toner" }, copy.KeywordRecords.Where(kr => kr.Type.ID == 2).Select(kr => kr.Keywords.Single().Value));
            Assert.Equal("INV-4711-B", copy.KeywordRecords.First(kr => kr.Type.ID == 1).Keywords.First(k => k.Type.ID == 1).Value);
            c.Shutdown();
        }

        /// <summary>
        /// The file type comes from the .tif extension and is id 2. The dialog model is given
        /// document type 11 and one keyword record, and a keyword query then finds the stored
        /// document. A second save with AppendRevision on the same document adds pages to its
        /// newest revision, making two.
        /// </summary>
        [Fact]
        public void AddNewStoresDocumentWithKeywordsAndAppendAddsPages()
        {
            DialogFreeConnector c = Core();
            string source = Path.Combine(store, "scan.tif");
            File.WriteAllText(source, "II*");
            DocumentType receipt = null;
            c.Upload = m =>
            {
                receipt = c.OnBase.DocumentTypes.Find(11);
                Assert.Equal(2, m.FileTypeByFile.ID);
                m.DocumentType = receipt;
                m.FileType = m.FileTypeByFile;
                KeywordRecord kr = new KeywordRecord(receipt.KeywordRecordTypes.Find(1));
                kr.AddKeyword(receipt.keywordTypes.Find(1).CreateKeyword("RC-77"));
                m.KeywordRecords = new KeywordRecordList { kr };
                return true;
            };
            string id = c.DocAddNew(source, "Receipt 77", null);
            Assert.Equal("Receipt 77.tif", c.DocGetTitle(id));
            DocumentQueryConstraints q = new DocumentQueryConstraints();
            KeywordRecord query = new KeywordRecord(receipt.KeywordRecordTypes.Find(1));
            query.AddKeyword(receipt.keywordTypes.Find(1).CreateKeyword("RC-77"));
            q.AddKeywordRecord(query);
            Document stored = c.OnBase.QueryDocuments(q, null).Single();
            Assert.Equal("Receipt 77", stored.Name);

            c.Upload = m =>
            {
                m.FileType = m.FileTypeByFile;
                m.ConflictModel.Action = StorageAction.AppendRevision;
                m.ConflictModel.TargetDocument = m.Document;
                return true;
            };
            c.DocPrepareSave(id, 0, null, out string target);
            File.WriteAllText(target, "II* page 2");
            c.DocSave(id, target, out string newId);
            Document doc = c.OnBase.GetDocument(stored.ID);
            Assert.Equal(2, c.OnBase.GetPages(doc, doc.Revisions.First(), c.OnBase.FileTypes.Find(2)).Count);
            c.Shutdown();
        }

        /// <summary>
        /// The upload dialog runs during DocPrepareSave, so a false answer throws E_CANCELLED
        /// there. DocAddNew reports the same cancel by returning null.
        /// </summary>
        [Fact]
        public void CancelledUploadDialogCancelsSave()
        {
            DialogFreeConnector c = Core();
            string id = Open(c, 2, 1, 1, OpenMode.OPEN_READONLY);
            c.Upload = m => false;
            COMException e = Assert.Throws<COMException>(() => c.DocPrepareSave(id, 0, null, out string target));
            Assert.Equal(ERRORS.E_CANCELLED, e.ErrorCode);
            Assert.Null(c.DocAddNew(c.DocGetLocalFile(id), "copy", null));
            c.Shutdown();
        }

        // Job 4: close and FileIsFromDms.
        [Fact]
        public void CloseReleasesCheckOutAndForgetsLocalFile()
        {
            // While the core holds the check-out, another user's CheckOut reports an existing
            // standard check-out. Close forgets the local file and releases the lock. The other
            // user then takes the lock, so reopening read-write falls back to read-only.
            DialogFreeConnector c = Core();
            string id = Open(c, 2, 1, 1, OpenMode.OPEN_READWRITE);
            string local = c.DocGetLocalFile(id);
            Assert.Equal(id, c.FileIsFromDms(local));
            OnBaseApi other = Api("auditor", "audit");
            Assert.Equal(CheckOutStatus.StandardCheckOutExists, other.CheckOut(other.GetDocument(2)).checkOutStatus);
            c.DocClose(id, (int)DMSConnector.CloseReason.CLOSE_NORMAL);
            Assert.Null(c.FileIsFromDms(local));
            Assert.True(other.CheckOut(other.GetDocument(2)).LockSucceeded);
            string second = Open(c, 2, 1, 1, OpenMode.OPEN_READWRITE);
            Assert.Equal(OpenMode.OPEN_READONLY, c.DocGetOpenMode(second));
            c.Shutdown();
        }

        /// <summary>
        /// For a file it does not know, the wrapper throws COMException with an invalid-id message,
        /// where the core returns null as in the close test.
        /// </summary>
        [Fact]
        public void WrapperTurnsUnknownFileIntoComException()
        {
            ConnectorWrapper w = new ConnectorWrapper();
            w.Init(null, "enu");
            COMException e = Assert.Throws<COMException>(() => w.FileIsFromDms(Path.Combine(store, "files", "1.pdf")));
            Assert.Equal("DocumentID is invalid.", e.Message);
            w.Shutdown();
        }

        // Job 5: the model layer's rules.
        [Fact]
        public void KeywordRecordsKeepSingleInstanceRules()
        {
            // A single-instance record accepts one keyword of each of its types. A second one is
            // refused unless the second argument is true, and a keyword whose type is outside the
            // record type is refused, while the stand-alone record type takes any keyword. On a
            // document the same single-instance record is refused a second time, but a
            // multi-instance-per-user record is added twice, giving three.
            KeywordType no = new KeywordType(4, "Employee No", KeywordDataType.SmallNumeric, 6, false, "", false, null, false);
            KeywordType other = new KeywordType(5, "Line", KeywordDataType.AlphaNumeric, 10, false, "", false, null, false);
            KeywordRecordType single = new KeywordRecordType(3, "Employee", RecordStorageType.SingleInstance, new KeywordTypeList { no });
            KeywordRecord kr = new KeywordRecord(single);
            Assert.True(kr.AddKeyword(no.CreateKeyword("1")));
            Assert.False(kr.AddKeyword(no.CreateKeyword("2")));
            Assert.True(kr.AddKeyword(no.CreateKeyword("2"), true));
            Assert.False(kr.AddKeyword(other.CreateKeyword("x")));
            Assert.True(new KeywordRecord(KeywordRecordType.StandAloneKeywordRecordType).AddKeyword(other.CreateKeyword("x")));

            KeywordRecordType multi = new KeywordRecordType(2, "Lines", RecordStorageType.MultiInstancePerUser, new KeywordTypeList { other });
            DocumentType dt = new DocumentType(1, "T", new DocumentTypeGroup(1, "G"), 1, false, false, new KeywordRecordTypeList { single, multi }, false, false,
                new UserPermissions(true, true, true, true, true, true), false, false, false, false);
            Document doc = new Document(dt);
            KeywordRecord first = new KeywordRecord(single);
            first.AddKeyword(no.CreateKeyword("1"));
            Assert.True(doc.AddKeywordRecord(first));
            Assert.False(doc.AddKeywordRecord(first));
            KeywordRecord line = new KeywordRecord(multi);
            line.AddKeyword(other.CreateKeyword("a"));
            Assert.True(doc.AddKeywordRecord(line));
            Assert.True(doc.AddKeywordRecord(line));
            Assert.Equal(3, doc.KeywordRecords.Count);
        }

        /// <summary>
        /// KeywordRecordsFull lists every record type of the document type. The stored record gains
        /// an empty A before its B, and the record type with no stored record gets one holding its
        /// only keyword.
        /// </summary>
        [Fact]
        public void KeywordRecordsFullFillsMissingKeywordsInTypeOrder()
        {
            KeywordType a = new KeywordType(1, "A", KeywordDataType.AlphaNumeric, 10, false, "", false, null, false);
            KeywordType b = new KeywordType(2, "B", KeywordDataType.AlphaNumeric, 10, false, "", false, null, false);
            KeywordType c = new KeywordType(3, "C", KeywordDataType.AlphaNumeric, 10, false, "", false, null, false);
            KeywordRecordType rt = new KeywordRecordType(1, "R", RecordStorageType.SingleInstance, new KeywordTypeList { a, b });
            KeywordRecordType rt2 = new KeywordRecordType(2, "R2", RecordStorageType.SingleInstance, new KeywordTypeList { c });
            DocumentType dt = new DocumentType(1, "T", new DocumentTypeGroup(1, "G"), 1, false, false, new KeywordRecordTypeList { rt, rt2 }, false, false,
                new UserPermissions(true, true, true, true, true, true), false, false, false, false);
            Document doc = new Document(dt);
            KeywordRecord kr = new KeywordRecord(rt);
            kr.AddKeyword(b.CreateKeyword("bee"));
            doc.AddKeywordRecord(kr);
            KeywordRecordList full = doc.KeywordRecordsFull;
            Assert.Equal(2, full.Count);
            Assert.Equal(new[] { "A", "B" }, full[0].Keywords.Select(k => k.Type.Name));
            Assert.Equal(new[] { "", "bee" }, full[0].Keywords.Select(k => k.Value));
            Assert.Equal("C", full[1].Keywords.Single().Type.Name);
        }

        /// <summary>
        /// Two single-instance records and two multi-instance records give three records in the
        /// query, because only the multi-instance repeat is kept. A null document type is ignored,
        /// and FromDate is MinValue when no date was set. Once a document id is added, the query
        /// carries that id and no keyword records.
        /// </summary>
        [Fact]
        public void QueryConstraintsKeepRepeatsOnlyForMultiInstance()
        {
            KeywordType a = new KeywordType(1, "A", KeywordDataType.AlphaNumeric, 10, false, "", false, null, false);
            KeywordRecordType single = new KeywordRecordType(1, "S", RecordStorageType.SingleInstance, new KeywordTypeList { a });
            KeywordRecordType multi = new KeywordRecordType(2, "M", RecordStorageType.MultiInstance, new KeywordTypeList { a });
            DocumentQueryConstraints q = new DocumentQueryConstraints();
            q.AddKeywordRecord(new KeywordRecord(single));
            q.AddKeywordRecord(new KeywordRecord(single));
            q.AddKeywordRecord(new KeywordRecord(multi));
            q.AddKeywordRecord(new KeywordRecord(multi));
            q.AddDocumentType(null);
            DocumentQuery query = q.CreateDocumentQuery();
            Assert.Equal(3, query.KeywordRecordList.Count);
            Assert.Empty(query.DocTypeList);
            Assert.Equal(DateTime.MinValue, query.FromDate);
            q.AddDocumentID(7);
            Assert.Null(q.CreateDocumentQuery().KeywordRecordList);
            Assert.Equal(7, q.CreateDocumentQuery().DocID);
        }

        /// <summary>
        /// Check returns null for a valid value and a message otherwise. The mask of six '#' signs
        /// accepts a zero-padded six-digit number but not a two-digit one. The alphanumeric type of
        /// length 3 refuses four characters and a tab. Month 31 is not a date under en-US, whose
        /// grouping comma is accepted in a currency value while a letter is not.
        /// </summary>
        [Fact]
        public void KeywordValuesAreCheckedAgainstTheirType()
        {
            CultureInfo en = CultureInfo.GetCultureInfo("en-US");
            KeywordType number = new KeywordType(4, "No", KeywordDataType.SmallNumeric, 6, false, "", false, "######", false);
            KeywordType text = new KeywordType(1, "T", KeywordDataType.AlphaNumeric, 3, false, "", false, null, false);
            KeywordType date = new KeywordType(6, "D", KeywordDataType.Date, 0, false, "", false, null, false);
            KeywordType amount = new KeywordType(2, "A", KeywordDataType.Currency, 0, false, "", false, null, false);
            Assert.Null(KeywordValueChecker.Check(number, "000042", en));
            Assert.Null(KeywordValueChecker.Check(text, "", en));
            Assert.Equal(OnBaseAPI.Properties.Resources.vldMisMatchedMaskP2, KeywordValueChecker.Check(number, "42", en));
            Assert.Equal("Value too long! Max length 3.", KeywordValueChecker.Check(text, "abcd", en));
            Assert.Equal(OnBaseAPI.Properties.Resources.vldInvalidCharacter, KeywordValueChecker.Check(text, "a\tb", en));
            Assert.Equal(OnBaseAPI.Properties.Resources.vldInvalidDate, KeywordValueChecker.Check(date, "31/31/2026", en));
            Assert.Null(KeywordValueChecker.Check(amount, "1,200.50", en));
            Assert.Equal(OnBaseAPI.Properties.Resources.vldInvalidDecimal, KeywordValueChecker.Check(amount, "12x", en));
        }
    }
}
