// Stand-in for the NetDocuments desktop client's COM classes, created by their ProgIds. They work
// over the local store (Store.cs); each operation raises its result event before it returns.
// The sign-in form and the open and save dialogs list the store on the console and read the
// choice from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NetDocuments.Client.COM.Interfaces;
using NetDocuments.Client.COM.Models;
using NetDocuments.Interfaces;

namespace NetDocuments.Client.COM
{
    [ComVisible(true)]
    [ProgId("NetDocuments.NdDocumentInfo")]
    public class NdDocumentInfo : IDocumentInfo
    {
        public string Cabinet { get; set; }
        public string CreatedBy { get; set; }
        public string FileName { get; set; }
        public string Identifier { get; set; }
        public DateTime LastModified { get; set; }
        public int Version { get; set; }
        public bool IsOfficialVersion { get; set; }
    }

    public class DocumentInfoCollection : List<IDocumentInfo>, IDocumentInfoCollection
    {
    }

    /// <summary>
    /// The arguments of every result event.
    /// </summary>
    public class EventArg : ILoginEventArg, ILogoutEventArg, ISelectEventArg, IProcessDocumentEventArg, IDownloadEventArg,
        ISaveEventArg, ICheckInEventArg, ISaveTargetSelectedEventArg, IDocumentImportedEventArg, IDocumentsImportFinishedEventArg,
        IEditProfileEventArg
    {
        public EventArg(ExtensibilityResult result) { Result = (int)result; }
        public int Result { get; set; }
        public string LoginId { get; set; }
        public string UserName { get; set; }
        public string RefreshToken { get; set; }
        public string AccessToken { get; set; }
        public DateTime ExpirationDate { get; set; }
        public IDocumentInfoCollection SelectedDocuments { get; set; }
        public string FilePath { get; set; }
        public IDocumentInfo DocumentInfo { get; set; }
        public bool IsReadOnly { get; set; }
        public string OriginalFileName { get; set; }
        public string SavedFileName { get; set; }
        public string SourceFileName { get; set; }
        public string DestinationFileName { get; set; }
        public string LocalFileName { get; set; }
        public ImportDocumentRequest ImportRequest { get; set; }
        public IDocumentInfoCollection ImportResult { get; set; }
        public string DocumentId { get; set; }
        public IProfileAttributesCollection ProfileAttributes { get; set; }
    }

    [ComVisible(true)]
    [ProgId("NetDocuments.AuthorizationContext")]
    public class AuthorizationContext : IAuthorizationContext
    {
        public event Action<object, ILoginEventArg> LoginResultEvent;
        public event Action<object, ILogoutEventArg> LogoutEvent;

        public bool IsAuthenticated { get; private set; }
        public string CurrentHostName { get { return Store.Setting("host"); } }
        public string NdOfficeUser { get { return Store.Setting("user"); } }

        /// <summary>
        /// The sign-in form: asks for the account's password; an empty answer cancels.
        /// </summary>
        public void Login(string title, string clientId, string clientSecret, int? parentWindowHandle, bool raiseEvent)
        {
            // Unlike the real client, which signs in against the NetDocuments service, this stub
            // checks the typed password against the account file in the store and ignores
            // clientId, clientSecret and parentWindowHandle.
            Console.WriteLine("NetDocuments sign-in: " + title);
            Console.WriteLine("password for " + NdOfficeUser + " at " + CurrentHostName + " (empty cancels):");
            string password = Console.ReadLine();
            EventArg arg;
            if (string.IsNullOrEmpty(password))
                arg = new EventArg(ExtensibilityResult.Canceled);
            else if (password != Store.Setting("password"))
                arg = new EventArg(ExtensibilityResult.Error);
            else
            {
                IsAuthenticated = true;
                // The sign-in id and both tokens are random values that nothing in this stub
                // checks, and the expiry is one hour from now; no service issues or refreshes
                // them.
                arg = new EventArg(ExtensibilityResult.Success)
                {
                    LoginId = Guid.NewGuid().ToString(),
                    UserName = NdOfficeUser,
                    AccessToken = Guid.NewGuid().ToString("N"),
                    RefreshToken = Guid.NewGuid().ToString("N"),
                    ExpirationDate = DateTime.Now.AddHours(1)
                };
            }
            Console.WriteLine("sign-in: " + (ExtensibilityResult)arg.Result);
            if (raiseEvent && LoginResultEvent != null)
                LoginResultEvent(this, arg);
        }

