/*
 * Wraps the ndOffice COM components behind one lazily built singleton that the rest of the program
 * reaches through Instance. The first access creates a temp folder, records the current
 * dispatcher, reads a registry flag, creates five COM objects and wraps four of them in executor
 * objects, then passes the authorization context to the executors if the user is already signed
 * in. The public document operations route through those executors; the ones that show a dialog or
 * look up document info first call EnsureUserLoggedIn, which can open a login dialog. UnInitialize
 * releases the COM objects and clears the singleton so that the next access rebuilds everything.
 * TRACE is defined so that the TraceSource.TraceData calls, which are conditional on that symbol,
 * are compiled in.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using ExtensibilityExample.Helpers;
using Microsoft.Win32;

namespace ElveRex
{
    public class NetDocs
    {
        /// <summary>
        /// Private so that instances come only from the Instance getter; it does not touch COM,
        /// which Initialize handles separately.
        /// </summary>
        private NetDocs()
        {
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "ctor in");

            // tempRoot is static, so each new instance, for example one built after UnInitialize,
            // overwrites it with a fresh folder.
            tempRoot = DmsNetCommon.TempFileHandler.CreateUniqueTempFolder("NetDocs");

            // Captures the dispatcher of whichever thread first reads Instance, not necessarily
            // the UI thread.
            MainDispatcher = Dispatcher.CurrentDispatcher;

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "ctor out");
        }

        /// <summary>
        /// EnsureUserLoggedIn matches the COM object's CurrentHostName against Name here, and the
        /// matching entry's client ID and secret go to SyncLogin; a host absent from this list
        /// makes login fail without a dialog.
        /// </summary>
        public static List<HostInfo> Hosts { get; set; } = new List<HostInfo>
            {
                new HostInfo ("vault.netvoyage.com", "CLIENT_ID_1",    "CLIENT_SECRET_1"),
                new HostInfo ("eu.netdocuments.com", "CLIENT_ID_2",   "CLIENT_SECRET_2"),
                new HostInfo ("au.netdocuments.com", "CLIENT_ID_3",  "CLIENT_SECRET_3")
            };

        /// <summary>
        /// Formatted in EnsureUserLoggedIn with {0} as the ndOffice user and {1} as the current
        /// host name, giving the login dialog title.
        /// </summary>
        public static string LoginTitle = "{0} to {1}";
        private static NetDocs instance;
        /// <summary>
        /// Set to true at the end of a successful Initialize.
        /// </summary>
        public static bool IsInstanced = false;

        static NetDocs()
        {
            // Resolves a failed assembly load only by returning an already loaded assembly whose
            // full name matches exactly; any other request falls through to the default failure.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            // Installation is detected by whether the ProgID is registered. If it is not,
            // InitializeComObjects throws before creating anything, so initialization fails.
            IsAPIInstalled = TypeFromProgID("ndOffice.ExtensibilityService") != null;
        }
        /// <summary>
        /// Mono has no COM activation (Type.GetTypeFromProgID throws there); CreateObject also
        /// makes a class of the program whose ProgId attribute fits, and its type stands in.
        /// </summary>
        static Type TypeFromProgID(string progId)
        {
            // On Windows an unregistered ProgID makes this return null rather than throw, so the
            // CreateObject fallback runs only when NotImplementedException is thrown.
            try { return Type.GetTypeFromProgID(progId); }
            catch (NotImplementedException) { }
            try { return Microsoft.VisualBasic.Interaction.CreateObject(progId).GetType(); }
            catch (Exception) { return null; }
        }
        /// <summary>
        /// Set only by Initialize from the EchoRetention registry value and never reset by this
        /// class.
        /// </summary>
        public bool IsEchoRetentionActive { get { return isEchoRetentionActive; } private set { isEchoRetentionActive = value; } }
        private bool isEchoRetentionActive = false;

        public bool IsInitilized
        {
            get { return isInitialized; }
        }
        private bool isInitialized = false;

        /// <summary>
        /// Static, so it keeps pointing at the last folder created even after UnInitialize has
        /// deleted it.
        /// </summary>
        public static string TempRoot { get { return tempRoot; } }
        static string tempRoot;
        public bool IsAPIAlive { get; private set; }

        public static bool IsAPIInstalled { get; private set; }

        /// <summary>
        /// All five objects are created in InitializeComObjects and must all be non-null for
        /// IsAPIAlive; infoComObject is created and checked but no executor wraps it.
        /// </summary>
        dynamic comObject; //extensibility service
        dynamic loginComObject;
        dynamic infoComObject;
        dynamic openDialogComObject;
        dynamic saveDialogComObject;

        /// <summary>
        /// Each executor wraps the matching COM object and is built only after that object exists;
        /// BroadcastAuthorization calls three of them, so they must be assigned before it runs.
        /// </summary>
        ExtensibilityExample.ExtensibilityImplementation.ExtensibilityServiceMethodsExecutor extensibilityServiceMethodsExecutor;
        ExtensibilityExample.ExtensibilityImplementation.AuthorizationContextMethodExecutor authorizationContextMethodExecutor;
        ExtensibilityExample.ExtensibilityImplementation.DocumentOpenDialogMethodsExcecutor documentOpenDialogMethodsExecutor;
        ExtensibilityExample.ExtensibilityImplementation.DocumentSaveDialogMethodsExcecutor documentSaveDialogMethodsExecutor;

        public static void LogEx(Exception ex)
        {
        }

        public static event Action LoginFailed;

        /// <summary>
        /// Receives the outcome of the last SyncLogin call; EnsureUserLoggedIn resets it to null
        /// before each attempt.
        /// </summary>
        NetDocuments.Client.COM.Interfaces.ILoginEventArg loginRes;

        /// <summary>
        /// If Initialize throws, instance stays non-null but uninitialized, so the next access
        /// reuses the same object and retries Initialize without building a new temp folder.
        /// </summary>
        public static NetDocs Instance { get { if (instance == null) instance = new NetDocs(); if (!instance.isInitialized) instance.Initialize(); return instance; } }

        static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.FullName == args.Name)
                    return asm;
            }

            return null;
        }
        public static System.Windows.Threading.Dispatcher MainDispatcher
        {
            get;
            set;
        }

        /// <summary>
        /// Used as the event id on every trace written by this class.
        /// </summary>
        internal static int LogID = 3;
        internal static System.Diagnostics.TraceSource Log = new System.Diagnostics.TraceSource("ElveRex");

        /// <summary>
        /// Replaces every existing listener with the given one, optionally adding a message box
        /// listener; level is parsed by SourceSwitch as a SourceLevels name such as "Verbose" or
        /// "Error".
        /// </summary>
        public static void SetLog(System.Diagnostics.TextWriterTraceListener listener, string level, bool msgBox = false)
        {
            Log.Listeners.Clear();
            Log.Listeners.Add(listener);
            if (msgBox)
                Log.Listeners.Add(new DmsNetCommon.MessageBoxTraceListener());

            Log.Switch = new System.Diagnostics.SourceSwitch("ConnSwitch", level);
        }
        /// <summary>
        /// Has no body; calling it through Instance is enough to force construction and
        /// initialization.
        /// </summary>
        public void Ping() { }
        private void Initialize()
        {
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "Initialize in");

            // A missing key leaves echo retention off; initialization continues either way.
            using (RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\NetVoyage\\NetDocuments"))
            {
                if (rKey != null)
                {
                    string echoRetentionString = (string)rKey.GetValue("EchoRetention", "");
                    if (!string.IsNullOrEmpty(echoRetentionString))
                    {
                        int echoRetentionInt = 0;
                        // Any integer of zero or more turns echo retention on: "0" and "30"
                        // activate it, while "-1" or non-numeric text such as "abc" leave it off.
                        if (int.TryParse(echoRetentionString, out echoRetentionInt) && echoRetentionInt > -1)
                        {
                            isEchoRetentionActive = true;
                        }
                    }
                }
            }

            // Throws a COMException when ndOffice is missing or the objects are not alive;
            // isInitialized then stays false, so a later Instance access tries again.
            InitializeComObjects();

            isInitialized = true;

            IsInstanced = true;

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "Initialize out");
        }
        private void InitializeComObjects()
        {
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "InitializeComObjects in");

            // Uses the result cached by the static constructor rather than probing the
            // registration again.
            if (!IsAPIInstalled)
            { Log.TraceData(System.Diagnostics.TraceEventType.Error, LogID, "No ndOffice install found"); throw new System.Runtime.InteropServices.COMException("NDE Init failed"); }

            // This type is looked up only so its assembly name and location can be logged; no
            // object of it is created.
            Type serverDT = TypeFromProgID("NetDocuments.NdDocumentInfo");
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "NetDocuments.NdDocumentInfo assembly: {0}, {1} ", serverDT.Assembly.FullName, serverDT.Assembly.Location);

            Type type = TypeFromProgID("ndOffice.ExtensibilityService");
            comObject = Activator.CreateInstance(type);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "ndOffice.ExtensibilityService created");


            Type comDT1 = TypeFromProgID("NetDocuments.AuthorizationContext");
            loginComObject = Activator.CreateInstance(comDT1);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "NetDocuments.AuthorizationContext created");


            Type comDT2 = TypeFromProgID("NetDocuments.ExtensibilityInformation");
            infoComObject = Activator.CreateInstance(comDT2);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "NetDocuments.ExtensibilityInformation created");

            Type comDT3 = TypeFromProgID("NetDocuments.DocumentOpenDialog");
            openDialogComObject = Activator.CreateInstance(comDT3);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "NetDocuments.DocumentOpenDialog created");

            Type comDT4 = TypeFromProgID("NetDocuments.DocumentSaveDialog");
            saveDialogComObject = Activator.CreateInstance(comDT4);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "NetDocuments.DocumentSaveDialog created");

            // The executors are created only after all five COM objects, and the executor
            // constructors get the objects as created.
            extensibilityServiceMethodsExecutor = new ExtensibilityExample.ExtensibilityImplementation.ExtensibilityServiceMethodsExecutor(comObject);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "extensibilityServiceMethodsExecutor created");

            authorizationContextMethodExecutor = new ExtensibilityExample.ExtensibilityImplementation.AuthorizationContextMethodExecutor(loginComObject);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "authorizationContextMethodExecutor created");

            documentOpenDialogMethodsExecutor = new ExtensibilityExample.ExtensibilityImplementation.DocumentOpenDialogMethodsExcecutor(openDialogComObject);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "documentOpenDialogMethodsExcecutor created");

            documentSaveDialogMethodsExecutor = new ExtensibilityExample.ExtensibilityImplementation.DocumentSaveDialogMethodsExcecutor(saveDialogComObject);
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "documentSaveDialogMethodsExcecutor created");

            // Computes IsAPIAlive and, if the user is already authenticated, shares the context;
            // the check below depends on that result.
            BroadcastAuthorization();

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "BroadcastAuthorization called");

            if (!IsAPIAlive)
                throw new System.Runtime.InteropServices.COMException("NDE Init failed");

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "InitializeComObjects out");
        }

        /// <summary>
        /// Shared by initialization and by EnsureUserLoggedIn after a successful login, so the
        /// executors receive the context in both cases.
        /// </summary>
        private void BroadcastAuthorization()
        {
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "BroadcastAuthorization in");

            // True only when all five COM objects exist.
            IsAPIAlive = saveDialogComObject != null &&
                openDialogComObject != null &&
                infoComObject != null &&
                loginComObject != null &&
                comObject != null;

            if (IsAPIAlive)
            {
                Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "IsAPIAlive == true");

                // Late-bound property read on the COM object; when it is false, nothing is
                // broadcast and login is deferred to EnsureUserLoggedIn.
                if (loginComObject.IsAuthenticated)
                {
                    Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "IsAuthenticated == true");

                    // The authorization COM object itself is passed as the context; the
                    // authorization executor is not among the receivers.
                    NetDocuments.Client.COM.Interfaces.IAuthorizationContext authContext = (NetDocuments.Client.COM.Interfaces.IAuthorizationContext)loginComObject;
                    extensibilityServiceMethodsExecutor.SendSetAuthorizationContext(authContext);
                    documentOpenDialogMethodsExecutor.SendSetAuthorizationContext(authContext);
                    documentSaveDialogMethodsExecutor.SendSetAuthorizationContext(authContext);
                }
            }

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "BroadcastAuthorization out");

        }
        /// <summary>
        /// Cast to int and passed to the login, open and save dialog calls.
        /// </summary>
        public IntPtr ParentWindow { get; set; }
        public void UnInitialize()
        {
            // The instance check uses the static singleton, so calling this on a stale reference
            // after the singleton was cleared skips the COM release and goes on to delete the
            // folder.
            if (instance != null)
            {
                ReleaseComObjects();
                isInitialized = false;
                instance = null;
            }

            try
            {
                // Deletes the folder recursively; any failure, for example a file still in use or
                // the folder already gone, is ignored.
                System.IO.Directory.Delete(tempRoot, true);
            }
            catch { }
        }

        /// <summary>
        /// Each object is released only if it is a real runtime COM wrapper; objects made by the
        /// CreateObject fallback in TypeFromProgID are skipped. The fields are not set to null
        /// afterwards.
        /// </summary>
        private void ReleaseComObjects()
        {
            if (comObject != null && Marshal.IsComObject(comObject))
                Marshal.ReleaseComObject(comObject);

            if (loginComObject != null && Marshal.IsComObject(loginComObject))
                Marshal.ReleaseComObject(loginComObject);

            if (infoComObject != null && Marshal.IsComObject(infoComObject))
                Marshal.ReleaseComObject(infoComObject);

            if (openDialogComObject != null && Marshal.IsComObject(openDialogComObject))
                Marshal.ReleaseComObject(openDialogComObject);

            if (saveDialogComObject != null && Marshal.IsComObject(saveDialogComObject))
                Marshal.ReleaseComObject(saveDialogComObject);
        }
        /// <summary>
        /// Returns true without a dialog when already authenticated. Otherwise it looks up the
        /// host, runs a synchronous login and, on success, rebroadcasts the context. It returns
        /// false for a missing object, a dead API, an unknown host, a null login result or a failed
        /// result.
        /// </summary>
        private bool EnsureUserLoggedIn()
        {
            if (loginComObject == null)
            { Log.TraceData(System.Diagnostics.TraceEventType.Error, LogID, "EnsureUserLoggedIn: loginComObject is null"); return false; }

            if (!IsAPIAlive)
            { Log.TraceData(System.Diagnostics.TraceEventType.Error, LogID, "EnsureUserLoggedIn: IsAPIAlive is false"); return false; }

            if (loginComObject.IsAuthenticated)
                return true;

            // string.Compare here is case-sensitive, so "EU.netdocuments.com" would not match the
            // "eu.netdocuments.com" entry.
            HostInfo hostInfo = Hosts.FirstOrDefault(x
            => { return string.Compare(loginComObject.CurrentHostName, x.Name) == 0; });

            if (hostInfo == null)
            { Log.TraceData(System.Diagnostics.TraceEventType.Error, LogID, "EnsureUserLoggedIn: hostInfo is null"); return false; }

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "EnsureUserLoggedIn: calling SyncLogin");

            loginRes = null;

            string fmt = LoginTitle;
            // With user "u" and host "eu.netdocuments.com", the default format gives "u to
            // eu.netdocuments.com".
            string dialogTitle = string.Format(fmt, loginComObject.NdOfficeUser, loginComObject.CurrentHostName);

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "dialogTitle: " + dialogTitle);

            authorizationContextMethodExecutor.SyncLogin(dialogTitle, hostInfo.ClientID, hostInfo.ClientSecret, (int)ParentWindow, out loginRes);

            if (loginRes != null)
            {
                Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "loginRes: " + loginRes.Result.Result().ToString());

                // Only ExtensibilityResult.Success counts; any other result raises LoginFailed
                // below.
                bool ok = loginRes != null && loginRes.Result.Result() == NetDocuments.Client.COM.ExtensibilityResult.Success;

                if (ok)
                {
                    // Hands the new context to the executors so the later open or save call runs
                    // authorized.
                    BroadcastAuthorization();
                    return ok;
                }

                // Raised only for a non-success result; a null loginRes returns false without
                // raising it.
                if (LoginFailed != null)
                    LoginFailed();
                return ok;
            }

            return false;
        }
        public List<string> DocSelectFiles(IntPtr parentWindow, bool multiSelect, string dialogTitle,
                string buttonText, out List<NetDocuments.Client.COM.Interfaces.IDocumentInfo> selection)
        {

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "DocSelectFiles in");

            // Assigned before the login check so the out parameter is an empty list, not null,
            // when login fails.
            selection = new List<NetDocuments.Client.COM.Interfaces.IDocumentInfo>();

            if (!EnsureUserLoggedIn()) return null;

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "User logged in");

            NetDocuments.Client.COM.Interfaces.ISelectEventArg args = null;
            documentOpenDialogMethodsExecutor.SyncSelect(dialogTitle, buttonText, "",
                 multiSelect, (int)ParentWindow, out args);

            // Documents are copied only on a Success result; any other result, or null args,
            // leaves selection empty.
            if (args != null && args.Result.Result() == NetDocuments.Client.COM.ExtensibilityResult.Success)
            {
                foreach (NetDocuments.Client.COM.Interfaces.IDocumentInfo info in args.SelectedDocuments)
                    selection.Add(info);
            }

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "DocSelectFiles out");
            // The chosen documents reach the caller only through selection.
            return null;
        }
        /// <summary>
        /// Builds a dialog filter of the form "description (*.ext)|.ext". For example ".DOCX" is
        /// lowered to "docx" and gives "Word document (*.docx)|.docx", while an unlisted ".csv"
        /// uses the upper-cased extension as its description: "CSV (*.csv)|.csv".
        /// </summary>
        private string FilterByExtension(string extension)

        {

            // Strips every leading dot and lowers the case so that the case labels match
            // regardless of how the caller wrote the extension.
            string fileExt = extension.TrimStart('.').ToLower();

            string fileDesc = fileExt.ToUpper();

            switch (fileExt)

            {

                case "docx":

                case "doc": fileDesc = "Word document"; break;

                case "xlsx":

                case "xls": fileDesc = "Excel document"; break;

                case "pptx":

                case "ppt": fileDesc = "Powerpoint document"; break;

                case "rtf": fileDesc = "Rich text format"; break;

                case "wpd": fileDesc = "WordPerfect document"; break;

                case "pdf": fileDesc = "Pdf document"; break;

                case "xps": fileDesc = "Xps document"; break;

                case "htm":

                case "html": fileDesc = "Html document"; break;

                case "mp3": fileDesc = "Mp3 document"; break;

                case "wav": fileDesc = "Wave document"; break;

                default:

                    break;

            }

            string fileFilter = fileDesc + " " + "(*." + fileExt + ")" + "|" + "." + fileExt;



            return fileFilter;

        }

        public NetDocuments.Client.COM.Interfaces.ISaveEventArg CreateDocument(string localPath, string title, NdSaveInformation saveInf)
        {

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "CreateDocument() in");

            // Returns null instead of an event argument when the user is not signed in, so callers
            // must check for null.
            if (!EnsureUserLoggedIn()) return null;

            // The default name falls back from title to the path's file name without extension:
            // with a null title and localPath "C:\t\memo.docx" it becomes "memo", and the
            // extension becomes ".docx".
            string dflt_name = title;
            if (string.IsNullOrEmpty(dflt_name))
                dflt_name = string.IsNullOrEmpty(localPath) ? "" : System.IO.Path.GetFileNameWithoutExtension(localPath);
            string extension = string.IsNullOrEmpty(localPath) ? "" : System.IO.Path.GetExtension(localPath);

            string filter = FilterByExtension(extension);

            // No document id is passed and localPath fills two arguments, so the dialog starts
            // from the local file alone.
            NetDocuments.Client.COM.Interfaces.ISaveEventArg args =
                  documentSaveDialogMethodsExecutor.SyncSaveAs(
                  null,
                  localPath,
                  localPath,
                  filter,
                  extension,
                  "",
                  "",
                  null,
                  dflt_name,
                  true,
                  true,
                  "",
                  (int)ParentWindow,
                  false);

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "CreateDocument() out: " + args.Result.Result().ToString());

            return args;
        }
        public NetDocuments.Client.COM.Interfaces.ISaveEventArg SaveAs(string docId, string content, string fullPath, NetDocuments.Client.COM.Interfaces.IDocumentInfo docInfo)
        {
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "SaveAs() in");

            // Same login gate as CreateDocument; a null return means the dialog was never shown.
            if (!EnsureUserLoggedIn()) return null;

            string extension = string.IsNullOrEmpty(fullPath) ? "" : System.IO.Path.GetExtension(fullPath);

            string filter = FilterByExtension(extension);

            // docInfo is read unconditionally for its cabinet and file name, so a null docInfo
            // throws here.
            NetDocuments.Client.COM.Interfaces.ISaveEventArg args =
                  documentSaveDialogMethodsExecutor.SyncSaveAs(
                  docId,
                  content,
                  fullPath,
                  filter,
                  extension,
                  "",
                  docInfo.Cabinet,
                  null,
                  docInfo.FileName,
                  true,
                  true,
                  "",
                  (int)ParentWindow,
                  false);

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "SaveAs() out: " + args.Result.Result().ToString());
            return args;
        }

        public NetDocuments.Client.COM.Interfaces.ISaveEventArg Save(string fullPath, bool addToRecent = true)
        {
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "Save() in");

            // Unlike the dialog methods, this does not run EnsureUserLoggedIn; it calls the
            // service executor directly, as Download, CheckOut and CheckIn also do.
            NetDocuments.Client.COM.Interfaces.ISaveEventArg args = extensibilityServiceMethodsExecutor.SyncSave(fullPath, addToRecent);

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "Save() out: " + args.Result.Result().ToString());

            return args;
        }
        public NetDocuments.Client.COM.Interfaces.IDownloadEventArg Download(string docId, int? version, string localFolderPath)
        {
            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "Download() in");


            // version is passed on as given, including null.
            NetDocuments.Client.COM.Interfaces.IDownloadEventArg ret = extensibilityServiceMethodsExecutor.SyncDownload(localFolderPath, docId, version, false);


            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "Download() out: " + ret.Result.Result().ToString());

            return ret;
        }

        public NetDocuments.Client.COM.Interfaces.IProcessDocumentEventArg CheckOut(string docId, int version)
        {

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "CheckOut() in");

            NetDocuments.Client.COM.Interfaces.IProcessDocumentEventArg ret;
            // The result comes back through the out parameter, and its Result is logged before it
            // is returned.
            extensibilityServiceMethodsExecutor.SyncCheckOut(docId, version, true, out ret);

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "CheckOut() out: " + ret.Result.Result().ToString());

            return ret;
        }
        public NetDocuments.Client.COM.Interfaces.ICheckInEventArg CheckIn(string filePath)
        {

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "CheckIn() in");

            NetDocuments.Client.COM.Interfaces.ICheckInEventArg ret;
            extensibilityServiceMethodsExecutor.SyncCheckIn(filePath, out ret);

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "CheckIn() out: " + ret.Result.Result().ToString());

            return ret;
        }

        public NetDocuments.Client.COM.Interfaces.IDocumentInfo GetDocInfoByFileName(string fileName)
        {

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "GetDocInfoByFileName() in");

            // Requires a signed-in user; null here can mean either a failed login or no matching
            // local document, and the trace below logs null in both cases.
            if (!EnsureUserLoggedIn()) return null;

            NetDocuments.Client.COM.Interfaces.IDocumentInfo inf = extensibilityServiceMethodsExecutor.GetLocalDocumentInfoRequest(fileName);

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, LogID, "GetDocInfoByFileName() out, " + (inf == null ? "null" : "ok"));

            return inf;

        }
        /// <summary>
        /// Appends forcedExtension unless the file already ends with exactly that extension, and
        /// returns an empty string for null or empty input. For example "report." with ".docx" has
        /// no extension, so the trailing dot is trimmed, giving "report.docx", while "a.txt" gives
        /// "a.txt.docx".
        /// </summary>
        public static string ForceExtension(string fileName, string forcedExtension)
        {
            if (string.IsNullOrEmpty(fileName))
                return "";
            string currExt = System.IO.Path.HasExtension(fileName) ? System.IO.Path.GetExtension(fileName) : "";
            // The comparison is case-sensitive and expects forcedExtension to include its leading
            // dot, as Path.GetExtension returns it.
            if (currExt != forcedExtension)
                return fileName.TrimEnd('.') + forcedExtension;
            return fileName;
        }
    }
}
