using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BoxConnector;
using DmsNetCommon.GenericTypes;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace BackEnd.Tests
{
    // The Box connector (007) over the Box SDK stand-in's store. Opening and saving run their
    // download and upload behind a WPF progress window, so those two workers are called directly;
    // the rest goes through the connector as the host calls it, the dialogs answered as a user
    // would.
    public class BoxTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name gives each test its own store; Dispose deletes it with
        /// everything in it.
        /// </summary>
        readonly string store = Path.Combine(Path.GetTempPath(), "boxstore_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so that Dispose can restore the console input that SignIn and the sign-in tests
        /// swap for a StringReader.
        /// </summary>
        readonly TextReader stdin = Console.In;
        /// <summary>
        /// Its handle is the connector's ParentWindow and the parent given to Create.
        /// </summary>
        readonly Form host = new Form();
        readonly Connector connector = new Connector();

        public BoxTests()
        {
            Environment.SetEnvironmentVariable("BOX_STORE", store);
            // Item creates the store folder too, through CreateDirectory on the nested path, so
            // the two File.WriteAllText calls below find it. Collaborator u2 is what lets bob see
            // this folder in the later tests.
            Item("1001", "type=folder", "name=Documents", "parent=0", "owner=u1", "collab=u2:editor");
            Item("1002", "type=file", "name=report.pdf", "parent=1001", "owner=u1", "version=1");
            File.WriteAllText(Path.Combine(store, "items", "1002", "v1"), "%PDF-1.4 report");
            File.WriteAllText(Path.Combine(store, "users.txt"), "u1|alice|alice@example.com\nu2|bob|bob@example.com\n");
            // ConnectionManager.Instance is shared by the whole process. The ids are copied with
            // ToList first, so the removal never runs while the GetConnections sequence is still
            // being enumerated.
            foreach (string id in ConnectionManager.Instance.GetConnections().Select(c => c.ConnectionId).ToList())
                ConnectionManager.Instance.RemoveConnection(id);
            // The settings are kept in a file across tests, so accounts and sync save are reset
            // and saved before Init reads them.
            var settings = new BoxSettings();
            settings.ClearAccounts();
            settings.SetSyncSave(false);
            settings.Save();
            connector.Init(null, "enu");
            connector.ParentWindow = host.Handle.ToInt32();
        }

        public void Dispose()
        {
            // The console is restored first, so nothing that Shutdown reads comes from a test's
            // reader.
            Console.SetIn(stdin);
            connector.Shutdown();
            host.Dispose();
            Directory.Delete(store, true);
        }

        void Item(string id, params string[] lines)
        {
            Directory.CreateDirectory(Path.Combine(store, "items", id));
            // Every item gets the same modified_at. The conflict test replaces that line with a
            // later time to make the document look changed in Box since it was opened.
            File.WriteAllLines(Path.Combine(store, "items", id, "item.txt"), lines.Concat(new[] { "status=active", "modified_by=u1", "modified_at=2026-12-01T10:00:00.0000000Z" }));
        }

        string Stored(string id, string key)
        {
            // Gives the text after "key=" on the first matching line, e.g. "u1" for key "lock" on
            // a line "lock=u1". It gives null when no line has the key, which is how a released
            // lock is asserted. The '=' in the prefix keeps "lock" from matching a longer key.
            return File.ReadAllLines(Path.Combine(store, "items", id, "item.txt")).Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
        }

        // Runs the call while a timer answers the modal dialogs it opens, one step a dialog.
        static void WithDialogs(Action call, params Action<Form>[] steps)
        {
            // The steps run in order, one for each modal dialog the call opens.
            var queue = new Queue<Action<Form>>(steps);
            // A Windows Forms timer ticks on the UI thread. It still fires while call is blocked
            // inside a dialog's modal message loop, and that is what lets the steps act on the
            // dialog.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The last visible modal form is the topmost one, e.g. a message box that a picker
                // opened.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                // Ticks that come before a dialog appears, or after every step is used, do
                // nothing. If a dialog opens with no step left, it stays open and the test hangs
                // rather than fails.
                if (dialog == null || queue.Count == 0)
                    return;
                // Stopped while the step runs, so that a click which opens a nested modal loop is
                // not re-entered by the next tick; it starts again for the following dialog.
                timer.Stop();
                queue.Dequeue()(dialog);
                timer.Start();
            };
            timer.Start();
            try { call(); }
            finally { timer.Dispose(); }
            // Fails when fewer dialogs appeared than steps were given.
            Assert.Empty(queue);
        }

        static IEnumerable<Control> All(Control parent)
        {
            // Depth-first: each control followed by all of its descendants.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        static Action<Form> Pick(string name)
        {
            return f =>
            {
                // Single throws unless the dialog has exactly one ListView. SelectReport calls
                // Pick twice in one step, first on the folder and then on the file listed after
                // it.
                var list = All(f).OfType<ListView>().Single();
                list.Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
                All(f).OfType<Button>().Single(b => b.Name == "selectButton").PerformClick();
            };
        }

        static Action<Form> Click(string text)
        {
            // Matches a button by Name or by its text with the & mnemonic removed, e.g. "&OK" for
            // "OK"; the first match in control order wins.
            return f => All(f).OfType<Button>().First(b => b.Name == text || b.Text.Replace("&", "") == text).PerformClick();
        }

        void SignIn(string user)
        {
            // The sign-in reads the user name from the console, and only that one line is
            // supplied.
            Console.SetIn(new StringReader(user + "\n"));
            int hwnd = connector.Create(host.Handle.ToInt32());
            // The page is a child of the host's settings dialog, not shown here: its button is
            // clicked as the user's click reaches it.
            var add = All(PropertySheet.GetSheet(hwnd)).OfType<Button>().Single(b => b.Name == "btnAdd");
            // PerformClick clicks only a button that can be selected, and a button on an unshown
            // sheet can't be, so the protected OnClick is called through reflection.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(add, new object[] { EventArgs.Empty });
            // Commits the page as the host does on OK.
            connector.UpdateData(hwnd);
        }

        Document SelectReport()
        {
            string[] ids = null;
            WithDialogs(() => connector.DocSelectFiles(DMSConnector.SelectType.SELECT_DEFAULT, 0, out ids), f => { Pick("Documents")(f); Pick("report.pdf")(f); });
            // Single fails unless exactly one document was picked.
            return connector.Doc(ids.Single());
        }

        [Fact]
        public void InitBuildsTheMenuAndShutdownRemovesTheTempFolder()
        {
            int num; string title;
            connector.MenuGetNumberOfItems(out num, out title);
            Assert.Equal(3, num);
            int id, big, small; string text, tip; bool toolbar, noDoc; DMSConnector.CallbackType cb;
            connector.MenuGetMenuItem(1, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
            Assert.Equal(DMSConnector.CallbackType.CALLBACK_SAVE, cb);
            Assert.False(connector.MenuGetItemState(7, "none"));
            string temp = connector.TempFolder;
            Assert.True(Directory.Exists(temp));
            // Dispose calls Shutdown again, so a second Shutdown after this one must not throw.
            connector.Shutdown();
            Assert.False(Directory.Exists(temp));
        }

        [Fact]
        public void AccountsAreAddedThroughTheSignInAndKeptProtected()
        {
            SignIn("alice");
            // users.txt maps alice to u1.
            Assert.Equal("u1", ConnectionManager.Instance.GetSelectedConnectionId());
            string xml = File.ReadAllText(new BoxSettings().GetSettingFile());
            Assert.Contains("alice@example.com", xml);
            string token = ConnectionManager.Instance.GetSelectedConnection().AccessToken;
            // The settings file keeps the account's email but not its access token as plain text.
            Assert.DoesNotContain(token, xml);

            // On the page as DmsHost shows it, the account is removed and sync save checked; OK
            // with the handle that Create gave stores both.
            int hwnd = connector.Create(host.Handle.ToInt32());
            var sheet = PropertySheet.GetSheet(hwnd);
            sheet.Show();
            // Alice's account is the only one, so it is Items[0].
            All(sheet).OfType<ListView>().Single().Items[0].Selected = true;
            All(sheet).OfType<Button>().Single(b => b.Name == "btnRemove").PerformClick();
            All(sheet).OfType<CheckBox>().Single().Checked = true;
            connector.UpdateData(hwnd);
            sheet.Dispose();
            Assert.Empty(new BoxSettings().GetAccounts());
            Assert.True(new BoxSettings().IsSyncSave());
        }

        [Fact]
        public void AFailedFirstSignInIsShownAndCancelsTheSelection()
        {
            // "nobody" is not in users.txt, so the sign-in fails. Its error message is answered
            // with OK, and the selection then ends in a COMException.
            Console.SetIn(new StringReader("nobody\n"));
            string[] ids = null;
            WithDialogs(() => Assert.Throws<COMException>(() => connector.DocSelectFiles(DMSConnector.SelectType.SELECT_DEFAULT, 0, out ids)),
                Click("OK"));
            Assert.Null(ConnectionManager.Instance.GetSelectedConnection());
        }

        [Fact]
        public void OpenReadWriteLocksAndDownloads_CloseUnlocksAndRemovesTheCopy()
        {
            SignIn("alice");
            Document doc = SelectReport();
            connector.PrepareOpen(doc, DMSConnector.OpenMode.OPEN_READWRITE);
            Assert.True(connector.Download(doc));
            Assert.Equal("%PDF-1.4 report", File.ReadAllText(connector.DocGetLocalFile(doc.UniqueId)));
            // A read-write open locks the item for the signed-in user.
            Assert.Equal("u1", Stored("1002", "lock"));
            Assert.Equal(DMSConnector.OpenMode.OPEN_READWRITE, connector.DocGetOpenMode(doc.UniqueId));

            // Read before DocClose, so that the removed copy can be checked afterwards.
            string local = doc.LocalFileName;
            connector.DocClose(doc.UniqueId, DMSConnector.CloseReason.CLOSE_NORMAL);
            Assert.Null(Stored("1002", "lock"));
            Assert.False(File.Exists(local));
        }

        [Fact]
        public void ADocumentLockedByAnotherUserOpensReadOnlyWhenTheUserAgrees()
        {
            SignIn("bob");
            Document doc = SelectReport();
            // The item is locked by u1 while bob is signed in. The single OK step also proves that
            // the open asked the user.
            File.AppendAllText(Path.Combine(store, "items", "1002", "item.txt"), "lock=u1\n");
            WithDialogs(() => connector.PrepareOpen(doc, DMSConnector.OpenMode.OPEN_READWRITE), Click("OK"));
            connector.Download(doc);
            Assert.Equal(DMSConnector.OpenMode.OPEN_READONLY, doc.OpenMode);
            Assert.True(DmsNetCommon.file_attributes.get_read_only(doc.LocalFileName));
            Assert.EndsWith("_(Read only)", connector.DocGetTitle(doc.UniqueId));

            Document again = SelectReport();
            // A second read-write attempt on the locked document is refused when the user answers
            // Cancel.
            WithDialogs(() => Assert.Throws<COMException>(() => connector.PrepareOpen(again, DMSConnector.OpenMode.OPEN_READWRITE)), Click("Cancel"));
        }

        [Fact]
        public void SaveAddsAVersionUnlessTheDocumentChangedInBoxAndTheUserCancels()
        {
            SignIn("alice");
            Document doc = SelectReport();
            connector.PrepareOpen(doc, DMSConnector.OpenMode.OPEN_READWRITE);
            connector.Download(doc);

            connector.PrepareSave(doc, 0);
            string target = Path.Combine(connector.TempFolder, "target.pdf");
            File.WriteAllText(target, "%PDF-1.4 signed");
            DMSItem saved = connector.Upload(doc, target);
            // A save as a new version gives null here, unlike the save-as test below, where Saved
            // gives the new document's id.
            Assert.Null(connector.Saved(doc, saved, target));
            Assert.Equal("2", Stored("1002", "version"));
            Assert.Equal("report.pdf (v 2)", connector.DocGetTitle(doc.UniqueId));
            Assert.Equal("%PDF-1.4 signed", File.ReadAllText(Path.Combine(store, "items", "1002", "v2")));

            // Someone else saved meanwhile: the user is asked, and cancels.
            var lines = File.ReadAllLines(Path.Combine(store, "items", "1002", "item.txt")).Where(l => !l.StartsWith("modified_at=")).Concat(new[] { "modified_at=2026-12-13T10:00:00.0000000Z" });
            File.WriteAllLines(Path.Combine(store, "items", "1002", "item.txt"), lines);
            WithDialogs(() => Assert.Throws<COMException>(() => connector.PrepareSave(doc, 0)), Click("Cancel"));
        }

        [Fact]
        public void SyncSaveStoresANewVersionOnlyWithTheOptionOn()
        {
            SignIn("alice");
            Document doc = SelectReport();
            connector.PrepareOpen(doc, DMSConnector.OpenMode.OPEN_READWRITE);
            connector.Download(doc);
            bool cancel, clearDirty;
            connector.CancelDocSave(doc.UniqueId, doc.LocalFileName, out cancel);
            connector.DocWillSave(doc.UniqueId, doc.LocalFileName);
            connector.DocDidSave(doc.UniqueId, out clearDirty);
            // With ApplySyncOnSave off, the save events upload nothing: the version stays at 1 and
            // clearDirty stays false.
            Assert.False(clearDirty);
            Assert.Equal("1", Stored("1002", "version"));

            connector.ApplySyncOnSave = true;
            connector.CancelDocSave(doc.UniqueId, doc.LocalFileName, out cancel);
            Assert.False(cancel);
            connector.DocWillSave(doc.UniqueId, doc.LocalFileName);
            // Written after DocWillSave; the assertions below show that this content reaches v2
            // through SyncSaveFile.
            File.WriteAllText(doc.LocalFileName, "%PDF-1.4 synced");
            // DocDidSave runs this upload in the WPF progress window, as save does.
            connector.Saved(doc, connector.Upload(doc, doc.SyncSaveFile), doc.SyncSaveFile);
            Assert.Equal("2", Stored("1002", "version"));
            Assert.Equal("%PDF-1.4 synced", File.ReadAllText(Path.Combine(store, "items", "1002", "v2")));
        }

        [Fact]
        public void TheAccountChosenInThePickerIsUsedAndStaysSelected()
        {
            SignIn("alice");
            // Bob signs in last, so the picker's account is switched to alice explicitly.
            SignIn("bob");
            string[] ids = null;
            WithDialogs(() => connector.DocSelectFiles(DMSConnector.SelectType.SELECT_DEFAULT, 0, out ids),
                f => { All(f).OfType<ComboBox>().Single().Text = "alice"; Pick("Documents")(f); Pick("report.pdf")(f); });
            connector.PrepareOpen(connector.Doc(ids.Single()), DMSConnector.OpenMode.OPEN_READWRITE);
            // The lock by u1 shows that the account chosen in the picker did the open.
            Assert.Equal("u1", Stored("1002", "lock"));
            Assert.Equal("u1", ConnectionManager.Instance.GetSelectedConnectionId());
            Assert.Equal("u1", new BoxSettings().Settings.DefaultAccount);
        }

        [Fact]
        public void SaveAsGoesToANewDocumentInThePickedFolder()
        {
            SignIn("alice");
            Document doc = SelectReport();
            connector.PrepareOpen(doc, DMSConnector.OpenMode.OPEN_READONLY);
            connector.Download(doc);

            WithDialogs(() => connector.PrepareSave(doc, 3), f =>
            {
                All(f).OfType<TextBox>().Single(t => t.Name == "fileNameTextBox").Text = "copy.pdf";
                // The new item lands in the folder the picker shows, asserted below as 1001, where
                // the report was opened from.
                Click("selectButton")(f);
            });
            string target = Path.Combine(connector.TempFolder, "copy.pdf");
            File.WriteAllText(target, "%PDF-1.4 copy");
            DMSItem saved = connector.Upload(doc, target);
            string newId = connector.Saved(doc, saved, target);

            Assert.Equal("copy.pdf", Stored(saved.Id, "name"));
            Assert.Equal("1001", Stored(saved.Id, "parent"));
            // Only the first word of the title is compared, the name without the rest of the
            // title.
            Assert.Equal("copy.pdf", connector.DocGetTitle(newId).Split(' ')[0]);
        }

        [Fact]
        public void SaveOfADocumentMovedOrDeletedInBoxAsksForANewPlace()
        {
            SignIn("alice");
            Document doc = SelectReport();
            connector.PrepareOpen(doc, DMSConnector.OpenMode.OPEN_READWRITE);
            Item("1003", "type=folder", "name=Archive", "parent=0", "owner=u1");
            // Moves the report from 1001 to the new folder 1003 by rewriting its parent line.
            var lines = File.ReadAllLines(Path.Combine(store, "items", "1002", "item.txt")).Select(l => l == "parent=1001" ? "parent=1003" : l);
            File.WriteAllLines(Path.Combine(store, "items", "1002", "item.txt"), lines.ToArray());
            var shown = new List<Form>();
            Action<Form> cancelPicker = f => { shown.Add(f); Click("cancelButton")(f); };
            // Expected in order: a message answered with OK, then a picker that is cancelled, so
            // the save throws. The deleted case below repeats this, and the four forms shown are
            // checked for that order.
            WithDialogs(() => Assert.Throws<COMException>(() => connector.PrepareSave(doc, 0)), f => { shown.Add(f); Click("OK")(f); }, cancelPicker);

            // Removing the item's folder deletes the document from the store.
            Directory.Delete(Path.Combine(store, "items", "1002"), true);
            WithDialogs(() => Assert.Throws<COMException>(() => connector.PrepareSave(doc, 0)), f => { shown.Add(f); Click("OK")(f); }, cancelPicker);
            Assert.Equal(new[] { false, true, false, true }, shown.Select(f => f is DmsNetCommon.Forms.ContentPickerForm));

            // The lock can't be released on a deleted document: the user is told once.
            WithDialogs(() => connector.DocClose(doc.UniqueId, DMSConnector.CloseReason.CLOSE_NORMAL), Click("OK"));
        }

        [Fact]
        public void DocumentPropertiesShowTheFileInformation()
        {
            SignIn("alice");
            Document doc = SelectReport();
            // The path passed in comes back as one of the properties, next to the owner's name.
            var props = ConnectionManager.Instance[doc.Connection].GetDocProperties(doc.DocID, "Root/Documents");
            Assert.Contains(props, p => p.Value == "alice");
            Assert.Contains(props, p => p.Value == "Root/Documents");
            Form shown = null;
            // Action 7 is expected to show the properties form, which the step closes.
            WithDialogs(() => connector.MenuAction(7, doc.UniqueId), f => { shown = f; f.Close(); });
            Assert.IsType<DmsNetCommon.Forms.DocPropertiesForm>(shown);
        }
    }
}
