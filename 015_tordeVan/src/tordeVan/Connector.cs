/*
 * Implements the host's connector and property-page interfaces over a shared set of servers. Each
 * document the host knows is a Document kept in documents_ under its UniqueId. DocSelectFiles,
 * DocSave, DocAddNew and FileIsFromDms add documents, and DocClose, a failed DocOpen, a
 * new-version or new-document DocSave, and Shutdown remove them. Opening is DocSelectFiles then
 * DocOpen, whose fetch makes the working file and downloads into it. Saving is DocPrepareSave,
 * which records the chosen profile in pending_saves_, then DocSave, which takes and removes that
 * entry. Init must run before the menu calls, since it builds menuItems_.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DmsNetCommon;
using DMSConnector;

namespace tordeVan
{
    /// <summary>
    /// The weldaVo Work connector that the host loads by its ProgId. A document picked on a Work
    /// server is copied to a local working file; saving sends it back as a new version, the
    /// original or a new document; a file that Work itself downloaded is recognised by its profile.
    /// The host knows each document by the Document's UniqueId.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("3E8A2C41-9B6D-4F07-A1C5-7D2E9F40B613")]
    [ProgId("tordeVan.Connector")]
    public class Connector : IDMSConnector, IPropertyPageHandler
    {
        /// <summary>
        /// Returned as ConnectorName, which MenuGetNumberOfItems also gives as the menu title.
        /// </summary>
        public const string connectorName = "weldaVo 10";
        private const int LogID = 1;
        // The cancel that the other connectors (GoogleDrive, HPTrim, NetDocuments) give the host.
        private const int CO_E_CANCELLED = -2147221492;

        /// <summary>
        /// The string arguments are names of resource strings (MenuOpen, MenuOpenTooltip and so
        /// on), read through ResourceLoader when Init builds menuItems_.
        /// </summary>
        private static readonly MenuItemDefinition[] menuDefinitions =
        {
            new MenuItemDefinition(ItemId.Open, "MenuOpen", "MenuOpenTooltip", true, CallbackType.CALLBACK_OPEN, null, null, null, null, null, null, true),
            new MenuItemDefinition(ItemId.Save, "MenuSave", "MenuSaveTooltip", true, CallbackType.CALLBACK_SAVE, null, null, null, null, null, null, false),
            new MenuItemDefinition(ItemId.DocProps, "MenuDocProps", "MenuDocPropsTooltip", false, CallbackType.CALLBACK_MENUITEM, null, null, null, null, null, null, false),
        };

        /// <summary>
        /// Every document the host holds an id for. An id missing from here makes most calls return
        /// empty values or do nothing.
        /// </summary>
        protected Dictionary<string, Document> documents_ = new Dictionary<string, Document>();
        // the profile that DocPrepareSave picked and DocSave sends the file to, by document
        protected Dictionary<string, PickedProfile> pending_saves_ = new Dictionary<string, PickedProfile>();
        protected TraceSource_decorated log_ = new TraceSource_decorated("tordeVan");
        protected server_handler sh_;
        protected weldaVo_UI ui_ = new weldaVo_UI();
        protected server_collection servers_;
        protected MenuItemList menuItems_;
        protected PropertySheet page_;
        /// <summary>
        /// Guards Init, so a second Init before Shutdown keeps the existing menu and servers.
        /// </summary>
        private bool initialized_;

        public Connector()
        {
            // servers_ is built on the same log_, sh_ and ui_ instances the connector itself uses.
            sh_ = new server_handler(log_);
            servers_ = new server_collection(log_, sh_, ui_);
        }

        /// <summary>
        /// The ProgId of a connector class, under which its settings are kept.
        /// </summary>
        public static string GetProgId(Type type)
        {
            // A type without a ProgId attribute gets its full type name instead.
            var attr = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
            return attr != null ? attr.Value : type.FullName;
        }

        /// <summary>
        /// Whether a document of the server (by host) is open, so that the server can't be removed.
        /// </summary>
        public bool HasOpenedDocumentsFromServer(string host)
        {
            // HasFlag counts a state that holds OPENED among other flags, and the host name is
            // compared without regard to case.
            return documents_.Values.Any(d => d.State.HasFlag(DOCSTATE.OPENED) && string.Compare(d.Host, host, true) == 0);
        }

        #region IDMSConnector
        public string ConnectorName
        {
            get { return connectorName; }
        }

        public int ParentWindow
        {
            set { ui_.Owner = new WindowWrapper((IntPtr)value); }
        }

        public IPropertyPageHandler PropertyPageHandler
        {
            get { return this; }
        }

        public void Init(object application, string LangCode)
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, string.Format("Init('{0}', '{1}')", application, LangCode));
            if (!initialized_)
            {
                // Runs before MenuItemList.Create, whose texts come from the resources.
                Langs.initialize_culture(LangCode);
                menuItems_ = MenuItemList.Create(menuDefinitions, new ResourceLoader());
                servers_.init();
                initialized_ = true;
            }
        }

        public void Shutdown()
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, "Shutdown()");
            // Every document is closed before the dictionary is cleared. Pending saves are dropped
            // too, so a later DocSave finds nothing and returns.
            foreach (Document doc in documents_.Values)
            {
                doc.Close();
            }
            documents_.Clear();
            pending_saves_.Clear();
            servers_.Dispose();
            // Resetting the flag lets a later Init rebuild the menu and call servers_.init again.
            initialized_ = false;
        }

        public void MenuGetNumberOfItems(out int num, out string menuTitle)
        {
            // menuItems_ exists only after Init. Before that, this throws a
            // NullReferenceException.
            num = menuItems_.Count;
            menuTitle = ConnectorName;
        }

        public void MenuGetMenuItem(int num, out int menuItemId, out string text, out string tooltip, out bool isPartOfToolbar, out CallbackType cbType, out int hIconBig, out int hIconSmall, out bool enabledWithoutDoc)
        {
            // num is a zero-based position in menuItems_, and anything outside 0 to Count-1
            // throws.
            if (num < 0 || num >= menuItems_.Count)
            {
                throw new ArgumentOutOfRangeException("num");
            }
            DmsNetCommon.MenuItem item = menuItems_[num];
            menuItemId = item.menuItemId;
            text = item.text;
            tooltip = item.tooltip;
            isPartOfToolbar = item.isPartOfToolbar;
            cbType = item.cbType;
            hIconBig = item.hIconBig.ToInt32();
            hIconSmall = item.hIconSmall.ToInt32();
            enabledWithoutDoc = item.enabledWithoutDoc;
        }

        /// <summary>
        /// Open is always there; saving and the properties need a document of this connector.
        /// </summary>
        public bool MenuGetItemState(int menuItemId, string docId)
        {
            // A null, empty or unknown docId makes find return null, so only Open is enabled for
            // it.
            return menuItemId == (int)ItemId.Open || find(docId) != null;
        }

        public void MenuAction(int menuItemId, string docId)
        {
            // Only DocProps is handled here. Any other item id, or a docId not in documents_, is
            // ignored.
            Document doc = find(docId);
            if (menuItemId == (int)ItemId.DocProps && doc != null)
            {
                // doc.Server is cast directly, so it must be an IWServer. The address passed is
                // its Url followed by the session's WebUrlPrefix.
                var server = (IWServer)doc.Server;
                ui_.ShowDocProperties(server.Url + server.Session.WebUrlPrefix, doc.DocID, server.Authtoken);
            }
        }

        public void DocSelectFiles(SelectType type, int MenuIndex, out string[] docIds)
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, string.Format("DocSelectFiles({0}, {1})", type, MenuIndex));
            // docIds stays null when no server is usable or nothing is picked.
            docIds = null;
            CServer server = connected_server(servers_.get_default_server());
            if (server == null)
            {
                return;
            }
            bool is_readonly;
            // Multiple selection is allowed unless type has SELECT_SINGLE_FILE. The third argument
            // is true only when the ini file has a PDF open filter.
            List<PickedProfile> picked = ui_.PickFiles(servers_, (type & SelectType.SELECT_SINGLE_FILE) == 0, !string.IsNullOrEmpty(weldavo_inifile.PDFOpenFilter()), false, out is_readonly);
            if (picked == null || picked.Count == 0)
            {
                return;
            }
            // The RegSet DocId setting is read once and applied to every document made in this
            // call.
            bool use_doc_num = new PropertySheet.RegSet().DocId;
            var ids = new List<string>();
            foreach (PickedProfile pf in picked)
            {
                // All picked documents get the same open mode, from the single is_readonly answer.
                var doc = new Document(log_, server, pf, use_doc_num, is_readonly ? OpenMode.OPEN_READONLY : OpenMode.OPEN_READWRITE);
                // Dictionary.Add throws on a UniqueId that is already present.
                documents_.Add(doc.UniqueId, doc);
                ids.Add(doc.UniqueId);
            }
            docIds = ids.ToArray();
        }

        /// <summary>
        /// Fetches a selected document into its working file; the open mode the host asks for wins
        /// over the one asked for at selection.
        /// </summary>
        public void DocOpen(string docId, OpenMode mode)
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, string.Format("DocOpen('{0}', {1})", docId, mode));
            Document doc = find(docId);
            if (doc == null)
            {
                return;
            }
            // A document past the selected state is opened again in the host's mode with no file
            // name, and nothing is downloaded.
            if (doc.State != DOCSTATE.SELECTED)
            {
                doc.Open(log_, mode, null);
                return;
            }
            // OPEN_NONE from the host means the mode stored at selection, RequestedOpenMode, is
            // used. A read-only pick opened with OPEN_NONE is therefore fetched read-only.
            if (!fetch(doc, mode == OpenMode.OPEN_NONE ? doc.RequestedOpenMode : mode))
            {
                // fetch has already closed the document. Removing it and throwing the cancel code
                // makes the open fail for the host, and the id is unknown to every later call.
                documents_.Remove(docId);
                throw new COMException("Operation cancelled", CO_E_CANCELLED);
            }
        }

        public string DocGetLocalFile(string docId)
        {
            Document doc = find(docId);
            // Unknown or closed ids give an empty string here rather than an exception, as
            // DocGetTitle does; DocGetOpenMode gives OPEN_NONE.
            return doc != null ? doc.LocalFileName : string.Empty;
        }

        public string DocGetTitle(string docId)
        {
            Document doc = find(docId);
            return doc != null ? doc.Title : string.Empty;
        }

        public OpenMode DocGetOpenMode(string docId)
        {
            Document doc = find(docId);
            return doc != null ? doc.OpenMode : OpenMode.OPEN_NONE;
        }

        public void DocModified(string docId)
        {
            Document doc = find(docId);
            if (doc != null)
            {
                // Only marks the document. Nothing reaches a server until DocPrepareSave and
                // DocSave.
                doc.Modified = true;
            }
        }

        /// <summary>
        /// Asks how to save (a new version, the original, a new document), has the server make the
        /// new version or profile, and gives the host the file to write.
        /// </summary>
        public void DocPrepareSave(string docId, int menuItemId, string[] docProperties, out string targetFileName)
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, string.Format("DocPrepareSave('{0}', {1})", docId, menuItemId));
            targetFileName = string.Empty;
            // Any earlier entry is dropped first, so a cancelled dialog or failed pick leaves
            // nothing stale for DocSave. The null guard keeps Remove from throwing on a null key.
            pending_saves_.Remove(docId ?? string.Empty);
            Document doc = find(docId);
            if (doc == null || connected_server(doc.Server) == null)
            {
                return;
            }
            // Saving to the original is offered only for a read-write document, and only when the
            // ini file doesn't force new documents.
            bool to_original = doc.OpenMode == OpenMode.OPEN_READWRITE && !weldavo_inifile.GetForceNewDocument();
            SAVEASOPTION sao;
            if (ui_.ShowSaveAsOptions(doc.Title, to_original, to_original, out sao) != DialogResult.OK)
            {
                return;
            }
            // Cast by numeric value between the two enums. DocSave reads SaveAsMode to tell a
            // replacement from a new version or document.
            doc.SaveAsMode = (SaveasMode)sao;
            PickedProfile pf;
            switch (sao)
            {
                case SAVEASOPTION.SA_NEWVERSION:
                    pf = ui_.PickNewVersion(servers_, doc.Host, doc.DocID, doc.Profile.Extension);
                    break;
                case SAVEASOPTION.SA_REPLACEORIGINAL:
                    pf = doc.Profile;
                    break;
                // Any other option, a new document included, picks a fresh profile from the
                // current profile's name and extension. A null picker result gives a null profile.
                default:
                    Tuple<PickedProfile, string> np = ui_.PickNewProfile(servers_, doc.Profile.Name, doc.Profile.Extension, null);
                    pf = np != null ? np.Item1 : null;
                    break;
            }
            // A profile without an ID gets no pending entry, and targetFileName stays empty.
            if (pf == null || string.IsNullOrEmpty(pf.ID))
            {
                return;
            }
            pending_saves_[docId] = pf;
            // Replacing writes over the existing working file. Other modes get a new local name
            // from the picked profile's database, workspace, name, number and version, keeping the
            // document's extension.
            targetFileName = sao == SAVEASOPTION.SA_REPLACEORIGINAL ? doc.LocalFileName :
                working_folder.get_new_localfilename(log_, pf.Database, pf.Workspace, pf.Name, doc.Profile.Extension, pf.DocumentNumber, pf.Version);
        }

        /// <summary>
        /// Sends the written file to the profile that DocPrepareSave picked. A new version or a new
        /// document takes the place of the saved one: its id goes back to the host.
        /// </summary>
        public void DocSave(string docId, string targetFileName, out string newDocId)
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, string.Format("DocSave('{0}', '{1}')", docId, targetFileName));
            newDocId = null;
            Document doc = find(docId);
            PickedProfile pf;
            // Without an entry from a completed DocPrepareSave for this id, nothing is sent and
            // newDocId stays null.
            if (doc == null || !pending_saves_.TryGetValue(docId, out pf))
            {
                return;
            }
            // Removed before the upload, so a failed upload needs a fresh DocPrepareSave before
            // another attempt.
            pending_saves_.Remove(docId);
            // A new profile is made on the server that the picker had current: the default one.
            CServer server = doc.SaveAsMode == SaveasMode.NEWDOCUMENT ? servers_.get_default_server() ?? doc.Server : doc.Server;
            PickedProfile saved;
            // Any exception from the upload is logged and shown, and the method returns with the
            // document unchanged and newDocId null.
            try
            {
                saved = new PickedProfile(sh_.upload(server, pf.Database, pf.ID, targetFileName));
            }
            catch (Exception e)
            {
                log_.TraceEvent(TraceEventType.Error, LogID, "DocSave(): " + e.Message);
                ui_.ShowLocalizedMessage("MsgUploadFailed", pf.Name, e.Message, MessageBoxIcon.Error);
                return;
            }
            // A replacement keeps the same id: only the profile is refreshed and the modified mark
            // cleared.
            if (doc.SaveAsMode == SaveasMode.REPLACEORIGINAL)
            {
                doc.UpdateProfile(saved);
                doc.Modified = false;
                return;
            }
            // The new document takes over the file the host has just written, so it starts opened
            // on targetFileName.
            var newdoc = new Document(log_, server, DOCSTATE.OPENED, saved, new PropertySheet.RegSet().DocId, OpenMode.OPEN_READWRITE, targetFileName);
            newdoc.Open(log_, OpenMode.OPEN_READWRITE, targetFileName);
            documents_.Add(newdoc.UniqueId, newdoc);
            newDocId = newdoc.UniqueId;
            // The old document is closed and removed only after the new one is registered.
            doc.Close();
            documents_.Remove(docId);
        }

        /// <summary>
        /// Stores a local file as a new document in a profile picked on the default server.
        /// </summary>
        public string DocAddNew(string sourceFile, string title, string[] docProperties)
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, string.Format("DocAddNew('{0}', '{1}')", sourceFile, title));
            // Returns null when the default server is missing or can't be signed in to.
            CServer server = connected_server(servers_.get_default_server());
            if (server == null)
            {
                return null;
            }
            // The extension goes without its dot, so "report.docx" gives "docx", and a file with
            // no extension gives an empty string. Only Item1 of the result is used.
            Tuple<PickedProfile, string> np = ui_.PickNewProfile(servers_, title, Path.GetExtension(sourceFile).TrimStart('.'), null);
            if (np == null || np.Item1 == null)
            {
                return null;
            }
            PickedProfile saved;
            try
            {
                // sourceFile itself is sent. On failure the error is shown and null returned with
                // nothing registered.
                saved = new PickedProfile(sh_.upload(server, np.Item1.Database, np.Item1.ID, sourceFile));
            }
            catch (Exception e)
            {
                ui_.ShowLocalizedMessage("MsgUploadFailed", title, e.Message, MessageBoxIcon.Error);
                return null;
            }
            // the user's own file stays where it is when the document is closed
            var doc = new Document(log_, server, DOCSTATE.OPENED, saved, new PropertySheet.RegSet().DocId, OpenMode.OPEN_READWRITE, sourceFile) { Managed = false };
            doc.Open(log_, OpenMode.OPEN_READWRITE, sourceFile);
            documents_.Add(doc.UniqueId, doc);
            return doc.UniqueId;
        }

        public void DocClose(string docId, DMSConnector.CloseReason reason)
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, string.Format("DocClose('{0}', {1})", docId, reason));
            Document doc = find(docId);
            if (doc != null)
            {
                // Unknown ids are ignored, and the reason is only logged. Closing also drops any
                // pending save, so a later DocSave for this id does nothing.
                doc.Close();
                documents_.Remove(docId);
                pending_saves_.Remove(docId);
            }
        }

        /// <summary>
        /// A file that weldaVo Work downloaded (its profile beside it) becomes a document of its
        /// server again; when the server has a newer version, the user may open that instead.
        /// </summary>
        public string FileIsFromDms(string localFile)
        {
            log_.TraceEvent(TraceEventType.Verbose, LogID, string.Format("FileIsFromDms('{0}')", localFile));
            prf_content prf;
            try
            {
                // Any exception while reading the profile means the file isn't taken as a server
                // document, and null is returned.
                prf = new PRF_handler(log_).GetPRFInfo(localFile);
            }
            catch (Exception e)
            {
                log_.TraceEvent(TraceEventType.Warning, LogID, "FileIsFromDms(): " + e.Message);
                return null;
            }
            if (prf == null || prf.url_ == null)
            {
                return null;
            }
            // Servers are matched by the URL's host with tell set to false, so a file from an
            // unknown or unreachable server returns null without a message.
            CServer server = connected_server(servers_.get_server(prf.url_.Host), false);
            if (server == null)
            {
                return null;
            }
            // An empty ID in the fetched properties ends the check with null.
            var pf = new PickedProfile(sh_.get_docproperties(server, server.CustomerID, prf.libraryID_, prf.docID_));
            if (string.IsNullOrEmpty(pf.ID))
            {
                return null;
            }
            bool use_doc_num = new PropertySheet.RegSet().DocId;
            var latest = new PickedProfile(sh_.get_latest_version(server, pf.Database, pf.ID));
            int latest_version;
            // Only a numeric latest version above the profile's version asks the user. Profile
            // version 3 with latest "5" asks, while latest "3" or a non-numeric value goes on to
            // the local file.
            if (int.TryParse(latest.Version, out latest_version) && latest_version > prf.version_)
            {
                switch (ui_.AskOpenFromServer(server.Host, prf.name_, prf.version_.ToString(), latest.Version))
                {
                    // Yes opens the newest version in a fresh working file instead, and a failed
                    // download returns null.
                    case DialogResult.Yes:
                        var newest = new Document(log_, server, latest, use_doc_num, OpenMode.OPEN_READWRITE);
                        if (!fetch(newest, OpenMode.OPEN_READWRITE))
                        {
                            return null;
                        }
                        documents_.Add(newest.UniqueId, newest);
                        return newest.UniqueId;
                    // No falls through to the local file. Any other answer, such as Cancel,
                    // returns null.
                    case DialogResult.No:
                        break;
                    default:
                        return null;
                }
            }
            // The file's read-only attribute decides the mode, so a file that fetch marked
            // read-only reopens read-only.
            OpenMode mode = file_attributes.get_read_only(localFile) ? OpenMode.OPEN_READONLY : OpenMode.OPEN_READWRITE;
            var doc = new Document(log_, server, DOCSTATE.OPENED, pf, use_doc_num, mode, localFile) { Managed = false };
            doc.Open(log_, mode, localFile);
            documents_.Add(doc.UniqueId, doc);
            return doc.UniqueId;
        }
        #endregion

        #region IPropertyPageHandler
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Each call builds a new PropertySheet and keeps only the latest in page_. Its window is
        /// reparented into the host's, and its own handle is returned.
        /// </summary>
        public int Create(int parenthWnd)
        {
            page_ = new PropertySheet(this, servers_, sh_, ui_);
            SetParent(page_.Handle, (IntPtr)parenthWnd);
            return page_.Handle.ToInt32();
        }

        public void CheckData(int hWnd)
        {
            PropertySheet sheet = sheet_of(hWnd);
            if (sheet != null)
            {
                sheet.CheckData();
            }
        }

        public void UpdateData(int hWnd)
        {
            PropertySheet sheet = sheet_of(hWnd);
            if (sheet != null)
            {
                sheet.UpdateData(hWnd);
            }
        }

        public void ShowHelp(int hWnd)
        {
            PropertySheet sheet = sheet_of(hWnd);
            if (sheet != null)
            {
                sheet.ShowHelp();
            }
        }

        /// <summary>
        /// The host hands back the page's own window or the window it put the page in.
        /// </summary>
        private PropertySheet sheet_of(int hWnd)
        {
            // page_ is matched only while it isn't disposed and still has a parent. Otherwise null
            // is returned, and CheckData, UpdateData and ShowHelp do nothing.
            PropertySheet sheet = PropertySheet.GetSheet(hWnd);
            if (sheet == null && page_ != null && !page_.IsDisposed && page_.Parent != null && page_.Parent.Handle == (IntPtr)hWnd)
            {
                sheet = page_;
            }
            return sheet;
        }
        #endregion

        private Document find(string docId)
        {
            Document doc = null;
            // Null or empty ids are rejected before TryGetValue, which throws on a null key.
            if (!string.IsNullOrEmpty(docId))
            {
                documents_.TryGetValue(docId, out doc);
            }
            return doc;
        }

        /// <summary>
        /// The server, signed in (asking for it when needed); null, after telling the user, when
        /// there is no server or it can't be signed in to.
        /// </summary>
        private CServer connected_server(CServer server, bool tell = true)
        {
            if (server == null)
            {
                if (tell)
                {
                    ui_.ShowLocalizedMessage("MsgNoServer", MessageBoxIcon.Information);
                }
                return null;
            }
            if (!server.Connected)
            {
                try
                {
                    // The returned object replaces server, so the caller gets whatever
                    // make_connection gives back. Exceptions are only logged.
                    server = sh_.make_connection(servers_, server);
                }
                catch (Exception e)
                {
                    log_.TraceEvent(TraceEventType.Error, LogID, "make_connection(): " + e.Message);
                }
                // If make_connection threw, server is still the original unconnected object, and
                // this check turns that into null.
                if (!server.Connected)
                {
                    IWServer iws = server as IWServer;
                    if (tell)
                    {
                        // The detail text comes from the IWServer session's LastError when there
                        // is one, else an empty string.
                        ui_.ShowLocalizedMessage("MsgConnectFailed", server.Host, iws != null && iws.Session != null ? iws.Session.LastError : string.Empty, MessageBoxIcon.Error);
                    }
                    return null;
                }
            }
            return server;
        }

        /// <summary>
        /// Opens the document into a new working file and downloads its content there; on failure
        /// the user is told and the document closed.
        /// </summary>
        private bool fetch(Document doc, OpenMode mode)
        {
            // Open comes first so that LocalFileName is set before the download writes to it.
            doc.Open(log_, mode, null);
            try
            {
                sh_.download(doc.Server, doc.LibraryID, doc.DocID, doc.LocalFileName);
            }
            catch (Exception e)
            {
                log_.TraceEvent(TraceEventType.Error, LogID, "download: " + e.Message);
                ui_.ShowLocalizedMessage("MsgDownloadFailed", doc.Profile.Name, e.Message, MessageBoxIcon.Error);
                // Removal is left to the caller: DocOpen removes the id, and FileIsFromDms never
                // added it.
                doc.Close();
                return false;
            }
            if (doc.OpenMode == OpenMode.OPEN_READONLY)
            {
                // The attribute and the profile are applied only after a successful download.
                file_attributes.set_read_only(doc.LocalFileName);
            }
            new PRF_handler(log_).AddPRFToDownloadedFile(doc);
            return true;
        }

        /// <summary>
        /// The menu texts from the connector's resources.
        /// </summary>
        private class ResourceLoader : IResourceLoader
        {
            public string GetString(string resName)
            {
                // A name with no resource gives null.
                return Properties.Resources.ResourceManager.GetString(resName, Properties.Resources.Culture);
            }

            public Bitmap GetBitmap(string resName)
            {
                // Every menu item gets a null bitmap.
                return null;
            }
        }
    }
}
