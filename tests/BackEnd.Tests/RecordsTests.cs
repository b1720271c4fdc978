/*
 * Each test builds its own temporary record store, points HPTRIM_STORE at it, and seeds dataset
 * "main" with seven records and one offline file entry. It then initialises a Connector whose
 * parent is a hidden form. The SDK's query, pick and property dialogs read their answers from
 * Console.In, so a test queues them with Input before each call, while Boxes answers every message
 * box with Yes and records its text. Tests drive the connector through select, open, save,
 * add-new, properties and close. They check results by reloading the store through StoreFolder.
 * Dispose shuts the connector down, then clears file attributes so the whole store folder can be
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DMSConnector;
using DmsNetCommon;
using HP.HPTRIM.SDK.Store;
using HPTrimConnectorCore;
using Microsoft.Win32;
using Xunit;
using Trim = HPTrimConnectorCore.HPTrim;

namespace BackEnd.Tests
{
    /// <summary>
    /// The records connector core (008) over the wrapper API (006) and the SDK stand-in. DocOpen
    /// runs its work behind a WPF progress window, so a test opens through Document.Open, the step
    /// DocOpen runs behind its dialog.
    /// </summary>
    public class RecordsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the random folder name gives every test
        /// its own store and records.
        /// </summary>
        readonly string store = Path.Combine(Path.GetTempPath(), "records-" + Guid.NewGuid().ToString("N"));
        readonly string offlineFile;
        /// <summary>
        /// Kept so that Dispose can put back the console input that Input replaces.
        /// </summary>
        readonly TextReader stdin = Console.In;
        readonly Boxes boxes = new Boxes();
        /// <summary>
        /// The form is never shown; reading its Handle creates the window, which then serves as
        /// parent for the connector's dialogs.
        /// </summary>
        readonly Form hostWindow = new Form();
        Connector connector;

        public RecordsTests()
        {
            // Seeded before Init, because Init fails with a COMException when the class key is
            // missing (see InitFailsWithoutTheClientInstall).
            SeedRegistry();
            Directory.CreateDirectory(store);
            // The "default" file names the dataset that is used without asking;
            // WithoutADefaultDatasetTheUserPicksOne deletes it to force a pick.
            File.WriteAllText(Path.Combine(store, "default"), "main");
            // Set before the first StoreFolder.Save in NewDataset and before Init, so that both
            // the fixture and the connector use this folder.
            Environment.SetEnvironmentVariable("HPTRIM_STORE", store);
            offlineFile = Path.Combine(store, "offline", "Contract.pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(offlineFile));
            File.WriteAllText(offlineFile, "offline copy");
            // The offline entry ties this local file to record R1, which
            // LocalFileOfAnOfflineRecordIsRecognised expects to resolve to the title "Contract".
            NewDataset("main", new OfflineRecordData { FullFileName = offlineFile, Record = "R1" });
            // Seven records, one per open path: R1 writable, R2 without content, R3 closed, R4 and
            // R6 with different Denied values, R5 checked out to location 2, R7 with a docx
            // extension; AddNewCancelledInThePropertyDialogStoresNothing counts exactly these
            // seven.
            AddRecord(1, "Contract", "contract v1");
            AddRecord(2, "Notes", null);
            AddRecord(3, "Report", "report", r => r.DateClosed = new DateTime(2020, 5, 1));
            AddRecord(4, "Plan", "plan", r => r.Denied = "3");
            AddRecord(5, "Budget", "budget", r => r.CheckedOutTo = 2);
            AddRecord(6, "Secret", "secret", r => r.Denied = "1");
            AddRecord(7, "Letter", "letter", r => r.Extension = "docx");
            // The handle is passed as a 32-bit int; reading it forces the hidden form's window to
            // be created.
            connector = new Connector { ParentWindow = hostWindow.Handle.ToInt32() };
            // The "enu" passed here is what the first test reads back as the "lang" registry
            // setting.
            connector.Init(null, "enu");
        }

        public void Dispose()
        {
            // Shutdown comes before the store is deleted; it removes the connector's own temp
            // folder, as the first test checks.
            connector.Shutdown();
            boxes.Dispose();
            hostWindow.Dispose();
            Console.SetIn(stdin);
            // Directory.Delete with recursion fails on read-only files, so every file in the store
            // is reset to Normal first.
            foreach (var f in Directory.GetFiles(store, "*", SearchOption.AllDirectories))
                File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(store, true);
        }

        /// <summary>What a run on this machine seeds: the client's class key and the .NET API switch.</summary>
        internal static void SeedRegistry()
        {
            // The key is closed at once; only its presence matters, since CheckInstall reports
            // false once it is deleted.
            Registry.ClassesRoot.CreateSubKey(@"CLSID\{8A354548-6BCB-11D3-B273-00A0C9FC3DC0}").Close();
            // DOTNETAPI set to "true" is what the first test relies on when it expects
            // Trim.Instance to be the LorreLor_net type.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Galtarix\PDF\V1\Connectors\HPTrimConnector.Connector"))
                key.SetValue("DOTNETAPI", "true");
        }

        /// <summary>
        /// Location 1 is the dataset's current user and location 2 is the second user, so a record
        /// with CheckedOutTo = 2 gets the "checked out to Other User" prompt. The single "Document"
        /// record type is what AddNewStoresTheFileAsANewRecord expects on new records.
        /// </summary>
        void NewDataset(string id, OfflineRecordData offline)
        {
            Directory.CreateDirectory(Path.Combine(store, id));
            var data = new DatasetData { Name = id + " dataset", CurrentUser = 1 };
            data.Locations.Add(new LocationData { Uri = 1, Name = "Test User" });
            data.Locations.Add(new LocationData { Uri = 2, Name = "Other User" });
            data.RecordTypes.Add(new RecordTypeData { Name = "Document" });
            data.OfflineRecords.Add(offline);
            StoreFolder.Save(id, data);
        }

        /// <summary>
        /// A null content makes a record with no document: it has no extension, zero revisions and
        /// no file. The change action runs after the defaults and before the file path is computed,
        /// so an override such as Extension = "docx" for R7 shapes both the stored record and its
        /// revision-1 file. Each call loads, appends and saves the dataset, so records accumulate
        /// in call order.
        /// </summary>
        void AddRecord(long uri, string title, string content, Action<RecordData> change = null, string dataset = "main")
        {
            var rec = new RecordData { Uri = uri, Number = "R" + uri, Title = title, RecordType = "Document" };
            if (content != null)
            {
                rec.Extension = "pdf";
                rec.Revisions = 1;
            }
            change?.Invoke(rec);
            if (content != null)
            {
                string file = StoreFolder.DocumentFile(dataset, rec, 1);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, content);
            }
            var data = StoreFolder.Load(dataset);
            data.Records.Add(rec);
            StoreFolder.Save(dataset, data);
        }

        /// <summary>
        /// The store is reloaded on each call, so the result reflects what the connector has
        /// written since. It always reads "main", even when another dataset holds the same number,
        /// and Single throws if the number is missing or duplicated.
        /// </summary>
        static RecordData Stored(string number)
        {
            return StoreFolder.Load("main").Records.Single(r => r.Number == number);
        }

        /// <summary>
        /// Reads the file of the highest revision, so after a save that bumps Revisions from 1 to 2
        /// it returns the new content.
        /// </summary>
        static string Latest(RecordData rec, string dataset = "main")
        {
            return File.ReadAllText(StoreFolder.DocumentFile(dataset, rec, rec.Revisions));
        }

        static void Input(string lines)
        {
            // Each line of the string is consumed as one answer by the next dialogs that read the
            // console.
            Console.SetIn(new StringReader(lines));
        }

        /// <summary>Selects one record by words of its title through the SDK's query and pick dialogs.</summary>
        string Select(string words)
        {
            // The words answer the query dialog and "1" picks the first hit in the pick dialog.
            Input(words + "\n1\n");
            string[] ids;
            connector.DocSelectFiles(SelectType.SELECT_DEFAULT, 0, out ids);
            // Fails the test unless exactly one id comes back.
            return Assert.Single(ids);
        }

        string SelectAndOpen(string words, OpenMode mode)
        {
            string id = Select(words);
            // OperationResult is static, so it is reset here; otherwise the asserts could see the
            // outcome of an earlier call.
            Connector.ResetOperationResult();
            // Document.Open is called directly, skipping the progress window that DocOpen shows.
            connector.GetDocumentByUniqId(id).Open(mode);
            return id;
        }

        [Fact]
        public void InitChecksTheInstallBuildsTheMenuAndShutdownRemovesTheTempFolder()
        {
            Assert.IsType<HPTrim.LorreLor_net>(Trim.Instance);
            int num; string title;
            connector.MenuGetNumberOfItems(out num, out title);
            Assert.Equal(3, num);
            Assert.Equal("HP Trim", title);
            // Reads each item by index into a tuple of id, text, callback type and the flag that
            // allows it without an open document.
            var items = Enumerable.Range(0, num).Select(i =>
            {
                int id, cb, big, small; string text, tip; bool toolbar, noDoc;
                connector.MenuGetMenuItem(i, out id, out text, out tip, out toolbar, out cb, out big, out small, out noDoc);
                return Tuple.Create(id, text, (CallbackType)cb, noDoc);
            }).ToList();
            // Open is the only item usable with no document open.
            Assert.Equal(Tuple.Create(1, "Open", CallbackType.CALLBACK_OPEN, true), items[0]);
            Assert.Equal(Tuple.Create(2, "Save", CallbackType.CALLBACK_SAVE, false), items[1]);
            Assert.Equal(Tuple.Create(7, "Properties", CallbackType.CALLBACK_MENUITEM, false), items[2]);
            Assert.Equal("enu", connector.RegistrySettings.GetString("lang", ""));

            connector.Shutdown();
            Assert.False(Directory.Exists(connector.TempRoot));
        }

        [Fact]
        public void InitFailsWithoutTheClientInstall()
        {
            // The registry is machine state shared with the other tests, so the finally block
            // always seeds it again.
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\{8A354548-6BCB-11D3-B273-00A0C9FC3DC0}");
            try
            {
                Assert.False(Trim.CheckInstall());
                // A fresh Connector is used because the fixture's connector was already
                // initialised in the constructor.
                Assert.Throws<COMException>(() => new Connector().Init(null, "enu"));
            }
            finally
            {
                SeedRegistry();
            }
        }

        [Fact]
        public void SelectAndOpenReadWriteChecksOutAndDownloads()
        {
            string id = SelectAndOpen("contract", OpenMode.OPEN_READWRITE);

            Assert.True(Connector.OperationResult.IsOK);
            Assert.Equal(OpenMode.OPEN_READWRITE, connector.DocGetOpenMode(id));
            Assert.Equal("Contract", connector.DocGetTitle(id));
            Assert.Equal("contract v1", File.ReadAllText(connector.DocGetLocalFile(id)));
            // Opening for writing checks the record out to location 1, the dataset's current user.
            Assert.Equal(1, Stored("R1").CheckedOutTo);
            // Item 7 is the Properties item, and it is enabled once a document is open.
            Assert.True(connector.MenuGetItemState(7, id));
        }

        [Theory]
        [InlineData("R3", "report", "The document \"Report\" is finalized. It opens read-only.", "Report (finalized)")]
        [InlineData("R4", "plan", "You may only view this document. Do you want to open it read-only?", "Plan (read-only)")]
        [InlineData("R5", "budget", "The document is checked out to Other User. Do you want to open it read-only?", "Budget (read-only)")]
        public void RecordThatCannotBeWrittenOpensReadOnlyAfterThePrompt(string number, string words, string prompt, string title)
        {
            // Captured before the open so the last assert shows the read-only path left the
            // reservation alone: 0 for R3 and R4, and 2 for R5.
            long reserver = Stored(number).CheckedOutTo;
            string id = SelectAndOpen(words, OpenMode.OPEN_READWRITE);

            // Exactly one prompt is shown; Boxes answers it with Yes, which is why the open goes
            // on read-only.
            Assert.Equal(new[] { prompt }, boxes.Texts);
            Assert.True(Connector.OperationResult.IsOK);
            Assert.Equal(OpenMode.OPEN_READONLY, connector.DocGetOpenMode(id));
            Assert.Equal(title, connector.DocGetTitle(id));
            // The local copy of a read-only open carries the ReadOnly attribute.
            Assert.True(File.GetAttributes(connector.DocGetLocalFile(id)).HasFlag(FileAttributes.ReadOnly));
            Assert.Equal(reserver, Stored(number).CheckedOutTo);
        }

        [Theory]
        [InlineData("notes", ConnectorOperationResultID.NoElectronicDocument, "The record has no electronic document to open.")]
        [InlineData("secret", ConnectorOperationResultID.NoViewAccess, "You have no access to view this document.")]
        public void RecordThatCannotBeOpenedGivesTheCodesMessage(string words, ConnectorOperationResultID result, string message)
        {
            string id = SelectAndOpen(words, OpenMode.OPEN_READWRITE);

            Assert.Equal(result, Connector.OperationResult.ID);
            Assert.Equal(message, Connector.OperationResult.ToErrorMsg());
            // After a failed open the id is still known but has no local file, so the call returns
            // null instead of throwing as it does after DocClose.
            Assert.Null(connector.DocGetLocalFile(id));
        }

        [Fact]
        public void RecordThatIsNoPdfOpensReadOnlyWithoutCheckOut()
        {
            // A docx record opens without a prompt, read-only, and is not checked out, even though
            // read-write was asked for.
            string id = SelectAndOpen("letter", OpenMode.OPEN_READWRITE);

            Assert.True(Connector.OperationResult.IsOK);
            Assert.Empty(boxes.Texts);
            Assert.Equal(OpenMode.OPEN_READONLY, connector.DocGetOpenMode(id));
            Assert.Equal("letter", File.ReadAllText(connector.DocGetLocalFile(id)));
            Assert.Equal(0, Stored("R7").CheckedOutTo);
        }

        [Fact]
        public void RecordCheckedOutToTheUserOpensReadWriteWithoutAPrompt()
        {
            // Simulates a checkout left by the same user, which the open accepts without a prompt
            // and DocClose then releases.
            var data = StoreFolder.Load("main");
            data.Records.Single(r => r.Number == "R1").CheckedOutTo = 1;
            StoreFolder.Save("main", data);
            string id = SelectAndOpen("contract", OpenMode.OPEN_READWRITE);

            Assert.Empty(boxes.Texts);
            Assert.Equal(OpenMode.OPEN_READWRITE, connector.DocGetOpenMode(id));
            connector.DocClose(id, (int)DMSConnector.CloseReason.CLOSE_NORMAL);
            Assert.Equal(0, Stored("R1").CheckedOutTo);
        }

        [Fact]
        public void WithoutADefaultDatasetTheUserPicksOne()
        {
            // With the default file gone the connector must ask for a dataset. Compared with
            // AddNewStoresTheFileAsANewRecord, this input has one extra leading answer, and that
            // answer lands the record in "archive".
            File.Delete(Path.Combine(store, "default"));
            NewDataset("archive", new OfflineRecordData());
            string file = Path.Combine(store, "Memo.pdf");
            File.WriteAllText(file, "memo");
            Input("1\n1\n\n");
            string id = connector.DocAddNew(file, "Memo", new string[0]);

            Assert.Equal("archive", connector.GetDocumentByUniqId(id).OTDoc.DatabaseID);
            Assert.Equal("memo", Latest(StoreFolder.Load("archive").Records.Single(r => r.Title == "Memo"), "archive"));
        }

        [Fact]
        public void SecondReadWriteOpenOfTheSameRecordIsRefused()
        {
            SelectAndOpen("contract", OpenMode.OPEN_READWRITE);
            SelectAndOpen("contract", OpenMode.OPEN_READWRITE);

            // The second read-write open of an already open record fails with AlreadyOpened.
            Assert.Equal(ConnectorOperationResultID.AlreadyOpened, Connector.OperationResult.ID);
        }

        [Fact]
        public void SaveAddsARevisionAndChecksIn()
        {
            string id = SelectAndOpen("contract", OpenMode.OPEN_READWRITE);
            string target;
            // Menu id 2 is the Save item; DocPrepareSave hands back a target path under TempRoot
            // for the caller to write.
            connector.DocPrepareSave(id, 2, new string[0], out target);
            Assert.StartsWith(connector.TempRoot, target);
            File.WriteAllText(target, "contract v2");
            string newId;
            // Saving an open read-write record adds revision 2 and checks it back in, so
            // CheckedOutTo returns to 0.
            connector.DocSave(id, target, out newId);

            Assert.NotNull(newId);
            var rec = Stored("R1");
            Assert.Equal(2, rec.Revisions);
            Assert.Equal("contract v2", Latest(rec));
            Assert.Equal(0, rec.CheckedOutTo);
        }

        [Theory]
        [InlineData(OpenMode.OPEN_READONLY, 2)]
        [InlineData(OpenMode.OPEN_READWRITE, -1)]
        public void SavingReadOnlyOrSaveAsMakesANewRecord(OpenMode mode, int menuItemId)
        {
            string id = SelectAndOpen("contract", mode);
            string target;
            connector.DocPrepareSave(id, menuItemId, new string[0], out target);
            File.WriteAllText(target, "my copy");
            // Answers the record-type pick with 1 and sets the title through a "Title=..." line in
            // the property dialog.
            Input("1\nTitle=Contract copy\n\n");
            string newId;
            connector.DocSave(id, target, out newId);

            Assert.NotNull(newId);
            Assert.Equal("Contract copy", connector.DocGetTitle(newId));
            var rec = StoreFolder.Load("main").Records.Single(r => r.Title == "Contract copy");
            Assert.Equal("my copy", Latest(rec));
            // The original record stays at revision 1, showing that the copy did not become a new
            // revision of it.
            Assert.Equal(1, Stored("R1").Revisions);
        }

        [Fact]
        public void AddNewStoresTheFileAsANewRecord()
        {
            string file = Path.Combine(store, "Memo.pdf");
            File.WriteAllText(file, "memo");
            // Picks the first record type and accepts the property dialog unchanged.
            Input("1\n\n");
            string id = connector.DocAddNew(file, "Memo", new string[0]);

            Assert.Equal("Memo", connector.DocGetTitle(id));
            var rec = StoreFolder.Load("main").Records.Single(r => r.Title == "Memo");
            Assert.Equal("Document", rec.RecordType);
            Assert.Equal("memo", Latest(rec));
        }

        [Fact]
        public void AddNewCancelledInThePropertyDialogStoresNothing()
        {
            string file = Path.Combine(store, "Memo.pdf");
            File.WriteAllText(file, "memo");
            // "cancel" in the property dialog makes DocAddNew return null without storing a
            // record.
            Input("1\ncancel\n");

            Assert.Null(connector.DocAddNew(file, "Memo", new string[0]));
            Assert.Equal(7, StoreFolder.Load("main").Records.Count);
        }

        [Fact]
        public void PropertiesMenuItemEditsAndSavesTheRecord()
        {
            string id = Select("contract");
            Input("Title=Contract 2026\n\n");
            // Only a selection is needed, not an open, for the Properties action on item 7 to edit
            // and save the record.
            connector.MenuAction(7, id);

            Assert.Equal("Contract 2026", Stored("R1").Title);
        }

        [Fact]
        public void CloseUndoesTheCheckOutAndRemovesTheLocalCopy()
        {
            string id = SelectAndOpen("contract", OpenMode.OPEN_READWRITE);
            string local = connector.DocGetLocalFile(id);
            // Closing undoes the checkout, deletes the local copy and forgets the id, so a later
            // lookup throws KeyNotFoundException.
            connector.DocClose(id, (int)DMSConnector.CloseReason.CLOSE_NORMAL);

            Assert.Equal(0, Stored("R1").CheckedOutTo);
            Assert.False(File.Exists(local));
            Assert.Throws<KeyNotFoundException>(() => connector.DocGetLocalFile(id));
        }

        [Fact]
        public void LocalFileOfAnOfflineRecordIsRecognised()
        {
            // The path matches the offline entry seeded in the constructor, so the connector opens
            // R1 read-write.
            string id = connector.FileIsFromDms(offlineFile);

            Assert.NotNull(id);
            Assert.Equal("Contract", connector.DocGetTitle(id));
            Assert.Equal(OpenMode.OPEN_READWRITE, connector.DocGetOpenMode(id));
            string other = Path.Combine(store, "other.pdf");
            File.WriteAllText(other, "x");
            // A file with no offline entry is not recognised and yields null.
            Assert.Null(connector.FileIsFromDms(other));
        }

        [Fact]
        public void LocalFileOfAnotherDatasetIsReadFromThatDataset()
        {
            string file = Path.Combine(store, "offline", "Minutes.pdf");
            File.WriteAllText(file, "minutes");
            // Both "main" and "archive" hold an R7. The title "Minutes" and DatabaseID "archive"
            // show the record is read from the dataset whose offline entry matched.
            NewDataset("archive", new OfflineRecordData { FullFileName = file, Record = "R7" });
            AddRecord(7, "Minutes", "minutes", dataset: "archive");
            string id = connector.FileIsFromDms(file);

            Assert.Equal("archive", connector.GetDocumentByUniqId(id).OTDoc.DatabaseID);
            Assert.Equal("Minutes", connector.DocGetTitle(id));
        }

        /// <summary>Answers Yes to each message box that this thread shows, and keeps its text.</summary>
        sealed class Boxes : IDisposable
        {
            public readonly List<string> Texts = new List<string>();
            /// <summary>
            /// This is a WinForms timer, so it ticks on this thread's message loop; a modal message
            /// box pumps that loop, which lets the tick run while the box is open.
            /// </summary>
            readonly Timer timer = new Timer { Interval = 50 };

            public Boxes()
            {
                timer.Tick += (s, e) =>
                {
                    // Copied to an array because answering a box closes it, which changes
                    // OpenForms during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Only visible message box forms that this thread owns are handled; forms
                        // of other threads would need Invoke.
                        if (f.InvokeRequired || f.GetType().Name != "MessageBoxForm" || !f.Visible)
                            continue;
                        // The text is read by reflection from a non-public field, so this depends
                        // on the message box type and field names of the WinForms implementation
                        // in use.
                        var text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        // Messages mentioning ".NET API" are still answered but kept out of Texts,
                        // so the tests' Texts asserts see only the open prompts.
                        if (!text.Contains(".NET API"))
                            Texts.Add(text);
                        // Setting DialogResult on the modal box closes it and returns Yes to the
                        // code that showed it.
                        f.DialogResult = DialogResult.Yes;
                    }
                };
                timer.Start();
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }
    }
}
