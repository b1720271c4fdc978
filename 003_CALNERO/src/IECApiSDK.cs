using System;
using EnterpriseConnectSDK;

namespace CALNERO
{
    public interface IECApiSDK
    {
        /// <summary>
        /// EnterpriseConnect passes IntPtr.Zero as the parent window.
        /// </summary>
        void Init(IntPtr parentWindow);
        bool CheckInstall();
        string GetPluginIDByItemID(string itemId);
        DocId DocIdFromLink(string link);
        DocId DocIdFromPath(string filePath);
        DocId[] OpenDlg(bool multiselect, string[] filters);
        ISaveContext SaveDlg(string initialFileName, string[] filters);
        ISaveContext SaveDlg(string initialFileName, string[] filters, DocId doc);
        DocId ExecuteSave(ISaveContext sc, string contentFilePath);
    }
}
