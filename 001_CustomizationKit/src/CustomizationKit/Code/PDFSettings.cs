/*
 * Holds fixed names, relative paths and installer path templates for two supported PDF editions, a
 * full one and a reader, plus static checks built on them. One group opens an MSI package
 * read-only and accepts it only if its ProductName equals a supported name and its ProductVersion
 * starts with a supported version prefix; another asks the registry which editions are installed.
 * The per-user group joins a settings root, chosen by SettingRoot from the edition flag, with a
 * relative feature path and reports whether that file or folder exists, optionally handing back
 * the joined path through a ref argument. Nothing is cached, so each call queries the file system,
 * registry or package again.
 */
using System;
using System.IO;
using System.Windows;
using System.Security;
using System.Security.Cryptography;

using obraVan;
using obraVan.Installer;
using obraVan.Logging;

using UserSecret;
using CustomizationKit.Properties;

namespace CustomizationKit.Code
{
    class PDFSettings
    {
        #region Constant

        /// <summary>
        /// IsSupportedPackageFile checks the name list and the version list independently, so any
        /// supported name combined with any supported version prefix is accepted;
        /// IsProductInstalled walks the same name list.
        /// </summary>
        public static String[] SupportedProductNames = new String[] { Resources.String_ProductNamePPDF, Resources.String_ProductNamePPDFReader };
        public static String[] SupportedProductVersions = new String[] { Resources.String_ProductVersion, Resources.String_ProductVersionRes };

