/*
 * Exposes Google Drive to a COM host as a document connector: the host calls in to pick, open,
 * save, close and describe documents, and each call becomes Drive API work through
 * Core.GoogleApiWrapper, with content pickers, progress windows and notification forms shown to
 * the user. Open documents are tracked in one dictionary keyed by Drive id, and document calls
 * look the id up there before doing anything. Saving runs in two phases: DocPrepareSave chooses
 * the target and records any Save As destination on the document, then DocSave uploads and may
 * swap the tracked entry for one under a new id. In sync-save mode, CancelDocSave, DocWillSave and
 * DocDidSave check rights and upload around the host's own save. A stored settings object supplies
 * the account and the last-used load and save folders, and an AppDomain-wide resolver loads
 * dependencies from subfolders next to the connector.
 */
using DmsNetCommon.Forms;
using Google.Apis.Auth;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace GoogleDrive
{
    /// <summary>
    /// COM-creatable connector object; ClassInterfaceType.None exposes no class interface, so the
    /// host reaches it only through the four implemented interfaces. One instance holds all
    /// open-document state, and each construction also records itself in the static theConnector
    /// field.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("7F141C1D-5A36-498E-9B54-B0B6CA68DF0B")]
    [ProgId("GoogleDrive.Connector")]
    public class Connector : DMSConnector.IDMSConnector, DMSConnector.IDMSConnector2, DMSConnector.IPropertyPageHandler, DMSTesting.IDMSConnectorTest
    {
        /// <summary>
        /// Used as the trace source name, as the dependency subfolder searched by
        /// Wrapper_AssemblyResolve, and in the file-name check that decides whether that resolver
        /// acts at all.
        /// </summary>
        public const string connectorName = "GoogleDrive";
        /// <summary>
        /// Text shown to the user as the connector name: returned by ConnectorName, used as the
        /// content-picker title and in progress-window titles.
        /// </summary>
        const string _connectorDisplayName = "Google Drive";
        /// <summary>
        /// Documents this connector has selected, opened or created, keyed by Drive id; for a
        /// shortcut the key is the shortcut's own id, not the target's. Entries are added by
        /// DocSelectFiles, DocAddNew and DocSave, and removed by DocClose, by DocSave after a Save
        /// As to a new id, and by Shutdown.
        /// </summary>
        protected Dictionary<string, Document> _documents = new Dictionary<string, Document>();
        /// <summary>
        /// Set by Init and cleared by Shutdown, so a repeated Init changes nothing while Shutdown
        /// followed by Init sets culture and menu up again.
        /// </summary>
        protected bool _initialized;
        /// <summary>
        /// Built in Init; the menu methods read it, so they depend on Init having run first.
        /// </summary>
        protected DmsNetCommon.MenuItemList _menuItems;
        /// <summary>
        /// Small icon passed to each content picker and to the document properties dialog.
        /// </summary>
        DmsNetCommon.IconHelper.IconName IconSmall = DmsNetCommon.IconHelper.IconName.IconName_GDrive_16;


        /// <summary>
        /// Shared trace source created in the static constructor at Verbose level, so it exists
        /// before the resolver or any instance logs through it.
        /// </summary>
        public static Tracer.TraceSourceDecorated Log;
        /// <summary>
        /// Subfolder under the connector's directory from which missing dependency assemblies are
        /// loaded; set to connectorName in the static constructor.
        /// </summary>
        public static readonly string assembly_subfolder;
        /// <summary>
        /// Points at the most recently constructed instance; each constructor call overwrites it.
        /// </summary>
        public static Connector theConnector;

        /// <summary>
        /// Chooses whether GetCurrentPath reads the stored load folder or the stored save folder,
        /// and which initial folder it falls back to.
        /// </summary>
        private enum GetCurrentPathType
        {
            Save,
            Load
        }

        /// <summary>
        /// Result of IsFileMovedOrDeleted, telling how the remote file differs from the parent and
        /// name recorded for the document; None means same parent, same name and not trashed.
        /// </summary>
        private enum FileMovedOrDeleted
        {
            None,
            Moved,
            Renamed,
            Deleted,
            Trashed
        }

        /// <summary>
        /// Account and default-folder settings loaded in the constructor; HasAccount on it gates
        /// the pick, add and prepare-save flows, and SaveDefaults on it remembers the last folders
        /// used.
        /// </summary>
        private readonly StoredSettings StoredSettings;

        /// <summary>
        /// Runs before the type is first used, so Log and assembly_subfolder are ready when the
        /// constructor subscribes the resolver and when the resolver logs.
        /// </summary>
        static Connector()
        {
            assembly_subfolder = connectorName;
            Log = new Tracer.TraceSourceDecorated(connectorName, SourceLevels.Verbose, 1);
        }


        /// <summary>
        /// Owner window for the pickers, progress windows and notification messages, shared across
        /// instances and set through ParentWindow; it stays null until the host assigns that
        /// property.
        /// </summary>
        public static DmsNetCommon.GenericTypes.WindowWrapper Parent = null;

        /// <summary>
        /// Hooks the resolver into the whole AppDomain before any dependency is needed, then loads
        /// the stored settings.
        /// </summary>
        public Connector()
        {
            Log.TraceData(TraceEventType.Verbose, "Create the connector.");

            theConnector = this;

            // The handler is static and is added once per constructed instance; it lets dependency
            // assemblies be found in the connector's subfolders rather than only beside the host
            // executable.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Wrapper_AssemblyResolve);
            StoredSettings = new StoredSettings(true);

            Log.TraceData(TraceEventType.Verbose, "Connector was created.");
        }

        /// <summary>
        /// Maps a failed assembly load to a file path and loads it. Plain dependencies come from
        /// &lt;connector dir&gt;\GoogleDrive; this connector's localized resources from
        /// &lt;connector dir&gt;\GoogleDrive\&lt;culture&gt;; the shared helper's resources from
        /// &lt;connector dir&gt;\DMSNetCommon\&lt;culture&gt;; BrowserAuthCs and its resources from
        /// the parent of the executable's folder. If the computed file is missing, it returns this
        /// assembly only when its exact full name was requested, otherwise null so the load fails
        /// as it would without the handler.
        /// </summary>
        protected static Assembly Wrapper_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Log.TraceEvent(TraceEventType.Information, "Wrapper_AssemblyResolve in: " + (string.IsNullOrEmpty(args.Name) ? "string.empty" : args.Name));

            Assembly executing_assembly = Assembly.GetExecutingAssembly();
            // Acts only when the connector's own file is named GoogleDrive (case-insensitive);
            // under any other file name the handler declines every request and returns null.
            if (string.Compare(Path.GetFileNameWithoutExtension(executing_assembly.Location), connectorName, true) != 0)
            {
                Log.TraceEvent(TraceEventType.Information, "Wrapper_AssemblyResolve out1: null");
                return null;
            }

            string executing_assemply_dir = Path.GetDirectoryName(executing_assembly.Location);

            // Takes the simple name before the first comma of a full display name; for example
            // 'Google.Apis.Drive.v3, Version=…, Culture=neutral, PublicKeyToken=…' gives
            // 'Google.Apis.Drive.v3', so the default candidate becomes
            // <dir>\GoogleDrive\Google.Apis.Drive.v3.dll. A name without a comma has its extension
            // stripped instead.
            int pos = args.Name.IndexOf(',');
            string dllname = pos > 0 ? args.Name.Substring(0, pos) : Path.ChangeExtension(args.Name, string.Empty);
            string dllpath = Path.Combine(executing_assemply_dir, assembly_subfolder, dllname + ".dll");

            // if one of the following assemblies is on the processing chain, then their friendlyname should be used instead of dllname. (i.e. dllname := args.Name, not GoogleDrive.resources)
            // BrowserAuthCs, BrowserAuthCs.resources,  GoogleDrive.resources, DMSNetCommon.resources
            string friendlyname = string.Empty;
            // A full display name splits into at least name, Version and Culture parts, so the
            // special cases below are tried only when a third part exists to read the culture
            // from; a bare simple name keeps the default path.
            string[] items = args.Name.Split(',');
            if (items.Count () > 2)
            {
                friendlyname = items[0].Trim();
                // For this connector's satellite resources with 'Culture=de' as the third part,
                // the culture 'de' is cut out and the path becomes
                // <dir>\GoogleDrive\de\GoogleDrive.resources.dll. An empty, 'neutral' or 'en'
                // culture leaves the default path, since no culture subfolder is used for those.
                if (string.Compare(friendlyname, connectorName + ".resources", true) == 0)
                {
                    string culture = items[2].Trim();
                    if (culture.StartsWith("Culture="))
                    {
                        culture = culture.Substring("Culture=".Length);
                        if (culture.Length > 0 && string.Compare(culture, "neutral", true) != 0 && string.Compare(culture, "en", true) != 0)
                        {
                            dllpath = Path.Combine(executing_assemply_dir, assembly_subfolder, culture, dllname + ".dll");
                        }
                    }
                }
                else if (string.Compare(friendlyname, "DMSNetCommon.resources", true) == 0)
                {
                    // Same culture parsing as above, but the shared helper's satellites are looked
                    // up in a DMSNetCommon folder beside the connector rather than under the
                    // connector's own subfolder.
                    string culture = items[2].Trim();
                    if (culture.StartsWith("Culture="))
                    {
                        culture = culture.Substring("Culture=".Length);
                        if (culture.Length > 0 && string.Compare(culture, "neutral", true) != 0 && string.Compare(culture, "en", true) != 0)
                        {
                            // take it from subfolder "Program Files\Cortex\ConnectorName\DMSNetCommon\{culture}\DMSNetCommon.resources.dll"
                            dllpath = Path.Combine(executing_assemply_dir, "DMSNetCommon", culture, dllname + ".dll");
                        }
                    }
                }
                else if (friendlyname.StartsWith("BrowserAuthCs"))
                {
                    // Goes up from the executable's folder to its parent, the root under which the
                    // BrowserAuthCs assembly itself and its BrowserAuth sibling folder are looked
                    // up.
                    string parent_dir = Path.GetDirectoryName(Path.GetDirectoryName(Application.ExecutablePath)); // c:\Program Files\Cortex

                    // The StartsWith test above admits the main assembly and its '.resources'
                    // satellite; any other name starting with BrowserAuthCs keeps the default
                    // subfolder path.
                    if (string.Compare(friendlyname, "BrowserAuthCs", true) == 0)
                    {
                        dllpath = Path.Combine(parent_dir, dllname + ".dll");
                    }
                    else if (string.Compare(friendlyname, "BrowserAuthCs.resources", true) == 0)
                    {
                        string culture = items[2].Trim();
                        if (culture.StartsWith("Culture="))
                        {
                            culture = culture.Substring("Culture=".Length);
                            if (culture.Length > 0 && string.Compare(culture, "neutral", true) != 0 && string.Compare(culture, "en", true) != 0)
                            {
                                // this dependency is in the sibling folder BrowserAuth's subfolder culture.
                                dllpath = Path.Combine(parent_dir, "BrowserAuth", culture, dllname  + ".dll");
                            }
                        }
                    }
                }
            } 


            // LoadFrom is used because the candidate lies outside the normal probing paths; a
            // missing file is not an error here and falls through to the final check.
            if (File.Exists(dllpath))
            {
                Assembly assembly = Assembly.LoadFrom(dllpath);
                Log.TraceEvent(TraceEventType.Information, "Wrapper_AssemblyResolve out2: " + (string.IsNullOrEmpty(assembly.Location) ? "string.empty" : assembly.Location));
                return assembly;
            }


            Log.TraceEvent(TraceEventType.Information, "Wrapper_AssemblyResolve out3: System.Reflection.Assembly.GetExecutingAssembly()");
            // Returns this very assembly only when its full name matches the request exactly; any
            // other request ends with null.
            return (Assembly.GetExecutingAssembly().FullName == args.Name)
                ? Assembly.GetExecutingAssembly()
                : null;
        }


        #region IDMSConnector
        /// <summary>
        /// Applies the host's language and builds the menu, once per Init/Shutdown cycle. LangCode
        /// is a three-letter ISO 639 code converted to a culture; for a neutral culture only the UI
        /// culture is set, because a neutral culture carries no region-specific formatting for
        /// CurrentCulture. Both settings apply to the calling thread only. Menu texts are loaded
        /// after CurrentUICulture is set, so they come out in the chosen language.
        /// </summary>
        public void Init(object application, string LangCode)
        {
            Log.TraceData(TraceEventType.Verbose, string.Format("Init('{0}', '{1}')", application, LangCode));

            // we need to initialize only once
            if (!_initialized)
            {
                // in .NET,  there are 2 variables telling the current culture:
                // - CurrentCulture is for things like currencies, numbers, dates and the like which are things that we don't really care about
                // - CurrentUICulture, which is what we care about

                var culture = DmsNetCommon.Langs.Iso639_3ToCulture(LangCode);
                if (!culture.IsNeutralCulture)
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                Thread.CurrentThread.CurrentUICulture = culture;

                // to init the menu items
                _menuItems = DmsNetCommon.MenuItemList.Create(Menu.GDriveResourceLoader.menuDefinitions, new Menu.GDriveResourceLoader());
                Log.TraceData(TraceEventType.Verbose, "MenuItems created");

                _initialized = true;
            }

            Log.TraceData(TraceEventType.Verbose, "Connector initialized.");
        }

        /// <summary>
        /// Closes each tracked document and empties the dictionary, then clears _initialized so a
        /// later Init builds culture and menu again. When Init never ran or Shutdown already ran,
        /// it only logs.
        /// </summary>
        public void Shutdown()
        {
            Log.TraceData(TraceEventType.Verbose, "Shutdown()");

            if (_initialized)
            {
                // close all opened documents
                foreach (Document doc in _documents.Values)
                {
                    // Documents are closed while the dictionary is still intact; Clear runs after
                    // the loop, since removing entries during foreach would invalidate the
                    // enumerator.
                    doc.Close();
                }
                _documents.Clear();
                _initialized = false;
            }

            Log.TraceData(TraceEventType.Verbose, "Shutdown() end");
        }

        public string ConnectorName
        {
            get
            {
                return _connectorDisplayName;
            }
        }

        /// <summary>
        /// Write-only: wraps the host's window handle, passed as an int, and stores it in the
        /// static Parent that the dialogs use as their owner.
        /// </summary>
        public int ParentWindow
        {
            set
            {
                Parent = new DmsNetCommon.GenericTypes.WindowWrapper((IntPtr)value);
            }
        }

        /// <summary>
        /// Win32 call used by Create to embed the options property sheet inside the host's window.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        #region Access to IDMSConnector internal content
        /// <summary>
        /// The connector handles the property page calls itself through Create, CheckData,
        /// UpdateData and ShowHelp.
        /// </summary>
        public DMSConnector.IPropertyPageHandler PropertyPageHandler
        {
            get { return this; }
        }
        #endregion


        #region Document handling function
        /// <summary>
        /// Lets the user pick one or more Drive files and registers them as tracked documents,
        /// returning their ids; docIds stays null when the picker is cancelled. Steps: make sure an
        /// account exists (asking the user to sign in and throwing CO_E_CANCELLED if that fails),
        /// resolve the start folder, show the picker, then check download rights on each selected
        /// item. Nothing is downloaded here; DocOpen does that later for each returned id.
        /// </summary>
        public void DocSelectFiles(DMSConnector.SelectType type, int MenuIndex, out string[] docIds)
        {
            Log.TraceData(TraceEventType.Verbose, string.Format("DocSelectFiles('{0}', '{1}')", type, MenuIndex));

            docIds = null;

            if (!StoredSettings.HasAccount())
            {
                Log.TraceData(TraceEventType.Information, "DocSelectFiles(). No pre-defined connection was found. User authentication required.");

                if (!AskUserToAuthenticate())
                {
                    // An error occured or canceled by the user .
                    // -2147221492 = 0x800401f4 = CO_E_CANCELLED = The function was canceled.
                    throw new COMException("Operation cancelled", -2147221492);
                }
            }

            // Re-checked after the sign-in step so GetDefaultConnection() below is only
            // dereferenced when an account is stored.
            if (StoredSettings.HasAccount()) // null killer
            {
                // Multi-select is on unless the host set the SELECT_SINGLE_FILE bit; a type
                // containing that flag gives a non-zero AND and so false.
                var isMultiSelect = (type & DMSConnector.SelectType.SELECT_SINGLE_FILE) == 0;
                // Start folder: the last folder used for loading, or the initial load folder if
                // that one no longer exists on Drive.
                var currentPath = GetCurrentPath(StoredSettings.GetDefaultConnection().Id, GetCurrentPathType.Load);
                // currentPath is passed by ref, so after the dialog closes it holds the folder the
                // user ended in; that value is stored on each new Document and saved as the load
                // default. The picker calls back GetConnectionItems and GetFolderContent to fill
                // its lists.
                var frm = new ContentPickerForm(_connectorDisplayName,
                                                IconSmall,
                                                false,
                                                StoredSettings.GetDefaultConnection().Id,
                                                ref currentPath,
                                                string.Empty,
                                                StoredSettings.GetConnectionItems,
                                                GetFolderContent)
                {
                    AllowMultiSelect = isMultiSelect,
                    StartPosition =  FormStartPosition.CenterScreen,
                    ShowInTaskbar = !Parent.HasHandle,
                    CheckInvalidCharacters = false
                };

                if (frm.ShowDialog(Parent) == DialogResult.OK)
                {
                    List <string> docIdList = new List<string>();

                    foreach (var item in frm.SelectedItems)
                    {
                        Log.TraceData(TraceEventType.Verbose, "DocSelectFiles(). Selected item", new object[] { frm.CurrentConnection, item.Id, item.Name, item.ShortcutTargetID });

                        // Download rights are checked on the shortcut target when there is one; a
                        // refused item gets a message and is left out of docIds.
                        if (CanDownload(frm.CurrentConnection, item.Id, item.Name, item.ShortcutTargetID, true))
                        {
                            // An id already in _documents is not added again, since Dictionary.Add
                            // would throw on the duplicate key; the existing entry is reused and
                            // its id is still returned.
                            if (!IsValidDocument(item.Id))
                            {
                                // The picker's ModifiedAt becomes the baseline that CancelDocSave
                                // compares with Drive's modifiedTime to spot changes made
                                // elsewhere; the shortcut target id and name are kept so later
                                // uploads reach the real file.
                                var doc = new Document(item.Name,
                                    item.Id,
                                    currentPath,
                                    frm.CurrentConnection,
                                    Convert.ToDateTime(item.ModifiedAt),
                                    item.Size,
                                    new Document.ShortcutTarget(item.ShortcutTargetID, item.ShortcutTargetName));

                                _documents.Add(doc.FileId, doc);
                                docIdList.Add(doc.FileId);
                            }
                            else
                            {
                                // it was added by another connection.
                                docIdList.Add(item.Id);

                                Log.TraceData(TraceEventType.Warning, "DocSelectFiles(). already opened.");
                            }
                        }
                        else
                        {
                            Log.TraceData(TraceEventType.Information, "DocSelectFiles(). CanDownload returns false. '$" + item.Name + "'");
                        }
                    }

                    // Items refused by CanDownload are missing here, so an OK with only unreadable
                    // items returns an empty array rather than null.
                    docIds = docIdList.ToArray();

                    // save the current folder because it is a property of the connector and not of the document.
                    StoredSettings.SaveDefaults(frm.CurrentConnection, currentPath, null);
                }
                else
                {
                    Log.TraceData(TraceEventType.Verbose, "DocSelectFiles(). Content picker was cancelled by the user.");
                }
            }
            else
            {
                Log.TraceData(TraceEventType.Warning, "DocSelectFiles(). No connection.");
            }

            if ((docIds != null) && (docIds.Length > 0))
            {
                Log.TraceData(TraceEventType.Verbose, "DocSelectFiles(). Selected files", docIds);
            }
            else
            {
                Log.TraceData(TraceEventType.Verbose, "DocSelectFiles(). No document was selected.");
            }

            Log.TraceData(TraceEventType.Verbose, "DocSelectFiles(). End");
        }

        /// <summary>
        /// Returns null for any local path: no local file is mapped back to a Drive document by
        /// this connector.
        /// </summary>
        public string FileIsFromDms(string localFile)
        {
            return null;
        }

        /// <summary>
        /// Downloads a tracked document to its local file the first time it is opened; calls on a
        /// document already Opened only log. The document is marked open with the mode before
        /// authenticating, so a failure in sign-in or download is undone by Close in the catch
        /// block. Errors are logged and shown but not rethrown, so the host sees a normal return;
        /// an unknown docId is ignored.
        /// </summary>
        public void DocOpen(string docId, DMSConnector.OpenMode mode)
        {
            Log.TraceData(TraceEventType.Verbose, string.Format("DocOpen('{0}','{1}'", docId, mode));

            if (IsValidDocument(docId))
            {
                if (!_documents[docId].Opened)
                {
                    try
                    {
                        using (var google_api = new Core.GoogleApiWrapper())
                        {
                            _documents[docId].Open(mode);

                            // Authenticates as the account the document was picked with, which can
                            // differ from the current default connection.
                            google_api.AuthAndWait(_documents[docId].UserAccount);

                            // inform the connector to provide a download progress window and the download results.
                            ProgressLauncher.Start(Parent,
                                _connectorDisplayName,
                                string.Format(Properties.Resources.ProgressWindow_DownloadText, _documents[docId].FileName),
                                google_api.DownloadFileProgress,
                                new DownloadProgressData
                                {
                                    FileId = _documents[docId].FileId,
                                    Destination = _documents[docId].LocalFileName
                                });
                        }
                    }
                    catch (Exception e)
                    {
                        Log.TraceData(TraceEventType.Error, "DocOpen(). error: " + e.Message + ".");

                        // Closing undoes the Open above before the download error is shown.
                        _documents[docId].Close();

                        Forms.Notification.Message.DownloadError(Parent, _documents[docId].OperativeFileName);
                    }
                }
                else
                {
                    Log.TraceData(TraceEventType.Verbose, "DocOpen(). already opened");
                }
            }

            Log.TraceData(TraceEventType.Verbose, "DocOpen(). end");
        }

        /// <summary>
        /// Uploads a local file to Drive as a new or overwritten file chosen in a save picker, and
        /// returns the id of a newly tracked document, or an empty string when nothing new was
        /// tracked or the picker was cancelled. Any exception, including a refused permission
        /// pre-check or a failed sign-in, ends as a COMException with CO_E_CANCELLED; only
        /// exceptions other than the KeepSilent type show a generic upload error first.
        /// </summary>
        public string DocAddNew(string sourceFile, string title, string[] docProperties)
        {
            Log.TraceData(TraceEventType.Verbose, "DocAddNew('" + sourceFile + "', '" + title + "', ...)", docProperties);

            // The file name is the cleaned title plus the source file's extension: for sourceFile
            // 'C:\tmp\draft.docx' and title 'Q1', ext is 'docx' and file_name is
            // Document.GetTitle("Q1") + ".docx". A source without an extension gives a name ending
            // in a dot.
            var ext = Path.GetExtension(sourceFile).Trim(".".ToCharArray());
            var file_name = Document.GetTitle(title);
            file_name = file_name + "." + ext;

            // will be set to NewFileId if a new file was created.
            string newFileId = string.Empty;

            #region upload the file handling
            try
            {
                if (!StoredSettings.HasAccount())
                {
                    Log.TraceData(TraceEventType.Information, "DocAddNew() No pre-defined connection was found. User authentication required.");

                    if (!AskUserToAuthenticate())
                    {
                        throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                    }
                }

                if (StoredSettings.HasAccount())
                {
                    // Start folder: the last folder used for saving, or the initial save folder if
                    // that one no longer exists on Drive.
                    var currentPath = GetCurrentPath(StoredSettings.GetDefaultConnection().Id, GetCurrentPathType.Save);

                    // The true argument puts the picker in save mode with file_name pre-filled;
                    // currentPath is updated by ref to the folder the user ends in, which becomes
                    // the new file's parent and the new save default.
                    var frm = new ContentPickerForm(_connectorDisplayName,
                                                    IconSmall,
                                                    true, // show the save file dialog
                                                    StoredSettings.GetDefaultConnection().Id,
                                                    ref currentPath,
                                                    file_name,  
                                                    StoredSettings.GetConnectionItems,
                                                    GetFolderContent)
                    {
                        AllowMultiSelect = false,
                        StartPosition = FormStartPosition.CenterScreen, // ensure that we don't open at the top-left cornder because this means that we will have difficult in visibility
                        ShowInTaskbar = !Parent.HasHandle, // if we are not hooked in another window that was overwritten by SetParent()
                        CheckInvalidCharacters = false
                    };

                    // Show testDialog as a modal dialog and determine if DialogResult = OK.
                    bool isDone = false;
                    // The loop body either ends by setting isDone or throws, so the dialog is
                    // shown at most once; a Cancel or an OK with nothing selected skips the body
                    // and the method returns an empty id.
                    while (!isDone && frm.ShowDialog(Parent) == DialogResult.OK && frm.SelectedItems.Count > 0)
                    {
                        var selectedItem = frm.SelectedItems[0];

                        Log.TraceData(TraceEventType.Verbose, "DocAddNew() Selected item", new object[] { frm.CurrentConnection, selectedItem.Id, selectedItem.Name, selectedItem.ShortcutTargetID });

                        var uploadMode = Core.GoogleApiWrapper.UploadMode.Create;
                        string fileId = null;
                        List<string> parents = null;
                        // For a shortcut, the name used in messages and as the upload's
                        // destination name is the target's name, not the shortcut's.
                        string operativeFileName = (!selectedItem.IsShorcut) ? selectedItem.Name : selectedItem.ShortcutTargetName;

                        // A non-empty Id means an existing file was chosen to overwrite; an empty
                        // Id means the user typed a new name, which creates a file in the current
                        // folder.
                        if (!string.IsNullOrEmpty(selectedItem.Id))
                        {
                            Log.TraceData(TraceEventType.Information, "DocAddNew() Overwrite existing file");

                            // we do a pre-check before the save.
                            if (!CanModifyContent(frm.CurrentConnection, 
                                selectedItem.Id,
                                operativeFileName,
                                selectedItem.ShortcutTargetID,
                                selectedItem.IsFolder))
                            {
                                throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                            }

                            uploadMode = Core.GoogleApiWrapper.UploadMode.Update;
                            // Updates go to the shortcut target's id so the real file's content
                            // changes rather than the shortcut.
                            fileId = (!selectedItem.IsShorcut) ? selectedItem.Id : selectedItem.ShortcutTargetID;
                        }
                        else // the user pressed the Save button.
                        {
                            Log.TraceData(TraceEventType.Information, "DocAddNew() Save as...");

                            // we do a pre-check before the save.
                            if (!CanModifyContent(frm.CurrentConnection, currentPath.FolderId, null, null, true))
                            {
                                throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                            }

                            // Create mode needs a parent; the folder the picker ended in is used.
                            parents = new List<string> { currentPath.FolderId };
                        }

                        using (var google_api = new Core.GoogleApiWrapper())
                        {
                            // Signs in as the account chosen in the picker, which may differ from
                            // the default connection.
                            google_api.AuthAndWait(frm.CurrentConnection);

                            // inform the connector to provide a progress window and the results.
                            var result = ProgressLauncher.Start(Parent,
                                _connectorDisplayName,
                                string.Format(Properties.Resources.ProgressWindow_UploadText, selectedItem.Name),
                                google_api.UploadFileProgress,
                                new UploadProgressData
                                {
                                    SourceFile = sourceFile,
                                    DestinationFile = operativeFileName,
                                    Parents = google_api.GetTargetIdList(parents),
                                    UploadModeCreate = uploadMode == Core.GoogleApiWrapper.UploadMode.Create,
                                    FileID = fileId
                                }
                                ) as string;

                            // the upload was successful (otherwise an expception would happened).
                            // If it was a successful insert of a new file, a DocId is assigned.
                            var fileInfo = google_api.GetFileInfo((string)result, "size");
                            // A null response or a missing size leaves the new document's size at
                            // 0.
                            long filesize = (fileInfo != null && fileInfo.Size.HasValue) ? fileInfo.Size.Value : 0;

                            // For a shortcut the tracked id is the shortcut's own id, matching the
                            // key GetFolderContent uses for shortcuts; otherwise it is the id the
                            // upload returned.
                            var doc = new Document(selectedItem.Name,
                                (!selectedItem.IsShorcut) ? (string)result : selectedItem.Id,
                                currentPath,
                                frm.CurrentConnection,
                                DateTime.Now,
                                filesize,
                                new Document.ShortcutTarget(selectedItem.ShortcutTargetID, selectedItem.ShortcutTargetName));

                            Log.TraceData(TraceEventType.Information, "DocAddNew() Document was uploaded. " + sourceFile + ", " + operativeFileName + ", " + result);

                            // add the document to the managed documents, if it is a new document creation.
                            if (doc != null && !IsValidDocument(doc.FileId))
                            {
                                // Only an id not yet tracked is added and returned; overwriting a
                                // file that is already open keeps the existing entry and returns
                                // an empty id.
                                _documents.Add(doc.FileId, doc);
                                newFileId = doc.FileId;
                            }
                        }

                        // update the settings.
                        StoredSettings.SaveDefaults(frm.CurrentConnection, null, currentPath);

                        isDone = true;
                    }

                    // Logs a cancel when the picker ended with anything other than OK; an OK with
                    // nothing selected returns quietly without this log line.
                    if (frm.DialogResult != DialogResult.OK)
                    {
                        Log.TraceData(TraceEventType.Information, "DocAddNew() user canceled.");              
                    }
                }
                else
                {
                    Log.TraceData(TraceEventType.Warning, "DocAddNew() No connection was found.");
                }
            }
            catch (Exception e)
            {
                Log.TraceData(TraceEventType.Error, "DocAddNew() error: " + e.Message + ".");

                bool keepError = false;
                // KeepSilent is thrown after a refused permission check, which has shown its own
                // message, or after a failed sign-in, so the generic upload error is suppressed
                // for those.
                if (e is GoogleDriveConnectorException && (e as GoogleDriveConnectorException).Type == GoogleDriveConnectorException.Types.KeepSilent)
                {
                    keepError = true;
                }
                if (!keepError)
                {
                    Forms.Notification.Message.UploadError(Parent, null); // message will be shown.
                }

                // An error occured or canceled by the user .
                // -2147221492 = 0x800401f4 = CO_E_CANCELLED = The function was canceled.
                throw new COMException("Operation cancelled", -2147221492);
            }
            #endregion

            Log.TraceData(TraceEventType.Verbose, "DocAddNew() end. Return: '" + newFileId + "'");
            return newFileId;
        }

        /// <summary>
        /// First phase of a host save: decides where the content goes and returns in targetFileName
        /// the local file the host should write. A plain Save on an unchanged, writable remote file
        /// returns the document's own local file. Otherwise a save picker runs and the choice is
        /// recorded in doc.SaveAsData for DocSave; overwriting another file or creating a new one
        /// returns a temporary file instead. Each refusal or cancel ends in a COMException with
        /// CO_E_CANCELLED; an unknown docId or missing account returns an empty targetFileName.
        /// </summary>
        public void DocPrepareSave(string docId, int menuItemId, string[] docProperties, out string targetFileName)
        {
            Log.TraceData(TraceEventType.Verbose, "DocPrepareSave('" + docId + "')");

            try
            {
                // if it is a shortcut file, the file id and other items will be different.

                if (!StoredSettings.HasAccount())
                {
                    Log.TraceData(TraceEventType.Information, "DocPrepareSave() No pre-defined connection was found. User authentication required.");

                    if (!AskUserToAuthenticate())
                    {
                        throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                    }
                }

                // Assigned here, after the sign-in step, so the out value exists on each path that
                // returns normally; earlier failures leave by exception.
                targetFileName = string.Empty;

                if (!StoredSettings.HasAccount())
                {
                    return;
                }

                if (!IsValidDocument(docId))
                {
                    return;
                }

                Document doc = _documents[docId];

                // Clearing SaveAsData first matters: DocSave treats leftover account and file name
                // there as a Save As, so data from an earlier cancelled attempt would redirect the
                // upload.
                doc.SaveAsData.Clean(); // clean the previously set save as data.

                // to check the state of the file (via GoogleApi).
                FileMovedOrDeleted movedOrDeleted =
                    IsFileMovedOrDeleted(StoredSettings.GetValidConnectionItem(doc.UserAccount).Id,
                                                               doc.OperativeFileId,
                                                               doc.FilePathCollection.FolderId,
                                                               doc.OperativeFileName, false);

                // Yes is the default, so with menuItemId 0 an unchanged document goes straight to
                // the permission check without a question. In the question, No leads to the save
                // picker and Cancel aborts the save.
                DialogResult result = DialogResult.Yes;
                if (movedOrDeleted == FileMovedOrDeleted.None)
                {
                    if (menuItemId != 0)
                    {
                        result = Forms.Notification.Question.OverwriteExistingFile(Parent, doc.OperativeFileName);
                    }

                    if (result == DialogResult.Yes)
                    {
                        Log.TraceData(TraceEventType.Information, "DocPrepareSave() Save.", new object[] { doc.UserAccount, doc.FileId, doc.OperativeFileName, doc.ShortcutTargetInfo.FileId });

                        if (!CanModifyContent(doc.UserAccount,
                            doc.FileId, 
                            doc.OperativeFileName,
                            doc.ShortcutTargetInfo.FileId,
                            false))
                        {
                            // A refused write right, whose message was already shown, turns into
                            // No and falls through to the save picker so the user can choose a
                            // writable place.
                            result = DialogResult.No;
                        }
                        else
                        {
                            // The host writes straight into the tracked local file; SaveAsData
                            // stays empty, so DocSave takes the plain update branch.
                            targetFileName = doc.LocalFileName;
                        }
                    }
                }
                else
                {
                    // if the original file is moved or deleted then ask the user to browse the new location for Save As.
                    result = DialogResult.No;
                }

                // Reached for a moved, renamed, trashed or deleted remote file, for No in the
                // overwrite question, and for a refused write right.
                if (result == DialogResult.No)
                {
                    // The picker starts at the document's own folder when it still exists on
                    // Drive, else at the initial save location.
                    var currentPath = GetCurrentPath(StoredSettings.GetValidConnectionItem(doc.UserAccount).Id, GetCurrentPathType.Save, doc.FilePathCollection);

                    var frm = new ContentPickerForm(_connectorDisplayName,
                                                    IconSmall,
                                                    true,
                                                    StoredSettings.GetValidConnectionItem(doc.UserAccount).Id,
                                                    ref currentPath,
                                                    doc.FileName,   // to be shown in file name textbox
                                                    StoredSettings.GetConnectionItems,
                                                    GetFolderContent)
                    {
                        AllowMultiSelect = false,
                        StartPosition = FormStartPosition.CenterScreen,
                        ShowInTaskbar = !Parent.HasHandle, // if we are not hooked in another window that was overwritten by SetParent()
                        CheckInvalidCharacters = false
                    };

                    // Show testDialog as a modal dialog and determine if DialogResult = OK.
                    if (frm.ShowDialog(Parent) == DialogResult.OK && frm.SelectedItems.Count > 0)
                    {
                        // Three outcomes follow: the picker found this same document, so it is
                        // overwritten in place through its local file; it found another tracked
                        // document of the same account, which is refused with a message; or it
                        // found any other existing file or got a new name, which goes through
                        // SaveAsData and a temporary file.
                        var selectedItem = frm.SelectedItems[0];
                        
                        Log.TraceData(TraceEventType.Verbose, "DocPrepareSave() The selected document", new object[] { frm.CurrentConnection, selectedItem.Id, selectedItem.Name, selectedItem.ShortcutTargetID });

                        // *IMPORTANT*: it means that the content picker found the current open file at the same folder.
                        if (IsValidDocument(selectedItem.Id) && docId == selectedItem.Id) // saving the current open file.
                        {
                            Log.TraceData(TraceEventType.Information, "DocPrepareSave() Overwrite the same file.");

                            if (!CanModifyContent(frm.CurrentConnection,
                                selectedItem.Id,
                                selectedItem.Name,
                                selectedItem.ShortcutTargetID,
                                false))
                            {
                                throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                            }

                            // Cortex will overwrite this file.
                            targetFileName = doc.LocalFileName;
                        }
                        else
                        {
                            // *IMPORTANT*: it means that the content picker found an already open file at the 
                            // same folder and save as an already open file which is not the current one.
                            if (IsValidDocument(selectedItem.Id) && docId != selectedItem.Id
                                && _documents[selectedItem.Id].UserAccount == frm.CurrentConnection)
                            {
                                Log.TraceData(TraceEventType.Information, "DocPrepareSave() Can't save to opened doc.");

                                Forms.Notification.Message.CantSaveToOpenedDoc(Parent, _documents[selectedItem.Id].OperativeFileName);

                                throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                            }
                            // *IMPORTANT*: it means that the content picker found another file to overwrite.
                            else if (!string.IsNullOrEmpty(selectedItem.Id) && docId != selectedItem.Id)
                            {
                                Log.TraceData(TraceEventType.Information, "DocPrepareSave() Overwrite another existing file.");
                                // A non-null FileId here makes DocSave choose Update mode against
                                // the chosen file.
                                doc.SaveAsData.FileId = selectedItem.Id;
                                doc.SaveAsData.ShortcutTargetId = selectedItem.ShortcutTargetID;
                                doc.SaveAsData.FilePathCollection = currentPath;
                                doc.SaveAsData.Account = frm.CurrentConnection;
                                doc.SaveAsData.FileName = selectedItem.Name;
                                doc.SaveAsData.ShortcutTargetName = selectedItem.ShortcutTargetName;

                                if (!CanModifyContent(frm.CurrentConnection, 
                                    doc.SaveAsData.FileId, 
                                    doc.SaveAsData.FileName, 
                                    null, 
                                    selectedItem.IsFolder))
                                {
                                    throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                                }

                                // The host writes into this temporary file; DocSave uploads it and
                                // afterwards deletes it if it lies under the system temp path.
                                targetFileName = doc.GetTemporaryLocalFile(true);
                            }
                            else
                            {
                                Log.TraceData(TraceEventType.Information, "DocPrepareSave() Save as new file.");
                                // A null FileId makes DocSave create a new file in SaveAsData's
                                // folder.
                                doc.SaveAsData.FileId = null;
                                doc.SaveAsData.FilePathCollection = currentPath;
                                doc.SaveAsData.Account = frm.CurrentConnection;
                                doc.SaveAsData.FileName = selectedItem.Name;

                                if (!CanModifyContent(frm.CurrentConnection, 
                                    currentPath.FolderId, 
                                    null, 
                                    null, 
                                    true))
                                {
                                    throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                                }

                                targetFileName = doc.GetTemporaryLocalFile(true);
                            }
                        }

                        // update the settings.
                        StoredSettings.SaveDefaults(frm.CurrentConnection, null, currentPath);
                    }

                    // Any non-OK picker result aborts the save silently; an OK with nothing
                    // selected passes this check and returns the targetFileName set so far, which
                    // is empty.
                    if (frm.DialogResult != DialogResult.OK)
                    {
                        Log.TraceData(TraceEventType.Information, "DocPrepareSave() user canceled on ContentPicker.");
                        throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    Log.TraceData(TraceEventType.Information, "DocPrepareSave() user canceled on MessageBox.");
                    throw new GoogleDriveConnectorException(GoogleDriveConnectorException.Types.KeepSilent);
                }
            }
            catch (Exception e)
            {
                Log.TraceData(TraceEventType.Error, "DocPrepareSave() error: " + e.Message + ".");

                // All failures, silent or not, reach the host as CO_E_CANCELLED; unlike DocAddNew,
                // no generic error message is shown here.
                throw new COMException("Operation cancelled", -2147221492); // 0x800401f4 = CO_E_CANCELLED,The function was canceled.
            }
        }

        /// <summary>
        /// Second phase of a host save: uploads targetFileName, which the host wrote after
        /// DocPrepareSave. If SaveAsData carries an account and a file name it is a Save As: the
        /// chosen file is updated or a new one created, then the tracked document is replaced by
        /// one under the new id, returned in newDocId. Otherwise the tracked file is updated in
        /// place and newDocId stays null. Errors show an upload message unless KeepSilent and are
        /// not rethrown; an unknown docId or empty targetFileName does nothing.
        /// </summary>
        public void DocSave(string docId, string targetFileName, out string newDocId)
        {
            Log.TraceData(TraceEventType.Verbose, "DocSave('" + docId + "', '" + targetFileName + "')");

            // will be set to NewFileId if a new file was created.
            newDocId = null;

            if (IsValidDocument(docId) && !string.IsNullOrEmpty(targetFileName))
            {
                try
                {
                    Document doc = _documents[docId];

                    // Save As... (try to say if the user has pressed on Save or Save As...
                    // if there is an existing Save As data it is assumed that the user has pressed Save As...
                    if (doc.SaveAsData.HasAccount() && doc.SaveAsData.HasFileName())
                    {
                        Log.TraceData(TraceEventType.Information, "DocSave() Upload creates new file.");
                        using (var google_api = new Core.GoogleApiWrapper())
                        {
                            // Google API will support only one account. The user's connection might be a wrong account at Save As...
                            // so here it should be switch to the Save As... account.
                            Core.GoogleApiWrapper.UploadMode mode = doc.SaveAsData.HasFileId()
                                                    ? Core.GoogleApiWrapper.UploadMode.Update
                                                    : Core.GoogleApiWrapper.UploadMode.Create;

                            google_api.AuthAndWait(doc.SaveAsData.Account);

                            // parents is mandatory if not in update and not a menber of  "my drive" - usb for example.
                            var parents = mode == Core.GoogleApiWrapper.UploadMode.Update
                                ? null
                                : new List<string>() { doc.SaveAsData.FilePathCollection.FolderId };

                            // inform the connector to provide a progress window and the results.
                            var results = ProgressLauncher.Start(Parent,
                                _connectorDisplayName,
                                string.Format(Properties.Resources.ProgressWindow_UploadText, doc.SaveAsData.FileName),
                                google_api.UploadFileProgress,
                                new UploadProgressData
                                {
                                    SourceFile = targetFileName,
                                    DestinationFile = doc.SaveAsData.OperativeFileName(),
                                    Parents = google_api.GetTargetIdList(parents),
                                    UploadModeCreate = mode == Core.GoogleApiWrapper.UploadMode.Create,
                                    FileID = doc.SaveAsData.OperativeFileId()
                                }
                                ) as string;

                            // Asks Drive for the size of the uploaded file so the new document
                            // records it.
                            var fileInfo = google_api.GetFileInfo((string)results, "size");

                            // the upload was successful (otherwise an expception would happened).
                            // create a new document for Save As...
                            var newDoc = new Document(doc.SaveAsData.FileName,
                                string.IsNullOrWhiteSpace(doc.SaveAsData.FileId) ? (string)results : doc.SaveAsData.FileId,
                                doc.SaveAsData.FilePathCollection,
                                doc.SaveAsData.Account,
                                DateTime.Now,
                                fileInfo.Size,
                                new Document.ShortcutTarget(doc.SaveAsData.ShortcutTargetId, doc.SaveAsData.ShortcutTargetName));

                            Log.TraceData(TraceEventType.Information, "DocSave() Document was uploaded. " + targetFileName + ", " + doc.SaveAsData.FileName + ", " + doc.SaveAsData.FileId);

                            // At Save As the document id can change
                            if (!IsValidDocument((string)results))
                            {
                                // The new entry is keyed by SaveAsData.FileId when an existing
                                // file was overwritten, else by the id the upload returned; the
                                // old document then leaves the dictionary, so the host must use
                                // newDocId from here on. If the returned id is already tracked,
                                // nothing is swapped and newDocId stays null.
                                _documents.Add(newDoc.FileId, newDoc);
                                newDocId = newDoc.FileId;

                                // remove the current document from the collection.
                                _documents.Remove(doc.FileId);
                            }
                        }
                        // Cleared so a later plain Save on the same document is not taken for a
                        // Save As.
                        doc.SaveAsData.Clean(); // invalidate the save as data.
                    }
                    else  //Save
                    {
                        using (var google_api = new Core.GoogleApiWrapper())
                        {
                            Log.TraceData(TraceEventType.Information, "DocSave() Upload updates existing file.");

                            google_api.AuthAndWait(doc.UserAccount);

                            // inform the connector to provide a progress window and the results.
                            ProgressLauncher.Start(Parent,
                                _connectorDisplayName,
                                string.Format(Properties.Resources.ProgressWindow_UploadText, doc.OperativeFileName),
                                google_api.UploadFileProgress,
                                new UploadProgressData
                                {
                                    SourceFile = targetFileName,
                                    DestinationFile = doc.OperativeFileName,
                                    Parents = null, // mandatory when create new file, or when its parent is not eligible.
                                    UploadModeCreate = false,
                                    FileID = doc.OperativeFileId
                                }
                                );

                            Log.TraceData(TraceEventType.Information, "DocSave() Document was uploaded. " + targetFileName + ", " + doc.OperativeFileName + ", " + doc.OperativeFileId);
                        }
                    }

                    // Deletes only a target that differs from the document's own local file and
                    // lies under the system temp path, as the temporary file from a Save As does;
                    // a failed delete is ignored so it cannot fail a finished upload.
                    if ((doc.LocalFileName.CompareTo(targetFileName) != 0) && targetFileName.StartsWith(Path.GetTempPath()))
                    {
                        // don't leave the temporary file there.
                        try
                        {
                            File.Delete(targetFileName);
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.TraceData(TraceEventType.Verbose, "DocSave() error: " + e.Message + ".");

                    bool keepError = false;
                    if (e is GoogleDriveConnectorException && (e as GoogleDriveConnectorException).Type == GoogleDriveConnectorException.Types.KeepSilent)
                    {
                        keepError = true;
                    }
                    if (!keepError)
                    {
                        Forms.Notification.Message.UploadError(Parent, null); // message will be shown.
                    }
                }
            }
        }

        /// <summary>
        /// Marks a tracked document as changed; an unknown id only logs a warning.
        /// </summary>
        public void DocModified(string docId)
        {
            Log.TraceData(TraceEventType.Verbose, "DocModified('" + docId + "')");

            if (IsValidDocument(docId))
            {
                _documents[docId].Modified = true;
            }
            else
            {
                Log.TraceData(TraceEventType.Warning, "Document wasn't recognized ('" + docId + "')");
            }
        }

        /// <summary>
        /// Closes and forgets the document whatever the close reason; an unknown id is ignored.
        /// </summary>
        public void DocClose(string docId, DMSConnector.CloseReason reason)
        {
            Log.TraceData(TraceEventType.Verbose, string.Format("DocClose('{0}', '{1}')", docId, reason));

            if (IsValidDocument(docId))
            {
                _documents[docId].Close();
                _documents.Remove(docId);
            }
        }

        /// <summary>
        /// Title of the tracked document, or an empty string for an unknown id; DocGetLocalFile and
        /// DocGetOpenMode follow the same pattern with an empty path and OPEN_NONE.
        /// </summary>
        public string DocGetTitle(string docId)
        {
            Log.TraceData(TraceEventType.Verbose, "DocGetTitle('" + docId + "')");

            string result = string.Empty;

            if (IsValidDocument(docId))
            {
                result = _documents[docId].Title;
            }

            return result;
        }

        public string DocGetLocalFile(string docId)
        {
            Log.TraceData(TraceEventType.Verbose, "DocGetLocalFile('" + docId + "')");

            string result = string.Empty;

            if (IsValidDocument(docId))
            {
                result = _documents[docId].LocalFileName;
            }

            return result;
        }
        public DMSConnector.OpenMode DocGetOpenMode(string docId)
        {
            Log.TraceData(TraceEventType.Verbose, "DocGetOpenMode('" + docId + "')");

            DMSConnector.OpenMode result = DMSConnector.OpenMode.OPEN_NONE;

            if (IsValidDocument(docId))
            {
                result = _documents[docId].OpenMode;
            }

            return result;
        }
        #endregion

        #region Context Menu Handling

        /// <summary>
        /// Count and title for the host's connector menu; _menuItems is only built by Init, so this
        /// relies on Init having run.
        /// </summary>
        public void MenuGetNumberOfItems(out int num, out string menuTitle)
        {
            num = _menuItems.Count;
            menuTitle = ConnectorName;
        }

        /// <summary>
        /// Copies one menu entry into the out parameters by zero-based index; an index outside
        /// 0..Count-1 throws ArgumentOutOfRangeException. Icon handles are narrowed to int with
        /// ToInt32.
        /// </summary>
        public void MenuGetMenuItem(int num, out int menuItemId, out string text, out string tooltip, out bool isPartOfToolbar, out DMSConnector.CallbackType cbType, out int hIconBig, out int hIconSmall, out bool enabledWithoutDoc)
        {
            if (num < 0 || num >= _menuItems.Count)
            {
                throw new ArgumentOutOfRangeException("num");
            }

            DmsNetCommon.MenuItem menuItem = _menuItems[num];

            menuItemId = menuItem.menuItemId;
            text = menuItem.text;
            tooltip = menuItem.tooltip;
            isPartOfToolbar = menuItem.isPartOfToolbar;
            cbType = menuItem.cbType;
            hIconBig = menuItem.hIconBig.ToInt32();
            hIconSmall = menuItem.hIconSmall.ToInt32();
            enabledWithoutDoc = menuItem.enabledWithoutDoc;
        }

        /// <summary>
        /// Enables each item except document properties, which needs a tracked docId; the explicit
        /// cases for items 1 to 3 return the same as the default.
        /// </summary>
        public bool MenuGetItemState(int menuItemId, string docId)
        {
            switch (menuItemId)
            {
                case 1: // Add new...
                    return true;

                case 2: // Delete cache...
                case 3: // Options...
                    return true;

                // Show doc properties...
                case (int)DmsNetCommon.ItemId.DocProps:
                    return IsValidDocument(docId);

                default:
                    return true;
            }
        }
        /// <summary>
        /// Only the document-properties item does anything here; any other id falls through to no
        /// action.
        /// </summary>
        public void MenuAction(int menuItemId, string docId)
        {
            Log.TraceData(TraceEventType.Verbose, "MenuAction(" + menuItemId.ToString() + ", \"" + (string.IsNullOrEmpty(docId) ? "string.empty" : docId) + "\")");

            switch (menuItemId)
            {
                case (int)DmsNetCommon.ItemId.DocProps:
                    if (IsValidDocument(docId))
                    {
                        GetDocumentProperties(docId);
                    }
                    break;

                default:
                    break;
            }

            Log.TraceData(TraceEventType.Verbose, "MenuAction() end");
        }

        #endregion
        #endregion
        #region Option Menu
        /// <summary>
        /// Options page: builds a PropertySheet bound to this connector, reparents its window into
        /// the host's page, and returns its handle as an int; CheckData, UpdateData and ShowHelp
        /// later find the sheet again by that handle.
        /// </summary>
        public int Create(int parenthWnd)
        {
            var form = new Forms.PropertySheet(this);
            SetParent(form.Handle, (IntPtr)parenthWnd);
            return form.Handle.ToInt32();
        }

        /// <summary>
        /// Unknown handles are ignored; UpdateData and ShowHelp use the same lookup-and-forward
        /// pattern.
        /// </summary>
        public void CheckData(int hWnd)
        {
            var propertySheet = Forms.PropertySheet.GetSheet(hWnd);
            if (propertySheet != null)
            {
                propertySheet.CheckData();
            }
        }
        public void UpdateData(int hWnd)
        {
            var propertySheet = Forms.PropertySheet.GetSheet(hWnd);
            if (propertySheet != null)
            {
                propertySheet.UpdateData();
            }
        }

        public void ShowHelp(int hWnd)
        {
            var propertySheet = Forms.PropertySheet.GetSheet(hWnd);
            if (propertySheet != null)
            {
                propertySheet.ShowHelp();
            }
        }

        #endregion

        public string DocAddNew2(int menuItemId, string sourceFile, string title, string[] docProperties)
        {
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void HandleDocumentLink(string link, out string docId)
        {
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        /// <summary>
        /// Reports to the host that the connector is not a 64-bit component.
        /// </summary>
        public void IsConnector64Bit(out bool bIs64Bit)
        {
            bIs64Bit = false;
        }

        /// <summary>
        /// Called before the host saves. Works out write rights and whether the remote file moved
        /// or vanished, then marks saveFileName read-only when rights are missing or the remote
        /// file is trashed or deleted, and writable otherwise. In sync-save mode it also cancels
        /// when rights are missing, and asks the user when Drive's modifiedTime is newer than the
        /// document's baseline, cancelling on Cancel. Any exception is logged and swallowed,
        /// leaving bCancel as it stood at that point.
        /// </summary>
        public void CancelDocSave(string docId, string saveFileName, out bool bCancel)
        {
            Log.TraceData(TraceEventType.Verbose, "CancelDocSave('" + docId + "', '" + saveFileName + "'");

            bCancel = false;

            try
            {
                if (IsValidDocument(docId))
                {
                    Document doc = _documents[docId];

                    // The rights message is only shown in sync-save mode, where a refusal also
                    // cancels the save.
                    bool canModifyContent = CanModifyContent(StoredSettings.GetValidConnectionItem(doc.UserAccount).Id,
                                                             doc.FileId,
                                                             doc.OperativeFileName,
                                                             doc.ShortcutTargetInfo.FileId,
                                                             isFolder: false,
                                                             showMessage: StoredSettings.IsSyncSave());

                    Log.TraceData(TraceEventType.Verbose, string.Format("CancelDocSave() CanModifyContent={0}.", canModifyContent));

                    // Uses the document's FileId and the folder recorded when it was picked;
                    // messages for moved, renamed or missing files are shown here.
                    FileMovedOrDeleted movedOrDeleted =
                        IsFileMovedOrDeleted(StoredSettings.GetValidConnectionItem(doc.UserAccount).Id,
                                             doc.FileId,
                                             doc.FilePathCollection.FolderId,
                                             doc.OperativeFileName,
                                             showMessage: true);

                    Log.TraceData(TraceEventType.Verbose, string.Format("CancelDocSave() IsFileMovedOrDeleted={0}.", movedOrDeleted));

                    # region Set Read-Only Attribute
                    if (!canModifyContent ||
                        movedOrDeleted == FileMovedOrDeleted.Trashed ||
                        movedOrDeleted == FileMovedOrDeleted.Deleted)
                    {
                        // SetAttributes replaces the whole attribute set, so ReadOnly here and
                        // Normal below also drop any other attribute the file had.
                        System.IO.File.SetAttributes(saveFileName, FileAttributes.ReadOnly);
                    }
                    else
                    {
                        System.IO.File.SetAttributes(saveFileName, FileAttributes.Normal);
                    } 
                    #endregion

                    #region If sync save on Save
                    if (StoredSettings.IsSyncSave())
                    {
                        if (canModifyContent)
                        {
                            if (movedOrDeleted == FileMovedOrDeleted.None)
                            {
                                // compare the updated time of the open document and the file on google.
                                using (var google_api = new Core.GoogleApiWrapper())
                                {
                                    google_api.AuthAndWait(doc.UserAccount);

                                    // For a shortcut the modified time comes from the target,
                                    // since the target is the file whose content gets uploaded.
                                    Google.Apis.Drive.v3.Data.File dmsFile = null;
                                    if (doc.IsShortcut)
                                    {
                                        dmsFile = google_api.GetFileInfo(doc.ShortcutTargetInfo.FileId, "modifiedTime");
                                    }
                                    else
                                    {
                                        dmsFile = google_api.GetFileInfo(doc.FileId, "modifiedTime");
                                    }

                                    // doc.ModifiedTime is the picker's ModifiedAt at selection, or
                                    // DateTime.Now after the last DocDidSave upload; opened at
                                    // 10:00 and edited on Drive at 10:05, the newer remote time
                                    // triggers the question. A missing remote time converts to
                                    // DateTime.MinValue and never triggers it.
                                    if (dmsFile != null && Convert.ToDateTime(dmsFile.ModifiedTime) > doc.ModifiedTime)
                                    {
                                        Log.TraceData(TraceEventType.Information, "CancelDocSave() The original file has been modified after it was opened.");

                                        // ask the user to merge current chages on top of the modified file (the user's merge) or overwite what is on Google Drive.
                                        if (Forms.Notification.Question.OverwriteModifiedFile(Parent, doc.OperativeFileName) == DialogResult.Cancel)
                                        {
                                            bCancel = true;
                                        }
                                    }
                                }
                            }
                            else if (movedOrDeleted == FileMovedOrDeleted.Moved ||
                                     movedOrDeleted == FileMovedOrDeleted.Renamed)
                            {
                                Log.TraceData(TraceEventType.Information, "CancelDocSave() The original file was moved or renamed.");
                            }
                            else
                            {
                                Log.TraceData(TraceEventType.Information, "CancelDocSave() The original file was trashed or deleted. Save cancelled.");
                            }
                        }
                        else
                        {
                            Log.TraceData(TraceEventType.Verbose, "CancelDocSave() no rights. Save cancelled.");
                            bCancel = true;
                        }
                    }
                    #endregion
                    else
                    {
                        Log.TraceData(TraceEventType.Verbose, "CancelDocSave() no sync save.");
                    }
                }
            }
            catch (Exception e)
            {
                Log.TraceData(TraceEventType.Error, "CancelDocSave() error: " + e.Message + ".");
            }

            Log.TraceData(TraceEventType.Verbose, "CancelDocSave() end.");
        }

        /// <summary>
        /// In sync-save mode, records the path the host is about to write in SaveAsData.FileName;
        /// DocDidSave then uploads from that path instead of the document's local file.
        /// </summary>
        public void DocWillSave(string docId, string saveFileName)
        {
            // override the local file name with save as file name.
            // this is necessary for Cortex to know how to name the DMS document at Save As callback.
            if (StoredSettings.IsSyncSave() && IsValidDocument(docId))
            {
                _documents[docId].SaveAsData.FileName = saveFileName;
            }
        }

        /// <summary>
        /// After the host has written the file in sync-save mode, uploads it over the tracked Drive
        /// file when rights allow and the file still exists unchanged, moved or renamed; a trashed
        /// or deleted remote file is skipped and bClearDirty stays false. On success bClearDirty
        /// becomes true and ModifiedTime is reset to now, the new baseline for CancelDocSave's
        /// conflict check. Errors show an upload message and are not rethrown.
        /// </summary>
        public void DocDidSave(string docId, out bool bClearDirty)
        {
            Log.TraceData(TraceEventType.Verbose, "DocDidSave('" + docId + "')");

            bClearDirty = false;
            
            try
            {
                if (IsValidDocument(docId) && StoredSettings.IsSyncSave())
                {
                    Document doc = _documents[docId];

                    bool canModifyContent = CanModifyContent(StoredSettings.GetValidConnectionItem(doc.UserAccount).Id,
                                                             doc.FileId,
                                                             doc.OperativeFileName,
                                                             doc.ShortcutTargetInfo.FileId,
                                                             isFolder: false,
                                                             showMessage: false);

                    FileMovedOrDeleted movedOrDeleted =
                        IsFileMovedOrDeleted(StoredSettings.GetValidConnectionItem(doc.UserAccount).Id,
                                             doc.FileId,
                                             doc.FilePathCollection.FolderId,
                                             doc.OperativeFileName,
                                             showMessage: false);

                    // Moved and renamed files are still uploaded by id, since Drive keeps a file's
                    // id across moves and renames.
                    if (canModifyContent && (movedOrDeleted == FileMovedOrDeleted.None || 
                                             movedOrDeleted == FileMovedOrDeleted.Moved || 
                                             movedOrDeleted == FileMovedOrDeleted.Renamed))
                    {
                        using (var google_api = new Core.GoogleApiWrapper())
                        {
                            google_api.AuthAndWait(doc.UserAccount);

                            // inform the connector to provide a progress window and the results.
                            ProgressLauncher.Start(Parent,
                                _connectorDisplayName,
                                string.Format(Properties.Resources.ProgressWindow_UploadText, doc.OperativeFileName),
                                google_api.UploadFileProgress,
                                new UploadProgressData
                                {
                                    SourceFile = string.IsNullOrWhiteSpace(doc.SaveAsData.FileName) ? doc.LocalFileName : doc.SaveAsData.FileName,
                                    DestinationFile = doc.OperativeFileName,
                                    Parents = null, // mandatory when create new file, or when its parent is not eligible.
                                    UploadModeCreate = false,
                                    FileID = doc.OperativeFileId
                                }
                                );

                            // Set only after the upload returned, so a failed upload leaves the
                            // host's dirty flag in place.
                            bClearDirty = true;

                            doc.ModifiedTime = DateTime.Now;

                            Log.TraceData(TraceEventType.Information, "DocDidSave() File uploaded. " + doc.SaveAsData.FileName + ", " + doc.OperativeFileName + ", " + doc.OperativeFileId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.TraceData(TraceEventType.Error, "DocDidSave() error: " + e.Message + ".");

                Forms.Notification.Message.UploadError(Parent, null); // message will be shown.
            }

            Log.TraceData(TraceEventType.Verbose, "DocDidSave() end.");
        }

        public void FileIsToDms(string localFile, out string docId)
        {
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void FindAndUpdate(string fileName, out string docId)
        {
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void reset_dialogs(object dialogs_ptr)
        {
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void add_server_entry(string server_url, string site, string lib_path, bool is_default, bool is_folder, bool is_secure, bool is_office365)
        {
            // not relevant for this connector.
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void delete_server_entry(string host)
        {
            // not relevant for this connector
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void test_connection(string host, string username, string password, out string user_id)
        {
            // not relevant for this connector, IDMSConnector2
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void doc_get_properties(string docId, out string props)
        {
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void doc_delete(string docId)
        {
            // delete a DMS file or folder
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }

        public void test_connection(string username, string password, out string user_id)
        {
            throw new COMException("Not implemented", -2147467263); // 0x80004001 = E_NOTIMPL
        }
        #region Private Methods
        /// <summary>
        /// Show the properties of a file in a modal form.
        /// </summary>
        private void GetDocumentProperties(string docId)
        {
            Log.TraceData(TraceEventType.Verbose, "GetDocumentProperties('" + docId + "')");

            // Unknown ids are ignored; otherwise the file is fetched as the document's account and
            // a key/value list is built in display order, each row added only when Drive returned
            // that field.
            if (!IsValidDocument(docId))
            {
                return;
            }

            try
            {
                Document doc = _documents[docId];

                // what to be shown on the doc properties dialog.
                var props_key_value = new List<KeyValuePair<string, string>>();
                // Title and description come from the file itself, before the shortcut switch
                // below, so a shortcut shows its own name and description in the dialog heading.
                string tmptitle = string.Empty;
                string tmpdesc = String.Empty;

                using (var google_api = new Core.GoogleApiWrapper())
                {
                    google_api.AuthAndWait(doc.UserAccount);

                    // A null response leaves the property list, title and description empty, and
                    // the dialog still opens.
                    Google.Apis.Drive.v3.Data.File fileInfo = google_api.GetFileInfo(doc.FileId, "");
                    {
                        Log.TraceData(TraceEventType.Verbose, "GetDocumentProperties() has gotten the file information.");

                        if (fileInfo != null)
                        {
                            tmptitle = fileInfo.Name;

                            // if file has a description: (It may not exist always, so the case should be considered).
                            if (!string.IsNullOrEmpty(fileInfo.Description))
                            {
                                tmpdesc = fileInfo.Description;
                            }

                            // the File type is shown as the display text of the MimeType.
                            if (!google_api.IsShortcut(fileInfo))
                            {
                                // no shortcut then original file
                                if (fileInfo.MimeType != null)
                                {
                                    props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_Type,
                                                                                                new DisplayFormat.MimeType(fileInfo.MimeType).DisplayText));
                                }
                            }
                            else
                            {
                                // shortcut;
                                // first, original shortcut file information
                                props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_Type,
                                                                                            Properties.Resources.DocumentPropertiesDlg_ShortcutTitle));

                                // second, target file information
                                Google.Apis.Drive.v3.Data.File targetFileInfo = google_api.GetFileInfo(fileInfo.ShortcutDetails.TargetId, "");
                                Log.TraceData(TraceEventType.Verbose, "GetDocumentProperties() has gotten the target file information.");

                                if (targetFileInfo != null)
                                {

                                    // A header row with an empty value separates the shortcut's
                                    // own type row from the target's details.
                                    props_key_value.Add(new KeyValuePair<string, string>("Original file's information:", string.Empty));
                                    props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_Filename, targetFileInfo.Name));

                                    if (targetFileInfo.MimeType != null)
                                    {
                                        props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_Type,
                                                                                                    new DisplayFormat.MimeType(targetFileInfo.MimeType).DisplayText));
                                    }

                                    fileInfo = targetFileInfo; // modified time, shared, owners etc will be consulted from the original file
                                }
                            }


                            // File size:
                            if (fileInfo.Size.HasValue)
                            {
                                // Size is formatted from bytes by DisplayFormat.Size; for a
                                // shortcut it is the target's size.
                                props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_Size,
                                                                                            new DisplayFormat.Size(Convert.ToUInt64(fileInfo.Size)).ComplexFormat));
                            }

                            // if file has parent(s): (It may not exist always, so the case should be considered).
                            if (fileInfo.Parents != null && fileInfo.Parents.Count > 0)
                            {
                                // Parent ids are turned into names through GetFileName and joined
                                // into one value.
                                props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_Location,
                                                                                            DisplayFormat.PropertyLists.FormatList(google_api.GetFileName(fileInfo.Parents), string.Empty, true)));
                            }

                            // set time
                            if (fileInfo.CreatedTime.HasValue)
                            {
                                props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_CreatedTime,
                                                                                            fileInfo.CreatedTime.ToString()));
                            }

                            // if file has owner(s): (It may not exist always, so the case should be considered).
                            if (fileInfo.Owners != null && fileInfo.Owners.Count > 0)
                            {
                                List<string> owners = new List<string>();
                                foreach (Google.Apis.Drive.v3.Data.User owner in fileInfo.Owners)
                                {
                                    owners.Add(owner.DisplayName);
                                }
                                props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_Owners,
                                                                                            DisplayFormat.PropertyLists.FormatList(owners, string.Empty, true)));
                            }

                            // modified
                            if (fileInfo.ModifiedTime.HasValue)
                            {
                                props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_ModifiedTime,
                                                                                            fileInfo.ModifiedTime.ToString()));
                            }

                            // last/recent modified: this differs from the "Modified" in that the last modifier is a specific user. The user may be the owner or someone else.
                            if (fileInfo.LastModifyingUser != null && !string.IsNullOrEmpty(fileInfo.LastModifyingUser.DisplayName))
                            {
                                props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_LastModifinginUser,
                                                                                            fileInfo.LastModifyingUser.DisplayName));
                            }

                            // sharing user
                            if (fileInfo.Shared == true &&
                                (fileInfo.SharingUser != null && !string.IsNullOrEmpty(fileInfo.SharingUser.DisplayName)))
                            {
                                props_key_value.Add(new KeyValuePair<string, string>(Properties.Resources.DocumentPropertiesDlg_SharingUser,
                                                                                            fileInfo.SharingUser.DisplayName));
                            }
                        }
                    }
                }

                // The dialog is shown without an owner window, unlike the pickers, which use
                // Parent.
                var properties_dialog = new DocPropertiesForm(IconSmall)
                {
                    Properties = props_key_value,
                    FileName = tmptitle,
                    Description = tmpdesc,
                    Width = 600 // Its default value should be set to 600.
                };

                properties_dialog.ShowDialog();
            }
            catch (Exception e)
            {
                // Errors anywhere above, including sign-in, are logged only and no dialog appears.
                Log.TraceData(TraceEventType.Error, "GetDocumentProperties() error: " + e.Message + ".");
            }

            return;
        }

        /// <summary>
        /// Picker callback that lists one folder as DMSItem entries keyed by id. The virtual root
        /// yields three fixed entries without contacting Drive; the shared-with-me and starred
        /// folders are flat query listings; any other id is resolved with GetTargetId and its
        /// untrashed children are listed. Shortcuts are listed under their own id but with the
        /// target's type, size and times, and carry ShortcutTargetID so later calls act on the
        /// target. On error the entries gathered so far are returned.
        /// </summary>
        public Dictionary<string, DmsNetCommon.GenericTypes.DMSItem> GetFolderContent(string connection, string parentFolderId)
        {
            Log.TraceData(TraceEventType.Verbose, "GetFolderContent('" + connection + "', '" + parentFolderId + "')");

            Dictionary<string, DmsNetCommon.GenericTypes.DMSItem> results = new Dictionary<string, DmsNetCommon.GenericTypes.DMSItem>();

            try
            {
                // An empty parent id, as for the picker's first listing, means the virtual root.
                if (parentFolderId == string.Empty)
                {
                    parentFolderId = Core.GoogleApiWrapper.SpecialFolder.VirtualRoot.ID;
                }

                List<Google.Apis.Drive.v3.Data.File> foundFiles = new List<Google.Apis.Drive.v3.Data.File>();

                #region Virtual root 
                if (parentFolderId == Core.GoogleApiWrapper.SpecialFolder.VirtualRoot.ID)
                {
                    Log.TraceData(TraceEventType.Verbose, "GetFolderContent() is in virtual root folder.");

                    // The fixed entries use the same argument layout as the file entries below: no
                    // version, the virtual root as parent, false/true marking a folder, size 0, no
                    // modified time and no owners.
                    DmsNetCommon.GenericTypes.DMSUser[] owners = { };
                    results.Add(Core.GoogleApiWrapper.SpecialFolder.MyDrive.ID,
                        new DmsNetCommon.GenericTypes.DMSItem(Core.GoogleApiWrapper.SpecialFolder.MyDrive.ID,
                            Core.GoogleApiWrapper.SpecialFolder.MyDrive.Name,
                            string.Empty,
                            Core.GoogleApiWrapper.SpecialFolder.VirtualRoot.ID,
                            false,
                            true,
                            0,
                            null,
                            string.Empty,
                            owners)
                    );

                    results.Add(Core.GoogleApiWrapper.SpecialFolder.SharedWithMe.ID,
                        new DmsNetCommon.GenericTypes.DMSItem(Core.GoogleApiWrapper.SpecialFolder.SharedWithMe.ID,
                            Core.GoogleApiWrapper.SpecialFolder.SharedWithMe.Name,
                            string.Empty,
                            Core.GoogleApiWrapper.SpecialFolder.VirtualRoot.ID,
                            false,
                            true,
                            0,
                            null,
                            string.Empty,
                            owners)
                    );

                    results.Add(Core.GoogleApiWrapper.SpecialFolder.Starred.ID,
                        new DmsNetCommon.GenericTypes.DMSItem(Core.GoogleApiWrapper.SpecialFolder.Starred.ID,
                            Core.GoogleApiWrapper.SpecialFolder.Starred.Name,
                            string.Empty,
                            Core.GoogleApiWrapper.SpecialFolder.VirtualRoot.ID,
                            false,
                            true,
                            0,
                            null,
                            string.Empty,
                            owners)
                    );

                    return results;
                }
                #endregion

                using (var google_api = new Core.GoogleApiWrapper())
                {
                    google_api.AuthAndWait(connection);

                    #region Special (virtual) folders
                    if (parentFolderId == Core.GoogleApiWrapper.SpecialFolder.SharedWithMe.ID)
                    {
                        Log.TraceData(TraceEventType.Verbose, "GetFolderContent() is in shared folder.");
                        // Query strings use Drive's search syntax; both listings are flat and
                        // exclude trashed items.
                        foundFiles = google_api.GetItems(string.Empty, "trashed=false and sharedWithMe=true");
                    }
                    else if (parentFolderId == Core.GoogleApiWrapper.SpecialFolder.Starred.ID)
                    {
                        Log.TraceData(TraceEventType.Verbose, "GetFolderContent() is in starred folder.");
                        foundFiles = google_api.GetItems(string.Empty, "trashed=false and starred=true");
                    }
                    #endregion
                    #region MyDrive
                    else
                    {
                        Log.TraceData(TraceEventType.Verbose, "GetFolderContent() is in MyDrive folder.");
                        // The listing uses the id returned by GetTargetId for parentFolderId,
                        // while the entries keep parentFolderId as their parent.
                        string targetFolderId = google_api.GetTargetId(parentFolderId);
                        foundFiles = google_api.GetChildItems(targetFolderId, string.Empty, "trashed=false");
                    }
                    #endregion

                    if (foundFiles != null && foundFiles.Count > 0)
                    {
                        foreach (Google.Apis.Drive.v3.Data.File f in foundFiles)
                        {
                            // Entries without an id are skipped, since the id is the dictionary
                            // key.
                            if (f.Id != null)
                            {
                                DmsNetCommon.GenericTypes.DMSItem item = null;

                                if (Core.MimeType.IsShortcut(f.MimeType))
                                {
                                    Log.TraceData(TraceEventType.Verbose, "GetFolderContent() It's a shortcut file.");
                                    // For shortcut file: the file item to be returned should be the original file.

                                    Google.Apis.Drive.v3.Data.File targetFile = google_api.GetTargetFile(f.Id);
                                    // A shortcut whose target cannot be read is left out of the
                                    // listing.
                                    if (targetFile != null && targetFile.Id != null && !string.IsNullOrEmpty(targetFile.Id))
                                    {
                                        Log.TraceData(TraceEventType.Verbose, "GetFolderContent() Target file: " + f.Name);
                                        DmsNetCommon.GenericTypes.DMSUser[] owners = { };
                                        // Convert.ToInt64 and Convert.ToDateTime turn a missing
                                        // size or time into 0 and DateTime.MinValue.
                                        item = new DmsNetCommon.GenericTypes.DMSItem(f.Id,
                                                    (f.Name != null) ? f.Name : string.Empty,
                                                    (targetFile.Version.HasValue) ? targetFile.Version.ToString() : string.Empty,
                                                    parentFolderId,
                                                    !Core.MimeType.IsFolder(targetFile.MimeType),
                                                    Core.MimeType.IsFolder(targetFile.MimeType),
                                                    Convert.ToInt64(targetFile.Size),            // If it is a folder it wiil be zero.
                                                    Convert.ToDateTime(targetFile.ModifiedTime), // If it is a folder the modified date will be needed.
                                                    (targetFile.LastModifyingUser != null) ? targetFile.LastModifyingUser.DisplayName : string.Empty,
                                                    owners
                                                    )
                                        { ShortcutTargetID = targetFile.Id, ShortcutTargetName = targetFile.Name };
                                    }
                                }
                                else
                                {
                                    Log.TraceData(TraceEventType.Verbose, "GetFolderContent() File: " + f.Name);
                                    DmsNetCommon.GenericTypes.DMSUser[] owners = { };
                                    item = new DmsNetCommon.GenericTypes.DMSItem(f.Id,
                                                 (f.Name != null) ? f.Name : string.Empty,
                                                 (f.Version.HasValue) ? f.Version.ToString() : string.Empty,
                                                 parentFolderId,
                                                 !Core.MimeType.IsFolder(f.MimeType),
                                                 Core.MimeType.IsFolder(f.MimeType),
                                                 Convert.ToInt64(f.Size),                     // If it is a folder it wiil be zero.
                                                 Convert.ToDateTime(f.ModifiedTime),          // If it is a folder the modified date will be needed.
                                                 (f.LastModifyingUser != null) ? f.LastModifyingUser.DisplayName : string.Empty,
                                                  owners
                                                 );
                                }

                                if (item != null)
                                {
                                    // Dictionary.Add throws on a repeated id; the catch below then
                                    // ends the listing and the entries collected up to that point
                                    // are returned.
                                    results.Add(f.Id, item);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.TraceData(TraceEventType.Error, "GetFolderContent() error: " + e.Message + ".");
            }

            if (results != null)
            {
                Log.TraceData(TraceEventType.Verbose, string.Format("GetFolderContent() end. Number of files: {0}", results.Count));
            }

            return results;
        }

        /// <summary>
        /// True only for a non-empty id mapped to a non-null entry whose runtime type is exactly
        /// Document; an instance of a subclass fails the GetType comparison. Document calls gate on
        /// this before indexing _documents.
        /// </summary>
        private bool IsValidDocument(string docId)
        {
            return (!string.IsNullOrEmpty(docId) && _documents.ContainsKey(docId) && _documents[docId] != null && _documents[docId].GetType() == typeof(Document));
        }

        /// <summary>
        /// Runs the interactive sign-in synchronously by blocking on the task's Result, then stores
        /// the returned account in a fresh StoredSettings and saves it. Returns true only when user
        /// info arrived. Task.Result wraps failures in an AggregateException, so the catch looks at
        /// InnerException, and one level deeper for token errors, to pick the message: no granted
        /// access, invalid token, or a generic failure; each error case returns false after its
        /// message.
        /// </summary>
        private bool AskUserToAuthenticate()
        {
            Log.TraceData(TraceEventType.Verbose, "AskUserToAuthenticate()");

            bool result = false;

            try
            {
                using (var google_api = new Core.GoogleApiWrapper())
                {
                    var retVal = google_api.AskUserToAuthenticate(Parent).Result;
                    if (retVal != null)
                    {
                        Log.TraceData(TraceEventType.Verbose, "AskUserToAuthenticate(). The user was authenticated.");

                        // In the current implementation, user can select only one account at a time.
                        StoredSettings subSettings = new StoredSettings(true);
                        subSettings.AddAccount(new DmsNetCommon.ConnectorAccount
                        {
                            Email = retVal.Email,
                            DisplayName = retVal.OwnerName,
                            ID = retVal.LocalUserId
                        });
                        subSettings.Save();

                        result = true;
                    }
                    else
                    {
                        Log.TraceData(TraceEventType.Error, "AskUserToAuthenticate(). No user info arrived.");
                    }
                }
            }
            catch (Exception e)
            {
                if (e.InnerException is Core.GoogleDriveCoreException && (e.InnerException as Core.GoogleDriveCoreException).Type == Core.GoogleDriveCoreException.Types.NoGrantedAccess)
                {
                    Log.TraceData(TraceEventType.Error, "AskUserToAuthenticate() error: No granted access.");
                    Forms.Notification.Message.NoGrantedAccess(Parent);
                }
                else if (e is InvalidJwtException || e.InnerException is InvalidJwtException || (e.InnerException != null && e.InnerException.InnerException is InvalidJwtException))
                {
                    Log.TraceData(TraceEventType.Error, "AskUserToAuthenticate() error: invalid JWT.");
                    Forms.Notification.Message.AuthenticationFailed(Parent, true);
                }
                else
                {
                    Log.TraceData(TraceEventType.Error, "AskUserToAuthenticate() error: " + e.Message + ".");
                    Forms.Notification.Message.AuthenticationFailed(Parent, false);
                }
            }

            return result;
        }
        #endregion
        /// <summary>
        /// True when at least one tracked document was opened with the given account id; the
        /// comparison is ordinal string equality.
        /// </summary>
        public bool IsAccountLocked(string accountID)
        {
            foreach (KeyValuePair<string, Document> pair in _documents)
            {
                if (pair.Value.UserAccount == accountID)
                {
                    return true;
                }
            }

            return false;
        }
        #region Check rights
        /// <summary>
        /// Asks Drive whether the account may download the file, checking the shortcut target when
        /// one is given. On refusal it shows, when asked to, a message naming the owners, and
        /// returns false. Sign-in errors are not caught here and reach the caller.
        /// </summary>
        public bool CanDownload(string connection, string fileid, string filename, string shortcutTargetID, bool showMessage = true)
        {
            Log.TraceData(TraceEventType.Verbose, string.Format("CanDownload('{0}', '{1}', '{2}', '{3}', '{4}')", connection, fileid, filename, shortcutTargetID, showMessage));

            using (var google_api = new Core.GoogleApiWrapper())
            {
                google_api.AuthAndWait(connection);

                IList<Google.Apis.Drive.v3.Data.User> owners;
                if (!google_api.CanDownload(string.IsNullOrEmpty(shortcutTargetID) ? fileid : shortcutTargetID, out owners))
                {
                    if (showMessage)
                    {
                        Forms.Notification.Message.NoDownloadRight(Parent, filename, owners);
                    }

                    Log.TraceData(TraceEventType.Verbose, "CanDownload() end - return: false");
                    return false;
                }
            }

            Log.TraceData(TraceEventType.Verbose, "CanDownload() end - return: false");
            return true;
        }

        /// <summary>
        /// Returns false without calling Drive for the three virtual folders; otherwise asks Drive
        /// for edit rights on the file or its shortcut target. With showMessage set, a refusal
        /// shows a folder or file message built from the owners, sharing state and content
        /// restrictions in the returned file info; for a virtual folder that info is null and the
        /// message gets nulls.
        /// </summary>
        public bool CanModifyContent(string connection, string fileid, string filename, string shortcutTargetID, bool isFolder, bool showMessage = true)
        {
            Log.TraceData(TraceEventType.Verbose, string.Format("CanModifyContent('{0}', '{1}', '{2}', '{3}', '{4}')", connection, fileid, filename, shortcutTargetID, showMessage));

            Google.Apis.Drive.v3.Data.File fileInfo = null;
            bool result = true;

            if (fileid == Core.GoogleApiWrapper.SpecialFolder.VirtualRoot.ID ||
                fileid == Core.GoogleApiWrapper.SpecialFolder.SharedWithMe.ID ||
                fileid == Core.GoogleApiWrapper.SpecialFolder.Starred.ID)
            {
                Log.TraceData(TraceEventType.Verbose, "CanModifyContent() end - it's a virtual folder - false");
                result = false;
            }

            if (result) // it's not a virtual folder.
            {
                using (var google_api = new Core.GoogleApiWrapper())
                {
                    google_api.AuthAndWait(connection);

                    if (!google_api.CanModifyContent(string.IsNullOrEmpty(shortcutTargetID) ? fileid : shortcutTargetID, out fileInfo))
                    {
                        Log.TraceData(TraceEventType.Verbose, "CanModifyContent() false");
                        result = false;
                    }
                }
            }

            if (!result & showMessage)
            {
                if (isFolder)
                {
                    Forms.Notification.Message.NoModifyRightFolder(Parent, filename,
                        fileInfo != null ? fileInfo.Owners : null,
                        false,
                        fileInfo != null ? fileInfo.ContentRestrictions : null);
                }
                else
                {
                    Forms.Notification.Message.NoModifyRightFile(Parent, filename,
                        fileInfo != null ? fileInfo.Owners : null,
                        fileInfo != null ? fileInfo.Shared : null,
                        fileInfo != null ? fileInfo.ContentRestrictions : null);
                }
            }

            Log.TraceData(TraceEventType.Verbose, string.Format("CanModifyContent() end - return: {0}", result));
            return result;
        }
        #endregion

        #region Local Helpers
        /// <summary>
        /// Start folder for a picker: the given path if any, else the stored default for load or
        /// save. If IsLocationExist rejects that path, the stored initial path of the same kind is
        /// returned instead, without being checked. A saved default pointing at a folder since
        /// deleted on Drive thus makes the picker open at the initial location.
        /// </summary>
        private DmsNetCommon.GenericTypes.PathItemCollection GetCurrentPath(string connection, GetCurrentPathType pathType, DmsNetCommon.GenericTypes.PathItemCollection currentPath = null)
        {
            Log.TraceData(TraceEventType.Verbose, "GetCurrentPath()");

            DmsNetCommon.GenericTypes.PathItemCollection result = currentPath;
            if (result == null)
            {
                // get the last time used path.
                if (pathType == GetCurrentPathType.Load)
                {
                    result = StoredSettings.GetDefaultLoadPath();
                }
                else
                {
                    result = StoredSettings.GetDefaultSavePath();
                }
            }

            // If the location is not found on Google Drive, the currentPath is set to the initial location.
            if (!IsLocationExist(connection, result))
            {
                if (pathType == GetCurrentPathType.Load)
                {
                    result = StoredSettings.GetInitialLoadPath();
                }
                else
                {
                    result = StoredSettings.GetInitialSavePath();
                }

                Log.TraceData(TraceEventType.Information, "Go back to the initial location.");
            }

            Log.TraceData(TraceEventType.Verbose, "GetCurrentPath() end");
            return result;
        }

        /// <summary>
        /// A path is valid when it has at least one item and each non-special folder id in it is
        /// still a folder on Drive. A path made only of special folders is accepted without signing
        /// in; otherwise one sign-in is done and items are checked in order, stopping at the first
        /// missing one.
        /// </summary>
        private bool IsLocationExist(string connection, DmsNetCommon.GenericTypes.PathItemCollection location)
        {
            Log.TraceData(TraceEventType.Verbose, "IsLocationExist()");

            bool result = true;
            bool specialfoldersonly = true;

            if (location == null || location.Items.Count < 1)
            {
                return false;
            }

            foreach (DmsNetCommon.GenericTypes.PathItem item in location.Items)
            {
                if (!Core.GoogleApiWrapper.SpecialFolder.IsSpecialFolder(item.FolderId))
                {
                    specialfoldersonly = false;
                }
            }

            if (!specialfoldersonly)
            {
                Log.TraceData(TraceEventType.Information, "All the folders were not special folder so they should be checked on Google Drive too.");

                using (var google_api = new Core.GoogleApiWrapper())
                {
                    google_api.AuthAndWait(connection);

                    foreach (DmsNetCommon.GenericTypes.PathItem item in location.Items)
                    {
                        if (!Core.GoogleApiWrapper.SpecialFolder.IsSpecialFolder(item.FolderId) && !google_api.IsFolder(item.FolderId, false))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            Log.TraceData(TraceEventType.Verbose, string.Format("GetDefaultSavePath() end - {0}", result));
            return result;
        }

        /// <summary>
        /// Compares the remote file with the recorded parent and name. Checks run in a fixed order:
        /// trashed, then moved (recorded parent not among the file's parents), then renamed, then
        /// not found, else None. Failures to read the file or the parent are swallowed and treated
        /// as absent, so an unreadable file reports Deleted. Messages are shown only when
        /// showMessage is set.
        /// </summary>
        private FileMovedOrDeleted IsFileMovedOrDeleted(string connection, string fileid, string parentid, string filename, bool showMessage = true)
        {
            Log.TraceData(TraceEventType.Verbose, "IsFileMovedOrDeleted('" + connection + "', '" + fileid + "', '" + parentid + "', '" + filename + "')");

            using (var google_api = new Core.GoogleApiWrapper())
            {
                google_api.AuthAndWait(connection);

                Google.Apis.Drive.v3.Data.File fileInfo = null;
                try
                {
                    fileInfo = google_api.GetFileInfo(fileid, "name, parents, trashed");
                }
                catch
                {
                    // file not found.
                }

                // It gets the parent only and process it if it is a shortcut.
                Google.Apis.Drive.v3.Data.File parentInfo = null;
                try
                {
                    // If the recorded parent is itself a shortcut, its target id is used for the
                    // parent comparison.
                    parentInfo = google_api.GetFileInfo(parentid, "name, shortcutDetails");
                    if (parentInfo != null && parentInfo.ShortcutDetails != null && parentInfo.ShortcutDetails.TargetId != null)
                    {
                        parentid = parentInfo.ShortcutDetails.TargetId;
                    }
                }
                catch
                {
                    // parent not found.
                }

                #region message display variables
                // Name of the recorded parent, used in the trashed, renamed and not-found
                // messages.
                string newLocation = "";
                if (parentInfo != null && parentInfo.Name != null)
                {
                    newLocation = parentInfo.Name;
                }
                #endregion

                // the order of the condition check is important.
                if (fileInfo != null && fileInfo.Trashed == true)
                {
                    if (showMessage)
                    {
                        Forms.Notification.Message.OriginalFile_NotFound(Parent, _connectorDisplayName, filename, newLocation);
                    }
                    return FileMovedOrDeleted.Trashed;
                }

                // 'root' is Drive's alias for My Drive, while a file's parents list holds the real
                // id, so the alias is swapped before comparing.
                if (parentid == "root")
                {
                    parentid = google_api.GetRootFolderId();
                }

                // With recorded parent 'B' and the file's parents ['A'], the result is Moved and
                // the name of 'A' is looked up for the message. A file without a parents list, or
                // an empty recorded parent, skips this check.
                if (fileInfo != null && fileInfo.Parents != null && !string.IsNullOrEmpty(parentid) && !fileInfo.Parents.Contains(parentid))
                {
                    #region message display variables
                    string newLocationPr = "";
                    if (fileInfo != null && fileInfo.Parents != null && fileInfo.Parents.Count > 0 && fileInfo.Parents[0] != null)
                    {
                        Google.Apis.Drive.v3.Data.File newlocationinfo = google_api.GetFileInfo(fileInfo.Parents[0], "");
                        if (newlocationinfo != null && newlocationinfo.Name != null)
                        {
                            newLocationPr = newlocationinfo.Name;
                        }
                    }
                    #endregion

                    if (showMessage)
                    {
                        Forms.Notification.Message.OriginalFile_LocationChanged(Parent, _connectorDisplayName, filename, newLocationPr);
                    }

                    return FileMovedOrDeleted.Moved;
                }

                // Opened as 'plan.docx' but now named 'plan v2.docx' on Drive gives Renamed; the
                // user sees the not-found message with the old name.
                if (fileInfo != null && fileInfo.Name != null && !string.IsNullOrEmpty(filename) && fileInfo.Name != filename)
                {
                    if (showMessage)
                    {
                        // show message renamed
                        Forms.Notification.Message.OriginalFile_NotFound(Parent, _connectorDisplayName, filename, newLocation);
                    }

                    return FileMovedOrDeleted.Renamed;
                }

                // Reached when GetFileInfo threw or returned null; trashed, moved and renamed
                // files were already handled above.
                if (fileInfo == null)
                {
                    if (showMessage)
                    {
                        Forms.Notification.Message.OriginalFile_NotFound(Parent, _connectorDisplayName, filename, newLocation);
                    }

                    return FileMovedOrDeleted.Deleted;
                }
            }

            return FileMovedOrDeleted.None;
        }

        #endregion
    }
}
