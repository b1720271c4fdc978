#if DEBUG
#define ASSERT
#endif

using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

using HP.HPTRIM.SDK;

namespace HPTrim
{
    /// <summary>
    /// This is the .Net specific main implementation of the LorreLor class interface for
    /// Content Manager HPTrim
    /// </summary>
    public class LorreLor_net : ILorreLor
    {
        /// <summary>
        /// When logging, this serves as a category for Content Manager Application Events
        /// https://msdn.microsoft.com/en-us/library/aa362315%28v=vs.85%29.aspx?f=255&MSPPError=-2147217396
        /// </summary>
        const int LogID = 1;

        /// <summary>
        /// Reference to the database. This will be null if not connected to the database yet.
        /// </summary>
        private HP.HPTRIM.SDK.Database db;

        /// <summary>
        /// Used in OpenDlg to remember the last search executed.
        /// </summary>
        private HP.HPTRIM.SDK.TrimMainObjectSearch recordSearch = null;

        /// <summary>
        /// The app calls SetParentWindow with the windows handle passed into ShowDocument
        /// </summary>
        private IntPtr parentWindow;

        /// <summary>
        /// Reference to the database. This will be null if not connected to the database yet,
        /// it will be refilled if necessary.
        /// </summary>
        private HP.HPTRIM.SDK.Database dataBase
        {
            get
            {
                return db;
            }
            set
            {
                db = value;
            }
        }

        /// <summary>
        /// Implements IHPTrim/ParentWindow.
        /// </summary>
        public IntPtr ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }

        /// <summary>
        /// Implements IHPTrim/HWND.
        /// </summary>
        public Hwnd HWND
        {
            get
            {
                return new Hwnd(ParentWindow);
            }
        }

        /// <summary>
        /// Implement logging
        /// </summary>
        static TraceSource Log = new TraceSource("LorreLor");

