/*
 * Implements the host's COM connector, settings-page and sync-save interfaces for Box. Init loads
 * accounts, settings and menu items once, and most other calls rely on the state it sets.
 * Documents are tracked in a dictionary keyed by their unique id: selection adds them, DocOpen
 * locks and downloads, DocPrepareSave picks the target, DocSave uploads, and DocClose unlocks and
 * removes them. PrepareSave fills the document's SaveAs_Params, and Upload and Saved then read
 * them, so the order matters. Sync save runs the same upload across CancelDocSave, DocWillSave and
 * DocDidSave through the document's SyncSaveFile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DmsNetCommon;
using DmsNetCommon.GenericTypes;

namespace BoxConnector
{
  /// <summary>
  /// The Box connector that the host loads by its ProgId: opens documents from the signed-in
  /// Box accounts, saves them back as new versions or new documents, and keeps the accounts.
  /// </summary>
  [ComVisible(true)]
  [Guid("6C3E2B7A-0D7B-4F5E-9A43-5B0D7E2C1B07")]
  [ProgId("BoxConnector.Connector")]
  [ClassInterface(ClassInterfaceType.None)]
  public class Connector : DMSConnector.IDMSConnector, DMSConnector.IDMSConnector2, DMSConnector.IPropertyPageHandler
  {
    /// <summary>
    /// Event id passed with every trace entry written by this class.
    /// </summary>
    const int LogID = 1;
    /// <summary>
    /// Returned by Cancelled so the host can tell a user's cancel from a failure.
    /// </summary>
    const int E_CANCELLED = -2147221492; // the cancel that the GoogleDrive connector gives the host

    /// <summary>
    /// Assigned by each constructor, so it refers to the most recently created instance.
    /// </summary>
    public static Connector theConnector;
    public static TraceSource_decorated Log = new TraceSource_decorated("BoxConnector", SourceLevels.Verbose);

    /// <summary>
    /// Keyed by Document.UniqueId; the document ids the host passes in and gets back are these
    /// keys.
    /// </summary>
    protected Dictionary<string, Document> _documents = new Dictionary<string, Document>();
    protected bool _initialized;
    protected MenuItemList _menuItems;
    /// <summary>
    /// Stays zero until the host assigns ParentWindow.
    /// </summary>
    protected IntPtr _parentWindow = IntPtr.Zero;
    /// <summary>
    /// SaveSettings writes this object back, and Init reads the sync-save flag from it.
    /// </summary>
    private readonly BoxSettings settings = new BoxSettings();

    public string TempFolder { get; private set; }
    public bool ApplySyncOnSave { get; set; }
    public string ConnectorName { get { return "Box"; } }

    static Connector()
    {
      // Runs once per process, before the class is first used. With no log file configured, the
      // source keeps its default listeners.
      string logFile = LogHelper.LogFile("Box");
      if (!string.IsNullOrEmpty(logFile))
      {
        Log.Listeners.Clear();
        Log.Listeners.Add(new TextWriterTraceListener(logFile));
        // AutoFlush is global, so every Trace listener in the process flushes after each write.
        Trace.AutoFlush = true;
      }
    }

    public Connector()
    {
      theConnector = this;
    }

    public void Init(object application, string LangCode)
    {
      Log.TraceData(TraceEventType.Verbose, LogID, "Init(" + LangCode + ")");
      // A repeated call only logs. Setup runs on the first call and again after Shutdown, which
      // clears the flag.
      if (!_initialized)
      {
        var culture = Langs.initialize_culture(LangCode);
        Properties.Resources.Culture = culture;
        UWeldaVor.Instance.Init(Log);
        UWeldaVor.Instance.culture_info = culture;
        ConnectionManager.Instance.Init(Log);
        // Comes after the manager's Init, which gives it the log. Accounts already in the
        // manager's map are skipped.
        ConnectionManager.Instance.LoadConnections();
        ApplySyncOnSave = settings.IsSyncSave();
        // Each session gets its own temp folder, and Shutdown deletes it with its contents.
        TempFolder = TempFileHandler.CreateUniqueTempFolder(ConnectorName);
        _menuItems = MenuItemList.Create(IMResourceLoader.menuDefinitions, new IMResourceLoader());
        _initialized = true;
      }
    }

    public void Shutdown()
    {
      if (_initialized)
      {
        // The keys are copied first because DocClose removes entries from the dictionary, which
        // would break enumerating it directly.
        foreach (string docId in _documents.Keys.ToList())
          DocClose(docId, DMSConnector.CloseReason.CLOSE_NORMAL);
        // Any failure to delete the folder is ignored, so the rest of Shutdown still runs.
        try { Directory.Delete(TempFolder, true); } catch { }
        _initialized = false;
      }
    }

    public int ParentWindow
    {
      // The host passes the window handle as an int; it is widened back into an IntPtr for
      // dialogs.
      set { _parentWindow = new IntPtr(value); }
    }

    public WindowWrapper GetParentWindow()
    {
      return new WindowWrapper(_parentWindow);
    }

    public DMSConnector.IPropertyPageHandler PropertyPageHandler
    {
      get { return this; }
    }

    /// <summary>
    /// True when the native sign-in window can be loaded.
    /// </summary>
    public bool CEFLoaded()
    {
      try
      {
        // Prelink loads and binds the native function behind that method without calling it. A
        // failure to load throws and is reported as false.
        Marshal.Prelink(typeof(UWeldaVor).GetMethod("GetAuthenticationResultFromCEFDialog"));
        return true;
      }
      catch (Exception ex)
      {
        Log.TraceEvent(TraceEventType.Error, LogID, "cef_dialog: " + ex.Message);
        return false;
      }
    }

    public void SaveSettings()
    {
      settings.SetSyncSave(ApplySyncOnSave);
      settings.Save();
    }

    public bool DocsAreOpenedFromConnection(string connectionId)
    {
      // Compares connection ids; true when any tracked document was opened through the given
      // account.
      return _documents.Values.Any(d => d.Connection == connectionId);
    }

    public Document Doc(string docId)
    {
      Document doc;
      // Every document call below goes through here, so an id from a closed or never-selected
      // document fails the same way.
      if (docId == null || !_documents.TryGetValue(docId, out doc))
        throw new COMException("Unknown document " + docId);
      return doc;
    }

    private static COMException Cancelled()
    {
      return new COMException("Operation cancelled", E_CANCELLED);
    }

    /// <summary>
    /// The first account is added on first use, as from the settings page.
    /// </summary>
    private IConnection SelectedConnection()
    {
      // With no account at all, the user signs in first. An empty code, a failed sign-in or an
      // account already in the list ends the call as a cancel.
      if (ConnectionManager.Instance.GetSelectedConnection() == null)
      {
        var newConn = new BoxConnection();
        string authCode = UWeldaVor.Instance.GetAuthorizationCode(newConn.GetAuthenticationUri(), GetParentWindow());
        if (string.IsNullOrEmpty(authCode) || !ConnectionManager.Instance.CreateConnection(newConn, authCode))
          throw Cancelled();
      }
      // Read again because CreateConnection selected the new account.
      return ConnectionManager.Instance.GetSelectedConnection();
    }

    private static PathItemCollection RootPath()
    {
      // Pickers start at Box's root folder unless a caller passes a document's own folder.
      return new PathItemCollection(box_globals.ROOTFOLDER_ID, box_globals.ROOTFOLDER_NAME, box_globals.PATH_SEPARATOR);
    }

    #region Menu
    public void MenuGetNumberOfItems(out int num, out string menuTitle)
    {
      num = _menuItems.Count;
      menuTitle = ConnectorName;
    }

    public void MenuGetMenuItem(int num, out int menuItemId, out string text, out string tooltip, out bool isPartOfToolbar, out DMSConnector.CallbackType cbType, out int hIconBig, out int hIconSmall, out bool enabledWithoutDoc)
    {
      DmsNetCommon.MenuItem item = _menuItems[num];
      menuItemId = item.menuItemId;
      text = item.text;
      tooltip = item.tooltip;
      isPartOfToolbar = item.isPartOfToolbar;
      cbType = item.cbType;
      // Icon handles cross the COM interface as ints.
      hIconBig = item.hIconBig.ToInt32();
      hIconSmall = item.hIconSmall.ToInt32();
      enabledWithoutDoc = item.enabledWithoutDoc;
    }

    public bool MenuGetItemState(int menuItemId, string docId)
    {
      // Only the document-properties item depends on state: it is enabled when the id names a
      // tracked document. Every other item is always enabled.
      return menuItemId != (int)ItemId.DOCPROPS || (docId != null && _documents.ContainsKey(docId));
    }

    public void MenuAction(int menuItemId, string docId)
    {
      // Only the document-properties item is handled here; any other id does nothing.
      if (menuItemId == (int)ItemId.DOCPROPS && docId != null && _documents.ContainsKey(docId))
      {
        Document doc = _documents[docId];
        // A document with no known path sends an empty path string.
        var properties = ConnectionManager.Instance[doc.Connection].GetDocProperties(doc.DocID, doc.ItemPath == null ? "" : doc.ItemPath.FullPathString);
        UWeldaVor.Instance.ShowDocProperties(properties);
      }
    }
    #endregion

    #region Documents
    public void DocSelectFiles(DMSConnector.SelectType type, int MenuIndex, out string[] docIds)
    {
      // Called only for its effect: it makes sure an account exists, or throws a cancel, before
      // the picker opens.
      SelectedConnection();
      var path = RootPath();
      // Allows multiple selection unless the host asked for a single file. The picker can update
      // path through ref to the folder it ended in.
      List<DMSItem> items = UWeldaVor.Instance.PickDocuments((type & DMSConnector.SelectType.SELECT_SINGLE_FILE) == 0, ref path);
      var ids = new List<string>();
      string connectionId = ConnectionManager.Instance.GetSelectedConnectionId();
      // Folders are dropped. Files the account can't download are warned about and skipped, so
      // docIds can be shorter than the selection or empty.
      foreach (DMSItem item in items.Where(i => i.IsFile))
      {
        if (!ConnectionManager.Instance[connectionId].CanDownloadDocument(item.Id))
        {
          UWeldaVor.Instance.DisplayFormattedWarning("MsgCantDownload", item.Name);
          continue;
        }
        // Each picked file is bound to the selected account and records the folder the picker
        // ended in.
        var doc = new Document(connectionId, item, new PathItemCollection(path));
        _documents.Add(doc.UniqueId, doc);
        ids.Add(doc.UniqueId);
      }
      docIds = ids.ToArray();
    }

    /// <summary>
    /// Read-write takes Box's lock; a document that another user locked, or that this user can't
    /// lock, opens read-only when the user agrees. The download runs behind the progress window.
    /// </summary>
    public void DocOpen(string docId, DMSConnector.OpenMode mode)
    {
      Document doc = Doc(docId);
      // Opening an already opened document does nothing, so the lock and the download aren't
      // repeated.
      if (doc.State == DOCSTATE.OPENED)
        return;
      // Locking comes before the download, so a refusal cancels before any file is written.
      PrepareOpen(doc, mode);
      object ok = UWeldaVor.Instance.RunLongProcess(Properties.Resources.DialogTitle, Properties.Resources.ProgressWindow_DownloadText,
        (s, e) => e.Result = Download(doc), null);
      if (!(ok is bool) || !(bool)ok)
      {
        // Closing first releases any lock PrepareOpen took and drops the document from the table.
        DocClose(docId, DMSConnector.CloseReason.CLOSE_CANNOTOPEN);
        UWeldaVor.Instance.DisplayError("ErrorFailedToDownload");
        throw new COMException("Opening failed");
      }
    }

    public void PrepareOpen(Document doc, DMSConnector.OpenMode mode)
    {
      IConnection connection = ConnectionManager.Instance[doc.Connection];
      if (mode == DMSConnector.OpenMode.OPEN_READWRITE)
      {
        string lockedBy;
        bool locked = connection.IsDocumentLocked(doc.DocID, out lockedBy);
        // Read-only is offered when Box reports a lock with a holder's name, or when there is no
        // lock and the account may not lock the document. A lock with no holder name matches
        // neither branch, so the document opens read-write without taking a lock.
        if (locked && lockedBy != null || !locked && !connection.CanLockDocument(doc.DocID, doc.MetaData.Owners))
        {
          if (!UWeldaVor.Instance.DoOpenAsReadOnly(doc.Name, lockedBy))
            throw Cancelled();
          mode = DMSConnector.OpenMode.OPEN_READONLY;
        }
        else if (!locked)
        {
          if (!connection.LockDocument(doc.DocID))
          {
            UWeldaVor.Instance.DisplayError("ErrorFailedToLock");
            throw Cancelled();
          }
          // Marks the lock as this connector's, so DocClose releases it.
          doc.NeedsUnlock = true;
        }
      }
      else
        mode = DMSConnector.OpenMode.OPEN_READONLY;
      // The final mode, possibly downgraded to read-only, is what Download, DocGetTitle and
      // PrepareSave later read.
      doc.SetOpenState(mode, null);
    }

    /// <summary>
    /// The download itself: the current version into the document's local file, read-only when
    /// the document is.
    /// </summary>
    public bool Download(Document doc)
    {
      using (Stream content = ConnectionManager.Instance[doc.Connection].GetDocContent(doc.DocID, null))
      {
        // A null stream means Box gave no content, and DocOpen then treats the open as failed.
        if (content == null)
          return false;
        // File.Create overwrites any existing file at the local path.
        using (var file = File.Create(doc.LocalFileName))
          content.CopyTo(file);
      }
      if (doc.OpenMode == DMSConnector.OpenMode.OPEN_READONLY)
        file_attributes.set_read_only(doc.LocalFileName);
      return true;
    }

    public string DocGetLocalFile(string docId)
    {
      return Doc(docId).LocalFileName;
    }

    public string DocGetTitle(string docId)
    {
      Document doc = Doc(docId);
      // Read-only documents get a localized suffix on the title the host shows.
      return doc.OpenMode == DMSConnector.OpenMode.OPEN_READONLY ? doc.Title + Properties.Resources.ReadOnlyPostfix : doc.Title;
    }

    public DMSConnector.OpenMode DocGetOpenMode(string docId)
    {
      return Doc(docId).OpenMode;
    }

    public void DocModified(string docId)
    {
      // Only the flag is set; nothing is uploaded until a save.
      Doc(docId).Modified = true;
    }

    /// <summary>
    /// Decides where the save goes (a new version of the original, or a new document chosen in
    /// the picker) and gives the host a fresh file to write.
    /// </summary>
    public void DocPrepareSave(string docId, int menuItemId, string[] docProperties, out string targetFileName)
    {
      Document doc = Doc(docId);
      // PrepareSave can throw the cancel COMException, in which case no file name is produced.
      PrepareSave(doc, menuItemId);
      // Named after the chosen target and made unique within this session's temp folder.
      targetFileName = TempFileHandler.GenerateUniqueTempFileNameInFolder(TempFolder, doc.SaveAs_Params.Name);
    }

    public void PrepareSave(Document doc, int menuItemId)
    {
      IConnection connection = ConnectionManager.Instance[doc.Connection];
      // Clears the previous save's target so nothing from an earlier save carries into this one.
      doc.SaveAs_Params.Reset();
      // Only read-write documents can become a new version; read-only ones always go through the
      // destination picker.
      bool newVersion = doc.OpenMode == DMSConnector.OpenMode.OPEN_READWRITE;
      if (newVersion)
      {
        PathItemCollection currentPath;
        string currentName;
        // A document that Box no longer has at its opened path and name can't take a new version.
        if (connection.WasDocumentMovedOrRenamed(doc.DocID, doc.ItemPath, doc.Name, out currentPath, out currentName))
        {
          // Deleted, or moved or renamed: the save goes to a new document.
          if (currentPath == null)
            UWeldaVor.Instance.DisplayFormattedWarning("MsgDocNotFound", doc.Name);
          else
            UWeldaVor.Instance.DisplayFormattedWarning("MsgDocLocationChanged", doc.Name);
          newVersion = false;
        }
        // When menuItemId is non-zero the user is asked whether to update the original. Yes keeps
        // the new version, No goes to the picker, and Cancel stops the save.
        if (newVersion && menuItemId != 0)
        {
          DialogResult answer = UWeldaVor.Instance.DoUpdateOriginalDoc();
          if (answer == DialogResult.Cancel)
            throw Cancelled();
          newVersion = answer == DialogResult.Yes;
        }
        // Changes made in Box since the open are overwritten only if the user agrees; otherwise
        // the save is cancelled.
        if (newVersion && connection.HasDocumentChanged(doc.DocID, doc.MetaData.ModifiedAt) && !UWeldaVor.Instance.DoUpdateModifiedDoc(doc.Name))
          throw Cancelled();
      }
      if (newVersion)
      {
        // Upload rights are checked on every path to a new version, including after the user
        // agreed above.
        if (!connection.CanUploadToDocument(doc.DocID))
        {
          UWeldaVor.Instance.DisplayFormattedWarning("MsgCantUpload", doc.Name);
          throw Cancelled();
        }
        doc.SaveAs_Params.Set(SaveasMode.NEWVERSION, doc.Connection, doc.DocID, doc.Name, doc.ItemPath);
        return;
      }
      // The picker starts in the document's folder when that is known, else at the root.
      var path = doc.ItemPath != null ? new PathItemCollection(doc.ItemPath) : RootPath();
      DMSItem target = UWeldaVor.Instance.PickNewDestination(doc.Name, ref path);
      if (target == null)
        throw Cancelled();
      SetSaveTarget(doc, target, path);
    }

    /// <summary>
    /// A file picked in the save picker gets a new version; a name gets a new document in the
    /// folder the picker ended in.
    /// </summary>
    private void SetSaveTarget(Document doc, DMSItem target, PathItemCollection path)
    {
      // The target account is the currently selected one, not necessarily doc.Connection.
      string connectionId = ConnectionManager.Instance.GetSelectedConnectionId();
      IConnection connection = ConnectionManager.Instance[connectionId];
      if (!string.IsNullOrEmpty(target.Id) && target.IsFile)
      {
        // Refuses a file that is already open as another tracked document on the same account.
        if (_documents.Values.Any(d => d != doc && d.DocID == target.Id && d.Connection == connectionId))
        {
          UWeldaVor.Instance.DisplayFormattedWarning("MsgCantSaveToOpenedDoc", target.Name);
          throw Cancelled();
        }
        // An existing file is replaced; its own id becomes the target DocId.
        doc.SaveAs_Params.Set(SaveasMode.REPLACEORIGINAL, connectionId, target.Id, target.Name, path);
        return;
      }
      string folderName;
      // A new document goes into the last folder on the path, which is where the picker ended.
      string folderId = path.Items.Last().FolderId;
      if (!connection.CanUploadToFolder(folderId, out folderName))
      {
        UWeldaVor.Instance.DisplayFormattedWarning("MsgCantUploadToFolder", target.Name);
        throw Cancelled();
      }
      // For a new document the DocId slot holds the folder id, which Upload passes to AddNewDoc.
      doc.SaveAs_Params.Set(SaveasMode.NEWDOCUMENT, connectionId, folderId, target.Name, path);
    }

    public void DocSave(string docId, string targetFileName, out string newDocId)
    {
      Document doc = Doc(docId);
      object result = UWeldaVor.Instance.RunLongProcess(Properties.Resources.DialogTitle, Properties.Resources.ProgressWindow_UploadText,
        (s, e) => e.Result = Upload(doc, targetFileName), null);
      // A null or non-DMSItem result from the worker means the upload failed.
      DMSItem item = result as DMSItem;
      if (item == null)
      {
        UWeldaVor.Instance.DisplayError("ErrorFailedToUpload");
        throw new COMException("Saving failed");
      }
      // Saved returns null for a new version, so the host keeps the same id; otherwise it returns
      // the id of a newly tracked document.
      newDocId = Saved(doc, item, targetFileName);
    }

    /// <summary>
    /// The upload itself, to where PrepareSave pointed; null when Box refused it.
    /// </summary>
    public DMSItem Upload(Document doc, string file)
    {
      SaveAsInfo target = doc.SaveAs_Params;
      IConnection connection = ConnectionManager.Instance[target.ConnectionId];
      // REPLACEORIGINAL and NEWVERSION both add a version to an existing file. Only NEWDOCUMENT
      // creates one, in the folder whose id DocId holds.
      return target.Mode == SaveasMode.NEWDOCUMENT
        ? connection.AddNewDoc(file, target.DocId, target.Name)
        : connection.AddNewVersionToDoc(file, target.DocId, target.Name);
    }

    /// <summary>
    /// A new version updates the document; another target becomes a new document for the host.
    /// </summary>
    public string Saved(Document doc, DMSItem item, string file)
    {
      if (doc.SaveAs_Params.Mode == SaveasMode.NEWVERSION)
      {
        // The original stays tracked under its id, with refreshed item info and a cleared modified
        // flag.
        doc.UpdateInfo(item, doc.ItemPath, doc.Name);
        doc.Modified = false;
        return null;
      }
      // The uploaded file becomes a new document tracked as opened read-write, and the original
      // document is left unchanged.
      var saved = new Document(doc.SaveAs_Params.ConnectionId, DOCSTATE.OPENED, item, doc.SaveAs_Params.Path, DMSConnector.OpenMode.OPEN_READWRITE, file);
      saved.OpenMode = DMSConnector.OpenMode.OPEN_READWRITE;
      _documents.Add(saved.UniqueId, saved);
      return saved.UniqueId;
    }

    public string DocAddNew(string sourceFile, string title, string[] docProperties)
    {
      SelectedConnection();
      // Keeps the source file's extension on the suggested name. For example, title Report with
      // source a.docx gives Report.docx.
      string name = Path.HasExtension(sourceFile) ? title + Path.GetExtension(sourceFile) : title;
      var path = RootPath();
      DMSItem target = UWeldaVor.Instance.PickNewDestination(name, ref path);
      if (target == null)
        throw Cancelled();
      // A placeholder document with an empty id that exists only to carry the save target into
      // DocSave.
      var doc = new Document(ConnectionManager.Instance.GetSelectedConnectionId(), new DMSItem("", target.Name, "", "", true, false, null, null, "", null), path);
      SetSaveTarget(doc, target, path);
      string newDocId;
      // Added so DocSave can find it by id. The finally block removes it whether the upload
      // succeeded or threw.
      _documents.Add(doc.UniqueId, doc);
      try
      {
        DocSave(doc.UniqueId, sourceFile, out newDocId);
      }
      finally
      {
        _documents.Remove(doc.UniqueId);
      }
      // The returned id belongs to the document Saved created, which stays tracked.
      return newDocId;
    }

    /// <summary>
    /// Releases Box's lock taken on open and removes the local copy.
    /// </summary>
    public void DocClose(string docId, DMSConnector.CloseReason reason)
    {
      Document doc;
      // Unknown ids are ignored, so closing twice does nothing the second time.
      if (docId == null || !_documents.TryGetValue(docId, out doc))
        return;
      // A failed unlock is reported but doesn't stop the close; the lock then remains in Box.
      if (doc.NeedsUnlock && !ConnectionManager.Instance[doc.Connection].UnlockDocument(doc.DocID))
        UWeldaVor.Instance.DisplayError("ErrorFailedToUnlock");
      doc.Close();
      _documents.Remove(docId);
    }

    public string FileIsFromDms(string localFile)
    {
      // Always null, so no local file is matched to a Box document.
      return null;
    }
    #endregion

    #region Sync save (IDMSConnector2)
    /// <summary>
    /// With sync save on, a save of a document opened read-write becomes a new version in Box:
    /// cancelled when the user may not upload to it, or when it changed in Box and the user
    /// doesn't want to overwrite that.
    /// </summary>
    public void CancelDocSave(string docId, string saveFileName, out bool bCancel)
    {
      bCancel = false;
      Document doc;
      // Applies only when sync save is on and the document is tracked and open read-write;
      // otherwise the host's save goes ahead untouched.
      if (!ApplySyncOnSave || docId == null || !_documents.TryGetValue(docId, out doc) || doc.OpenMode != DMSConnector.OpenMode.OPEN_READWRITE)
        return;
      IConnection connection = ConnectionManager.Instance[doc.Connection];
      if (!connection.CanUploadToDocument(doc.DocID))
      {
        UWeldaVor.Instance.DisplayFormattedWarning("MsgCantUpload", doc.Name);
        bCancel = true;
      }
      else if (connection.HasDocumentChanged(doc.DocID, doc.MetaData.ModifiedAt) && !UWeldaVor.Instance.DoUpdateModifiedDoc(doc.Name))
        bCancel = true;
      else
      {
        // Sets the same new-version target PrepareSave would, and arms the later upload by giving
        // SyncSaveFile a value.
        doc.SaveAs_Params.Set(SaveasMode.NEWVERSION, doc.Connection, doc.DocID, doc.Name, doc.ItemPath);
        doc.SyncSaveFile = saveFileName;
      }
    }

    /// <summary>
    /// The file the host saves to is the one a sync save uploads.
    /// </summary>
    public void DocWillSave(string docId, string saveFileName)
    {
      Document doc;
      // Only a document armed by CancelDocSave follows the host's final file name.
      if (docId != null && _documents.TryGetValue(docId, out doc) && doc.SyncSaveFile != null)
        doc.SyncSaveFile = saveFileName;
    }

    /// <summary>
    /// Uploads the saved file as save does; a failed upload (the connector's message is shown)
    /// leaves the document dirty.
    /// </summary>
    public void DocDidSave(string docId, out bool bClearDirty)
    {
      bClearDirty = false;
      Document doc;
      // Does nothing unless CancelDocSave armed this document.
      if (!ApplySyncOnSave || docId == null || !_documents.TryGetValue(docId, out doc) || doc.SyncSaveFile == null)
        return;
      string file = doc.SyncSaveFile;
      // Cleared before the upload so a failed save isn't retried by the next DocDidSave.
      doc.SyncSaveFile = null;
      try
      {
        string newDocId;
        // Only COMException is caught here; any other exception passes on to the host.
        DocSave(docId, file, out newDocId);
        bClearDirty = true;
      }
      catch (COMException)
      {
      }
    }

    public string DocAddNew2(int menuItemId, string sourceFile, string title, string[] docProperties)
    {
      // Each host feature this connector doesn't offer throws the same not-implemented HRESULT.
      throw new COMException("Not implemented", -2147467263); // E_NOTIMPL
    }

    public void HandleDocumentLink(string link, out string docId)
    {
      throw new COMException("Not implemented", -2147467263);
    }

    public void IsConnector64Bit(out bool bIs64Bit)
    {
      bIs64Bit = false; // as the GoogleDrive connector reports
    }

    public void FileIsToDms(string localFile, out string docId)
    {
      throw new COMException("Not implemented", -2147467263);
    }

    public void FindAndUpdate(string fileName, out string docId)
    {
      throw new COMException("Not implemented", -2147467263);
    }

    public void test_connection(string host, string username, string password, out string user_id)
    {
      throw new COMException("Not implemented", -2147467263);
    }
    #endregion

    #region Settings page
    public int Create(int parenthWnd)
    {
      var sheet = new PropertySheet();
      // Makes the sheet a child of the host's page window and hands its handle back as an int.
      SetParent(sheet.Handle, new IntPtr(parenthWnd));
      return sheet.Handle.ToInt32();
    }

    public void CheckData(int hWnd)
    {
      // GetSheet maps the handle back to a sheet; an unknown handle is ignored.
      var sheet = PropertySheet.GetSheet(hWnd);
      if (sheet != null)
        sheet.CheckData();
    }

    public void UpdateData(int hWnd)
    {
      var sheet = PropertySheet.GetSheet(hWnd);
      if (sheet != null)
      {
        sheet.UpdateData();
        // Account changes made on the page are written to the stored settings straight away.
        ConnectionManager.Instance.SaveConnections();
      }
    }

    public void ShowHelp(int hWnd)
    {
      var sheet = PropertySheet.GetSheet(hWnd);
      if (sheet != null)
        sheet.ShowHelp();
    }

    /// <summary>
    /// Win32 SetParent; its return value, the previous parent, is not used.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
    #endregion
  }
}
