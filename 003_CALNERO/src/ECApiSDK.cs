/*
 * Wraps an EnterpriseConnect SDK object for the host program and maps the SDK's items and
 * documents to DocId values. Init creates the SDK instance and stores a parent window handle.
 * Every other method that uses the SDK builds a fresh ICallContext through CreateCallContext, so
 * Init must run before any of them; only CheckInstall works without it. CheckInstall reads the
 * registry on its own. Saving is a two-step flow: SaveDlg returns an ISaveContext, and ExecuteSave
 * then stores a content file through it and returns the resulting DocId. All tracing goes to the
 * TraceSource and event id given to the constructor.
 */
using EnterpriseConnectSDK;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace CALNERO
{
    public class ECApiSDK : IECApiSDK
    {
        /// <summary>
        /// Assigned only in Init; every method that dereferences it depends on Init having run
        /// first.
        /// </summary>
        private IEnterpriseConnectSDK4 sdk;
        private TraceSource Log;
        private int LogID;

        /// <summary>
        /// Stored by Init and copied, cast to int, into the ParentWindow of each call context.
        /// </summary>
        private IntPtr ParentWindow { get; set; }

        /// <summary>
        /// Only stores the logging target; no SDK object exists until Init.
        /// </summary>
        public ECApiSDK(TraceSource log, int logID)
        {
            Log = log;
            LogID = logID;
        }

        public void Init(IntPtr parentWindow)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "Init in");
            ParentWindow = parentWindow;
            try
            {
                sdk = new EnterpriseConnectSDK.EnterpriseConnectSDK();
                Log.TraceData(TraceEventType.Verbose, LogID, "sdk created");
                // Creates a context as a check that the SDK works and discards it. If construction
                // or this call throws, the error is only logged, so sdk may be left null or set
                // without a working context.
                sdk.CreateContext();
                Log.TraceEvent(TraceEventType.Information, LogID, "Test CallContext was succesfully created with ECSDK");
            }
            catch (Exception ex)
            {
                Log.TraceEvent(TraceEventType.Error, LogID, "Exception while ECApi Init " + ex.Message);
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "Init out");
        }

        public bool CheckInstall()
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "CheckInstall in");
            // The same COM class registration is looked up under both the 64-bit and the 32-bit
            // registry views.
            string subkey = @"CLSID\{DB06789A-924B-4833-B100-5B5B8FA811CC}\InprocServer32";
            Microsoft.Win32.RegistryKey key = null;
            Microsoft.Win32.RegistryKey key64 = null;
            try
            {
                // OpenSubKey returns null for a missing key rather than throwing, so an absent
                // registration simply leaves key64 null.
                key64 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.ClassesRoot, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(subkey);
                if (key64 != null)
                {
                    // Reads the key's default (unnamed) value, falling back to an empty string;
                    // the path is only logged.
                    string path = key64.GetValue("", "") as string;
                    Log.TraceData(TraceEventType.Information, LogID, "64 bit ECSDK.dll path: " + path);
                }

                key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.ClassesRoot, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(subkey);
                if (key != null)
                {
                    string path = key.GetValue("", "") as string;
                    Log.TraceData(TraceEventType.Information, LogID, "32 bit ECSDK.dll path: " + path);
                }
            }
            catch (Exception ex)
            {
                Log.TraceEvent(TraceEventType.Error, LogID, "Exception while CheckInstall() " + ex.Message);
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "CheckInstall out");
            // True when either view has the key. If an exception occurs after the 64-bit lookup
            // succeeded, key64 is already set and the result is still true.
            return key != null || key64 != null;
        }

        /// <summary>
        /// A new context per call, each carrying the window handle stored by Init.
        /// </summary>
        private ICallContext CreateCallContext()
        {
            ICallContext context = sdk.CreateContext();
            context.ParentWindow = (int)ParentWindow;
            return context;
        }

        public String GetPluginIDByItemID(String itemId)
        {
            return sdk.GetPluginIDByItemID(itemId);
        }

        /// <summary>
        /// Makes no SDK call. PluginItemID goes through its string form into Convert.ToInt32, which
        /// throws on non-numeric text; the version is always 0.
        /// </summary>
        private DocId GetDocId(IItem item)
        {
            var docid = new DocId { ItemID = item.ItemID, PluginItemID = Convert.ToInt32(item.PluginItemID.ToString()), PluginVersionID = 0 };
            return docid;
        }

        /// <summary>
        /// Looks the item up again by doc.ItemID to read its PluginItemID; the version comes from
        /// doc.PluginVersionID, or 0 when that is null.
        /// </summary>
        private DocId GetDocId(IDocument doc)
        {
            ICallContext context = CreateCallContext();
            IItem item = sdk.GetItem(context, doc.ItemID);
            String pluginid = sdk.GetPluginIDByItemID(doc.ItemID);
            var docid = new DocId { ItemID = item.ItemID, PluginItemID = Convert.ToInt32(item.PluginItemID.ToString()), PluginVersionID = doc.PluginVersionID != null ? Convert.ToInt32(doc.PluginVersionID.ToString()) : 0 };
            return docid;
        }

        /// <summary>
        /// Same lookup as the IDocument overload, but the version is always 0.
        /// </summary>
        private DocId GetDocId(String itemId)
        {
            ICallContext context = CreateCallContext();
            IItem item = sdk.GetItem(context, itemId);
            String pluginid = sdk.GetPluginIDByItemID(itemId);
            var pluginItemID = Convert.ToInt32(item.PluginItemID.ToString());
            var pluginVersionID = 0;
            var docid = new DocId { ItemID = item.ItemID, PluginItemID = pluginItemID, PluginVersionID = pluginVersionID };
            return docid;
        }

        /// <summary>
        /// Returns null when no plugin claims the URL, when neither link pattern yields a numeric
        /// id, or when the resolved item is not an IDocument.
        /// </summary>
        public DocId DocIdFromLink(string link)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromLink in");
            Log.TraceData(TraceEventType.Information, LogID, "link: " + link);
            // The trimmed, lowercased link is used both for the plugin lookup and for the
            // patterns; a null link throws here.
            string normalizedLink = link.Trim().ToLower();

            string pluginId = sdk.GetPluginIDByURL(normalizedLink);
            if (!string.IsNullOrEmpty(pluginId))
            {
                Log.TraceData(TraceEventType.Verbose, LogID, "pluginId: " + pluginId);

                Regex regex = new Regex(@"^(?<htp>(.)+)://(?<srv>[^/]+)(.)*livelink.exe(.)*/(?<id>[0-9]+)", RegexOptions.IgnoreCase);
                Match r = regex.Match(normalizedLink);
                if (!r.Success)
                {
                    Regex regex1 = new Regex(@"^(?<htp>(.)+)://(?<srv>[^/]+)(.)*livelink.exe(.)*\&objId=(?<id>[0-9]+)", RegexOptions.IgnoreCase);
                    r = regex1.Match(normalizedLink);
                }

                if (!r.Success)
                {
                    Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromLink out - can't parse pluginItemID");
                    return null;
                }

                string pluginItemId = r.Groups["id"].Value;
                Log.TraceData(TraceEventType.Verbose, LogID, "pluginItemId: " + pluginItemId);

                ICallContext context = CreateCallContext();
                IPlugin plugin = sdk.GetPlugin(context, pluginId);

                // The plugin translates its numeric id into the SDK's item id, which GetItem then
                // resolves.
                string itemId = plugin.GetItemID(context, pluginItemId);
                Log.TraceData(TraceEventType.Information, LogID, "GetItem from itemId: " + itemId);

                IItem item = sdk.GetItem(context, itemId);
                if (item is IDocument)
                {
                    DocId docId = new DocId { ItemID = itemId, PluginVersionID = 0 };
                    // The id group holds only digits, so parsing fails only on Int32 overflow,
                    // e.g. "99999999999", which leaves PluginItemID at 0.
                    Int32.TryParse(pluginItemId, out docId.PluginItemID);
                    Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromLink out: " + docId.ItemID);
                    return docId;
                }
            }
            Log.TraceData(TraceEventType.Verbose, LogID, "DocIdFromLink out: null");
            return null;
        }

        /// <summary>
        /// Returns null for an empty or nonexistent path before touching the SDK, and null when the
        /// SDK finds no item for the path.
        /// </summary>
        public DocId DocIdFromPath(string filePath)
        {
            if ((string.IsNullOrEmpty(filePath)) || (!System.IO.File.Exists(filePath)))
                return null;

            ICallContext context = CreateCallContext();
            IItem item = sdk.GetItemFromPath(context, filePath);
            return item != null ? GetDocId(item) : null;
        }

        /// <summary>
        /// Returns null when the dialog yields no objects, and an empty array when objects come
        /// back but none is an IDocument. Each IDocument costs an extra GetItem call through
        /// GetDocId.
        /// </summary>
        public DocId[] OpenDlg(bool multiselect, string[] filters)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "OpenDlg in");
            ICallContext context = CreateCallContext();
            List<DocId> docs = null;
            object[] docsFromSdk = sdk.OpenDialog(context, filters, multiselect);
            if (docsFromSdk.Length > 0)
            {
                docs = new List<DocId>(docsFromSdk.Length);
                foreach (var doc in docsFromSdk)
                {
                    IDocument idoc = doc as IDocument;
                    if (idoc != null)
                    {
                        docs.Add(GetDocId(idoc));

                        string pluginid = sdk.GetPluginIDByItemID(idoc.ItemID);
                    }
                }
            }

            Log.TraceData(TraceEventType.Information, LogID, "Selected: " + (docs != null ? docs.Count.ToString() : "0") + " items");
            if ((docs != null) && (docs.Count > 0))
                Log.TraceData(TraceEventType.Information, LogID, "First item ID: " + docs[0].ItemID);
            Log.TraceData(TraceEventType.Verbose, LogID, "OpenDlg out");
            return (docs != null) ? docs.ToArray() : null;
        }

        /// <summary>
        /// Delegates with no document, so both "SaveDlg in" and "SaveDlg out" are traced twice.
        /// </summary>
        public ISaveContext SaveDlg(string initialFileName, string[] filters)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg in");
            ISaveContext sContext = SaveDlg(initialFileName, filters, null);
            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg out");
            return sContext;
        }

        public ISaveContext SaveDlg(string initialFileName, string[] filters, DocId doc)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg in");
            Log.TraceData(TraceEventType.Information, LogID, "docID: " + (doc!=null?doc.ItemID:"doc is null") + " initialFileName: " + initialFileName);
            ICallContext context = CreateCallContext();
            context.ParentWindow = (int)ParentWindow;
            ISaveContext sc = null;
            // The ?? turns both a null doc and a null ItemID into an empty string before the SDK
            // sees it.
            sc = sdk.SaveDialog2(context, filters, initialFileName, ((doc != null) ? doc.ItemID : null) ?? string.Empty);
            Log.TraceData(TraceEventType.Information, LogID, "result: " + (sc == null ? "null" : sc.FileName));
            Log.TraceData(TraceEventType.Verbose, LogID, "SaveDlg out");
            return sc;
        }

        /// <summary>
        /// Returns null when sc is null or when the save throws; the exception is logged, not
        /// rethrown. The returned DocId needs a further item lookup through GetDocId.
        /// </summary>
        public DocId ExecuteSave(ISaveContext sc, string contentFilePath)
        {
            Log.TraceData(TraceEventType.Verbose, LogID, "ExecuteSave in");
            DocId doc = null;
            if (sc != null)
            {
                Log.TraceData(TraceEventType.Verbose, LogID, string.Format("FileName: {0}\nFileType: {1}", sc.FileName, sc.FileType));
                ICallContext context = CreateCallContext();
                try
                {
                    IDocument item = sc.ExecuteSave(context, contentFilePath);
                    doc = GetDocId(item);
                }
                catch (Exception ex)
                {
                    Log.TraceEvent(TraceEventType.Error, LogID, "Exception while ExecuteSave(): " + ex.Message);
                }
                Log.TraceData(TraceEventType.Information, LogID, "docId: " + (doc == null ? "null" : doc.ItemID));
                Log.TraceData(TraceEventType.Verbose, LogID, "ExecuteSave out");
            }
            return doc;
        }
    }
}
