/*
 * Wraps a TRIMSDK records database behind ILorreLor so callers can pick, download, upload, create,
 * inspect and check out documents named by a DocId, which pairs a record number with a database
 * id. Most public methods first call EnsureDB with the DocId's database id. EnsureDB reuses, swaps
 * or lazily opens the single Database cached in the db field, and the method then fetches the
 * record by number with GetRecord. Every dialog gets the handle in ParentWindow as its owner. The
 * three path lookups work differently: DocIdFromPath and DocIdFromPathFail disconnect the cached
 * database and connect to each listed database in turn, while DocIdFromPath2 searches only the
 * default connection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using TRIMSDK;

namespace HPTrim
{
    public class LorreLor : ILorreLor
    {
        /// <summary>
        /// Static, so one trace source and its listeners are shared by every instance; SetLog
        /// reconfigures logging for all of them at once.
        /// </summary>
        private static TraceSource Log = new TraceSource("LorreLor");
        /// <summary>
        /// Event id passed with every trace call in this class.
        /// </summary>
        private const int LogID = 1;

        /// <summary>
        /// The one cached connection reused across calls; only EnsureDB and Connect replace it, and
        /// it stays null until the first call that needs a database.
        /// </summary>
        private Database db;
        private TRIMSDK.Database dataBase { get { return db; } set { db = value; } }

        /// <summary>
        /// Holds the search built by the most recent OpenDlg call; it is not read anywhere else
        /// here.
        /// </summary>
        private RecordSearch recordSearch;

        /// <summary>
        /// Native owner window for all dialogs shown by this class.
        /// </summary>
        private IntPtr parentWindow;
        public IntPtr ParentWindow { get { return parentWindow; } set { parentWindow = value; } }

        /// <summary>
        /// Narrows the handle to int the same way every dialog call does; in a 64-bit process the
        /// explicit IntPtr-to-int conversion throws OverflowException if the handle does not fit in
        /// 32 bits.
        /// </summary>
        public int HWND { get { return (int)ParentWindow; } }

        /// <summary>
        /// Opens no connection; the database is connected lazily by the first EnsureDB call.
        /// </summary>
        public LorreLor()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "ctor in");
            dataBase = null;
            Log.TraceData(TraceEventType.Verbose, LogID, "ctor out");
        }

        /// <summary>
        /// Replaces all existing listeners with the given one; level is parsed by SourceSwitch as a
        /// SourceLevels name such as "Verbose" or "Error".
        /// </summary>
        public static void SetLog(TextWriterTraceListener listener, string level)
        {
            Log.Listeners.Clear();
            Log.Listeners.Add(listener);
            Log.Switch = new SourceSwitch("LorreLorSwitch", level);
        }

        /// <summary>
        /// Only traces entry and exit; no connection or state is set up here.
        /// </summary>
        public void Init()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Init in");
            Log.TraceData(TraceEventType.Verbose, LogID, "Init out");
        }

        /// <summary>
        /// Only traces; the cached database is not disconnected here.
        /// </summary>
        public void ShutDown()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "ShutDown in");
            Log.TraceData(TraceEventType.Verbose, LogID, "ShutDown out");
        }

        /// <summary>
        /// Makes the cached dataBase match dbID and be connected, returning true only if both hold.
        /// Examples: with dbID "X" and a cached database whose Id is "Y", Y is disconnected and
        /// dropped, then Connect("X") opens X; with dbID "X" and X already connected, nothing
        /// changes. An empty dbID skips both drop rules (the first one needs null), so whatever is
        /// cached is kept.
        /// </summary>
        private bool EnsureDB(string dbID)
        {
            // Disconnect DB if current database is not default. Use case: user installed a
            // new plugin, where users default DB differs from previous usage.
            if (dbID == null && dataBase != null && dataBase.IsDefault == false)
            {
                dataBase.Disconnect();
                dataBase = null;
            }

            // Disconnect DB if it differs from current one
            if (!String.IsNullOrEmpty(dbID))
            {
                if (dataBase == null || dataBase.Id != dbID)
                {
                    if (dataBase != null)
                        dataBase.Disconnect();
                    dataBase = null;
                }
            }
            // Connect to user's database
            if (dataBase == null || dataBase.IsConnected == false)
            {
                Log.TraceData(TraceEventType.Verbose, LogID, "EnsureDB " + dbID);
                // Runs both when there is no database and when one is cached but disconnected,
                // such as after a path lookup has disconnected it.
                Connect(dbID);
            }
            if (dataBase == null)
            {
                Log.TraceData(TraceEventType.Error, LogID, "EnsureDB failed: dataBase is null");
            }
            else if (dataBase.IsConnected == false)
            {
                Log.TraceData(TraceEventType.Error, LogID, "EnsureDB failed: dataBase is not connected - " + dataBase.ErrorMessage);
            }
            // The two branches above only log; callers learn of failure solely through this false
            // result.
            return dataBase != null && dataBase.IsConnected == true;
        }

        /// <summary>
        /// With no id, a new instance made from the first CLSID (cast to Database) is used if it
        /// reports valid; otherwise the user picks one in a dialog. With an id, a new instance gets
        /// that Id. An existing dataBase is kept and only reconnected.
        /// </summary>
        private void Connect(string dbID)
        {
            if (dataBase == null)
            {
                if (String.IsNullOrEmpty(dbID))
                {
                    dataBase = (Database)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8A354548-6BCB-11D3-B273-00A0C9FC3DC0")));
                    if (!dataBase.IsValid)
                    {
                        Databases dl = (Databases)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8A354542-6BCB-11D3-B273-00A0C9FC3DC0")));
                        // ChooseOneUI can return null, for example if the dialog is cancelled; the
                        // null check below then skips connecting, and EnsureDB reports failure.
                        dataBase = dl.ChooseOneUI((int)ParentWindow);
                    }
                }
                else
                {
                    dataBase = (Database)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8A354548-6BCB-11D3-B273-00A0C9FC3DC0")));
                    dataBase.Id = dbID;
                }
            }
            if (dataBase != null)
            {
                // An invalid database is left cached but unconnected, so EnsureDB returns false; a
                // later call with the same id keeps it (its Id still matches) and retries from
                // here.
                if (!dataBase.IsValid)
                {
                    Log.TraceData(TraceEventType.Error, LogID, "dataBase is not valid: " + dbID);
                    return;
                }
                if (!dataBase.IsConnected)
                {
                    dataBase.Connect();
                }
            }
        }

        /// <summary>
        /// Lets the user build a query and then pick one or many of its results on the default
        /// database. Returns null if the database can't be reached or the query dialog returns
        /// false; otherwise an array, which is empty when nothing is picked.
        /// </summary>
        public DocId[] OpenDlg(bool multiselect)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "OpenDlg in");
            if (!EnsureDB(null)) return null;

            List<DocId> lst = new List<DocId>();
            // Searches are made from the cached database, so the chosen records belong to
            // dataBase.Id, which is stored in each DocId.
            recordSearch = dataBase.NewRecordSearch();

            if (!recordSearch.EditQueryUI((int)ParentWindow))
            {
                return null;
            }

            Records recs = recordSearch.GetRecords();
            if (multiselect)
            {
                Records selrecs = recs.ChooseManyUI((int)ParentWindow);
                if (selrecs != null && selrecs.Count > 0)
                {
                    // Collects the chosen records by index from 0 to Count - 1, each paired with
                    // the current database id.
                    for (int i = 0; i < selrecs.Count; i++)
                    {
                        lst.Add(new DocId(selrecs.Item(i).Number, dataBase.Id));
                    }
                }
            }
            else
            {
                Record selrec = recs.ChooseOneUI((int)ParentWindow);
                if (selrec != null)
                {
                    lst.Add(new DocId(selrec.Number, dataBase.Id));
                }
            }

            Log.TraceData(TraceEventType.Information, LogID, "Selected: " + (lst == null ? "0" : lst.Count.ToString()) + " items");
            if (lst != null && lst.Count > 0)
            {
                Log.TraceData(TraceEventType.Information, LogID, "First item ID: " + lst[0].ItemID);
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "OpenDlg out");
            return lst == null ? null : lst.ToArray();
        }

        /// <summary>
        /// Fetches the record's document to filePath, passing checkOut through to GetDocument. A
        /// database or lookup failure is only logged; nothing is thrown or returned to the caller.
        /// </summary>
        public void Download(DocId docId, string filePath, bool checkOut)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Download in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + docId.ItemID + " filePath: " + filePath + " checkOut: " + checkOut);
            if (!EnsureDB(docId.DatabaseID))
                return;

            var res = dataBase.GetRecord(docId.ItemID);
            if (res != null)
            {
                // The string returned by GetDocument is only logged.
                string s = res.GetDocument(filePath, checkOut, "", "");
                Log.TraceData(TraceEventType.Verbose, LogID, "dataBase.GetDocument: " + s);
            }
            else
            {
                Log.TraceData(TraceEventType.Error, LogID, "dataBase.GetRecord(" + docId.ItemID + ") returned null");
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Download out");
        }

        /// <summary>
        /// Stores filePath as the record's new document. A database or lookup failure and the
        /// SetDocument result are only logged.
        /// </summary>
        public void Upload(DocId docId, string filePath, bool checkIn)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Upload in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + docId.ItemID + " filePath: " + filePath + " checkIn: " + checkIn);
            if (!EnsureDB(docId.DatabaseID))
                return;

            Record res = dataBase.GetRecord(docId.ItemID);
            if (res != null)
            {

                // Creates a new instance of the COM class behind this CLSID and casts it to
                // InputDocument; it carries the file to be stored.
                InputDocument inputDoc = (InputDocument)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8A35454E-6BCB-11D3-B273-00A0C9FC3DC0")));
                inputDoc.SetAsFile(filePath);

                bool b;
                // The third SetDocument argument is the inverse of checkIn: true when checkIn is
                // false, false when it is true; the second argument is true either way.
                if (checkIn)
                {
                    b = res.SetDocument(inputDoc, true, false, "");
                }
                else
                {
                    b = res.SetDocument(inputDoc, true, true, "");
                }
                Log.TraceData(TraceEventType.Verbose, LogID, "dataBase.SetDocument: " + b);
            }
            else
            {
                Log.TraceData(TraceEventType.Error, LogID, "dataBase.GetRecord(" + docId.ItemID + ") returned null");
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Upload out");
        }

        /// <summary>
        /// Opens the record's own set-document dialog for fileName. Returns a DocId for the same
        /// record and database only when the dialog returns true, and null on database failure, a
        /// missing record or a false result.
        /// </summary>
        public DocId SetDocumentDlg(DocId docId, string fileName)
        {

            Log.TraceData(TraceEventType.Verbose, LogID, "SetDocumentDlg in");
            if (!EnsureDB(docId.DatabaseID))
                return null;

            DocId res = null;
            Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                // isReserved is read before and after the dialog but not otherwise used.
                bool isReserved = rec.IsCheckedOut;
                bool ret = rec.SetDocumentUI((int)ParentWindow, fileName, "", false);
                isReserved = rec.IsCheckedOut;
                if (ret)
                {
                    res = new DocId(rec.Number, dataBase.Id);
                }
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "SetDocumentDlg out");
            return res;
        }

        /// <summary>
        /// Creates a new record: the user picks a record type that passes the rfElectronicForCreate
        /// filter, the file is attached, and the properties dialog is shown. The record is saved
        /// only if that dialog returns true and Verify(false) passes. Otherwise, or if no type is
        /// picked, null is returned and nothing is saved.
        /// </summary>
        public DocId SaveDlg(string fileName, string title)
        {

            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg in");
            if (!EnsureDB(null))
                return null;

            DocId res = null;
            RecordTypes recTypes = dataBase.MakeRecordTypes();
            recTypes.SelectAll();
            recTypes.SetFilter(rfRecordTypeFilter.rfElectronicForCreate);
            RecordType recType = recTypes.ChooseOneUI((int)ParentWindow);
            if (recType != null)
            {
                string s = recType.Name;
                Record rec = dataBase.NewRecord(recType);
                InputDocument inputDoc = (InputDocument)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8A35454E-6BCB-11D3-B273-00A0C9FC3DC0")));
                inputDoc.SetAsFile(fileName);
                rec.SetDocument(inputDoc, false, false, "");
                // Only the extension of title is dropped, e.g. "Report.docx" becomes the title
                // "Report".
                rec.Title = Path.GetFileNameWithoutExtension(title);

                if (rec.PropertiesUI((int)ParentWindow) && rec.Verify(false))
                {
                    rec.Save();
                    res = new DocId(rec.Number, dataBase.Id);
                }
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg out");
            return res;
        }

        public void SaveDlg(string initialFileName, DocId doc)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + (doc == null ? "doc is null" : doc.ItemID) + " initialFileName: " + initialFileName);
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the record's properties dialog and saves if the dialog returns true. An exception
        /// from Save is logged along with the record's ErrorMessage and is not rethrown.
        /// </summary>
        public void ShowDocProperties(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "ShowDocProperties in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + docId.ItemID);
            if (!EnsureDB(docId.DatabaseID))
                return;

            Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                if (rec.PropertiesUI((int)ParentWindow))
                {
                    try
                    {
                        rec.Save();
                    }
                    catch (System.Exception loEx)
                    {
                        Log.TraceData(TraceEventType.Error, LogID, "Save after PropertiesUI() throw an exception: " + loEx.Message
                                    + "\nrec.Errormessage:" + rec.ErrorMessage);
                    }
                }
            }
            else
            {
                Log.TraceData(TraceEventType.Error, LogID, "dataBase.GetRecord(" + docId.ItemID + ") returned null");
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "ShowDocProperties out");
        }

        /// <summary>
        /// Returns the record's SuggestedFileName, the same value GetFileName returns; null on
        /// database failure or a missing record.
        /// </summary>
        public string GetTitle(DocId docId)
        {

            if (!EnsureDB(docId.DatabaseID))
                return null;

            Record titleRec = dataBase.GetRecord(docId.ItemID);
            return titleRec == null ? null : titleRec.SuggestedFileName;
        }

        public string GetFileName(DocId docId)
        {

            if (!EnsureDB(docId.DatabaseID))
                return null;

            Record fileRec = dataBase.GetRecord(docId.ItemID);
            return fileRec == null ? null : fileRec.SuggestedFileName;
        }

        /// <summary>
        /// True only if the record exists and DateFinalized is on or after the fixed cutoff date
        /// built here; an unreachable database, a missing record or an earlier date gives false.
        /// </summary>
        public bool IsFinalized(DocId docId)
        {
            if (!EnsureDB(docId.DatabaseID))
                return false;

            var rec = dataBase.GetRecord(docId.ItemID);
            return rec != null && (rec.DateFinalized >= new DateTime(1900,1,1));

        }

        /// <summary>
        /// Finds which database record a local file came from by matching filePath exactly
        /// (case-sensitive ==) against the full file name of document offline records, trying every
        /// listed database in list order. It returns the first match, or null if the file does not
        /// exist or nothing matches.
        /// </summary>
        public DocId DocIdFromPath(string filePath)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath in + filePath: " + filePath);
            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return null;
            // Disconnects the cached database but leaves the field set, so the next EnsureDB sees
            // it disconnected and reconnects it; curId is not used afterwards.
            if (dataBase != null)
            {
                var curId = dataBase.Id;
                dataBase.Disconnect();
            }
            Databases dbList = null;
            Database dbase = null;
            try
            {
                dbList = (Databases)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8A354542-6BCB-11D3-B273-00A0C9FC3DC0")));
                for (int i = 0; i < dbList.Count; i++)
                {
                    // Only one listed database is connected at a time; the previous one is closed
                    // before moving on.
                    if (dbase != null && dbase.IsConnected)
                        dbase.Disconnect();

                    dbase = dbList.Item(i);
                    if (dbase != null)
                    {
                        dbase.Connect();
                        bool isCon = dbase.IsConnected;
                        ((IDatabase)dbase).RefreshCache(btyBaseObjectTypes.btyUnknown, 0);
                        ((IDatabase)dbase).RefreshCache(btyBaseObjectTypes.btyOfflineRecord, 0);
                        // The offline record cache is refreshed before the records are listed.
                        dbase.RefreshCache64(btyBaseObjectTypes.btyOfflineRecord, null);
                        dbase.RefreshCache64(btyBaseObjectTypes.btyRecord, null);
                        dbase.RefreshCache64(btyBaseObjectTypes.btyUnknown, null);
                        OfflineRecords recs = dbase.MakeOfflineRecords();
                        recs.SelectNone();
                        recs.SelectAll();

                        OfflineRecord rec = recs.Next();
                        while (rec != null)
                        {
                            // An exception while reading one record skips just that record, and
                            // the scan continues with the next.
                            try
                            {
                                #region Log
                                Log.TraceData(TraceEventType.Verbose, LogID, "Offline record found: " + rec.FullFileName);
                                #endregion

                                if (rec.IsADocument && rec.FullFileName == filePath)
                                {
                                    // A match returns from inside the try, so the finally block
                                    // below still disconnects the matching database.
                                    DocId d = new DocId(rec.Record.Number, dbase.Id);

                                    Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, success");
                                    return d;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            rec = recs.Next();
                        }

                    }
                }

                Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, fail");

                return null;
            }
            finally
            {
                // Closes the last database tried, whether the scan matched, failed or threw.
                if (dbase != null && dbase.IsConnected)
                    dbase.Disconnect();
                dbList = null;
            }
        }

        /// <summary>
        /// Uses the record's checkout path if that file exists (File.Exists is false for null or
        /// missing paths). Otherwise it builds folder plus each container's SuggestedFileName,
        /// outermost first. Example: "a.docx" inside container "B", inside container "A", with
        /// folder "C:\Docs" gives "C:\Docs\A\B\a.docx".
        /// </summary>
        private string GetLocalPath(Record rec, string folder)
        {
            string path = null;
            if (File.Exists(rec.CheckedOutPath))
            {
                path = rec.CheckedOutPath;
            }
            else
            {
                path = rec.SuggestedFileName;
                var c = rec.Container;

                while (c != null)
                {
                    // Each step outward prepends the next container's name, so the outermost
                    // container ends up first in the path.
                    path = Path.Combine(c.SuggestedFileName, path);
                    c = c.Container;
                }
                path = Path.Combine(folder, path);
            }
            return path;
        }

        /// <summary>
        /// Like DocIdFromPath, it tries each listed database in turn. Here, though, it searches the
        /// records checked out to the current user and compares filePath, ignoring case, with the
        /// local path GetLocalPath builds for each non-container electronic record. It returns the
        /// first match, or null.
        /// </summary>
        public DocId DocIdFromPathFail(string filePath)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath in + filePath: " + filePath);
            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return null;
            if (dataBase != null)
            {
                var curId = dataBase.Id;
                dataBase.Disconnect();
            }
            Databases dbList = null;
            Database dbase = null;
            try
            {
                dbList = (Databases)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8A354542-6BCB-11D3-B273-00A0C9FC3DC0")));
                for (int i = 0; i < dbList.Count; i++)
                {
                    if (dbase != null && dbase.IsConnected)
                        dbase.Disconnect();

                    dbase = dbList.Item(i);
                    if (dbase != null)
                    {

                        #region Log
                        Log.TraceData(TraceEventType.Verbose, LogID, "dbase: " + dbase.Name + ", " + dbase.Id);
                        #endregion

                        // The folder is read before Connect is called; it is the root GetLocalPath
                        // uses for records whose checkout path is not on disk.
                        string folder = ((IDatabase)dbase).GetTRIMFolder(tftTrimPathType.tftTopDrawerDocuments, false);
                        dbase.Connect();
                        var user = dbase.CurrentUser;
                        var recs = dbase.NewRecordSearch();
                        recs.AddLocationClause(dbase.CurrentUser, ltSearchLocationType.ltCheckedOutTo, true);
                        // Filters on the search are cleared so that only the checked-out location
                        // clause limits the results.
                        recs.FilterClear(sfSearchFilterTypes.sfAll);

                        TRIMSDK.Record rec = recs.GetNext();
                        while (rec != null)
                        {
                            try
                            {
                                #region Log
                                Log.TraceData(TraceEventType.Verbose, LogID, "Checked out record found: " + rec.CheckedOutPath + rec.SuggestedFileName);
                                #endregion
                                {
                                    // Containers are skipped; they only contribute path segments
                                    // for the records inside them.
                                    if (rec.IsContainer == false)
                                    {
                                        var localPath = GetLocalPath(rec, folder);
                                        #region Log
                                        Log.TraceData(TraceEventType.Verbose, LogID, "calculated file name: " + localPath);
                                        #endregion
                                        if (rec.IsElectronic && String.Compare(filePath, localPath, true) == 0)
                                        {
                                            DocId d = new DocId(rec.Number, dbase.Id);

                                            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, success");
                                            // As in DocIdFromPath, returning here still runs the
                                            // finally block, which disconnects this database.
                                            return d;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            rec = recs.GetNext();
                        }
                    }
                }

                Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, fail");

                return null;
            }
            finally
            {
                if (dbase != null && dbase.IsConnected)
                    dbase.Disconnect();
                dbList = null;
            }
        }

        /// <summary>
        /// Searches only the database that EnsureDB(null) gives, matching document offline records
        /// on exact FullFileName. Unlike the other two lookups, it keeps that connection open and
        /// cached.
        /// </summary>
        public DocId DocIdFromPath2(string filePath)
        {

            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath in + filePath: " + filePath);
            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return null;
            if (!EnsureDB(null))
                return null;
            ((IDatabase)dataBase).RefreshCache(TRIMSDK.btyBaseObjectTypes.btyOfflineRecord, 0);

            TRIMSDK.OfflineRecords recs = dataBase.MakeOfflineRecords();
            // The enumeration is started and the selection reset before the records are walked
            // with Next until it returns null.
            recs.Start();
            recs.SelectNone();
            recs.SelectAll();
            TRIMSDK.OfflineRecord rec = recs.Next();
            while (rec != null)
            {
                try
                {
                    #region Log
                    Log.TraceData(TraceEventType.Verbose, LogID, "Offline record found: " + rec.FullFileName);
                    #endregion
                    if (rec.IsADocument && rec.FullFileName == filePath)
                    {
                        DocId d = new DocId(rec.Record.Number, dataBase.Id);

                        Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, success");
                        return d;
                    }
                }
                catch (Exception)
                {
                }
                rec = recs.Next();
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, fail");

            return null;
        }

        public DocId AddVersion(DocId docId, string contentFile)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "AddVersion in");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Replaces the record's content with contentFile and saves. A failure is logged and
        /// rethrown.
        /// </summary>
        public void UpdateLastRevision(DocId docId, string contentFile)
        {
            // A database failure or missing record returns silently; only exceptions from building
            // the input document, SetDocument or Save reach the caller.
            if (!EnsureDB(docId.DatabaseID))
                return;
            TRIMSDK.Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                try
                {
                    InputDocument inputDoc = (InputDocument)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8A35454E-6BCB-11D3-B273-00A0C9FC3DC0")));
                    inputDoc.SetAsFile(contentFile);
                    rec.SetDocument(inputDoc, false, false, "");
                    rec.Save();
                }
                catch (Exception ex)
                {
                    Log.TraceData(TraceEventType.Error, LogID, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true at once if the record's reserver already equals the current user. Otherwise
        /// it attempts a checkout and returns true only if the record then shows the current user
        /// as CheckedOutTo. False is returned when the database can't be reached, when the checkout
        /// call throws, or when the record ends up reserved by someone else.
        /// </summary>
        public bool CheckOut(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "CheckOut in");
            if (!EnsureDB(docId.DatabaseID))
                return false;
            var rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                // Check if already checked out.
                if (GetReserver(docId) == GetCurrentUser(docId))
                {
                    Log.TraceData(TraceEventType.Verbose, LogID, "Document is already checked out to current user");
                    return true;
                }
                try
                {
                    // A null target path is passed with the checkout flag set, in the same
                    // position Download passes its checkOut argument.
                    rec.GetDocument(null, true, "", "");
                }
                catch (Exception)
                {
                    return false;
                }
                // The result is read back from the record rather than taken from GetDocument, so a
                // call that returns without reserving the record still gives false.
                var ret = rec.CheckedOutTo != null &&
                                    rec.CheckedOutTo.Uri == dataBase.CurrentUser.Uri;

                if (ret)
                {
                    Log.TraceData(TraceEventType.Verbose, LogID, "Document checked out succesfully");
                    return true;
                }
                else
                {
                    Log.TraceData(TraceEventType.Verbose, LogID, "Checking out document to current user failed");
                    return false;
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "CheckOut out");
            return true;
        }

        public void CheckIn(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "CheckIn in");
            throw new NotImplementedException();
        }

        /// <summary>
        /// Undoes the checkout only when the record is reserved by the current user; a record that
        /// is unreserved, reserved by someone else or missing is left alone.
        /// </summary>
        public void UndoCheckout(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "UndoCheckout in");
            if (!EnsureDB(docId.DatabaseID))
                return;
            var rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                if (rec.CheckedOutTo != null &&
                    rec.CheckedOutTo.Uri == dataBase.CurrentUser.Uri)
                {
                    rec.UndoCheckout("");
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "UndoCheckout out");
        }

        /// <summary>
        /// Returns the reserving user's Uri. Null covers three cases that callers cannot tell
        /// apart: the record is not checked out, the database can't be reached, or the record is
        /// missing.
        /// </summary>
        public dynamic GetReserver(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "GetReserver in");
            if (!EnsureDB(docId.DatabaseID))
                return null;

            TRIMSDK.Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                return rec.CheckedOutTo == null ? (object)null : rec.CheckedOutTo.Uri;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "GetReserver out");
            return null;
        }
        /// <summary>
        /// Returns the current user's Uri on the database named in docId, which may switch the
        /// cached connection; the record itself is not looked up.
        /// </summary>
        public dynamic GetCurrentUser(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "GetCurrentUser in");
            if (!EnsureDB(docId.DatabaseID))
                return null;

            Log.TraceData(TraceEventType.Verbose, LogID, "GetCurrentUser out");
            return dataBase.CurrentUser.Uri;
        }

        public bool IsElectronic(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "IsElectronic in");
            if (!EnsureDB(docId.DatabaseID))
                return false;
            TRIMSDK.Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                Log.TraceData(TraceEventType.Verbose, LogID, "IsElectronic out: " + rec.IsElectronic);
                return rec.IsElectronic;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "IsElectronic out, failed");
            return false;
        }

        /// <summary>
        /// The comparison ignores case but needs the extension stored without a dot: "PDF" gives
        /// true, ".pdf" gives false.
        /// </summary>
        public bool IsPdf(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "IsPdf in");
            if (!EnsureDB(docId.DatabaseID))
                return false;
            TRIMSDK.Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                bool isPdf = String.Compare(rec.Extension, "pdf", true) == 0;
                Log.TraceData(TraceEventType.Verbose, LogID, "IsPdf out: " + rec.Extension + " -> " + isPdf);
                return isPdf;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "IsPdf out, failed");
            return false;
        }

        /// <summary>
        /// Needs both view-record and update-document access; false also covers database failure
        /// and a missing record.
        /// </summary>
        public bool CanWrite(DocId docId)
        {

            Log.TraceData(TraceEventType.Verbose, LogID, "CanWrite in");
            if (!EnsureDB(docId.DatabaseID))
                return false;

            TRIMSDK.Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                bool ret = rec.HasAccess(dxRecordAccess.dxViewRecord, null)
                        && rec.HasAccess(dxRecordAccess.dxUpdateDocument, null);

                Log.TraceData(TraceEventType.Verbose, LogID, "CanWrite out: " + ret);
                return ret;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "CanWrite out, failed");
            return false;
        }

        /// <summary>
        /// Needs both view-record and view-document access.
        /// </summary>
        public bool CanView(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "CanView in");
            if (!EnsureDB(docId.DatabaseID))
                return false;
            TRIMSDK.Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                bool ret = rec.HasAccess(dxRecordAccess.dxViewRecord, null) &&
                    rec.HasAccess(dxRecordAccess.dxViewDocument, null);
                Log.TraceData(TraceEventType.Verbose, LogID, "CanView out: " + ret);
                return ret;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "CanView out, failed");
            return false;
        }

        /// <summary>
        /// Returns "" when the record is not checked out, which keeps that case apart from the null
        /// returned for database failure or a missing record.
        /// </summary>
        public string GetReserverName(DocId docId)
        {

            Log.TraceData(TraceEventType.Verbose, LogID, "GetReserverName in");
            if (!EnsureDB(docId.DatabaseID))
                return null;

            TRIMSDK.Record rec = dataBase.GetRecord(docId.ItemID);
            if (rec != null)
            {
                return rec.CheckedOutTo == null ? "" : rec.CheckedOutTo.FormattedName;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "GetReserverName out");
            return null;
        }
    }
}
