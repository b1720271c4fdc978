/*
 * Implements the connector core a host calls through a wrapper. It reads connection settings from
 * the current user's registry, signs in on demand, shows the WPF retrieve and upload dialogs, and
 * keeps an id-keyed table of the documents the host works with. Init must run first;
 * DocSelectFiles, DocOpen, DocPrepareSave, DocSave and DocAddNew go through EnsureOnBase, which
 * throws before Init and otherwise signs in when needed. A document enters the table through
 * DocSelectFiles, DocAddNew or DocSave, gets its local copy on DocOpen, is saved through the
 * DocPrepareSave then DocSave pair, and leaves on DocClose, which Shutdown calls for all that
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DmsNetCommon;
using DMSConnector;
using Microsoft.Win32;
using OnBaseAPI;

namespace OnBaseConnectorCore
{
    /// <summary>
    /// HRESULT codes returned to the host.
    /// </summary>
    public abstract class ERRORS
    {
        /// <summary>
        /// DocPrepareSave and DocSave throw this code when saving is cancelled or wasn't prepared;
        /// unchecked lets the literal, which is above int.MaxValue, become a negative int.
        /// </summary>
        public const int E_CANCELLED = unchecked((int)0x800401d4);
    }

    /// <summary>
    /// Menu definitions; texts come from OnBaseAPI's resources.
    /// </summary>
    public class OnBaseResourceLoader : IResourceLoader
    {
        /// <summary>
        /// Public and static so Init can pass it to MenuItemList.Create together with a loader for
        /// the texts.
        /// </summary>
        public static MenuItemDefinition[] menuDefinitions = new MenuItemDefinition[]
        {
            new MenuItemDefinition(ItemId.OPEN, "btnOpen", "RetrieveDocumentDlg", true, CallbackType.CALLBACK_OPEN, null, null, null, null, null, null, true),
            new MenuItemDefinition(ItemId.SAVE, "btnSave", "UploadDocumentDlg", true, CallbackType.CALLBACK_SAVE, null, null, null, null, null, null, false),
        };

        public string GetString(string resName)
        {
            // A null or empty name gives an empty string without a lookup; other names are looked
            // up in the culture Init set, and the resource manager returns null for an unknown
            // name.
            return string.IsNullOrEmpty(resName) ? string.Empty : OnBaseAPI.Properties.Resources.ResourceManager.GetString(resName, OnBaseAPI.Properties.Resources.Culture);
        }

        public Bitmap GetBitmap(string resName)
        {
            // No menu bitmaps are supplied.
            return null;
        }
    }

    /// <summary>
    /// The OnBase connector core that OnBaseConnector forwards to: it signs in with the
    /// settings under RegKey, opens the retrieve dialog to select documents, the upload dialogs to
    /// save and add new ones, and keeps the documents the host works with.
    /// </summary>
    public class Connector : MarshalByRefObject, IPropertyPageHandler
    {
        /// <summary>
        /// Public and static so SettingsPage, GetSetting and SetSetting all use the same key; Init
        /// puts the dialog view settings in its Views subkey.
        /// </summary>
        public static RegBaseKey RegKey = new RegBaseKey { Key = @"Software\Galtarix\PDF\OnBase" };

        private static TraceSource Log = new TraceSource("OnBaseConnector");
        private const int LogID = 1;

        protected string _connectorName = "OnBase";
        protected bool _initialized;
        protected MenuItemList _menuItems;
        protected IntPtr _parentWindow = IntPtr.Zero;
        protected Dictionary<string, OnBaseDocument> _documents = new Dictionary<string, OnBaseDocument>();
        private string tempRoot;
        private int lastId;

        /// <summary>
        /// The search criteria stay between searches.
        /// </summary>
        private DocRetrieveModel retrieveModel = new DocRetrieveModel();

        public OnBaseApi OnBase { get; private set; }

        /// <summary>
        /// Runs once before the first use of Connector; with no log file name the trace source
        /// keeps its initial listeners and switch.
        /// </summary>
        static Connector()
        {
            string logFile = LogHelper.LogFile("OnBase");
            if (!string.IsNullOrEmpty(logFile))
            {
                Trace.AutoFlush = true;
                TextWriterTraceListener listener = new TextWriterTraceListener(logFile);
                listener.TraceOutputOptions = TraceOptions.DateTime | TraceOptions.ThreadId;
                // The "verbose" level lets the in/out traces of every method through.
                SetLog(listener, "verbose");
            }
        }

        public static void SetLog(TextWriterTraceListener listener, string level)
        {
            // Clearing first makes a later call replace the listener instead of adding a second
            // one.
            Log.Listeners.Clear();
            Log.Listeners.Add(listener);
            Log.Switch = new SourceSwitch("OnBaseCoreSwitch", level);
        }

        /// <summary>
        /// A null lease keeps the remoted object alive for the life of its app domain, so the
        /// host's reference doesn't expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region Settings
        private static RegistryKey SettingsKey(bool writable)
        {
            // The read path gives null when the key is missing; the write path creates it.
            return writable ? Registry.CurrentUser.CreateSubKey(RegKey.Key) : Registry.CurrentUser.OpenSubKey(RegKey.Key);
        }

        public static string GetSetting(string name)
        {
            using (RegistryKey key = SettingsKey(false))
            {
                // A missing key or value gives "" rather than null, so callers compare with "1"
                // and pass values on without null checks.
                return key == null ? "" : (key.GetValue(name) ?? "").ToString();
            }
        }

        public static void SetSetting(string name, string value)
        {
            using (RegistryKey key = SettingsKey(true))
            {
                // Null is stored as "", which GetSetting returns unchanged.
                key.SetValue(name, value ?? "");
            }
        }
        #endregion

        #region Init and menus
        public void Init(object application, string LangCode)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Init in");
            // A second Init is ignored, so a later language code doesn't change the culture.
            if (!_initialized)
            {
                tempRoot = TempFileHandler.CreateUniqueTempFolder("OnBase");
                // The culture must be set before the menus are built, because OnBaseResourceLoader
                // reads the texts in Resources.Culture.
                OnBaseAPI.Properties.Resources.Culture = Langs.initialize_culture(LangCode);
                _menuItems = MenuItemList.Create(OnBaseResourceLoader.menuDefinitions, new OnBaseResourceLoader());
                OnBase = new OnBaseApi { Persistor = new RegistryPersistManager(RegKey.Key + @"\Views") };
                _initialized = true;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Init out");
        }

        /// <summary>
        /// Closes every document, signs out and removes the temp folder.
        /// </summary>
        public void Shutdown()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Shutdown in");
            if (_initialized)
            {
                // A copy of the keys, because DocClose removes entries from the dictionary during
                // the loop.
                foreach (string id in _documents.Keys.ToList())
                    DocClose(id, 0);
                OnBase.Disconnect();
                // Deletes recursively, so every downloaded and saved copy under the temp folder
                // goes with it.
                Directory.Delete(tempRoot, true);
                _initialized = false;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Shutdown out");
        }

        public string ConnectorName { get { return _connectorName; } }

        /// <summary>
        /// The handle becomes the owner of the dialogs and of the error view.
        /// </summary>
        public int ParentWindow { set { _parentWindow = new IntPtr(value); } }

        public void MenuGetNumberOfItems(out int num, out string title)
        {
            num = _menuItems.Count;
            title = _connectorName;
        }

        public void MenuGetMenuItem(int num, out int menuItemId, out string text, out string tooltip, out bool isPartOfToolbar,
            out int cbType, out int hIconBig, out int hIconSmall, out bool enabledWithoutDoc)
        {
            if (num < 0 || num >= _menuItems.Count)
                throw new ArgumentOutOfRangeException("num");
            DmsNetCommon.MenuItem item = _menuItems[num];
            menuItemId = item.menuItemId;
            text = item.text;
            tooltip = item.tooltip;
            isPartOfToolbar = item.isPartOfToolbar;
            cbType = (int)item.cbType;
            hIconBig = item.hIconBig.ToInt32();
            hIconSmall = item.hIconSmall.ToInt32();
            enabledWithoutDoc = item.enabledWithoutDoc;
        }

        /// <summary>
        /// Save needs a document this connector keeps; open is always there.
        /// </summary>
        public bool MenuGetItemState(int menuItemId, string docId)
        {
            // A null docId or one not in the table disables save.
            if (menuItemId == (int)ItemId.SAVE)
                return docId != null && _documents.ContainsKey(docId);
            return true;
        }

        public void MenuAction(int menuItemId, string docId)
        {
        }
        #endregion

        /// <summary>
        /// Signs in with the settings when no session is open; refused sign-in throws.
        /// </summary>
        private void EnsureOnBase()
        {
            if (!_initialized)
                throw new COMException("Not initialized");
            // The error handler is created again on each call so it uses the current parent
            // window.
            OnBase.ErrorHandler = CreateErrorHandler();
            if (!OnBase.IsConnected)
            {
                // Only the stored text "1" selects NT authentication; anything else, including a
                // missing value, uses the user name and password.
                bool nt = GetSetting("NTAuthentication") == "1";
                string password = DmsNetCommon.Security.DataProtection.Unprotect(GetSetting("Secret"));
                // A refused sign-in throws with the localized message, so no document operation
                // runs without a session.
                if (!OnBase.Connect(GetSetting("ServerUrl"), GetSetting("DataSource"), GetSetting("UserName"), password, nt))
                    throw new UnauthorizedAccessException(OnBaseAPI.Properties.Resources.ErrLoginFailed);
            }
        }

        #region Dialogs (WPF)
        protected virtual IErrorHandler CreateErrorHandler()
        {
            return new ErrorViewHandler(_parentWindow);
        }

        /// <summary>
        /// The retrieve dialog: search, then pick a revision and file type. The result is empty
        /// when cancelled.
        /// </summary>
        protected virtual DocRevFt ShowRetrieveDialog(DocRetrieveModel model)
        {
            // The same model is passed on each search, so the dialog starts with the previous
            // criteria and writes its pick into model.Result.
            DocRetrieveViewModel vm = new DocRetrieveViewModel(OnBase, model);
            new DocRetrieveView { Persistor = OnBase.Persistor }.Show(_parentWindow, vm);
            return model.Result;
        }

        /// <summary>
        /// The upload dialog (with its conflict dialog); true when the user chose to store.
        /// </summary>
        protected virtual bool ShowUploadDialog(DocUploadModel model)
        {
            // Created on the first upload and then reused.
            if (OnBase.PreviewGenerator == null)
                OnBase.PreviewGenerator = new PreviewGenerator(OnBase);
            DocUploadViewModel vm = new DocUploadViewModel(OnBase, model);
            // Show returns a nullable bool; comparing with true counts a null result, like false,
            // as cancelled.
            return new DocUploadView { Persistor = OnBase.Persistor }.Show(_parentWindow, vm) == true;
        }
        #endregion

        #region Documents
        /// <summary>
        /// Keeps a picked document, revision and file type; gives its id.
        /// </summary>
        public string AddDocument(Document doc, Revision rev, FileType ft, string localFile)
        {
            OnBaseDocument d = new OnBaseDocument
            {
                UniqueId = "OnBase:" + doc.ID + ":" + rev.rvID + ":" + ft.ID + ":" + (++lastId),
                Document = doc,
                Revision = rev,
                FileType = ft,
                Title = doc.Name + "." + ft.Extension,
                LocalFileName = localFile,
                OpenMode = OpenMode.OPEN_NONE
            };
            _documents.Add(d.UniqueId, d);
            return d.UniqueId;
        }

        public void DocSelectFiles(SelectType type, int MenuIndex, out string[] docIds)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSelectFiles in");
            EnsureOnBase();
            DocRevFt result = ShowRetrieveDialog(retrieveModel);
            docIds = null;
            // Every one of the three parts must be set; otherwise docIds stays null, which the
            // host gets when the dialog is cancelled.
            if (result != null && result.SelectedDocument != null && result.SelectedRevision != null && result.SelecedFileType != null)
            {
                docIds = new[] { AddDocument(result.SelectedDocument, result.SelectedRevision, result.SelecedFileType, null) };
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSelectFiles out");
        }

        /// <summary>
        /// Fetches the revision's file; read-write needs the check-out and lock, else the document
        /// opens read-only.
        /// </summary>
        public void DocOpen(string docId, OpenMode mode)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocOpen in");
            EnsureOnBase();
            // An id not in the table throws KeyNotFoundException from the indexer; the other Doc
            // methods read the table the same way.
            OnBaseDocument doc = _documents[docId];
            if (mode == OpenMode.OPEN_READWRITE && !doc.CheckedOut)
            {
                CheckLock cl = OnBase.CheckOut(doc.Document);
                // The document counts as checked out only when the check-out succeeded and the
                // lock either succeeded or is already held by the same user in the same session.
                doc.CheckedOut = cl.CheckedOutSucceeded && (cl.LockSucceeded || cl.lockStatus == LockStatus.LockedBySameUserSameSession);
                if (!doc.CheckedOut)
                {
                    Log.TraceData(TraceEventType.Information, LogID, "checked out or locked by " + cl.lockedByUser + ", opening read-only");
                    // A check-out that succeeded without the lock is checked back in, so a
                    // read-only open leaves no check-out behind.
                    if (cl.CheckedOutSucceeded)
                        OnBase.CheckIn(doc.Document);
                    mode = OpenMode.OPEN_READONLY;
                }
            }
            // The file is fetched only once; later opens, and documents whose local copy came from
            // DocSave or DocAddNew, reuse the file already there.
            if (doc.LocalFileName == null)
            {
                string local = TempFileHandler.GenerateUniqueTempFileNameInFolder(tempRoot, doc.Title);
                if (!OnBase.GetFile(doc.Document, doc.Revision, doc.FileType, local))
                    throw new COMException("Opening failed");
                doc.LocalFileName = local;
            }
            doc.OpenMode = mode;
            Log.TraceData(TraceEventType.Verbose, LogID, "DocOpen out");
        }

        public string DocGetLocalFile(string docId)
        {
            return _documents[docId].LocalFileName;
        }

        public OpenMode DocGetOpenMode(string docId)
        {
            return _documents[docId].OpenMode;
        }

        public string DocGetTitle(string docId)
        {
            return _documents[docId].Title;
        }

        public void DocModified(string docId)
        {
        }

        /// <summary>
        /// Asks in the upload dialog how to store the document (a read-only one can't become a
        /// revision of itself); the host then writes to a fresh file in the temp folder.
        /// </summary>
        public void DocPrepareSave(string docId, int menuItemId, string[] docProperties, out string targetFileName)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocPrepareSave in");
            EnsureOnBase();
            OnBaseDocument doc = _documents[docId];
            // The flag is true unless the document was opened read-write, matching the rule in the
            // summary above.
            DocUploadModel model = DocUploadModel.FromDocument(doc.Document, doc.OpenMode != OpenMode.OPEN_READWRITE);
            model.FileTypeByFile = doc.FileType;
            if (!ShowUploadDialog(model))
                throw new COMException("Saving canceled", ERRORS.E_CANCELLED);
            // The choices wait here for the DocSave call that follows.
            doc.UploadModel = model;
            // A fresh file in the temp folder, so the current local copy isn't overwritten.
            targetFileName = TempFileHandler.GenerateUniqueTempFileNameInFolder(tempRoot, doc.Title);
            Log.TraceData(TraceEventType.Verbose, LogID, "DocPrepareSave out");
        }

        /// <summary>
        /// Stores the file as prepared. A new document (or another one chosen in the conflict
        /// dialog) comes back as newDocId; a new revision of this one moves it to that revision.
        /// </summary>
        public void DocSave(string docId, string targetFileName, out string newDocId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSave in");
            EnsureOnBase();
            OnBaseDocument doc = _documents[docId];
            DocUploadModel model = doc.UploadModel;
            // Cleared before use, so each prepared save is stored once; a DocSave without a
            // DocPrepareSave, or a second one, throws E_CANCELLED.
            doc.UploadModel = null;
            if (model == null)
                throw new COMException("Saving canceled", ERRORS.E_CANCELLED);
            // The title without its extension is passed to Store; null means storing failed.
            Document stored = OnBase.Store(model, targetFileName, Path.GetFileNameWithoutExtension(doc.Title));
            if (stored == null)
                throw new COMException("Saving failed");
            // The first entry of Revisions is what this document entry is moved to.
            Revision latest = stored.Revisions.First();
            newDocId = null;
            // The same ID means a new revision of this document: the entry is updated in place,
            // newDocId stays null, and its check-out flag is kept for DocClose.
            if (stored.ID == doc.Document.ID)
            {
                doc.Document = stored;
                doc.Revision = latest;
                doc.FileType = model.FileType;
                doc.LocalFileName = targetFileName;
            }
            else
            {
                // Another document gets its own entry, opened read-write with the saved file as
                // its local copy but not checked out; the original entry keeps its old revision.
                newDocId = AddDocument(stored, latest, model.FileType, targetFileName);
                _documents[newDocId].OpenMode = OpenMode.OPEN_READWRITE;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSave out");
        }

        /// <summary>
        /// Stores a local file as a new document, or as the upload dialog says; null when
        /// cancelled or failed.
        /// </summary>
        public string DocAddNew(string sourceFile, string title, string[] docProperties)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocAddNew in");
            EnsureOnBase();
            // The file type is preset from the source file's extension.
            DocUploadModel model = new DocUploadModel { FileTypeByFile = OnBase.FileTypeByExtension(Path.GetExtension(sourceFile)) };
            if (!ShowUploadDialog(model))
                return null;
            Document stored = OnBase.Store(model, sourceFile, title);
            if (stored == null)
                return null;
            // The source file itself becomes the local copy, and the open mode stays OPEN_NONE.
            return AddDocument(stored, stored.Revisions.First(), model.FileType, sourceFile);
        }

        /// <summary>
        /// Releases the check-out and forgets the document.
        /// </summary>
        public void DocClose(string docId, int intReason)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocClose in");
            OnBaseDocument doc = _documents[docId];
            // A check-in happens only for a document this connector checked out and while a
            // session is open; otherwise the entry is just removed.
            if (doc.CheckedOut && OnBase.IsConnected)
                OnBase.CheckIn(doc.Document);
            _documents.Remove(docId);
            Log.TraceData(TraceEventType.Verbose, LogID, "DocClose out");
        }

        /// <summary>
        /// Gives the id of the kept document whose local copy this is, else null.
        /// </summary>
        public string FileIsFromDms(string localFile)
        {
            if (string.IsNullOrEmpty(localFile))
                return null;
            // Both sides are made full paths and compared without case, so "C:\Tmp\a\..\Doc.pdf"
            // matches a kept "c:\tmp\doc.pdf".
            string full = Path.GetFullPath(localFile);
            OnBaseDocument doc = _documents.Values.FirstOrDefault(d => d.LocalFileName != null
                && string.Equals(Path.GetFullPath(d.LocalFileName), full, StringComparison.OrdinalIgnoreCase));
            // With several entries on the same file, the first one the dictionary yields is
            // returned.
            return doc == null ? null : doc.UniqueId;
        }
        #endregion

        #region Property page
        public IPropertyPageHandler PropertyPageHandler { get { return this; } }

        int IPropertyPageHandler.Create(int parenthWnd)
        {
            // The returned page handle is the hWnd the host passes to the later CheckData and
            // UpdateData calls.
            return SettingsPage.Create(new IntPtr(parenthWnd));
        }

        void IPropertyPageHandler.CheckData(int hWnd)
        {
            SettingsPage page = SettingsPage.GetPage(hWnd);
            // When no page matches the handle the check passes; invalid data throws so the host
            // gets an error.
            if (page != null && !page.CheckData())
                throw new COMException("Invalid settings");
        }

        void IPropertyPageHandler.UpdateData(int hWnd)
        {
            SettingsPage page = SettingsPage.GetPage(hWnd);
            // When no page matches the handle, nothing is written to the registry.
            if (page != null)
                page.UpdateData();
        }

        void IPropertyPageHandler.ShowHelp(int hWnd)
        {
        }
        #endregion
    }
}
