/*
 * Tracks one DMS document handled through NetDocs.Instance: its identifier, version, local working
 * file, open mode and state. Instances come from the IDocumentInfo constructor (used for
 * selection, creation and save-as results) or from DocumentFromDmsFile for a file already on disk.
 * Open then checks out a read-write copy or downloads a read-only one into its own temp folder.
 * Save either saves silently or runs SaveAs and returns a new Document. Close checks the file in
 * or deletes the download folder. When echo retention is active, Save keeps a backup copy that
 * Close uses and then removes, and several failures are reported by setting
 * Connector.OperationResult.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using ExtensibilityExample.Helpers;
using ElveRex;
using NDEConnectorCore.Properties;
using DMSConnector;
using DmsNetCommon;
using NetDocuments.Client.COM;
using NetDocuments.Client.COM.Interfaces;
using OpenMode = DMSConnector.OpenMode;
using System.Windows.Forms;

namespace NDEConnectorCore
{
    public class Document
    {

        /// <summary>
        /// DMS identifier. Open uses it with _version to detect an already open version, and
        /// SaveToSameId compares the save target against it.
        /// </summary>
        protected string _ndId;
        protected int _version;
        /// <summary>
        /// Path of the working copy. It is set by Open or DocumentFromDmsFile and reset to empty by
        /// Close.
        /// </summary>
        protected string _localFileName;
        /// <summary>
        /// Empty or null when no backup exists.
        /// </summary>
        protected string _backupFileName;
        protected string _fileName;
        /// <summary>
        /// Only the public constructor creates this. Documents from DocumentFromDmsFile keep it
        /// null, so their SaveToSameId is false.
        /// </summary>
        protected NdSaveInformation _saveLocation;       // Save-Optionen
        protected List<string> _openPath;
        /// <summary>
        /// Close assigns CLOSED outright, dropping every other flag rather than adding one.
        /// </summary>
        protected DOCSTATE _state;
        protected string _title;
        protected OpenMode _openMode;
        protected IDocumentInfo _docInfo;
        /// <summary>
        /// Set through PrepareSilentSave. It picks which branch Save takes.
        /// </summary>
        private bool silentSave;
        /// <summary>
        /// True only for documents built by DocumentFromDmsFile.
        /// </summary>
        private bool _openedFromBrowser;
        private bool _anyVersionCheckedOutByMe;
        /// <summary>
        /// True after a read-only download. Close then deletes the download folder instead of
        /// checking the file in; the default false means check-in.
        /// </summary>
        private bool _notNDOfficeFile;
        /// <summary>
        /// A new GUID per instance, passed to SaveAs as this document's identity.
        /// </summary>
        protected string _uniqueId = Guid.NewGuid().ToString();
        
        
        //#################  Properties ########################
        public string UniqueId => _uniqueId;
        public string NdId => _ndId;
        public string LocalFileName => _localFileName;
        public string Title => _title;
        public OpenMode OpenMode => _openMode;
        public List<string> OpenPath => _openPath;
        public bool CheckedOutByMe => _anyVersionCheckedOutByMe;
        public bool OpenedFromBrowser => _openedFromBrowser;
        public bool SilentSave => silentSave;
        public string SaveContentFile { get; set; }
        public bool SaveToSameId => _saveLocation != null && _saveLocation.DocumentId == NdId;
        public bool SavingOnClose { get; set; } = false;
        public int Version => _version;
        
        
        /// <summary>
        /// Alternate Constructor: Create from Download
        /// </summary>
        /// <param name="docInfo"></param>
        public Document( IDocumentInfo docInfo)
        {
            // Local file and open mode stay unset until Open fills them. The title starts as the
            // raw file name, extension included.
            _docInfo = docInfo;
            _ndId = docInfo.Identifier;
            _title = docInfo.FileName;
            _fileName = docInfo.FileName;
            _saveLocation = new NdSaveInformation();
            _version = docInfo.Version;
        }

        /// <summary>
        /// Used only by DocumentFromDmsFile, whose initializer sets fields directly.
        /// </summary>
        private Document()
        {
        }

        public static Document DocumentFromDmsFile(IDocumentInfo di, string localFile, bool readOnly)
        {
            // No check-out or download happens here: the file is used as given. Because
            // _notNDOfficeFile stays false, Close will check it in.
            var newDoc = new Document
            {
                _docInfo = di,
                _ndId = di.Identifier,
                _localFileName = localFile,
                _fileName = Path.GetFileName(localFile),
                _openMode = readOnly ? OpenMode.OPEN_READONLY : OpenMode.OPEN_READWRITE,
                _state = DOCSTATE.FROMDMS,
                _version = di.Version,
                _title = GetTitleFromFileName( localFile),
                _openedFromBrowser = true
            };

            return newDoc;
        }

        /// <summary>
        /// Returns the file name without extension. Resources.ReadOnly is appended only when the
        /// file is read-only and a PDF: a read-only "a\Brief.pdf" gives "Brief " plus that text,
        /// while a read-only "Brief.docx" gives just "Brief".
        /// </summary>
        public static string GetTitleFromFileName(string fileName)
        {
            string title;
            var isReadOnly = false;

            // Null or empty input returns "" before any file-system check.
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }

            // The comparison ignores case, so ".PDF" matches too.
            if (Connector.IsFileReadOnly( fileName)
                && string.Compare(Path.GetExtension( fileName), ".pdf", true ) == 0)
            {
                isReadOnly = true;
            }


            title = Path.GetFileNameWithoutExtension( fileName);

            if ( isReadOnly )
            {
                title = title + " " + Resources.ReadOnly;
            }

            return title;
        }

        /// <summary>
        /// Any mode other than OPEN_READWRITE or OPEN_READONLY does nothing.
        /// </summary>
        public void Open(OpenMode mode)
        {
            if (mode == OpenMode.OPEN_READWRITE) // Document is not open now, check it out! 
            {
                // A second read-write open of the same id and version is refused with
                // AlreadyOpened, and all fields stay unchanged.
                if (Connector.theConnector.IsVersionOpened(_ndId, _version))
                {
                    Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.AlreadyOpened, "");
                    return;
                }

                var checkoutResult = NetDocs.Instance.CheckOut(_docInfo.Identifier, _docInfo.Version);
                var extensibilityResult = checkoutResult.Result.Result();

                // NoEncoding counts as success. Any other result leaves file, mode and title as
                // they were and sets no OperationResult.
                if (extensibilityResult == ExtensibilityResult.OK
                    || extensibilityResult == ExtensibilityResult.NoEncoding)
                {
                    _localFileName = checkoutResult.FilePath;
                    _fileName = Path.GetFileName(_localFileName);
                    _notNDOfficeFile = false;

                    // A read-only file stays read-only only if the check-out reports it so.
                    // Otherwise the attribute is cleared so the file can be edited.
                    if (Connector.IsFileReadOnly(_localFileName))
                    {
                        if (checkoutResult.IsReadOnly)
                        {
                            _openMode = OpenMode.OPEN_READONLY;
                        }
                        else
                        {
                            _openMode = OpenMode.OPEN_READWRITE;
                            Connector.SetReadonly(_localFileName, false);
                        }
                    }
                    else
                    {
                        _openMode = OpenMode.OPEN_READWRITE;
                    }

                    _title = GetTitleFromFileName(_localFileName);
                }
            }
            else if (mode == OpenMode.OPEN_READONLY)
            {
                // Set before downloading, so the mode is read-only even if the download fails.
                _openMode = OpenMode.OPEN_READONLY;

                // Each download gets its own new subfolder of the temp root, because Close deletes
                // that whole folder.
                var tempFolder = Path.Combine(NetDocs.TempRoot,
                    TempFileHandler.CreateUniqueSubFolder(NetDocs.TempRoot));
                var downloadResult = NetDocs.Instance.Download(_docInfo.Identifier, _docInfo.Version, tempFolder);

                // 0 means success. Only then are the doc info and local path replaced; a failure
                // sets no OperationResult.
                if (downloadResult.Result == 0)
                {
                    _docInfo = downloadResult.DocumentInfo;
                    _localFileName = downloadResult.FilePath;
                    _notNDOfficeFile = true;
                }
            }
        }

        public void Close()
        {
            try
            {
                // The outer catch swallows any error from this restore step, so check-in or
                // cleanup below still runs.
                if (NetDocs.Instance.IsEchoRetentionActive)
                {
                    if (!string.IsNullOrEmpty(_backupFileName)
                        && File.Exists(_backupFileName))
                    {
                        try
                        {
                            // File.Copy without overwrite throws if the local file exists. The
                            // catch then deletes the local file instead.
                            File.Copy(_backupFileName, _localFileName);
                        }
                        catch
                        {
                            try
                            {
                                File.Delete(_localFileName);
                            }
                            catch
                            {
                                // continue regardless
                            }
                        }
                        
                    }
                }
            }
            catch { }
            
            if (_notNDOfficeFile)
            {
                if (!string.IsNullOrEmpty( _localFileName))
                {
                    // Deletes the file's whole parent folder recursively, which for a download is
                    // the unique subfolder Open created. Errors are ignored.
                    var dir = new FileInfo(_localFileName).Directory.FullName;

                    try
                    {
                        Directory.Delete(dir, true);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // Runs for every document not downloaded read-only, including ones never opened.
                // It must run before the path is cleared below.
                NetDocs.Instance.CheckIn(LocalFileName);
            }
           

            _localFileName = string.Empty;

            _state = DOCSTATE.CLOSED;
            _openMode = OpenMode.OPEN_NONE;

            // Runs last because the restore step above still needs the backup.
            RemoveBackup();
        }

        /// <summary>
        /// Deletes any earlier backup file, then copies the local file to a new one under the temp
        /// root. The name is cleared even when the delete fails, and stays empty when the copy fails.
        /// </summary>
        private void SaveBackup()
        {
            if (!string.IsNullOrEmpty(_backupFileName))
            {
                try
                {
                    File.Delete(_backupFileName);
                }
                catch { }
            }

            _backupFileName = string.Empty;

            try
            {
                string backupFileName = TempFileHandler.GenerateUniqueTempFileNameInFolder(NetDocs.TempRoot, Path.GetFileName(_localFileName));
                File.Copy(_localFileName, backupFileName);
                _backupFileName = backupFileName;
            }
            catch { }
        }

        /// <summary>
        /// The name is cleared only when the delete succeeds, so a failed delete keeps it for a
        /// later attempt.
        /// </summary>
        private void RemoveBackup()
        {
            if (!string.IsNullOrEmpty(_backupFileName))
            {
                try
                {
                    File.Delete(_backupFileName);
                    _backupFileName = string.Empty;
                }
                catch { }
            }
        }

        /// <summary>
        /// The flag stays set until changed again, so every later Save takes the same branch.
        /// </summary>
        public void PrepareSilentSave(bool value)
        {
            silentSave = value;
        }

        /// <summary>
        /// Returns this after a successful silent save, a new Document after a successful SaveAs,
        /// and null otherwise.
        /// </summary>
        public Document Save(string targetFileName)
        {
            if (silentSave)
            {
                // A non-OK silent result returns null without setting OperationResult.
                var result = NetDocs.Instance.Save(targetFileName, true).Result.Result();

                if (result == ExtensibilityResult.OK)
                {
                    return this;
                }
            }
            else
            {
                // The backup is taken before SaveAs overwrites anything, so Close can use it
                // later.
                if (NetDocs.Instance.IsEchoRetentionActive)
                {
                    SaveBackup();
                }

                var saveResult  = NetDocs.Instance.SaveAs(UniqueId, targetFileName, _localFileName, _docInfo);
                var res = saveResult.Result.Result();
    
                // Unless canceled, the backup is dropped when either name is empty or both match
                // ignoring case. It survives only when the file was saved under a different name.
                if ( res != ExtensibilityResult.Canceled )
                {
                    // no Backup if title and docname are identical

                    if (string.IsNullOrEmpty(saveResult.OriginalFileName) 
                         || string.IsNullOrEmpty(saveResult.SavedFileName)
                         || string.Compare(saveResult.OriginalFileName, saveResult.SavedFileName, true) == 0)
                    {
                        RemoveBackup();
                    }
                }

                if (res == ExtensibilityResult.OK)
                {
                    // The result is a separate Document; this one keeps its own state and local
                    // file.
                    return new Document(saveResult.DocumentInfo);
                }
                
                // Other non-OK results return null without setting OperationResult.
                if (res == ExtensibilityResult.Canceled)
                {
                    Connector.OperationResult = new COR_Canceled();
                }
            }

            return null;
        }
        
        
        public static Document CreateNewDocument(IntPtr hwnd, string baseDir, string fileName, string title, NdSaveInformation saveLocation)
        {
            // A null result and any result other than OK or Canceled both end as CreateFailed.
            var createResult = NetDocs.Instance.CreateDocument(fileName, title, saveLocation);
            if (createResult != null)
            {
                var res = createResult.Result.Result();
                if (res == ExtensibilityResult.OK)
                {
                    // Version is forced to 1 and the title comes from the caller instead of the
                    // file name.
                    return new Document(createResult.DocumentInfo) {_version = 1, _title = title};
                }
                if (res == ExtensibilityResult.Canceled)
                {
                    Connector.OperationResult = new COR_Canceled();
                    return null;
                }
            }

            Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.CreateFailed, "");
            return null;
        }

        public static Document[] SelectFiles(IntPtr hwnd, bool multiSelect)
        {
            // The documents are only wrapped, not opened; callers must call Open. A null selection
            // yields an empty array.
            NetDocs.Instance.DocSelectFiles(hwnd, multiSelect, Resources.OpenDialogTitle, Resources.OpenButton, out List<IDocumentInfo> selectedFiles);

            var documents = new List<Document>();

            if (selectedFiles != null)
            {
                foreach (var file in selectedFiles)
                {
                    var doc = new Document( file);
                    documents.Add(doc);
                }
            }

            return documents.ToArray();
        }


        
        /// <summary>
        /// One TraceSource shared by all documents. SetLog replaces its listeners and switch.
        /// </summary>
        private static TraceSource Log = new TraceSource("Document");

        private const int LogID = 2;

        public static void SetLog(TextWriterTraceListener listener, string level, bool msgBox)
        {
            // Clearing first keeps repeated SetLog calls from stacking listeners.
            Log.Listeners.Clear();
            Log.Listeners.Add(listener);

            if (msgBox)
            {
                Log.Listeners.Add(new MessageBoxTraceListener());
            }
            
            Log.Switch = new SourceSwitch("DocSwitch", level);
        }

    }
}
