/*
 * Tracks one server document opened locally: its profile, its local file path, its open mode and a
 * state that moves from SELECTED to OPENED through Open and to DEFAULT through Close. The
 * constructors build a display title and a file name from the profile. Open assigns the local
 * path, either the caller's or a new one from the working folder or from a temp folder. Close
 * first calls regenerate_prf to refresh the profile data stored with the file from the server. It
 * may then delete the file, its .prf and its folder before resetting path, state and mode.
 */
using DmsNetCommon;
using Galtarix.PowerPDF.globals;
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace tordeVan
{
    public class Document
    {
        /// <summary>
        /// A fresh GUID per instance, so two Document objects for the same profile still differ by
        /// UniqueId; get_doc_unique_key instead keys on profile and host.
        /// </summary>
        protected string uniqueId_ = Guid.NewGuid().ToString();
        protected DOCSTATE state_ = DOCSTATE.SELECTED;
        protected PickedProfile profile_;
        protected string localFileName_;
        protected CServer server_;
        protected SaveasMode saveasMode_ = SaveasMode.NEWDOCUMENT;
        protected string title_;
        protected string name_;
        protected DMSConnector.OpenMode openMode_;
        protected bool modified_;
        /// <summary>
        /// Starts true. While set, Close may delete the local copy, and regenerate_prf writes both
        /// the stream and the .prf file even when the document is unmodified.
        /// </summary>
        private bool we_downloaded_ = true;

        private TraceSource_decorated log_;
        private const int LogID = 1;
        /// <summary>
        /// Set-only; when true, Close keeps the local files even where deletion would otherwise
        /// apply.
        /// </summary>
        private bool LocalSaveNoConn_;

        public CServer Server
        {
            get { return server_; }
        }

        public ischema Schema
        {
            get { return server_.Schema; }
        }

        public string UniqueId
        {
            get { return uniqueId_; }
        }

        public string LocalFileName
        {
            get { return localFileName_; }
        }

        public string Title
        {
            get
            {
                string s = string.Empty;
                if (!string.IsNullOrEmpty(localFileName_))
                {
                    // Appends a space and the read-only suffix when the local file has the
                    // read-only attribute; this is checked on every read, so the title follows
                    // attribute changes.
                    s = file_attributes.get_read_only(localFileName_) ? (" " + Properties.Resources.ReadOnlyPostfix) : string.Empty;
                }
                return title_ + s;
            }
        }

        public string Name
        {
            get { return name_; }
        }

        public DOCSTATE State
        {
            get { return state_; }
        }

        public DMSConnector.OpenMode OpenMode
        {
            get { return openMode_; }
            set { openMode_ = value; }
        }

        public DMSConnector.OpenMode RequestedOpenMode { get; set; }

        public SaveasMode SaveAsMode
        {
            get { return saveasMode_; }
            set { saveasMode_ = value; }
        }

        public string LibraryID
        {
            get { return profile_.LibraryID; }
        }

        public string DocID
        {
            get { return profile_.ID; }
        }

        public string Host
        {
            get { return server_.Host; }
        }

        public bool Modified
        {
            get { return modified_; }
            set { modified_ = value; }
        }

        public PickedProfile Profile
        {
            get { return profile_; }
            set { profile_ = value; }
        }
        public bool LocalSaveNoConn
        {
            set { LocalSaveNoConn_ = value; }
        }
        public bool Managed
        {
            get { return we_downloaded_; }
            set { we_downloaded_ = value; }
        }
        // Open new documents (select)
        public Document(TraceSource_decorated log, CServer server, PickedProfile pf, bool use_doc_num, DMSConnector.OpenMode reqmode)
        {
            profile_ = pf;
            server_ = server;
            RequestedOpenMode = reqmode;
            // Example: number 123, version 2, database DB and name Memo give "#123v2 <DB> - Memo"
            // with use_doc_num, otherwise "Memo(123.2)".
            title_ = use_doc_num ?
                string.Format("#{0}v{1} <{2}> - {3}", profile_.DocumentNumber, profile_.Version, profile_.Database, profile_.Name) :
                string.Format("{0}({1}.{2})", profile_.Name, profile_.DocumentNumber, profile_.Version);
            // Requires a non-null profile, since the title and the name both read its fields.
            name_ = generate_file_name(profile_);
            localFileName_ = "";
            log_ = log;
        }

        // Open new document (attach)
        public Document(TraceSource_decorated log, CServer server, DOCSTATE state, PickedProfile pf, bool use_doc_num, DMSConnector.OpenMode reqmode, string fileName)
            : this(log, server, pf, use_doc_num, reqmode)
        {
            // Used when the file is already on disk; a state other than SELECTED makes Open keep
            // this path.
            localFileName_ = fileName;
            state_ = state;
        }

        public void Open(TraceSource_decorated log, DMSConnector.OpenMode mode, string filename)
        {
            // Only a SELECTED document gets a path; an OPENED document keeps its path and can only
            // have its mode changed.
            if (state_ == DOCSTATE.SELECTED)
            {
                if (profile_ != null)
                {
                    // An empty filename asks the working folder for a new path built from the
                    // profile fields; a given filename is used as it is.
                    localFileName_ = string.IsNullOrEmpty(filename) ? working_folder.get_new_localfilename(log, profile_.Database, profile_.Workspace, profile_.Name, profile_.Extension, profile_.DocumentNumber, profile_.Version) : filename;
                }
                else
                {
                    localFileName_ = string.IsNullOrEmpty(filename) ? generate_temp_file(Name) : filename;
                }
                state_ = DOCSTATE.OPENED;
            }
            // The mode can be raised to read/write at any time, but other modes are taken only
            // while none is recorded, so a later read-only open does not downgrade a read/write
            // session.
            if (mode == DMSConnector.OpenMode.OPEN_READWRITE || openMode_ == DMSConnector.OpenMode.OPEN_NONE)
            {
                openMode_ = mode;
            }
        }

        //Remove file from local disk, state is set to DEFAULT
        public void Close()
        {
            if (!string.IsNullOrEmpty(localFileName_))
            {
                try
                {
                    // Runs before any deletion so the profile is refreshed while the file still
                    // exists.
                    regenerate_prf();
                    // Deletes when the ini switch asks for it or when the document is managed.
                    if (weldavo_inifile.DeleteOnClose() || we_downloaded_)
                    {
                        if (!LocalSaveNoConn_)
                        {
                            // Clears the read-only attribute first, since File.Delete fails on
                            // read-only files.
                            DmsNetCommon.file_attributes.set_read_write(localFileName_);
                            System.IO.File.Delete(localFileName_);
                            System.IO.File.Delete(System.IO.Path.ChangeExtension(localFileName_, ".prf"));
                            // Directory.Delete without recursion succeeds only on an empty folder;
                            // any exception here is swallowed by the catch below.
                            System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(localFileName_));
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Runs whether deletion succeeded or not, so Close leaves the document in
                    // DEFAULT with no path and mode OPEN_NONE.
                    localFileName_ = null;
                    state_ = DOCSTATE.DEFAULT;
                    openMode_ = DMSConnector.OpenMode.OPEN_NONE;
                }
            }
        }

        // Unique key for document snapshot in application state
        public string get_doc_unique_key()
        {
            // For example, ID "42" on host "srv" gives "42@srv".
            return profile_.ID + "@" + Host;
        }

        public void UpdateProfile(PickedProfile pf)
        {
            // Ignores a profile with a different ID, so a refresh cannot swap in another document.
            if (pf.ID == profile_.ID)
            {
                profile_ = pf;
            }
        }

        // update the currently-mapped local file's profile

        public void regenerate_prf()
        {
            log_.TraceEvent(TraceEventType.Warning, LogID, string.Format("PRF re-written: begin()"));
            try
            {
                if (!string.IsNullOrEmpty(localFileName_))
                {
                    CServer srv = Server;
                    string newprf = string.Empty;
                    // Without a connection newprf stays empty, and nothing is written.
                    if (srv.Connected)
                    {
                        newprf = srv.Handler.get_docproperties(srv, srv.CustomerID, LibraryID, DocID);
                    }
                    if (!string.IsNullOrEmpty(newprf))
                    {
                        // The stream write is skipped only when the document is neither modified
                        // nor managed.
                        if (modified_ || we_downloaded_) // even if not modified, update the ADS
                        {
                            // Writes the profile into the weldaVo.prf alternate data stream of the
                            // local file itself.
                            if (AlternateStreamHandler.PInvokeWin32Api.WriteAlternateStream(localFileName_, @"weldaVo.prf", newprf))
                            {
                                log_.TraceEvent(TraceEventType.Warning, LogID, string.Format(@"PRF-ADS rewritten:  {0}:weldaVo.prf:$DATA", localFileName_));
                            }
                            else
                            {
                                log_.TraceEvent(TraceEventType.Error, LogID, string.Format(@"PRF-ADS rewrite failed:  {0}:weldaVo.prf:$DATA", localFileName_));
                            }
                        }
                        string prf_file = System.IO.Path.ChangeExtension(localFileName_, ".prf");
                        // if the originals didn't come from a .prf, write it to disk anyway since the document may have been modified
                        if (we_downloaded_ || System.IO.File.Exists(prf_file))
                        {
                            System.IO.File.WriteAllText(prf_file, newprf);
                            log_.TraceEvent(TraceEventType.Warning, LogID, string.Format("PRF-NOMRAL also re-written: {0}", prf_file));
                        }
                    }
                }
            }
            catch
            {
            }
            // The end message is logged even when an exception was swallowed above.
            log_.TraceEvent(TraceEventType.Warning, LogID, string.Format("PRF re-written: end()"));
        }

        public static string generate_file_name(string name, string number, string version, string ext)
        {
            // For example, "Memo", "123", "2" and "pdf" give "Memo(123.2).pdf"; ext is expected
            // without its dot, or the result holds two dots.
            return string.Format("{0}({1}.{2}).{3}", name, number, version, ext);
        }

        public static string generate_file_name(PickedProfile pf)
        {
            return generate_file_name(pf.Name, pf.DocumentNumber, pf.Version, pf.Extension);
        }

        public static string generate_temp_file(string name)
        {
            //chars not allowed on the  header line: \ / : * ? < > | "
            string fp = string.Empty;
            // Replaces each invalid file name character with '_', so "a:b?.pdf" becomes
            // "a_b_.pdf".
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            // Each pass creates a new GUID-named folder under the recent-docs folder and takes the
            // name there if no such file exists yet; the loop repeats until one is free.
            do
            {
                string folder = Path.Combine(weldavo_globals.get_recent_docs_folder(weldavo_inifile.TempFolderPath()), Guid.NewGuid().ToString());
                string path = Path.Combine(folder, name);
                try
                {
                    Directory.CreateDirectory(folder);
                    if (!File.Exists(path))
                    {
                        fp = path;
                    }
                }
                catch
                {
                    // Any failure while creating the folder or checking the path ends the loop
                    // with this exception instead of retrying.
                    throw new System.ArgumentException("Cannot generate unique local filepath!");
                }
            }
            while (string.IsNullOrEmpty(fp));
            return fp;
        }
    }
}
