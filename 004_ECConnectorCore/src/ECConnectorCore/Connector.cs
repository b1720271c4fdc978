/*
 * Implements a document-management connector for a COM host. The host calls Init once, then menu,
 * document and property-page calls, then Shutdown. A static constructor sets up assembly
 * resolution, trace logging and an ini-driven flag. Each document operation first makes sure the
 * EnterpriseConnect SDK is ready on the calling thread through EnsureOpenText. It resets the
 * static OperationResult to OK, calls into Document, and reads OperationResult in a finally block
 * to show a dialog or throw a COMException. Documents live in _documents under their UniqueId, the
 * string id the host uses in every later call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Threading;
using DmsNetCommon;
using DMSConnector;
using CALNERO;

namespace ECConnectorCore
{
    public abstract class ERRORS
    {
        /// <summary>
        /// HRESULT carried by the COMException thrown for cancels in DocAddNew, DocOpen and
        /// DocPrepareSave, and for any failure or cancel that DocSave gives up on.
        /// </summary>
        public const int E_CANCELLED = unchecked((int)0x800401d4);
    }

    [ProgId("ECConnector.Connector")]
    public class Connector : MarshalByRefObject, IPropertyPageHandler
    {
        protected string _languageCode;
        protected bool _initialized = false;

        protected string _connectorName = "Enterprise Connect";

        protected IntPtr _parentWindow = IntPtr.Zero;

        /// <summary>
        /// Every document handed to the host, keyed by UniqueId. Added by DocAddNew,
        /// DocSelectFiles, FileIsFromDms, HandleDocumentLink and a successful save. Removed only by
        /// DocClose and Shutdown. Adding an existing key makes Dictionary.Add throw.
        /// </summary>
        protected Dictionary<string, Document> _documents = new Dictionary<string, Document>();

        /// <summary>
        /// Built in Init, so the menu methods need Init to have run first.
        /// </summary>
        protected MenuItemList _menuItems;

        public ECRegistry registrySettings;

        /// <summary>
        /// Set by the constructor to the most recently built instance; ReportError reads its parent
        /// window from here.
        /// </summary>
        public static Connector theConnector;

        /// <summary>
        /// Set by DocPrepareSave (true when menuItemId is 0), read by DocSaveInternal and DocSave,
        /// and reset to false at the end of every DocSave.
        /// </summary>
        private bool saveOnClose;

        private string tempRoot;
        public string TempRoot { get { return tempRoot; } }

        public static Dispatcher MainDispatcher { get; private set; }

        public static string GetProgId(Type t)
        {
            // First() throws InvalidOperationException when the type and its bases carry no
            // ProgIdAttribute.
            return ((ProgIdAttribute)t.GetCustomAttributes(typeof(ProgIdAttribute), true).First()).Value;
        }

        /// <summary>
        /// Shared by all instances and threads. Each document operation resets it to OK before its
        /// work and inspects it in its finally block.
        /// </summary>
        public static ConnectorOperationResult OperationResult { get; set; }
        public static void ResetOperationResult()
        {
            OperationResult = new COR_OK();
        }

        public void ReportError(ConnectorOperationResult cor)
        {
            // Shows the message of the static OperationResult, owned by the host window stored on
            // theConnector.
            MUI_MessageBox.Show(new WindowWrapper(theConnector.ParentWindowToGet), 
                OperationResult.ToErrorMsg(),
                Properties.Resources.DialogTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        public static void SetLog(TextWriterTraceListener listener, string level)
        {
            // Replaces all existing listeners, so only the given listener receives this source's
            // output. The level string is parsed by SourceSwitch, for example "verbose".
            Log.Listeners.Clear();
            Log.Listeners.Add(listener);
            Log.Switch = new SourceSwitch("ConnSwitch", level);
        }

        /// <summary>
        /// Its field initializer runs before the static constructor body, so the SetLog call there
        /// already finds it.
        /// </summary>
        private static TraceSource Log = new TraceSource("Connector");
        private const int LogID = 1;

        /*
         * Check for C:\ProgramData\Galtarix\PDFProDMS.ini 
         * If exists read
         * [ECConnector] 
         * forcedunreserve=true
         */

        public static bool ForcedUnreserve = false;

        /// <summary>
        /// Records itself in theConnector and creates the registry settings used for credentials
        /// and the last authentication id.
        /// </summary>
        public Connector()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Connector ctor in");
            registrySettings = new ECRegistry();
            theConnector = this;
            Log.TraceData(TraceEventType.Verbose, LogID, "Connect ctor out");
        }

        static Connector()
        {
            // Hooked up before any other step so that later loads of dependent assemblies in this
            // domain go through CurrentDomain_AssemblyResolve.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            String logPath = LogHelper.LogFile("EnterpriseConnect", null);

            // Logging is turned on only when LogHelper returns a path; otherwise Log keeps its
            // default listeners.
            if (!String.IsNullOrEmpty(logPath))
            {
                Trace.AutoFlush = true;

                TextWriterTraceListener twtrace = new TextWriterTraceListener(logPath)
                {
                    TraceOutputOptions =
                        TraceOptions.DateTime | TraceOptions.Timestamp | TraceOptions.ProcessId | TraceOptions.ThreadId
                };
                // Connector and Document share the same listener and write to one log file.
                Connector.SetLog(twtrace, "verbose");
                Document.SetLog(twtrace, "verbose");
            }

            string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string galtarixIni = Path.Combine(commonAppData, @"Galtarix\PDFProDMS.ini");

            if (File.Exists(galtarixIni))
            {
                Log.TraceData(TraceEventType.Information, LogID, "PDFProDMS.ini found: "+galtarixIni);
                string sectionKey = "ECConnector";
                string SectionKey = "forcedunreserve";
                Log.TraceData(TraceEventType.Information, LogID, string.Format("Looking for [{0}].{1}", 
                    sectionKey, SectionKey));
                IniFile galtarix = new IniFile(galtarixIni);
                string galtarixECConnectorForcedUnreserve = galtarix.Read(SectionKey, sectionKey).Trim();
                // The match is exact and case-sensitive after trimming. For example, " true "
                // enables the flag, while "True" or "1" leaves it false, as does a missing ini
                // file.
                ForcedUnreserve = !string.IsNullOrEmpty(galtarixECConnectorForcedUnreserve) &&
                                  string.Compare("true", galtarixECConnectorForcedUnreserve) == 0;
                if (ForcedUnreserve)
                {
                    Log.TraceData(TraceEventType.Information, LogID,
                        "forceunreserve is active, documents will be unreserved on Close() if possible");
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            // A null lease keeps this remoted object alive for the life of the app domain instead
            // of letting it expire.
            return null;
        }

        #region AX_MenuHandler Members

        public void MenuGetNumberOfItems(out int num, out string title)
        {
            num = _menuItems.Count;
            title = _connectorName;
        }

        public void MenuGetMenuItem(int num,
            out int menuItemId, out string text, out string tooltip, out Boolean isPartOfToolbar,
            out int cbType, out int hIconBig, out int hIconSmall, out Boolean enabledWithoutDoc)
        {
            // Valid values run from 0 to Count-1. With 5 items, num 5 throws.
            if (num < 0 || num >= _menuItems.Count)
            {
                throw new ArgumentOutOfRangeException("num");
            }
            DmsNetCommon.MenuItem item = _menuItems[num];

            menuItemId = item.menuItemId;
            text = item.text;
            tooltip = item.tooltip;
            isPartOfToolbar = item.isPartOfToolbar;
            cbType = (int)item.cbType;
            // IntPtr.ToInt32 throws OverflowException in a 64-bit process when the handle value
            // does not fit in 32 bits.
            hIconBig = item.hIconBig.ToInt32();
            hIconSmall = item.hIconSmall.ToInt32();
            enabledWithoutDoc = item.enabledWithoutDoc;
        }

        public bool MenuGetItemState(int menuItemId, string docId)
        {
            if (menuItemId == 7) // Document properties
            {
                // Enabled only when the host passes an id this instance has registered. A null id
                // or an id that was closed disables it.
                return (docId != null && _documents.ContainsKey(docId));
            }
            else if (menuItemId == 3) // Document links
            {
                if (docId == null)
                {
                    return true;
                }
            }
            // Every id other than 7 is reported as enabled, whether or not a document is given.
            return true;
        }

        public void MenuAction(int menuItemId, string docId)
        {
            // Item 7 is the only id that acts; every other id is ignored.
            if (menuItemId == 7)
            {
                ShowDocProperties(docId);
            }
        }
        #endregion
        
        #region AX_Connector Members
        
        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly res;
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            int idx = args.Name.IndexOf(',');
            string name = idx > 0 ? args.Name.Substring(0, idx) : Path.ChangeExtension( args.Name, "");

            string lib = Path.Combine(Directory.GetParent(path).FullName, name + ".dll");
            // The comparison ignores case. DmsNetCommon is loaded from its own subfolder of that
            // parent instead of from the parent itself.
            if (String.Compare("DmsNetCommon", name, true) == 0)
            {
                lib = Path.Combine(Directory.GetParent(path).FullName, @"DMSNetCommon\DmsNetCommon.dll");
            }
            
            if (File.Exists(lib))
            {
                res = Assembly.LoadFrom(lib);
            }
            else
            {
                // When no file is found, the request is answered only if it asks for this very
                // assembly by its exact full name; otherwise null lets normal probing fail.
                res = Assembly.GetExecutingAssembly().FullName == args.Name ? Assembly.GetExecutingAssembly() : null;
            }

            return res;
        }

        public void Init(object application, string LangCode)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Init in");
            Log.TraceData(TraceEventType.Information, LogID, "LangCode: " + LangCode);

            // A repeat call while already initialized only writes the trace lines. After Shutdown
            // clears the flag, the whole setup runs again.
            if (!_initialized)
            {
                Log.TraceData(TraceEventType.Verbose, LogID, "Checking registry for ecsdk.dll");
                if (!CALNERO.Utils.CheckInstall(Log, 3))
                {
                    Log.TraceEvent(TraceEventType.Error, LogID, "ecsdk.dll not found! Init failed.");

                    // the only option is through an exception
                    throw new COMException("Init failed");
                }

                EnterpriseConnect.OnNeedCredentials += new EventHandler<NeedCredentialsEventArgs>(Connector_OnNeedCredentials);
                EnterpriseConnect.OnPluginInitFailed += new EventHandler<PluginInitFailedEventArgs>(Connector_OnPluginInitFailed);

                if (MainDispatcher == null)
                {
                    // Captures the dispatcher of the first thread that initializes. It is kept
                    // across Shutdown and later Init calls.
                    MainDispatcher = Dispatcher.CurrentDispatcher;
                }

                // A per-session folder under which DocPrepareSave builds target names. Shutdown
                // deletes it recursively.
                tempRoot = TempFileHandler.CreateUniqueTempFolder("ECC");

                _languageCode = LangCode;

                CultureInfo culture = Langs.initialize_culture(_languageCode);

                ECConnectorCore.Properties.Resources.Culture = culture;
                try
                {
                    // Any exception here is swallowed, so Init still finishes with the default WPF
                    // language.
                    OverrideLanguage(culture);
                }
                catch
                {
                    // what happens when the language code does not exists
                }

                _menuItems = MenuItemList.Create(ECResourceLoader.menuDefinitions, new ECResourceLoader());
                Log.TraceData(TraceEventType.Information, LogID, "MenuItems created");
                // Set only after every step above succeeds, so a throw leaves the instance
                // uninitialized and the next Init retries.
                _initialized = true;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Init out");
        }


        /// <summary>
        /// WPF's language for the connector's views; in a method of its own, so that a runtime
        /// without WPF fails here, inside Init's try, and not on entering Init.
        /// </summary>
        private static void OverrideLanguage(CultureInfo culture)
        {
            FrameworkElement.LanguageProperty
                .OverrideMetadata(typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(culture.IetfLanguageTag)));
        }

        void Connector_OnPluginInitFailed(object sender, PluginInitFailedEventArgs e)
        {
            MUI_MessageBox.Show(string.Format(Properties.Resources.PluginInitFailedMessageFormat,
                    e.PluginUniqID), Properties.Resources.DialogTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        void Connector_OnNeedCredentials(object sender, NeedCredentialsEventArgs e)
        {
            // Credentials are looked up per plugin id. When none are stored, the event args are
            // left untouched.
            PluginCred cred = registrySettings.GetPluginCred(e.PluginUniqID);
            if (cred != null)
            {
                e.BasePath = cred.RESTUrl;
                e.User = cred.User;
                e.Assword = cred.Assword;
                e.OtdsUrl = cred.OtdsUrl;
            }
        }

        private void ResetViews()
        {
        }

        public void Shutdown()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Shutdown in");
            if (_initialized)
            {
                // close all remaining documents
                foreach (Document d in _documents.Values)
                {
                    // Every registered document is closed before the SDK is shut down. Clear comes
                    // after the loop because the dictionary can't be changed while it is being
                    // enumerated.
                    d.Close();
                }
                _documents.Clear();

                if (EnterpriseConnect.IsInitialized)
                    EnterpriseConnect.Instance.ShutDown();

                // Directory.Delete with recursive true removes the session temp folder and any
                // save targets still in it.
                Directory.Delete(tempRoot, true);

                _initialized = false;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Shutdown out");
        }
        #endregion

        #region AX_Properties Members
        public string ConnectorName
        {
            get { return _connectorName; }
        }


        public int ParentWindow
        {
            // The host passes the window handle as an int. It is widened to IntPtr and used as the
            // owner of the connector's dialogs.
            set { _parentWindow = new IntPtr(value); }
        }

        public IntPtr ParentWindowToGet
        {
            get
            {
                return _parentWindow;
            }
        }

        #endregion

        #region AX_DocumentAccess Members
        /// <summary>
        /// Returns the new document id, or null when creation produced no document; a cancel becomes
        /// E_CANCELLED. The title takes the source file's extension when it has one.
        /// </summary>
        public string DocAddNew(string sourceFile, string title, string[] docProperties)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocAddNew in");
            EnsureOpenText();

            ResetOperationResult();
            try
            {
                string titleEx;
                if (Path.HasExtension(sourceFile))
                {
                    // Only the source file's extension is passed, for example ".pdf" for
                    // "C:\in\report.pdf".
                    titleEx = title.ForceExtension(Path.GetExtension(sourceFile));
                }
                else
                {
                    titleEx = title;
                }
                Document doc = Document.CreateNewDocumentAndProgress(_parentWindow, "", sourceFile, titleEx);
                if (doc != null)
                {
                    // Only a document that was created is registered. A null result from creation
                    // returns null to the host with no entry added.
                    _documents.Add(doc.UniqueId, doc);
                    return doc.UniqueId;
                }
                return null;
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    if (OperationResult.IsCanceled)
                    {
                        // A throw from finally replaces the pending return value, so the host sees
                        // a cancel as this HRESULT rather than as a null id.
                        throw new COMException("Adding canceled", ERRORS.E_CANCELLED);
                    }
                    // Errors other than a cancel are only shown; the method still returns its id
                    // or null.
                    ReportError(OperationResult);
                }
                Log.TraceData(TraceEventType.Verbose, LogID, "DocAddNew out");
            }
        }

        public void DocClose(string docId, int intReason)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocClose in");
            EnsureOpenText();

            ResetOperationResult();
            try
            {
                // The indexer throws KeyNotFoundException for an unknown id. Close runs before
                // Remove, so if Close throws, the entry stays registered.
                _documents[docId].Close();
                _documents.Remove(docId);
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    // Close errors are shown to the user but not passed to the host.
                    ReportError(OperationResult);
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocClose out");
        }

        public string DocGetLocalFile(string docId)
        {
            // This method and the two getters below throw KeyNotFoundException for ids that are
            // not registered.
            return _documents[docId].LocalFileName;
        }

        public DMSConnector.OpenMode DocGetOpenMode(string docId)
        {
            return _documents[docId].OpenMode;
        }

        public String DocGetTitle(String docId)
        {
            return _documents[docId].Title;
        }

        public void DocModified(String docId)
        {
            // nothing to do...
        }

        public void DocOpen(String docId, DMSConnector.OpenMode mode)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocOpen in");
            EnsureOpenText();

            ResetOperationResult();
            try
            {
                // The indexer throws KeyNotFoundException for ids that are not registered.
                _documents[docId].OpenAndProgress(mode);
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    if (OperationResult.IsCanceled)
                    {
                        throw new COMException("Opening canceled", ERRORS.E_CANCELLED);
                    }
                    ReportError(OperationResult);
                    // Unlike DocClose, a failed open is both shown and thrown, so the host doesn't
                    // go on with a document that isn't open.
                    throw new COMException("Opening failed");                    
                }
                else
                {
                    // The auth id is saved to the registry settings. EnsureOpenText hands it back
                    // to the SDK the next time the SDK is initialized.
                    registrySettings.LastAuthId = EnterpriseConnect.Instance.LastSuccessAuthId;
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocOpen out");
        }

        /// <summary>
        /// The local branch returns the SDK's own local copy, which the host overwrites in place; the
        /// other returns a fresh unique temp name under TempRoot, asks the user via PrepareSave and
        /// throws E_CANCELLED when that is declined.
        /// </summary>
        public void DocPrepareSave(String docId, int menuItemId, String[] docProperties,
        out String targetFileName)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocPrepareSave in");
            EnsureOpenText();
            ResetOperationResult();
            try
            {
                Document doc = _documents[docId];

                // Three conditions select the direct branch: the document is handled as a local
                // file, menu item 0 triggered the save, and the document is open read-write. For
                // example, the same document saved through any other menu item takes the prompting
                // branch.
                if (doc.HandleAsLocalFile && menuItemId == 0 && doc.OpenMode == DMSConnector.OpenMode.OPEN_READWRITE)
                {
                    // we work with local file directly
                    doc.PrepareSilentOverwrite(false);
                    targetFileName = doc.LocalFileName;
                }
                else
                {
                    doc.PrepareSilentOverwrite(false);
                    bool success = doc.PrepareSave(_parentWindow, "");
                    if (!success)
                    {
                        throw new COMException("Saving canceled", ERRORS.E_CANCELLED);
                    }

                    // Builds a unique name in TempRoot from the local file's name, such as
                    // "report.pdf". SaveAndProgress later reads the host's output from it.
                    targetFileName = TempFileHandler.GenerateUniqueTempFileNameInFolder(TempRoot,
                        Path.GetFileName(doc.LocalFileName));
                }
            }
            finally
            {
                // remember for later, when saving
                saveOnClose = menuItemId == 0;

                // Cancels are left to the caller and are not shown as errors here.
                if (!OperationResult.IsOK && !OperationResult.IsCanceled)
                {
                    ReportError(OperationResult);
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocPrepareSave out");
        }

        private void SaveUntilSavedOrCancel(String docId, String targetFileName,
        out String newDocId)
        {
            newDocId = null;
            String targetFileName2;
            bool finish = false;
            // Repeats until a pass ends in OK or Canceled, showing each failure in between. An
            // exception from either call still leaves the loop once the finally block has run.
            while (!finish)
            {
                ResetOperationResult();
                try
                {
                    // Menu id -2 makes DocPrepareSave prompt the user again and clears
                    // saveOnClose, so the save below always goes through SaveAndProgress. The new
                    // temp name is not used; the save reads the original targetFileName.
                    DocPrepareSave(docId, -2, null, out targetFileName2);
                    DocSaveInternal(docId, targetFileName, out newDocId);
                }
                finally
                {
                    if (OperationResult.IsOK || OperationResult.IsCanceled)
                    {
                        finish = true;
                    }
                    else
                    {
                        ReportError(OperationResult);
                    }
                }
            }
        }

        private void DocSaveInternal(String docId, String targetFileName, out String newDocId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSaveInternal in");

            Document doc = _documents[docId];
            // This matches DocPrepareSave's direct branch: the host has already written the SDK's
            // local copy in place, so there is no new document and newDocId stays null.
            if (saveOnClose && doc.HandleAsLocalFile && doc.OpenMode == DMSConnector.OpenMode.OPEN_READWRITE)
            {
                // we work already directlly with local file, no need to save it again
                newDocId = null;
                Log.TraceData(TraceEventType.Verbose, LogID, "DocSaveInternal out - no actual saving to server");
                return;
            }

            Document newDoc = doc.SaveAndProgress(targetFileName);
            if (newDoc != null)
            {
                // A successful save yields a separate Document that is registered alongside the
                // source, so both ids stay valid until closed.
                _documents.Add(newDoc.UniqueId, newDoc);                
                newDocId = newDoc.UniqueId;
            }
            else
            {
                newDocId = null;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSaveInternal out");
        }

        public void DocSave(String docId, String targetFileName,
        out String newDocId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSave in");
            EnsureOpenText();
            ResetOperationResult();
            try
            {
                DocSaveInternal(docId, targetFileName, out newDocId);
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    // Only a save started from menu item 0 gets the retry loop. Other failed saves
                    // go straight to the check below.
                    if (saveOnClose && !OperationResult.IsCanceled)
                    {
                        ReportError(OperationResult);
                        // For example, a first save that fails with a general error shows one
                        // dialog, then the loop lets the user prepare again. If that retry
                        // succeeds, OperationResult is OK and nothing is thrown.
                        SaveUntilSavedOrCancel(docId, targetFileName,
                            out newDocId);
                    }

                    if (!OperationResult.IsOK)
                    {
                        if (!OperationResult.IsCanceled)
                        {
                            ReportError(OperationResult);
                        }
                        // Failures and cancels alike reach the host with the E_CANCELLED code.
                        // Failures have already been shown to the user.
                        throw new COMException("Operation failed",
                            ERRORS.E_CANCELLED);
                    }
                }
                else
                {
                    registrySettings.LastAuthId = EnterpriseConnect.Instance.LastSuccessAuthId;
                }

                // Runs on every path, so one prepare/save pair never carries its flag into the
                // next.
                saveOnClose = false;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSave out");

        }

        public void DocSelectFiles(SelectType type,
        int MenuIndex, out String[] docIds)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSelectFiles in");
            // Checked before EnsureOpenText, so the SDK is not initialized when no plugin
            // credentials are stored.
            if (ZeroPluginConfigured())
            {
                MUI_MessageBox.Show(string.Format(Properties.Resources.NoPluginConfiguredMessage),
                    Properties.Resources.DialogTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                // Returns an empty array here, whereas an empty selection below returns null.
                docIds = new string[0];
                return;
            }

            EnsureOpenText();

            ResetOperationResult();
            try
            {
                Document[] docs = Document.SelectFiles(_parentWindow, type);
                
                List<string> ids = new List<string>(docs.Length);

                foreach (Document doc in docs)
                {
                    // Each selected document is registered before its id is returned.
                    _documents.Add(doc.UniqueId, doc);
                    ids.Add(doc.UniqueId);
                }

                docIds = ids.ToArray();

                if (docIds.Length == 0)
                {
                    docIds = null;
                }
            }
            finally
            {
                if (!OperationResult.IsOK)
                {
                    // Selection errors are shown but not thrown. docIds then holds whatever the
                    // try block produced.
                    ReportError(OperationResult);
                }
                else
                {
                    registrySettings.LastAuthId = EnterpriseConnect.Instance.LastSuccessAuthId;
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocSelectFiles out");

        }

        private bool ZeroPluginConfigured()
        {
            // True only when the registry holds no plugin credentials at all.
            return registrySettings.GetPluginCredCount() == 0;
        }

        public String FileIsFromDms(String localFile)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "FileIsFromDms in");
            EnsureOpenText();

            String docId = null;

            // A null result means the SDK does not know the path, and the method returns null
            // without registering anything.
            CALNERO.DocId ecDocId = EnterpriseConnect.Instance.DocIdFromPath(localFile);
            if (ecDocId != null)
            {
                // Every recognized call creates and registers a new Document for the file and
                // returns its id.
                Document doc = new Document(ecDocId, localFile);
                _documents.Add(doc.UniqueId, doc);
                docId = doc.UniqueId;
                registrySettings.LastAuthId = EnterpriseConnect.Instance.LastSuccessAuthId;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "FileIsFromDms out");
            return docId;
        }


        #endregion

        #region AX_PropertyPageHandler Members

        public IPropertyPageHandler PropertyPageHandler
        {
            get { return this; }
        }

        #endregion

        #region Utils
        public int OpenedDocCount
        {
            get
            {
                // Counts registered documents that are open in any mode. Entries registered but
                // never opened, in OPEN_NONE, are left out.
                return _documents.Values.Count(d => d.OpenMode != DMSConnector.OpenMode.OPEN_NONE);
            }
        }
        public int WritableDocCount
        {
            get
            {
                return _documents.Values.Count(d => d.OpenMode == DMSConnector.OpenMode.OPEN_READWRITE);
            }
        }

        public List<Document> GetDocumentsByOTId(DocId docId)
        {
            // Matches on ItemID only, so several registered entries pointing at the same server
            // item are all returned.
            return _documents.Values.Where(d => d.OTDoc.ItemID == docId.ItemID).ToList();
        }

        public Document GetDocumentByUniqId(string uniqId)
        {
            Document d = null;
            // TryGetValue leaves d null for an unknown id, so callers get null instead of an
            // exception.
            _documents.TryGetValue(uniqId, out d);
            return d;
        }
        #endregion

        #region PropertyPage
        private void ShowDocProperties(string docId)
        {
            return;
        }

        int IPropertyPageHandler.Create(int parenthWnd)
        {
            PropertySheet2 sheet = new PropertySheet2(this);
            // Makes the sheet a child of the host's property dialog before the load handler fills
            // it. The handle is returned to the host as an int.
            SetParent(sheet.Handle, new IntPtr(parenthWnd));
            sheet.PropertySheet2_Load2(null, null);
            return sheet.Handle.ToInt32();
        }

        void IPropertyPageHandler.ShowHelp(int hWnd)
        {
            // Each of these three callbacks looks up the sheet by its window handle and does
            // nothing when no sheet is found.
            PropertySheet2 sheet = PropertySheet2.GetSheet(hWnd);

            if (sheet != null)
            {
                sheet.ShowHelp();
            }
        }

        void IPropertyPageHandler.CheckData(int hWnd)
        {
            PropertySheet2 sheet = PropertySheet2.GetSheet(hWnd);

            if (sheet != null)
            {
                sheet.CheckData();
            }
        }

        void IPropertyPageHandler.UpdateData(int hWnd)
        {
            PropertySheet2 sheet = PropertySheet2.GetSheet(hWnd);

            if (sheet != null)
            {
                sheet.UpdateData();
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        #endregion

        #region Open Text Settings
        /*
         * Ensure that Open Text is proberly configured and setup.
         */
        private void EnsureOpenText()
        {
            // Open Text is missing for this thread, or the thread id is different 
            // than the last call
            if (!EnterpriseConnect.IsInitialized || EnterpriseConnect.ManagedThreadId != Dispatcher.CurrentDispatcher.Thread.ManagedThreadId)
            {
                if (!EnterpriseConnect.Initialize(Log))
                {
                    Log.TraceEvent(TraceEventType.Error,LogID,"EnterpriseConnect can not be initialized");
                    throw new UnauthorizedAccessException("OpenText failed to Initialize");
                }
                // Restores the last successful auth id saved by earlier operations after each new
                // initialization.
                EnterpriseConnect.Instance.LastSuccessAuthId = registrySettings.LastAuthId;
            }
        }
        #endregion
        public void HandleDocumentLink(String link, out String docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "HandleDocumentLink in");
            docId = null;
            // Every exception is swallowed. Any failure, including a duplicate id on Add, returns
            // docId as null.
            try {
                EnsureOpenText();
                DocId doc = EnterpriseConnect.Instance.DocIdFromLink(link);
                if (doc != null)
                {
                    registrySettings.LastAuthId = EnterpriseConnect.Instance.LastSuccessAuthId;
                    var ed = new Document(doc);
                    _documents.Add(ed.UniqueId, ed);
                    try {
                        docId = ed.UniqueId;
                    } catch {
                    }
                }
            } catch {
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "HandleDocumentLink out");
        }
    }
}
