/*
 * Restores the customization panels of the main window from a list of saved name/value pairs. It
 * walks the list once and sends each entry, through one else-if chain on its name, to a single
 * field of a single panel. Most entries are yes/no flags tested against "1". A few are mapped onto
 * enum or radio choices, and the rest are copied across as text. The only panel value the method
 * reads back during the loop is language_custom, and that read is what makes the order of the
 * language entries matter.
 */
using CustomizationKit.Code;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms;

namespace CustomizationKit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Copies each saved installer property onto the panel control that edits it, matching by
        /// exact, case-sensitive name. Names with no branch here are skipped. Options whose
        /// property is absent keep whatever the panel already holds. If a name appears more than
        /// once, the last entry in the list wins. The language branches depend on the order of the
        /// list, so the list must not be re-sorted before this call.
        /// </summary>
        void Put_Property_To_UI(List<Property> properties)
        {
            // The loop keeps no state of its own, so entries are linked only through the panel
            // fields they change. An empty list returns at once with every panel unchanged. A null
            // list throws when it is enumerated, and a null entry throws when its Name is read.
            foreach (var property in properties) {
                // Every test below uses the C# string == operator, which compares ordinally and
                // accepts null. A null Name therefore matches no literal and the entry is skipped.
                // For each entry, only the first branch whose literal equals the name runs.
                if (property.Name == "USERNAME") {
                    // Text properties from here on are passed through as they are, with no
                    // trimming or validation, so an empty value clears the field.
                    panelPersonalization.UserName = property.Value;
                } else if (property.Name == "COMPANYNAME") {
                    // Text branches store the value exactly as given. A null Value is stored as
                    // null rather than replaced by an empty string, because nothing here
                    // substitutes a default.
                    panelPersonalization.Organization = property.Value;
                } else if (property.Name == "INSTALLDIR") {
                    // The install folder is not length- or path-checked here, unlike
                    // PRNSETTINGFOLDER further down. A relative or malformed folder reaches the
                    // panel exactly as it was saved.
                    panelPersonalization.InstallDir = property.Value;
                } else if (property.Name == "ACTMODE") {
                    // Each mode sets its flag and then calls the matching Set method, keeping that
                    // order for every mode. An unrecognised ACTMODE value changes neither the
                    // flags nor the panel. No branch clears the flags of the other modes.
                    if (property.Value == "LicSrv") {
                        // Example: ACTMODE = "LicSrv" sets LicensingServer to true and then calls
                        // SetLicensingServer. ACTMODE = "licsrv" matches no branch because the
                        // comparison is case-sensitive, so the licensing mode stays as it was.
                        panelLicensing.LicensingServer = true;
                        // If ACTMODE appears twice, for example "SN" and then "Hybrid", both flags
                        // end up true and both Set methods run in list order. The Hybrid call runs
                        // last, because no branch resets the earlier flag.
                        panelLicensing.SetLicensingServer();
                    } else if (property.Value == "CloudLicSrv") {
                        // The == test needs a whole-string match, so "CloudLicSrv" never falls
                        // into the "LicSrv" branch above even though it ends with that text.
                        panelLicensing.LicensingCloudServer = true;
                        panelLicensing.SetLicensingCloudServer();
                    } else if (property.Value == "SN") {
                        panelLicensing.LicensingSerialNumber = true;
                        panelLicensing.SetLicensingSerialNumber();
                    } else if (property.Value == "Hybrid") {
                        panelLicensing.LicensingUserChoice = true;
                        panelLicensing.SetLicensingUserChoice();
                    }

                } else if (property.Name == "KLHOST") {
                    // Host and port stay strings. No number check is made here, so a non-numeric
                    // port reaches the panel unchanged.
                    panelLicensing.HostText = property.Value;
                } else if (property.Name == "KLPORT") {
                    panelLicensing.PortText = property.Value;
                } else if (property.Name == "KLHOSTB") {
                    // The primary and B host/port pairs are four separate entries. Any one of them
                    // can be set without the others, and a missing one keeps the text the panel
                    // already shows.
                    panelLicensing.HostBText = property.Value;
                } else if (property.Name == "KLPORTB") {
                    // Example: KLPORTB = "443" puts the string "443" into PortBText. The value is
                    // not converted to a number here, so "0443" and "443" stay different strings.
                    panelLicensing.PortBText = property.Value;
                } else if (property.Name == "KLOW") {
                    // Yes/no properties throughout this method treat only the exact string "1" as
                    // true. "0", "true", " 1", an empty string or any other text all give false.
                    panelLicensing.OverwriteSettings = (property.Value == "1") ? true : false;
                } else if (property.Name == "KLNE") {
                    // The ternary gives the same bool as the comparison alone. Because every flag
                    // branch writes a value either way, a flag that is present always replaces the
                    // panel's current setting, even when its value is unreadable.
                    panelLicensing.Unchangeable = (property.Value == "1") ? true : false;
                } else if (property.Name == "KLHTTPS") {
                    // Example: KLHTTPS = "1" turns EnableHttps on, while KLHTTPS = "yes" turns it
                    // off, since only the exact string "1" counts.
                    panelLicensing.EnableHttps = (property.Value == "1") ? true : false;
                } else if (property.Name == "KLSLWE") {
                    // Example: KLSLWE = "0" sets ShowWarningAboutExpiringLicense to false. If
                    // KLSLWE is missing from the list, the panel's existing choice is kept.
                    panelLicensing.ShowWarningAboutExpiringLicense = (property.Value == "1") ? true : false;

                } else if (property.Name == "ISX_SERIALNUM") {
                    // The serial number is stored as given, including any spaces or dashes. No
                    // format or checksum test runs at this point, and it does not depend on which
                    // ACTMODE was read.
                    panelLicensing.SerialNumber = property.Value;
                } else if (property.Name == "EDITSN") {
                    // Inverted mapping. EDITSN = "1" means the serial number stays editable, so
                    // HideSerialNumber becomes false. Any other value, or an empty string, hides
                    // it.
                    panelLicensing.HideSerialNumber = (property.Value == "1") ? false : true;
                } else if (property.Name == "HIDEABOUTSN") {
                    // Unlike EDITSN just above, HIDEABOUTSN maps directly. Example: "1" sets
                    // HideSerialNumberApp to true, and "0" or an empty string sets it to false.
                    panelLicensing.HideSerialNumberApp = (property.Value == "1") ? true : false;

                } else if (property.Name == "SETDEFVIEWER") {
                    // SETDEFVIEWER and ISDEFVIEWERIE are read independently. Setting
                    // DefaultViewerIE does not require DefaultViewer to be true, and this method
                    // never checks one against the other.
                    panelGeneral.DefaultViewer = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISDEFVIEWERIE") {
                    panelGeneral.DefaultViewerIE = (property.Value == "1") ? true : false;
                } else if (property.Name == "SSASSISTANSATSTARTUP") {
                    // Example: SSASSISTANSATSTARTUP = "1" sets LaunchCreateAssistant to true. The
                    // property name is matched exactly as spelled here, so any other spelling is
                    // skipped.
                    panelGeneral.LaunchCreateAssistant = (property.Value == "1") ? true : false;
                } else if (property.Name == "SSCONVSTATE") {
                    panelGeneral.InstallConverter = (property.Value == "1") ? true : false;
                } else if (property.Name == "MINIMALUI") {
                    // MinimalUI is a plain flag. It has no effect on the other general-panel
                    // values set in this method.
                    panelGeneral.MinimalUI = (property.Value == "1") ? true : false;
                } else if (property.Name == "_IsSetupTypeMin") {
                    // Only the exact text "Custom" picks the custom setup type. Every other value,
                    // including empty, picks typical. Only one of the two properties is assigned,
                    // and the other is not cleared here.
                    if (property.Value == "Custom") {
                        // Example: "Custom" sets SetupTypeCustom to true, while "custom",
                        // "Typical" or "" set SetupTypeTypical to true instead.
                        panelGeneral.SetupTypeCustom = true;
                    }
                    else {
                        // This method only ever writes true to these two properties. If the entry
                        // appears twice with different values, whether both end up true depends on
                        // how the panel handles the setters.
                        panelGeneral.SetupTypeTypical = true;
                    }
                } else if (property.Name == "ADDFIREWALLRULES") {
                    panelGeneral.AddFirewallRules = (property.Value == "1") ? true : false;
                } else if (property.Name == "SSDESKTOPSHORTCUT") {
                    // Example: SSDESKTOPSHORTCUT = "1" sets DesktopShortcut to true. Any other
                    // text, including "true", sets it to false.
                    panelGeneral.DesktopShortcut = (property.Value == "1") ? true : false;
                } else if (property.Name == "DELUSERSETTINGS") {
                    // DeleteUserSettings is set from its own entry. It is separate from the
                    // upgrade options near the end, such as UPGKEEP, which write to panelUpgrade
                    // instead.
                    panelGeneral.DeleteUserSettings = (property.Value == "1") ? true : false;
                } else if (property.Name == "ANALYTICSI") {
                    panelGeneral.CollectUsageData = (property.Value == "1") ? true : false;
                } else if (property.Name == "HELP_MODE") {
                    // Only "2" yields help mode 2. Any other string, including "0" or empty,
                    // yields 1, so the panel never receives a value outside 1 and 2.
                    panelGeneral.HelpMode = (property.Value == "2") ? 2 : 1;

                } else if (property.Name == "HELP_PATH_SHARED") {
                    // The shared help path is stored whatever HelpMode turns out to be. A path
                    // therefore survives even when HELP_MODE maps to 1.
                    panelGeneral.HelpPathShared = property.Value;
                } else if (property.Name == "PDFPRINTERPORTNAME") {
                    // The printer port name is copied verbatim, with no check on its length or
                    // characters.
                    panelGeneral.PrinterPortName = property.Value;

                } else if (property.Name == "WORDADDINALL") {
                    // There is no master switch for these six add-in flags. Each checkbox changes
                    // only when its own entry is present.
                    panelIntegration.integration_word = (property.Value == "1") ? true : false;
                } else if (property.Name == "EXCELADDINALL") {
                    panelIntegration.integration_excel = (property.Value == "1") ? true : false;
                } else if (property.Name == "PPTADDINALL") {
                    panelIntegration.integration_powerpoint = (property.Value == "1") ? true : false;
                } else if (property.Name == "OUTLOOKADDINALL") {
                    panelIntegration.integration_outlook = (property.Value == "1") ? true : false;
                } else if (property.Name == "IEINTEGRATIONALL") {
                    // Example: IEINTEGRATIONALL = "1" sets integration_internetexplorer to true.
                    // Its absence leaves the checkbox as it was, and does not clear it.
                    panelIntegration.integration_internetexplorer = (property.Value == "1") ? true : false;
                } else if (property.Name == "WINDOWSEXPLORERALL") {
                    panelIntegration.integration_windowsexplorer = (property.Value == "1") ? true : false;

                } else if (property.Name == "ISREADONLYMODE") {
                    // The three behaviour modes are assigned independently. A list with both
                    // ISREADONLYMODE and ISLIMITEDREADONLYMODE set to "1" leaves both true,
                    // because this method does not choose between them.
                    panelPdfProSettings.behaviour_readermode = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISLIMITEDREADONLYMODE") {
                    panelPdfProSettings.behaviour_limitedreadermode = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISDISABLEWRITEMODE") {
                    // ISDISABLEWRITEMODE maps directly, despite the word disable in its name. "1"
                    // sets behaviour_disableadvancedmode to true.
                    panelPdfProSettings.behaviour_disableadvancedmode = (property.Value == "1") ? true : false;

                } else if (property.Name == "ISHIDEADDLANGUAGE") {
                    // The value goes straight onto appoptions_addUILanguages, with "1" giving
                    // true, just like the other direct flags.
                    panelAppOptions.appoptions_addUILanguages = (property.Value == "1") ? true : false;

                } else if (property.Name == "ISALLOWCUSTOMIZERIBBON") {
                    // Example: ISALLOWCUSTOMIZERIBBON = "1" sets
                    // appoptions_allowribboncustomization to true. Any other value sets it to
                    // false.
                    panelAppOptions.appoptions_allowribboncustomization = (property.Value == "1") ? true : false;

                } else if (property.Name == "ISENABLE3DCONTENT") {
                    panelAppOptions.appoptions_enable3dcontent = (property.Value == "1") ? true : false;

                } else if (property.Name == "OPT_JS_ALLOWRUN") {
                    // OPT_JS_ALLOWRUN only controls the value of the option. Whether the option is
                    // shown is set separately by OPT_JS_DISABLEALLOWRUN further down, and that one
                    // uses the inverted test.
                    panelAppOptions.appoptions_allowrunjavascript = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_JS_ALLOWRUN_TRUSTCERT") {
                    // The certificate variant is read from its own entry. It is not tied to
                    // appoptions_allowrunjavascript, so it can be true while running JavaScript is
                    // false.
                    panelAppOptions.appoptions_allowrunjavascript_trustcert = (property.Value == "1") ? true : false;


                } else if (property.Name == "ISINSTALLCOMMENTPRINT") {
                    // Example: ISINSTALLCOMMENTPRINT = "1" sets behaviour_commentssummary to true.
                    // The property name and the field name differ, so a search for one will not
                    // find the other.
                    panelPdfProSettings.behaviour_commentssummary = (property.Value == "1") ? true : false;
                } else if (property.Name == "STAMPCOMMONLOC") {
                    // Shared folder locations are copied verbatim. Unlike PRNSETTINGFOLDER, no
                    // length or path check is made.
                    panelPdfProSettings.text_behaviour_stamplocation = property.Value;
                } else if (property.Name == "WATERMARKCOMMONLOC") {
                    // Like the stamp location above, the watermark location is copied as text. It
                    // may be empty or a path that does not exist.
                    panelPdfProSettings.text_behaviour_watermarklocation = property.Value;
                } else if (property.Name == "NUAUTOSTORE") {
                    panelPdfProSettings.behaviour_autostore = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLCATALOG") {
                    panelPdfProSettings.behaviour_indexing = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLPDFCHUNKER") {
                    // ISINSTALLPDFCHUNKER writes behaviour_split. As elsewhere, the property name
                    // and the field name do not match.
                    panelPdfProSettings.behaviour_split = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUSELFSIGNEDID") {
                    panelPdfProSettings.behaviour_selfsigneddigitid = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLDIGSIGN") {
                    // The digital sign flag is independent of the self-signed ID flag above. Each
                    // is written only from its own entry.
                    panelPdfProSettings.behaviour_digitalsign = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISDISABLESIGNATURE") {
                    // Inverted mapping. The property disables the feature, so "1" turns the
                    // timestamping option off, and any other value turns it on.
                    panelPdfProSettings.behaviour_signing_timestampting = (property.Value == "1") ? false : true;
                } else if (property.Name == "ISINSTALLFORMTYPER") {
                    // ISINSTALLFORMTYPER writes behaviour_dynamic with the direct "1" test.
                    panelPdfProSettings.behaviour_dynamic = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUDOCUSIGN") {
                    panelPdfProSettings.behaviour_docusign = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUSIGNDOC") {
                    panelPdfProSettings.behaviour_signdoc = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUINSTTRUSTCERTS") {
                    // NUINSTTRUSTCERTS writes behaviour_docusign_trustRC. It is read even when
                    // NUDOCUSIGN is "0", because neither branch checks the other.
                    panelPdfProSettings.behaviour_docusign_trustRC = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLOPTIMIZE") {
                    panelPdfProSettings.behaviour_optimize = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLSIGNANDMARK") {
                    panelPdfProSettings.behaviour_signandmark = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLRETAG") {
                    panelPdfProSettings.behaviour_tagging = (property.Value == "1") ? true : false;
                } else if (property.Name == "READALOUD") {
                    panelPdfProSettings.behaviour_readaloud = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISREADINGORDER") {
                    panelPdfProSettings.behaviour_readingorder = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLCLIPART") {
                    panelPdfProSettings.behaviour_clipart = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLCOMPAREDOC") {
                    panelPdfProSettings.behaviour_doccompare = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISDISCOLLABORATION") {
                    // Inverted, like the next branch. "1" in the disable flag leaves collaboration
                    // off, and anything else enables it.
                    panelPdfProSettings.behaviour_documentcollaboration = (property.Value == "1") ? false : true;
                } else if (property.Name == "ISDISCOLLABORATIONONLINE") {
                    // Example: ISDISCOLLABORATIONONLINE = "1" gives
                    // behaviour_documentcollaborationonline false, while "0" or "" gives true.
                    panelPdfProSettings.behaviour_documentcollaborationonline = (property.Value == "1") ? false : true;
                } else if (property.Name == "NUFILEOPEN") {
                    // NUFILEOPEN writes behaviour_security with the usual direct "1" test.
                    panelPdfProSettings.behaviour_security = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUFILESTORAGE") {
                    panelPdfProSettings.behaviour_filestorage = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUFAXVIAEMAIL") {
                    panelPdfProSettings.behaviour_fax = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLAUTOSAVE") {
                    // Example: ISINSTALLAUTOSAVE = "1" sets behaviour_autosave to true, and any
                    // other value sets it to false.
                    panelPdfProSettings.behaviour_autosave = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUSCAN") {
                    panelPdfProSettings.behaviour_scanner = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLWATCHEDFOLDER") {
                    panelPdfProSettings.behaviour_watchFolder = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISEXPORTCOMMENTS") {
                    panelPdfProSettings.behaviour_exportimportmigratecomments = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLFAVOURITES") {
                    panelPdfProSettings.behaviour_favorites = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISFLATTENENABLE") {
                    panelPdfProSettings.behaviour_flatten = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISFORMTOOLENABLE") {
                    panelPdfProSettings.behaviour_formtools = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLIMPOSITION") {
                    panelPdfProSettings.behaviour_imposition = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLEXAMINEDOC") {
                    panelPdfProSettings.behaviour_removedocumentelements = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISMEASURETOOL") {
                    panelPdfProSettings.behaviour_measurementtools = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLSPELLCHECK") {
                    panelPdfProSettings.behaviour_spellcheck = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLWATERMARK") {
                    panelPdfProSettings.behaviour_watermarks = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISBATCHPROCESSING") {
                    panelPdfProSettings.behaviour_batchprocessing = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUSTATIONERY") {
                    panelPdfProSettings.behaviour_stationery = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISTOUCHUPNEWSTYLE") {
                    // Only the exact value "0" selects legacy image editing. "1", an empty string
                    // or anything else leaves it false. This is the reverse of the usual "1" test
                    // used elsewhere.
                    panelPdfProSettings.behaviour_legacyimageedit = (property.Value == "0") ? true : false; // 0= legacy, 1 = nothing
                } else if (property.Name == "ISCONTAINREDACTION") {
                    // From here on, the test returns to the usual "1" form, so ISCONTAINREDACTION
                    // = "1" sets behaviour_redact to true.
                    panelPdfProSettings.behaviour_redact = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLCASEMAP") {
                    panelPdfProSettings.behaviour_casemap = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLBATESSTAMP") {
                    panelPdfProSettings.behaviour_bates = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUINBOXMONITOR") {
                    // This flag sets only behaviour_scanInbox. The server, subfolder and manual
                    // folder entries that follow are stored whether it is true or false.
                    panelPdfProSettings.behaviour_scanInbox = (property.Value == "1") ? true : false;
                } else if (property.Name == "S2DSERVER") {
                    // The three scan-inbox location values are stored independently. Nothing here
                    // checks them against the NUINBOXMONITOR flag.
                    panelPdfProSettings.behaviour_scanInbox_HomeDirectory_Server = property.Value;
                } else if (property.Name == "S2DSUBDIR") {
                    // The subfolder is kept apart from the server name. Joining the two into one
                    // path is not done here.
                    panelPdfProSettings.behaviour_scanInbox_HomeDirectoryFolder = property.Value;
                } else if (property.Name == "S2DFILEPATH") {
                    panelPdfProSettings.behaviour_scanInbox_ManualFolder = property.Value;
                } else if (property.Name == "SIGNDOCURL") {
                    // The server URL is stored as text, with no URL format check. It does not
                    // depend on the NUSIGNDOC flag above.
                    panelPdfProSettings.behaviour_signDoc_Server = property.Value;
                } else if (property.Name == "ISINSTALLRMS") {
                    panelPdfProSettings.behaviour_rms = (property.Value == "1") ? true : false;


                } else if (property.Name == "ISINSTALLCONNECTORS") {
                    // Master connector switch. Each connector below is assigned on its own and
                    // does not depend on this flag having been read first.
                    panelConnector.integration_connector = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_BOX") {
                    // Example: NUCONN_BOX = "1" sets integration_connector_box to true even when
                    // ISINSTALLCONNECTORS is "0".
                    panelConnector.integration_connector_box = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_DOCUSHARE") {
                    panelConnector.integration_connector_docushare = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_DROPBOX") {
                    panelConnector.integration_connector_dropbox = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_EMCDOCUMENT") {
                    panelConnector.integration_connector_EMCDocument = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_EC") {
                    panelConnector.integration_connector_EnterpriseConnect = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_EVERNOTE") {
                    panelConnector.integration_connector_evernote = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_EDOCS") {
                    panelConnector.integration_connector_eDOCS = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_EDOCS_ADDINX") {
                    // NUCONN_EDOCS_ADDINX is a separate name from NUCONN_EDOCS. Because == needs a
                    // full match, the shorter literal never catches the longer name, so each
                    // writes only its own field. The same holds for the two WELDAVO entries below.
                    panelConnector.integration_connector_eDOCSRegistration = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_GD") {
                    panelConnector.integration_connector_googledrive = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_HPTRIM") {
                    panelConnector.integration_connector_hptrim = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_TORDEVAN") {
                    panelConnector.integration_connector_tordevan = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_WELDAVO") {
                    panelConnector.integration_connector_weldavo = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_WELDAVO_ADDINX") {
                    panelConnector.integration_connector_weldavoRegistration = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_NETDOCUMENTS") {
                    panelConnector.integration_connector_netdocument = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_ONBASE") {
                    panelConnector.integration_connector_onbase = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_ONEDRIVE") {
                    panelConnector.integration_connector_onedrive = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_SHAREPOINT") {
                    panelConnector.integration_connector_sharepoint = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCONN_WORLDOX") {
                    panelConnector.integration_connector_worldox = (property.Value == "1") ? true : false;

                } else if (property.Name == "SSWDSSUPPORT") {
                    // The WDS flags are read independently. integration_wds_ocr and
                    // integration_wds_useocr are stored even when SSWDSSUPPORT is "0".
                    panelIntegration.integration_wds = (property.Value == "1") ? true : false;
                } else if (property.Name == "WDS_OCRNOTEXT") {
                    panelIntegration.integration_wds_ocr = (property.Value == "1") ? true : false;
                } else if (property.Name == "WDS_OCRNOTEXT_ISPAGES") {
                    panelIntegration.integration_wds_useocr = (property.Value == "1") ? true : false;
                } else if (property.Name == "WDS_OCRNOTEXT_NUMPAGES") {
                    // The page count is stored as the raw string, and no parsing or range check
                    // happens at this point.
                    panelIntegration.integration_wds_ocrpages  = property.Value;
                } else if (property.Name == "WDS_OCRNOTEXT_EDISC") {
                    // Example: WDS_OCRNOTEXT_EDISC = "1" sets integration_wds_eDiscovery to true,
                    // whatever the page count string above holds.
                    panelIntegration.integration_wds_eDiscovery = (property.Value == "1") ? true : false;

                } else if (property.Name == "NUUSERLANGUI") {
                    // Exactly "1" selects all languages and "2" selects a custom list. Any other
                    // value, including an empty string, falls back to the installed-languages
                    // choice. This is set before the per-language flags so they can test
                    // language_custom.
                    if (property.Value == "1") {
                        // Only the chosen flag is written, and it is always written as true. This
                        // method never writes false to language_all, language_custom or
                        // language_installed, so clearing the other two is left to the panel.
                        panelLanguageUI.language_all = true;
                    }
                    else if (property.Value == "2") {
                        // Example: NUUSERLANGUI = "2" placed before NUFREUI = "1" gives
                        // language_Fre true. The same two entries in reverse order give false,
                        // unless the panel was already in custom mode.
                        panelLanguageUI.language_custom = true;
                    }
                    else {
                        panelLanguageUI.language_installed = true;
                    }
                } else if (property.Name == "NUARAUI") {
                    // Reads language_custom as it stands at this point in the loop. NUUSERLANGUI
                    // therefore has to come earlier in the list than the per-language entries. If
                    // it comes later, or is absent and the panel is not already in custom mode,
                    // every language below is set to false even when its value is "1". The
                    // expression groups as (custom && value == "1") ? true : false.
                    panelLanguageUI.language_Ara = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUBRAUI") {
                    // Example: NUBRAUI = "0" gives language_Bra false even in custom mode. NUBRAUI
                    // = "1" gives true only when language_custom is already true.
                    panelLanguageUI.language_Bra = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCHSUI") {
                    panelLanguageUI.language_Chs = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCHTUI") {
                    panelLanguageUI.language_Cht = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUCZHUI") {
                    panelLanguageUI.language_Czh = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUDANUI") {
                    panelLanguageUI.language_Dan = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUDUTUI") {
                    panelLanguageUI.language_Dut = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUENGUI") {
                    // A per-language entry read while language_custom is false always stores
                    // false. It can therefore overwrite a true value that the panel held for that
                    // language before the call.
                    panelLanguageUI.language_Eng = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUFINUI") {
                    panelLanguageUI.language_Fin = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUFREUI") {
                    panelLanguageUI.language_Fre = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUGERUI") {
                    panelLanguageUI.language_Ger = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUHUNUI") {
                    panelLanguageUI.language_Hun = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUITAUI") {
                    panelLanguageUI.language_Ita = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;


                } else if (property.Name == "NUJPNUI") {
                    // Japanese follows the same rule as the other languages: both custom mode and
                    // the exact value "1" are needed for true.
                    panelLanguageUI.language_Jpn = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUKORUI") {
                    panelLanguageUI.language_Kor = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUNORUI") {
                    panelLanguageUI.language_Nor = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUPOLUI") {
                    panelLanguageUI.language_Pol = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NURUSUI") {
                    panelLanguageUI.language_Rus = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUSPAUI") {
                    panelLanguageUI.language_Spa = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "NUSWEUI") {
                    panelLanguageUI.language_Swe = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;


                } else if (property.Name == "NUTURUI") {
                    // NUTURUI is the last per-language entry. Every language flag in this group
                    // depends on language_custom in the same way.
                    panelLanguageUI.language_Tur = panelLanguageUI.language_custom && (property.Value == "1") ? true : false;
                } else if (property.Name == "DEFUILANG") {
                    // The default language code is copied as is. It is not checked against the
                    // languages chosen above, so it may name one that is switched off.
                    panelLanguageUI.default_language = property.Value;


                } else if (property.Name == "OPT_SIGN_REQUIREREASON") {
                    // Signature options come in pairs. The plain name sets the default, and the
                    // DISABLE/_view name sets the matching _view flag. Both sides use the same
                    // direct "1" test, with no inversion.
                    panelAppOptions.signature_requirereason = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_SIGN_DISABLEREASONS") {
                    // Example: OPT_SIGN_REQUIREREASON = "1" with OPT_SIGN_DISABLEREASONS = "0"
                    // gives signature_requirereason true and signature_requirereason_view false.
                    panelAppOptions.signature_requirereason_view = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_SIGN_LOCATION") {
                    panelAppOptions.signature_location = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_SIGN_DISABLELOCATION") {
                    // OPT_SIGN_DISABLELOCATION = "1" sets signature_location_view to true with no
                    // inversion, even though the name says disable.
                    panelAppOptions.signature_location_view = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_SIGN_REVOCSTATUS") {
                    panelAppOptions.signature_revocation = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_SIGN_DISABLEREVOCSTATUS") {
                    // The revocation pair works like the reason and location pairs. Each half is
                    // written only from its own entry.
                    panelAppOptions.signature_revocation_view = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_SIGN_TSINFO") {
                    panelAppOptions.signature_timestamp = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_SIGN_DISABLETSINFO") {
                    // Example: OPT_SIGN_TSINFO missing and OPT_SIGN_DISABLETSINFO = "1" leaves
                    // signature_timestamp unchanged and sets signature_timestamp_view to true.
                    panelAppOptions.signature_timestamp_view = (property.Value == "1") ? true : false;


                }

                 else if (property.Name == "SEC_SELFSIGNED_VALIDATE") {
                    // The validation and creation options for self-signed certificates are two
                    // separate fields, each read from its own entry.
                    panelAppOptions.signature_selfsigned_certificates = (property.Value == "1") ? true : false;
                } else if (property.Name == "SEC_SELFSIGNED_CREATEANDSIGN") {
                    panelAppOptions.signature_creation_selfsigned_certificates = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_VERIFYSIGN_WCS_SIGNATURE") {
                    // The signature-verification and certificate-verification options are separate
                    // fields. Setting one to "1" does not affect the other.
                    panelAppOptions.signature_trust_certificates_for_signature_verification = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_VERIFYSIGN_WCS_CERTIFICATE") {
                    panelAppOptions.signature_trust_certificates_for_certificate_verification = (property.Value == "1") ? true : false;




                } else if (property.Name == "ISLOADEUTL") {
                    // The two EUTL entries write different fields, so both can be true at the same
                    // time.
                    panelAppOptions.certificates_EUTL_Galtarix = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISLOADEUTLEIDAS") {
                    panelAppOptions.certificates_EUTL_eIDAS = (property.Value == "1") ? true : false;




                } else if (property.Name == "ISENABLEIEPDFVIEWOPTION") {
                    // These _view flags control only visibility. The matching WDS and add-in
                    // behaviour was already stored by the integration and connector branches
                    // above.
                    panelAppOptions.appoptions_view_iepdf = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISENABLEWDSOPTION") {
                    panelAppOptions.appoptions_view_wds = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISENABLEHBADDINOPTIONX") {
                    panelAppOptions.appoptions_view_edocs = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISENABLEIMANADDINOPTIONX") {
                    panelAppOptions.appoptions_view_weldavo = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISSHOWLOADSECOPTION") {
                    panelAppOptions.appoptions_loadsec = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISSHOWREVOPTION") {
                    // ISSHOWREVOPTION writes appoptions_show_maintainrevisions. SAVEREVISIONS
                    // below writes a different field, Appoptions_enable_maintainRevisions.
                    panelAppOptions.appoptions_show_maintainrevisions = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISINSTALLVIEWFOLDER") {
                    panelAppOptions.appoptions_show_next_previous_filemenu = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_JS_DISABLEALLOWRUN") {
                    // Inverted mapping. OPT_JS_DISABLEALLOWRUN = "1" hides the run-JavaScript
                    // option, and any other value shows it.
                    panelAppOptions.appoptions_view_run_javascript = (property.Value == "1") ? false : true;
                } else if (property.Name == "ISSHOWSPLASHSCREEN") {
                    // Example: ISSHOWSPLASHSCREEN = "1" sets appoptions_show_splash to true.
                    // ISSHOWSTARTSCREEN is read separately, so the two screens can be set
                    // differently.
                    panelAppOptions.appoptions_show_splash = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISSHOWSTARTSCREEN") {
                    panelAppOptions.appoptions_show_startscreen = (property.Value == "1") ? true : false;
                } else if (property.Name == "FILE_RECENT") {
                    panelAppOptions.appoptions_show_recentfilemenu = (property.Value == "1") ? true : false;
                } else if (property.Name == "FILE_REVERT") {
                    panelAppOptions.appoptions_show_revertfilemenu = (property.Value == "1") ? true : false;
                } else if (property.Name == "FILE_REVISION") {
                    panelAppOptions.appoptions_show_opensaverevisonfilemenu = (property.Value == "1") ? true : false;
                } else if (property.Name == "OPT_JS_SHOWBUTTON") {
                    panelAppOptions.appoptions_show_javascripteditribbon = (property.Value == "1") ? true : false;
                } else if (property.Name == "SAVEREVISIONS") {
                    // Because SAVEREVISIONS and ISSHOWREVOPTION target different fields, each
                    // needs its own entry to change the panel.
                    panelAppOptions.Appoptions_enable_maintainRevisions = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISUSESELECTTOOL") {
                    panelAppOptions.Appoptions_use_selecttool = (property.Value == "1") ? true : false;
                } else if (property.Name == "ISCOMMENTTOOLPERSISTENT") {
                    panelAppOptions.Appoptions_comment_tools_persistent = (property.Value == "1") ? true : false;

                } else if (property.Name == "ISRESTORELASTVIEW") {
                    // Example: ISRESTORELASTVIEW = "1" sets Appoptions_restore_lastview_settings
                    // to true.
                    panelAppOptions.Appoptions_restore_lastview_settings = (property.Value == "1") ? true : false;
                } else if (property.Name == "SKINTYPE") {
                    // The skin, page layout and zoom values are handed to the panel as raw
                    // strings. Any mapping to actual choices is up to the panel.
                    panelAppOptions.skincolor = property.Value;
                } else if (property.Name == "OPT_PAGEVIEW_LAYOUT") {
                    panelAppOptions.DefaultPageLayout = property.Value;
                } else if (property.Name == "OPT_PAGEVIEW_ZOOM") {
                    // Example: OPT_PAGEVIEW_ZOOM = "125" reaches DefaultZoom as the string "125",
                    // not as a number.
                    panelAppOptions.DefaultZoom = property.Value;
                } else if (property.Name == "COLLABONLINESERVER") {
                    // The collaboration server address is stored without a URL check. It is kept
                    // even when ISDISCOLLABORATIONONLINE turned the online feature off.
                    panelAppOptions.ServerOCURLText = property.Value;


                    // import settings
                } else if (property.Name == "IMPORTBATESSTAMP") {
                    // Import flags go onto the nested panelAvailableSettings, not onto
                    // panelSettingImport itself.
                    panelSettingImport.panelAvailableSettings.ImportBatesStamp = (property.Value == "1") ? true : false;
                } else if (property.Name == "IMPORTCLIPART") {
                    panelSettingImport.panelAvailableSettings.ImportClipArt = (property.Value == "1") ? true : false;
                } else if (property.Name == "IMPORTENVELOP") {
                    panelSettingImport.panelAvailableSettings.ImportEnvelop = (property.Value == "1") ? true : false;
                } else if (property.Name == "IMPORTSECPROFILE") {
                    panelSettingImport.panelAvailableSettings.ImportSecurityProfile = (property.Value == "1") ? true : false;
                } else if (property.Name == "IMPORTSTAMP") {
                    panelSettingImport.panelAvailableSettings.ImportStamp = (property.Value == "1") ? true : false;
                } else if (property.Name == "IMPORTWATERMARK") {
                    // ImportWatermark and the WatermarkMode set by USESHAREDWTM below are separate
                    // fields on the same nested panel.
                    panelSettingImport.panelAvailableSettings.ImportWatermark = (property.Value == "1") ? true : false;
                } else if (property.Name == "USESHAREDWTM") {
                    // USESHAREDWTM = "1" sets WatermarkMode to true, and any other value sets it
                    // to false.
                    panelSettingImport.panelAvailableSettings.WatermarkMode = (property.Value == "1") ? true : false;

                } else if (property.Name == "IMPORTPRINTER") {
                    // Example: IMPORTPRINTER = "1" sets ImportPrinterSettings to true. Its absence
                    // keeps the nested panel's current choice.
                    panelSettingImport.panelAvailableSettings.ImportPrinterSettings = (property.Value == "1") ? true : false;
                } else if (property.Name == "IMPORTCREATE") {
                    panelSettingImport.panelAvailableSettings.ImportCreateSettings = (property.Value == "1") ? true : false;
                } else if (property.Name == "IMPORTUI") {
                    panelSettingImport.panelAvailableSettings.ImportUserInterfaceSettings = (property.Value == "1") ? true : false;

                } else if (property.Name == "ISDRIVERMODIFIABLE") {
                    // ISDRIVERMODIFIABLE writes to panelAppOptions, not to the setting-import
                    // panel, even though it is read among the import entries.
                    panelAppOptions.ModifyCreateOptions = (property.Value == "1") ? true : false;

                } else if (property.Name == "PRNINILOCATIONI") {
                    // Only "Nothing", "App" and "Folder" are recognised. Any other value leaves
                    // ImportMode as it was, rather than resetting it to NONE.
                    if (property.Value == "Nothing") {
                        // Example: "App" gives INSTALLED and "Folder" gives SHARED, while "folder"
                        // matches none of the three and leaves ImportMode as it was.
                        panelSettingImport.ImportMode = myUserControl.UserControlImportSetting.import_mode.NONE;
                    }
                    else if (property.Value == "App") {
                        panelSettingImport.ImportMode = myUserControl.UserControlImportSetting.import_mode.INSTALLED;
                    }
                    else if (property.Value == "Folder") {
                        // ImportMode and ImportPath come from separate entries. SHARED mode can
                        // therefore end with an empty path when PRNSETTINGFOLDER is rejected, or
                        // with the panel's old path when that entry is absent.
                        panelSettingImport.ImportMode = myUserControl.UserControlImportSetting.import_mode.SHARED;
                    }
                } else if (property.Name == "PRNSETTINGFOLDER") {
                    // The length test runs first, and && stops there, so short values never reach
                    // IsValidPath. A value must be at least four characters: "C:\" (3) is
                    // rejected, while "C:\x" (4) goes on to the path check. Anything rejected
                    // clears ImportPath to "" rather than keeping the earlier path.
                    panelSettingImport.ImportPath = (property.Value.Length > 3 && obraVan.StringTool.IsValidPath(property.Value)) ? property.Value : "";

                } else if (property.Name == "UPGLEGACY") {
                    // "1" maps to REMOVE and "2" maps to KEEP. Every other value, including empty,
                    // maps to ASK. Unlike PRNINILOCATIONI, an unknown value here always overwrites
                    // the current setting.
                    if (property.Value == "1") {
                        // After this branch, LegacyBehaviour always holds one of REMOVE, KEEP or
                        // ASK, because the final else catches every remaining value.
                        panelUpgrade.LegacyBehaviour = myUserControl.UserControlUpgrade.LEGACY_BEHAVIOUR.REMOVE;
                    }
                    else if (property.Value == "2") {
                        panelUpgrade.LegacyBehaviour = myUserControl.UserControlUpgrade.LEGACY_BEHAVIOUR.KEEP;
                    }
                    else {
                        panelUpgrade.LegacyBehaviour = myUserControl.UserControlUpgrade.LEGACY_BEHAVIOUR.ASK;
                    }
                } else if (property.Name == "UPGNOQUESTION") {
                    // The remaining upgrade flags are independent of LegacyBehaviour and use the
                    // direct "1" test.
                    panelUpgrade.PreviousBehaviour_RemoveNoQuestion = (property.Value == "1") ? true : false;
                } else if (property.Name == "NUPRESERVEUI") {
                    // Example: NUPRESERVEUI = "1" sets PreviousBehaviour_PreserveUI to true,
                    // whatever UPGNOQUESTION or UPGLEGACY held.
                    panelUpgrade.PreviousBehaviour_PreserveUI = (property.Value == "1") ? true : false;
                } else if (property.Name == "UPGKEEP") {
                    // UPGKEEP is the last name tested. Any entry whose name has not matched by
                    // this point is skipped without changing any panel.
                    panelUpgrade.PreviousBehaviour_KeepSettings = (property.Value == "1") ? true : false;

                }

            }
        }
    }
}
