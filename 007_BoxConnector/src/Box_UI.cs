/*
 * Declares the contracts the connector codes against. IConnection is one signed-in Box account: it
 * authenticates, lists folders, downloads documents, uploads new documents and versions, deletes,
 * checks permissions and locks, and detects changes. IBox_UI is the sign-in dialog that turns an
 * authorization URL into a code. ConnectionManager keys its connections by IConnection.UserId.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using Galtarix.PowerPDF.globals;
using DmsNetCommon;
using DmsNetCommon.GenericTypes;
using DmsNetCommon.IconHelper;
using System.Globalization;
using static System.Environment;
using System.IO;
using DMSConnector;


namespace BoxConnector
{
  public interface IConnection
  {
    string AccessToken { get; }
    string RefreshToken { get; }
    /// <summary>
    /// UserId is settable because ConnectionManager uses it as the dictionary key in LoadConnection
    /// and as the ConnectionId it reports for each connection.
    /// </summary>
    string UserId { get; set; }
    string UserName { get; set; }
    string LogonEmail { get; set; }
    Action<int> UpdateProgress { get; set; }
    bool Authenticate(String auth_code);
    void Disconnect();
    Dictionary<string, DMSItem> GetFolderContent(string folderId);
    Stream GetDocContent(String docId, string docVersion);
    DMSItem AddNewDoc(string fileToUpload, string destinationFolderID, string name);
    DMSItem AddNewVersionToDoc(string fileToUpload, string destinationDocID, string destinationDocName);
    List<KeyValuePair<string, string>> GetDocProperties(String docId, String docPath);
    DMSItem GetDocItemData(String docId);
    bool DeleteDoc(string docId);
    bool DeleteDocVersion(string docId, string versionId);
    bool CanDownloadDocument(string docId);
    bool CanUploadToDocument(string docId);
    /// <summary>
    /// folderName is an out value, so an implementation must assign it on every return path,
    /// including when it returns false.
    /// </summary>
    bool CanUploadToFolder(string folderId, out string folderName);
    bool CanLockDocument(string docId, DMSUser[] owners);
    bool IsDocumentLocked(string doId, out string userLockingDoc);
    bool LockDocument(string docId);
    bool UnlockDocument(string docId);
    bool HasDocumentChanged(String doId, DateTime? modifiedAt);
    bool WasDocumentMovedOrRenamed(string docId, PathItemCollection docPath, string docName, out PathItemCollection currentPath, out string currentName);
  }

  /// <summary>
  /// Sign-in dialog contract; UWeldaVor has members matching it.
  /// </summary>
  public interface IBox_UI
  {
    string GetAuthorizationCode(string auth_code_uri, IWin32Window owner);
    System.Globalization.CultureInfo culture_info { set; }
  }
}
