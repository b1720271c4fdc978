/*
 * Plain data types passed around the document-management code. DMSItem derives its kind flags from
 * ItemType and treats its shortcut and lock state as set whenever the matching string is
 * non-empty. ConnectionItem exposes Id and Name under a second pair of names. PathItemCollection
 * keeps an ordered trail of folders from the root to the current folder: Append adds a folder,
 * GoToFolder and GoToRoot cut the trail back, and FolderId, ParentId and RootId read its ends.
 */
using System;

namespace DmsNetCommon.GenericTypes
{
  public class DMSUser
  {
    public DMSUser(string id, string name)
    {
      UserId = id;
      UserName = name;
    }

    public string UserId { get; }
    public string UserName { get; }
  }

  public class DMSItem
  {
    public enum Type { Unknown, File, Folder, List, SubWeb }

    public DMSItem(string id, 
                   string name, 
                   string version, 
                   string parent, 
                   Type itemType, 
                   long? size, 
                   DateTime? modified_at, 
                   string modified_by, 
                   string co_by, 
                   DMSUser[] owners,
                   string tag=null)
    {
      Id = id;
      Name = name;
      Version = version;
      Parent = parent;
      ItemType = itemType;
      Size = size;
      ModifiedAt = modified_at;
      ModifiedBy = modified_by;
      CheckOutedBy = co_by;
      Owners = owners;
      Tag = tag;
      // The shortcut and lock strings start empty rather than null, so IsShorcut and IsLocked
      // start out false.
      ShortcutTargetID = string.Empty;
      ShortcutTargetName = string.Empty;
      LockedBy = string.Empty;
      ToolTipText = string.Empty;
    }
    public DMSItem(string id, string name, string version, string parent, bool isFile, bool isFolder, long? size, DateTime? modified_at, string modified_by, DMSUser[] owners)
      : this(id, name, version, parent, isFolder ? Type.Folder : isFile ? Type.File : Type.Unknown, size, modified_at, modified_by, null, owners) { }

    public string Id { get; set; }
    public string Name { get; set; }

    public string Version { get; set; }

    public string Parent { get; set; }

    public bool IsSubWeb { get { return (ItemType == Type.SubWeb); } }
    public bool IsList { get { return (ItemType == Type.List); } }
    public bool IsFolder { get { return (ItemType == Type.Folder); } }
    public bool IsFile { get { return (ItemType == Type.File); } }

    /// <summary>
    /// Lists and sub-webs count as containers together with folders; File and Unknown items do not.
    /// </summary>
    public bool IsContainer { get { return (IsFolder || IsList || IsSubWeb); } }

    public Type ItemType { get; set; }

    public long? Size { get; set; }

    public DateTime? ModifiedAt {get; set;}
    public string ModifiedBy { get; set; }

    public string CheckOutedBy { get; set; }

    public DMSUser[] Owners { get; }

    public string Tag { get; }

    public string ShortcutTargetID { get; set; }
    public string ShortcutTargetName { get; set; }
    public bool IsShorcut { get { return !string.IsNullOrEmpty(ShortcutTargetID); } }

    public string LockedBy { get; set; }
    public bool IsLocked { get { return !string.IsNullOrEmpty(LockedBy); } }

    public string ToolTipText { get; set; }

    public static string GetFormattedDate(DateTime dt)
    {
      // ToLocalTime treats an Unspecified DateTime as UTC and leaves a Local one unchanged, then
      // formats it with the current culture's short date pattern.
      return dt.ToLocalTime().ToShortDateString();
    }
    public static string GetFormattedSize(long size)
    {
      return new DmsNetCommon.DisplayFormat.Size((ulong)size).AutoFormat;
    }

    public static string GetFormattedDateTime(DateTime dt)
    {
      return dt.ToLocalTime().ToString();
    }

  }

  public enum DMSItemType { CONNECTION }

  public class ConnectionItem
  {
    public ConnectionItem() { }

    /// <summary>
    /// ConnectionId and ItemName are aliases that read and write the same storage as Id and Name.
    /// </summary>
    public string ConnectionId { get { return Id; } set { Id = value; } }
    public string ItemName { get { return Name; } set { Name = value; } }
    public string Description { get; set; }
    public DMSItemType ItemType { get; set; }

    public ConnectionItem(string id, string name)
    {
      Id = id;
      Name = name;
    }

    public string Id { get; set; }
    public string Name { get; set; }
  }

