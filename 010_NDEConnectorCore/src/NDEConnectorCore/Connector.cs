/*
 * Implements the COM-visible DMS connector interface the host calls, and keeps every document it
 * hands out in a dictionary keyed by the document's UniqueId. Init must run before the menu and
 * document calls; Shutdown closes the open documents and tears the client down. Each document
 * operation points the NetDocs client at the host's window, resets the shared static
 * OperationResult, and does its work through Document. In a finally block it then reads
 * OperationResult to show an error box and, for open and save, throws a COMException that the host
 * receives. Logging goes to one TraceSource, set up in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DMSConnector;
using DmsNetCommon;
using DmsNetCommon.GenericTypes;
using ElveRex;
using NDEConnectorCore.Properties;
using CloseReason = DMSConnector.CloseReason;
using OpenMode = DMSConnector.OpenMode;
using MenuItem = DmsNetCommon.MenuItem;

namespace NDEConnectorCore
{
    /// <summary>
    /// Holds the HRESULT that is attached to COMException when an open is canceled, and whenever a
    /// save fails or is canceled.
    /// </summary>
    public abstract class ERRORS
    {
        public const int E_CANCELLED = unchecked((int)0x8004000C);
    }

    /// <summary>
    /// The NetDocuments connector that the host loads by its ProgId. Each DMS step goes through
    /// Document and the desktop client (ElveRex.NetDocs).
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("NDEConnector.Connector")]
    public class Connector : IDMSConnector
    {
        /// <summary>
        /// Reads the type's ProgId attribute, which is "NDEConnector.Connector" for this class.
        /// First throws InvalidOperationException when the type has no ProgId attribute.
        /// </summary>
        public static string GetProgId(Type t)
        {
            return ((ProgIdAttribute)t.GetCustomAttributes(typeof(ProgIdAttribute), true).First()).Value;
        }

        /// <summary>
        /// Returned by ConnectorName and used as the menu title.
        /// </summary>
        protected string _connectorName = "NetDocuments";
        protected string _languageCode;
        protected bool _initialized = false;
        protected MenuItemList _menuItems;
        protected IntPtr _parentWindow = IntPtr.Zero;
        /// <summary>
        /// Every Document handed to the host lives here under its UniqueId. Add throws
        /// ArgumentException on a duplicate id. Only DocClose and Shutdown remove entries.
        /// </summary>
        protected Dictionary<string, Document> _documents = new Dictionary<string, Document>();

        internal static TraceSource Log = new TraceSource("Connector");
        internal const int LogID = 1;

        /// <summary>
        /// Set by every constructor call, so it refers to the most recently created connector.
        /// </summary>
        static public Connector theConnector;

        public Connector()
        {
            theConnector = this;
        }

        /// <summary>
        /// Log listeners are attached only when a log file is configured. A failed sign-in is
        /// told to the user once, by the connector that is current.
        /// </summary>
        static Connector()
        {
            // This class, Document and NetDocs share the one listener, so all three write into the
            // same log file.
            var logFile = LogHelper.LogFile("NetDocuments");
            if (!string.IsNullOrEmpty(logFile))
            {
                Trace.AutoFlush = true;
                var sw = new TextWriterTraceListener(logFile);
                SetLog(sw, "verbose");
                Document.SetLog(sw, "verbose", false);
                NetDocs.SetLog(sw, "Verbose");
            }
            // The handler reads theConnector when the event fires, so it uses the connector that
            // is current at that moment, not the one that was current at subscription.
            NetDocs.LoginFailed += () => theConnector.ShowMessage(Resources.LoginFailed);
        }

        public static void SetLog(TextWriterTraceListener listener, string level)
        {
            // Clearing first keeps a repeated call from writing each line twice. SourceSwitch
            // parses the level string, so "verbose" lets Verbose and every more severe event
            // through.
            Log.Listeners.Clear();
            Log.Listeners.Add(listener);
            Log.Switch = new SourceSwitch("ConnSwitch", level);
        }

        public string ConnectorName
        {
            get { return _connectorName; }
        }

        public int ParentWindow
        {
            // The host passes the handle as an int. It becomes the owner of message boxes and,
            // through EnsureNetDocs, of the client's dialogs.
            set { _parentWindow = new IntPtr(value); }
        }

        public IPropertyPageHandler PropertyPageHandler
        {
            // Returning null gives the host no property page for this connector.
            get { return null; }
        }

        // this is called after the DLL is loaded by DMS
        public void Init(object application, string LangCode)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Init in");
            // Guarded by _initialized, so repeated calls do nothing. If the install check throws,
            // _initialized stays false and a later Init tries again.
            if (!_initialized)
            {
                if (!NetDocs.IsAPIInstalled)
                    throw new COMException("Init failed - no ndOffice install found");

                _languageCode = LangCode;
                // The culture goes into Resources.Culture, so every later resource lookup, such as
                // error texts and the dialog title, uses that language.
                CultureInfo ci = Langs.initialize_culture(_languageCode);
                Resources.Culture = ci;

                // MenuGetNumberOfItems and MenuGetMenuItem read _menuItems, so they depend on Init
                // having run.
                _menuItems = MenuItemList.Create(NdResourceLoader.menuDefinitions, new NdResourceLoader());
                _initialized = true;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Init out");
        }

        // this is called before the DLL is unloaded by DMS
        public void Shutdown()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Shutdown in");
            if (_initialized)
            {
                // Only documents that are actually open are closed; the dictionary is then emptied
                // whatever their mode.
                foreach (var doc in _documents.Values.Where(d => d.OpenMode != OpenMode.OPEN_NONE))
                    doc.Close();
                _documents.Clear();

                // IsInstanced is checked first, so Shutdown does not go through Instance when it
                // reports no instance.
                if (NetDocs.IsInstanced)
                    NetDocs.Instance.UnInitialize();
                _initialized = false;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Shutdown out");
        }

        #region Connector Menu Actions

        public void MenuGetNumberOfItems(out int num, out string title)
        {
            // The count given here bounds the num values that MenuGetMenuItem accepts.
            num = _menuItems.Count;
            title = _connectorName;
        }

        public void MenuGetMenuItem(int num, out int menuItemId, out string text, out string tooltip, out bool isPartOfToolbar,
            out CallbackType cbType, out int hIconBig, out int hIconSmall, out bool enabledWithoutDoc)
        {
            // Valid indices are 0 to Count-1: with three items, num 3 throws.
            if (num < 0 || num >= _menuItems.Count)
                throw new ArgumentOutOfRangeException("num");

            MenuItem item = _menuItems[num];
            menuItemId = item.menuItemId;
            text = item.text;
            tooltip = item.tooltip;
            isPartOfToolbar = item.isPartOfToolbar;
            cbType = item.cbType;
            // ToInt32 throws OverflowException for a handle value that does not fit in 32 bits.
            hIconBig = item.hIconBig.ToInt32();
            hIconSmall = item.hIconSmall.ToInt32();
            enabledWithoutDoc = item.enabledWithoutDoc;
        }

        public bool MenuGetItemState(int menuItemId, string docId)
        {
            // Every item is reported as enabled, whatever the document.
            return true;
        }

        public void MenuAction(int menuItemId, string docId)
        {
        }

        #endregion Connector Menu Actions

        #region Document Management

        public void DocSelectFiles(SelectType type, int MenuIndex, out string[] docIds)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSelectFiles in");
            EnsureNetDocs();
            ResetOperationResult();
            try
            {
                // Any type other than SELECT_SINGLE_FILE lets the user pick several files.
                Document[] docs = Document.SelectFiles(_parentWindow, type != SelectType.SELECT_SINGLE_FILE);
                foreach (var doc in docs)
                    _documents.Add(doc.UniqueId, doc);

                // An empty selection gives null rather than an empty array.
                docIds = docs.Length == 0 ? null : docs.Select(d => d.UniqueId).ToArray();
            }
            finally
            {
                // Success and cancel show nothing. An error recorded in OperationResult is shown
                // but not thrown, so the method still returns normally.
                if (!OperationResult.IsOK && !OperationResult.IsCanceled)
                    ReportError(OperationResult);
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSelectFiles out");
        }

        /// <summary>
        /// Read-write checks the document out, read-only downloads a copy and marks it read-only;
        /// no mode given opens it read-write.
        /// </summary>
        public void DocOpen(string docId, OpenMode mode)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocOpen in");
            EnsureNetDocs();
            ResetOperationResult();
            try
            {
                // An unknown docId throws KeyNotFoundException. The finally block still runs, but
                // OperationResult is still OK after the reset, so it adds nothing.
                Document doc = _documents[docId];
                doc.Open(mode == OpenMode.OPEN_NONE ? OpenMode.OPEN_READWRITE : mode);

                // A successful open that left no local file is turned into UnknownError, so the
                // host never gets a document without a file. The read-only mark is set only after
                // an open that succeeded.
                if (OperationResult.IsOK && string.IsNullOrEmpty(doc.LocalFileName))
                    OperationResult = new COR_GeneralError(ConnectorOperationResultID.UnknownError);
                else if (OperationResult.IsOK && doc.OpenMode == OpenMode.OPEN_READONLY)
                    SetReadonly(doc.LocalFileName, true);
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    // A cancel throws E_CANCELLED without a message box. Any other failure is
                    // shown first and then thrown with COMException's generic code.
                    if (OperationResult.IsCanceled)
                        throw new COMException("Opening canceled", ERRORS.E_CANCELLED);

                    ReportError(OperationResult);
                    throw new COMException("Opening failed");
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocOpen out");
        }

        public string DocGetLocalFile(string docId)
        {
            return _documents[docId].LocalFileName;
        }

        public string DocGetTitle(string docId)
        {
            return _documents[docId].Title;
        }

        public OpenMode DocGetOpenMode(string docId)
        {
            return _documents[docId].OpenMode;
        }

        public void DocModified(string docId)
        {
        }

        /// <summary>
        /// A plain save of a checked-out document goes back silently to its local file, which the
        /// client puts back as a new version. The menu's Save item, and a read-only copy, save
        /// from a temp file through the client's save dialog.
        /// </summary>
        public void DocPrepareSave(string docId, int menuItemId, string[] docProperties, out string targetFileName)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocPrepareSave in");
            EnsureNetDocs();
            ResetOperationResult();

            Document doc = _documents[docId];
            bool silent = menuItemId != (int)ItemId.SAVE && doc.OpenMode == OpenMode.OPEN_READWRITE;
            doc.PrepareSilentSave(silent);
            // A non-silent save gets a new unique name in NetDocs.TempRoot. Path.GetFileName keeps
            // only the last part of the local path, or of the title when there is no local file.
            targetFileName = silent ? doc.LocalFileName
                : TempFileHandler.GenerateUniqueTempFileNameInFolder(NetDocs.TempRoot,
                    Path.GetFileName(string.IsNullOrEmpty(doc.LocalFileName) ? doc.Title : doc.LocalFileName));
            Log.TraceData(TraceEventType.Verbose, LogID, "DocPrepareSave out");
        }

        public void DocSave(string docId, string targetFileName, out string newDocId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSave in");
            EnsureNetDocs();
            ResetOperationResult();
            newDocId = null;
            try
            {
                Document doc = _documents[docId];
                Document saved = doc.Save(targetFileName);

                // A null result with no error recorded is given one: a silent save reports
                // UpdateFailed with the target file, and any other save reports CreateFailed. An
                // error already set during Save is kept.
                if (saved == null)
                {
                    if (OperationResult.IsOK)
                        OperationResult = doc.SilentSave
                            ? new COR_GeneralError(ConnectorOperationResultID.UpdateFailed, targetFileName)
                            : new COR_GeneralError(ConnectorOperationResultID.CreateFailed);
                }
                else if (saved != doc)
                {
                    // remember document instances returned by the framework
                    _documents.Add(saved.UniqueId, saved);
                    // A save that produced a new instance hands its id back. When Save returns the
                    // same instance, newDocId stays null.
                    newDocId = saved.UniqueId;
                }
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    if (!OperationResult.IsCanceled)
                        ReportError(OperationResult);
                    // Failure and cancel both reach the host as COMException with E_CANCELLED;
                    // only a failure shows a message box first.
                    throw new COMException("Saving failed or canceled", ERRORS.E_CANCELLED);
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSave out");
        }

        public string DocAddNew(string sourceFile, string title, string[] docProperties)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocAddNew in");
            EnsureNetDocs();
            ResetOperationResult();
            try
            {
                // When no document is created, null goes back to the host. The finally block still
                // runs, showing any recorded error and writing the exit log.
                var doc = Document.CreateNewDocument(_parentWindow, "", sourceFile, title, null);
                if (doc == null)
                    return null;

                _documents.Add(doc.UniqueId, doc);
                return doc.UniqueId;
            }
            finally
            {
                if (!OperationResult.IsOK && !OperationResult.IsCanceled)
                    ReportError(OperationResult);
                Log.TraceData(TraceEventType.Verbose, LogID, "DocAddNew out");
            }
        }

        public void DocClose(string docId, CloseReason reason)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocClose in");
            EnsureNetDocs();
            ResetOperationResult();
            try
            {
                // The read-only mark that DocOpen set goes first, so that Close can delete the copy.
                Document doc = _documents[docId];
                if (doc.OpenMode == OpenMode.OPEN_READONLY && File.Exists(doc.LocalFileName))
                    SetReadonly(doc.LocalFileName, false);
                doc.Close();
                // The entry is removed only after Close returns. If Close throws, the document
                // stays registered.
                _documents.Remove(docId);
            }
            finally
            {
                // Unlike open and save, any recorded close result that isn't OK is shown, cancel
                // included, and never thrown.
                if (!OperationResult.IsOK)
                    ReportError(OperationResult);
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocClose out");
        }

        /// <summary>
        /// A local file that the client tracks (e.g. opened from the browser) becomes a document
        /// of this connector; any other file gives null.
        /// </summary>
        public string FileIsFromDms(string localFile)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "FileIsFromDms in");
            EnsureNetDocs();

            string uniqId = null;
            // A null docInfo means the client does not know the file, and null is returned.
            var docInfo = NetDocs.Instance.GetDocInfoByFileName(localFile);
            if (docInfo != null)
            {
                // The file's current read-only attribute goes into the new Document, and each
                // successful call registers a newly created instance.
                var doc = Document.DocumentFromDmsFile(docInfo, localFile, IsFileReadOnly(localFile));
                _documents.Add(doc.UniqueId, doc);
                uniqId = doc.UniqueId;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "FileIsFromDms out");
            return uniqId;
        }

        #endregion Document Management

        /// <summary>
        /// True when this NetDocuments version is already open for writing here.
        /// </summary>
        public bool IsVersionOpened(string ndId, int version)
        {
            // Only read-write instances count: the same NdId and version open read-only gives
            // false.
            return _documents.Values.Any(d => d.NdId == ndId && d.Version == version && d.OpenMode == OpenMode.OPEN_READWRITE);
        }

        public static bool IsFileReadOnly(string fileName)
        {
            // A missing file counts as not read-only instead of throwing.
            return File.Exists(fileName) && file_attributes.get_read_only(fileName);
        }

        public static void SetReadonly(string fileName, bool readOnly)
        {
            if (readOnly)
                file_attributes.set_read_only(fileName);
            else
                file_attributes.set_read_write(fileName);
        }

        #region Utility Functions

        /// <summary>
        /// One result is shared by every connector instance and by any code that sets
        /// OperationResult. Each operation resets it to COR_OK first, so a result left from an
        /// earlier call does not carry into the next one.
        /// </summary>
        static ConnectorOperationResult operationResult = new COR_OK();

        public static ConnectorOperationResult OperationResult
        {
            get { return operationResult; }
            set { operationResult = value; }
        }

        public static void ResetOperationResult()
        {
            OperationResult = new COR_OK();
        }

        public void ReportError(ConnectorOperationResult cor)
        {
            // ToErrorMsg gives the text, and ShowMessage shows it with the error icon.
            ShowMessage(cor.ToErrorMsg());
        }

        // Above the host's window when it has given one.
        void ShowMessage(string text)
        {
            // When HasHandle is false, for example before the host has set ParentWindow, the box
            // has no owner.
            var owner = new WindowWrapper(_parentWindow);
            if (owner.HasHandle)
                MessageBox.Show(owner, text, Resources.DialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                MessageBox.Show(text, Resources.DialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Dialogs of the client open above the host's current window.
        private void EnsureNetDocs()
        {
            // Called at the start of each DMS operation, so the client's dialogs use the window
            // the host set most recently.
            NetDocs.Instance.ParentWindow = _parentWindow;
        }

        #endregion
    }
}