        public void Logout()
        {
            // Only the local flag is cleared here; no session with a service is ended.
            IsAuthenticated = false;
            if (LogoutEvent != null)
                LogoutEvent(this, new EventArg(ExtensibilityResult.Success));
        }
    }

    [ComVisible(true)]
    [ProgId("NetDocuments.ExtensibilityInformation")]
    public class ExtensibilityInformation
    {
    }

    [ComVisible(true)]
    [ProgId("ndOffice.ExtensibilityService")]
    public class ExtensibilityService : IExtensibilityService
    {
        public event Action<object, ISaveEventArg> SaveResultEvent;
        public event Action<object, ICheckInEventArg> CheckInResultEvent;
        public event Action<object, IProcessDocumentEventArg> CheckOutResultEvent;
        public event Action<object, IDownloadEventArg> DownloadResultEvent;
        public event Action<object, IDocumentImportedEventArg> DocumentImportedEvent;
        public event Action<object, IDocumentsImportFinishedEventArg> DocumentsImportFinishedEvent;
        public event Action<object, IEditProfileEventArg> EditProfileResultEvent;

        IAuthorizationContext context;

        bool Authorized { get { return context != null && context.IsAuthenticated; } }

        public void SetAuthorizationContext(IAuthorizationContext context) { this.context = context; }

        /// <summary>
        /// Saves a checked-out local file as a new version of its document.
        /// </summary>
        public void Save(string fileName, bool addToRecents, bool raiseEvent)
        {
            // addToRecents is ignored in this stub, as in Checkout and Download, because the stub
            // keeps no list of recent documents.
            string id = Authorized ? Store.CheckedOutAt(fileName) : null;
            var arg = new EventArg(id == null ? ExtensibilityResult.Error : ExtensibilityResult.Success);
            if (id != null)
            {
                arg.DocumentInfo = Store.AddVersion(id, fileName);
                arg.OriginalFileName = arg.SavedFileName = Path.GetFileName(fileName);
            }
            if (raiseEvent && SaveResultEvent != null)
                SaveResultEvent(this, arg);
        }

        public void Checkin(string filePath)
        {
            var arg = Authorized ? Store.CheckIn(filePath) : new EventArg(ExtensibilityResult.Error);
            if (CheckInResultEvent != null)
                CheckInResultEvent(this, arg);
        }

        public void Checkout(string id, int? version, bool addToRecents)
        {
            var arg = Authorized ? Store.CheckOut(id, version) : new EventArg(ExtensibilityResult.Error);
            if (CheckOutResultEvent != null)
                CheckOutResultEvent(this, arg);
        }

        public IDocumentInfo GetLocalDocumentInfo(string fullFileName)
        {
            string id = Authorized ? Store.CheckedOutAt(fullFileName) : null;
            return id == null ? null : Store.Info(id, null);
        }

        public void Download(string localFolderPath, string docId, int? version, bool addToRecents)
        {
            var arg = Authorized ? Store.Download(localFolderPath, docId, version) : new EventArg(ExtensibilityResult.Error);
            if (DownloadResultEvent != null)
                DownloadResultEvent(this, arg);
        }