        /// <summary>
        /// Constructor
        /// </summary>
        public LorreLor_net()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "ctor in");
            
            this.db = null;
            
            Log.TraceData(TraceEventType.Verbose, LogID, "ctor out");
        }

        /// <summary>
        /// Sets the TraceSource listener and the switch level.
        /// </summary>
        /// <param name="listener">The TextWriterTraceListener</param>
        /// <param name="level">The switch level, as string "Error", "Warning", "Information", "Verbose", or "All"</param>
        public static void SetLog(TextWriterTraceListener listener, string level)
        {
            LorreLor_net.Log.Listeners.Clear();
            LorreLor_net.Log.Listeners.Add(listener);
            LorreLor_net.Log.Switch = new SourceSwitch("LorreLorSwitch", level);
        }

        public void Init()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Init in");

            try
            {
                // InitApplicationObject 
                TrimApplicationBase.Initialize();

                // Enable multi thread support, only if you use multiple threads
                Database.AllowAccessFromMultipleThreads = true;
            }
            catch (TrimException ex)
            {
                Log.TraceData(TraceEventType.Error, LogID, ex);
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "Init out");
        }

        public void ShutDown()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "ShutDown in");
            
            // Cleanup - disconnect from database
            if (dataBase != null)
            {
                dataBase.Dispose();
            }
            
            this.dataBase = null;

            Log.TraceData(TraceEventType.Verbose, LogID, "ShutDown out");
        }

        /// <summary>
        /// Assures that the current dataBase contains a connected valid database object, by calling
        /// connect as necessary.
        /// </summary>
        private bool EnsureDB(string dbID)
        {
            // We have to be disconnected if no dbID specified
            if (dbID == null)
            {
                if (dataBase != null)
                {
                    if (dataBase.IsDefault == false)
                    {
                        dataBase.Disconnect();
                        dataBase = null;
                    }
                }
            }

            // Must be connected to the database specified
            if (dbID != null && dbID.Length > 0)
            {
                if (dataBase == null || dataBase.Id != dbID)
                {
                    if (dataBase != null)
                    {
                        dataBase.Disconnect();
                    }
                    dataBase = null;          // Will be reconnected below
                }
            }

            // Connect as required
            if (dataBase == null || dataBase.IsConnected == false)
            {
                Log.TraceData(TraceEventType.Verbose, LogID, "EnsureDB " + dbID);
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

            return (dataBase != null && dataBase.IsConnected == true);
        }

        /// <summary>
        /// Connects to a database, doing any necessary miscellaneous error checking.
        /// If dbID is empty or null pops up a database selection dialog.
        /// </summary>
        /// <param name="dbID"></param>
        private void Connect(string dbID)
        {
            if (this.dataBase == null)
            {
                if (String.IsNullOrEmpty(dbID))
                {
                    // Default database as defined in HPTRIM.SDK.exe.config by <defaultDataset>
                    dataBase = new Database();

                    if (!dataBase.IsValid)
                    //  Locate the database by popping up a dialog box
                    {
                        DesktopHelper desktopHelper = new DesktopHelper();
                        Database db = desktopHelper.SelectDatabase(HWND);
                        
                        if (db != null)
                        {
                            dataBase = db.Database;
                        }
                    }
                }
                else
                {
                    // setting HPTRIMSDK/defaultDataset does not work, use this instead
                    dataBase = new Database();
                    dataBase.Id = dbID;
                }
            }

            if (dataBase != null)
            {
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

        public DocId[] OpenDlg(bool multiselect)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "OpenDlg in");
            
            if (!EnsureDB(null))
            {
                return null;
            }

            List<DocId> retval = new List<DocId>();

            if (recordSearch == null)
            {
                recordSearch = new TrimMainObjectSearch(dataBase, HP.HPTRIM.SDK.BaseObjectTypes.Record);
            }

            if (!ObjectSelector.EditQuery(HWND, recordSearch))
            {
                return null;
            }

            if (multiselect)
            //  Do multiselection of records
            {
                foreach (Record record in ObjectSelector.SelectMany(HWND, recordSearch))
                {
                    retval.Add(new DocId(record.Number, dataBase.Id));
                }
            }
            else
            //  Select single record
            {
                Record record = (Record)ObjectSelector.SelectOne(HWND, recordSearch);
                if (record != null)
                {
                    retval.Add(new DocId(record.Number, record.Database.Id));
                }
            }

            Log.TraceData(TraceEventType.Information, LogID, "Selected: " + (retval == null ? "0" : retval.Count.ToString()) + " items");
            if (retval != null && retval.Count > 0)
            {
                Log.TraceData(TraceEventType.Information, LogID, "First item ID: " + retval[0].ItemID);
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "OpenDlg out");
            
            return retval != null ? retval.ToArray() : null;
        }

        public void Download(DocId docId, string filePath, bool checkOut)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Download in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + docId.ItemID + " filePath: " + filePath + " checkOut: " + checkOut);

            if (!EnsureDB(docId.DatabaseID))
            {
                return;
            }
            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                try
                {
                    string filename = rec.GetDocument(filePath, checkOut, null, null);
                    Log.TraceData(TraceEventType.Verbose, LogID, "dataBase.GetDocument: " + filename);
                }
                catch (TrimException ex)
                {
                    Log.TraceData(TraceEventType.Error, LogID, ex);
                }
            }
            else
            {
                Log.TraceData(TraceEventType.Error, LogID, "dataBase.GetRecord(" + docId.ItemID + ") returned null");
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "Download out");
        }

        public void Upload(DocId docId, string filePath, bool checkIn)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Upload in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + docId.ItemID + " filePath: " + filePath + " checkIn: " + checkIn);

            if (!EnsureDB(docId.DatabaseID))
            {
                return;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);

            if (rec != null)
            {
                InputDocument newDocument = new InputDocument();

                newDocument.SetAsFile(filePath);

                rec.SetDocument(newDocument, true, !checkIn, null);
                rec.Save();

                Log.TraceData(TraceEventType.Verbose, LogID, "dataBase.SetDocument: ok.");
            }
            else
            {
                Log.TraceData(TraceEventType.Error, LogID, "dataBase.GetRecord(" + docId.ItemID + ") returned null");
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Upload out");
        }

        public HPTrim.DocId SetDocumentDlg(DocId docId, string fileName)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "SetDocumentDlg in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return null;
            }

            DocId retvalDocId = null;
            HP.HPTRIM.SDK.Record rec = null;

            rec = new Record(dataBase, docId.ItemID);

            if (rec != null)
            {
                bool retval = rec.IsCheckedOut;
                retval = true;
                {
                    InputDocument newDocument = new InputDocument();
                    newDocument.SetAsFile(fileName);

                    rec.SetDocument(newDocument, true, false, null);
                    rec.Save();
                }

                if (retval)
                {
                    retvalDocId = new DocId(rec.Number, dataBase.Id);
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "SetDocumentDlg out");

            return retvalDocId;
        }

        public HPTrim.DocId SaveDlg(string fileName, string title)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg in");

            if (!EnsureDB(null))
            {
                return null;
            }

            DocId retval = null;
            TrimMainObjectSearch trimSearch = new TrimMainObjectSearch(dataBase, HP.HPTRIM.SDK.BaseObjectTypes.RecordType);
            TrimSearchClause trimSearchClause = new TrimSearchClause(dataBase, HP.HPTRIM.SDK.BaseObjectTypes.RecordType, HP.HPTRIM.SDK.SearchClauseIds.RecTypeRequestedObject);
            trimSearch.AddFilterClause(trimSearchClause);
            trimSearch.SelectAll();

            {
                RecordType record = (RecordType)ObjectSelector.SelectOne(HWND, trimSearch);
                if (record != null)
                {
                    string recordTypeName = record.Name;
                    
                    HP.HPTRIM.SDK.Record rec = new Record(dataBase, record);
                    
                    InputDocument newDocument = new InputDocument();
                    newDocument.SetAsFile(fileName);
                    
                    rec.SetDocument(newDocument, true, false, null);
                    rec.Title = Path.GetFileNameWithoutExtension(title);

                    if (PropertyEditor.EditModal(HWND, rec))
                    {
                        if (rec.Verify(false))
                        {
                            rec.Save();
                            retval = new DocId(rec.Number, dataBase.Id);
                        }
                    }
                }
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg out");

            return retval;
        }

        public void SaveDlg(string initialFileName, DocId doc)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + (doc == null ? "doc is null" : doc.ItemID) + " initialFileName: " + initialFileName);
            throw new NotImplementedException();
        }

        public void ShowDocProperties(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "ShowDocProperties in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + docId.ItemID);

            if (!EnsureDB(docId.DatabaseID))
            {
                return;
            }
            
            Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                if (PropertyEditor.EditModal(HWND, rec))
                {
                    try
                    {
                        rec.Save();
                    }
                    catch (TrimException ex)
                    {
                        Log.TraceData(TraceEventType.Error, LogID, "Save after PropertiesUI() throw an exception: " + ex.Message + "\nrec.Errormessage:" + rec.ErrorMessage);
                    }
                }
            }
            else
            {
                Log.TraceData(TraceEventType.Error, LogID, "dataBase.GetRecord(" + docId.ItemID + ") returned null");
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "ShowDocProperties out");
        }

        public string GetTitle(DocId docId)
        {
            if (!EnsureDB(docId.DatabaseID))
            {
                return null;
            }
            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                return rec.SuggestedFileName;
            }
            return null;
        }

        public string GetFileName(DocId docId)
        {
            if (!EnsureDB(docId.DatabaseID))
            {
                return null;
            }
            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                return rec.SuggestedFileName;
            }
            return null;
        }

        public bool IsFinalized(DocId docId)
        {
            if (!EnsureDB(docId.DatabaseID))
            {
                return false;
            }
            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            return rec != null && ((DateTime)rec.DateClosed).Year >= 1900;
        }

        public DocId DocIdFromPath(string filePath)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath in + filePath: " + filePath);

            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return null;
            }

            if (dataBase != null)
            {
                //  Disconnect from the current db if there is one as we are going to search through all databases.
                string id = dataBase.Id;
                dataBase.Disconnect();
            }

            DatabaseList recordDatabases = null;
            Database evidenceDBase = null;

            try
            {
                // get all databases configured
                recordDatabases = new DatasetConfiguration().GetDatabases();

                //  for each database
                for (int i = 0; i < recordDatabases.Count; i++)
                {
                    if (evidenceDBase != null && evidenceDBase.IsConnected)
                    {
                        evidenceDBase.Disconnect();
                    }

                    evidenceDBase = recordDatabases[i];
                    if (evidenceDBase != null)
                    {
                        Log.TraceData(TraceEventType.Verbose, LogID, "dbase: " + evidenceDBase.Name + ", " + evidenceDBase.Id);
                        
                        evidenceDBase.Connect();
                        
                        evidenceDBase.RefreshCache();
                        
                        TrimMainObjectSearch tms = new TrimMainObjectSearch(evidenceDBase, BaseObjectTypes.OfflineRecord);
                        tms.SelectNone();
                        tms.SelectAll();
                        Log.TraceData(TraceEventType.Verbose, LogID, "Offline rec count: " + tms.Count);

                        foreach (OfflineRecord rec in tms)
                        {
                            try
                            {
                                Log.TraceData(TraceEventType.Verbose, LogID, "Offline record found: " + rec.FullFileName);

                                if (rec.IsADocument && rec.FullFileName == filePath)
                                {
                                    DocId retval = new DocId(rec.Record.Number, evidenceDBase.Id);
                                    Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, success");
                                    return retval;
                                }
                            }
                            catch { }
                        }
                    }
                }
                Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, fail");
                return null;
            }
            finally
            {
                if (evidenceDBase != null && evidenceDBase.IsConnected)
                {
                    evidenceDBase.Disconnect();
                }
                recordDatabases = null;
            }
        }
        
        private void LogFolders(Database dbase)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "folder for " + dbase.Name);
            foreach (TrimPathType pathType in Enum.GetValues(typeof(TrimPathType)))
            {
                string path = dbase.GetTRIMFolder(pathType, false);
                Log.TraceData(TraceEventType.Verbose, LogID, pathType.ToString() + ": " + path);
            }
        }

        /// <summary>
        /// If the record is checked out, its checked out path is used. Otherwise the path is built from the
        /// local cache folder by walking the container hierarchy of the record, combining the 'SuggestedFileName'
        /// property of the containers, then appending the record's own SuggestedFileName.
        /// </summary>
        /// <param name="rec"></param>
        /// <param name="folder"></param>
        private string GetLocalPath(HP.HPTRIM.SDK.Record rec, string folder)
        {
            string retval = null;

            if (File.Exists(rec.CheckedOutPath))
            {
                //  Status is "checked out"
                retval = rec.CheckedOutPath;
            }
            else
            {
                HP.HPTRIM.SDK.Record container = rec.Container;
                retval = rec.SuggestedFileName;
                while (container != null)
                {
                    retval = Path.Combine(container.SuggestedFileName, retval);
                    container = container.Container;
                }
                retval = Path.Combine(folder, retval);
            }

            return retval;
        }

        public DocId DocIdFromPathFail(string filePath)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath in + filePath: " + filePath);

            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return null;
            }

            if (dataBase != null)
            {
                //  Disconnect from the current db if there is one as we are going to search through all databases.
                string id = dataBase.Id;
                dataBase.Disconnect();
            }

            DatabaseList recordDatabases = null;
            Database evidenceDBase = null;

            try
            {
                // get all databases configured
                recordDatabases = new DatasetConfiguration().GetDatabases();

                //  for each database
                for (int i = 0; i < recordDatabases.Count; i++)
                {
                    if (evidenceDBase != null && evidenceDBase.IsConnected)
                    {
                        evidenceDBase.Disconnect();
                    }

                    evidenceDBase = recordDatabases[i];
                    if (evidenceDBase != null)
                    {
                        Log.TraceData(TraceEventType.Verbose, LogID, "dbase: " + evidenceDBase.Name + ", " + evidenceDBase.Id);

                        string localCacheFolder = evidenceDBase.GetTRIMFolder(TrimPathType.UserDocuments, false);
                        evidenceDBase.Connect();
                        Location currentUser = evidenceDBase.CurrentUser;
                        TrimMainObjectSearch tms = new TrimMainObjectSearch(evidenceDBase, BaseObjectTypes.Record);
                        TrimSearchClause tsc = new TrimSearchClause(evidenceDBase, BaseObjectTypes.Record, SearchClauseIds.IsCheckedOutTo);
                        tsc.SetCriteriaFromObject(currentUser);
                        tms.AddSearchClause(tsc);
                        // get all the records checked out to current user
                        foreach (HP.HPTRIM.SDK.Record rec in tms)
                        {
                            try
                            {
                                Log.TraceData(TraceEventType.Verbose, LogID, "Checked out record found: " + rec.CheckedOutPath + rec.SuggestedFileName);

                                if (!rec.IsContainer)
                                {
                                    string localFilePath = GetLocalPath(rec, localCacheFolder);

                                    Log.TraceData(TraceEventType.Verbose, LogID, "calculated file name: " + localFilePath);

                                    if (rec.IsElectronic && String.Compare(filePath, localFilePath, true) == 0)
                                    {
                                        DocId retval = new DocId(rec.Number, evidenceDBase.Id);
                                        Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, success");
                                        return retval;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
                Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, fail");
                return null;
            }
            finally
            {
                if (evidenceDBase != null && evidenceDBase.IsConnected)
                {
                    evidenceDBase.Disconnect();
                }
                recordDatabases = null;
            }
        }

        /// <summary>
        /// Same offline-record match as DocIdFromPath, but only in the default database obtained
        /// through EnsureDB, and it keeps that connection open.
        /// </summary>
        public DocId DocIdFromPath2(string filePath)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath in + filePath: " + filePath);

            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return null;
            }
            if (!EnsureDB(null))
            {
                return null;
            }
            dataBase.RefreshCache();

            TrimMainObjectSearch tms = new TrimMainObjectSearch(dataBase, BaseObjectTypes.OfflineRecord);
            tms.SelectNone();
            tms.SelectAll();

            foreach (OfflineRecord rec in tms)
            {
                try
                {
                    Log.TraceData(TraceEventType.Verbose, LogID, "Offline record found: " + rec.FullFileName);

                    if (rec.IsADocument && rec.FullFileName == filePath)
                    {
                        DocId retval = new DocId(rec.Record.Number, dataBase.Id);
                        Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, success");
                        return retval;
                    }
                }
                catch { }
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromPath out, fail");
            return null;
        }

        public DocId AddVersion(DocId docId, string contentFile)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "AddVersion in");
            throw new NotImplementedException();
        }

        public void UpdateLastRevision(DocId docId, string contentFile)
        {
            if (!EnsureDB(docId.DatabaseID))
            {
                return;
            }

            {
                HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
                if (rec != null)
                {
                    try
                    {
                        InputDocument newDocument = new InputDocument();
                        newDocument.SetAsFile(contentFile);

                        rec.SetDocument(newDocument, false, false, null);
                        rec.Save();
                    }
                    catch (Exception ex)
                    {
                        Log.TraceData(TraceEventType.Error, LogID, ex);
                        throw;
                    }
                }
            }
        }

        public bool CheckOut(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "CheckOut in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return false;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                // already checked out to current user?
                if ((dynamic)GetReserver(docId) == (dynamic)GetCurrentUser(docId))
                {
                    Log.TraceData(TraceEventType.Verbose, LogID, "Document is already checked out to current user");
                    return true;
                }

                try
                {
                    rec.GetDocument(null, true, null, null);
                }
                catch (TrimException ex)
                {
                    Log.TraceData(TraceEventType.Error, LogID, ex);
                    return false;
                }

                // checkout throws if record already checked, need to use this instead to verify
                if (rec.CheckedOutTo != null && rec.CheckedOutTo.Uri == dataBase.CurrentUser.Uri)
                {
                    Log.TraceData(TraceEventType.Verbose, LogID, "Document checked out succesfully");
                    return true;
                }
                Log.TraceData(TraceEventType.Verbose, LogID, "Checking out document to current user failed");
                return false;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "CheckOut out");
            return true;
        }

        public void CheckIn(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "CheckIn in");
            throw new NotImplementedException();
        }

        public void UndoCheckout(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "UndoCheckout in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return;
            }

            {
                HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
                if (rec != null && rec.CheckedOutTo != null && rec.CheckedOutTo.Uri == dataBase.CurrentUser.Uri)
                {
                    rec.UndoCheckout("");
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "UndoCheckout out");
        }

        public Object GetReserver(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "GetReserver in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return null;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                if (rec.CheckedOutTo == null)
                {
                    return null;
                }
                return rec.CheckedOutTo.Uri;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "GetReserver out");
            return null;
        }

        public Object GetCurrentUser(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "GetCurrentUser in");

            TrimURI retval = null;

            if (!EnsureDB(docId.DatabaseID))
            {
                return retval;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null && rec.Database.CurrentUser != null)
            {
                retval = rec.Database.CurrentUser.Uri;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "GetCurrentUser out: " + retval);

            return retval;
        }

        public bool IsElectronic(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "IsElectronic in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return false;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                Log.TraceData(TraceEventType.Verbose, LogID, "IsElectronic out: " + rec.IsElectronic);

                return rec.IsElectronic;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "IsElectronic out, failed");

            return false;
        }

        public bool IsPdf(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "IsPdf in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return false;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                bool retval = String.Compare(rec.Extension, "pdf", true) == 0;
                Log.TraceData(TraceEventType.Verbose, LogID, "IsPdf out: " + rec.Extension + " -> " + retval);

                return retval;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "IsPdf out, failed");

            return false;
        }

        public bool CanWrite(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "CanWrite in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return false;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                TrimAccessControlList acl = rec.AccessControlList;
                bool retval = acl.GetAccessAllowed(5) && acl.GetAccessAllowed(3);
                Log.TraceData(TraceEventType.Verbose, LogID, "CanWrite out: " + retval);

                return retval;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "CanWrite out, failed");

            return false;
        }

        public bool CanView(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "CanView in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return false;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                TrimAccessControlList acl = rec.AccessControlList;
                bool retval = acl.GetAccessAllowed(2) && acl.GetAccessAllowed(1);
                Log.TraceData(TraceEventType.Verbose, LogID, "CanView out: " + retval);

                return retval;
            }

            Log.TraceData(TraceEventType.Verbose, LogID, "CanView out, failed");

            return false;
        }

        public String GetReserverName(DocId docId)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "GetReserverName in");

            if (!EnsureDB(docId.DatabaseID))
            {
                return null;
            }

            HP.HPTRIM.SDK.Record rec = new Record(dataBase, docId.ItemID);
            if (rec != null)
            {
                if (rec.CheckedOutTo == null)
                {
                    return "";
                }
                return rec.CheckedOutTo.FormattedName;
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "GetReserverName out");
            return null;
        }

    }
}
