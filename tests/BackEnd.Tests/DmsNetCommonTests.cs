/*
 * Tests the shared DMS connector library under xUnit: resource and menu setup, logging
 * configuration, stored and registry settings, temp-file naming, language and format helpers, path
 * and security utilities, and the document properties window. Several tests write real registry
 * values under HKCU or HKLM, or a file under the common application data folder, and remove or
 * restore them in finally blocks so that a failed assertion does not leave them behind. The last
 * test shows two windows in turn; the second one's placement comes from the first one being
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DmsNetCommon;
using DmsNetCommon.Forms;
using DmsNetCommon.IconHelper;
using DmsNetCommon.Security;
using Microsoft.Win32;
using Xunit;

namespace BackEnd.Tests
{
    public class DmsNetCommonTests
    {
        /// <summary>
        /// Dictionary-backed IResourceLoader; an unknown name throws from the indexer, and
        /// GetBitmap returns null because no test needs images.
        /// </summary>
        class DictLoader : IResourceLoader
        {
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
            public string GetString(string resName) { return Strings[resName]; }
            public Bitmap GetBitmap(string resName) { return null; }
        }

        /// <summary>
        /// Concrete subclass that instantiates the generic store with the base settings and account
        /// types; the name passed in selects the settings file.
        /// </summary>
        class Store : StoredConnectorSettings<ConnectorSettings<ConnectorAccount>, ConnectorAccount>
        {
            public Store(string name) : base(name) { }
        }

        /// <summary>
        /// Same GUID-named temp folder helper as in the kit tests, with its own prefix.
        /// </summary>
        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dnc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void MenuItemListCreateResolvesTextsThroughLoader()
        {
            var loader = new DictLoader();
            loader.Strings["open"] = "Open from DMS";
            loader.Strings["open_tip"] = "Opens a document";
            var defs = new[] {
                new MenuItemDefinition(ItemId.OPEN, "open", "open_tip", true, DMSConnector.CallbackType.CALLBACK_OPEN, null, null, null, null, null, null, true),
                new MenuItemDefinition(ItemId.SEPARATOR, "", null, false, DMSConnector.CallbackType.CALLBACK_SEPARATOR, null, null, null, null, null, null, false),
            };
            // Each definition's text and tooltip names are looked up through the loader.
            MenuItemList list = MenuItemList.Create(defs, loader);
            Assert.Equal(2, list.Count);
            Assert.Equal((int)ItemId.OPEN, list[0].menuItemId);
            Assert.Equal("Open from DMS", list[0].text);
            Assert.Equal("Opens a document", list[0].tooltip);
            // The separator's names are "" and null, which the dictionary would reject, so Create
            // must skip the lookup and fall back to empty strings.
            Assert.Equal("", list[1].text);
            Assert.Equal("", list[1].tooltip);
            // A null loader is rejected up front with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => MenuItemList.Create(defs, null));
        }

        [Fact]
        public void LogFileComesFromRecDiagIniElseFromRegistry()
        {
            string dir = NewDir();
            string ini = Path.Combine(dir, "recdiag_log.ini");
            // The expected result shows ini_path resolving to the ini's folder and the file name
            // built as net_<process>_<connector>.log.
            File.WriteAllText(ini, "// RecDiag\r\nLogFileName = ini_path proc_name .log\r\n");
            string proc = System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToLower();
            string log = LogHelper.LogFile("Box", ini);
            // Backslashes become slashes before the file name is taken, so the check works
            // wherever the separator is a slash.
            Assert.Equal("net_" + Path.GetFileNameWithoutExtension(proc) + "_Box.log", Path.GetFileName(log.Replace('\\', '/')));
            Assert.StartsWith(dir, log);

            // With no top-level LogFileName (this one sits under [Other]), the path comes from the
            // registry value named <connector>Connector.
            File.WriteAllText(ini, "[Other]\r\nLogFileName = x.log\r\n");
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Galtarix\PDF\Logs"))
                key.SetValue("DncTestConnector", "/tmp/dnc_test.log");
            try
            {
                Assert.Equal("/tmp/dnc_test.log", LogHelper.LogFile("DncTest", ini));
            }
            finally
            {
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Galtarix\PDF\Logs", true))
                    key.DeleteValue("DncTestConnector");
            }
        }

        [Fact]
        public void LogModuleInfoMatchesNumberedEntries()
        {
            string ini = Path.Combine(NewDir(), "recdiag_log.ini");
            // Each name line starts a module entry, and the state and loglevel lines after it
            // belong to that module.
            File.WriteAllText(ini, "name=Core\nstate=active\nloglevel=error\nname=Box\nstate=inactive\nloglevel=verbose\n");
            // The lookup ignores case: core finds Core and BOX finds Box, while the returned name
            // keeps the spelling from the file.
            DNCLogModuleInfo core = LogHelper.GetLogModuleInfo("core", ini);
            Assert.True(core.active);
            Assert.Equal(DNCLogLevel.LL_Error, core.logLevel);
            DNCLogModuleInfo box = LogHelper.GetLogModuleInfo("BOX", ini);
            Assert.Equal("Box", box.name);
            Assert.False(box.active);
            Assert.Equal(DNCLogLevel.LL_Verbose, box.logLevel);
            // An unknown module gives an info with an empty name rather than null.
            Assert.Equal("", LogHelper.GetLogModuleInfo("Drive", ini).name);
        }

        [Fact]
        public void StoredSettingsSaveAndReloadAccounts()
        {
            // A unique name keeps this settings file apart from real connectors and from other
            // runs; finally deletes it.
            string name = "dnc_test_" + Guid.NewGuid().ToString("N");
            var first = new Store(name);
            try
            {
                Assert.Empty(first.GetAccounts());
                var account = new ConnectorAccount("Ann", "ann@example.org", null);
                first.AddAccount(account);
                first.SetSyncSave(true);
                first.Save();

                // A second instance with the same name reads the saved file, which shows that Save
                // persisted both the account and the sync flag.
                var second = new Store(name);
                Assert.True(second.IsSyncSave());
                ConnectorAccount read = second.Settings.GetAccount(account.ID);
                Assert.Equal("ann@example.org", read.Email);
                // The account was created without an ID, and the one assigned to it is 32
                // characters long.
                Assert.Equal(32, read.ID.Length);
                // An unknown ID gives null rather than an exception.
                Assert.Null(second.Settings.GetAccount("other"));
            }
            finally { File.Delete(first.GetSettingFile()); }
        }

        [Fact]
        public void RegistrySettingsPreferUserThenMachine()
        {
            const string connectors = @"Software\Galtarix\PDF\V1\Connectors\DncTest";
            // Writing under HKLM needs write access to that hive; at this point only the machine
            // value exists.
            using (var lm = Registry.LocalMachine.CreateSubKey(connectors))
                lm.SetValue("Server", "machine");
            try
            {
                var rs = new RegistrySettings("DncTest");
                Assert.Equal("machine", rs.GetStringFromHKCUorHKLM("Server", "none", false));
                using (var cu = Registry.CurrentUser.OpenSubKey(connectors, true))
                    cu.SetValue("Server", "user");
                Assert.Equal("user", rs.GetStringFromHKCUorHKLM("Server", "none", false));
                // Passing true selects the machine value even when a user value exists.
                Assert.Equal("machine", rs.GetStringFromHKCUorHKLM("Server", "none", true));
                // A name missing from both hives falls back to the default.
                Assert.Equal("none", rs.GetStringFromHKCUorHKLM("Missing", "none", false));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(connectors, false);
                Registry.CurrentUser.DeleteSubKeyTree(connectors, false);
            }
        }

        [Fact]
        public void TempFileHandlerMakesFreshPathsUnderConnectorFolder()
        {
            // Surrounding spaces are trimmed from the connector name. The folder is created under
            // a fixed subfolder of the temp path with a DncTest_ prefix.
            string folder = TempFileHandler.CreateUniqueTempFolder(" DncTest ");
            Assert.True(Directory.Exists(folder));
            Assert.StartsWith(Path.Combine(Path.GetTempPath(), "PowerPDF", "DncTest_"), folder);

            // The slash becomes _ so the result stays a single file name; only the path is
            // produced, and no file is created.
            string file = TempFileHandler.GenerateUniqueTempFileName("DncTest", "a/b.pdf");
            Assert.Equal("a_b.pdf", Path.GetFileName(file));
            Assert.False(File.Exists(file));
            // Whether a path belongs to a connector is judged from the path alone.
            Assert.True(TempFileHandler.PathBelongsToConnector(file, "DncTest"));
            Assert.False(TempFileHandler.PathBelongsToConnector(file, "Box"));

            string inFolder = TempFileHandler.GenerateUniqueTempFileNameInFolder(folder, "doc.pdf");
            // The file goes one level deeper than the given folder, into a new subfolder.
            Assert.Equal(folder, Path.GetDirectoryName(Path.GetDirectoryName(inFolder)));
            Assert.Throws<ArgumentException>(() => TempFileHandler.CreateUniqueTempFolder("  "));
            // A parent folder that does not exist is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => TempFileHandler.GenerateUniqueTempFileNameInFolder(Path.Combine(folder, "missing"), "doc.pdf"));
            Directory.Delete(Path.GetDirectoryName(file), true);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TempNamesSkipTakenOnes()
        {
            string dir = NewDir();
            File.WriteAllText(Path.Combine(dir, "a_b.pdf"), "");
            // a:b becomes a_b and the extension "..pdf" becomes ".pdf". Because a_b.pdf already
            // exists, a counter is appended, giving a_b_1.pdf.
            Assert.Equal(Path.Combine(dir, "a_b_1.pdf"), tempfile.GenerateUniqueTempFileName(dir, "a:b", "..pdf"));

            // Two calls with the same prefix must give two distinct folders, and both must exist.
            string first = tempfolder.CreateUniqueTempFolder(dir, "tmp");
            string second = tempfolder.CreateUniqueTempFolder(dir, "tmp");
            Assert.True(Directory.Exists(first) && Directory.Exists(second));
            Assert.NotEqual(first, second);
        }

        [Fact]
        public void LangCodesMapToCultures()
        {
            // enu is looked up in the LCF_Torravan format and spa in ISO 639-3; both are table
            // entries.
            Assert.Equal("en-US", Langs.LangCodeToCulture("enu", Langs.LangCodeFormat.LCF_Torravan).Name);
            Assert.Equal("es-ES", Langs.LangCodeToCulture("spa", Langs.LangCodeFormat.LCF_iso369_3).Name);
            // Not in the table: found by the culture's three-letter name, neutral first.
            Assert.Equal("de", Langs.LangCodeToCulture("DEU", Langs.LangCodeFormat.LCF_iso369_3).Name);
            // An unknown code gives a culture whose Name is empty rather than null or an
            // exception.
            Assert.Equal("", Langs.LangCodeToCulture("zzz", Langs.LangCodeFormat.LCF_iso369_3).Name);
            // The expected text is ISO 8601 with three fraction digits and a Z suffix.
            Assert.Equal("2024-02-03T04:05:06.007Z", Langs.format_datetime_english(new DateTime(2024, 2, 3, 4, 5, 6, 7)));
            // A configured UI region replaces the culture's region.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Galtarix\PDF\V1"))
                key.SetValue("UILanguage_region", "GB");
            // With the registry region set to GB, eng gives en-GB.
            try { Assert.Equal("en-GB", Langs.LangCodeToCulture("eng", Langs.LangCodeFormat.LCF_iso369_3).Name); }
            finally
            {
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Galtarix\PDF\V1", true))
                    key.DeleteValue("UILanguage_region");
            }
        }

        [Fact]
        public void IniParserReadsSectionsDuplicatesAndComments()
        {
            var p = new IniParser(Path.Combine(NewDir(), "missing.ini"));
            // top=1 comes before any section, so it lands in the empty section. Lines starting
            // with // are comments, text after ] on a section line is ignored, only the first =
            // splits key from value, and a repeated key is stored with a ~2 suffix.
            p.Parse(new StringReader("top = 1\n// note=x\n[Main] tail\nKey = a=b\nkey=second\n"));
            Assert.Equal("1", p.GetValue("", "top"));
            // Section and key names ignore case, and brackets around the section name are
            // accepted.
            Assert.Equal("a=b", p.GetValue("[MAIN]", "KEY"));
            Assert.Equal("second", p.GetValue("main", "key~2"));
            Assert.Equal("dflt", p.GetValue("main", "note", "dflt"));
            // The comment line defines no key, so both lookups fall back to the default.
            Assert.Equal("dflt", p.GetValue("", "// note", "dflt"));
        }

        [Fact]
        public void IniFileHandlerReadsProductIni()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Galtarix");
            string ini = Path.Combine(dir, "PDFProDMS.ini");
            Directory.CreateDirectory(dir);
            // A machine's own file comes back afterwards.
            string kept = File.Exists(ini) ? File.ReadAllText(ini) : null;
            // The quotes around the Name value must be stripped, and Empty= has no value.
            File.WriteAllText(ini, "[General]\r\nTimeout = 30\r\nName = \"Box DMS\"\r\nEmpty=\r\n");
            try
            {
                // Section and key names are matched without regard to case.
                Assert.Equal(30, inifile_handler.get_int("general", "timeout", 5));
                Assert.Equal(5, inifile_handler.get_int("General", "Missing", 5));
                Assert.Equal("Box DMS", inifile_handler.get_string("General", "Name", null));
                // An empty value counts as missing and yields the default.
                Assert.Equal("dflt", inifile_handler.get_string("General", "Empty", "dflt"));
                // A missing section gives an empty string even when the default is null.
                Assert.Equal("", inifile_handler.get_string("Other", "Name", null));
            }
            finally { if (kept == null) File.Delete(ini); else File.WriteAllText(ini, kept); }
        }

        [Fact]
        public void PathHelperRules()
        {
            // The separator added matches the kind the path already uses, and a path that already
            // ends in one is left alone.
            Assert.Equal(@"C:\a\", path_helper.ensure_separator_at_end(@"C:\a"));
            Assert.Equal("/a/", path_helper.ensure_separator_at_end("/a/"));
            // Slash, comma and hash each become _, yet has_invalid_char_in_file_name accepts a
            // comma, so the two helpers use different character sets.
            Assert.Equal("a_b_c_d", path_helper.replace_invalid_chars("a/b,c#d"));
            Assert.True(path_helper.has_invalid_char_in_file_name("a?b"));
            Assert.False(path_helper.has_invalid_char_in_file_name("a,b"));
            // con is a reserved device name even with an extension, but only as the whole path;
            // inside a folder it is not flagged.
            Assert.True(path_helper.is_reserved_file_name("con.txt"));
            Assert.False(path_helper.is_reserved_file_name(@"dir\con.txt"));
        }

        [Fact]
        public void FileAttributesToggleReadOnly()
        {
            string file = Path.Combine(NewDir(), "f.pdf");
            File.WriteAllText(file, "x");
            file_attributes.set_read_only(file);
            Assert.True(file_attributes.get_read_only(file));
            file_attributes.set_read_write(file);
            Assert.False(file_attributes.get_read_only(file));
            // A missing file gives ArgumentException, and an empty path gives
            // ArgumentNullException.
            Assert.Throws<ArgumentException>(() => file_attributes.get_read_only(file + ".missing"));
            Assert.Throws<ArgumentNullException>(() => file_attributes.set_read_only(""));
        }

        [Fact]
        public void DataProtectionRoundTripsAndRejectsBadInput()
        {
            string protectedText = DataProtection.Protect("refresh-token");
            Assert.NotEqual("refresh-token", protectedText);
            Assert.Equal("refresh-token", DataProtection.Unprotect(protectedText));
            // Empty input gives null instead of a protected empty value, and input that is not
            // Base64 gives null instead of an exception.
            Assert.Null(DataProtection.Protect(""));
            Assert.Null(DataProtection.Unprotect("not base64!"));
        }

        [Fact]
        public void PkceChallengeIsBase64UrlSha256OfVerifier()
        {
            string verifier = null, challenge = null, method = null;
            PKCE.GetValuesForPKCE(ref verifier, ref challenge, ref method);
            Assert.Equal("S256", method);
            // S256 means the challenge is the SHA-256 of the verifier's UTF-8 bytes in Base64url
            // without padding, which the lines below recompute independently.
            Assert.Equal(86, verifier.Length);
            byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(verifier));
            string expected = Convert.ToBase64String(hash).Replace('+', '-').Replace('/', '_').TrimEnd('=');
            Assert.Equal(expected, challenge);
            string state = null;
            PKCE.GetValueForAuthState(ref state);
            // The auth state is generated on its own and does not repeat the verifier.
            Assert.NotEqual(verifier, state);
        }

        [Fact]
        public void SizeAutoFormatPicksUnitAndGroupsDigits()
        {
            var size = new DisplayFormat.Size(1499500);
            Assert.Equal("2 MB", size.AutoFormat);
            // ComplexFormat adds the exact byte count with thousands separators after the rounded
            // unit.
            Assert.Equal("2 MB (1,499,500 bytes)", size.ComplexFormat);
            Assert.Equal("1 MB", new DisplayFormat.Size(999600).AutoFormat);
            // In the byte range there is no bracketed repeat of the count.
            Assert.Equal("499 bytes", new DisplayFormat.Size(499).ComplexFormat);
            // With the flag true, each separator is followed by a newline; a null list formats as
            // an empty string.
            Assert.Equal("a;\nb", DisplayFormat.PropertyLists.FormatList(new List<string> { "a", "b" }, ";", true));
            Assert.Equal("", DisplayFormat.PropertyLists.FormatList(null, null, false));
        }

        /// <summary>
        /// Fills the form and shows it without a running message loop; DoEvents handles the
        /// messages Show queued so that the window is loaded before the caller inspects it.
        /// </summary>
        static DocPropertiesForm ShowProperties(DocPropertiesForm.LayoutTypes layout)
        {
            var form = new DocPropertiesForm(IconName.GoogleDrive_32);
            form.FileName = "Report.pdf";
            form.Description = "Quarterly report";
            form.Properties.Add(new KeyValuePair<string, string>("Author", "Ann"));
            // "\" and braces are RTF's own characters; they show as written.
            form.Properties.Add(new KeyValuePair<string, string>("Location", @"C:\Reports\{2024}"));
            form.LayoutType = layout;
            form.Show();
            Application.DoEvents();
            return form;
        }

        static void AssertShowsProperties(DocPropertiesForm form)
        {
            // The check reads plain Text, so RTF escaping must be undone on display: the location
            // containing \ and braces has to read back unchanged.
            string text = form.Controls.OfType<RichTextBoxEx>().Single().Text;
            foreach (var part in new[] { "Report.pdf", "Quarterly report", "Author", "Ann", @"C:\Reports\{2024}" })
                Assert.Contains(part, text);
        }

        [Fact]
        public void DocPropertiesFormShowsPropertiesAndKeepsPlacement()
        {
            // The horizontal layout (GoogleDrive's) is an RTF table; the vertical one (Box's
            // scrollable panel) is appended text.
            using (var form = ShowProperties(DocPropertiesForm.LayoutTypes.Horizontal))
            {
                Assert.Equal("Document Properties", form.Text);
                Assert.Equal("Close", form.AcceptButton is Button b ? b.Text : null);
                Assert.Equal(32, form.Icon.Width);
                Assert.True(form.Controls.OfType<RichTextBoxEx>().Single().ReadOnly);
                AssertShowsProperties(form);
                // These values are set just before Close because the second window is expected to
                // come back with them.
                form.Location = new Point(100, 80);
                form.Size = new Size(420, 500);
                form.Close();
            }
            using (var form = ShowProperties(DocPropertiesForm.LayoutTypes.ScrollablePanel))
            {
                AssertShowsProperties(form);
                // The second form, in the other layout, reopens at the first one's location and
                // size, so the placement is kept when the form closes and is shared across
                // layouts.
                Assert.Equal(new Point(100, 80), form.Location);
                Assert.Equal(new Size(420, 500), form.Size);
                form.Close();
            }
        }
    }
}
