// Stand-in for the host's interop assembly: the interfaces through which the host (the PDF
// application) calls a connector, written from their implementers (009's Connector, 019's
// ConnectorWrapper).
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [ComVisible(true)]
    [Guid("0B7F5D43-6A3E-4C59-9E4B-2D4C7E1F0A01")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDMSConnector
    {
        string ConnectorName { get; }
        int ParentWindow { set; }
        IPropertyPageHandler PropertyPageHandler { get; }
        void Init(object application, string LangCode);
        void Shutdown();
        void MenuGetNumberOfItems(out int num, out string menuTitle);
        void MenuGetMenuItem(int num, out int menuItemId, out string text, out string tooltip, out bool isPartOfToolbar, out CallbackType cbType, out int hIconBig, out int hIconSmall, out bool enabledWithoutDoc);
        bool MenuGetItemState(int menuItemId, string docId);
        void MenuAction(int menuItemId, string docId);
        void DocSelectFiles(SelectType type, int MenuIndex, out string[] docIds);
        void DocOpen(string docId, OpenMode mode);
        string DocGetLocalFile(string docId);
        string DocGetTitle(string docId);
        OpenMode DocGetOpenMode(string docId);
        void DocModified(string docId);
        void DocPrepareSave(string docId, int menuItemId, string[] docProperties, out string targetFileName);
        void DocSave(string docId, string targetFileName, out string newDocId);
        string DocAddNew(string sourceFile, string title, string[] docProperties);
        void DocClose(string docId, CloseReason reason);
        string FileIsFromDms(string localFile);
    }

    [ComVisible(true)]
    [Guid("0B7F5D43-6A3E-4C59-9E4B-2D4C7E1F0A02")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDMSConnector2
    {
        string DocAddNew2(int menuItemId, string sourceFile, string title, string[] docProperties);
        void HandleDocumentLink(string link, out string docId);
        void IsConnector64Bit(out bool bIs64Bit);
        void CancelDocSave(string docId, string saveFileName, out bool bCancel);
        void DocWillSave(string docId, string saveFileName);
        void DocDidSave(string docId, out bool bClearDirty);
        void FileIsToDms(string localFile, out string docId);
        void FindAndUpdate(string fileName, out string docId);
        void test_connection(string host, string username, string password, out string user_id);
    }
}

namespace DMSTesting
{
    [ComVisible(true)]
    [Guid("0B7F5D43-6A3E-4C59-9E4B-2D4C7E1F0A03")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDMSConnectorTest
    {
        void reset_dialogs(object dialogs_ptr);
        void add_server_entry(string server_url, string site, string lib_path, bool is_default, bool is_folder, bool is_secure, bool is_office365);
        void delete_server_entry(string host);
        void doc_get_properties(string docId, out string props);
        void doc_delete(string docId);
        void test_connection(string username, string password, out string user_id);
    }
}
