/*
 * Wraps one record held behind HPTrim.Instance and tracks its local copy, open mode, checkout and
 * finalized state for the connector. OpenAndProgress runs Open on a background worker inside the
 * modal progress dialog. While that dialog is up, the static progressViewModel points at its live
 * model, so SetupProgress can relabel it. Open picks read-only or read-write through access
 * checks, reservation checks and user prompts, then downloads to a local path. Close undoes any
 * checkout and deletes the temp folder. The save, new-version and create paths go through HPTrim
 * dialogs and return a fresh, unopened Document for the resulting id, or null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DMSConnector;
using HPTrim;
using HPTrimConnectorCore.Properties;
using DmsNetCommon;
using DmsNetCommon.GenericTypes;

namespace HPTrimConnectorCore
{
	public class Document
    {
        #region Variables

        /// <summary>
        /// A new GUID for each instance, so two Document objects for the same record have different
        /// UniqueIds. Open relies on this to skip itself when it looks for other read-write opens
        /// of that record.
        /// </summary>
        protected string _uniqueId = Guid.NewGuid().ToString();
        protected string _localFileName;
        protected DOCSTATE _state;
        protected string _title;
        /// <summary>
        /// Starts as OPEN_NONE, and Close resets it to OPEN_NONE; Open and the file-based
        /// constructor set the real mode.
        /// </summary>
        protected OpenMode _openMode = OpenMode.OPEN_NONE;
        /// <summary>
        /// Set by SelectFiles from the SELECT_NO_CONVERT bit of the selection flags.
        /// </summary>
        protected bool dontConvertOnOpen = false;
        protected DocId HPTrimDoc;
        private const int LogID = 1;

        private bool silentOverWrite = false;
        /// <summary>
        /// Shared by every Document. It holds the dialog's model only while
        /// Progressor.ProgressAction is showing the dialog, and is null at all other times.
        /// </summary>
        private static ProgressViewModel progressViewModel;
        /// <summary>
        /// Null means not yet queried; IsFinalized fills it on first read.
        /// </summary>
        private bool? isFinalized = null;

        #endregion Variables

        /// <summary>
        /// Tells if user has accepted to open a document as read only
        /// </summary>
        protected bool HasUserApprovedReadOnly { get; set; }

        /// <summary>
        /// The "unique" key is used to check if another item with the same "unique" id has already been opened.
        /// </summary>
        public string UniqueId
        {
            get
            {
                return _uniqueId;
            }
        }

        /// <summary>
        /// A friendly title for the item.
        /// </summary>
        public string Title
        {
            // Strips the extension from the stored title and adds a postfix only after the user
            // has accepted read-only. The finalized postfix wins over the read-only one; for
            // example, "Report.pdf", finalized and approved, becomes "Report" plus
            // FinalizedPostfix.
            get
            {
                string docTitle = HPTrim.Instance.GetTitle(HPTrimDoc);
                docTitle = Path.GetFileNameWithoutExtension(docTitle);

                if (IsFinalized == true && HasUserApprovedReadOnly == true)
                    docTitle += Resources.FinalizedPostfix;
                else if (OpenMode == OpenMode.OPEN_READONLY && HasUserApprovedReadOnly == true)
                    docTitle += Resources.ReadOnlyPostfix;

                return docTitle;
            }
        }

        protected string IdText
        {
            get 
            {
                return HPTrim.Instance.GetTitle(HPTrimDoc);
            }
        } 

        public DocId OTDoc
        {
            get
            {
                return HPTrimDoc;
            }
        }

        public string LocalFileName
        {
            get
            {
                return _localFileName;
            }
        }
        
        public OpenMode OpenMode
        {
            get
            {
                return _openMode;
            }
        }

        public bool IsCheckedOut { get; private set; }

        public bool SaveAs { get; set; }

        public bool IsExternalOpen { get; private set; }

        private bool IsLatestVersion
        {
            get
            {
                return true;
            }
        }

        public bool IsFinalized
        {
            get
            {
                // Asks HPTrim only once per instance, and later reads return the cached value even
                // if the record's status changes; Open itself queries HPTrim.Instance.IsFinalized
                // directly.
                if (!isFinalized.HasValue)
                    isFinalized = HPTrim.Instance.IsFinalized(OTDoc);

                return isFinalized.Value;
            }
        }

        /// <summary>
        /// Internal logging
        /// </summary>
        private static TraceSource Log = new TraceSource("Document");

        /// <summary>
        /// Leaves no local file and OPEN_NONE, so a later Open generates a temp path and downloads
        /// into it.
        /// </summary>
        internal Document(DocId docId)
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "ctor in");

            HPTrimDoc = docId;

            Document.Log.TraceData(TraceEventType.Verbose, LogID, "ctor out");
        }

        /// <summary>
        /// Wraps a file that already exists on disk. The mode follows the file's read-only
        /// attribute. Setting _localFileName means Open downloads into this same path instead of a
        /// temp one, and IsExternalOpen makes Close leave the file alone.
        /// </summary>
        internal Document(DocId docId, string localFile) : this(docId) 
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "ctor2 in");

            if (IsFileReadOnly(localFile))
                _openMode = OpenMode.OPEN_READONLY;
            else
                _openMode = OpenMode.OPEN_READWRITE;

            IsExternalOpen = true;

            _localFileName = localFile;

            Document.Log.TraceData(TraceEventType.Verbose, LogID, "ctor2 out");
        }

        /// <summary>
        /// Replaces every existing listener with the given one; the level string is interpreted by
        /// SourceSwitch.
        /// </summary>
        public static void SetLog(TextWriterTraceListener listener, string level)
        {
            Document.Log.Listeners.Clear();
            Document.Log.Listeners.Add(listener);
            Document.Log.Switch = new SourceSwitch("DocSwitch", level);
        }

        private bool IsFileReadOnly(string localFile)
        {
            return (File.GetAttributes(localFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }

        public void OpenAndProgress(OpenMode mode)
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "OpenAndProgress in");

            // Blocks until the progress dialog closes; mode is passed as the worker argument and
            // unboxed in OpenJob.
            Progressor.Instance.ProgressAction(OpenJob, mode, out progressViewModel);

            Document.Log.TraceData(TraceEventType.Verbose, LogID, "OpenAndProgress out");
        }

        /// <summary>
        /// Worker body that turns any exception escaping Open into an OpenFailed result instead of
        /// letting it reach the worker.
        /// </summary>
        void OpenJob(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                OpenMode mode =  (OpenMode)e.Argument;
                Open(mode);
            }
            catch (Exception ex)
            {
                Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.OpenFailed, "");
                Document.Log.TraceData(TraceEventType.Error, LogID, "Exception while Open: " + ex.Message);
            }
        }

        public void Open(OpenMode mode)
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "Open in");

            // A range of 0 to 0 makes the progress bar endless.
            SetupProgress(Resources.ProgressOpening, min: 0, max: 0);

            // Both values are dynamic, and the check further down compares them with == to decide
            // whether the record is reserved by someone else.
            dynamic userLogin = HPTrim.Instance.GetCurrentUser(OTDoc);
            dynamic reserver = HPTrim.Instance.GetReserver(OTDoc);

            if (!HPTrim.Instance.IsElectronic(OTDoc))
            {
                Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.NoElectronicDocument, "");
                Document.Log.TraceData(TraceEventType.Verbose, LogID, "Open out - non-electronic document attached to record");
                return;
            }

            // Non-PDF content is always opened read-only. A read-only mode already set by the
            // file-based constructor also sticks, because the requested mode is applied only when
            // not read-only.
            if (!HPTrim.Instance.IsPdf(OTDoc))
                _openMode = OpenMode.OPEN_READONLY;

            //if mode is not forced, then get open mode from setting
            if (_openMode != OpenMode.OPEN_READONLY)
                _openMode = mode;

            if (_openMode == OpenMode.OPEN_READWRITE)
            {
                #region Check if document already opened in readwrite mode

                // Refuses a second read-write open of the same record by another Document
                // instance.
                if (Connector.theConnector.GetDocumentsByOTId(OTDoc).Any(d => d._openMode == OpenMode.OPEN_READWRITE && d._uniqueId != this._uniqueId))
                {
                    Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.AlreadyOpened, "");
                    Document.Log.TraceData(TraceEventType.Verbose, LogID, "Open out - already opened");
                    return;
                }
                #endregion

                #region Check Read access
                if (!HPTrim.Instance.CanView(OTDoc))
                {
                    Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.NoViewAccess, "");
                    Document.Log.TraceData(TraceEventType.Verbose, LogID, "Open out - no right to view document");
                    return;
                }
                #endregion

                #region Check write access
                bool bOpenReadOnly = false;

                // The record is either unreserved or reserved by the current user, so write access
                // can still be tried.
                if (reserver == null || userLogin == reserver)
                {
                    // A finalized record is opened read-only after an information box, without
                    // asking the user.
                    if (HPTrim.Instance.IsFinalized(OTDoc))
                    {
                        string message = string.Format(Resources.MsgDocumentIsFinalizedP1, Title);
                        MessageBox.Show(owner: new WindowWrapper(Connector.theConnector.ParentWindowToGet), text: message,
                                    caption: Resources.DialogTitle, buttons: MessageBoxButtons.OK,
                            icon: MessageBoxIcon.Information);

                        _openMode = OpenMode.OPEN_READONLY;
                        HasUserApprovedReadOnly = true;
                    }
                    else if (HPTrim.Instance.CanView(OTDoc) && !HPTrim.Instance.CanWrite(OTDoc))
                    {
                        // The user can view the record but not write it, so they are asked whether
                        // to continue read-only; declining cancels the open.
                        string message = string.Format(Resources.ErrMsgViewAccessOnly);
                        if (MessageBox.Show(owner: new WindowWrapper(Connector.theConnector.ParentWindowToGet), text: message,
                            caption: Resources.DialogTitle, buttons: MessageBoxButtons.YesNo,
                              icon: MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            _openMode = OpenMode.OPEN_READONLY;
                            HasUserApprovedReadOnly = true;
                        }
                        else
                        {
                            Connector.OperationResult = new COR_Canceled();
                            Document.Log.TraceData(TraceEventType.Verbose, LogID, "Open out - user: don't open readonly");
                            return;
                        }
                    }
                    else
                    {
                        // A successful checkout sets IsCheckedOut so that Close undoes it. A
                        // failed checkout falls through to the read-only prompt below.
                        if (HPTrim.Instance.CheckOut(OTDoc))
                            IsCheckedOut = true;
                        else
                            bOpenReadOnly = true;
                    }
                }
                else
                {
                    // The record is reserved by another user, whose name goes into the prompt;
                    // only a Yes continues, as read-only.
                    String reserverName = HPTrim.Instance.GetReserverName(OTDoc);

                    string message = string.Format(Resources.ErrMsgDocIsCheckedOutP1, reserverName);
                    if (MessageBox.Show(owner: new WindowWrapper(Connector.theConnector.ParentWindowToGet), text: message,
                        caption: Resources.DialogTitle, buttons: MessageBoxButtons.YesNo,
                          icon: MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        _openMode = OpenMode.OPEN_READONLY;
                        HasUserApprovedReadOnly = true;
                    }
                    else
                    {
                        Connector.OperationResult = new COR_Canceled();
                        Document.Log.TraceData(TraceEventType.Verbose, LogID, "Open out - user: don't open readonly");
                        return;
                    }
                }
                #endregion

                // The checkout failed, so the user decides between opening read-only and
                // cancelling.
                if (bOpenReadOnly)
                {
                    string message = string.Format(Resources.OpenReadOnlyP1, Title);
                    if (MessageBox.Show(owner: new WindowWrapper(Connector.theConnector.ParentWindowToGet), text: message,
                        caption: Resources.DialogTitle, buttons: MessageBoxButtons.YesNo,
                          icon: MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        _openMode = OpenMode.OPEN_READONLY;
                        HasUserApprovedReadOnly = true;
                    }
                    else
                    {
                        Connector.OperationResult = new COR_Canceled();
                        Document.Log.TraceData(TraceEventType.Verbose, LogID, "Open out - user: don't open readonly");
                        return;
                    }
                }
            }

            // Only picks a temp path when none exists, so an externally opened file is downloaded
            // over in place.
            if (String.IsNullOrEmpty(_localFileName))
            {
                string fileName = HPTrim.Instance.GetFileName(HPTrimDoc);
                // Close later deletes this file's whole parent directory, so the folder chosen
                // here decides what gets removed.
                _localFileName = TempFileHandler.GenerateUniqueTempFileNameInFolder(Connector.theConnector.TempRoot, fileName);
            }

            try
            {
                Document.Log.TraceData(TraceEventType.Information, LogID, "Start to download " + OTDoc.ItemID + " to file: " + _localFileName);
                // Any download exception ends the open with OpenFailed, before _state is set to
                // FROMDMS.
                HPTrim.Instance.Download(OTDoc, _localFileName, false);
            }
            catch (Exception ex)
            {
                Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.OpenFailed, "");
                Document.Log.TraceData(TraceEventType.Information, LogID, "Open out - open failed");
                Document.Log.TraceData(TraceEventType.Error, LogID, "Exception while Download: " + ex.Message);
                return;
            }

            Document.Log.TraceData(TraceEventType.Information, LogID, "_openMode2: " + _openMode.ToString());

            _state = DOCSTATE.FROMDMS;

            // Marks the local copy read-only so that editors treat it as such; failures to set the
            // attribute are ignored.
            if (OpenMode == OpenMode.OPEN_READONLY && !IsFileReadOnly(_localFileName))
            {
                try
                {
                    var attributes = File.GetAttributes(_localFileName);
                    attributes |= FileAttributes.ReadOnly;
                    File.SetAttributes(_localFileName, attributes);
                }
                catch { }
            }

            Document.Log.TraceData(TraceEventType.Verbose, LogID, "Open out");
        }

        private void PrintToPdf()
        {
            string installPath = Utils.GetInstallPath();
            string bPdfPrint = Path.Combine(Path.GetDirectoryName(_localFileName),
                                Path.GetFileNameWithoutExtension(_localFileName) + ".pdf");
        }

        private static void UpdateProgress(int percentage, out bool isCancelled)
        {
            isCancelled = false;
        }

        /// <summary>
        /// Clean-up runs only for files this Document downloaded. Any checkout is undone first. The
        /// read-only flag is cleared because Directory.Delete throws on read-only files. All errors
        /// are swallowed, and the fields are reset either way.
        /// </summary>
        public void Close()
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "Close in");

            if (!string.IsNullOrEmpty(_localFileName) && !IsExternalOpen)
            {
                try
                {
                    if (IsCheckedOut)
                        HPTrim.Instance.UndoCheckout(HPTrimDoc);

                    string dir = new FileInfo(_localFileName).Directory.FullName;

                    FileAttributes att = File.GetAttributes(_localFileName);
                    att &= ~FileAttributes.ReadOnly;
                    File.SetAttributes(_localFileName, att);

                    Directory.Delete(dir, true);
                }
                catch { }

            }

            _localFileName = null;
            _state = DOCSTATE.CLOSED;
            _openMode = OpenMode.OPEN_NONE;

            Document.Log.TraceData(TraceEventType.Verbose, LogID, "Close out");
        }

        public bool PrepareSave(IntPtr hwnd, string baseDir)
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "PrepareSave in");

            Document.Log.TraceData(TraceEventType.Verbose, LogID, "PrepareSave out");

            return true;
        }

        /// <summary>
        /// Sets the flag that makes SaveAndProgress update the last revision instead of showing the
        /// save dialog.
        /// </summary>
        public void PrepareSilentOverwrite(bool value)
        {
            silentOverWrite = value;
        }
        
        /// <summary>
        /// In silent mode it overwrites the last revision and returns null. Otherwise it returns a
        /// new Document for the id from SetDocumentDlg, or null when the dialog gives none.
        /// </summary>
        public Document SaveAndProgress(string targetFileName)
        {
            if (silentOverWrite)
            {
                HPTrim.Instance.UpdateLastRevision(OTDoc, targetFileName);
            }
            else
            {
                DocId dId = HPTrim.Instance.SetDocumentDlg(OTDoc, targetFileName);
                if (dId != null)
                {
                    return new Document(dId);
                }
            }

            return null;
        }

        void SaveJob(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                string path = (string)e.Argument;
            }
            catch { }
        }

        /// <summary>
        /// On success it returns an unopened Document for the new version's id. On failure it sets
        /// NewVersionFailed and returns null.
        /// </summary>
        public Document AddVersion(string targetFileName)
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "AddVersion out");

          SetupProgress(Resources.ProgressSaving, 0, 0);

          var newOtDocId = HPTrim.Instance.AddVersion(OTDoc, targetFileName);
          if (newOtDocId != null)
          {
              var newDoc = new Document(newOtDocId);
              Document.Log.TraceData(TraceEventType.Verbose, LogID, "AddVersion out");
              return newDoc;
          }
          else
          {
            Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.NewVersionFailed, "");
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "AddVersion out - failed");
            return null;
          }
        }

        /// <summary>
        /// Does nothing when no progress dialog is running. The bar is endless whenever max is not
        /// greater than min; for example, (0, 0) gives endless.
        /// </summary>
        static void SetupProgress(string text, int min, int max)
        {
            if (progressViewModel != null)
            {
                progressViewModel.LabelText = text;

                progressViewModel.MinValue = min;
                progressViewModel.MaxValue = max;
                progressViewModel.IsEndless = max > min ? false : true;
            }
        }

        /// <summary>
        /// Returns a Document for the id that SaveDlg yields, or null.
        /// </summary>
        public static Document CreateNewDocumentAndProgress(IntPtr hwnd, string baseDir, string targetFileName, string title)
        {
            DocId dId = HPTrim.Instance.SaveDlg(targetFileName, title);

            if (dId != null)
            {
                return new Document(dId);
            }
            return null;
        }

        private static Document ExecuteSave(IntPtr hwnd, object sc, string contentFilePath)
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "ExecuteSave in");

            Document.Log.TraceData(TraceEventType.Verbose, LogID, "ExecuteSave out");
            return null;
        }

        /// <summary>
        /// Does nothing unless the argument is a Tuple of IntPtr, object and string, and swallows
        /// any exception, leaving e.Result unset.
        /// </summary>
        private static void CreateNewDocumentJob(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                Tuple<IntPtr, object, string> args = e.Argument as Tuple<IntPtr, object, string>;

                if (null != args)
                {
                    e.Result = ExecuteSave(args.Item1, args.Item2, args.Item3);
                }
            }
            catch { }
        }

        /// <summary>
        /// Never returns null; with no selected ids it returns an empty array, otherwise one
        /// unopened Document per id in dialog order.
        /// </summary>
        public static Document[] SelectFiles(IntPtr hwnd, SelectType selectType)
        {
            Document.Log.TraceData(TraceEventType.Verbose, LogID, "SelectFiles in");

            DocId[] ids = HPTrim.Instance.OpenDlg(false);

            System.Collections.Generic.List<Document> returnDocs = new System.Collections.Generic.List<Document>();

            if (ids != null && ids.Length > 0)
            {
                foreach (DocId currId in ids)
                {
                    Document doc = new Document(currId);
                    doc.dontConvertOnOpen = (selectType & SelectType.SELECT_NO_CONVERT) != 0;
                    returnDocs.Add(doc);
                }
            }

            Document.Log.TraceData(TraceEventType.Verbose, LogID, "SelectFiles out");
            return returnDocs.ToArray();
        }
    }
}
