/*
 * Runs the Enterprise Connect connector end to end over a temporary store folder, which the
 * ECSDK_STORE environment variable points at. Before each test the constructor builds a fresh
 * store with one item and a plugin.txt, registers the SDK's COM key, signs out and stores the
 * plugin credentials. One static connector is shared by all tests. SelectFirst answers the item
 * selection through Console.In and records the returned id. Dispose then closes every recorded
 * document still open, restores console input and deletes the store. FormsShown records and closes
 * the message boxes that an action shows.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CALNERO;
using DMSConnector;
using ECConnectorCore;
using Microsoft.Win32;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace BackEnd.Tests
{
    // Enterprise Connect (003 + 004) over the SDK stand-in's store. The progress dialog that
    // DocOpen, DocSave and DocAddNew put around their work is WPF, so those workers are called
    // directly; everything else goes through the connector as the host calls it.
    public class EnterpriseConnectTests : IDisposable
    {
        /// <summary>
        /// HKCR path of the SDK's in-process COM server. The constructor writes it, and the install
        /// check test deletes its CLSID tree to show what happens when the SDK is not installed.
        /// </summary>
        const string SdkKey = @"CLSID\{DB06789A-924B-4833-B100-5B5B8FA811CC}\InprocServer32";
        /// <summary>
        /// A unique folder per test instance, so tests never see each other's item folders,
        /// reservations or versions; Dispose deletes it recursively.
        /// </summary>
        readonly string store = Path.Combine(Path.GetTempPath(), "ecstore_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so Dispose can put back the real console input after SelectFirst and the tests
        /// replace Console.In with scripted answers.
        /// </summary>
        readonly TextReader stdin = Console.In;
        // One connector for the class, as the host has one: Init subscribes static events that
        // Shutdown doesn't remove.
        static Connector connector;
        /// <summary>
        /// Ids returned by SelectFirst or FileIsFromDms; Dispose closes those the connector still
        /// knows, so no local copy or reservation outlives the test.
        /// </summary>
        readonly System.Collections.Generic.List<string> selected = new System.Collections.Generic.List<string>();

        public EnterpriseConnectTests()
        {
            // Set before any SDK call so every store access in this test goes to this test's
            // folder.
            Environment.SetEnvironmentVariable("ECSDK_STORE", store);
            // The empty value name writes the key's default value, the DLL name; with this key
            // missing, CheckInstall returns false and Init throws.
            Registry.ClassesRoot.CreateSubKey(SdkKey).SetValue("", "ecsdk.dll");
            // Item folders are numbered: folder 1 becomes item otcs:1, and a new document is
            // expected to land in folder 2 as otcs:2.
            Directory.CreateDirectory(Path.Combine(store, "otcs", "1"));
            // Server URL and user line for the otcs plugin; links are matched against this URL in
            // the link test.
            File.WriteAllText(Path.Combine(store, "otcs", "plugin.txt"), "url=http://server/otcs/livelink.exe\nuser=alice:secret\n");
            File.WriteAllText(Path.Combine(store, "otcs", "1", "contract.pdf"), "%PDF-1.4 contract");
            // Drops any SDK session an earlier test left open, so each test starts signed out and
            // must sign in with the stored credentials.
            EnterpriseConnectSDK.EnterpriseConnectSDK.SignOut();
            // Only the first test instance creates and initialises the connector; later instances
            // reuse it, so a second Init never subscribes the static events twice.
            if (connector == null)
            {
                connector = new Connector();
                connector.Init(null, "enu");
            }
            // Rewritten before every test because one test stores a wrong password and the
            // settings page test changes it.
            connector.registrySettings.SetPluginCred("otcs", new PluginCred { RESTUrl = "http://server/otcs/cs.exe/api", User = "alice", Assword = "secret" });
            EnterpriseConnect.Initialize(new System.Diagnostics.TraceSource("test"));
        }

        public void Dispose()
        {
            Console.SetIn(stdin);
            // Where skips ids the connector no longer resolves, such as documents a test already
            // closed; 0 is passed as the close reason.
            foreach (string id in selected.Where(i => connector.GetDocumentByUniqId(i) != null))
                connector.DocClose(id, 0);
            // Recursive, so reserved.txt, version.txt and any new item folders go with the store.
            Directory.Delete(store, true);
        }

        string SelectFirst()
        {
            // The selection prompt reads its answer from console input; "1" picks the first listed
            // item, here contract.pdf.
            Console.SetIn(new StringReader("1\n"));
            string[] ids;
            connector.DocSelectFiles(SelectType.SELECT_DEFAULT, 0, out ids);
            // Single throws unless the selection returned exactly one id, failing the calling test
            // early.
            selected.Add(ids.Single());
            return ids.Single();
        }

        [Fact]
        public void InitChecksTheSdkInstallAndBuildsTheMenu()
        {
            int num; string title;
            connector.MenuGetNumberOfItems(out num, out title);
            // The connector's menu has three items.
            Assert.Equal(3, num);
            Assert.True(Directory.Exists(connector.TempRoot));
            // Item 7 stays disabled for an id that names no document.
            Assert.False(connector.MenuGetItemState(7, "unknown"));

            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\{DB06789A-924B-4833-B100-5B5B8FA811CC}");
            try
            {
                // With the key gone, the install check fails and a fresh connector's Init reports
                // it as a COMException.
                Assert.False(CALNERO.Utils.CheckInstall(new System.Diagnostics.TraceSource("t"), 1));
                Assert.Throws<COMException>(() => new Connector().Init(null, "enu"));
            }
            finally
            {
                // Restored in finally so later tests find the SDK registered even if an assertion
                // failed.
                Registry.ClassesRoot.CreateSubKey(SdkKey).SetValue("", "ecsdk.dll");
                // Points the static Connector.theConnector back at the shared connector, so later
                // tests don't work through the instance constructed above.
                Connector.theConnector = connector;
            }
        }

        [Fact]
        public void OpenReservesAndDownloadsAfterTheSdkGotTheStoredCredentials()
        {
            string id = SelectFirst();
            Document doc = connector.GetDocumentByUniqId(id);
            doc.Open(OpenMode.OPEN_READWRITE);

            Assert.Equal("%PDF-1.4 contract", File.ReadAllText(connector.DocGetLocalFile(id)));
            Assert.Equal("contract", connector.DocGetTitle(id));
            Assert.Equal(OpenMode.OPEN_READWRITE, connector.DocGetOpenMode(id));
            // reserved.txt holds the reserving user's name, so opening read-write reserved the
            // item for the current user.
            Assert.Equal(Environment.UserName, File.ReadAllText(Path.Combine(store, "otcs", "1", "reserved.txt")));
            // Once the document is open, menu item 7 is enabled for its id.
            Assert.True(connector.MenuGetItemState(7, id));

            // A second read-write open of the same item is refused.
            Document again = connector.GetDocumentByUniqId(SelectFirst());
            // OperationResult is static, so it is cleared first to make the next assertion see
            // only the second open's outcome.
            Connector.ResetOperationResult();
            again.Open(OpenMode.OPEN_READWRITE);
            Assert.Equal(ConnectorOperationResultID.AlreadyOpened, Connector.OperationResult.ID);
        }

        [Fact]
        public void CredentialsTheSdkRefusesAreReportedOnceAndListNothing()
        {
            // Wrong password and no REST URL, so the SDK refuses to sign in.
            connector.registrySettings.SetPluginCred("otcs", new PluginCred { User = "alice", Assword = "wrong" });
            Console.SetIn(new StringReader("1\n"));
            string[] ids = null;
            // Even with "1" ready on console input, no list is produced: ids stays null and
            // exactly one message box is shown.
            var shown = FormsShown(() => connector.DocSelectFiles(SelectType.SELECT_DEFAULT, 0, out ids));

            Assert.Null(ids);
            Assert.Single(shown);
        }

        // The texts of the forms (message boxes) that the action shows; each is closed.
        static System.Collections.Generic.List<string> FormsShown(Action action)
        {
            // Each tick runs on the UI thread, and only while a message loop pumps, so forms are
            // caught inside the modal loop the action enters.
            var shown = new System.Collections.Generic.List<string>();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The text of a form is taken as the texts of all its controls joined with
                    // spaces; a form without controls gives an empty string.
                    shown.Add(string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
                    // Closing ends the modal loop, so the action can return instead of blocking
                    // the test.
                    f.Close();
                }
            };
            timer.Start();
            action();
            timer.Stop();
            return shown;
        }

        [Fact]
        public void ACancelledSaveOrNewDocumentDialogGivesTheHostTheCancelCodeSilently()
        {
            string id = SelectFirst();
            string target;
            var shown = FormsShown(() =>
            {
                // "cancel" answers the save dialog. The connector turns that into a COMException
                // with E_CANCELLED and shows no message box, so shown stays empty.
                Console.SetIn(new StringReader("cancel\n"));
                Assert.Equal(ERRORS.E_CANCELLED, Assert.Throws<COMException>(() => connector.DocPrepareSave(id, 2, null, out target)).ErrorCode);
                Console.SetIn(new StringReader("cancel\n"));
                Assert.Equal(ERRORS.E_CANCELLED, Assert.Throws<COMException>(() => connector.DocAddNew(Path.Combine(store, "report.pdf"), "report", null)).ErrorCode);
            });
            Assert.Empty(shown);
        }

        [Fact]
        public void SaveBackAddsAVersionAndCloseKeepsTheReservationUnlessForced()
        {
            string id = SelectFirst();
            connector.GetDocumentByUniqId(id).Open(OpenMode.OPEN_READWRITE);

            // An empty line answers the save dialog, which here gives a target file under the
            // connector's TempRoot.
            Console.SetIn(new StringReader("\n"));
            string target;
            connector.DocPrepareSave(id, 2, null, out target);
            Assert.StartsWith(connector.TempRoot, target);
            File.WriteAllText(target, "%PDF-1.4 signed");
            // Save returns null on success. It replaces contract.pdf with the new content and
            // raises version.txt to 2.
            Assert.Null(connector.GetDocumentByUniqId(id).Save(target));
            Assert.Equal("%PDF-1.4 signed", File.ReadAllText(Path.Combine(store, "otcs", "1", "contract.pdf")));
            Assert.Equal("2", File.ReadAllText(Path.Combine(store, "otcs", "1", "version.txt")));

            string local = connector.DocGetLocalFile(id);
            // A normal close deletes the local copy but leaves reserved.txt in place, unless
            // ForcedUnreserve is set.
            connector.DocClose(id, (int)DMSConnector.CloseReason.CLOSE_NORMAL);
            Assert.False(File.Exists(local));
            Assert.True(File.Exists(Path.Combine(store, "otcs", "1", "reserved.txt")));
        }

        [Fact]
        public void SaveOfTheSdksOwnLocalCopyIsWrittenIntoThatCopy()
        {
            string id = SelectFirst();
            connector.GetDocumentByUniqId(id).Open(OpenMode.OPEN_READWRITE);
            string local = connector.DocGetLocalFile(id);
            // FileIsFromDms maps the local copy's path back to a document id. That id is recorded
            // so Dispose closes it too.
            string fromDms = connector.FileIsFromDms(local);
            selected.Add(fromDms);

            string target, newId;
            connector.DocPrepareSave(fromDms, 0, null, out target);
            File.WriteAllText(target, "%PDF-1.4 signed");
            // Saving through the id of the local copy creates no new document; newId is null and
            // the content goes into the local file itself.
            connector.DocSave(fromDms, target, out newId);

            Assert.Null(newId);
            Assert.Equal("%PDF-1.4 signed", File.ReadAllText(local));
        }

        [Fact]
        public void ForcedUnreserveReleasesTheUsersOwnEarlierReservation()
        {
            string reserved = Path.Combine(store, "otcs", "1", "reserved.txt");
            // A reservation by the current user already exists before the open.
            File.WriteAllText(reserved, Environment.UserName);
            string id = SelectFirst();
            connector.GetDocumentByUniqId(id).Open(OpenMode.OPEN_READWRITE);
            // ForcedUnreserve is static; it is reset in finally so other tests keep the default,
            // where close keeps the reservation.
            Connector.ForcedUnreserve = true;
            try
            {
                connector.DocClose(id, (int)DMSConnector.CloseReason.CLOSE_NORMAL);
            }
            finally
            {
                Connector.ForcedUnreserve = false;
            }
            Assert.False(File.Exists(reserved));
        }

        [Fact]
        public void NewDocumentGoesToTheChosenRepository()
        {
            string source = Path.Combine(store, "report.pdf");
            File.WriteAllText(source, "%PDF-1.4 report");
            // The save dialog reads the target repository name from console input.
            Console.SetIn(new StringReader("otcs\n"));
            var sc = EnterpriseConnect.Instance.Api.SaveDlg("report.pdf", new[] { ECConnectorCore.Utils.SaveFilterByExtension(".pdf") });
            // CreateNewDocument uploads the source into the next item folder, 2, and takes the
            // title from the file name without extension.
            Document created = Document.CreateNewDocument(sc, source);

            Assert.Equal("otcs:2", created.OTDoc.ItemID);
            Assert.Equal("%PDF-1.4 report", File.ReadAllText(Path.Combine(store, "otcs", "2", "report.pdf")));
            Assert.Equal("report", created.Title);
        }

        [Fact]
        public void LocalCopiesAndLivelinkLinksAreRecognised()
        {
            // A link can be the first thing the host hands over: no session is open yet.
            EnterpriseConnect.Instance.ShutDown();
            string linked;
            // A link on the server named in plugin.txt with objId=1 resolves to item 1; the same
            // link on another host resolves to null.
            connector.HandleDocumentLink("http://server/otcs/livelink.exe?func=ll&objId=1", out linked);
            Assert.Equal(1, connector.GetDocumentByUniqId(linked).OTDoc.PluginItemID);
            connector.HandleDocumentLink("http://elsewhere/livelink.exe?func=ll&objId=1", out linked);
            Assert.Null(linked);

            string id = SelectFirst();
            connector.GetDocumentByUniqId(id).Open(OpenMode.OPEN_READONLY);
            string local = connector.DocGetLocalFile(id);

            string fromDms = connector.FileIsFromDms(local);
            Assert.Equal("otcs:1", connector.GetDocumentByUniqId(fromDms).OTDoc.ItemID);
            // A file in the store that is not a local copy of an open document maps to no id.
            Assert.Null(connector.FileIsFromDms(Path.Combine(store, "otcs", "plugin.txt")));

        }

        [Fact]
        public void SettingsPageListsPluginsAndStoresProtectedCredentials()
        {
            // The display name comes from this per-user registry key; the key is deleted at the
            // end of the test.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Open Text\Enterprise Connect\Solutions\otcs"))
                key.SetValue("DisplayName", "Content Server");
            var page = (IPropertyPageHandler)connector;
            // Create returns the page's window handle, which GetSheet turns back into the sheet
            // form.
            int hwnd = page.Create(0);
            var sheet = PropertySheet2.GetSheet(hwnd);
            var plugins = (ComboBox)sheet.Controls["Plugins"];
            Assert.Contains(plugins.Items.Cast<OTPluginInfo>(), p => p.UniqID == "otcs" && p.DisplayName == "Content Server");

            // Credentials... shows the stored ones; what the user types there is stored.
            plugins.SelectedIndex = plugins.Items.Cast<OTPluginInfo>().ToList().FindIndex(p => p.UniqID == "otcs");
            string shownUser = null;
            // The credentials dialog is modal, so a timer reads and fills it from inside its loop;
            // it stops itself at the first visible dialog so the OK click runs only once.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<PluginCredsDlg>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                shownUser = dialog.User;
                dialog.Assword = "changed";
                dialog.Controls.OfType<Button>().Single(b => b.Name == "OK").PerformClick();
            };
            timer.Start();
            var enter = sheet.Controls["buttonEnterCreds"];
            // OnClick is protected and is invoked through reflection. It shows the dialog and
            // returns only after the timer has clicked OK.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(enter, new object[] { EventArgs.Empty });
            timer.Dispose();

            Assert.Equal("alice", shownUser);
            // A new ECRegistry reads the stored values back: the password is changed and the REST
            // URL is still the one set in the constructor.
            var cred = new ECRegistry().GetPluginCred("otcs");
            Assert.Equal("changed", cred.Assword);
            Assert.Equal("http://server/otcs/cs.exe/api", cred.RESTUrl);
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Open Text\Enterprise Connect\Solutions", true))
                key.DeleteSubKeyTree("otcs");
        }
    }
}