        /// <summary>
        /// Stores each local file as a new document, or as a new version of the one named.
        /// </summary>
        public void Import(ImportDocumentsRequestCollection requests)
        {
            var imported = new DocumentInfoCollection();
            foreach (var request in requests)
            {
                NdDocumentInfo info = null;
                if (Authorized && File.Exists(request.LocalDocumentPath))
                    info = request.CreateNewVersion && Store.Info(request.DocumentId, null) != null
                        ? Store.AddVersion(request.DocumentId, request.LocalDocumentPath, request.MakeOfficial)
                        : Store.AddDocument(request.DocumentName ?? Path.GetFileName(request.LocalDocumentPath), request.CabinetId, request.LocalDocumentPath);
                if (info != null)
                    imported.Add(info);
                if (DocumentImportedEvent != null)
                    DocumentImportedEvent(this, new EventArg(info != null ? ExtensibilityResult.Success : ExtensibilityResult.Error)
                    { LocalFileName = request.LocalDocumentPath, ImportRequest = request, DocumentInfo = info });
            }
            if (DocumentsImportFinishedEvent != null)
                DocumentsImportFinishedEvent(this, new EventArg(imported.Count == requests.Count ? ExtensibilityResult.Success : ExtensibilityResult.Error)
                { ImportResult = imported });
        }

        /// <summary>
        /// The store keeps no profile attributes, so there is nothing to edit.
        /// </summary>
        public void EditProfile(string docId, IProfileAttributesCollection attributes)
        {
            if (EditProfileResultEvent != null)
                EditProfileResultEvent(this, new EventArg(ExtensibilityResult.Error) { DocumentId = docId, ProfileAttributes = attributes });
        }
    }

    [ComVisible(true)]
    [ProgId("NetDocuments.DocumentOpenDialog")]
    public class DocumentOpenDialog : IDocumentOpenDialog
    {
        public event Action<object, IProcessDocumentEventArg> OpenResultEvent;
        public event Action<object, ISelectEventArg> SelectResultEvent;

        IAuthorizationContext context;

        public void SetAuthorizationContext(IAuthorizationContext context) { this.context = context; }

        /// <summary>
        /// Lists the store and reads the chosen numbers or ids (one unless multi-selection);
        /// an empty answer cancels.
        /// </summary>
        DocumentInfoCollection Choose(string title, string button, bool multi)
        {
            var chosen = new DocumentInfoCollection();
            if (context == null || !context.IsAuthenticated)
                return chosen;
            // The title and button caption are only printed, and no file-type filter reaches this
            // method, so every stored document is listed whatever its extension.
            Console.WriteLine("NetDocuments: " + title);
            var docs = Store.Print();
            Console.WriteLine(button + ": " + (multi ? "numbers or ids, separated by spaces" : "a number or id") + " (empty cancels):");
            string answer = Console.ReadLine() ?? "";
            foreach (string word in answer.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var doc = Store.Choose(docs, word);
                if (doc != null && (multi || chosen.Count == 0))
                    chosen.Add(doc);
            }
            return chosen;
        }

        static ExtensibilityResult Outcome(IAuthorizationContext context, int count)
        {
            return context == null || !context.IsAuthenticated ? ExtensibilityResult.Error
                : count == 0 ? ExtensibilityResult.Canceled : ExtensibilityResult.Success;
        }

        public void Select(string dialogTitle, string selectButtonCaption, string fileTypes, bool supportMultiSelection, int? parentWindowHandle, bool raiseEvent, bool modal)
        {
            // parentWindowHandle and modal have no effect in this stub, since the choice is read
            // from standard input instead of a window.
            var chosen = Choose(dialogTitle, selectButtonCaption, supportMultiSelection);
            if (raiseEvent && SelectResultEvent != null)
                SelectResultEvent(this, new EventArg(Outcome(context, chosen.Count)) { SelectedDocuments = chosen });
        }

