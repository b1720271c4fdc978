/*
 * Runs the GoogleDrive connector's host calls against a local GoogleServer that serves a temporary
 * folder as the drive. The connector's settings point at that server, and a browser script is put
 * first on PATH for sign-in. Each test gets a new connector with no account: the stored settings
 * file and token folder are moved aside and brought back in Dispose. Run enqueues answers that a
 * timer applies to each new modal form in turn, and records each form's text in shown. The Steps
 * helpers sign in, select and open documents by chaining these calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DMSConnector;
using DmsNetCommon.Forms;
using GoogleDrive;
using GoogleDrive.Core;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The GoogleDrive connector's jobs, as the host calls them, against the GoogleServer stand-in
    /// (started here on a free loopback port over a temporary folder) and the browser stand-in.
    /// Dialogs are answered from a timer that runs inside their modal loops. The steps that pass
    /// through the WPF progress window (download and upload) can't run under Mono: there the test
    /// runs the worker that the window would run, with the same data.
    /// </summary>
    public class GoogleDriveTests : IDisposable
    {
        /// <summary>
        /// Part of the message shown when a save finds the file deleted on the server.
        /// </summary>
        const string NotFound = "could not be uploaded to the original location, because it does not exist";
        readonly string drive = Path.Combine(Path.GetTempPath(), "gdrive-" + Guid.NewGuid().ToString("N"));
        readonly GoogleServer.Server server;
        readonly Connector connector;
        /// <summary>
        /// One entry per modal form Run saw, in order: a message box gives caption and text, any
        /// other form gives type name and caption.
        /// </summary>
        readonly List<string> shown = new List<string>();
        /// <summary>
        /// Filled by Run and emptied when its call returns, so unused answers never reach the next
        /// call.
        /// </summary>
        readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();

        public GoogleDriveTests()
        {
            Directory.CreateDirectory(Path.Combine(drive, "Reports"));
            File.WriteAllText(Path.Combine(drive, "Reports", "q1.pdf"), "%PDF-1.4 first quarter");
            File.WriteAllText(Path.Combine(drive, "notes.txt"), "notes");
            // Binding port 0 lets the OS choose a free port, which is released again for the
            // server to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The server serves the drive folder and reports this account address and name, which
            // sign-in stores in the settings file.
            server = new GoogleServer.Server(port, drive, "ann@example.test", "Ann Example");
            server.Start();

            // The settings object is reached through reflection; overriding these four URLs sends
            // every OAuth, user-info and Drive call to the local server.
            var settings = (ApplicationSettingsBase)typeof(Connector).Assembly.GetType("GoogleDrive.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["GoogleAuthUrl"] = server.BaseUrl + "o/oauth2/v2/auth";
            settings["GoogleTokenUrl"] = server.BaseUrl + "oauth2/v4/token";
            settings["GoogleUserInfoUrl"] = server.BaseUrl + "oauth2/v3/userinfo";
            settings["GoogleDriveApiUrl"] = server.BaseUrl + "drive/v3/";

            // The user's browser: the stand-in script found on PATH as xdg-open.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output folder to the first parent that holds the browser script
            // folder.
            while (!Directory.Exists(Path.Combine(dir, "stubs", "GoogleServer", "browser")))
                dir = Path.GetDirectoryName(dir);
            string browser = Path.Combine(dir, "stubs", "GoogleServer", "browser");
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            // Prepended only once, so repeated test constructions don't grow PATH.
            if (!path.StartsWith(browser))
                Environment.SetEnvironmentVariable("PATH", browser + Path.PathSeparator + path);

            // No account yet; a user's own account is put aside and comes back afterwards.
            Keep(new StoredSettings().GetSettingFile(), true);
            Keep(GoogleApiWrapper.DataStoreFolder, true);

            connector = new Connector();
            connector.Init(null, "enu");
            connector.ParentWindow = 0;
        }

        public void Dispose()
        {
            // Forms a failed test left open are closed first, so Shutdown and later tests don't
            // meet them.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Close();
            connector.Shutdown();
            server.Dispose();
            // A failed delete is ignored so the user's settings still get restored below.
            try { Directory.Delete(drive, true); } catch (Exception) { }
            // The test account doesn't stay behind for the next run of the connector.
            Keep(new StoredSettings().GetSettingFile(), false);
            Keep(GoogleApiWrapper.DataStoreFolder, false);
        }

        // Moves a file or folder aside (aside) or deletes it and brings the one put aside back.
        static void Keep(string path, bool aside)
        {
            // Trailing separators are trimmed so a folder path gets a sibling named
            // name.kept-by-tests, not a child inside it.
            string kept = path.TrimEnd('/', '\\') + ".kept-by-tests";
            // With aside set, the current item moves to the kept name, unless a kept copy already
            // exists; then the current item is deleted and the older kept copy stays.
            if (File.Exists(path)) { if (aside && !File.Exists(kept)) File.Move(path, kept); else File.Delete(path); }
            if (Directory.Exists(path)) { if (aside && !Directory.Exists(kept)) Directory.Move(path, kept); else Directory.Delete(path, true); }
            // Without aside, the test's own file or folder is deleted above and the kept one is
            // moved back; if nothing was kept, nothing comes back.
            if (!aside && File.Exists(kept)) File.Move(kept, path);
            if (!aside && Directory.Exists(kept)) Directory.Move(kept, path);
        }

        // ---- dialogs ----

        /// <summary>Runs a call while a timer answers its dialogs in turn; a dialog without an answer is cancelled.</summary>
        T Run<T>(Func<T> call, params Action<Form>[] dialogAnswers)
        {
            foreach (var a in dialogAnswers) answers.Enqueue(a);
            var seen = new HashSet<Form>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The newest visible modal form not answered yet. The browser wait form is
                    // skipped, so it is left to finish sign-in on its own instead of being
                    // cancelled.
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && f.Name != "BrowserAuthWaitForm" && !seen.Contains(f));
                    if (form == null) return;
                    seen.Add(form);
                    // Message box forms have a private msgbox_text field that holds the message;
                    // other forms are recorded by type name and caption.
                    var field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    shown.Add(field != null ? form.Text + ": " + field.GetValue(form) : form.GetType().Name + ": " + form.Text);
                    try
                    {
                        (answers.Count > 0 ? answers.Dequeue() : f => f.DialogResult = DialogResult.Cancel)(form);
                    }
                    catch (Exception x)
                    {
                        // An exception must not leave the tick: Mono would stop the timer.
                        shown.Add("answer failed: " + x.Message);
                        form.DialogResult = DialogResult.Cancel;
                    }
                };
                timer.Start();
                // The timer lives only for this call; any answers left over are dropped in
                // finally.
                try { return call(); }
                finally { answers.Clear(); }
            }
        }

        void Run(Action call, params Action<Form>[] dialogAnswers)
        {
            // Wraps the action with a dummy result so it can use the generic Run.
            Run(() => { call(); return 0; }, dialogAnswers);
        }

        static Action<Form> Answer(DialogResult result)
        {
            return f => f.DialogResult = result;
        }

        static void Click(Control button)
        {
            // Invokes the protected OnClick through reflection, which raises the button's Click
            // handlers.
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>In the picker: opens each folder named, then picks the last name(s) ("a|b").</summary>
        static Action<Form> Pick(params string[] names)
        {
            return form =>
            {
                // Searched recursively because the list sits inside nested containers of the
                // picker.
                var list = (ListView)form.Controls.Find("listView", true)[0];
                foreach (string name in names)
                {
                    // ".." goes one folder up through the picker's up button instead of selecting
                    // an item.
                    if (name == "..")
                    {
                        Click(form.Controls.Find("upButton", true)[0]);
                        continue;
                    }
                    list.SelectedItems.Clear();
                    // A name such as "a|b" selects both items before the single click on select.
                    foreach (string n in name.Split('|'))
                        list.Items.Cast<ListViewItem>().First(i => i.Text == n).Selected = true;
                    // The select button opens a selected folder or returns the selected files, so
                    // each name is one step down.
                    Click(form.Controls.Find("selectButton", true)[0]);
                }
            };
        }

        /// <summary>In the save picker: opens each folder named, then saves under the last name.</summary>
        static Action<Form> SaveAs(params string[] names)
        {
            return form =>
            {
                // All names but the last are folders to open: SaveAs("Reports", "Memo") opens
                // Reports, then saves as Memo.
                if (names.Length > 1) Pick(names.Take(names.Length - 1).ToArray())(form);
                // The list is focused and cleared so that, with nothing selected, the click works
                // on the typed file name.
                form.Controls.Find("listView", true)[0].Select();
                ((ListView)form.Controls.Find("listView", true)[0]).SelectedItems.Clear();
                form.Controls.Find("fileNameTextBox", true)[0].Text = names.Last();
                Click(form.Controls.Find("selectButton", true)[0]);
            };
        }

        // ---- steps ----

        string Account()
        {
            // After sign-in, the account id is the stored default connection's id.
            return new StoredSettings().GetDefaultConnection().Id;
        }

        string SignInThroughPropertyPage()
        {
            // Create builds the property sheet and returns its handle, which FromHandle turns back
            // into the form.
            int hwnd = connector.Create(0);
            var sheet = (Form)Control.FromHandle(new IntPtr(hwnd));
            // Clicking Add runs the browser sign-in; CheckData and UpdateData then commit the new
            // account to stored settings.
            Run(() => Click(sheet.Controls.Find("buttonAdd", true)[0]));
            connector.CheckData(hwnd);
            connector.UpdateData(hwnd);
            sheet.Dispose();
            return Account();
        }

        Document Doc(string docId)
        {
            // The connector's documents are held in a private dictionary and read through
            // reflection; an unknown id throws KeyNotFoundException.
            var documents = (Dictionary<string, Document>)typeof(Connector).GetField("_documents", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connector);
            return documents[docId];
        }

        /// <summary>
        /// DocOpen up to its WPF progress window, then the download that the window runs; returns
        /// the text of the messages shown.
        /// </summary>
        string OpenDocument(string docId)
        {
            // DocOpen runs up to the progress window and any dialog it shows is cancelled; the
            // document's own Open and the download then finish the job.
            Run(() => connector.DocOpen(docId, OpenMode.OPEN_READWRITE));
            Document doc = Doc(docId);
            doc.Open(OpenMode.OPEN_READWRITE);
            using (var api = new GoogleApiWrapper())
            {
                // The wrapper must be signed in with the document's account before downloading
                // into its local file name.
                api.AuthAndWait(doc.UserAccount);
                api.DownloadFileProgress(null, new DoWorkEventArgs(new DownloadProgressData { FileId = doc.FileId, Destination = doc.LocalFileName }));
            }
            return string.Join("\n", shown);
        }

        string SelectOne(params string[] names)
        {
            // Pick answers the picker, and Single requires exactly one selected id.
            string[] ids = Run(() => { string[] r; connector.DocSelectFiles(SelectType.SELECT_SINGLE_FILE, 0, out r); return r; }, Pick(names));
            return ids.Single();
        }

        // ---- jobs ----

        [Fact]
        public void InitGivesTheMenuAndItsStates()
        {
            int num; string title;
            connector.MenuGetNumberOfItems(out num, out title);
            Assert.Equal(3, num);
            Assert.Equal("Google Drive", title);
            // Each item is reduced to id, text, callback type and whether it needs no document.
            var items = Enumerable.Range(0, num).Select(i =>
            {
                int id, big, small; string text, tip; bool toolbar, noDoc; CallbackType cb;
                connector.MenuGetMenuItem(i, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
                return Tuple.Create(id, text, cb, noDoc);
            }).ToList();
            Assert.Equal(Tuple.Create(1, "Open from Google Drive...", CallbackType.CALLBACK_OPEN, true), items[0]);
            Assert.Equal(Tuple.Create(2, "Save on Google Drive...", CallbackType.CALLBACK_SAVE, false), items[1]);
            Assert.Equal(Tuple.Create(7, "Document Properties...", CallbackType.CALLBACK_MENUITEM, false), items[2]);
            // Item 1 is enabled without a document; item 7 is disabled for an unknown id.
            Assert.True(connector.MenuGetItemState(1, ""));
            Assert.False(connector.MenuGetItemState(7, "no-such-doc"));
            // Only indexes below the count of 3 are valid; index 3 throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => { int a, b, c; string d, e; bool f, g; CallbackType h; connector.MenuGetMenuItem(3, out a, out d, out e, out f, out h, out b, out c, out g); });
        }

        [Fact]
        public void AddAccountSignsInThroughTheBrowserAndStoresTokenAndSettings()
        {
            string account = SignInThroughPropertyPage();

            // Adding an account shows no modal form that Run records; the browser wait form is not
            // counted.
            Assert.Empty(shown);
            // A token file name is returned for the new account.
            Assert.False(string.IsNullOrEmpty(GoogleApiWrapper.GetTokenFileName(account)));
            string xml = File.ReadAllText(new StoredSettings().GetSettingFile());
            Assert.Contains("ann@example.test", xml);
            Assert.Contains("Ann Example", xml);
            // The stored token opens the Drive.
            using (var api = new GoogleApiWrapper())
            {
                api.AuthAndWait(account);
                // The stored token works without a new sign-in and reaches the drive's root
                // folder.
                Assert.Equal("root", api.GetRootFolderId());
            }
        }

        [Fact]
        public void OpenFromDriveSignsInPicksAndDownloads()
        {
            // No account yet: selecting signs in first (browser), then shows the picker.
            string docId = SelectOne("My Drive", "Reports", "q1.pdf");
            // Only the picker is recorded; the sign-in that came before it shows no recorded form.
            Assert.Equal(new[] { "ContentPickerForm: Open from Google Drive" }, shown);
            Assert.Equal("q1", connector.DocGetTitle(docId));
            Assert.Contains("ann@example.test", File.ReadAllText(new StoredSettings().GetSettingFile()));

            OpenDocument(docId);
            string local = connector.DocGetLocalFile(docId);
            Assert.Equal("q1.pdf", Path.GetFileName(local));
            Assert.Equal("%PDF-1.4 first quarter", File.ReadAllText(local));
            Assert.Equal(OpenMode.OPEN_READWRITE, connector.DocGetOpenMode(docId));
            // The picker remembers the folder for the next time.
            Assert.Equal("Reports", new StoredSettings().GetDefaultLoadPath().Items.Last().FolderName);
        }

        [Fact]
        public void NewDocumentGoesToTheFolderPickedInTheSavePicker()
        {
            string account = SignInThroughPropertyPage();
            // A sibling of the drive folder, so the source is not itself part of the served drive.
            string source = Path.Combine(drive + "-src", "Memo.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(source));
            File.WriteAllText(source, "memo text");

            // DocAddNew runs to its upload, which needs the WPF progress window.
            Assert.Throws<COMException>(() => Run(() => connector.DocAddNew(source, "Memo", new string[0]), SaveAs("Reports", "Memo")));
            Assert.Equal("ContentPickerForm: Save to Google Drive", shown[0]);

            // The upload that the window runs, with what DocAddNew hands it.
            using (var api = new GoogleApiWrapper())
            {
                api.AuthAndWait(account);
                string reports = api.GetChildItems("root").Single(f => f.Name == "Reports").Id;
                // The same data DocAddNew gives the upload: Parents from the Reports folder's id,
                // and UploadModeCreate set so a new file is made.
                var e = new DoWorkEventArgs(new UploadProgressData { SourceFile = source, DestinationFile = "Memo.txt", Parents = api.GetTargetIdList(new List<string> { reports }), UploadModeCreate = true });
                api.UploadFileProgress(null, e);
                // 9 is the length of "memo text".
                Assert.Equal(9, api.GetFileInfo((string)e.Result, "size").Size);
            }
            Assert.Equal("memo text", File.ReadAllText(Path.Combine(drive, "Reports", "Memo.txt")));
            Directory.Delete(Path.GetDirectoryName(source), true);
        }

        [Fact]
        public void SaveWritesBackAndSaveAsAsksAndPicksAnotherTarget()
        {
            SignInThroughPropertyPage();
            string docId = SelectOne("My Drive", "Reports", "q1.pdf");
            OpenDocument(docId);
            shown.Clear();

            // Save (item 0): no question, the host writes over the local copy.
            string target;
            // Item 0 gives the local copy itself as the target, without a dialog.
            connector.DocPrepareSave(docId, 0, new string[0], out target);
            Assert.Equal(connector.DocGetLocalFile(docId), target);
            File.WriteAllText(target, "%PDF-1.4 changed");
            Document doc = Doc(docId);
            using (var api = new GoogleApiWrapper())
            {
                api.AuthAndWait(doc.UserAccount);
                // With UploadModeCreate false and the operative file id, the upload replaces the
                // existing q1.pdf.
                api.UploadFileProgress(null, new DoWorkEventArgs(new UploadProgressData { SourceFile = target, DestinationFile = doc.OperativeFileName, UploadModeCreate = false, FileID = doc.OperativeFileId }));
            }
            Assert.Equal("%PDF-1.4 changed", File.ReadAllText(Path.Combine(drive, "Reports", "q1.pdf")));

            // Save As (the save item): "No" to overwriting leads to the picker; a new name.
            Run(() => connector.DocPrepareSave(docId, 2, new string[0], out target), Answer(DialogResult.No), SaveAs("q1-copy"));
            Assert.StartsWith("File already exists", shown[0]);
            Assert.Equal("ContentPickerForm: Save to Google Drive", shown[1]);
            Assert.NotEqual(connector.DocGetLocalFile(docId), target);
            Assert.StartsWith(Path.GetTempPath(), target);
            // The original extension is added to the typed name, and a new file has no file id
            // yet.
            Assert.Equal("q1-copy.pdf", doc.SaveAsData.FileName);
            Assert.Null(doc.SaveAsData.FileId);

            // Cancel on the question cancels the save.
            shown.Clear();
            // Cancel on the question aborts with a COMException after that single form.
            Assert.Throws<COMException>(() => Run(() => connector.DocPrepareSave(docId, 2, new string[0], out target), Answer(DialogResult.Cancel)));
            Assert.Single(shown);
        }

        [Fact]
        public void SyncSaveAsksOnAServerChangeAndReportsADeletedFileOnce()
        {
            SignInThroughPropertyPage();
            var settings = new StoredSettings();
            // Load, change and Save in that order, so the other stored settings stay and the
            // server check before saving is switched on.
            settings.Load();
            settings.SetSyncSave(true);
            settings.Save();
            string docId = SelectOne("My Drive", "notes.txt");
            OpenDocument(docId);
            string local = connector.DocGetLocalFile(docId);
            shown.Clear();

            bool cancel;
            // The server copy is unchanged since the open, so no question is shown.
            Run(() => connector.CancelDocSave(docId, local, out cancel));
            Assert.Empty(shown);

            // Someone saved on the server after the open: the question; Cancel stops the save.
            File.SetLastWriteTimeUtc(Path.Combine(drive, "notes.txt"), DateTime.UtcNow.AddHours(1));
            cancel = Run(() => { bool c; connector.CancelDocSave(docId, local, out c); return c; }, Answer(DialogResult.Cancel));
            Assert.True(cancel);
            Assert.StartsWith("Remote file has been changed", shown.Single());

            connector.DocWillSave(docId, local);
            // DocWillSave records the local path as the save target name.
            Assert.Equal(local, Doc(docId).SaveAsData.FileName);

            // The file is gone from the server: one message, the local copy turns read-only, and
            // DocDidSave uploads nothing.
            shown.Clear();
            File.Delete(Path.Combine(drive, "notes.txt"));
            // With the file deleted, the check doesn't cancel; it shows one message and sets the
            // local copy read-only.
            cancel = Run(() => { bool c; connector.CancelDocSave(docId, local, out c); return c; });
            Assert.False(cancel);
            Assert.Contains(NotFound, shown.Single());
            Assert.True((File.GetAttributes(local) & FileAttributes.ReadOnly) != 0);
            // DocDidSave then uploads nothing, shows nothing more and leaves the dirty flag set.
            bool clearDirty = Run(() => { bool c; connector.DocDidSave(docId, out c); return c; });
            Assert.False(clearDirty);
            Assert.Single(shown);
        }

        [Fact]
        public void DocumentPropertiesShowTheFileInfoFromDrive()
        {
            SignInThroughPropertyPage();
            string docId = SelectOne("My Drive", "Reports", "q1.pdf");
            Assert.True(connector.MenuGetItemState(7, docId));
            List<KeyValuePair<string, string>> props = null;
            string name = null;
            // The answer copies the properties and file name out of the dialog before closing it.
            Run(() => connector.MenuAction(7, docId), f => { props = ((DocPropertiesForm)f).Properties; name = ((DocPropertiesForm)f).FileName; f.Close(); });
            Assert.Equal("q1.pdf", name);
            var dict = props.ToDictionary(p => p.Key, p => p.Value);
            Assert.Equal("PDF File", dict["type"]);
            Assert.Equal("Reports", dict["location"]);
            // 22 bytes is the length of "%PDF-1.4 first quarter" as written in the constructor.
            Assert.Equal("22 bytes", dict["size"]);
            // Owners comes from the account name the server reports.
            Assert.Equal("Ann Example", dict["owners"]);
        }

        [Fact]
        public void CloseAndShutdownRemoveTheLocalCopies()
        {
            SignInThroughPropertyPage();
            string first = SelectOne("My Drive", "Reports", "q1.pdf");
            // The picker reopens in Reports, the folder remembered from the first pick, so ".."
            // goes back to My Drive before picking notes.txt.
            string second = SelectOne("..", "notes.txt");
            OpenDocument(first);
            OpenDocument(second);
            string firstLocal = connector.DocGetLocalFile(first), secondLocal = connector.DocGetLocalFile(second);

            connector.DocClose(first, DMSConnector.CloseReason.CLOSE_NORMAL);
            // A normal close removes the folder of the local copy, and the id then gives an empty
            // title.
            Assert.False(Directory.Exists(Path.GetDirectoryName(firstLocal)));
            Assert.Equal("", connector.DocGetTitle(first));
            Assert.True(File.Exists(secondLocal));

            // Shutdown removes the local copies of documents still open.
            connector.Shutdown();
            Assert.False(File.Exists(secondLocal));
            Assert.Equal("", connector.DocGetTitle(second));
        }

        // ---- rules the jobs rest on ----

        [Fact]
        public void TheTopOfThePickerIsTheThreeViewsWithoutADriveCall()
        {
            // An unknown account and an empty folder id still list the three views, so the top
            // level never calls the drive.
            var items = connector.GetFolderContent("no-account", "");
            Assert.Equal(new[] { "My Drive", "Shared with me", "Starred" }, items.Values.Select(i => i.Name).ToArray());
            // The views are folders only, under parent "0".
            Assert.True(items.Values.All(i => i.IsFolder && !i.IsFile && i.Parent == "0"));
        }

        [Fact]
        public void SavingIntoTheTopViewIsRefusedWithOneMessageAndNoUpload()
        {
            SignInThroughPropertyPage();
            string source = Path.Combine(drive, "notes.txt");
            // From the root, ".." climbs to the top views, where saving is refused: after the
            // picker comes a rights message, and the drive folder keeps only its original two
            // entries.
            Assert.Throws<COMException>(() => Run(() => connector.DocAddNew(source, "Memo", new string[0]), SaveAs("..", "Memo")));
            Assert.Equal(2, shown.Count);
            Assert.StartsWith("You don't have enough rights to change the document on Google Drive", shown[1]);
            Assert.Equal(new[] { "notes.txt", "Reports" }, Directory.GetFileSystemEntries(drive).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void SaveOfAFileGoneFromTheServerAsksForANewPlaceSilently()
        {
            SignInThroughPropertyPage();
            string docId = SelectOne("My Drive", "notes.txt");
            OpenDocument(docId);
            shown.Clear();
            File.Delete(Path.Combine(drive, "notes.txt"));
            string target = null;
            // With the file gone, a plain save opens the save picker directly, with no message;
            // the picker is cancelled, so the call throws.
            Assert.Throws<COMException>(() => Run(() => connector.DocPrepareSave(docId, 0, new string[0], out target)));
            Assert.Equal(new[] { "ContentPickerForm: Save to Google Drive" }, shown);
        }
    }
}
