using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using COMWrappers = DMSConnector;
using DMSConnector;
using System.Windows;
using System.Runtime.InteropServices;
using Media = System.Windows.Media;
using DmsNetCommon;
using DmsNetCommon.GenericTypes;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using HPTrimConnectorCore.Properties;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;
using MenuItem = DmsNetCommon.MenuItem;


namespace HPTrimConnectorCore
{
    public abstract class ERRORS
    {
        /// <summary>
        /// COM HRESULT that the host reads as a user cancel rather than a failure.
        /// </summary>
        public const int E_CANCELLED = unchecked((int)0x8004000C);
    }

    [ProgId("HPTrimConnector.Connector")]
    public class Connector : MarshalByRefObject, COMWrappers.IPropertyPageHandler
    {
        #region Static parts

        public static string GetProgId( Type t )
        {
            // Throws if the type has no ProgIdAttribute.
            return ( (ProgIdAttribute)t.GetCustomAttributes( typeof( ProgIdAttribute ), true ).First() ).Value;
        }

        #endregion Static parts

        #region members

        protected string _connectorName;
        protected string _languageCode;
        protected bool _initialized = false;
        protected MenuItemList _menuItems;
        protected RegPersistManager registrySettings_;
        protected IntPtr _parentWindow = IntPtr.Zero;
        protected Dictionary<string, Document> _documents = new Dictionary<string, Document>();
        protected string tempRoot = null;
        public string TempRoot { get { return tempRoot; } }

        private bool saveOnClose;

        internal static TraceSource Log = new TraceSource("Connector");
        internal const int LogID = 1;
        #endregion members

        public Connector()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "ctor in");

            _connectorName = "HP Trim";
            registrySettings_ = new RegPersistManager();
            theConnector = this;