        /// <summary>
        /// Chooses as Select does and checks each chosen document out.
        /// </summary>
        public void Open(string navigationPath, string fileTypes, bool showBrowseLocal, bool allowMultiSelection, int? parentWindowHandle, bool raiseEvent, bool modal)
        {
            // showBrowseLocal is ignored, so no local file can be chosen, and navigationPath
            // serves only as the printed title.
            var chosen = Choose(navigationPath, "Open", allowMultiSelection);
            var results = chosen.Count == 0 ? new List<EventArg> { new EventArg(Outcome(context, 0)) }
                : chosen.Select(d => Store.CheckOut(d.Identifier, d.Version)).ToList();
            foreach (var arg in results)
                if (raiseEvent && OpenResultEvent != null)
                    OpenResultEvent(this, arg);
        }
    }

    [ComVisible(true)]
    [ProgId("NetDocuments.DocumentSaveDialog")]
    public class DocumentSaveDialog : IDocumentSaveDialog
    {
        public event Action<object, ISaveTargetSelectedEventArg> SaveTargetSelectedEvent;
        public event Action<object, ISaveEventArg> SaveAsResultEvent;

        IAuthorizationContext context;

        public void SetAuthorizationContext(IAuthorizationContext context) { this.context = context; }

        /// <summary>
        /// Lists the store and reads where to save: empty for a new document under the proposed
        /// name, another name for a new document under that name, + and a number or id for a new
        /// version of that document, or cancel. The caller writes the content to the
        /// destination that SaveTargetSelectedEvent gives; then it is stored.
        /// </summary>
        public void SaveAs(string fullFilePath, string supportedExtensions, string selectedExtension, string initialNavigationPath,
            string cabinetId, IProfileAttributesCollection attributes, string documentName, bool checkin, bool makeOfficial,
            string description, int? parentWindowHandle, bool raiseEvent, bool showBrowseLocal, bool modal)
        {
            // Only fullFilePath, selectedExtension, cabinetId, documentName and makeOfficial are
            // used; supportedExtensions, initialNavigationPath, attributes, checkin, description
            // and the window options are ignored by this stub.
            var result = Save(fullFilePath, selectedExtension, cabinetId, documentName, makeOfficial);
            if (raiseEvent && SaveAsResultEvent != null)
                SaveAsResultEvent(this, result);
        }

        EventArg Save(string fullFilePath, string extension, string cabinetId, string documentName, bool makeOfficial)
        {
            if (context == null || !context.IsAuthenticated)
                return new EventArg(ExtensibilityResult.Error);
            Func<string, string> withExtension = n => string.IsNullOrEmpty(extension) || n.EndsWith(extension, StringComparison.OrdinalIgnoreCase) ? n : n + extension;
            string name = withExtension(documentName ?? "");
            Console.WriteLine("NetDocuments: save " + name);
            var docs = Store.Print();
            Console.WriteLine("empty: new document " + name + "; a name: new document; + and a number or id: new version; cancel:");
            string answer = (Console.ReadLine() ?? "cancel").Trim();
            if (answer == "cancel")
                return new EventArg(ExtensibilityResult.Canceled);
            NdDocumentInfo version = answer.StartsWith("+") ? Store.Choose(docs, answer.Substring(1).Trim()) : null;
            if (answer.StartsWith("+") && version == null)
                return new EventArg(ExtensibilityResult.Error);
            if (answer != "" && version == null)
                name = withExtension(answer);
            string destination = Path.Combine(Path.GetTempPath(), "ndOffice", Guid.NewGuid().ToString(), version != null ? version.FileName : name);
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            try
            {
                if (SaveTargetSelectedEvent != null)
                    SaveTargetSelectedEvent(this, new EventArg(ExtensibilityResult.Success) { SourceFileName = fullFilePath, DestinationFileName = destination });
                if (!File.Exists(destination))
                    return new EventArg(ExtensibilityResult.Error);
                var info = version != null ? Store.AddVersion(version.Identifier, destination, makeOfficial)
                    : Store.AddDocument(name, cabinetId, destination);
                return new EventArg(ExtensibilityResult.Success)
                {
                    OriginalFileName = Path.GetFileName(fullFilePath ?? ""),
                    SavedFileName = info.FileName,
                    DocumentInfo = info
                };
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(destination), true);
            }
        }
    }
}
