/*
 * Describes one MSI installer package on disk and answers questions about how it has been
 * customized and which languages it offers. The constructor needs an existing file and sets the
 * derived properties in order: package folder, LanguagePack subfolder, processor type, media root,
 * then installer languages and application languages. The later steps read the values set by the
 * earlier ones. IsPackageModified combines four independent checks, each based on files that sit
 * beside the package or on the setup.xml found at the media root. Product code and release flags
 * are read on demand by opening the database read-only through MsiTool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using obraVan.Logging;

namespace obraVan.Installer
{
    internal class PackagePDF
    {
        public const string DefaultPackageSubFolder = "GaltarixPowerPDF";

        /// <summary>
        /// Tells how an application language is supplied: BuiltIn comes from a "Lang_" feature
        /// inside the MSI, LanguagePack from a "Pack_" feature that also has a matching .pack file
        /// in the LanguagePack folder.
        /// </summary>
        public enum AppLanguageType
        {
            BuiltIn = 0,
            LanguagePack = 1
        }

        /// <summary>
        /// Filled by InitSupportedInstallerLanguages from numerically named .mst files; after
        /// construction it holds at least the 1033 fallback.
        /// </summary>
        public List<Int32> SupportedInstallerLanguages = new List<int>();
        /// <summary>
        /// Keys are unique. Built-in languages are added first, so a language that is both built-in
        /// and packed stays BuiltIn.
        /// </summary>
        public Dictionary<int, PackagePDF.AppLanguageType> SupportedAppLanguages = new Dictionary<int, AppLanguageType>();        

        /// <summary>
        /// Throws FileNotFoundException when the file is missing, before any other property is set.
        /// </summary>
        public PackagePDF(string msiPackageFileName) 
        {            
            if (!File.Exists(msiPackageFileName)) 
            {
                throw new FileNotFoundException();
            }
            
            this.PackageFileName = msiPackageFileName;
            this.PackageFolder = Directory.GetParent(msiPackageFileName).FullName;
            string LanguagePackFolder = Path.Combine(PackageFolder, "LanguagePack");
            this.LanguagePackFolder = LanguagePackFolder;

            PackageProcessorType = new MsiTool().GetProcessorTypeOfPackage(PackageFileName);

            // GetMediaRoot reads PackageFileName and PackageFolder, so it must run after they are
            // assigned above.
            this.MediaRootFolder = GetMediaRoot();

            //Initialize languages
            InitSupportedInstallerLanguages();
            // Both init methods are virtual and are called from the constructor, so a derived
            // override runs before the derived class's own constructor body.
            InitSupportedAppLanguages();
        }

        public string PackageFileName { get; set; }
        public string PackageFolder { get; set; }
        public string LanguagePackFolder { get; set; }
        public PROCESSOR_TYPE PackageProcessorType { get; set; }
        public string MediaRootFolder { get; set; }
        /// <summary>
        /// A fixed name that is not derived from PackageFileName.
        /// </summary>
        public string DefaultPackageFileName { get { return "Galtarix Power PDF Advanced.msi"; } }

        //Ini file containing a list of extra files to copy into the installation folder
        public string GetExtraFilesIniFullName()
        {
            return Path.Combine(PackageFolder, "customFiles.npi");
        }

        //Ini file containing a list PDF Standard security settings respective values
        public string GetSecuritySettingFilesIniFullName()
        {
            return Path.Combine(PackageFolder, "defaultSecuritySettings.npi");
        }
      
        public string GetSettingImportIniFullName()
        {
            return Path.Combine(PackageFolder, "settingImport.npi");
        }

        /// <summary>
        /// Returns at the first check that reports a change, in this order: referenced transform,
        /// custom files in setup.xml, extra-files ini, settings-import ini.
        /// </summary>
        public bool IsPackageModified()
        {

            if (IsPackageModified_Mst())
            {
                return true;
            }
            if (IsPackageModified_Hotfix())
            {
                return true;
            }

            if (IsPackageModified_ExtraFiles())
            {
                return true;
            }
            if (IsPackageModified_PDFSettings())
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// A transform counts only if admin_customSettings.mst exists and its file name appears in
        /// the CmdLine of setup.ini; a transform that exists but is not referenced leaves the
        /// package unmodified.
        /// </summary>
        protected bool IsPackageModified_Mst()
        {
            bool modified = false;

            string defaultTransformFullName = this.GetDefaultTransformFullName();
            if (File.Exists(defaultTransformFullName))
            {
                string setupIni = this.GetSetupIniFullName();
                string transformName = Path.GetFileName(defaultTransformFullName);
                if (IsMstInCommandLine(setupIni, transformName))
                {
                    modified = true;
                }
            }
            return modified;
        }
        public string GetSetupIniFullName()
        {
            return Path.Combine(PackageFolder, "setup.ini");
        }
        /// <summary>
        /// Plain substring test on the CmdLine value of the [Startup] section. For example, CmdLine
        /// "TRANSFORMS=admin_customSettings.mst" contains the name and yields true.
        /// </summary>
        protected bool IsMstInCommandLine(string iniFileName, string transformFile)
        {
            bool addedToCmdLine = false;

            IniTool iniTool = new IniTool(iniFileName);
            var cmdLine = iniTool.ReadValue("Startup", "CmdLine");
            if (cmdLine.IndexOf(transformFile) != -1)
            {
                addedToCmdLine = true;
            }

            return addedToCmdLine;
        }

        public string GetDefaultTransformFullName()
        {
            return Path.Combine(PackageFolder, "admin_customSettings.mst");
        }
        //In the installation package there is the setup.xml that defines the steps to be 
        //performed wihtin the installation execution.
        public string GetSetupConfigFullName()
        {
            // When MediaRootFolder is "", Path.Combine yields the relative "setup.xml"; if
            // Path.Combine throws, "" is returned instead.
            string setupConfigFullName = "";

            try
            {
                setupConfigFullName = Path.Combine(MediaRootFolder, "setup.xml");
            }
            catch
            {
            }
            return setupConfigFullName;
        }

        /// <summary>
        /// File.Exists is false for "", so an unresolved media root counts as no setup config.
        /// </summary>
        public bool SetupConfigExists()
        {
            if (!File.Exists(GetSetupConfigFullName()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads setup.xml through IniTool as sections and reports a change when any numbered
        /// prerequisite or post-install launch entry names a CompCustomFile.
        /// </summary>
        protected bool IsPackageModified_Hotfix()
        {
            bool modified = false;

            if (SetupConfigExists())
            {
                IniTool iniTool = new IniTool(GetSetupConfigFullName());
                
                // Pre-requisites
                if (!modified)
                {
                    // Sections are numbered from 1 and scanned until one has an empty
                    // CompLaunchFileName or until 99 sections are checked. For example, with
                    // sections 1 to 3 present, section 4 reads "" and ends the scan.
                    int nPrereq = 1;
                    bool isMore = true;
                    while (isMore && nPrereq < 100)
                    {
                        string prereqSection = string.Format("@PREREQUISITE{0}@", nPrereq);
                        string launchFile = iniTool.ReadValue(prereqSection, "CompLaunchFileName");
                        if (launchFile == "")
                        {
                            isMore = false;
                        }
                        else
                        {
                            string customFile = iniTool.ReadValue(prereqSection, "CompCustomFile");
                            // One non-empty CompCustomFile is enough; break stops the scan at
                            // once.
                            if (customFile != "")
                            {
                                modified = true;
                                break;
                            }
                        }
                        nPrereq++;
                    }
                }

                // PP PDF Exe
                if (!modified)
                {
                    // Same numbered scan over the CompLaunchExeAfterInstall sections; it only runs
                    // when no prerequisite was already found customized.
                    int nInstall = 1;
                    bool isMore = true;
                    while (isMore && nInstall < 100)
                    {
                        string installSection = string.Format("@CompLaunchExeAfterInstall{0}@", nInstall);
                        string launchFile = iniTool.ReadValue(installSection, "CompLaunchFileName");
                        if (launchFile == "")
                        {
                            isMore = false;
                        }
                        else
                        {
                            string customFile = iniTool.ReadValue(installSection, "CompCustomFile");
                            if (customFile != "")
                            {
                                modified = true;
                                break;
                            }
                        }
                        nInstall++;
                    }
                }
            }
            return modified;
        }      
        /// <summary>
        /// The ini file's existence alone counts as a modification; its contents are not read.
        /// </summary>
        protected bool IsPackageModified_ExtraFiles()
        {
            bool modified = false;
            if (File.Exists(GetExtraFilesIniFullName()))
            {
                modified = true;
            }
            return modified;
        }
        protected bool IsPackageModified_PDFSettings()
        {
            bool modified = false;
            if (File.Exists(GetSettingImportIniFullName()))
            {
                modified = true;
            }
            return modified;
        }

        /// <summary>
        /// Uses the parent of the package folder when setup.xml is there, otherwise the package
        /// folder itself. For example, ...\Media\System64\x.msi gives ...\Media if
        /// ...\Media\setup.xml exists, else ...\Media\System64. Any exception, such as GetParent
        /// returning null at a drive root, yields "".
        /// </summary>
        public string GetMediaRoot()
        {

            if (PackageFileName == "") return "";

            string mediaRootFolder = "";
            try
            {
                mediaRootFolder = Directory.GetParent(PackageFolder).FullName;
                if (!File.Exists(Path.Combine(mediaRootFolder, "setup.xml")))
                {
                    mediaRootFolder = PackageFolder;
                }
            }
            catch
            {
                mediaRootFolder = "";
            }
            return mediaRootFolder;
        }

        /// <summary>
        /// Each .mst in the package folder whose base name parses as an integer becomes a language
        /// ID. For example, "1031.mst" adds 1031, while "admin_customSettings.mst" fails to parse
        /// and is skipped silently.
        /// </summary>
        public virtual void InitSupportedInstallerLanguages()
        {
            Log.WriteInfo("PackagePDF.InitSupportedInstallerLanguages start. Package folder: '{0}'", PackageFolder);


            DirectoryInfo packageDir = new DirectoryInfo(PackageFolder);
            // Starts empty so that, if GetFiles throws (for example, a missing folder), the loop
            // runs zero times and the 1033 fallback applies.
            FileInfo[] mstFiles = new FileInfo[0];
            try
            {
                mstFiles = packageDir.GetFiles("*.mst");

            }
            catch (Exception ex)
            {
                Log.WriteError(ex.Message);
            }
            foreach (FileInfo fileInfo in mstFiles)
            {
                try
                {
                    // Convert.ToInt32 throws on non-numeric or out-of-range names; the empty catch
                    // just drops that file.
                    int langID = Convert.ToInt32(fileInfo.Name.Replace(fileInfo.Extension, ""));
                    SupportedInstallerLanguages.Add(langID);

                    Log.WriteInfo("New supported installer language added: {0}", langID);
                }
                catch
                {
                }
            }
            //If there is no mst related to any language, English is supported by default
            if (SupportedInstallerLanguages.Count == 0)
            {
                SupportedInstallerLanguages.Add(1033);
                Log.WriteInfo("Default supported installer language added: 1033");
            }

            Log.WriteInfo("PackagePDF.InitSupportedInstallerLanguages end.");
        }

        public bool IsSupportedInstallerLanguage(int languageID)
        {
            return SupportedInstallerLanguages.Contains(languageID);
        }

        /// <summary>
        /// Built-in languages come from "Lang_" features. Pack languages come from "Pack_"
        /// features, but only when a .pack file in LanguagePack has a name containing that
        /// language's pack extension. A feature ID of -1 is treated as unknown and skipped.
        /// </summary>
        public virtual void InitSupportedAppLanguages()
        {
            Log.WriteInfo("PackagePDF.InitSupportedAppLanguages start. Package file: '{0}'", PackageFileName);

            List<string> languageFeatures = new MsiTool().GetLanguageFeatures(PackageFileName);

            //Built-in languages
            foreach (string feature in languageFeatures)
            {
                if (feature.StartsWith("Lang_"))
                {
                    int langID = new LanguageTool().GetLanguageIDByFeatureName(feature);
                    if (langID != -1 && !SupportedAppLanguages.ContainsKey(langID))
                    {
                        SupportedAppLanguages.Add(langID, AppLanguageType.BuiltIn);
                        Log.WriteInfo("New supported application language (built-in) added: {0}", langID);
                    }
                }
            }

            //Language packs
            try
            {
                // The whole pack pass shares one try, so a missing LanguagePack folder makes
                // GetFiles throw; no packs are added, and the built-in languages found above are
                // kept.
                LanguageTool lTool = new LanguageTool();
                DirectoryInfo folderLangPacks = new DirectoryInfo(this.LanguagePackFolder);
                FileInfo[] packFiles = folderLangPacks.GetFiles("*.pack");
                foreach (string feature in languageFeatures)
                {
                    if (feature.StartsWith("Pack_"))
                    {
                        int langID = lTool.GetLanguageIDByFeatureName(feature);
                        if (langID != -1)
                        {
                            string text = lTool.GetLanguagePackFileExtension(langID);
                            foreach (FileInfo fileInfo in packFiles)
                            {
                                // Substring match on the file name; several matching files still
                                // add the language once because of the ContainsKey check.
                                if (fileInfo.Name.Contains(text))
                                {
                                    if (!SupportedAppLanguages.ContainsKey(langID))
                                    {
                                        SupportedAppLanguages.Add(langID, AppLanguageType.LanguagePack);
                                        Log.WriteInfo("New supported application language (pack) added: {0}", langID);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch
            {

            }
            Log.WriteInfo("PackagePDF.InitSupportedAppLanguages end.");
        }

        public bool IsSupportedAppLanguage(int languageID)
        {
            return SupportedAppLanguages.ContainsKey(languageID);
        }

        public bool IsReader
        {
            get
            {
                // Case-insensitive test on the full path, so a folder name containing "reader"
                // also makes this true.
                return this.PackageFileName.ToLower().Contains("reader");
            }
        }

        /// <summary>
        /// Same result as SetupConfigExists: original media is recognised only by the presence of
        /// setup.xml at the media root.
        /// </summary>
        public bool OriginalMedia()
        {
            if (!SetupConfigExists())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the package read-only and is true only when the ISReleaseFlags property contains
        /// "ENTERPRISENFR". Any exception, including the open failure thrown below, results in
        /// false.
        /// </summary>
        public bool IsNFRBuild
        {
            get
            {
                try
                {
                    MsiTool msiObj = new MsiTool();
                    IntPtr packageHandle = msiObj.OpenDatabase(PackageFileName, MSI_DEFINES.MSIDBOPEN_READONLY);
                    if (packageHandle == IntPtr.Zero)
                    {
                        throw new Exception("Failed to open package: " + PackageFileName);
                    }

                    string releaseFlags = msiObj.GetProperty(packageHandle, "ISReleaseFlags");

                    msiObj.CloseDatabase(packageHandle);

                    if (releaseFlags.Contains("ENTERPRISENFR"))
                    {
                        return true;
                    }
                }
                catch
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Instance wrapper over the static overload for this package's file; "" on any failure.
        /// </summary>
        public string GetProductCode()
        {
            string productCode = "";
            try
            {
                productCode = PackagePDF.GetProductCode(PackageFileName);
            }
            catch
            {
            }
            return productCode;
        }

        /// <summary>
        /// Static, so it can read a package without constructing PackagePDF and without its
        /// file-existence check. It returns "" when the database cannot be opened or the property
        /// read fails.
        /// </summary>
        public static string GetProductCode(string packageFileName)
        {
            string productCode = "";
            try
            {
                MsiTool tool = new MsiTool();
                IntPtr h = tool.OpenDatabase(packageFileName, MSI_DEFINES.MSIDBOPEN_READONLY);
                if (h == IntPtr.Zero)
                {
                    throw new Exception("Failed to open package: " + packageFileName);
                }

                productCode = tool.GetProperty(h, "ProductCode");


                tool.CloseDatabase(h);

            }
            catch
            {
            }
            return productCode;
        }
    }
}
