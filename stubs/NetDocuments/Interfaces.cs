// Stand-in for the NetDocuments desktop client's COM extensibility API: the result codes and the
// interfaces that 012's executors and subscribers call, written from those callers.
using System;
using System.Collections;
using NetDocuments.Client.COM.Models;

namespace NetDocuments.Client.COM
{
    /// <summary>
    /// The result code of every operation. 012 names success Success, 010 names it OK.
    /// </summary>
    public enum ExtensibilityResult
    {
        Success = 0,
        OK = Success,
        Error = 1,
        Canceled = 2,
        NoEncoding = 3
    }
}

namespace NetDocuments.Client.COM.Interfaces
{
    public interface IDocumentInfo
    {
        string Cabinet { get; }
        string CreatedBy { get; }
        string FileName { get; }
        string Identifier { get; }
        DateTime LastModified { get; }
        int Version { get; }
        bool IsOfficialVersion { get; }
    }

    public interface IDocumentInfoCollection : IEnumerable
    {
        int Count { get; }
        IDocumentInfo this[int index] { get; }
    }

    /// <summary>
    /// This collection has no members in this stub, so no profile attribute can be read or set
    /// through it; the stub code in Client.cs only passes it along.
    /// </summary>
    public interface IProfileAttributesCollection
    {
    }

    public interface IAuthorizationContext
    {
        bool IsAuthenticated { get; }
        void Login(string title, string clientId, string clientSecret, int? parentWindowHandle, bool raiseEvent);
    }

    public interface IExtensibilityService
    {
        void SetAuthorizationContext(IAuthorizationContext context);
        void Save(string fileName, bool addToRecents, bool raiseEvent);
        void Checkin(string filePath);
        void Checkout(string id, int? version, bool addToRecents);
        IDocumentInfo GetLocalDocumentInfo(string fullFileName);
        void Download(string localFolderPath, string docId, int? version, bool addToRecents);
        void Import(ImportDocumentsRequestCollection requests);
        void EditProfile(string docId, IProfileAttributesCollection attributes);
    }

    public interface IDocumentOpenDialog
    {
        void SetAuthorizationContext(IAuthorizationContext context);
        void Open(string navigationPath, string fileTypes, bool showBrowseLocal, bool allowMultiSelection, int? parentWindowHandle, bool raiseEvent, bool modal);
        void Select(string dialogTitle, string selectButtonCaption, string fileTypes, bool supportMultiSelection, int? parentWindowHandle, bool raiseEvent, bool modal);
    }

    public interface IDocumentSaveDialog
    {
        void SetAuthorizationContext(IAuthorizationContext context);
        void SaveAs(string fullFilePath, string supportedExtensions, string selectedExtension, string initialNavigationPath,
            string cabinetId, IProfileAttributesCollection attributes, string documentName, bool checkin, bool makeOfficial,
            string description, int? parentWindowHandle, bool raiseEvent, bool showBrowseLocal, bool modal);
    }

    public interface IContainersDialog
    {
        void SetAuthorizationContext(IAuthorizationContext context);
        void ShowContainerSelectionDialog(string dialogTitle, string selectButtonCaption, string cabinetId, IProfileAttributesCollection attributes,
            string initialNavigationPath, bool showProfileAttribute, int? parentWindowHandle, bool raiseEvent);
        void ShowAddFavoriteWorkspaceDialog(string cabinetId, int? parentWindowHandle, bool raiseEvent);
    }

    public interface IEditProfileDialog
    {
        void SetAuthorizationContext(IAuthorizationContext context);
        void Show(string docId, IProfileAttributesCollection attributes, object parentWindowHandle, bool raiseEvent);
    }

    public interface IProfileAttributesDialog
    {
        void SetAuthorizationContext(IAuthorizationContext context);
        void Show(string cabinetId, IProfileAttributesCollection attributes, bool showProfileTemplates,
            bool workspaceOrganizingAttributesOnly, object parentWindowHandle, bool raiseEvent);
    }

    // Event arguments: Result is an ExtensibilityResult as int.
    public interface ILoginEventArg
    {
        int Result { get; }
        string LoginId { get; }
        string UserName { get; }
        string RefreshToken { get; }
        string AccessToken { get; }
        DateTime ExpirationDate { get; }
    }

    public interface ILogoutEventArg
    {
    }

    public interface ISelectEventArg
    {
        int Result { get; }
        IDocumentInfoCollection SelectedDocuments { get; }
    }

    public interface IProcessDocumentEventArg
    {
        int Result { get; }
        string FilePath { get; }
        IDocumentInfo DocumentInfo { get; }
        bool IsReadOnly { get; }
    }

    public interface IDownloadEventArg
    {
        int Result { get; }
        string FilePath { get; }
        IDocumentInfo DocumentInfo { get; }
    }

    public interface ISaveEventArg
    {
        int Result { get; }
        string OriginalFileName { get; }
        string SavedFileName { get; }
        IDocumentInfo DocumentInfo { get; }
    }

    public interface ICheckInEventArg
    {
        int Result { get; }
    }

    public interface ISaveTargetSelectedEventArg
    {
        string SourceFileName { get; }
        string DestinationFileName { get; }
    }

    public interface IDocumentImportedEventArg
    {
        int Result { get; }
        string LocalFileName { get; }
        ImportDocumentRequest ImportRequest { get; }
    }

    public interface IDocumentsImportFinishedEventArg
    {
        int Result { get; }
        IDocumentInfoCollection ImportResult { get; }
    }

    public interface IEditProfileEventArg
    {
        int Result { get; }
        string DocumentId { get; }
        IProfileAttributesCollection ProfileAttributes { get; }
    }

    public interface IContainerSelectionResultEventArg
    {
        int Result { get; }
        string CabinetId { get; }
        string ContainerId { get; }
        string ContainerPath { get; }
        IProfileAttributesCollection ProfileAttributes { get; }
    }

    public interface IAddFavoriteWorkspaceResultEventArg
    {
        int Result { get; }
        string WorkspaceId { get; }
        IProfileAttributesCollection Attributes { get; }
    }

    public interface IProfileSelectionEventArg
    {
        int Result { get; }
        IProfileAttributesCollection ProfileAttributes { get; }
    }
}

namespace NetDocuments.Client.COM.Models
{
    public class ImportDocumentRequest
    {
        public string LocalDocumentPath { get; set; }
        public string CabinetId { get; set; }
        public string ContainerId { get; set; }
        public string DocumentName { get; set; }
        public string DocumentId { get; set; }
        public int? DocumentVersion { get; set; }
        public bool CreateNewVersion { get; set; }
        public bool MakeOfficial { get; set; }
        public Interfaces.IProfileAttributesCollection ProfileAttributes { get; set; }
        public bool Checkout { get; set; }
        public bool AddToRecents { get; set; }

        public override string ToString()
        {
            return DocumentName + " (" + LocalDocumentPath + ")";
        }
    }

    public class ImportDocumentsRequestCollection : System.Collections.Generic.List<ImportDocumentRequest>
    {
    }
}
