/*
 * Holds where a pending save-as will go: mode, connection id, document id, name and path. Set
 * fills all five fields at once. Reset, which the constructor also calls, goes back to NEWDOCUMENT
 * with every other field null. Document creates one of these for each instance.
 */
using DmsNetCommon.GenericTypes;

namespace BoxConnector
{
  public class SaveAsInfo
  {
    protected SaveasMode _mode = SaveasMode.NEWDOCUMENT;
    protected string _connectionId = null;
    protected string _docId = null;
    protected string _name = null;
    protected PathItemCollection _path = null;

    public SaveAsInfo()
    {
      Reset();
    }

    /// <summary>
    /// Overwrites all five fields together; this class has no way to change just one.
    /// </summary>
    public void Set(SaveasMode saveas_mode, string saveas_connectionId,
                    string saveas_docId, string saveas_name, PathItemCollection saveas_path)
    {
      _mode = saveas_mode;
      _connectionId = saveas_connectionId;
      _docId = saveas_docId;
      _name = saveas_name;
      _path = saveas_path;
    }

    public void Reset()
    {
      _mode = SaveasMode.NEWDOCUMENT;
      _connectionId = null;
      _docId = null;
      _name = null;
      _path = null;
    }

    public SaveasMode Mode
    {
      get { return _mode; }
    }

    public string ConnectionId
    {
      get { return _connectionId; }
    }

    public string DocId
    {
      get { return _docId; }
    }

    public string Name
    {
      get { return _name; }
    }

    public PathItemCollection Path
    {
      get { return _path; }
    }
  }
}