  [Serializable]
  public class PathItem
  {
    public PathItem()
    { }

    public PathItem(string id, string name)
    {
      FolderId = id;
      FolderName = name;
    }

    public string FolderId { get; set; }
    public string FolderName { get; set; }
  }

  [Serializable]
  public class PathItemCollection
  {
    public PathItemCollection()
    {
      // The default separator is used by FullPathString, for example "Root > Docs".
      Separator = " > ";
      Items = new System.Collections.Generic.List<PathItem>();
    }

    public PathItemCollection(string rootFolderId, string rootFolderName, string separator=" > ")
    {
      Separator =  separator;
      Items = new System.Collections.Generic.List<PathItem>();
      PathItem root = new PathItem(rootFolderId, rootFolderName);
      if (root != null)
        Append(root);
    }

    /// <summary>
    /// Stores the caller's list instance itself, so later changes made through either reference are
    /// seen by both.
    /// </summary>
    public PathItemCollection(System.Collections.Generic.List<PathItem> items):this()
    {
      Items = items;
    }

    /// <summary>
    /// Copies the list itself but not the PathItem objects in it; a null argument leaves both Items
    /// and Separator null.
    /// </summary>
    public PathItemCollection(PathItemCollection collection)
    {
      if (collection != null)
      {
        Separator = collection.Separator;
        Items = new System.Collections.Generic.List<PathItem>(collection.Items);
      }
    }

    private bool ContainsItem(string itemid)
    {
      return Items.FindIndex(x => x.FolderId.Equals(itemid)) != -1;
    }

    public void Append(PathItem item)
    {
      // A folder id already in the trail is not added again, so an Append that goes through here
      // never creates a duplicate id.
      if (!ContainsItem(item.FolderId))
        Items.Add(item);
    }

    /// <summary>
    /// Removes entries from the end until the target is reached; with [A,B,C,D], GoToFolder("B")
    /// removes D and then C, leaves [A,B] and returns true. An unknown id leaves the trail
    /// unchanged and returns false.
    /// </summary>
    public bool GoToFolder(string folderId)
    {
      bool found = false;
      if (ContainsItem(folderId))
      {
        for (int i = Items.Count - 1; i >= 0; i--)
        {
          if (Items[i].FolderId == folderId)
          {
            found = true;
            break;
          }
          Items.Remove(Items[i]);
        }
      }
      return found;
    }

    /// <summary>
    /// Cuts the trail back to its first entry; an empty trail returns false.
    /// </summary>
    public bool GoToRoot()
    {
      if (Items.Count > 0)
        return GoToFolder(Items[0].FolderId);
      else
        return false;
    }

    public System.Collections.Generic.List<PathItem> Items { get; }

    public string Separator { get; }
    public int Length { get { return Items.Count; } }

    public string FullPathString
    {
      get
      {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (PathItem item in Items)
        {
          if (sb.Length > 0) sb.Append(Separator);
          sb.Append(item.FolderName);
        }
        return sb.ToString();
      }
    }

    public string FolderId
    {
      get
      {
        if ((Items != null) && (Items.Count > 0))
          return Items[Items.Count - 1].FolderId;
        else return null;
      }
    }

    /// <summary>
    /// The second-last entry is the parent; with fewer than two entries there is no parent and the
    /// result is null.
    /// </summary>
    public string ParentId
    {
      get
      {
        if ((Items != null) && (Items.Count > 1))
          return Items[Items.Count - 2].FolderId;
        else return null;
      }
    }

    public string RootId
    {
      get
      {
        if ((Items != null) && (Items.Count > 0))
          return Items[0].FolderId;
        else return null;
      }
    }

    /// <summary>
    /// Paths are equal only with the same count and the same name and id at each position, compared
    /// with CompareTo; two empty paths are equal.
    /// </summary>
    public bool Equals(PathItemCollection otherPath)
    {
      bool retVal = true;
      if (otherPath.Items.Count != Items.Count)
      {
        retVal = false;
      }
      else if (Items.Count > 0)
      {
        for (int i = 0; i < Items.Count; i++)
        {
          if ((Items[i].FolderName.CompareTo(otherPath.Items[i].FolderName) != 0) || (Items[i].FolderId.CompareTo(otherPath.Items[i].FolderId) != 0))
          {
            retVal = false;
            break;
          }
        }
      }
      return retVal;
    }
  }
}
