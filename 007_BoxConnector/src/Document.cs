/*
 * Tracks one Box item that the connector has selected or opened, holding its metadata, folder
 * path, connection id and local working file. A document starts in the SELECTED state unless
 * another state is given. SetOpenState picks the local file and moves it to OPENED. Close deletes
 * a connector-owned temp file and its folder, then returns it to DEFAULT with no open mode.
 * UpdateItemData and UpdateInfo replace the metadata only when the new item has the same Id, and
 * the title is always built from the item's name and version.
 */
using System;

using DmsNetCommon.GenericTypes;

using Box.V2.Models;

namespace BoxConnector
{
  public class Document
  {
    protected string _connectionId;
    protected DMSItem _dmsItem;
    protected PathItemCollection _path;

    /// <summary>
    /// A new GUID is made for every instance, so two Document objects for the same Box item differ
    /// here; get_doc_unique_key gives the item-based identity.
    /// </summary>
    protected string _uniqueId = Guid.NewGuid().ToString();
    protected string _localFileName;
    protected string _title;
    protected string _name;    // just the name of the document, without any version suffix, overwriteflag or whatever.
    /// <summary>
    /// The three-argument constructor leaves this at SELECTED, which is the only state in which
    /// SetOpenState assigns a file and moves to OPENED.
    /// </summary>
    protected DOCSTATE _state = DOCSTATE.SELECTED;
    protected DMSConnector.OpenMode _openMode = DMSConnector.OpenMode.OPEN_NONE;
    protected bool _modified = false;

    public string UniqueId
    {
      get { return _uniqueId; }
    }

    public string LocalFileName {
      get {
        return _localFileName;
      }
    }

    public string Title {
      get {
        return _title;
      }
    }

    public string Name {
      get {
        return _name;
      }
    }

    public DOCSTATE State
    {
      get { return _state; }
    }

    public DMSConnector.OpenMode OpenMode
    {
      get { return _openMode; }
      set
      {
        _openMode = value;
      }
    }
    public SaveAsInfo SaveAs_Params
    {
      get;
      set;
    }
    /// <summary>
    /// DocID and ParentID read through to the current item, so they follow any replacement made by
    /// UpdateItemData or UpdateInfo.
    /// </summary>
    public string DocID
    {
      get { return (_dmsItem.Id); }
    }

    public string ParentID
    {
      get { return (_dmsItem.Parent); }
    }
    public string Connection
    {
      get { return _connectionId; }
    }

    public bool Modified
    {
      get { return _modified; }
      set { _modified = value; }
    }

    public DMSItem MetaData
    {
      get { return _dmsItem; }
    }

    public PathItemCollection ItemPath
    {
      get { return _path; }
      set { _path = value; }
    }

    public bool NeedsUnlock {
      get; set;
    }
    public bool Trashed
    {
      get; set;
    }
    /// <summary>
    /// The file that the host is saving to, for a sync save (DocWillSave to DocDidSave).
    /// </summary>
    public string SyncSaveFile
    {
      get; set;
    }
    public Document(string connectionId, DMSItem dmsItem, PathItemCollection path)
    {
      _connectionId = connectionId;
      _dmsItem = dmsItem;
      _path = path;
      // Example: Name "Report.docx" with Version "3" gives "Report.docx (v 3)"; a null or empty
      // version gives just "Report.docx".
      _title = string.IsNullOrEmpty(_dmsItem.Version) ? _dmsItem.Name : 
                                                      string.Format("{0} (v {1})", _dmsItem.Name, _dmsItem.Version);
      _name = _dmsItem.Name;
      _localFileName = "";
      SaveAs_Params = new SaveAsInfo();
    }

    public Document(string connectionId, DOCSTATE state, DMSItem dmsItem, PathItemCollection path,
                    DMSConnector.OpenMode reqmode, string fileName)
                    : this(connectionId, dmsItem, path)
    {
      // Both values overwrite what the base constructor set; with a state other than SELECTED, a
      // later SetOpenState changes only the open mode.
      _localFileName = fileName;
      _state = state;
    }

    public void SetOpenState(DMSConnector.OpenMode mode, string filename)
    {
      if(_state == DOCSTATE.SELECTED) {  // -V3022
        // If no local file has been set yet, a unique temp file name based on _name is made in the
        // connector's temp folder and the filename argument is not used; otherwise the argument
        // replaces the current name.
        _localFileName = string.IsNullOrEmpty(_localFileName) ? 
                          DmsNetCommon.TempFileHandler.GenerateUniqueTempFileNameInFolder(Connector.theConnector.TempFolder, _name) : 
                          filename;
        _state = DOCSTATE.OPENED;
      }
      // The mode is stored in every case, even when the state was not SELECTED.
      _openMode = mode;
    }
    public void Close()
    {
      // With no local file nothing changes, so a second Close after the first, which sets the name
      // to null, has no effect.
      if(!string.IsNullOrEmpty(_localFileName)) {  // -V3022
        try {
          try {
            // Only files inside the connector's own temp area are deleted, together with the
            // folder that holds them; any failure while deleting is ignored.
            if(DmsNetCommon.TempFileHandler.PathBelongsToConnector(_localFileName, Connector.theConnector.ConnectorName)) {
              DmsNetCommon.file_attributes.set_read_write(_localFileName);
              System.IO.File.Delete(_localFileName);
              string folderName = System.IO.Path.GetDirectoryName(_localFileName);
              System.IO.Directory.Delete(folderName);
            }
          } catch {
          }
        } finally {
          // Runs whether or not the deletion worked, so the document always ends up in DEFAULT
          // with no file and no open mode.
          _localFileName = null;
          _state = DOCSTATE.DEFAULT;
          _openMode = DMSConnector.OpenMode.OPEN_NONE;
        }
      }
    }

    public string get_doc_unique_key()
    {
      // Combines item id and connection id, for example "12345@conn1", so the same Box id under
      // two connections gives different keys.
      return (_dmsItem.Id + "@" + Connection);
    }

    public void UpdateItemData(DMSItem dmsItem)
    {
      // An item with a different Id is ignored and the current metadata stays.
      if(dmsItem.Id == _dmsItem.Id)
        _dmsItem = dmsItem;
    }
    public void UpdateInfo(DMSItem dmsItem, PathItemCollection path, string name)
    {
      // The name argument only sets _name; the title is rebuilt from the new item's Name and
      // Version.
      if(dmsItem.Id == _dmsItem.Id) {
        _dmsItem = dmsItem;
        _name = name;
        _path = path;
        _title = _title = string.IsNullOrEmpty(_dmsItem.Version) ? _dmsItem.Name : 
                                                            string.Format("{0} (v {1})", _dmsItem.Name, _dmsItem.Version);
      }
    }
  }
}
