/*
 * Runs the connector through the calls its host makes, against a local HTTP server process that
 * each test starts on a port that was free at that moment. The connector finds that server through
 * a connections file and a registry value that the constructor writes. Sign-in lines and list
 * choices come from Console.In, which Type replaces. A WinForms timer looks every 100 ms for the
 * newest visible modal form it has not handled yet, records its text in _shown, and passes it to
 * the next queued answer or closes it. Dispose undoes the server, files, registry value and
 * console redirection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DMSConnector;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using tordeVan;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace BackEnd.Tests
{
    /// <summary>
    /// The weldaVo Work connector (015) as the host calls it, against the WorkServer stand-in that
    /// each test starts on a free loopback port. Sign-in and the SDK pickers read standard input;
    /// the connector's own dialogs are answered by a timer, in the order the test queues answers
    /// (a dialog with no answer queued is closed).
    /// </summary>
    public class TordeVanTests : IDisposable
    {
        /// <summary>
        /// A user name line, then a password line; tests that pick from a list add choice lines
        /// after it.
        /// </summary>
        private const string SignIn = "alice\nsecret\n";
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly Process _server;
        private readonly string _url;
        /// <summary>
        /// A per-test folder with a GUID in its name; the registry points the connector at it for
        /// downloaded files, Downloaded writes into it, and Dispose deletes it with everything
        /// inside.
        /// </summary>
        private readonly string _recent = Path.Combine(Path.GetTempPath(), "wrecent_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The constructor replaces this file's content and Dispose deletes it, so each test's
        /// connector sees only the test server.
        /// </summary>
        private readonly string _connections = weldavo_globals.get_connections_dat().Item1;
        /// <summary>
        /// Kept so Dispose can put back the real standard input after Type has replaced it.
        /// </summary>
        private readonly TextReader _stdin = Console.In;
        private readonly Connector _connector = new Connector();
        /// <summary>
        /// Answers for the connector's own dialogs; Answer takes one per new modal form, first in,
        /// first out.
        /// </summary>
        private readonly Queue<Action<Form>> _answers = new Queue<Action<Form>>();
        /// <summary>
        /// One entry per dialog, in the order the dialogs appeared; tests assert on both the count
        /// and the text.
        /// </summary>
        private readonly List<string> _shown = new List<string>();
        /// <summary>
        /// Forms already passed to an answer, so a dialog still open on a later tick is not
        /// recorded or answered a second time.
        /// </summary>
        private readonly HashSet<Form> _answered = new HashSet<Form>();
        /// <summary>
        /// A WinForms timer fires on the UI thread's message loop, which keeps running inside a
        /// modal dialog; that is how dialogs get answered while the connector is blocked showing
        /// them.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 100 };
        private readonly Form _host = new Form { ShowInTaskbar = false };
        /// <summary>
        /// Handle returned by Create, kept so Dispose can find and dispose the page control; it
        /// stays 0 when no page was shown.
        /// </summary>
        private int _page;

        public TordeVanTests()
        {
            // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
            // the server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _url = "http://127.0.0.1:" + port;
            // The port is the server's only argument; standard output is redirected so the first
            // line can be awaited.
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Folder, "WorkServer.exe")}\" {port}")
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server writes its first line, so the server is running before the
            // connector makes any request.
            _server.StandardOutput.ReadLine();

            Directory.CreateDirectory(_recent);
            // Points the connector's downloaded-files location at the per-test folder.
            Registry.CurrentUser.CreateSubKey(@"Software\weldaVo\Work\10.0\Client").SetValue("imRecentPath", _recent);
            // Both page options are written as off at the start of each test; the open test turns
            // DocId on, and a leftover value would change the document titles.
            new PropertySheet.RegSet { DocId = false, SyncSave = false };
            File.WriteAllText(_connections, $"<servers default=\"127.0.0.1\"><server url=\"{_url}\" oauth2=\"true\" cache=\"false\" /></servers>");

            // The timer is started before Init, so any dialog raised from then on is handled.
            _timer.Tick += Answer;
            _timer.Start();
            _connector.Init(null, "enu");
            // The connector takes the parent window as a 32-bit int, so the handle is narrowed
            // with ToInt32.
            _connector.ParentWindow = _host.Handle.ToInt32();
        }

        public void Dispose()
        {
            _connector.Shutdown();
            _timer.Stop();
            Console.SetIn(_stdin);
            // Kill throws InvalidOperationException when the process has already exited; that case
            // is ignored, and the wait is capped at 5 seconds.
            try { _server.Kill(); } catch (InvalidOperationException) { }
            _server.WaitForExit(5000);
            File.Delete(_connections);
            Directory.Delete(_recent, true);
            // With false as the second argument, DeleteValue does not throw if the value is
            // already gone.
            Registry.CurrentUser.OpenSubKey(@"Software\weldaVo\Work\10.0\Client", true).DeleteValue("imRecentPath", false);
            // FromHandle returns null when no page was created (_page is still 0), and ?. then
            // skips the disposal.
            Control.FromHandle(new IntPtr(_page))?.Dispose();
            _host.Dispose();
        }

        private void Answer(object sender, EventArgs e)
        {
            // OpenForms lists forms in the order they opened, so LastOrDefault picks the innermost
            // dialog when one dialog opens another.
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !_answered.Contains(f));
            if (form == null)
                return;
            _answered.Add(form);
            // Mono's message box draws its text: it is in a field of the form
            var message = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // Record format is "Title: " followed by the message text and then the texts of all
            // child controls joined by spaces.
            _shown.Add(form.Text + ": " + message?.GetValue(form) + string.Join(" ", All(form).Select(c => c.Text)));
            // With no answer queued, the dialog is closed, which a dialog treats as a cancel.
            if (_answers.Count > 0) _answers.Dequeue()(form); else form.Close();
        }

        /// <summary>
        /// Walks the controls depth-first, yielding each control before its children, so controls
        /// nested in panels are found too.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        private static T Find<T>(Control form, string name) where T : Control
        {
            // Single throws if there is no control of that type and name, or more than one, so the
            // test fails at this point.
            return All(form).OfType<T>().Single(c => c.Name == name);
        }

        private static void Type(string input)
        {
            // Each call replaces the whole input, so any lines left unread from an earlier Type
            // are dropped.
            Console.SetIn(new StringReader(input));
        }

        /// <summary>Picks a document of the list (1-based) on the default server, signing in first.</summary>
        private string SelectAndOpen(int number, OpenMode mode = OpenMode.OPEN_READWRITE)
        {
            // SignIn followed by the number, for example "…\n1\n" picks the first document the
            // picker lists.
            Type(SignIn + number + "\n");
            string[] ids;
            _connector.DocSelectFiles(SelectType.SELECT_SINGLE_FILE, 0, out ids);
            // Single throws unless the picker returned exactly one id.
            _connector.DocOpen(ids.Single(), mode);
            return ids.Single();
        }

        /// <summary>The server's answer to a REST call, signed in as alice.</summary>
        private JToken Rest(string method, string path, byte[] body = null)
        {
            using (var client = new WebClient())
            {
                string form = "grant_type=password&username=alice&password=secret";
                // Requests a fresh token with a password grant on every call; the reply must carry
                // access_token.
                string token = (string)JObject.Parse(client.UploadString(_url + "/auth/oauth2/token", form))["access_token"];
                client.Headers["X-Auth-Token"] = token;
                // With no body the request is a plain GET and method is not used; any non-null
                // body, even an empty array, goes through UploadData with the given verb.
                byte[] reply = body == null ? client.DownloadData(_url + path) : client.UploadData(_url + path, method, body);
                // Only the "data" member of the JSON reply is returned.
                return JObject.Parse(System.Text.Encoding.UTF8.GetString(reply))["data"];
            }
        }

        /// <summary>Shows the page as DmsHost does; the host hands back the handle that Create gave.</summary>
        private PropertySheet ShowPage(Connector connector)
        {
            _host.Show();
            // Create returns the page's window handle as an int; FromHandle maps it back to the
            // control, and the cast throws if that control is not a PropertySheet.
            var page = (PropertySheet)Control.FromHandle(new IntPtr(_page = connector.Create(_host.Handle.ToInt32())));
            page.Show();
            return page;
        }

        /// <summary>Writes the profile that weldaVo Work keeps beside a file it downloaded.</summary>
        private string Downloaded(string name, string docid, int version)
        {
            string file = Path.Combine(_recent, name);
            File.WriteAllText(file, "%PDF-1.4 local copy");
            // The part of the id after '!' with dots turned into commas; for example
            // "ACTIVE!101.1" gives "101.1" and then "101,1".
            string number = docid.Substring(docid.IndexOf('!') + 1).Replace('.', ',');
            File.WriteAllText(Path.ChangeExtension(file, ".prf"), "[DOCPROF]\r\nUSERID=ALICE\r\n" +
                $"DOCID=session:127.0.0.1:{new Uri(_url).Port}!database:ACTIVE!document:{number}\r\nTYPE=ACROBAT\r\n" +
                $"EDITDATE=12/01/2026\r\nEDITTIME=10:30:00\r\nDESCRIPTION=Supply contract\r\nVER={version}\r\n");
            return file;
        }

        [Fact]
        public void TheHostStandInOpensADocumentFromTheServerAndClosesIt()
        {
            // Mono writes registry values to its folder later: the host process reads them there.
            using (var options = Registry.CurrentUser.OpenSubKey(@"Software\Galtarix\PDF\V1\Connectors\tordeVan.Connector"))
                options?.Flush();
            // Runs the host program with the connector name as its argument; the host reads one
            // command per line from standard input.
            var host = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Folder, "DmsHost.exe")}\" tordeVan")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // The script is: list the menu, select (sign in, then pick item 1), open, print the
            // local path and title, close, shut down, quit.
            host.StandardInput.Write("menu\nselect\n" + SignIn + "1\nopen\nlocal\ntitle\nclose\nshutdown\nquit\n");
            // Closing standard input ends the script, so the host reaches end of input.
            host.StandardInput.Close();
            // Reading all output before WaitForExit keeps the host from blocking on a full output
            // pipe.
            string output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(30000));

            Assert.Contains("connector: tordeVan.Connector", output);
            Assert.Contains("item: 1 CALLBACK_OPEN \"Open...\" enabled=True", output);
            Assert.Contains("title: Supply contract(101.1)", output);
            // Takes the one line that starts with "local: " and drops that 7-character prefix.
            string local = output.Split('\n').Single(l => l.StartsWith("local: ")).Substring(7).Trim();
            Assert.EndsWith("Supply contract(101.1).PDF", local);
            // The working copy is gone after the close command.
            Assert.False(File.Exists(local));
            Assert.Contains("shutdown", output);
        }

        [Fact]
        public void InitBuildsTheMenuAndShutdownRemovesTheWorkingCopies()
        {
            int num; string title;
            _connector.MenuGetNumberOfItems(out num, out title);
            // The menu has three items, and its title is the one asserted.
            Assert.Equal(3, num);
            Assert.Equal("weldaVo 10", title);
            // Item 1 is enabled with no document; item 2 is disabled for an id the connector does
            // not know and enabled (188) for an open document.
            Assert.True(_connector.MenuGetItemState(1, null));
            Assert.False(_connector.MenuGetItemState(2, "unknown"));

            string id = SelectAndOpen(1);
            string local = _connector.DocGetLocalFile(id);
            Assert.True(_connector.MenuGetItemState(2, id));
            _connector.Shutdown();

            // Shutdown deletes the working copy, and the id then maps to an empty path.
            Assert.False(File.Exists(local));
            Assert.Equal(string.Empty, _connector.DocGetLocalFile(id));
        }

        [Fact]
        public void TheSettingsPageSignsInToANewServerSavesTheOptionsAndRemovesIt()
        {
            // Without the connections file, a new connector starts with no servers; the shared
            // _connector has already read the file in its Init.
            File.Delete(_connections);
            var connector = new Connector();
            connector.Init(null, "enu");
            PropertySheet page = ShowPage(connector);
            var list = Find<ListView>(page, "listView1");
            Assert.Empty(list.Items);
            // The answer fills the URL dialog and confirms it; Type then supplies the sign-in that
            // adding the server needs.
            _answers.Enqueue(f => { Find<TextBox>(f, "server_url").Text = _url; Find<Button>(f, "btnOK").PerformClick(); });
            Type(SignIn);
            Find<Button>(page, "btnAddServer").PerformClick();

            Assert.Equal("127.0.0.1", list.Items.Cast<ListViewItem>().Single().Text);
            Assert.Equal("ALICE", list.Items[0].SubItems[1].Text);
            Find<CheckBox>(page, "docid_in_title").Checked = true;
            // CheckData and then UpdateData, called with the page handle, store the options: DocId
            // goes to the registry and the server list goes to the connections file.
            connector.CheckData(_page);
            connector.UpdateData(_page);
            Assert.True(new PropertySheet.RegSet().DocId);
            Assert.Contains("<server url=\"" + _url + "\" oauth2=\"true\"", File.ReadAllText(_connections));
            Assert.Contains("default=\"127.0.0.1\"", File.ReadAllText(_connections));

            // Selecting the server enables Remove; after Remove, UpdateData rewrites the file
            // without the URL.
            list.Items[0].Selected = true;
            Assert.True(Find<Button>(page, "btnRemoveServer").Enabled);
            Find<Button>(page, "btnRemoveServer").PerformClick();
            connector.UpdateData(_page);
            Assert.Empty(list.Items);
            Assert.DoesNotContain(_url, File.ReadAllText(_connections));
        }

        [Fact]
        public void ActivatingAServerOnThePageSignsInToIt()
        {
            PropertySheet page = ShowPage(_connector);
            var list = Find<ListView>(page, "listView1");
            // StateImageIndex is 0 before sign-in and 1 after it (235).
            Assert.Equal(0, list.Items[0].StateImageIndex);
            Type(SignIn);
            list.Items[0].Selected = true;
            // OnItemActivate is protected, so it is called through reflection to raise
            // ItemActivate as a double-click would.
            typeof(ListView).GetMethod("OnItemActivate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });

            Assert.Equal(1, list.Items[0].StateImageIndex);
            Assert.Equal("ALICE", list.Items[0].SubItems[1].Text);
        }

        [Fact]
        public void AServerCannotBeRemovedWhileADocumentOfItIsOpen()
        {
            string id = SelectAndOpen(1);
            PropertySheet page = ShowPage(_connector);
            Find<ListView>(page, "listView1").Items[0].Selected = true;
            // Remove stays disabled while a document from the selected server is open.
            Assert.False(Find<Button>(page, "btnRemoveServer").Enabled);

            _connector.DocClose(id, DMSConnector.CloseReason.CLOSE_NORMAL);
            // Clearing and setting the selection again makes the page re-evaluate Remove after the
            // close.
            Find<ListView>(page, "listView1").Items[0].Selected = false;
            Find<ListView>(page, "listView1").Items[0].Selected = true;
            Assert.True(Find<Button>(page, "btnRemoveServer").Enabled);
        }

        [Fact]
        public void AServerThatCannotBeReachedGivesTheSignInError()
        {
            // The port is bound and then released, so nothing is listening on it when the page
            // tries to connect.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string closed = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            PropertySheet page = ShowPage(_connector);
            _answers.Enqueue(f => { Find<TextBox>(f, "server_url").Text = closed; Find<Button>(f, "btnOK").PerformClick(); });
            Type(SignIn);
            Find<Button>(page, "btnAddServer").PerformClick();

            // Two dialogs are recorded: the URL dialog first, then the connection error at index
            // 1.
            Assert.Equal(2, _shown.Count);
            Assert.Contains("Cannot connect to the weldaVo Work server " + closed + ": ", _shown[1]);
            // The server is still listed, but its user column stays empty because sign-in failed.
            Assert.Equal("", Find<ListView>(page, "listView1").Items.Cast<ListViewItem>().Single().SubItems[1].Text);
        }

        [Fact]
        public void OpenCopiesTheDocumentWithItsNumberInTheTitle()
        {
            // Turns the document-number option on, which gives the "#101v1 <ACTIVE> - " title form
            // asserted below.
            new PropertySheet.RegSet().DocId = true;
            string id = SelectAndOpen(1, OpenMode.OPEN_NONE);

            string local = _connector.DocGetLocalFile(id);
            // The working copy holds the same bytes as the server's file ACTIVE_101.1.
            Assert.Equal(File.ReadAllText(Path.Combine(Folder, "WorkServer.files", "ACTIVE_101.1")), File.ReadAllText(local));
            Assert.EndsWith("Supply contract(101.1).PDF", local);
            Assert.Equal("#101v1 <ACTIVE> - Supply contract", _connector.DocGetTitle(id));
            // The document was opened with OPEN_NONE, yet the connector reports it as read-write.
            Assert.Equal(OpenMode.OPEN_READWRITE, _connector.DocGetOpenMode(id));
        }

        [Fact]
        public void AReadOnlyCopyIsMarkedAndCanOnlyBeSavedAsANewDocument()
        {
            string id = SelectAndOpen(1, OpenMode.OPEN_READONLY);
            Assert.Equal("Supply contract(101.1) (read-only)", _connector.DocGetTitle(id));

            bool versionOffered = true, newDocChosen = false;
            // Records whether the version options are enabled and whether "new document" is
            // preselected, then closes the dialog, which cancels the save.
            _answers.Enqueue(f =>
            {
                versionOffered = Find<RadioButton>(f, "rbtnNewVersion").Enabled || Find<RadioButton>(f, "rbtnReplace").Enabled;
                newDocChosen = Find<RadioButton>(f, "rbtnNewDoc").Checked;
                f.Close();
            });
            string target;
            _connector.DocPrepareSave(id, 2, new string[0], out target);
            Assert.False(versionOffered);
            Assert.True(newDocChosen);
            // A cancelled save leaves an empty target path.
            Assert.Equal("", target);
        }

        [Fact]
        public void SavingBackAddsAVersionThatTakesThePlaceOfTheDocument()
        {
            string id = SelectAndOpen(1);
            // Confirms the save dialog with its default choice; the "1\n" input answers the picker
            // that follows.
            _answers.Enqueue(f => Find<Button>(f, "btnOK").PerformClick());
            Type("1\n");
            string target, newId;
            _connector.DocPrepareSave(id, 0, new string[0], out target);
            File.WriteAllText(target, "%PDF-1.4 edited");
            // DocSave with the edited working copy returns the id of the new version.
            _connector.DocSave(id, target, out newId);

            Assert.Equal("Supply contract(101.2)", _connector.DocGetTitle(newId));
            Assert.Equal(target, _connector.DocGetLocalFile(newId));
            // The old id no longer has a local file; the new id (315) takes the target path.
            Assert.Equal("", _connector.DocGetLocalFile(id));
            // 15 is the length of "%PDF-1.4 edited" (8 + 1 + 6 characters), so the server stored
            // the edited file.
            Assert.Equal(15, (int)Rest("GET", "/api/documents/ACTIVE!101.2")["size"]);
        }

        [Fact]
        public void SaveAsStoresANewDocumentInTheFolderPicked()
        {
            string id = SelectAndOpen(1);
            // Chooses "new document" in the save dialog; the input "2" then picks the second
            // folder and the next line gives the name.
            _answers.Enqueue(f => { Find<RadioButton>(f, "rbtnNewDoc").Checked = true; Find<Button>(f, "btnOK").PerformClick(); });
            Type("2\nCopy for Bob\n");
            string target, newId;
            _connector.DocPrepareSave(id, 2, new string[0], out target);
            File.WriteAllText(target, "%PDF-1.4 copy");
            _connector.DocSave(id, target, out newId);

            Assert.Equal("Copy for Bob(104.1)", _connector.DocGetTitle(newId));
            JToken doc = Rest("GET", "/api/documents/ACTIVE!104.1");
            // The new document, number 104, is stored in folder ACTIVE!F2 with the PDF extension.
            Assert.Equal("ACTIVE!F2", (string)doc["folder_id"]);
            Assert.Equal("PDF", (string)doc["extension"]);
        }

        [Fact]
        public void AddingALocalFileStoresItAsANewDocumentAndLeavesTheFile()
        {
            string file = Path.Combine(_recent, "memo.pdf");
            File.WriteAllText(file, "%PDF-1.4 memo");
            // Sign-in, then folder 1, then the name "Memo".
            Type(SignIn + "1\nMemo\n");
            string id = _connector.DocAddNew(file, "memo", new string[0]);

            Assert.Equal("Memo(104.1)", _connector.DocGetTitle(id));
            // 13 is the length of "%PDF-1.4 memo" (8 + 1 + 4 characters).
            Assert.Equal(13, (int)Rest("GET", "/api/documents/ACTIVE!104.1")["size"]);
            _connector.DocClose(id, DMSConnector.CloseReason.CLOSE_NORMAL);
            // The added file is kept when the document is closed.
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void CloseRemovesTheWorkingCopyAndItsFolder()
        {
            string id = SelectAndOpen(1);
            string local = _connector.DocGetLocalFile(id);
            _connector.DocClose(id, DMSConnector.CloseReason.CLOSE_NORMAL);

            // Closing removes the working copy's folder and resets the open mode to OPEN_NONE.
            Assert.False(Directory.Exists(Path.GetDirectoryName(local)));
            Assert.Equal(OpenMode.OPEN_NONE, _connector.DocGetOpenMode(id));
        }

        [Fact]
        public void AFileThatWorkDownloadedIsRecognisedAgainAfterCloseRewritesItsProfile()
        {
            // A local file with an INI profile beside it, for version 1 of ACTIVE!101.1.
            string file = Downloaded("contract.pdf", "ACTIVE!101.1", 1);
            Type(SignIn);
            string id = _connector.FileIsFromDms(file);

            Assert.Equal("Supply contract(101.1)", _connector.DocGetTitle(id));
            Assert.Equal(file, _connector.DocGetLocalFile(id));
            _connector.DocClose(id, DMSConnector.CloseReason.CLOSE_NORMAL);
            Assert.True(File.Exists(file));
            // After the close, the profile is rewritten as JSON with an "id" member.
            Assert.Equal("ACTIVE!101.1", (string)JObject.Parse(File.ReadAllText(Path.ChangeExtension(file, ".prf")))["id"]);
            // The rewritten profile is recognised again.
            Assert.Equal("Supply contract(101.1)", _connector.DocGetTitle(_connector.FileIsFromDms(file)));

            // A file that was not downloaded this way gives null.
            Assert.Null(_connector.FileIsFromDms(Path.Combine(Folder, "WorkServer.json")));
        }

        [Fact]
        public void ANewerVersionOnTheServerCanBeOpenedInstead()
        {
            // The POST with an empty body adds version 2, and the PUT uploads content for it, so
            // the server's latest version is newer than the local profile.
            Rest("POST", "/api/documents/ACTIVE!101.1/versions", new byte[0]);
            Rest("PUT", "/api/documents/ACTIVE!101.2/file?extension=pdf", System.Text.Encoding.UTF8.GetBytes("%PDF-1.4 v2"));
            string file = Downloaded("contract.pdf", "ACTIVE!101.1", 1);
            // The one dialog expected is the newer-version notice; its get-latest button swaps the
            // local copy for version 2.
            _answers.Enqueue(f => Find<Button>(f, "btnGetLatest").PerformClick());
            Type(SignIn);
            string id = _connector.FileIsFromDms(file);

            Assert.Contains("The latest version on the server is 2.", _shown.Single());
            Assert.Equal("%PDF-1.4 v2", File.ReadAllText(_connector.DocGetLocalFile(id)));
            Assert.Equal("Supply contract(101.2)", _connector.DocGetTitle(id));
        }
    }
}
