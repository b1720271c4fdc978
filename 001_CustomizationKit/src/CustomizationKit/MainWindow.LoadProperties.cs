/*
 * Reads a fixed, ordered set of named properties out of an MSI package and returns them as a list
 * of Property name/value pairs. Load_fromMsiPackage_to_Property opens the package read-only
 * through MsiTool and throws if no handle comes back. It then makes one GetProperty call per name
 * against that handle and appends each result in the order written. A block of per-language
 * entries is added only when Property.GetValue finds an empty value for that name in the list
 * built so far. The handle is released with CloseDatabase after the last read, just before the
 * list is returned.
 */
using obraVan.Installer;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using CustomizationKit.Code;
using System.Windows.Threading;
using System.Timers;
using System.Xml.XPath;
using Microsoft.Win32;
namespace CustomizationKit
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds the list from the package at packageFile. Each value is whatever
        /// MsiTool.GetProperty returns for that name. A property the package lacks is therefore
        /// represented however GetProperty reports it, rather than being left out of the list. The
        /// result holds 176 unconditional entries (129 before the language block and 47 after it),
        /// plus 0 to 21 guarded language entries, so its length is between 176 and 197.
        /// </summary>
        private List<Property> Load_fromMsiPackage_to_Property(string packageFile)
        {
            // Data is both the result and the input to the language guards further down, so
            // whatever has been appended before a guard runs is exactly what that guard sees.
            List<Property> Data = new List<Property>();
            // One MsiTool instance serves the open, every read and the close, all against the same
            // handle.
            MsiTool msiTool = new MsiTool();
            // MSIDBOPEN_READONLY opens the package without allowing persistent changes, so the
            // reads below leave the file as it was. A zero handle is the only failure signal
            // checked here.
            IntPtr handle = msiTool.OpenDatabase(packageFile, MSI_DEFINES.MSIDBOPEN_READONLY);
            if (handle == IntPtr.Zero)
            {
                // The exception carries no message or inner exception, so a caller can tell only
                // that opening failed, not why. No reads are attempted in that case, and there is
                // no handle to close.
                throw new Exception();
            }

            // From here each line reads one property and stores it under the same name, so list
            // keys match the package's property names except where noted below. Entries land in
            // the list in this exact order, which is the order anyone iterating the returned list
            // will see.
            Data.Add(new Property("USERNAME", msiTool.GetProperty(handle, "USERNAME")));
            Data.Add(new Property("COMPANYNAME", msiTool.GetProperty(handle, "COMPANYNAME")));
            Data.Add(new Property("INSTALLDIR", msiTool.GetProperty(handle, "INSTALLDIR")));
            Data.Add(new Property("SHOWLIC", msiTool.GetProperty(handle, "SHOWLIC")));
            Data.Add(new Property("AgreeToLicense", msiTool.GetProperty(handle, "AgreeToLicense")));
            Data.Add(new Property("ACTMODE", msiTool.GetProperty(handle, "ACTMODE")));
            Data.Add(new Property("ACTTYPE", msiTool.GetProperty(handle, "ACTTYPE")));
            // Each KL name is read independently; no entry's value is compared with or derived
            // from another's, even where names come in pairs such as KLHOST/KLPORT and
            // KLHOSTB/KLPORTB.
            Data.Add(new Property("KLHOST", msiTool.GetProperty(handle, "KLHOST")));
            Data.Add(new Property("KLPORT", msiTool.GetProperty(handle, "KLPORT")));
            Data.Add(new Property("KLHOSTB", msiTool.GetProperty(handle, "KLHOSTB")));
            Data.Add(new Property("KLPORTB", msiTool.GetProperty(handle, "KLPORTB")));
            Data.Add(new Property("KLOW", msiTool.GetProperty(handle, "KLOW")));
            Data.Add(new Property("KLNE", msiTool.GetProperty(handle, "KLNE")));
            Data.Add(new Property("KLHTTPS", msiTool.GetProperty(handle, "KLHTTPS")));
            Data.Add(new Property("KLSLWE", msiTool.GetProperty(handle, "KLSLWE")));
            // ISX_SERIALNUM is copied as returned, like every other value; no format or length
            // check is applied here.
            Data.Add(new Property("ISX_SERIALNUM", msiTool.GetProperty(handle, "ISX_SERIALNUM")));
            Data.Add(new Property("EDITSN", msiTool.GetProperty(handle, "EDITSN")));
            Data.Add(new Property("HIDEABOUTSN", msiTool.GetProperty(handle, "HIDEABOUTSN")));
            Data.Add(new Property("SETDEFVIEWER", msiTool.GetProperty(handle, "SETDEFVIEWER")));
            Data.Add(new Property("ISDEFVIEWERIE", msiTool.GetProperty(handle, "ISDEFVIEWERIE")));
            Data.Add(new Property("SSASSISTANSATSTARTUP", msiTool.GetProperty(handle, "SSASSISTANSATSTARTUP")));
            Data.Add(new Property("SSCONVSTATE", msiTool.GetProperty(handle, "SSCONVSTATE")));
            Data.Add(new Property("MINIMALUI", msiTool.GetProperty(handle, "MINIMALUI")));
            Data.Add(new Property("ADDFIREWALLRULES", msiTool.GetProperty(handle, "ADDFIREWALLRULES")));
            // _IsSetupTypeMin keeps its leading underscore and mixed case. MSI property names are
            // case-sensitive, so the string passed to GetProperty must match the package's
            // spelling exactly for the value to be found.
            Data.Add(new Property("_IsSetupTypeMin", msiTool.GetProperty(handle, "_IsSetupTypeMin")));
            Data.Add(new Property("SSDESKTOPSHORTCUT", msiTool.GetProperty(handle, "SSDESKTOPSHORTCUT")));
            Data.Add(new Property("DELUSERSETTINGS", msiTool.GetProperty(handle, "DELUSERSETTINGS")));
            Data.Add(new Property("ANALYTICSI", msiTool.GetProperty(handle, "ANALYTICSI")));
            Data.Add(new Property("HELP_OFFLINE", msiTool.GetProperty(handle, "HELP_OFFLINE")));
            Data.Add(new Property("HELP_MODE", msiTool.GetProperty(handle, "HELP_MODE")));
            Data.Add(new Property("HELP_PATH_SHARED", msiTool.GetProperty(handle, "HELP_PATH_SHARED")));
            Data.Add(new Property("PDFPRINTERPORTNAME", msiTool.GetProperty(handle, "PDFPRINTERPORTNAME")));
            Data.Add(new Property("WORDADDINALL", msiTool.GetProperty(handle, "WORDADDINALL")));
            Data.Add(new Property("EXCELADDINALL", msiTool.GetProperty(handle, "EXCELADDINALL")));
            Data.Add(new Property("PPTADDINALL", msiTool.GetProperty(handle, "PPTADDINALL")));
            Data.Add(new Property("OUTLOOKADDINALL", msiTool.GetProperty(handle, "OUTLOOKADDINALL")));
            Data.Add(new Property("IEINTEGRATIONALL", msiTool.GetProperty(handle, "IEINTEGRATIONALL")));
            Data.Add(new Property("LOTUSADDINALL", msiTool.GetProperty(handle, "LOTUSADDINALL")));
            Data.Add(new Property("WINDOWSEXPLORERALL", msiTool.GetProperty(handle, "WINDOWSEXPLORERALL")));
            Data.Add(new Property("ISREADONLYMODE", msiTool.GetProperty(handle, "ISREADONLYMODE")));
            Data.Add(new Property("ISLIMITEDREADONLYMODE", msiTool.GetProperty(handle, "ISLIMITEDREADONLYMODE")));
            Data.Add(new Property("ISDISABLEWRITEMODE", msiTool.GetProperty(handle, "ISDISABLEWRITEMODE")));
            Data.Add(new Property("ISHIDEADDLANGUAGE", msiTool.GetProperty(handle, "ISHIDEADDLANGUAGE")));
            Data.Add(new Property("ISALLOWCUSTOMIZERIBBON", msiTool.GetProperty(handle, "ISALLOWCUSTOMIZERIBBON")));
            Data.Add(new Property("ISENABLE3DCONTENT", msiTool.GetProperty(handle, "ISENABLE3DCONTENT")));
            Data.Add(new Property("OPT_JS_ALLOWRUN", msiTool.GetProperty(handle, "OPT_JS_ALLOWRUN")));
            Data.Add(new Property("OPT_JS_ALLOWRUN_TRUSTCERT", msiTool.GetProperty(handle, "OPT_JS_ALLOWRUN_TRUSTCERT")));
            Data.Add(new Property("ISINSTALLCOMMENTPRINT", msiTool.GetProperty(handle, "ISINSTALLCOMMENTPRINT")));
            Data.Add(new Property("STAMPCOMMONLOC", msiTool.GetProperty(handle, "STAMPCOMMONLOC")));
            Data.Add(new Property("WATERMARKCOMMONLOC", msiTool.GetProperty(handle, "WATERMARKCOMMONLOC")));
            Data.Add(new Property("NUAUTOSTORE", msiTool.GetProperty(handle, "NUAUTOSTORE")));
            Data.Add(new Property("ISINSTALLCATALOG", msiTool.GetProperty(handle, "ISINSTALLCATALOG")));
            Data.Add(new Property("ISINSTALLPDFCHUNKER", msiTool.GetProperty(handle, "ISINSTALLPDFCHUNKER")));
            Data.Add(new Property("NUSELFSIGNEDID", msiTool.GetProperty(handle, "NUSELFSIGNEDID")));
            Data.Add(new Property("ISINSTALLDIGSIGN", msiTool.GetProperty(handle, "ISINSTALLDIGSIGN")));
            Data.Add(new Property("ISDISABLESIGNATURE", msiTool.GetProperty(handle, "ISDISABLESIGNATURE")));
            Data.Add(new Property("ISINSTALLFORMTYPER", msiTool.GetProperty(handle, "ISINSTALLFORMTYPER")));
            Data.Add(new Property("NUDOCUSIGN", msiTool.GetProperty(handle, "NUDOCUSIGN")));
            Data.Add(new Property("NUSIGNDOC", msiTool.GetProperty(handle, "NUSIGNDOC")));
            Data.Add(new Property("NUINSTTRUSTCERTS", msiTool.GetProperty(handle, "NUINSTTRUSTCERTS")));
            Data.Add(new Property("ISINSTALLOPTIMIZE", msiTool.GetProperty(handle, "ISINSTALLOPTIMIZE")));
            Data.Add(new Property("ISINSTALLSIGNANDMARK", msiTool.GetProperty(handle, "ISINSTALLSIGNANDMARK")));
            Data.Add(new Property("ISINSTALLRETAG", msiTool.GetProperty(handle, "ISINSTALLRETAG")));
            Data.Add(new Property("READALOUD", msiTool.GetProperty(handle, "READALOUD")));
            Data.Add(new Property("ISREADINGORDER", msiTool.GetProperty(handle, "ISREADINGORDER")));
            Data.Add(new Property("ISINSTALLCLIPART", msiTool.GetProperty(handle, "ISINSTALLCLIPART")));
            Data.Add(new Property("ISINSTALLCOMPAREDOC", msiTool.GetProperty(handle, "ISINSTALLCOMPAREDOC")));
            Data.Add(new Property("ISDISCOLLABORATION", msiTool.GetProperty(handle, "ISDISCOLLABORATION")));
            Data.Add(new Property("ISDISCOLLABORATIONONLINE", msiTool.GetProperty(handle, "ISDISCOLLABORATIONONLINE")));
            Data.Add(new Property("NUFILEOPEN", msiTool.GetProperty(handle, "NUFILEOPEN")));
            Data.Add(new Property("NUFILESTORAGE", msiTool.GetProperty(handle, "NUFILESTORAGE")));
            Data.Add(new Property("NUFAXVIAEMAIL", msiTool.GetProperty(handle, "NUFAXVIAEMAIL")));
            Data.Add(new Property("ISINSTALLAUTOSAVE", msiTool.GetProperty(handle, "ISINSTALLAUTOSAVE")));
            Data.Add(new Property("NUSCAN", msiTool.GetProperty(handle, "NUSCAN")));
            Data.Add(new Property("SAVEREVISIONS", msiTool.GetProperty(handle, "SAVEREVISIONS")));
            Data.Add(new Property("ISINSTALLWATCHEDFOLDER", msiTool.GetProperty(handle, "ISINSTALLWATCHEDFOLDER")));
            Data.Add(new Property("ISUSESELECTTOOL", msiTool.GetProperty(handle, "ISUSESELECTTOOL")));
            Data.Add(new Property("SKINTYPE", msiTool.GetProperty(handle, "SKINTYPE")));
            Data.Add(new Property("ISCOMMENTTOOLPERSISTENT", msiTool.GetProperty(handle, "ISCOMMENTTOOLPERSISTENT")));
            Data.Add(new Property("ISRESTORELASTVIEW", msiTool.GetProperty(handle, "ISRESTORELASTVIEW")));
            Data.Add(new Property("COLLABONLINESERVER", msiTool.GetProperty(handle, "COLLABONLINESERVER")));
            Data.Add(new Property("ISLOADEUTL", msiTool.GetProperty(handle, "ISLOADEUTL")));
            Data.Add(new Property("ISLOADEUTLEIDAS", msiTool.GetProperty(handle, "ISLOADEUTLEIDAS")));
            Data.Add(new Property("ISEXPORTCOMMENTS", msiTool.GetProperty(handle, "ISEXPORTCOMMENTS")));
            Data.Add(new Property("ISINSTALLFAVOURITES", msiTool.GetProperty(handle, "ISINSTALLFAVOURITES")));
            Data.Add(new Property("ISFLATTENENABLE", msiTool.GetProperty(handle, "ISFLATTENENABLE")));
            Data.Add(new Property("ISFORMTOOLENABLE", msiTool.GetProperty(handle, "ISFORMTOOLENABLE")));
            Data.Add(new Property("ISINSTALLIMPOSITION", msiTool.GetProperty(handle, "ISINSTALLIMPOSITION")));
            Data.Add(new Property("ISINSTALLEXAMINEDOC", msiTool.GetProperty(handle, "ISINSTALLEXAMINEDOC")));
            Data.Add(new Property("ISMEASURETOOL", msiTool.GetProperty(handle, "ISMEASURETOOL")));
            Data.Add(new Property("ISINSTALLSPELLCHECK", msiTool.GetProperty(handle, "ISINSTALLSPELLCHECK")));
            Data.Add(new Property("ISINSTALLWATERMARK", msiTool.GetProperty(handle, "ISINSTALLWATERMARK")));
            Data.Add(new Property("ISBATCHPROCESSING", msiTool.GetProperty(handle, "ISBATCHPROCESSING")));
            Data.Add(new Property("ISTOUCHUPNEWSTYLE", msiTool.GetProperty(handle, "ISTOUCHUPNEWSTYLE")));
            Data.Add(new Property("ISCONTAINREDACTION", msiTool.GetProperty(handle, "ISCONTAINREDACTION")));
            Data.Add(new Property("ISINSTALLRMS", msiTool.GetProperty(handle, "ISINSTALLRMS")));
            Data.Add(new Property("ISINSTALLCASEMAP", msiTool.GetProperty(handle, "ISINSTALLCASEMAP")));
            Data.Add(new Property("ISINSTALLBATESSTAMP", msiTool.GetProperty(handle, "ISINSTALLBATESSTAMP")));
            Data.Add(new Property("NUINBOXMONITOR", msiTool.GetProperty(handle, "NUINBOXMONITOR")));
            // S2DSERVER, S2DSUBDIR, S2DFILEPATH and SIGNDOCURL are kept exactly as the package
            // stores them; nothing here joins or parses them.
            Data.Add(new Property("S2DSERVER", msiTool.GetProperty(handle, "S2DSERVER")));
            Data.Add(new Property("S2DSUBDIR", msiTool.GetProperty(handle, "S2DSUBDIR")));
            Data.Add(new Property("S2DFILEPATH", msiTool.GetProperty(handle, "S2DFILEPATH")));
            Data.Add(new Property("SIGNDOCURL", msiTool.GetProperty(handle, "SIGNDOCURL")));
            Data.Add(new Property("NUSTATIONERY", msiTool.GetProperty(handle, "NUSTATIONERY")));
            Data.Add(new Property("ISINSTALLCONNECTORS", msiTool.GetProperty(handle, "ISINSTALLCONNECTORS")));
            Data.Add(new Property("NUCONN_BOX", msiTool.GetProperty(handle, "NUCONN_BOX")));
            Data.Add(new Property("NUCONN_DOCUSHARE", msiTool.GetProperty(handle, "NUCONN_DOCUSHARE")));
            Data.Add(new Property("NUCONN_DROPBOX", msiTool.GetProperty(handle, "NUCONN_DROPBOX")));
            Data.Add(new Property("NUCONN_EMCDOCUMENT", msiTool.GetProperty(handle, "NUCONN_EMCDOCUMENT")));
            Data.Add(new Property("NUCONN_EC", msiTool.GetProperty(handle, "NUCONN_EC")));
            Data.Add(new Property("NUCONN_EVERNOTE", msiTool.GetProperty(handle, "NUCONN_EVERNOTE")));
            Data.Add(new Property("NUCONN_EDOCS", msiTool.GetProperty(handle, "NUCONN_EDOCS")));
            // NUCONN_EDOCS_ADDINX is stored under the same name it is read from, unlike the two
            // ISENABLE…OPTIONX entries further down.
            Data.Add(new Property("NUCONN_EDOCS_ADDINX", msiTool.GetProperty(handle, "NUCONN_EDOCS_ADDINX")));
            Data.Add(new Property("NUCONN_GD", msiTool.GetProperty(handle, "NUCONN_GD")));
            Data.Add(new Property("NUCONN_HPTRIM", msiTool.GetProperty(handle, "NUCONN_HPTRIM")));
            Data.Add(new Property("NUCONN_TORDEVAN", msiTool.GetProperty(handle, "NUCONN_TORDEVAN")));
            Data.Add(new Property("NUCONN_WELDAVO", msiTool.GetProperty(handle, "NUCONN_WELDAVO")));
            Data.Add(new Property("NUCONN_WELDAVO_ADDINX", msiTool.GetProperty(handle, "NUCONN_WELDAVO_ADDINX")));
            Data.Add(new Property("NUCONN_NETDOCUMENTS", msiTool.GetProperty(handle, "NUCONN_NETDOCUMENTS")));
            Data.Add(new Property("NUCONN_ONBASE", msiTool.GetProperty(handle, "NUCONN_ONBASE")));
            Data.Add(new Property("NUCONN_ONEDRIVE", msiTool.GetProperty(handle, "NUCONN_ONEDRIVE")));
            Data.Add(new Property("NUCONN_SHAREPOINT", msiTool.GetProperty(handle, "NUCONN_SHAREPOINT")));
            Data.Add(new Property("NUCONN_WORLDOX", msiTool.GetProperty(handle, "NUCONN_WORLDOX")));
            Data.Add(new Property("SSWDSSUPPORT", msiTool.GetProperty(handle, "SSWDSSUPPORT")));
            Data.Add(new Property("WDS_OCRNOTEXT", msiTool.GetProperty(handle, "WDS_OCRNOTEXT")));
            Data.Add(new Property("WDS_OCRNOTEXT_ISPAGES", msiTool.GetProperty(handle, "WDS_OCRNOTEXT_ISPAGES")));
            // WDS_OCRNOTEXT_NUMPAGES is not converted to a number here, so any parsing or range
            // check is left to whoever reads the list.
            Data.Add(new Property("WDS_OCRNOTEXT_NUMPAGES", msiTool.GetProperty(handle, "WDS_OCRNOTEXT_NUMPAGES")));
            Data.Add(new Property("WDS_OCRNOTEXT_EDISC", msiTool.GetProperty(handle, "WDS_OCRNOTEXT_EDISC")));
            // NUUSERLANGUI is added unconditionally, ahead of the guarded per-language block that
            // follows.
            Data.Add(new Property("NUUSERLANGUI", msiTool.GetProperty(handle, "NUUSERLANGUI")));
            // Each language entry is appended only when Property.GetValue(Data, name) equals the
            // empty string. The lookup is in Data, not in the package, so a name already present
            // with a non-empty value is not added twice. For a name not yet in the list, the
            // result depends on what GetValue returns for a missing key. A null result does not
            // equal "" under string ==, so it also skips the add. Example: if Data held NUARAUI
            // with "1", GetValue would return "1", the test would fail, and no second NUARAUI
            // would be appended.
            if (Property.GetValue(Data, "NUARAUI") == "") { Data.Add(new Property("NUARAUI", msiTool.GetProperty(handle, "NUARAUI"))); }
            if (Property.GetValue(Data, "NUBRAUI") == "") { Data.Add(new Property("NUBRAUI", msiTool.GetProperty(handle, "NUBRAUI"))); }
            if (Property.GetValue(Data, "NUCHSUI") == "") { Data.Add(new Property("NUCHSUI", msiTool.GetProperty(handle, "NUCHSUI"))); }
            if (Property.GetValue(Data, "NUCHTUI") == "") { Data.Add(new Property("NUCHTUI", msiTool.GetProperty(handle, "NUCHTUI"))); }
            if (Property.GetValue(Data, "NUCZHUI") == "") { Data.Add(new Property("NUCZHUI", msiTool.GetProperty(handle, "NUCZHUI"))); }
            if (Property.GetValue(Data, "NUDANUI") == "") { Data.Add(new Property("NUDANUI", msiTool.GetProperty(handle, "NUDANUI"))); }
            if (Property.GetValue(Data, "NUDUTUI") == "") { Data.Add(new Property("NUDUTUI", msiTool.GetProperty(handle, "NUDUTUI"))); }
            if (Property.GetValue(Data, "NUENGUI") == "") { Data.Add(new Property("NUENGUI", msiTool.GetProperty(handle, "NUENGUI"))); }
            if (Property.GetValue(Data, "NUFINUI") == "") { Data.Add(new Property("NUFINUI", msiTool.GetProperty(handle, "NUFINUI"))); }
            if (Property.GetValue(Data, "NUFREUI") == "") { Data.Add(new Property("NUFREUI", msiTool.GetProperty(handle, "NUFREUI"))); }
            if (Property.GetValue(Data, "NUGERUI") == "") { Data.Add(new Property("NUGERUI", msiTool.GetProperty(handle, "NUGERUI"))); }
            if (Property.GetValue(Data, "NUHUNUI") == "") { Data.Add(new Property("NUHUNUI", msiTool.GetProperty(handle, "NUHUNUI"))); }
            if (Property.GetValue(Data, "NUITAUI") == "") { Data.Add(new Property("NUITAUI", msiTool.GetProperty(handle, "NUITAUI"))); }
            if (Property.GetValue(Data, "NUJPNUI") == "") { Data.Add(new Property("NUJPNUI", msiTool.GetProperty(handle, "NUJPNUI"))); }
            if (Property.GetValue(Data, "NUKORUI") == "") { Data.Add(new Property("NUKORUI", msiTool.GetProperty(handle, "NUKORUI"))); }
            if (Property.GetValue(Data, "NUNORUI") == "") { Data.Add(new Property("NUNORUI", msiTool.GetProperty(handle, "NUNORUI"))); }
            if (Property.GetValue(Data, "NUPOLUI") == "") { Data.Add(new Property("NUPOLUI", msiTool.GetProperty(handle, "NUPOLUI"))); }
            if (Property.GetValue(Data, "NURUSUI") == "") { Data.Add(new Property("NURUSUI", msiTool.GetProperty(handle, "NURUSUI"))); }
            if (Property.GetValue(Data, "NUSPAUI") == "") { Data.Add(new Property("NUSPAUI", msiTool.GetProperty(handle, "NUSPAUI"))); }
            if (Property.GetValue(Data, "NUSWEUI") == "") { Data.Add(new Property("NUSWEUI", msiTool.GetProperty(handle, "NUSWEUI"))); }
            // NUTURUI is the last guarded entry; every read after it is unconditional again.
            if (Property.GetValue(Data, "NUTURUI") == "") { Data.Add(new Property("NUTURUI", msiTool.GetProperty(handle, "NUTURUI"))); }
            // DEFUILANG is read after all language entries, so it follows them in the returned
            // list regardless of how many were added.
            Data.Add(new Property("DEFUILANG", msiTool.GetProperty(handle, "DEFUILANG")));
            // The OPT_SIGN_ names come in pairs of a setting and a matching DISABLE… name. Each is
            // still a separate entry with its own read, and nothing here links the two values.
            Data.Add(new Property("OPT_SIGN_REQUIREREASON", msiTool.GetProperty(handle, "OPT_SIGN_REQUIREREASON")));
            Data.Add(new Property("OPT_SIGN_DISABLEREASONS", msiTool.GetProperty(handle, "OPT_SIGN_DISABLEREASONS")));
            Data.Add(new Property("OPT_SIGN_LOCATION", msiTool.GetProperty(handle, "OPT_SIGN_LOCATION")));
            Data.Add(new Property("OPT_SIGN_DISABLELOCATION", msiTool.GetProperty(handle, "OPT_SIGN_DISABLELOCATION")));
            Data.Add(new Property("OPT_SIGN_REVOCSTATUS", msiTool.GetProperty(handle, "OPT_SIGN_REVOCSTATUS")));
            Data.Add(new Property("OPT_SIGN_DISABLEREVOCSTATUS", msiTool.GetProperty(handle, "OPT_SIGN_DISABLEREVOCSTATUS")));
            Data.Add(new Property("OPT_SIGN_TSINFO", msiTool.GetProperty(handle, "OPT_SIGN_TSINFO")));
            Data.Add(new Property("OPT_SIGN_DISABLETSINFO", msiTool.GetProperty(handle, "OPT_SIGN_DISABLETSINFO")));
            // The SEC_SELFSIGNED_ and OPT_VERIFYSIGN_WCS_ entries follow the same
            // one-read-one-entry pattern; their values pass through unchanged.
            Data.Add(new Property("SEC_SELFSIGNED_VALIDATE", msiTool.GetProperty(handle, "SEC_SELFSIGNED_VALIDATE")));
            Data.Add(new Property("SEC_SELFSIGNED_CREATEANDSIGN", msiTool.GetProperty(handle, "SEC_SELFSIGNED_CREATEANDSIGN")));
            Data.Add(new Property("OPT_VERIFYSIGN_WCS_SIGNATURE", msiTool.GetProperty(handle, "OPT_VERIFYSIGN_WCS_SIGNATURE")));
            Data.Add(new Property("OPT_VERIFYSIGN_WCS_CERTIFICATE", msiTool.GetProperty(handle, "OPT_VERIFYSIGN_WCS_CERTIFICATE")));
            Data.Add(new Property("ISENABLEIEPDFVIEWOPTION", msiTool.GetProperty(handle, "ISENABLEIEPDFVIEWOPTION")));
            Data.Add(new Property("ISENABLEWDSOPTION", msiTool.GetProperty(handle, "ISENABLEWDSOPTION")));
            // This entry is stored as ISENABLEHBADDINOPTIONX, while its value comes from the
            // package property ISENABLEHBADDINOPTION. Code that looks it up in the returned list
            // must use the X-suffixed name; the unsuffixed name will not match.
            Data.Add(new Property("ISENABLEHBADDINOPTIONX", msiTool.GetProperty(handle, "ISENABLEHBADDINOPTION")));
            // This is the same renaming as the entry above: the value is read from
            // ISENABLEIMANADDINOPTION and stored as ISENABLEIMANADDINOPTIONX.
            Data.Add(new Property("ISENABLEIMANADDINOPTIONX", msiTool.GetProperty(handle, "ISENABLEIMANADDINOPTION")));
            Data.Add(new Property("ISSHOWLOADSECOPTION", msiTool.GetProperty(handle, "ISSHOWLOADSECOPTION")));
            Data.Add(new Property("ISSHOWREVOPTION", msiTool.GetProperty(handle, "ISSHOWREVOPTION")));
            Data.Add(new Property("ISINSTALLVIEWFOLDER", msiTool.GetProperty(handle, "ISINSTALLVIEWFOLDER")));
            // OPT_JS_DISABLEALLOWRUN sits here, apart from OPT_JS_ALLOWRUN and
            // OPT_JS_ALLOWRUN_TRUSTCERT near the top. The related names are therefore not adjacent
            // in the list, and code that relies on position rather than name must account for
            // that.
            Data.Add(new Property("OPT_JS_DISABLEALLOWRUN", msiTool.GetProperty(handle, "OPT_JS_DISABLEALLOWRUN")));
            Data.Add(new Property("ISSHOWSPLASHSCREEN", msiTool.GetProperty(handle, "ISSHOWSPLASHSCREEN")));
            Data.Add(new Property("ISSHOWSTARTSCREEN", msiTool.GetProperty(handle, "ISSHOWSTARTSCREEN")));
            // FILE_RECENT, FILE_REVERT and FILE_REVISION are three independent reads, stored in
            // this order.
            Data.Add(new Property("FILE_RECENT", msiTool.GetProperty(handle, "FILE_RECENT")));
            Data.Add(new Property("FILE_REVERT", msiTool.GetProperty(handle, "FILE_REVERT")));
            Data.Add(new Property("FILE_REVISION", msiTool.GetProperty(handle, "FILE_REVISION")));
            Data.Add(new Property("OPT_JS_SHOWBUTTON", msiTool.GetProperty(handle, "OPT_JS_SHOWBUTTON")));
            Data.Add(new Property("OPT_PAGEVIEW_LAYOUT", msiTool.GetProperty(handle, "OPT_PAGEVIEW_LAYOUT")));
            Data.Add(new Property("OPT_PAGEVIEW_ZOOM", msiTool.GetProperty(handle, "OPT_PAGEVIEW_ZOOM")));
            // Names from IMPORTBATESSTAMP to IMPORTUI share the IMPORT prefix, with USESHAREDWTM
            // placed among them. Each is read once by name like the rest, and no check relates
            // them to the ISINSTALL… entries added earlier.
            Data.Add(new Property("IMPORTBATESSTAMP", msiTool.GetProperty(handle, "IMPORTBATESSTAMP")));
            Data.Add(new Property("IMPORTCLIPART", msiTool.GetProperty(handle, "IMPORTCLIPART")));
            Data.Add(new Property("IMPORTENVELOP", msiTool.GetProperty(handle, "IMPORTENVELOP")));
            Data.Add(new Property("IMPORTSECPROFILE", msiTool.GetProperty(handle, "IMPORTSECPROFILE")));
            Data.Add(new Property("IMPORTSTAMP", msiTool.GetProperty(handle, "IMPORTSTAMP")));
            Data.Add(new Property("IMPORTWATERMARK", msiTool.GetProperty(handle, "IMPORTWATERMARK")));
            Data.Add(new Property("USESHAREDWTM", msiTool.GetProperty(handle, "USESHAREDWTM")));
            Data.Add(new Property("IMPORTPRINTER", msiTool.GetProperty(handle, "IMPORTPRINTER")));
            Data.Add(new Property("IMPORTCREATE", msiTool.GetProperty(handle, "IMPORTCREATE")));
            Data.Add(new Property("IMPORTUI", msiTool.GetProperty(handle, "IMPORTUI")));
            Data.Add(new Property("ISDRIVERMODIFIABLE", msiTool.GetProperty(handle, "ISDRIVERMODIFIABLE")));
            // The upgrade-related names from NUUPGRADEW to UPGKEEP close the list; PRNINILOCATIONI
            // and PRNSETTINGFOLDER are kept as returned, without path handling.
            Data.Add(new Property("NUUPGRADEW", msiTool.GetProperty(handle, "NUUPGRADEW")));
            Data.Add(new Property("PRNINILOCATIONI", msiTool.GetProperty(handle, "PRNINILOCATIONI")));
            Data.Add(new Property("PRNSETTINGFOLDER", msiTool.GetProperty(handle, "PRNSETTINGFOLDER")));
            Data.Add(new Property("UPGLEGACY", msiTool.GetProperty(handle, "UPGLEGACY")));
            Data.Add(new Property("UPGNOQUESTION", msiTool.GetProperty(handle, "UPGNOQUESTION")));
            Data.Add(new Property("NUPRESERVEUI", msiTool.GetProperty(handle, "NUPRESERVEUI")));
            Data.Add(new Property("UPGKEEP", msiTool.GetProperty(handle, "UPGKEEP")));

            // Closing comes after the last read because every GetProperty call above needs the
            // open handle; the handle is not touched again after this call.
            msiTool.CloseDatabase(handle);

            // The caller receives this list, ordered as the calls above. Duplicate names can only
            // arise from the guarded block, and only when GetValue reports "" for a name that is
            // already present.
            return Data;
        }
    }
}