            Log.TraceData(TraceEventType.Verbose, LogID, "ctor out");
        }

        /// <summary>
        /// Log listeners are attached only when a log file is configured. All four sources share
        /// one writer at verbose level.
        /// </summary>
        static Connector()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            var logFile = LogHelper.LogFile("HPTrim");
            if (!string.IsNullOrEmpty(logFile))
            {
                Trace.AutoFlush = true;
                var sw = new TextWriterTraceListener(logFile);
                SetLog(sw, "verbose");
                Document.SetLog(sw, "verbose");
                global::HPTrim.LorreLor.SetLog(sw, "verbose");
                global::HPTrim.LorreLor_net.SetLog(sw, "verbose");
            }
        }

        /// <summary>
        /// WPF's language for the connector's views; in a method of its own, so that a runtime
        /// without WPF fails here, inside Init's try, and not on entering Init.
        /// </summary>
        private static void OverrideLanguage(CultureInfo ci)
        {
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                System.Windows.Markup.XmlLanguage.GetLanguage(ci.IetfLanguageTag)));
        }

        /// <summary>
        /// A null lease keeps this remote object alive for as long as its AppDomain exists.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public static void SetLog(TextWriterTraceListener listener, string level)
        {
            Connector.Log.Listeners.Clear();
            Connector.Log.Listeners.Add(listener);
            Connector.Log.Switch = new SourceSwitch("ConnSwitch", level);
        }

        #region Connector Menu Actions
        // wird vom Framework aufgerufen, um Anzahl und Namen des Menüs zu erfahren


        public void MenuGetNumberOfItems(out int num, out string title)
        {
            num = _menuItems.Count;
            title = _connectorName;
        }
        // wird vom Framework aufgerufen, um die Einträge zu erfahren

        public void MenuGetMenuItem(
            int num,
            out int menuItemId,
            out string text,
            out string tooltip,
            out bool isPartOfToolbar,
            out int cbType,
            out int hIconBig,
            out int hIconSmall,
            out bool enabledWithoutDoc)
        {
            // num is a zero-based index into the menu list, in the range 0 to Count-1.
            if (num < 0 || num >= _menuItems.Count)
            {
                throw new ArgumentOutOfRangeException("num");
            }

            MenuItem item = _menuItems[num];

            menuItemId = item.menuItemId;
            text = item.text;
            tooltip = item.tooltip;
            isPartOfToolbar = item.isPartOfToolbar;
            cbType = (int)item.cbType;
            // ToInt32 throws OverflowException on 64-bit if the handle value does not fit in 32
            // bits.
            hIconBig = item.hIconBig.ToInt32();
            hIconSmall = item.hIconSmall.ToInt32();
            enabledWithoutDoc = item.enabledWithoutDoc;
        }

        // wird vom Framework aufgerufen, um Zustand einzufragen
        public bool MenuGetItemState(int menuItemId, string docId)
        {
            switch (menuItemId)
            {
                case (int)ItemId.MNU_PROPERTIES:     // Dokumenteigenschaften anzeigen
                    // Properties can be shown only for a document this connector tracks.
                    return docId != null && _documents.ContainsKey(docId);

                case 3:
                default:
                    return true;
            }
        }

        // wird vom Framework aufgerufen, um Menueintrag ausführen
        public void MenuAction(int menuItemId, string docId)
        {
            switch (menuItemId)
            {
                case (int)ItemId.MNU_PROPERTIES:     // Dokumenteigenschaften anzeigen
                    ShowDocProperties(docId);
                    break;
            }
        }
        #endregion Connector Menu Actions

        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return null;
        }

        // this is called after the DLL is loaded by DMS
        public virtual void Init(object application, string LangCode)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Init in");

            // Init is guarded so that repeated calls from the host do not recreate the temp folder
            // or the menu.
            if (!_initialized)
            {
                // keep the main window dispatcher
                if (MainDispatcher == null)
                    MainDispatcher = Dispatcher.CurrentDispatcher;

                // Fails before any state is set, so _initialized stays false and a later Init
                // tries again.
                if (!HPTrim.CheckInstall())
                    throw new COMException("Init failed - no hptrim client (x86) install found");

                tempRoot = TempFileHandler.CreateUniqueTempFolder("HPTrim");

                _languageCode = LangCode;

                // set the assemblys culture
                CultureInfo ci = Langs.initialize_culture(_languageCode);
                Resources.Culture = ci;

                // set the language for wpf items
                try
                {
                    // OverrideMetadata throws if the metadata was already overridden in this
                    // AppDomain, for example by a second connector instance. The error is ignored.
                    OverrideLanguage(ci);
                }
                catch { }

                // create the menu list
                _menuItems = MenuItemList.Create(
                    HPTResourceLoader.menuDefinitions,
                    new HPTResourceLoader());

                // stellt fest, ob Views in der expliziten Sprache nicht vorhanden sind
                // Beispiel: user/expvi.fme existiert nicht, aber orgvi.fme existiert in der Sprache 'en-US'
                // wenn eine als Sprache ausgewählt wird, wo es keine Views gibt
                if (0 != string.Compare(registrySettings_.GetString("lang", ""), LangCode, true))
                {
                    ResetViews();
                }

                // remember language for upcoming Init calls
                registrySettings_.SetString("lang", LangCode);
                _initialized = true;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Init out");
        }

        // Ändern von Views für die neue Sprache
        private void ResetViews()
        {
        }

        // this is called before the DLL is unloaded by DMS
        public virtual void Shutdown()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Shutdown in");
            if (_initialized)
            {
                // Closes every tracked document before the temp folder is deleted, because their
                // local copies live under tempRoot.
                foreach (var mem in _documents.Values)
                    mem.Close();
                _documents.Clear();

                if (HPTrim.IsInitialized)
                    HPTrim.Instance.ShutDown();

                // Recursive delete. It throws if a file in the folder is still locked.
                Directory.Delete(tempRoot, true);
                _initialized = false;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Shutdown out");
        }

        public string ConnectorName
        {
            get { return _connectorName; }
        }

        public int ParentWindow
        { set { _parentWindow = new IntPtr(value); } }

        public RegPersistManager RegistrySettings
        {
            get { return registrySettings_; }
        }

        public IntPtr ParentWindowToGet
        {
            get { return _parentWindow; }
        }

        /////////// COMWrapper forwarding entrypoints
        ///
        #region Document Management

        // docProperties need only be respected when havenet at least 1 property with save = true
        public virtual string DocAddNew(string sourceFile, string title, string[] docProperties)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocAddNew in");
            EnsureHPTrim();
            ResetOperationResult();

            try
            {
                string fixedTitle;
                if (Path.HasExtension(sourceFile))
                    fixedTitle = title.ForceExtension(Path.GetExtension(sourceFile));
                else
                    fixedTitle = title;

                var doc = Document.CreateNewDocumentAndProgress(_parentWindow, "", sourceFile, fixedTitle);

                // remember document instances returned by the framework
                if (doc != null)
                {
                    if (doc.OTDoc == null)
                        ShowError("doc == null", null);

                    // Dictionary.Add throws if the UniqueId is already tracked.
                    _documents.Add(doc.UniqueId, doc);
                    return doc.UniqueId;
                }
                else
                    return null;
            }
            finally
            {
                // Runs in finally, so an error recorded in OperationResult is shown even if the
                // body threw.
                if (!OperationResult.IsOK)
                    ReportError(OperationResult);

                Log.TraceData(TraceEventType.Verbose, LogID, "DocAddNew out");
            }
        }

        public virtual void DocClose(string docId, int intReason)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocClose in");
            EnsureHPTrim();
            ResetOperationResult();

            try
            {
                // Throws KeyNotFoundException for an unknown docId. In that case the entry is not
                // removed and nothing is closed.
                _documents[docId].Close();
                _documents.Remove(docId);
            }
            finally
            {
                if (!OperationResult.IsOK)
                    ReportError(OperationResult);
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocClose out");
        }

        public virtual string DocGetLocalFile(string docId)
        {
            return _documents[docId].LocalFileName;
        }

        public virtual OpenMode DocGetOpenMode(string docId)
        {
            return _documents[docId].OpenMode;
        }

        public virtual string DocGetTitle(string docId)
        {
            return _documents[docId].Title;
        }

        public virtual void DocModified(string docId)
        {
        }

        public virtual void DocOpen(string docId, OpenMode mode)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocOpen in");
            EnsureHPTrim();
            ResetOperationResult();

            try
            {
                _documents[docId].OpenAndProgress(mode);
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    if (OperationResult.IsCanceled)
                    {
                        // A cancel is passed back as E_CANCELLED with no message box. Other
                        // failures are reported first and then thrown as a plain COMException.
                        throw new COMException("Opening canceled", ERRORS.E_CANCELLED);
                    }
                    else
                    {
                        ReportError(OperationResult);
                        throw new COMException("Opening failed");
                    }
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocOpen out");
        }

        // this allowes the connector to prepare the save
        // in this implementation the connector allways saves to a temp file
        // even if the host app should provide the final file name
        // this approuch has the advantages, that the connector can take control 
        // about caching and file hashing
        // the downside is that the host app has to deal with a different file name 
        // after save operations
        // assumption: DMS does create the target-file with the proposed file name in targetFileName
        // in addition DMS does not check if the file has changed
        public virtual void DocPrepareSave(
            string docId,
            int menuItemId,
            string[] docProperties,
            out string targetFileName)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocPrepareSave in");
            EnsureHPTrim();
            ResetOperationResult();

            try
            {
                Document doc = _documents[docId];

                // -1 means "save as": nothing is checked in here, and the host writes to a fresh
                // unique file in TempRoot.
                if (menuItemId == -1)
                {   // SAVE AS
                    if (doc.IsExternalOpen)
                    {
                        MessageBox.Show(new WindowWrapper(theConnector.ParentWindowToGet),
                            Resources.WarnMsgSaveBrowserOpened,
                            Resources.DialogTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // E_CANCELLED tells the host to stop this save quietly after the warning
                        // has been shown.
                        throw new COMException("Saving is done by HPTrim Framework", ERRORS.E_CANCELLED);
                    }

                    doc.SaveAs = true;

                    targetFileName =
                        TempFileHandler.GenerateUniqueTempFileNameInFolder(
                        TempRoot, Path.GetFileName(doc.LocalFileName));

                }
                else if (menuItemId == 0 && doc.OpenMode == OpenMode.OPEN_READWRITE && !saveOnClose)
                {
                    doc.PrepareSilentOverwrite(true);
                    targetFileName = "does not matter";
                }
                else
                {
                    if (doc.IsExternalOpen)
                    {
                        MessageBox.Show(new WindowWrapper(theConnector.ParentWindowToGet),
                            Resources.WarnMsgSaveBrowserOpened,
                            Resources.DialogTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        throw new COMException("Saving is done by HPTrim Framework", ERRORS.E_CANCELLED);
                    }

                    doc.PrepareSilentOverwrite(false);

                    // A false return means the user cancelled the prepare dialog, which is passed
                    // back to the host as E_CANCELLED.
                    if (!doc.PrepareSave(_parentWindow, ""))
                    {
                        throw new COMException("Saving canceled", ERRORS.E_CANCELLED);
                    }

                    targetFileName =
                        TempFileHandler.GenerateUniqueTempFileNameInFolder(
                        TempRoot, Path.GetFileName(doc.LocalFileName));
                }
            }
            finally
            {
                // Runs on every exit path, so the flag records whether this call came from menu
                // item 0. A following DocSave treats a failure as a save on close and keeps
                // retrying, and the next DocPrepareSave with item 0 takes the full prepare path
                // instead of the silent overwrite.
                saveOnClose = (menuItemId == 0); // "save" was in fact "close" with save

                if (!OperationResult.IsOK)
                {
                    ReportError(OperationResult);
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocPrepareSave out");
        }

        void SaveUntilSavedOrCancel(string docId, string targetFileName, out string newDocId)
        {
            newDocId = null;
            string givenTargetFileName;

            bool stop = false;
            while (!stop)
            {
                ResetOperationResult();

                try
                {
                    // -2 matches none of the special menu ids, so each retry goes through the full
                    // prepare step. The name it returns is ignored and the original targetFileName
                    // is saved.
                    DocPrepareSave(docId, -2, null, out givenTargetFileName);
                    DocSaveInternal(docId, targetFileName, out newDocId);
                }
                finally
                {
                    // Only a failure that is not a cancel loops. Each failed attempt is shown to
                    // the user before the next try.
                    if (OperationResult.IsOK || OperationResult.IsCanceled)
                        stop = true;
                    else
                        ReportError(OperationResult);
                }
            }
        }

        void DocSaveInternal(string docId, string targetFileName, out string newDocId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSaveInternal in");

            Document doc = _documents[docId];

            var newDoc = doc.SaveAndProgress(targetFileName);

            // remember document instances returned by the framework
            if (newDoc != null)
            {
                if (doc.OTDoc == null)
                    ShowError("OnBaseDoc == null", null);

                _documents.Add(newDoc.UniqueId, newDoc);
                newDocId = newDoc.UniqueId;
            }
            else
                newDocId = null;

            Log.TraceData(TraceEventType.Verbose, LogID, "DocSaveInternal out");
        }

        // this is called to save the document
        // normally the targetFileName is ignored because the file that has been
        // prepared in DocPrepareSave will be checked in
        // targetFileName is also respected for the case that OpenMode is READONLY
        // this is the DMS'es way to inform the connector that the save has to be performed
        // as a save-as
        //
        public virtual void DocSave(string docId, string targetFileName, out string newDocId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSave in");
            EnsureHPTrim();
            ResetOperationResult();

            try
            {
                Document doc = _documents[docId];

                // A finalized, read-only or "save as" document is stored as a new record from
                // targetFileName. The original entry stays in _documents and its SaveAs flag is
                // cleared.
                if (doc.IsFinalized || doc.OpenMode == OpenMode.OPEN_READONLY || doc.SaveAs == true)
                {
                    // save als
                    newDocId = DocAddNew(targetFileName, Path.GetFileName(doc.LocalFileName), null);
                    doc.SaveAs = false;

                    if (newDocId == null)
                    {
                        throw new COMException("DocAddNew failed or canceled", ERRORS.E_CANCELLED);
                    }
                }
                else
                {
                    //if browser has opened document, saving is handled in browser
                    // browser wont call close after save, means save on close will not be called too
                    if (doc.IsExternalOpen && !doc.SaveAs)
                    {
                        newDocId = null;
                        return;
                    }
                    DocSaveInternal(docId, targetFileName, out newDocId);
                }
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    // When the save was part of a close, the error is shown once and then the save
                    // is retried in a loop until it succeeds or the user cancels.
                    if (saveOnClose && !OperationResult.IsCanceled)
                    {
                        ReportError(OperationResult);

                        // Save on exit should Save no matter what
                        // if errors like documnet has been changed occur we'll try
                        // to save until no error or user cancels
                        SaveUntilSavedOrCancel(docId, targetFileName, out newDocId);
                    }

                    // OperationResult is checked again because SaveUntilSavedOrCancel may have
                    // cleared the failure. Any result still not OK ends in E_CANCELLED, even for
                    // real errors.
                    if (!OperationResult.IsOK)
                    {
                        if (!OperationResult.IsCanceled)
                        {
                            ReportError(OperationResult);
                        }
                        throw new COMException("Operation failed", ERRORS.E_CANCELLED);
                    }
                }
                // Resets the flag after every save attempt so that a later plain save is not
                // treated as a close.
                saveOnClose = false;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSave out");
        }

        // Diese Funktion wird nur aufgerufen, wenn im Anzeigeformat das MSO_MULTI
        // gesetzt wird und der Anzeige folder auch in den Attributen MSO_ISFCAT
        // besitzt. Solche folder können natürlich auch zugeordnet werden wie ganz
        // normale folder.
        // type = OPEN_ATTACHMENT wird nicht plausibilisiert
        public virtual void DocSelectFiles(
            SelectType type,
            int MenuIndex,
            out string[] docIds)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSelectFiles in");
            EnsureHPTrim();
            ResetOperationResult();

            try
            {
                Document[] docs = Document.SelectFiles(_parentWindow, type);

                List<string> docIdList = new List<string>(docs.Length);
                foreach (var doc in docs)
                {
                    // remember document instances returned by the framework
                    if (doc.OTDoc == null)
                        ShowError("OTDoc == null", null);

                    _documents.Add(doc.UniqueId, doc);
                    docIdList.Add(doc.UniqueId);
                }

                docIds = docIdList.ToArray();

                // The host gets null rather than an empty array when nothing was selected.
                if (docIds.Length == 0)
                    docIds = null;
            }
            finally
            {
                if (!OperationResult.IsOK)
                    ReportError(OperationResult);
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSelectFiles out");
        }

        // is called when the file is in a temporary folder, then this function is expected to
        // return a docId, if this doc is managed by the connector
        // if the file is from the dms and saved in the dms-client cache, the DocId should
        // be returned and the dms client should provide callbacks to be able to manage
        // the document
        // in this function the groups functionality should also be implemented to allow to
        // implement a kind of "auto document converter" function.
        //
        public virtual string FileIsFromDms(string localFile)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "FileIsFromDms in");
            EnsureHPTrim();

            string uniqId = null;
            // A path that resolves to a stored record is registered as a new Document on every
            // call, so the same file can get several tracked entries.
            var ottid = HPTrim.Instance.DocIdFromPath(localFile);
            if (ottid != null)
            {
                var doc = new Document(ottid, localFile);
                _documents.Add(doc.UniqueId, doc);
                uniqId = doc.UniqueId;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "FileIsFromDms out");
            return uniqId;
        }

        #endregion Document Management

        #region Property Page
        // Lebensdauer: dieses Callbackobjekt bleibt immer bestehen, solange der Connector verfügbar ist
        public IPropertyPageHandler PropertyPageHandler
        {
            get { return null; }
        }

        #endregion Property Page

        // get the count of opened documents
        public int OpenedDocCount
        {
            get
            {
                // Counts tracked documents whose mode is anything except OPEN_NONE.
                return
                    _documents.Values.Count(d => d.OpenMode != OpenMode.OPEN_NONE);
            }
        }

        // get the count of opened writable documents
        public int WritableDocCount
        {
            get
            {
                return
                    _documents.Values.Count(d => d.OpenMode == OpenMode.OPEN_READWRITE);
            }
        }

        public static System.Windows.Threading.Dispatcher MainDispatcher
        {
            get;
            private set;
        }

        public List<Document> GetDocumentsByOTId(global::HPTrim.DocId docId)
        {
            // Compares by ItemID only, so several local instances of one record all match.
            return _documents.Values.Where(d => d.OTDoc.ItemID == docId.ItemID).ToList();
        }

        public Document GetDocumentByUniqId(string uniqId)
        {
            Document doc = null;
            _documents.TryGetValue(uniqId, out doc);
            return doc;
        }

        private void ShowDocProperties(string docId)
        {
            EnsureHPTrim();

            if (!_documents.ContainsKey(docId))
                return;

            Document doc = _documents[docId];
            HPTrim.Instance.ShowDocProperties(doc.OTDoc);
        }

        #region IPropertyPageHandler Members

        int IPropertyPageHandler.Create(int parenthWnd)
        {
            PropertySheet2 ps = new PropertySheet2(this);

            // Embeds the sheet window into the host's property dialog. The returned handle is
            // later passed back to ShowHelp, CheckData and UpdateData.
            SetParent(ps.Handle, new IntPtr(parenthWnd));

            return ps.Handle.ToInt32();
        }

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        void IPropertyPageHandler.ShowHelp(int hWnd)
        {
            PropertySheet2 ps = PropertySheet2.GetSheet(hWnd);

            if (ps != null)
            {
                ps.ShowHelp();
            }
        }


        void IPropertyPageHandler.CheckData(int hWnd)
        {
            PropertySheet2 ps = PropertySheet2.GetSheet(hWnd);

            if (ps != null)
            {
                ps.CheckData();
            }
        }

        void IPropertyPageHandler.UpdateData(int hWnd)
        {
            PropertySheet2 ps = PropertySheet2.GetSheet(hWnd);

            if (ps != null)
            {
                ps.UpdateData();
            }
        }
        #endregion IPropertyPageHandler Members

        #region Utility Functions
        static public Connector theConnector;
        /// <summary>
        /// One static result shared by every call. Each public operation resets it at its start and
        /// checks it in finally.
        /// </summary>
        static ConnectorOperationResult operationResult;

        public static ConnectorOperationResult OperationResult
        {
            get { return Connector.operationResult; }
            set { Connector.operationResult = value; }
        }
        public static void ResetOperationResult()
        {
            OperationResult = new COR_OK();
        }
        public void ReportError(ConnectorOperationResult cor)
        {
            MessageBox.Show(new WindowWrapper(theConnector.ParentWindowToGet),
                OperationResult.ToErrorMsg(),
                Resources.DialogTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        public void ShowError(string message, object error)
        {
        }

        private void EnsureHPTrim()
        {
            if (!HPTrim.IsInitialized)
            {
                // Setup is attempted lazily on first use. On failure it throws and no operation
                // runs.
                if (!HPTrim.Initialize())
                    throw new UnauthorizedAccessException("HPTrim failed to Initialize");
            }
            // Refreshed on every call so that dialogs from the record system use the current host
            // window.
            HPTrim.Instance.ParentWindow = ParentWindowToGet;
        }

        #endregion
    }
}
