// Stand-in for the Enterprise Connect SDK (its COM interop assembly), which can't be had here.
// It does the SDK's work over a local store folder, named by the environment variable ECSDK_STORE
// (default: ECSDKStore in the user's local application data):
//   <store>/<pluginId>/plugin.txt         lines "url=<base URL>" and "user=<name>:<password>"
//   <store>/<pluginId>/<n>/<file name>    document n of that plugin, its current content
//   <store>/<pluginId>/<n>/version.txt    its version number; reserved.txt: who reserved it
//   <store>/local.txt                     "<local path>|<item id>" for every downloaded copy
// Item ids are "<pluginId>:<n>". Its open and save dialogs list the store on the console and read
// the choice from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EnterpriseConnectSDK
{
    /// <summary>
    /// Item lookups, plugin lookups and both dialogs first pass a per-plugin sign-in: a plugin
    /// whose plugin.txt has no user passes at once; otherwise SignIn raises NeedCredentials,
    /// compares the returned user and password with that line, and keeps a success in a static set
    /// shared by all instances until SignOut, while a mismatch raises PluginInitFailed. Document
    /// properties read the item folder from disk on each access. Download appends to local.txt, and
    /// GetItemFromPath maps a local file back through its last matching entry. SaveDialog2 takes a
    /// plugin id for a new document, or an empty answer for a new version of the given item.
    /// ExecuteSave then either checks that item's reservation or creates the next numbered folder,
    /// replaces the content file and raises version.txt by one.
    /// </summary>
    public delegate void NeedCredentialsEventHandler(string pluginId, ref string basePath, ref string user, ref string password, ref string otdsUrl);
    public delegate void PluginInitFailedEventHandler(string pluginId);

    public interface ICallContext
    {
        int ParentWindow { get; set; }
    }

    public interface IItem
    {
        string ItemID { get; }
        object PluginItemID { get; }
        string Name { get; }
    }

    public interface IDocument : IItem
    {
        object PluginVersionID { get; }
        string ReservedBy { get; }
        void Download(ICallContext context, string localPath);
        void Reserve(ICallContext context);
        void Unreserve(ICallContext context);
    }

    public interface IPlugin
    {
        string GetItemID(ICallContext context, string pluginItemId);
    }

    public interface ISaveContext
    {
        string FileName { get; }
        string FileType { get; }
        IDocument ExecuteSave(ICallContext context, string contentFilePath);
    }

    public interface IEnterpriseConnectSDK4
    {
        ICallContext CreateContext();
        string GetPluginIDByItemID(string itemId);
        string GetPluginIDByURL(string url);
        IItem GetItem(ICallContext context, string itemId);
        IPlugin GetPlugin(ICallContext context, string pluginId);
        IItem GetItemFromPath(ICallContext context, string filePath);
        object[] OpenDialog(ICallContext context, string[] filters, bool multiselect);
        ISaveContext SaveDialog2(ICallContext context, string[] filters, string initialFileName, string itemId);
    }

    public class EnterpriseConnectSDK : IEnterpriseConnectSDK4
    {
        // The SDK is one server for the whole process: its sign-ins and events are shared by every
        // instance.
        public static event NeedCredentialsEventHandler NeedCredentials;
        public static event PluginInitFailedEventHandler PluginInitFailed;

        static readonly HashSet<string> signedIn = new HashSet<string>();

        public static void SignOut()
        {
            signedIn.Clear();
        }

        public static string StoreRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("ECSDK_STORE");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ECSDKStore");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        public ICallContext CreateContext()
        {
            return new CallContext();
        }

        public string GetPluginIDByItemID(string itemId)
        {
            int colon = (itemId ?? "").IndexOf(':');
            return colon > 0 ? itemId.Substring(0, colon) : null;
        }

        public string GetPluginIDByURL(string url)
        {
            foreach (string plugin in Plugins())
            {
                string baseUrl = Setting(plugin, "url");
                if (!string.IsNullOrEmpty(baseUrl) && url.StartsWith(baseUrl, StringComparison.OrdinalIgnoreCase))
                    return plugin;
            }
            return null;
        }

        public IItem GetItem(ICallContext context, string itemId)
        {
            string plugin = GetPluginIDByItemID(itemId);
            if (plugin == null || !SignIn(plugin))
                throw new InvalidOperationException("No access to " + itemId);
            string folder = Path.Combine(StoreRoot, plugin, itemId.Substring(plugin.Length + 1));
            if (!Directory.Exists(folder))
                throw new FileNotFoundException("No item " + itemId);
            return new Document(plugin, folder);
        }

        public IPlugin GetPlugin(ICallContext context, string pluginId)
        {
            if (!Directory.Exists(Path.Combine(StoreRoot, pluginId)) || !SignIn(pluginId))
                throw new InvalidOperationException("No plugin " + pluginId);
            return new Plugin { PluginID = pluginId };
        }

        public IItem GetItemFromPath(ICallContext context, string filePath)
        {
            string full = Path.GetFullPath(filePath);
            string entry = LocalCopies().LastOrDefault(l => string.Equals(l[0], full, StringComparison.OrdinalIgnoreCase))?[1];
            return entry == null ? null : GetItem(context, entry);
        }

        public object[] OpenDialog(ICallContext context, string[] filters, bool multiselect)
        {
            var docs = Plugins().Where(SignIn).SelectMany(p => Directory.GetDirectories(Path.Combine(StoreRoot, p))
                .OrderBy(d => d).Select(d => new Document(p, d))).Where(d => d.FileName != null).ToList();
            Console.WriteLine("Enterprise Connect: open " + (multiselect ? "(one or more numbers, comma separated)" : "(one number)") + ", empty to cancel");
            for (int i = 0; i < docs.Count; i++)
                Console.WriteLine(string.Format("  {0}: {1} {2} v{3}", i + 1, docs[i].ItemID, docs[i].Name, docs[i].PluginVersionID));
            string answer = Console.ReadLine() ?? "";
            var chosen = new List<object>();
            foreach (string part in answer.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int n;
                if (int.TryParse(part, out n) && n >= 1 && n <= docs.Count)
                    chosen.Add(docs[n - 1]);
                if (!multiselect && chosen.Count == 1)
                    break;
            }
            return chosen.ToArray();
        }

        public ISaveContext SaveDialog2(ICallContext context, string[] filters, string initialFileName, string itemId)
        {
            var plugins = Plugins().Where(SignIn).ToList();
            Console.WriteLine("Enterprise Connect: save " + initialFileName + ": a plugin id for a new document"
                + (string.IsNullOrEmpty(itemId) ? "" : ", or empty for a new version of " + itemId) + "; cancel to cancel");
            foreach (string p in plugins)
                Console.WriteLine("  " + p);
            string answer = (Console.ReadLine() ?? "cancel").Trim();
            if (answer == "cancel" || (answer == "" && string.IsNullOrEmpty(itemId)))
                return null;
            if (answer == "")
                return new SaveContext(this, GetPluginIDByItemID(itemId), itemId, initialFileName);
            if (!plugins.Contains(answer))
                return null;
            return new SaveContext(this, answer, null, initialFileName);
        }

        internal static IEnumerable<string[]> LocalCopies()
        {
            string list = Path.Combine(StoreRoot, "local.txt");
            return File.Exists(list) ? File.ReadAllLines(list).Select(l => l.Split('|')).Where(a => a.Length == 2) : new string[0][];
        }

        static IEnumerable<string> Plugins()
        {
            return Directory.GetDirectories(StoreRoot).Select(Path.GetFileName).OrderBy(p => p);
        }

        static string Setting(string plugin, string name)
        {
            string file = Path.Combine(StoreRoot, plugin, "plugin.txt");
            if (!File.Exists(file))
                return null;
            return File.ReadAllLines(file).Where(l => l.StartsWith(name + "=")).Select(l => l.Substring(name.Length + 1).Trim()).FirstOrDefault();
        }

        // A plugin with a user in plugin.txt asks the host for credentials once a session.
        static bool SignIn(string plugin)
        {
            string expected = Setting(plugin, "user");
            if (string.IsNullOrEmpty(expected) || signedIn.Contains(plugin))
                return true;
            string basePath = null, user = null, password = null, otds = null;
            NeedCredentials?.Invoke(plugin, ref basePath, ref user, ref password, ref otds);
            if (user + ":" + password == expected)
            {
                signedIn.Add(plugin);
                return true;
            }
            PluginInitFailed?.Invoke(plugin);
            return false;
        }

        class CallContext : ICallContext
        {
            public int ParentWindow { get; set; }
        }

        class Plugin : IPlugin
        {
            public string PluginID { get; set; }
            public string GetItemID(ICallContext context, string pluginItemId)
            {
                return PluginID + ":" + pluginItemId;
            }
        }

        internal class Document : IDocument
        {
            readonly string folder;
            readonly string plugin;

            public Document(string plugin, string folder)
            {
                this.plugin = plugin;
                this.folder = folder;
            }

            public string ItemID { get { return plugin + ":" + Path.GetFileName(folder); } }
            public object PluginItemID { get { return int.Parse(Path.GetFileName(folder)); } }
            public string FileName { get { return Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileName(f) != "version.txt" && Path.GetFileName(f) != "reserved.txt"); } }
            public string Name { get { return Path.GetFileName(FileName); } }
            public object PluginVersionID
            {
                get { string v = Path.Combine(folder, "version.txt"); return File.Exists(v) ? int.Parse(File.ReadAllText(v).Trim()) : 1; }
            }
            public string ReservedBy
            {
                get { string r = Path.Combine(folder, "reserved.txt"); return File.Exists(r) ? File.ReadAllText(r).Trim() : null; }
            }

            public void Download(ICallContext context, string localPath)
            {
                File.Copy(FileName, localPath, true);
                File.AppendAllText(Path.Combine(StoreRoot, "local.txt"), Path.GetFullPath(localPath) + "|" + ItemID + Environment.NewLine);
            }

            public void Reserve(ICallContext context)
            {
                if (ReservedBy != null && ReservedBy != Environment.UserName)
                    throw new InvalidOperationException("Reserved by " + ReservedBy);
                File.WriteAllText(Path.Combine(folder, "reserved.txt"), Environment.UserName);
            }

            public void Unreserve(ICallContext context)
            {
                File.Delete(Path.Combine(folder, "reserved.txt"));
            }

            internal void Store(string contentFilePath, string name)
            {
                string old = FileName;
                if (old != null)
                    File.Delete(old);
                File.Copy(contentFilePath, Path.Combine(folder, name), true);
                int version = old == null ? 1 : (int)PluginVersionID + 1;
                File.WriteAllText(Path.Combine(folder, "version.txt"), version.ToString());
            }
        }

        class SaveContext : ISaveContext
        {
            readonly EnterpriseConnectSDK sdk;
            readonly string plugin;
            readonly string itemId;

            public SaveContext(EnterpriseConnectSDK sdk, string plugin, string itemId, string fileName)
            {
                this.sdk = sdk;
                this.plugin = plugin;
                this.itemId = itemId;
                FileName = fileName;
            }

            public string FileName { get; private set; }
            public string FileType { get { return Path.GetExtension(FileName).TrimStart('.'); } }

            public IDocument ExecuteSave(ICallContext context, string contentFilePath)
            {
                Document doc;
                if (itemId != null)
                {
                    doc = (Document)sdk.GetItem(context, itemId);
                    if (doc.ReservedBy != null && doc.ReservedBy != Environment.UserName)
                        throw new InvalidOperationException("Reserved by " + doc.ReservedBy);
                }
                else
                {
                    string root = Path.Combine(StoreRoot, plugin);
                    int next = Directory.GetDirectories(root).Select(d => { int n; return int.TryParse(Path.GetFileName(d), out n) ? n : 0; }).DefaultIfEmpty(0).Max() + 1;
                    doc = new Document(plugin, Directory.CreateDirectory(Path.Combine(root, next.ToString())).FullName);
                }
                doc.Store(contentFilePath, Path.GetFileName(FileName));
                return doc;
            }
        }
    }
}
