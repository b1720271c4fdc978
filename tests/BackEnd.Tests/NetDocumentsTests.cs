/*
 * Exercises the document-management connector end to end through its host-facing calls, against a
 * file-based store that is built fresh in a temp folder for each test. The constructor writes an
 * account file and two documents, each a folder holding a key=value profile and numbered version
 * folders, and names the store in an environment variable. Before each call that may prompt, a
 * test replaces Console.In with scripted dialog answers. Shown closes and records any message
 * boxes so that calls don't block. Dispose shuts the connector down, restores standard input and
 * the variable, and deletes the store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DMSConnector;
using Microsoft.Win32;
using ElveRex;
using NDEConnectorCore;
using Xunit;
using CloseReason = DMSConnector.CloseReason;

namespace BackEnd.Tests
{
    // The NetDocuments connector (010 + 012) driven as the host drives it, over a store of the
    // client stand-in (stubs/NetDocuments) in a temp folder; dialog answers come from Console.In.
    public class NetDocumentsTests : IDisposable
    {
        /// <summary>
        /// A new Guid per test instance, so each test builds and deletes its own store.
        /// </summary>
        readonly string store = Path.Combine(Path.GetTempPath(), "ndstore_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so that Dispose can restore it, since the tests replace Console.In with scripted
        /// answers.
        /// </summary>
        readonly TextReader stdin = Console.In;
        /// <summary>
        /// Set by Start. Dispose shuts it down unless a test has already done so and cleared it.
        /// </summary>
        Connector connector;

        public NetDocumentsTests()
        {
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "account.txt"), "host=vault.netvoyage.com\nuser=jsmith\npassword=secret\ncabinet=Main\n");
            // Layout: store/<id>/profile.txt plus store/<id>/1/<name> as version 1. The second
            // document's profile adds a check-out by another account, which later tests rely on.
            AddDocument("0000-0000-0001", "Report.pdf", "report v1", "");
            AddDocument("0000-0000-0002", "Memo.pdf", "memo v1", "checkedout=ann\n");
            // Set last, once the store is complete. The connector finds the store through this
            // variable, as the local paths asserted below show.
            Environment.SetEnvironmentVariable("NETDOCUMENTS_STORE", store);
        }

        public void Dispose()
        {
            // Empty input makes any prompt during shutdown read nothing instead of waiting on the
            // real console.
            Console.SetIn(new StringReader(""));
            if (connector != null)
                Shown(() => connector.Shutdown());
            Console.SetIn(stdin);
            Environment.SetEnvironmentVariable("NETDOCUMENTS_STORE", null);
            // Read-only downloads can make Directory.Delete fail, so every file's attributes are
            // reset first.
            foreach (string f in Directory.GetFiles(store, "*", SearchOption.AllDirectories))
                File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(store, true);
        }

        /// <summary>
        /// Writes one document in the store's layout. The profile starts with name, cabinet and
        /// creator lines and is followed by the extra profile text, and version folder 1 holds the
        /// file under its name.
        /// </summary>
        void AddDocument(string id, string name, string content, string profile)
        {
            Directory.CreateDirectory(Path.Combine(store, id, "1"));
            File.WriteAllText(Path.Combine(store, id, "profile.txt"), "name=" + name + "\ncabinet=Main\ncreatedby=jsmith\n" + profile);
            File.WriteAllText(Path.Combine(store, id, "1", name), content);
        }

        string Profile(string id)
        {
            // Raw profile text, used to assert that check-out lines appear or vanish.
            return File.ReadAllText(Path.Combine(store, id, "profile.txt"));
        }

        // The host's start: the connector class, Init, and the answers its dialogs will read.
        Connector Start(string answers)
        {
            // Input is swapped before the connector is created, so every dialog from then on reads
            // these answers.
            Console.SetIn(new StringReader(answers));
            connector = new Connector();
            connector.Init(null, "enu");
            return connector;
        }

        string[] Select(SelectType type = SelectType.SELECT_DEFAULT)
        {
            string[] ids;
            // Window handle 0. The out array is null when the dialog selects nothing, as after an
            // empty answer line.
            connector.DocSelectFiles(type, 0, out ids);
            return ids;
        }

        string OpenFirst(string answers, OpenMode mode)
        {
            // The answers cover the whole selection dialog. On first use they start with the
            // password line and then a list number such as 1. Once the session is signed in, a
            // later call passes only the number, as "2\n".
            Console.SetIn(new StringReader(answers));
            // Takes the first selected id. If the selection came back null, indexing it throws
            // NullReferenceException.
            string id = Select()[0];
            connector.DocOpen(id, mode);
            return id;
        }

        // Runs the action and closes each message box that it shows, as its user would; returns
        // their texts.
        static List<string> Shown(Action action)
        {
            var texts = new List<string>();
            // A WinForms timer ticks on the UI thread's message loop, which the modal loop of an
            // open message box keeps pumping. So every 100 ms while a box is up, the tick finds
            // and closes it.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList snapshots the collection, because closing a form removes it from
                // Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // Reads the private text field by reflection. Where that field is missing, the
                    // form's caption is recorded instead.
                    var field = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    texts.Add(field != null ? (string)field.GetValue(f) : f.Text);
                    f.Close();
                }
            };
            timer.Start();
            // finally stops the timer even when the action throws, so an Assert.Throws inside the
            // action leaves no timer running.
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }

        /// <summary>
        /// The answers are the password, then an empty line that selects nothing, so Select returns
        /// null after signing in. Item 0 opens with no document open, and item 1 saves and needs a
        /// document.
        /// </summary>
        [Fact]
        public void InitListsOpenAndSaveMenuAndShutdownRemovesTempRoot()
        {
            Start("secret\n\n");
            int num; string title;
            connector.MenuGetNumberOfItems(out num, out title);
            Assert.Equal(2, num);
            Assert.Equal("NetDocuments", title);
            int id, big, small; string text, tip; bool toolbar, noDoc; CallbackType cb;
            connector.MenuGetMenuItem(0, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
            Assert.Equal(new object[] { 1, CallbackType.CALLBACK_OPEN, "Öffnen in NetDocuments", true }, new object[] { id, cb, text, noDoc });
            connector.MenuGetMenuItem(1, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
            Assert.Equal(new object[] { 2, CallbackType.CALLBACK_SAVE, "In NetDocuments speichern", false }, new object[] { id, cb, text, noDoc });

            Assert.Null(Select());
            // TempRoot exists once the session is up, and Shutdown removes it. connector is nulled
            // so that Dispose does not shut down a second time.
            string tempRoot = NetDocs.TempRoot;
            Assert.True(Directory.Exists(tempRoot));
            connector.Shutdown();
            connector = null;
            Assert.False(Directory.Exists(tempRoot));
        }

        /// <summary>
        /// Read-write puts the copy under store/.local/&lt;account user&gt;/&lt;id&gt;/&lt;name&gt;
        /// and leaves it writable. The profile gains a checked-out line for the account user, and
        /// the title drops the extension. Read-only puts the copy under TempRoot with the read-only
        /// attribute.
        /// </summary>
        [Fact]
        public void OpenReadWriteChecksOutAndReadOnlyDownloadsAReadOnlyCopy()
        {
            Start("");
            string rw = OpenFirst("secret\n1\n", OpenMode.OPEN_READWRITE);
            string local = connector.DocGetLocalFile(rw);
            Assert.Equal(Path.Combine(store, ".local", "jsmith", "0000-0000-0001", "Report.pdf"), local);
            Assert.Equal("report v1", File.ReadAllText(local));
            Assert.False(Connector.IsFileReadOnly(local));
            Assert.Equal("Report", connector.DocGetTitle(rw));
            Assert.Equal(OpenMode.OPEN_READWRITE, connector.DocGetOpenMode(rw));
            Assert.Contains("checkedout=jsmith", Profile("0000-0000-0001"));

            // Only the list number this time, since the session is already signed in. It picks the
            // second document, which another account has checked out but which is only read here.
            string ro = OpenFirst("2\n", OpenMode.OPEN_READONLY);
            local = connector.DocGetLocalFile(ro);
            Assert.StartsWith(NetDocs.TempRoot, local);
            Assert.Equal("memo v1", File.ReadAllText(local));
            Assert.True(Connector.IsFileReadOnly(local));
            Assert.Equal(OpenMode.OPEN_READONLY, connector.DocGetOpenMode(ro));
        }

        /// <summary>
        /// Saving with menu item 0 writes back to the open copy: the target is the local file
        /// itself. The saved text becomes version folder 2, and newId stays null because the
        /// document is the same.
        /// </summary>
        [Fact]
        public void SaveOfCheckedOutDocumentAddsVersionSilently()
        {
            Start("");
            string id = OpenFirst("secret\n1\n", OpenMode.OPEN_READWRITE);
            string target, newId;
            connector.DocPrepareSave(id, 0, new string[0], out target);
            Assert.Equal(connector.DocGetLocalFile(id), target);
            File.WriteAllText(target, "report v2");
            connector.DocSave(id, target, out newId);
            Assert.Null(newId);
            Assert.Equal("report v2", File.ReadAllText(Path.Combine(store, "0000-0000-0001", "2", "Report.pdf")));
        }

        /// <summary>
        /// The answers are the password, then an empty line that accepts the save dialog as given.
        /// The new document gets the next id after the two seeded ones and a stored file named from
        /// the title plus the source's .pdf extension. Its profile carries the cabinet line that
        /// the account file has.
        /// </summary>
        [Fact]
        public void DocAddNewStoresNewDocumentThroughSaveDialog()
        {
            string source = Path.Combine(store, "offer.pdf");
            File.WriteAllText(source, "offer");
            Start("secret\n\n");
            string id = connector.DocAddNew(source, "Offer", new string[0]);
            Assert.NotNull(id);
            Assert.Equal("Offer", connector.DocGetTitle(id));
            Assert.Equal("offer", File.ReadAllText(Path.Combine(store, "0000-0000-0003", "1", "Offer.pdf")));
            Assert.Contains("cabinet=Main", Profile("0000-0000-0003"));
        }

        /// <summary>
        /// Closing a read-write copy uploads the edit as version 2, drops the check-out line and
        /// deletes the local file. Closing a read-only copy removes its whole temp folder.
        /// </summary>
        [Fact]
        public void CloseChecksInChangesAndRemovesDownloadedCopy()
        {
            Start("");
            string rw = OpenFirst("secret\n1\n", OpenMode.OPEN_READWRITE);
            string local = connector.DocGetLocalFile(rw);
            File.WriteAllText(local, "report edited");
            connector.DocClose(rw, CloseReason.CLOSE_NORMAL);
            Assert.False(File.Exists(local));
            Assert.DoesNotContain("checkedout", Profile("0000-0000-0001"));
            Assert.Equal("report edited", File.ReadAllText(Path.Combine(store, "0000-0000-0001", "2", "Report.pdf")));

            string ro = OpenFirst("2\n", OpenMode.OPEN_READONLY);
            string folder = Path.GetDirectoryName(connector.DocGetLocalFile(ro));
            connector.DocClose(ro, CloseReason.CLOSE_NORMAL);
            Assert.False(Directory.Exists(folder));

            // Opened read-only, then read-write: Close checks the edits in.
            string both = OpenFirst("1\n", OpenMode.OPEN_READONLY);
            // The same id is upgraded in place. The later close treats it as read-write, so the
            // edit becomes version 3, after the version 2 made above.
            connector.DocOpen(both, OpenMode.OPEN_READWRITE);
            File.WriteAllText(connector.DocGetLocalFile(both), "report edited again");
            connector.DocClose(both, CloseReason.CLOSE_NORMAL);
            Assert.DoesNotContain("checkedout", Profile("0000-0000-0001"));
            Assert.Equal("report edited again", File.ReadAllText(Path.Combine(store, "0000-0000-0001", "3", "Report.pdf")));
        }

        /// <summary>
        /// Only the read-write local copy maps back to an id, with the same title and mode. A file
        /// created beside the store is unknown and yields null.
        /// </summary>
        [Fact]
        public void FileIsFromDmsKnowsCheckedOutFilesOnly()
        {
            Start("");
            string local = connector.DocGetLocalFile(OpenFirst("secret\n1\n", OpenMode.OPEN_READWRITE));
            string id = connector.FileIsFromDms(local);
            Assert.NotNull(id);
            Assert.Equal("Report", connector.DocGetTitle(id));
            Assert.Equal(OpenMode.OPEN_READWRITE, connector.DocGetOpenMode(id));

            string other = Path.Combine(store, "other.pdf");
            File.WriteAllText(other, "x");
            Assert.Null(connector.FileIsFromDms(other));
        }

        /// <summary>
        /// The single answer is a wrong password. Exactly one message box appears and nothing is
        /// selected.
        /// </summary>
        [Fact]
        public void SignInFailureShowsLoginFailedOnceAndSelectsNothing()
        {
            Start("wrong\n");
            string[] ids = null;
            var shown = Shown(() => ids = Select());
            Assert.Null(ids);
            Assert.Equal(new[] { "Anmeldung ist fehlgeschlagen!" }, shown);
        }

        /// <summary>
        /// A second selection of the same document yields its own id. Opening that id read-write
        /// while the first copy is checked out throws COMException after one message box, and the
        /// second id is left with no local file.
        /// </summary>
        [Fact]
        public void SecondReadWriteOpenOfSameVersionIsRefused()
        {
            Start("");
            OpenFirst("secret\n1\n", OpenMode.OPEN_READWRITE);
            Console.SetIn(new StringReader("1\n"));
            string again = Select()[0];
            var shown = Shown(() => Assert.Throws<COMException>(() => connector.DocOpen(again, OpenMode.OPEN_READWRITE)));
            Assert.Equal(new[] { "Das Dokument wurde bereits von einem anderem Account aus geöffnet." }, shown);
            Assert.Null(connector.DocGetLocalFile(again));
        }

        /// <summary>
        /// Asking read-write for a document that another account has checked out falls back to
        /// read-only. The copy gets the read-only attribute and the title gets a suffix, and the
        /// other account's check-out line stays in the profile.
        /// </summary>
        [Fact]
        public void DocumentCheckedOutByAnotherUserOpensReadOnly()
        {
            Start("");
            string id = OpenFirst("secret\n2\n", OpenMode.OPEN_READWRITE);
            Assert.Equal(OpenMode.OPEN_READONLY, connector.DocGetOpenMode(id));
            Assert.True(Connector.IsFileReadOnly(connector.DocGetLocalFile(id)));
            Assert.Equal("Memo READ ONLY", connector.DocGetTitle(id));
            Assert.Contains("checkedout=ann", Profile("0000-0000-0002"));
        }

        /// <summary>
        /// With the SAVE item, DocPrepareSave hands out a separate target, not the local copy. The
        /// answer "+2" saves into document 2 as its version 2 and returns a new id. Answering
        /// cancel throws E_CANCELLED without any message box and stores neither a version 3 nor a
        /// new document.
        /// </summary>
        [Fact]
        public void SaveMenuItemSavesAsNewVersionOfChosenDocumentOrCancels()
        {
            Start("");
            string id = OpenFirst("secret\n1\n", OpenMode.OPEN_READWRITE);
            string target, newId = null;
            connector.DocPrepareSave(id, (int)DmsNetCommon.ItemId.SAVE, new string[0], out target);
            Assert.NotEqual(connector.DocGetLocalFile(id), target);
            File.WriteAllText(target, "into memo");
            Console.SetIn(new StringReader("+2\n"));
            connector.DocSave(id, target, out newId);
            Assert.NotNull(newId);
            Assert.Equal("into memo", File.ReadAllText(Path.Combine(store, "0000-0000-0002", "2", "Memo.pdf")));

            connector.DocPrepareSave(id, (int)DmsNetCommon.ItemId.SAVE, new string[0], out target);
            File.WriteAllText(target, "not saved");
            Console.SetIn(new StringReader("cancel\n"));
            var shown = Shown(() => Assert.Equal(ERRORS.E_CANCELLED, Assert.Throws<COMException>(() => connector.DocSave(id, target, out newId)).ErrorCode));
            Assert.Empty(shown);
            Assert.False(Directory.Exists(Path.Combine(store, "0000-0000-0002", "3")));
            Assert.False(Directory.Exists(Path.Combine(store, "0000-0000-0003")));
        }

        [Fact]
        public void SaveUnderAnotherNameWithEchoRetentionKeepsABackupUntilClose()
        {
            // Creates the EchoRetention value, set to 0, under the current user's settings key for
            // this test only. The finally block deletes it again and tolerates its absence.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\NetVoyage\NetDocuments"))
                key.SetValue("EchoRetention", "0");
            try
            {
                Start("");
                string id = OpenFirst("secret\n1\n", OpenMode.OPEN_READWRITE);
                string target, newId;
                connector.DocPrepareSave(id, (int)DmsNetCommon.ItemId.SAVE, new string[0], out target);
                File.WriteAllText(target, "notes");
                Console.SetIn(new StringReader("Notes\n"));
                connector.DocSave(id, target, out newId);
                File.Delete(target);
                // With that value present, a backup holding the open document's version 1 text
                // stays under TempRoot after the save, even once the save target is deleted, and
                // is gone after the document closes.
                Func<string[]> backups = () => Directory.GetFiles(NetDocs.TempRoot, "Report.pdf", SearchOption.AllDirectories);
                Assert.Equal("report v1", File.ReadAllText(Assert.Single(backups())));
                connector.DocClose(id, CloseReason.CLOSE_NORMAL);
                Assert.Empty(backups());
            }
            finally
            {
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\NetVoyage\NetDocuments", true))
                    key.DeleteValue("EchoRetention", false);
            }
        }

        /// <summary>
        /// The host line differs from the seeded account only in letter case, and the cabinet line
        /// is gone. Selection then shows no box and returns null. The password line left unread in
        /// Console.In shows that no sign-in prompt ran.
        /// </summary>
        [Fact]
        public void HostNotListedInNetDocsSignsNotInAndSelectsNothing()
        {
            File.WriteAllText(Path.Combine(store, "account.txt"), "host=Vault.netvoyage.com\nuser=jsmith\npassword=secret\n");
            Start("secret\n1\n");
            string[] ids = null;
            Assert.Empty(Shown(() => ids = Select()));
            Assert.Null(ids);
            Assert.Equal("secret", Console.In.ReadLine());
        }

        /// <summary>
        /// The document's folder is removed after it was selected. The open then throws
        /// COMException, and one generic error box is shown.
        /// </summary>
        [Fact]
        public void OpenOfDocumentGoneFromStoreFailsWithGeneralError()
        {
            Start("secret\n1\n");
            string id = Select()[0];
            Directory.Delete(Path.Combine(store, "0000-0000-0001"), true);
            var shown = Shown(() => Assert.Throws<COMException>(() => connector.DocOpen(id, OpenMode.OPEN_READWRITE)));
            Assert.Equal(new[] { "General error" }, shown);
        }
    }
}
