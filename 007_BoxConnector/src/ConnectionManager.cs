/*
 * Keeps one process-wide registry of Box connections, keyed by user id, and routes folder requests
 * to the right one. AddConnection creates a fresh BoxConnection for an id, LoadConnection
 * registers an existing IConnection under its UserId, and the indexer and GetFolderContent look
 * entries up. GetConnections turns the registry into ConnectionItem rows for pickers. Init must
 * supply the trace log before GetFolderContent is asked for an unknown id, because Log stays null
 * until then.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using DmsNetCommon;
using DmsNetCommon.GenericTypes;
using Galtarix.PowerPDF.globals;

namespace BoxConnector
{
  /// <summary>
  /// Singleton class of Connection Manager
  /// </summary>
  public sealed partial class ConnectionManager
  {
    protected TraceSource_decorated Log = null;

    Dictionary<String, IConnection> Map;

    private static readonly ConnectionManager instance = new ConnectionManager();
    // Explicit static constructor to tell C# compiler
    // not to mark type as beforefieldinit
    static ConnectionManager()
    {
    }

    private ConnectionManager()
    {
      Map = new Dictionary<String, IConnection>();
    }

    public static ConnectionManager Instance
    {
      get
      {
        return instance;
      }
    }

    public void Init(TraceSource_decorated log)
    {
      Log = log;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate id, so AddConnection and LoadConnection fail rather
    /// than replace an existing connection.
    /// </summary>
    public void AddConnection(String connectionId)
    {
      Map.Add(connectionId, new BoxConnection { UserId = connectionId });
    }

    public void LoadConnection(IConnection item)
    {
      Map.Add(item.UserId, item);
    }

    public void RemoveConnection(String connectionId)
    {
      // Removing an unknown id only writes to the console; nothing is thrown or written to the
      // trace log.
      if (Map.ContainsKey(connectionId))
      {
        Map.Remove(connectionId);
      }
      else
      {
        Console.WriteLine("The specified connection '" + connectionId + "' cannot be found.");
      }
    }

    public IConnection this[String conectionId]
    {
      get
      {
        // Throws KeyNotFoundException for an unknown id, whereas GetFolderContent logs a warning
        // and returns null.
        return Map[conectionId];
      }
    }

    public List<ConnectionItem> GetConnections()
    {
      List<ConnectionItem> lst = new List<ConnectionItem>();
      foreach (KeyValuePair<string, IConnection> pair in Map)
      {
        ConnectionItem item = new ConnectionItem();
        item.ConnectionId = pair.Value.UserId;
        item.Description = pair.Value.UserName;
        item.ItemName = pair.Value.UserName;
        item.ItemType = DMSItemType.CONNECTION;

        lst.Add(item);
      }
      return lst;
    }

    public Dictionary<string, DMSItem> GetFolderContent(string connectionId, string folderId)
    {
      if (!Map.ContainsKey(connectionId))
      {
        Log.TraceEvent(TraceEventType.Warning, 0, "An error occurred while getting FolderContent. The selected Connection '" + connectionId + "' could not be found.");
        return null;
      }

      return Map[connectionId].GetFolderContent(folderId);
    }
  } // class ConnectionManager
} // namespace BoxConnector