        /// <summary>
        /// Company root
        /// </summary>
        public static string AppDataCompanyRootPro = @"Galtarix\PDF";
        public static string AppDataCompanyRootReader = @"Galtarix\PDFReader";
        /// <summary>
        /// Static field initializers run in textual order, so AppDataCompanyRootPro is already set
        /// when this Combine runs; moving these two lines above the relative roots would hand
        /// Path.Combine a null. The roaming application data folder is resolved once, when the
        /// class is first used.
        /// </summary>
        public static string SettingRootPro = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDataCompanyRootPro);
        public static string SettingRootReader = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDataCompanyRootReader);

        /// <summary>
        /// Returns the relative root only; SettingRoot gives the absolute path under roaming
        /// application data.
        /// </summary>
        public static string AppDataCompanyRoot(bool isReader)
        {
            return isReader ? AppDataCompanyRootReader : AppDataCompanyRootPro;
        }

        /// <summary>
        /// the name of all settings
        /// </summary>
        public static string BatesNumberingFile = @"PowerPDF\Preferences\batesStampSettings.xml";
        /// <summary>
        /// These paths are relative to a settings root and are joined to it by the matching
        /// _Available methods; the Bates numbering and SP servers entries name files, the rest name
        /// folders.
        /// </summary>
        public static string ClipArtFolder = @"PowerPDF\Resource\ClipArt";
        public static string EnvelopFolder = @"PowerPDF\Resource\Template";
        public static string SecurityProfileFolder = @"PowerPDF\Security";
        public static string SPServersFile = @"V1\SPServers.dat";
        public static string StampFolder = @"PowerPDF\Resource\Stamps";
        public static string WatermarkFolder = @"PowerPDF\Resource\Watermarks";
        //not following the name pattern
        public static string PriterSettingFolder = "PDF Driver";
        public static string ProfileSettingFolder = "Profiles";
        public static string CreateSettingFolder = "PDFDirect";

        /// <summary>
        /// UserInterface customization
        /// </summary>
        public static string UserInterfaceFolder = @"PowerPDF\UILayout";

        /// <summary>
        /// Paths in Windows Installer's bracketed property form; [INSTALLDIR] is replaced with the
        /// installation folder at install time. Envelope and security profile content share the
        /// same Security install folder.
        /// </summary>
        public static string ClipArtInstall = @"[INSTALLDIR]Bin\Plug-Ins\ClipArt";
        public static string EnvelopInstall = @"[INSTALLDIR]Bin\Plug-Ins\Security";
        public static string SecurityProfileInstall = @"[INSTALLDIR]Bin\Plug-Ins\Security";
        public static string StampInstall = @"[INSTALLDIR]Bin\Plug-Ins\Stamps";
        public static string WatermarkInstall = @"[INSTALLDIR]Bin\Plug-Ins\Watermarks";

        /// <summary>
        /// User interface components
        /// </summary>
        public static string UILayoutInstall = @"[INSTALLDIR]Resource\PowerPDF\UILayout";
        /// <summary>
        /// Bare layout file names with no folder except the reading pair, which both include a
        /// Reader subfolder.
        /// </summary>
        public static string UIPublishInstall = @"Publish Mode.xml";
        public static string UIPublishUser = @"Publish.xml";
        public static string UIEditingInstall = @"Editing Mode.xml";
        public static string UIEditingUser = @"Write.xml";
        public static string UIReadingInstall = @"Reader\Reading Mode.xml";
        public static string UIReadingUser = @"Reader\Reader.xml";

        #endregion Constant

        #region Static method - Package msi
        /// <summary>
        /// Opens the package read-only and returns false at once when the open yields a zero
        /// handle. The name must equal a supported name exactly, with case-sensitive string
        /// equality, while the version only needs to start with a supported prefix: with a prefix
        /// of 3.0, a ProductVersion of 3.0.1 passes and 3.1 fails.
        /// </summary>
        public static Boolean IsSupportedPackageFile(string packageFile)
        {
            Log.WriteInfo($"IsSupportedPackageFile start.");

            MsiTool msiOpenTool = new MsiTool();
            var hd = msiOpenTool.OpenDatabase(packageFile, MSI_DEFINES.MSIDBOPEN_READONLY);
            if (hd == IntPtr.Zero)
            {
                return false;
            }

            var productName = msiOpenTool.GetProperty(hd, "ProductName");
            var productVersion = msiOpenTool.GetProperty(hd, "ProductVersion");
            // The handle is closed before the comparisons, so it is released whatever the outcome;
            // only the zero-handle return leaves without logging the end.
            msiOpenTool.CloseDatabase(hd);

            var productNameCorrect = false;
            foreach (var supportedName in SupportedProductNames)
            {
                if (supportedName == productName)
                {
                    productNameCorrect = true;
                }
            }

            var productVersionCorrect = false;
            foreach (var supportedVersion in SupportedProductVersions)
            {
                if (productVersion.StartsWith(supportedVersion))
                {
                    productVersionCorrect = true;
                }
            }

            Log.WriteInfo($"IsSupportedPackageFile end.");
            // Both checks must hold; the loops run to the end without breaking, which doesn't
            // change the result.
            return (productNameCorrect && productVersionCorrect);
        }

        /// <summary>
        /// Whether the PDF product is installed on the machine
        /// </summary>
        public static Boolean IsProductInstalled()
        {
            // True as soon as either edition is found; IsReaderInstalled and IsProInstalled each
            // test one edition.
            foreach (var supportedName in SupportedProductNames)
            {
                if (RegistryTool.IsProductInstalled(supportedName))
                {
                    return true;
                }
            }
            return false;
        }

        public static Boolean IsReaderInstalled()
        {
            if (RegistryTool.IsProductInstalled(Resources.String_ProductNamePPDFReader))
            {
                return true;
            }
            return false;
        }

        public static Boolean IsProInstalled()
        {
            if (RegistryTool.IsProductInstalled(Resources.String_ProductNamePPDF))
            {
                return true;
            }
            return false;
        }
        #endregion Static method - Package msi

        #region Static method - Per_User customization
        /// <summary>
        /// Absolute root for the edition; this is the settingPath the _Available methods below
        /// expect.
        /// </summary>
        public static string SettingRoot(bool isReader)
        {
            return isReader ? SettingRootReader : SettingRootPro;
        }
        /// <summary>
        /// All _Available methods follow this pattern: settingPath joined with the feature's
        /// relative path gives the full path, which is written back to the ref argument only when
        /// the caller passed a non-null string, so null opts out and an empty string opts in. The
        /// result is whether that path exists, tested with File.Exists here and for SP servers, and
        /// with Directory.Exists for the folder features.
        /// </summary>
        public static bool IsBatesNumbering_Available(string settingPath, ref string featureFileName)
        {
            var file_BatesNumbering = Path.Combine(settingPath, BatesNumberingFile);
            if (featureFileName != null)
            {
                featureFileName = file_BatesNumbering;
            }

            if (File.Exists(file_BatesNumbering))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsClipArt_Available(string settingPath, ref string featureFolder)
        {
            var folder_ClipArt = Path.Combine(settingPath, ClipArtFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_ClipArt;
            }

            if (Directory.Exists(folder_ClipArt))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsEnvelop_Available(string settingPath, ref string featureFolder)
        {
            var folder_Envelop = Path.Combine(settingPath, EnvelopFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_Envelop;
            }

            if (Directory.Exists(folder_Envelop))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsSecurityProfile_Available(string settingPath, ref string featureFolder)
        {
            var folder_SecurityProfile = Path.Combine(settingPath, SecurityProfileFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_SecurityProfile;
            }

            if (Directory.Exists(folder_SecurityProfile))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsStamp_Available(string settingPath, ref string featureFolder)
        {
            var folder_Stamp = Path.Combine(settingPath, StampFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_Stamp;
            }

            if (Directory.Exists(folder_Stamp))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsWatermark_Available(string settingPath, ref string featureFolder)
        {
            var folder_Watermark = Path.Combine(settingPath, WatermarkFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_Watermark;
            }

            if (Directory.Exists(folder_Watermark))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public static bool IsPrinterSettings_Available(string settingPath, ref string featureFolder)
        {
            var folder_primerSetting = Path.Combine(settingPath, PriterSettingFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_primerSetting;
            }

            if (Directory.Exists(folder_primerSetting))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsProfileSettings_Available(string settingPath, ref string featureFolder)
        {
            var folder_profileSetting = Path.Combine(settingPath, ProfileSettingFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_profileSetting;
            }

            if (Directory.Exists(folder_profileSetting))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsCreateSettings_Available(string settingPath, ref string featureFolder)
        {
            var folder_createSetting = Path.Combine(settingPath, CreateSettingFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_createSetting;
            }

            if (Directory.Exists(folder_createSetting))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The SP servers file lives under a V1 folder rather than the prefix shared by the other
        /// feature paths.
        /// </summary>
        public static bool IsSPServers_Available(string settingPath, ref string featureFileName)
        {
            var file_SPServers = Path.Combine(settingPath, SPServersFile);
            if (featureFileName != null)
            {
                featureFileName = file_SPServers;
            }

            if (File.Exists(file_SPServers))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// An existing folder is not enough: it must hold at least one subfolder or file at its top
        /// level, so an empty UI layout folder reports false. Subfolders are checked first, then
        /// files.
        /// </summary>
        public static bool IsUserInterfaceSettings_Available(string settingPath, ref string featureFolder)
        {
            var folder_uiSettings = Path.Combine(settingPath, UserInterfaceFolder);
            if (featureFolder != null)
            {
                featureFolder = folder_uiSettings;
            }

            if (Directory.Exists(folder_uiSettings))
            {
                //account for User scope
                if (Directory.GetDirectories(folder_uiSettings).Length > 0)
                {
                    return true;
                }
                if (Directory.GetFiles(folder_uiSettings).Length > 0)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion Static method - Per_User customization
    }
}
