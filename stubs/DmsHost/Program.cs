// Stand-in for the host PDF application's part of the connector contract: creates the connector
// class named on the command line (an assembly in the program's folder, or a ProgId), calls
// Init(application, "eng"), then reads one typed command a line from standard input, calls the
// connector for it and prints what it returns. A class that implements IDMSConnector is called
// through it; a connector core is called through its same-named members.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DMSConnector;
using CloseReason = DMSConnector.CloseReason;

namespace DmsHost
{
    public class HostApplication
    {
        public string Name { get { return "DmsHost"; } }
        public override string ToString() { return Name; }
    }

    public static class Program
    {
        static object connector;
        static IDMSConnector typed;
        static dynamic core;
        static string current = "";
        static Form page;
        static Control sheet;
        static int pageHandle;
        /// <summary>
        /// The connector's dialogs get this form's handle as their owner, but the form is never
        /// shown: reading Handle only creates its window, so those dialogs have an invisible owner
        /// rather than a visible main window.
        /// </summary>
        static readonly Form hostWindow = new Form { Text = "DmsHost", ShowInTaskbar = false };
        static readonly Timer dialogTimer = new Timer { Interval = 100 };
        static Form shownDialog;
        static readonly System.Collections.Generic.HashSet<Form> acting = new System.Collections.Generic.HashSet<Form>(), boxes = new System.Collections.Generic.HashSet<Form>();

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: DmsHost <assembly or ProgId>");
                return 2;
            }
            Type type = FindConnector(args[0]);
            if (type == null)
            {
                Console.Error.WriteLine("no connector class for " + args[0]);
                return 1;
            }
            connector = Activator.CreateInstance(type);
            typed = connector as IDMSConnector;
            core = connector;
            Console.WriteLine("connector: " + type.FullName);
            if (!Run("init", () =>
            {
                // Init always gets the language code "eng" and a HostApplication whose only member
                // is Name, so a connector that asks the application object for anything else finds
                // no such member here.
                if (typed != null) typed.Init(new HostApplication(), "eng"); else core.Init(new HostApplication(), "eng");
                Console.WriteLine("name: " + (typed != null ? typed.ConnectorName : (string)core.ConnectorName));
                // The host's main window, which the connector's dialogs take as their owner.
                int hwnd = hostWindow.Handle.ToInt32();
                if (typed != null) typed.ParentWindow = hwnd; else core.ParentWindow = hwnd;
            }))
                return 1;
            dialogTimer.Tick += DriveDialog;
            dialogTimer.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                string cmd = words[0].ToLowerInvariant();
                string rest = words.Length > 1 ? words[1].Trim() : "";
                if (cmd == "quit")
                    break;
                Run(cmd, () => Execute(cmd, rest));
            }
            return 0;
        }

        /// <summary>
        /// The class is found by reflection over assemblies, with nothing registered or activated
        /// through COM. When only one assembly is searched (the argument resolves to a dll, or the
        /// folder holds a single dll), the first non-abstract class with a ProgId attribute and an
        /// Init method is taken whatever its ProgId. Otherwise every dll in the folder is searched
        /// for a ProgId equal to the argument, ignoring case, and the first match wins.
        /// </summary>
        static Type FindConnector(string name)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string file = File.Exists(name) ? Path.GetFullPath(name) : Path.Combine(dir, name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? name : name + ".dll");
            var files = File.Exists(file) ? new[] { file } : Directory.GetFiles(dir, "*.dll");
            foreach (string f in files)
            {
                Type[] types;
                try { types = Assembly.LoadFrom(f).GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { continue; }
                foreach (Type t in types)
                {
                    var progId = t.GetCustomAttributes(typeof(ProgIdAttribute), false).OfType<ProgIdAttribute>().FirstOrDefault();
                    if (progId == null || t.IsAbstract || t.GetMethod("Init") == null)
                        continue;
                    if (files.Length == 1 || string.Equals(progId.Value, name, StringComparison.OrdinalIgnoreCase))
                        return t;
                }
            }
            return null;
        }

        static bool Run(string cmd, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                string code = e is COMException ? string.Format(" (0x{0:X8})", ((COMException)e).ErrorCode) : "";
                Console.WriteLine("error: " + cmd + ": " + e.GetType().Name + ": " + e.Message + code);
                return false;
            }
        }

        static string Doc(string arg)
        {
            return string.IsNullOrEmpty(arg) || arg == "-" ? current : arg;
        }

        static void Execute(string cmd, string rest)
        {
            switch (cmd)
            {
                case "menu": Menu(); break;
                case "select":
                    {
                        var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        var selectType = parts.Length > 0 ? (SelectType)int.Parse(parts[0]) : SelectType.SELECT_DEFAULT;
                        int menuIndex = parts.Length > 1 ? int.Parse(parts[1]) : 0;
                        string[] ids;
                        if (typed != null) typed.DocSelectFiles(selectType, menuIndex, out ids); else core.DocSelectFiles(selectType, menuIndex, out ids);
                        ids = ids ?? new string[0];
                        Console.WriteLine("selected: " + ids.Length);
                        foreach (string id in ids)
                            Console.WriteLine("doc: " + id);
                        if (ids.Length > 0) current = ids[0];
                        break;
                    }
                case "open":
                    {
                        var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        string doc = Doc(parts.FirstOrDefault(p => p != "ro" && p != "rw"));
                        var mode = parts.Contains("ro") ? OpenMode.OPEN_READONLY : parts.Contains("rw") ? OpenMode.OPEN_READWRITE : OpenMode.OPEN_NONE;
                        if (typed != null) typed.DocOpen(doc, mode); else core.DocOpen(doc, mode);
                        current = doc;
                        Console.WriteLine("opened: " + doc);
                        break;
                    }
                case "local": Console.WriteLine("local: " + LocalFile(Doc(rest))); break;
                case "title": Console.WriteLine("title: " + (typed != null ? typed.DocGetTitle(Doc(rest)) : (string)core.DocGetTitle(Doc(rest)))); break;
                case "mode": Console.WriteLine("mode: " + (typed != null ? typed.DocGetOpenMode(Doc(rest)) : (OpenMode)core.DocGetOpenMode(Doc(rest)))); break;
                case "modified":
                    if (typed != null) typed.DocModified(Doc(rest)); else core.DocModified(Doc(rest));
                    Console.WriteLine("modified: " + Doc(rest));
                    break;
                // Plain save always passes menu item 0, and saveas passes the id that SaveMenuItem
                // finds, rather than the id of an item the user picked.
                case "save": Save(Doc(rest), 0); break;
                case "saveas": Save(Doc(rest), SaveMenuItem()); break;
                case "addnew":
                    {
                        string file = rest;
                        string title = Path.GetFileNameWithoutExtension(file);
                        string id = typed != null ? typed.DocAddNew(file, title, new string[0]) : (string)core.DocAddNew(file, title, new string[0]);
                        Console.WriteLine("added: " + id);
                        if (!string.IsNullOrEmpty(id)) current = id;
                        break;
                    }
                case "syncsave": SyncSave(Doc(rest)); break;
                case "link":
                    {
                        string id;
                        if (connector is IDMSConnector2) ((IDMSConnector2)connector).HandleDocumentLink(rest, out id); else core.HandleDocumentLink(rest, out id);
                        Console.WriteLine("link: " + id);
                        if (!string.IsNullOrEmpty(id)) current = id;
                        break;
                    }
                case "close":
                    // The close command always gives CLOSE_NORMAL, so CLOSE_CANNOTOPEN is never
                    // sent from here; through the dynamic core the reason goes as a plain int.
                    if (typed != null) typed.DocClose(Doc(rest), CloseReason.CLOSE_NORMAL); else core.DocClose(Doc(rest), (int)CloseReason.CLOSE_NORMAL);
                    Console.WriteLine("closed: " + Doc(rest));
                    break;
                case "fromdms":
                    {
                        string id = typed != null ? typed.FileIsFromDms(rest) : (string)core.FileIsFromDms(rest);
                        Console.WriteLine("fromdms: " + id);
                        if (!string.IsNullOrEmpty(id)) current = id;
                        break;
                    }
                case "action":
                    {
                        var parts = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                        int id = int.Parse(parts[0]);
                        string doc = Doc(parts.Length > 1 ? parts[1] : "");
                        if (typed != null) typed.MenuAction(id, doc); else core.MenuAction(id, doc);
                        Console.WriteLine("action: " + id);
                        break;
                    }
                case "page": Page(rest); break;
                case "shutdown":
                    if (typed != null) typed.Shutdown(); else core.Shutdown();
                    Console.WriteLine("shutdown");
                    break;
                default: Console.WriteLine("error: unknown command " + cmd); break;
            }
        }

        static string LocalFile(string doc)
        {
            return typed != null ? typed.DocGetLocalFile(doc) : (string)core.DocGetLocalFile(doc);
        }

        static void Menu()
        {
            int num; string title;
            if (typed != null) typed.MenuGetNumberOfItems(out num, out title); else core.MenuGetNumberOfItems(out num, out title);
            Console.WriteLine("menu: " + title + " (" + num + ")");
            for (int i = 0; i < num; i++)
            {
                int id, big, small; string text, tip; bool toolbar, noDoc; CallbackType cb;
                if (typed != null)
                    typed.MenuGetMenuItem(i, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
                else
                {
                    int cbType;
                    core.MenuGetMenuItem(i, out id, out text, out tip, out toolbar, out cbType, out big, out small, out noDoc);
                    cb = (CallbackType)cbType;
                }
                bool state = typed != null ? typed.MenuGetItemState(id, current) : (bool)core.MenuGetItemState(id, current);
                Console.WriteLine(string.Format("item: {0} {1} \"{2}\" enabled={3} withoutDoc={4}", id, cb, text, state, noDoc));
            }
        }

        static int SaveMenuItem()
        {
            int num; string title;
            if (typed != null) typed.MenuGetNumberOfItems(out num, out title); else core.MenuGetNumberOfItems(out num, out title);
            for (int i = 0; i < num; i++)
            {
                int id, big, small; string text, tip; bool toolbar, noDoc; CallbackType cb;
                if (typed != null)
                    typed.MenuGetMenuItem(i, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
                else
                {
                    int cbType;
                    core.MenuGetMenuItem(i, out id, out text, out tip, out toolbar, out cbType, out big, out small, out noDoc);
                    cb = (CallbackType)cbType;
                }
                if (cb == CallbackType.CALLBACK_SAVE)
                    return id;
            }
            // Fixed fallback: when no menu item reports CALLBACK_SAVE, saveas still calls
            // DocPrepareSave with id 1, whether or not the menu has an item with that id.
            return 1;
        }

        // The host asks where to save, writes the document there, then hands the file back.
        static void Save(string doc, int menuItemId)
        {
            string target;
            // docProperties is always an empty array here, so the connector sees no document
            // properties when it chooses the save target.
            if (typed != null) typed.DocPrepareSave(doc, menuItemId, new string[0], out target);
            else core.DocPrepareSave(doc, menuItemId, new string[0], out target);
            if (string.IsNullOrEmpty(target))
            {
                Console.WriteLine("save: nothing to save");
                return;
            }
            WriteDocument(doc, target);
            string newId;
            if (typed != null) typed.DocSave(doc, target, out newId); else core.DocSave(doc, target, out newId);
            Console.WriteLine("saved: " + target);
            if (!string.IsNullOrEmpty(newId))
            {
                Console.WriteLine("newdoc: " + newId);
                current = newId;
            }
        }

        /// <summary>
        /// Stands in for the host writing its document. The connector's local copy is copied
        /// unchanged to the target, or only its write time is set to now when the target is that
        /// same file, so a save never carries edits. Nothing is written when the connector gives no
        /// local file or that file does not exist.
        /// </summary>
        static void WriteDocument(string doc, string target)
        {
            string local = LocalFile(doc);
            if (!string.IsNullOrEmpty(local) && File.Exists(local))
            {
                if (!string.Equals(Path.GetFullPath(local), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
                    File.Copy(local, target, true);
                else
                    File.SetLastWriteTimeUtc(target, DateTime.UtcNow);
            }
        }

        // A save to the local copy while the connector syncs saves (IDMSConnector2).
        static void SyncSave(string doc)
        {
            // Unlike the other commands, this one has no fallback through the dynamic core: a
            // connector that does not implement IDMSConnector2 gives an InvalidCastException,
            // which Run prints as an error.
            var c2 = (IDMSConnector2)connector;
            string file = LocalFile(doc);
            bool cancel;
            c2.CancelDocSave(doc, file, out cancel);
            if (cancel)
            {
                Console.WriteLine("syncsave: cancelled");
                return;
            }
            c2.DocWillSave(doc, file);
            WriteDocument(doc, file);
            bool clearDirty;
            c2.DocDidSave(doc, out clearDirty);
            Console.WriteLine("syncsave: cleardirty=" + clearDirty);
        }

        // page: creates the settings page in a host window and lists its buttons;
        // page click <name or text>: clicks a button; page ok / page cancel: closes it.
        static void Page(string rest)
        {
            IPropertyPageHandler pph = typed != null ? typed.PropertyPageHandler : (IPropertyPageHandler)core.PropertyPageHandler;
            var parts = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string sub = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            if (sub == "")
            {
                page = new Form { Text = "Settings", Width = 640, Height = 480 };
                page.Show();
                int hwnd = pageHandle = pph.Create(page.Handle.ToInt32());
                Control control = sheet = Control.FromHandle(new IntPtr(hwnd));
                // The host makes the page a child of its window (SetParent). Here a page that the
                // connector didn't place in the host window stays a window of its own: moving a
                // form into another under Mono gives it a new handle, and the connector knows its
                // page by the handle that Create gave.
                if (control != null && control.Parent == null)
                    control.Show();
                Application.DoEvents();
                foreach (Button b in Buttons(page).Concat(control != null ? Buttons(control) : new Button[0]).Distinct())
                    Console.WriteLine("button: " + b.Name + " \"" + b.Text + "\" enabled=" + b.Enabled);
                Console.WriteLine("page: " + hwnd);
            }
            else if (sub == "click")
            {
                string name = parts.Length > 1 ? parts[1] : "";
                var button = Application.OpenForms.Cast<Control>().Concat(new[] { sheet }.Where(c => c != null)).SelectMany(Buttons)
                    .FirstOrDefault(b => b.Name == name || b.Text.Replace("&", "") == name);
                if (button == null)
                {
                    Console.WriteLine("error: page: no button " + name);
                    return;
                }
                button.PerformClick();
                Application.DoEvents();
                Console.WriteLine("clicked: " + name);
            }
            else if (sub == "pick" || sub == "open" || sub == "type" || sub == "check" || sub == "list")
            {
                // page pick/open/type/check/list: the same actions as in a dialog, on the page
                Act(sheet ?? page, sub, parts.Length > 1 ? parts[1] : "");
                Application.DoEvents();
                Console.WriteLine("page: " + sub);
            }
            else if (sub == "ok" || sub == "cancel")
            {
                // The host hands back the handle that Create gave for the page.
                if (sub == "ok")
                {
                    pph.CheckData(pageHandle);
                    pph.UpdateData(pageHandle);
                }
                if (sheet != null)
                    sheet.Dispose();
                page.Close();
                page = null;
                sheet = null;
                Console.WriteLine("page: " + sub);
            }
        }

        // A modal dialog that a command opened is the user's part: its content is printed, and each
        // line of input is one action in it: click <button>, pick <item text or number> (selects a
        // list row), open <item text or number> (double-clicks it), type <control> <text>,
        // check <control> [on|off] (a check box or radio button), list; the end of input closes it.
        // A dialog that an action opens (a message box) is driven by a timer of its own, since Mono
        // fires no timer while its own Tick runs.
        static void DriveDialog(object sender, EventArgs e)
        {
            // Only the last visible modal form is driven. The acting set stops the nested timer
            // from re-entering a dialog that is already waiting for input, and that timer is
            // started only after the line is read, so that a message box opened by the action gets
            // a turn of its own.
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (dialog == null || acting.Contains(dialog))
                return;
            var timer = (Timer)sender;
            timer.Stop();
            var nested = new Timer { Interval = 100 };
            nested.Tick += DriveDialog;
            acting.Add(dialog);
            try
            {
                if (dialog != shownDialog)
                    PrintDialog(dialog);
                shownDialog = dialog;
                if (dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance) != null)
                    boxes.Add(dialog);
                string line = Console.ReadLine();
                if (line == null)
                {
                    dialog.Close();
                    return;
                }
                var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                string verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
                string arg = parts.Length > 1 ? parts[1].Trim() : "";
                nested.Start();
                Act(dialog, verb, arg);
                // Let the dialog finish what the action started (a folder loading) before it is
                // shown again.
                for (int i = 0; i < 10; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(30);
                }
                if (dialog.Visible && verb != "list" && verb != "")
                    PrintDialog(dialog);
                shownDialog = dialog;
            }
            finally
            {
                nested.Dispose();
                acting.Remove(dialog);
                // Mono leaves a closed message box to its finalizer, which takes it from its owner
                // (a picker) on the wrong thread: one closed inside the action is disposed here.
                foreach (Form box in boxes.Where(b => !b.Visible && b != dialog).ToList())
                {
                    box.Dispose();
                    boxes.Remove(box);
                }
                timer.Start();
            }
        }

        // One action in a dialog or on the settings page.
        static void Act(Control dialog, string verb, string arg)
        {
            var controls = All(dialog).ToList();
            Func<string, Control> named = n => controls.FirstOrDefault(c => c.Name == n) ?? controls.FirstOrDefault(c => c.Text.Replace("&", "") == n);
            switch (verb)
            {
                case "click":
                    var button = named(arg) as Button;
                    if (button == null) { Console.WriteLine("error: dialog: no button " + arg); break; }
                    button.PerformClick();
                    break;
                case "pick":
                case "open":
                    var list = controls.OfType<ListView>().FirstOrDefault();
                    ListViewItem item = list == null ? null : list.Items.Cast<ListViewItem>()
                        .FirstOrDefault(i => i.Text == arg || (i.Index + 1).ToString() == arg);
                    if (item == null) { Console.WriteLine("error: dialog: no item " + arg); break; }
                    if (!list.MultiSelect || verb == "open")
                        list.SelectedItems.Clear();
                    item.Selected = true;
                    item.Focused = true;
                    if (verb == "open")
                    {
                        // A double-click raises both events.
                        typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                        typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                    }
                    break;
                case "type":
                    var words = arg.Split(new[] { ' ' }, 2);
                    var box = named(words[0]);
                    if (box == null) { Console.WriteLine("error: dialog: no control " + words[0]); break; }
                    box.Text = words.Length > 1 ? words[1] : "";
                    break;
                case "check":
                    var words2 = arg.Split(' ');
                    var check = named(words2[0]);
                    if (check is RadioButton) { ((RadioButton)check).Checked = true; break; }
                    if (!(check is CheckBox)) { Console.WriteLine("error: dialog: no check box " + words2[0]); break; }
                    ((CheckBox)check).Checked = words2.Length < 2 || words2[1] != "off";
                    break;
                case "list": PrintDialog(dialog); break;
                default: Console.WriteLine("error: dialog: unknown action " + verb); break;
            }
        }

        static void PrintDialog(Control dialog)
        {
            Console.WriteLine("dialog: \"" + dialog.Text + "\"");
            // Mono's message box draws its text itself and keeps it in a field of its own.
            var message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (message != null)
                Console.WriteLine("  text: " + message.GetValue(dialog));
            foreach (Control c in All(dialog).Where(c => c.Visible))
            {
                if (c is ButtonBase)
                    Console.WriteLine("  " + c.GetType().Name.ToLowerInvariant() + ": " + c.Name + " \"" + c.Text + "\"" + (c is CheckBox ? " checked=" + ((CheckBox)c).Checked : c is RadioButton ? " checked=" + ((RadioButton)c).Checked : "") + " enabled=" + c.Enabled);
                else if (c is TextBox || c is ComboBox)
                    Console.WriteLine("  field: " + c.Name + " = \"" + c.Text + "\"");
                else if (c is Label && c.Text.Length > 0)
                    Console.WriteLine("  text: " + c.Text);
                else if (c is ListView)
                    foreach (ListViewItem i in ((ListView)c).Items)
                        Console.WriteLine("  item " + (i.Index + 1) + ": " + string.Join(" | ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text)) + (i.Selected ? " (selected)" : ""));
            }
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        static System.Collections.Generic.IEnumerable<Button> Buttons(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is Button) yield return (Button)c;
                foreach (Button b in Buttons(c)) yield return b;
            }
        }
    }
}
