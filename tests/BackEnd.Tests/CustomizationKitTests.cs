/*
 * Runs the customization kit's back-end steps under xUnit against throwaway folders in the system
 * temp path. Covered are key encryption, MSI value helpers, package and media discovery, setup.ini
 * and .npi bookkeeping, signature reasons stored as XML, setup.xml extensions and the Intune
 * packaging call. The helpers NewDir, Write and NewPackage build each file fixture fresh, so no
 * test reads files another test wrote, and test order does not matter. Tool writes a shell script
 * that records its arguments, so the Intune tests can check the exact command line and the
 * exit-code handling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using CustomizationKit.Code;
using CustomizationKit.Tools;
using obraVan;
using obraVan.Installer;
using UserSecret;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// CustomizationKit's steps that cross no WPF type (the windows and msi.dll are Windows's).
    /// </summary>
    public class CustomizationKitTests
    {
        /// <summary>
        /// Returns a new, empty folder whose name carries a GUID in N format (32 hex digits, no
        /// dashes), so separate tests and runs get separate fixtures; nothing here deletes them
        /// afterwards.
        /// </summary>
        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ck_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Creates any missing parent folders before writing, so a fixture can name a nested path
        /// in one call. It returns the path so the call can sit inside an assignment, and the
        /// default text "x" gives a non-empty file when only existence matters.
        /// </summary>
        static string Write(string path, string text = "x")
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        // A package folder as the media has it: root\setup.xml and root\System32\<package>.msi.
        static string NewPackage(string name = "Galtarix Power PDF Advanced.msi")
        {
            // setup.xml goes into the root, one level above the .msi's folder;
            // PackageLocatesItsMediaAndSetupFiles relies on that layout to find the media root.
            string root = NewDir();
            Write(Path.Combine(root, "setup.xml"), "<Configuration><Components /></Configuration>");
            // Returns the .msi path rather than the root, so callers climb up with
            // Path.GetDirectoryName to reach the package folder and then the media root.
            return Write(Path.Combine(root, PackagesPDF.Package32SubFolder, name));
        }

        /// <summary>
        /// Two encryptions of the same text must differ, so each call has to add something random,
        /// yet both must decrypt back. The key mixes Cyrillic and an accented Latin letter to cover
        /// non-ASCII text, and the output must parse as Base64.
        /// </summary>
        [Fact]
        public void OpenAIKeyEncryptsToFreshBase64AndDecryptsBack()
        {
            IEncrypt aes = new AESEncoding();
            string key = "sk-test-Ключ-é";

            string first = aes.Encrypt(key);
            string second = aes.Encrypt(key);

            Assert.NotEqual(first, second);
            Assert.Equal(key, aes.Decrypt(first));
            Assert.Equal(key, aes.Decrypt(second));
            // Empty input is expected to decrypt to an empty string rather than throw.
            Assert.Equal("", aes.Decrypt(""));
            Assert.NotEmpty(Convert.FromBase64String(first));
        }

        [Fact]
        public void AesRejectsBuffersItDidNotWrite()
        {
            IEncrypt aes = new AESEncoding();
            // The byte-array overload is tested separately from the string one, with three bytes
            // that fit in a single block.
            byte[] cipher = aes.Encrypt(new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, aes.Decrypt(cipher));

            // One block: the IV's last byte is XORed into the padding byte, 13 (0x0D) for three
            // bytes; flipped, it gives 0xF2, a padding that AESEncoding never writes.
            cipher[15] ^= 0xff;
            // ThrowsAny accepts any CryptographicException subtype, since the exact padding error
            // type is left to the cipher.
            Assert.ThrowsAny<CryptographicException>(() => aes.Decrypt(cipher));
            // Four zero bytes are shorter than one 16-byte block, so they cannot be a buffer the
            // encryptor produced.
            Assert.ThrowsAny<CryptographicException>(() => aes.Decrypt(new byte[4]));
        }

        [Fact]
        public void PackagePropertiesAndVisibilityRules()
        {
            // Control Attributes: bit 2 is "visible"; text that is no number counts as enabled.
            Assert.True(MsiTool.IsControlEnabled("3"));
            // 1 lacks the bit worth 2.
            Assert.False(MsiTool.IsControlEnabled("1"));
            // Text that does not parse as a number counts as enabled.
            Assert.True(MsiTool.IsControlEnabled("abc"));
            // Attributes is a 32-bit column: 65537 (visible, transparent) has bit 2 off.
            Assert.False(MsiTool.IsControlEnabled("65537"));
            // Feature Display: "0" or empty hides the feature.
            Assert.False(MsiTool.IsFeatureEnabled("0"));
            // Empty is treated like "0", so a missing Display value hides the feature; any other
            // number, such as 12, shows it.
            Assert.False(MsiTool.IsFeatureEnabled(""));
            Assert.True(MsiTool.IsFeatureEnabled("12"));

            // The company defaults are a deep copy; a lookup takes the first match, "" when absent.
            var loaded = new List<Property> { new Property("KLHOST", "a"), new Property("KLHOST", "b") };
            // Clone must copy each Property object and not just the list: changing loaded[0]
            // afterwards must leave the clone's value at "a".
            var defaults = Property.Clone(loaded);
            loaded[0].Value = "changed";
            // With two KLHOST entries, GetValue returns the first one, "a", not "b".
            Assert.Equal("a", Property.GetValue(defaults, "KLHOST"));
            Assert.Equal("", Property.GetValue(defaults, "KLPORT"));
        }

        [Fact]
        public void PackageLocatesItsMediaAndSetupFiles()
        {
            string msi = NewPackage("Galtarix Power PDF Reader.msi");
            string folder = Path.GetDirectoryName(msi);
            string root = Path.GetDirectoryName(folder);

            // The test expects IsReader to follow from a file name containing Reader. Because
            // setup.xml sits one folder up, the media root is that parent and OriginalMedia is
            // true.
            var package = new PackagePDF(msi);

            Assert.True(package.IsReader);
            Assert.True(package.OriginalMedia());
            Assert.Equal(root, package.MediaRootFolder);
            // setup.ini, the default transform and customFiles.npi all sit next to the .msi, not
            // at the media root.
            Assert.Equal(Path.Combine(folder, "setup.ini"), package.GetSetupIniFullName());
            Assert.Equal(Path.Combine(folder, "admin_customSettings.mst"), package.GetDefaultTransformFullName());
            Assert.Equal(Path.Combine(folder, "customFiles.npi"), package.GetExtraFilesIniFullName());

            // Without setup.xml above it the package folder is its own media root.
            File.Delete(Path.Combine(root, "setup.xml"));
            // The check runs on a new instance built after setup.xml is deleted.
            var loose = new PackagePDF(msi);
            Assert.Equal(folder, loose.MediaRootFolder);
            Assert.False(loose.OriginalMedia());
            // A path to a missing .msi is rejected in the constructor with FileNotFoundException,
            // not on first use.
            Assert.Throws<FileNotFoundException>(() => new PackagePDF(Path.Combine(folder, "missing.msi")));
        }

        [Fact]
        public void TransformsNamedByLanguageAreTheInstallerLanguages()
        {
            string msi = NewPackage();
            string folder = Path.GetDirectoryName(msi);
            // With no language transforms present, the supported list holds just 1033.
            Assert.Equal(new[] { 1033 }, new PackagePDF(msi).SupportedInstallerLanguages);

            // admin_customSettings.mst is added next to the numbered transforms to show that a
            // transform whose name is not a number is not taken as a language.
            Write(Path.Combine(folder, "1031.mst"));
            Write(Path.Combine(folder, "1036.mst"));
            Write(Path.Combine(folder, "admin_customSettings.mst"));
            var package = new PackagePDF(msi);

            // Once numbered transforms exist, 1033 is no longer implied. The discovery order is
            // not fixed, so the test sorts before comparing.
            Assert.Equal(new[] { 1031, 1036 }, package.SupportedInstallerLanguages.OrderBy(x => x));
            Assert.True(package.IsSupportedInstallerLanguage(1036));
            Assert.False(package.IsSupportedInstallerLanguage(1033));
        }

        [Fact]
        public void PublishedTransformCountsOnlyWhenSetupIniPassesIt()
        {
            string msi = NewPackage();
            var package = new PackagePDF(msi);
            // CmdLine starts without TRANSFORMS, so the transform file's existence alone must not
            // count as a modification.
            string setupIni = Write(package.GetSetupIniFullName(), "[Startup]\r\nCmdLine=/qb\r\n");
            Write(package.GetDefaultTransformFullName());
            Assert.False(package.IsPackageModified());

            // IniTool writes in place; reading back through a new IniTool confirms that the value
            // reached the file.
            new IniTool(setupIni).WriteValue("Startup", "CmdLine", "/qb TRANSFORMS=admin_customSettings.mst");
            Assert.Equal("/qb TRANSFORMS=admin_customSettings.mst", new IniTool(setupIni).ReadValue("Startup", "CmdLine"));
            // The same package object now reports modified, so the check looks at setup.ini on
            // each call instead of keeping the earlier false.
            Assert.True(package.IsPackageModified());
        }

        [Fact]
        public void ExtraFilesOrImportedSettingsMarkThePackageModified()
        {
            // Either an extra-files .npi or a settings-import .npi is enough on its own. Both are
            // written empty, so only their existence is being tested.
            var files = new PackagePDF(NewPackage());
            Write(files.GetExtraFilesIniFullName(), "");
            Assert.True(files.IsPackageModified());

            var settings = new PackagePDF(NewPackage());
            Write(settings.GetSettingImportIniFullName(), "");
            Assert.True(settings.IsPackageModified());
        }

        [Fact]
        public void NpiRecordsEachCopiedFileAndItsInstallTarget()
        {
            string dir = NewDir();
            string source = Path.Combine(dir, "Stamps");
            Write(Path.Combine(source, "top.xml"));
            Write(Path.Combine(source, "Sub", "a.xml"), "A");
            Write(Path.Combine(source, "Sub", "b.xml"), "B");
            // The .npi starts with a File1 section it did not write, to show that new entries are
            // numbered after it and that cleanup spares it.
            string npiFile = Write(Path.Combine(dir, "settingImport.npi"), "[File1]\r\nSrc=[SourceDir]other.dat\r\nDest=[INSTALLDIR]other.dat\r\n");
            string backup = Path.Combine(dir, "settingImport");

            // This mode both copies the files and records them in the .npi.
            var npi = new NpiFileCollector(npiFile, NpiFileCollector.WorkingModes.COPYFILE_AND_CREATENPI);
            // Arguments are the folder to copy, the backup destination, the Src prefix written to
            // the .npi and the Dest base; the final flag is false here.
            npi.WriteAndCopy_Folder(source, Path.Combine(backup, "Stamps"), "[SourceDir]settingImport\\Stamps", PDFSettings.StampInstall, false);

            // Files right in the root folder are left out; the others keep their relative path.
            Assert.False(File.Exists(Path.Combine(backup, "Stamps", "top.xml")));
            Assert.Equal("A", File.ReadAllText(Path.Combine(backup, "Stamps", "Sub", "a.xml")));
            var ini = new IniTool(npiFile);
            // File1 is taken, so the two copied files become File2 and File3. Which file gets
            // which section is not fixed, so the Dest values are sorted.
            var written = new[] { "File2", "File3" }.Select(s => ini.ReadValue(s, "Dest")).OrderBy(x => x).ToArray();
            Assert.Equal(new[] { Path.Combine(PDFSettings.StampInstall, "Sub", "a.xml"), Path.Combine(PDFSettings.StampInstall, "Sub", "b.xml") }, written);
            Assert.StartsWith("[SourceDir]settingImport\\Stamps", ini.ReadValue("File2", "Src"));
            // CompCustomFile=1 marks sections the kit wrote; the DeleteAllSections call below
            // selects sections by exactly that key and value.
            Assert.Equal("1", ini.ReadValue("File3", "CompCustomFile"));
            // With File1 to File3 taken, the next free name is File4.
            Assert.Equal("File4", ini.GetUniqueSectionName("File"));

            // Republishing drops the kit's own sections and keeps the others.
            ini.DeleteAllSections("File", "CompCustomFile", "1");
            // File1 has no CompCustomFile=1, so it survives, while File2 and File3 are removed and
            // File2 becomes the next free name again.
            Assert.True(ini.IsSectionExists("File1"));
            Assert.False(ini.IsSectionExists("File2"));
            Assert.Equal("File2", ini.GetUniqueSectionName("File"));
        }

        [Fact]
        public void CollectingSettingsCopiesWhatTheUserHasAndWritesNoNpi()
        {
            string settingRoot = NewDir();
            string found = "";
            // found is passed by ref and receives the Bates settings file's path once that file
            // exists.
            Assert.False(PDFSettings.IsBatesNumbering_Available(settingRoot, ref found));
            Write(Path.Combine(settingRoot, "PowerPDF", "Preferences", "batesStampSettings.xml"), "bates");
            Assert.True(PDFSettings.IsBatesNumbering_Available(settingRoot, ref found));

            // An empty user interface folder holds no customization.
            Directory.CreateDirectory(Path.Combine(settingRoot, "PowerPDF", "UILayout"));
            // The folder exists but holds no files, so availability must be false.
            string ui = null;
            Assert.False(PDFSettings.IsUserInterfaceSettings_Available(settingRoot, ref ui));
            Write(Path.Combine(settingRoot, "PowerPDF", "UILayout", "Write.xml"));
            Assert.True(PDFSettings.IsUserInterfaceSettings_Available(settingRoot, ref ui));

            string target = NewDir();
            // COPYFILE_ONLY with an empty .npi path copies files without recording anything.
            var npi = new NpiFileCollector("", NpiFileCollector.WorkingModes.COPYFILE_ONLY);
            // BatesNumberingFile is a relative path; the check below shows it reproduced under
            // target as PowerPDF\Preferences\batesStampSettings.xml.
            npi.WriteAndCopy_File(found, Path.Combine(target, PDFSettings.BatesNumberingFile), "[SourceDir]x", "[CommonAppDataFolder]x");
            // A missing source is expected to be skipped without an exception.
            npi.WriteAndCopy_File(Path.Combine(settingRoot, "missing.xml"), Path.Combine(target, "missing.xml"), "", "");

            Assert.Equal("bates", File.ReadAllText(Path.Combine(target, "PowerPDF", "Preferences", "batesStampSettings.xml")));
            // Nothing lands directly in target, so the missing file was not created there and no
            // .npi was written there.
            Assert.Empty(Directory.GetFiles(target));
        }

        [Fact]
        public void SignatureReasonsRoundTripThroughSecuritySettingsXml()
        {
            string root = NewDir();
            var lang = new LanguageTool();
            // Only folders named by LanguageTool for an LCID count as language folders;
            // notalanguage must be ignored when reading back.
            Directory.CreateDirectory(Path.Combine(root, lang.GetTorravanFolderName(1031)));
            Directory.CreateDirectory(Path.Combine(root, lang.GetTorravanFolderName(1033)));
            Directory.CreateDirectory(Path.Combine(root, "notalanguage"));
            var reasons = new List<ReasonLanguage>
            {
                new ReasonLanguage(1031, new List<Reason> { new Reason("Genehmigt"), new Reason("Geprüft") }),
                new ReasonLanguage(1033, new List<Reason> { new Reason("Approved") }),
            };

            // WriteReasons spreads the reasons over the language folders and LoadReasons reads
            // them back. The result is sorted by LCID to match the input order for Compare.
            var xml = new SecuritySettingXml(root);
            xml.WriteReasons(reasons);
            var loaded = xml.LoadReasons().OrderBy(r => r.LanguageID).ToList();

            Assert.True(ReasonLanguage.Compare(reasons, loaded));
            // The test expects the folder for 1031 to be DEU.
            string text = File.ReadAllText(Path.Combine(root, "DEU", SecuritySettingXml.DefaultXmlFileName));
            Assert.Contains("<SecuritySettings>", text);
            // The umlaut must appear as written, not as a character entity.
            Assert.Contains("<Reason Name=\"Geprüft\" />", text);

            // The order of the reasons counts.
            loaded[0].Reasons.Reverse();
            // Reversing the two German reasons makes Compare false even though the sets are equal.
            Assert.False(ReasonLanguage.Compare(reasons, loaded));
        }

        [Fact]
        public void ReasonsWithoutNameOrUnreadableFilesGiveNoReasons()
        {
            string dir = NewDir();
            string file = Write(Path.Combine(dir, "SecuritySettings.xml"),
                "<SecuritySettings><Signatures><Reasons><Reason Name=\"A\" /><Reason /></Reasons></Signatures></SecuritySettings>");
            var xml = new SecuritySettingXml(dir);
            // The Reason element without a Name attribute is dropped, leaving only A.
            Assert.Equal(new[] { "A" }, xml.LoadReason(file).Select(r => r.ReasonName));

            Write(file, "<SecuritySettings>");
            // Malformed XML yields an empty list instead of an exception, and so does a file that
            // does not exist.
            Assert.Empty(xml.LoadReason(file));
            Assert.Empty(xml.LoadReason(Path.Combine(dir, "none.xml")));
        }

        [Fact]
        public void AdditionalFilesAndAppsSplitTheirSource()
        {
            // The source path is split into its folder and its file name.
            var file = new AdditionalFile(Path.Combine("C:", "Data", "logo.png"), "[MEDIA]Extra\\", "[INSTALLDIR]");
            Assert.Equal("logo.png", file.SourceFileName);
            Assert.Equal(Path.Combine("C:", "Data"), file.SourceFolder);
            // An empty source gives an empty SourceFolder rather than an exception.
            var app = new AdditionalExecutable("", false, "[MEDIA]", "/quiet", true);
            Assert.Equal("", app.SourceFolder);

            // Media folders end in one separator, or none right after the media tag.
            Assert.Equal("Sub\\", StringTool.CleanPath("\\Sub"));
            // A separator right after [MEDIA] is dropped. Elsewhere a leading separator is removed
            // and one is added at the end, so "\Sub" becomes "Sub\".
            Assert.Equal("[MEDIA]", StringTool.CleanPath("[MEDIA]\\"));
            Assert.Equal("[MEDIA]Sub\\", StringTool.CleanPath("[MEDIA]\\Sub"));
            Assert.Equal("", StringTool.CleanPath(""));
        }

        [Fact]
        public void AppsRunBeforeOrAfterSetupAreKitExtensionsOfSetupXml()
        {
            string setupXml = Write(Path.Combine(NewDir(), "setup.xml"),
                "<Configuration><Components><Component Type=\"Main\" Source=\"setup.msi\" /></Components></Configuration>");
            var config = new SetupConfigXml(setupXml);
            // The Prereq and Hotfix values become Type Prerequisite and Type Hotfix, each tagged
            // CKExtension="True"; the last argument is written as WaitForExit.
            config.AddCustomKitExtensionsComponent(SetupConfigXml.CustomKitExtensions.Prereq, "Before\\tool.exe", "Tool", "/s", true);
            config.AddCustomKitExtensionsComponent(SetupConfigXml.CustomKitExtensions.Hotfix, "After\\fix.exe", "Fix", "/q", false);

            var doc = System.Xml.Linq.XDocument.Load(setupXml);
            // Filtering on CKExtension separates the added components from the Main component that
            // was already there.
            var added = doc.Descendants("Component").Where(c => (string)c.Attribute("CKExtension") == "True").ToList();
            Assert.Equal(new[] { "Prerequisite", "Hotfix" }, added.Select(c => (string)c.Attribute("Type")));
            Assert.Equal("/s", (string)added[0].Attribute("CommandLineSilent"));
            Assert.Equal("False", (string)added[1].Attribute("WaitForExit"));

            config.DeleteCustomKitExtensionsComponent(SetupConfigXml.CustomKitExtensions.Hotfix);
            Assert.Equal(new[] { "Main" }, System.Xml.Linq.XDocument.Load(setupXml).Descendants("Component").Select(c => (string)c.Attribute("Type")));
        }

        /// <summary>
        /// Writes a POSIX shell script that puts each argument on its own line in args.txt beside
        /// itself and then exits with the given code. chmod runs to completion first, so the script
        /// is executable before anything starts it.
        /// </summary>
        static string Tool(string dir, int exitCode)
        {
            string tool = Write(Path.Combine(dir, "tool.sh"),
                "#!/bin/sh\nfor a in \"$@\"; do echo \"$a\"; done > \"$(dirname \"$0\")/args.txt\"\nexit " + exitCode + "\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
            return tool;
        }

        [Fact]
        public void IntunePackagingPassesSourceSetupAndOutput()
        {
            string dir = NewDir();
            string source = Path.Combine(dir, "media dir");
            string output = Path.Combine(dir, "out");

            // The source folder has a space in its name, which checks that each path reaches the
            // tool as a single argument; the folder itself need not exist.
            new Intune(Tool(dir, 0)).MakePackage(source, output);

            Assert.Equal(new[] { "-c", source, "-s", Path.Combine(source, "_setup.exe"), "-o", output },
                File.ReadAllLines(Path.Combine(dir, "args.txt")));
        }

        [Fact]
        public void IntunePackagingFailsWhenTheToolFails()
        {
            string dir = NewDir();
            // Exit code 2 must surface as a plain Exception whose message names the tool's file.
            var ex = Assert.Throws<Exception>(() => new Intune(Tool(dir, 2)).MakePackage(dir, dir));
            Assert.Contains("tool.sh failed", ex.Message);
        }
    }
}
