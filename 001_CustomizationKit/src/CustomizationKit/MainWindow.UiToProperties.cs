/*
 * Flattens the current state of the configuration panels into an ordered list of name/value
 * Property entries. The sections run in a fixed order: personalization, licensing, general,
 * integration, connectors, word document scanning, feature behaviour, UI languages, application
 * options, settings import and upgrade. Text fields are copied as the panels return them. Each
 * boolean becomes a string in one of three forms, chosen per property: "1"/"", "1"/"0", or the
 * inverted "0"/"1". A few entries hang on radio-style choices, so whether they appear, and how
 * often, depends on panel state. The method only reads the panels and builds a new list on every
 * call, so the panel controls are the only state it touches.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Xsl;
using System.Xml.XPath;

using Microsoft.WindowsAPICodePack.Dialogs;


using Control = System.Windows.Controls.Control;
using TreeView = System.Windows.Controls.TreeView;

using myUserControl;
using CustomizationKit.Code;


namespace CustomizationKit
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds a fresh list on each call and appends entries in a fixed order, which is the
        /// order the caller receives them. No name is checked for uniqueness, so whether a name
        /// occurs zero, one or several times follows purely from the branches below. Most entries
        /// are unconditional, so the list holds a value for a feature even when it is off, using an
        /// empty string or "0" as the off value.
        /// </summary>
        private List<Property> Put_UI_to_PdfProperties() {

            // Accumulator returned at the end; nothing added to it is later removed or reordered.
            List<Property> PropertiesSectionArray = new List<Property>();

            //  Personalization
            PropertiesSectionArray.Add(new Property("USERNAME", panelPersonalization.UserName));
            // Personalization text is copied unchanged, so an empty text box yields an entry with
            // an empty value rather than no entry.
            PropertiesSectionArray.Add(new Property("COMPANYNAME", panelPersonalization.Organization));
            PropertiesSectionArray.Add(new Property("INSTALLDIR", panelPersonalization.InstallDir));

            // Licensing
            if (panelLicensing.LicensingServer)
            {
                // The four licensing checks are separate if statements, not an else-if chain. Each
                // flag that is true appends its own ACTMODE, ACTTYPE and LICTYPE trio. If none is
                // true, none of the three names is written; if two are true, both trios appear in
                // this order. The literal values are written exactly as they stand.
                PropertiesSectionArray.Add(new Property("ACTMODE", "LicSrv"));
                PropertiesSectionArray.Add(new Property("ACTTYPE", "Server"));
                PropertiesSectionArray.Add(new Property("LICTYPE", "3"));
            }
            if (panelLicensing.LicensingCloudServer)
            {
                PropertiesSectionArray.Add(new Property("ACTMODE", "CloudLicSrv"));
                PropertiesSectionArray.Add(new Property("ACTTYPE", "CloudServer"));
                PropertiesSectionArray.Add(new Property("LICTYPE", "9"));
            }
            if (panelLicensing.LicensingSerialNumber)
            {
                PropertiesSectionArray.Add(new Property("ACTMODE", "SN"));
                PropertiesSectionArray.Add(new Property("ACTTYPE", "Serial"));
                PropertiesSectionArray.Add(new Property("LICTYPE", "1"));
            }
            if (panelLicensing.LicensingUserChoice)
            {
                // The user-choice branch writes the same ACTTYPE and LICTYPE values as the
                // serial-number branch, so only ACTMODE tells the two apart.
                PropertiesSectionArray.Add(new Property("ACTMODE", "Hybrid"));
                PropertiesSectionArray.Add(new Property("ACTTYPE", "Serial"));
                PropertiesSectionArray.Add(new Property("LICTYPE", "1"));
            }

            // This whole block is skipped when user choice is selected, so in that mode none of
            // the host, port, overwrite, HTTPS, expiry warning or serial number entries appear. In
            // every other case, including when no licensing flag is set, they are all written.
            if (!panelLicensing.LicensingUserChoice)
            {
                // Primary and secondary host and port come from the panel as raw text. No format
                // or range check happens here, so an empty or non-numeric port is passed through
                // as is.
                PropertiesSectionArray.Add(new Property("KLHOST", panelLicensing.HostText));
                PropertiesSectionArray.Add(new Property("KLPORT", panelLicensing.PortText));
                PropertiesSectionArray.Add(new Property("KLHOSTB", panelLicensing.HostBText));
                PropertiesSectionArray.Add(new Property("KLPORTB", panelLicensing.PortBText));

                // KLOW uses an empty string rather than "0" as its off value.
                PropertiesSectionArray.Add(new Property("KLOW", panelLicensing.OverwriteSettings?"1":""));

                PropertiesSectionArray.Add(new Property("KLHTTPS", panelLicensing.EnableHttps?"1":""));
                // KLHTTPS above is always present in this block, but KLHTTPSDEFAULT appears only
                // when HTTPS is off, and then with an empty value. With HTTPS on, that name is
                // absent from the list.
                if (!panelLicensing.EnableHttps)
                {
                    PropertiesSectionArray.Add(new Property("KLHTTPSDEFAULT", ""));
                }

                // Unlike the neighbouring flags, the expiry warning is written as "1" or "0", so
                // its value is never empty.
                PropertiesSectionArray.Add(new Property("KLSLWE", panelLicensing.ShowWarningAboutExpiringLicense?"1":"0"));

                // The serial number text is added only here, so it is present exactly when the
                // non-user-choice block runs.
                PropertiesSectionArray.Add(new Property("ISX_SERIALNUM", panelLicensing.SerialNumber));
            }


            // The entries from here on sit outside the user-choice check and are written in every
            // licensing mode.
            PropertiesSectionArray.Add(new Property("KLNE", panelLicensing.Unchangeable?"1":""));

            // EDITSN is inverted against its source: HideSerialNumber true gives "0" and false
            // gives "1". HIDEABOUTSN on the next line follows its flag directly, with "1" or
            // empty.
            PropertiesSectionArray.Add(new Property("EDITSN", panelLicensing.HideSerialNumber?"0":"1"));
            PropertiesSectionArray.Add(new Property("HIDEABOUTSN", panelLicensing.HideSerialNumberApp?"1":""));


            // General
            PropertiesSectionArray.Add(new Property("SETDEFVIEWER", panelGeneral.DefaultViewer?"1":""));
            // The general flags use "1" or empty, except ANALYTICSI and _IsSetupTypeMin further
            // down.
            PropertiesSectionArray.Add(new Property("ISDEFVIEWERIE", panelGeneral.DefaultViewerIE ? "1" : ""));
            PropertiesSectionArray.Add(new Property("SSASSISTANSATSTARTUP", panelGeneral.LaunchCreateAssistant?"1":""));
            PropertiesSectionArray.Add(new Property("SSCONVSTATE", panelGeneral.InstallConverter?"1":""));
            PropertiesSectionArray.Add(new Property("MINIMALUI", panelGeneral.MinimalUI?"1":""));


            PropertiesSectionArray.Add(new Property("ADDFIREWALLRULES", panelGeneral.AddFirewallRules?"1":""));
            // _IsSetupTypeMin carries a word rather than a flag: SetupTypeCustom true gives
            // "Custom", and false gives "Typical".
            PropertiesSectionArray.Add(new Property("_IsSetupTypeMin", panelGeneral.SetupTypeCustom ? "Custom":"Typical"));

            PropertiesSectionArray.Add(new Property("SSDESKTOPSHORTCUT", panelGeneral.DesktopShortcut?"1":""));
            PropertiesSectionArray.Add(new Property("DELUSERSETTINGS", panelGeneral.DeleteUserSettings?"1":""));
            // ANALYTICSI writes "0" when off instead of the empty value its neighbours use.
            PropertiesSectionArray.Add(new Property("ANALYTICSI", panelGeneral.CollectUsageData?"1":"0"));
            // Reads the checkbox directly rather than through a panel property. IsChecked is a
            // nullable bool, so only an explicit true yields "1"; both false and null (the
            // indeterminate state) yield an empty value.
            PropertiesSectionArray.Add(new Property("HIDEKEEPSETTINGMSG", (panelGeneral.ctrl_DeleteUserSettingsEnable.IsChecked == true)?"1":""));


            // Help path none / default / path
            PropertiesSectionArray.Add(new Property("HELP_MODE", (panelGeneral.HelpMode == 2) ? "2":"1"));
            // The shared help path is written whatever the help mode is. The mode entry above
            // keeps only 2 as it is and turns every other HelpMode into "1", so 0 becomes "1".
            PropertiesSectionArray.Add(new Property("HELP_PATH_SHARED", panelGeneral.HelpPathShared));

            // The printer port name is copied as text, including when it is empty.
            PropertiesSectionArray.Add(new Property("PDFPRINTERPORTNAME", panelGeneral.PrinterPortName));

            // Integration
            PropertiesSectionArray.Add(new Property("WORDADDINALL", panelIntegration.integration_word?"1":"" ));
            // The integration flags use "1" or empty, except IEINTEGRATIONALL below.
            PropertiesSectionArray.Add(new Property("EXCELADDINALL", panelIntegration.integration_excel?"1":"" ));
            PropertiesSectionArray.Add(new Property("PPTADDINALL", panelIntegration.integration_powerpoint?"1":"" ));
            PropertiesSectionArray.Add(new Property("OUTLOOKADDINALL", panelIntegration.integration_outlook?"1":"" ));
            // IEINTEGRATIONALL writes "0" rather than empty when unset, unlike the other
            // integration entries.
            PropertiesSectionArray.Add(new Property("IEINTEGRATIONALL", panelIntegration.integration_internetexplorer?"1":"0" ));
            PropertiesSectionArray.Add(new Property("WINDOWSEXPLORERALL", panelIntegration.integration_windowsexplorer?"1":"" ));


            // CONNECTORS
            PropertiesSectionArray.Add(new Property("ISINSTALLCONNECTORS", panelConnector.integration_connector?"1":"" ));
            // Each connector entry is written independently of ISINSTALLCONNECTORS above, so a
            // ticked connector still yields "1" when the master connector option is off.
            PropertiesSectionArray.Add(new Property("NUCONN_BOX", panelConnector.integration_connector_box?"1":"" ));

            PropertiesSectionArray.Add(new Property("NUCONN_DOCUSHARE", panelConnector.integration_connector_docushare?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUCONN_DROPBOX", panelConnector.integration_connector_dropbox?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUCONN_EMCDOCUMENT", panelConnector.integration_connector_EMCDocument?"1":"" ));

            PropertiesSectionArray.Add(new Property("NUCONN_EC", panelConnector.integration_connector_EnterpriseConnect?"1":"" ));

            PropertiesSectionArray.Add(new Property("NUCONN_EVERNOTE", panelConnector.integration_connector_evernote?"1":""));   // RFE 35542
            PropertiesSectionArray.Add(new Property("NUCONN_EDOCS", panelConnector.integration_connector_eDOCS ? "1" : ""));
            // The eDOCS add-in registration gets its own property, separate from the eDOCS
            // connector entry before it, and each follows its own flag.
            PropertiesSectionArray.Add(new Property("NUCONN_EDOCS_ADDINX", panelConnector.integration_connector_eDOCSRegistration ? "1" : ""));
            PropertiesSectionArray.Add(new Property("NUCONN_GD", panelConnector.integration_connector_googledrive?"1":""));
            PropertiesSectionArray.Add(new Property("NUCONN_HPTRIM", panelConnector.integration_connector_hptrim?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUCONN_TORDEVAN", panelConnector.integration_connector_tordevan?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUCONN_WELDAVO", panelConnector.integration_connector_weldavo?"1":""));
            // The weldaVo add-in registration likewise has its own property, separate from the
            // weldaVo connector.
            PropertiesSectionArray.Add(new Property("NUCONN_WELDAVO_ADDINX", panelConnector.integration_connector_weldavoRegistration ? "1" : ""));
            PropertiesSectionArray.Add(new Property("NUCONN_NETDOCUMENTS", panelConnector.integration_connector_netdocument?"1":""));
            PropertiesSectionArray.Add(new Property("NUCONN_ONBASE", panelConnector.integration_connector_onbase?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUCONN_ONEDRIVE", panelConnector.integration_connector_onedrive ? "1" : ""));
            PropertiesSectionArray.Add(new Property("NUCONN_SHAREPOINT", panelConnector.integration_connector_sharepoint?"1":""));
            PropertiesSectionArray.Add(new Property("NUCONN_WORLDOX", panelConnector.integration_connector_worldox?"1":"" ));

            // Word Doc Scan
            PropertiesSectionArray.Add(new Property("SSWDSSUPPORT", panelIntegration.integration_wds?"1":"" ));
            // The word-scan sub-options are written whatever SSWDSSUPPORT holds, so a ticked OCR
            // option yields "1" even with scan support off.
            PropertiesSectionArray.Add(new Property("WDS_OCRNOTEXT", panelIntegration.integration_wds_ocr?"1":"" ));
            PropertiesSectionArray.Add(new Property("WDS_OCRNOTEXT_ISPAGES", panelIntegration.integration_wds_useocr?"1":"" ));
            // The OCR page count is passed as raw text, neither parsed nor range-checked here, and
            // it is written even when the OCR options are off.
            PropertiesSectionArray.Add(new Property("WDS_OCRNOTEXT_NUMPAGES", panelIntegration.integration_wds_ocrpages ));
            PropertiesSectionArray.Add(new Property("WDS_OCRNOTEXT_EDISC", panelIntegration.integration_wds_eDiscovery ? "1" : "" ));

            // Pdf Pro Settings
            PropertiesSectionArray.Add(new Property("ISREADONLYMODE", panelPdfProSettings.behaviour_readermode?"1":"" ));
            // The feature entries mix three encodings: "1"/"", "1"/"0", and a few inverted "0"/"1"
            // pairs. The inverted ones are marked below.
            PropertiesSectionArray.Add(new Property("ISLIMITEDREADONLYMODE", panelPdfProSettings.behaviour_limitedreadermode?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISDISABLEWRITEMODE", panelPdfProSettings.behaviour_disableadvancedmode?"1":""));
            PropertiesSectionArray.Add(new Property("ISINSTALLCOMMENTPRINT", panelPdfProSettings.behaviour_commentssummary?"1":"0" ));
            // Stamp and watermark locations are text copied as read, written even when empty.
            PropertiesSectionArray.Add(new Property("STAMPCOMMONLOC", panelPdfProSettings.text_behaviour_stamplocation ));
            PropertiesSectionArray.Add(new Property("WATERMARKCOMMONLOC", panelPdfProSettings.text_behaviour_watermarklocation ));
            PropertiesSectionArray.Add(new Property("NUAUTOSTORE", panelPdfProSettings.behaviour_autostore?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLCATALOG", panelPdfProSettings.behaviour_indexing?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLPDFCHUNKER", panelPdfProSettings.behaviour_split?"1":"0" ));
            PropertiesSectionArray.Add(new Property("NUSELFSIGNEDID", panelPdfProSettings.behaviour_selfsigneddigitid?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLDIGSIGN", panelPdfProSettings.behaviour_digitalsign?"1":"0" ));
            // ISDISABLESIGNATURE is inverted: a ticked timestamping option writes "0" and an
            // unticked one writes "1".
            PropertiesSectionArray.Add(new Property("ISDISABLESIGNATURE", panelPdfProSettings.behaviour_signing_timestampting?"0":"1"));
            PropertiesSectionArray.Add(new Property("ISINSTALLFORMTYPER", panelPdfProSettings.behaviour_dynamic?"1":""));
            PropertiesSectionArray.Add(new Property("NUDOCUSIGN", panelPdfProSettings.behaviour_docusign?"1":""));
            PropertiesSectionArray.Add(new Property("NUSIGNDOC", panelPdfProSettings.behaviour_signdoc ? "1" : ""));
            PropertiesSectionArray.Add(new Property("NUINSTTRUSTCERTS", panelPdfProSettings.behaviour_docusign_trustRC?"1":""));
            PropertiesSectionArray.Add(new Property("ISINSTALLOPTIMIZE", panelPdfProSettings.behaviour_optimize?"1":""));
            PropertiesSectionArray.Add(new Property("ISINSTALLSIGNANDMARK", panelPdfProSettings.behaviour_signandmark?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLRETAG", panelPdfProSettings.behaviour_tagging?"1":""));
            PropertiesSectionArray.Add(new Property("READALOUD", panelPdfProSettings.behaviour_readaloud ? "1" : ""));
            PropertiesSectionArray.Add(new Property("ISREADINGORDER", panelPdfProSettings.behaviour_readingorder?"1":""));
            PropertiesSectionArray.Add(new Property("ISINSTALLCLIPART", panelPdfProSettings.behaviour_clipart?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLCOMPAREDOC", panelPdfProSettings.behaviour_doccompare?"1":"0" ));
            // Both collaboration entries are inverted: a ticked option writes "0" and an unticked
            // one writes "1".
            PropertiesSectionArray.Add(new Property("ISDISCOLLABORATION", panelPdfProSettings.behaviour_documentcollaboration?"0":"1" ));
            PropertiesSectionArray.Add(new Property("ISDISCOLLABORATIONONLINE", panelPdfProSettings.behaviour_documentcollaborationonline?"0":"1" ));
            PropertiesSectionArray.Add(new Property("NUFILEOPEN", panelPdfProSettings.behaviour_security?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUFILESTORAGE", panelPdfProSettings.behaviour_filestorage?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUFAXVIAEMAIL", panelPdfProSettings.behaviour_fax?"1":""));
            PropertiesSectionArray.Add(new Property("ISINSTALLAUTOSAVE", panelPdfProSettings.behaviour_autosave?"1":"0" ));
            PropertiesSectionArray.Add(new Property("NUSCAN", panelPdfProSettings.behaviour_scanner?"1":""));
            PropertiesSectionArray.Add(new Property("ISINSTALLWATCHEDFOLDER", panelPdfProSettings.behaviour_watchFolder?"1":""));
            PropertiesSectionArray.Add(new Property("ISEXPORTCOMMENTS", panelPdfProSettings.behaviour_exportimportmigratecomments?"1":""));
            PropertiesSectionArray.Add(new Property("ISINSTALLFAVOURITES", panelPdfProSettings.behaviour_favorites?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISFLATTENENABLE", panelPdfProSettings.behaviour_flatten?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISFORMTOOLENABLE", panelPdfProSettings.behaviour_formtools?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLIMPOSITION", panelPdfProSettings.behaviour_imposition?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLEXAMINEDOC", panelPdfProSettings.behaviour_removedocumentelements?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISMEASURETOOL", panelPdfProSettings.behaviour_measurementtools?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLSPELLCHECK", panelPdfProSettings.behaviour_spellcheck?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISINSTALLWATERMARK", panelPdfProSettings.behaviour_watermarks?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISBATCHPROCESSING", panelPdfProSettings.behaviour_batchprocessing?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUSTATIONERY", panelPdfProSettings.behaviour_stationery?"1":""));
            // ISTOUCHUPNEWSTYLE is inverted against the legacy image edit option: legacy true
            // gives "0", and legacy false gives "1".
            PropertiesSectionArray.Add(new Property("ISTOUCHUPNEWSTYLE", panelPdfProSettings.behaviour_legacyimageedit?"0":"1"));
            PropertiesSectionArray.Add(new Property("ISCONTAINREDACTION", (panelPdfProSettings.behaviour_redact?"1":"0")));
            PropertiesSectionArray.Add(new Property("ISINSTALLRMS", panelPdfProSettings.behaviour_rms?"1":"0"));
            PropertiesSectionArray.Add(new Property("ISINSTALLCASEMAP", panelPdfProSettings.behaviour_casemap?"1":""));
            PropertiesSectionArray.Add(new Property("ISINSTALLBATESSTAMP", panelPdfProSettings.behaviour_bates?"1":"0" ));
            PropertiesSectionArray.Add(new Property("NUINBOXMONITOR", panelPdfProSettings.behaviour_scanInbox?"1":""));
            // The three scan-inbox location entries are written regardless of NUINBOXMONITOR. With
            // the inbox monitor off, they still carry whatever text the fields hold.
            PropertiesSectionArray.Add(new Property("S2DSERVER", panelPdfProSettings.behaviour_scanInbox_HomeDirectory_Server ));
            PropertiesSectionArray.Add(new Property("S2DSUBDIR", panelPdfProSettings.behaviour_scanInbox_HomeDirectoryFolder ));
            PropertiesSectionArray.Add(new Property("S2DFILEPATH", panelPdfProSettings.behaviour_scanInbox_ManualFolder ));


            // The sign server address is written unconditionally, independent of NUSIGNDOC above.
            PropertiesSectionArray.Add(new Property("SIGNDOCURL", panelPdfProSettings.behaviour_signDoc_Server));


            // UI language
            if (panelLanguageUI.language_all)
            {
                // language_all is tested first, so if it and language_custom were both true,
                // NUUSERLANGUI becomes "1". "0" is the fallback when neither is set.
                PropertiesSectionArray.Add(new Property("NUUSERLANGUI", "1"));
            }
            else if (panelLanguageUI.language_custom)
            {
                PropertiesSectionArray.Add(new Property("NUUSERLANGUI", "2"));
            }
            else
            {
                PropertiesSectionArray.Add(new Property("NUUSERLANGUI", "0"));
            }

            // Each per-language flag is gated on language_custom, so a language left ticked under
            // another mode still writes empty. For example, language_Ara true with language_custom
            // false gives NUARAUI = "". If language_all and language_custom were both true, the
            // ticked languages would still write "1" here while NUUSERLANGUI says "1".
            PropertiesSectionArray.Add(new Property("NUARAUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Ara)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUBRAUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Bra)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUCHSUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Chs)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUCHTUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Cht)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUCZHUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Czh)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUDANUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Dan)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUDUTUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Dut)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUENGUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Eng)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUFINUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Fin)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUFREUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Fre)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUGERUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Ger)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUHUNUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Hun)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUITAUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Ita)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUJPNUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Jpn)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUKORUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Kor)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUNORUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Nor)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUPOLUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Pol)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NURUSUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Rus)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUSPAUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Spa)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUSWEUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Swe)?"1":"" ));
            PropertiesSectionArray.Add(new Property("NUTURUI", (panelLanguageUI.language_custom && panelLanguageUI.language_Tur)?"1":"" ));

            // The default UI language is written as the panel supplies it, in every language mode,
            // including the all-languages one.
            PropertiesSectionArray.Add(new Property("DEFUILANG", panelLanguageUI.default_language));


            // AppOptions
            PropertiesSectionArray.Add(new Property("OPT_SIGN_REQUIREREASON", panelAppOptions.signature_requirereason?"1":"" ));
            // Each signature option is followed by a second entry taken from the matching _view
            // property. The two are independent flags, so any combination of the pair can be
            // written.
            PropertiesSectionArray.Add(new Property("OPT_SIGN_DISABLEREASONS", panelAppOptions.signature_requirereason_view?"1":"" ));
            PropertiesSectionArray.Add(new Property("OPT_SIGN_LOCATION", panelAppOptions.signature_location?"1":"" ));
            PropertiesSectionArray.Add(new Property("OPT_SIGN_DISABLELOCATION", panelAppOptions.signature_location_view?"1":"" ));
            PropertiesSectionArray.Add(new Property("OPT_SIGN_REVOCSTATUS", panelAppOptions.signature_revocation?"1":"" ));
            PropertiesSectionArray.Add(new Property("OPT_SIGN_DISABLEREVOCSTATUS", panelAppOptions.signature_revocation_view?"1":"" ));
            PropertiesSectionArray.Add(new Property("OPT_SIGN_TSINFO", panelAppOptions.signature_timestamp?"1":"" ));
            PropertiesSectionArray.Add(new Property("OPT_SIGN_DISABLETSINFO", panelAppOptions.signature_timestamp_view?"1":"" ));


            // The self-signed, trust and certificate-list entries below use "1"/"0" instead of
            // "1"/empty.
            PropertiesSectionArray.Add(new Property("SEC_SELFSIGNED_VALIDATE", panelAppOptions.signature_selfsigned_certificates?"1":"0" ));
            PropertiesSectionArray.Add(new Property("SEC_SELFSIGNED_CREATEANDSIGN", panelAppOptions.signature_creation_selfsigned_certificates?"1":"0" ));

            PropertiesSectionArray.Add(new Property("OPT_VERIFYSIGN_WCS_SIGNATURE", panelAppOptions.signature_trust_certificates_for_signature_verification?"1":"0" ));
            PropertiesSectionArray.Add(new Property("OPT_VERIFYSIGN_WCS_CERTIFICATE", panelAppOptions.signature_trust_certificates_for_certificate_verification?"1":"0" ));

            PropertiesSectionArray.Add(new Property("ISLOADEUTL", panelAppOptions.certificates_EUTL_Galtarix?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISLOADEUTLEIDAS", panelAppOptions.certificates_EUTL_eIDAS ? "1" : "0"));


            PropertiesSectionArray.Add(new Property("ISHIDEADDLANGUAGE", panelAppOptions.appoptions_addUILanguages?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISALLOWCUSTOMIZERIBBON", panelAppOptions.appoptions_allowribboncustomization?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISENABLE3DCONTENT", panelAppOptions.appoptions_enable3dcontent?"1":"0" ));
            PropertiesSectionArray.Add(new Property("OPT_JS_ALLOWRUN", panelAppOptions.appoptions_allowrunjavascript?"1":"0" ));
            PropertiesSectionArray.Add(new Property("OPT_JS_ALLOWRUN_TRUSTCERT", panelAppOptions.appoptions_allowrunjavascript_trustcert?"1":"0" ));
            // The view-option entries switch back to "1"/empty as their off value.
            PropertiesSectionArray.Add(new Property("ISENABLEIEPDFVIEWOPTION", panelAppOptions.appoptions_view_iepdf?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISENABLEWDSOPTION", panelAppOptions.appoptions_view_wds?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISENABLEHBADDINOPTIONX", panelAppOptions.appoptions_view_edocs ?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISENABLEIMANADDINOPTIONX", panelAppOptions.appoptions_view_weldavo ? "1" : "" ));
            PropertiesSectionArray.Add(new Property("ISSHOWLOADSECOPTION", panelAppOptions.appoptions_loadsec?"1":"" ));
            // ISSHOWREVOPTION and SAVEREVISIONS further down come from two separate flags, so one
            // can be "1" while the other is "0".
            PropertiesSectionArray.Add(new Property("ISSHOWREVOPTION", panelAppOptions.appoptions_show_maintainrevisions?"1":"0" ));


            PropertiesSectionArray.Add(new Property("ISINSTALLVIEWFOLDER", panelAppOptions.appoptions_show_next_previous_filemenu?"1":"0" ));
            PropertiesSectionArray.Add(new Property("OPT_JS_DISABLEALLOWRUN", panelAppOptions.appoptions_view_run_javascript?"0":"1" ));  // OPT_JS_DISABLEALLOWRUN: 0 -> show panel "allow run JavaScipt"
            PropertiesSectionArray.Add(new Property("ISSHOWSPLASHSCREEN", panelAppOptions.appoptions_show_splash?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISSHOWSTARTSCREEN", panelAppOptions.appoptions_show_startscreen?"1":"0" ));
            PropertiesSectionArray.Add(new Property("FILE_RECENT", panelAppOptions.appoptions_show_recentfilemenu?"1":"0" ));
            PropertiesSectionArray.Add(new Property("FILE_REVERT", panelAppOptions.appoptions_show_revertfilemenu?"1":"0" ));
            PropertiesSectionArray.Add(new Property("FILE_REVISION", panelAppOptions.appoptions_show_opensaverevisonfilemenu?"1":"0" ));
            PropertiesSectionArray.Add(new Property("OPT_JS_SHOWBUTTON", panelAppOptions.appoptions_show_javascripteditribbon?"1":"0" ));

            // These four entries read properties spelled with a capital A on the same options
            // panel, and each is encoded on its own.
            PropertiesSectionArray.Add(new Property("SAVEREVISIONS", panelAppOptions.Appoptions_enable_maintainRevisions?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISUSESELECTTOOL", panelAppOptions.Appoptions_use_selecttool?"1":"" ));
            PropertiesSectionArray.Add(new Property("ISCOMMENTTOOLPERSISTENT", panelAppOptions.Appoptions_comment_tools_persistent?"1":"0" ));
            PropertiesSectionArray.Add(new Property("ISRESTORELASTVIEW", panelAppOptions.Appoptions_restore_lastview_settings?"1":"0" ));

            // The skin, page layout, zoom and collaboration server values are passed through as
            // the panel returns them, without any conversion here.
            PropertiesSectionArray.Add(new Property("SKINTYPE", panelAppOptions.skincolor));

            // page layout
            PropertiesSectionArray.Add(new Property("OPT_PAGEVIEW_LAYOUT", panelAppOptions.DefaultPageLayout));
            PropertiesSectionArray.Add(new Property("OPT_PAGEVIEW_ZOOM", panelAppOptions.DefaultZoom));

            PropertiesSectionArray.Add(new Property("COLLABONLINESERVER", panelAppOptions.ServerOCURLText ));


            // Import Settings
            PropertiesSectionArray.Add(new Property("IMPORTBATESSTAMP", panelSettingImport.panelAvailableSettings.ImportBatesStamp?"1":"" ));
            // The import flags are read from the nested available-settings panel and use
            // "1"/empty. They are written whichever ImportMode is chosen below.
            PropertiesSectionArray.Add(new Property("IMPORTCLIPART", panelSettingImport.panelAvailableSettings.ImportClipArt?"1":"" ));
            PropertiesSectionArray.Add(new Property("IMPORTENVELOP", panelSettingImport.panelAvailableSettings.ImportEnvelop?"1":"" ));
            PropertiesSectionArray.Add(new Property("IMPORTSECPROFILE", panelSettingImport.panelAvailableSettings.ImportSecurityProfile?"1":"" ));
            PropertiesSectionArray.Add(new Property("IMPORTSTAMP", panelSettingImport.panelAvailableSettings.ImportStamp?"1":"" ));
            PropertiesSectionArray.Add(new Property("IMPORTWATERMARK", panelSettingImport.panelAvailableSettings.ImportWatermark?"1":"" ));
            PropertiesSectionArray.Add(new Property("USESHAREDWTM", panelSettingImport.panelAvailableSettings.WatermarkMode?"1":"" ));

            // Printer
            PropertiesSectionArray.Add(new Property("IMPORTPRINTER", panelSettingImport.panelAvailableSettings.ImportPrinterSettings?"1":"" ));
            PropertiesSectionArray.Add(new Property("IMPORTCREATE", panelSettingImport.panelAvailableSettings.ImportCreateSettings?"1":"" ));
            PropertiesSectionArray.Add(new Property("IMPORTUI", panelSettingImport.panelAvailableSettings.ImportUserInterfaceSettings?"1":"" ));
            // ISDRIVERMODIFIABLE is read from the application options panel even though it sits
            // among the import entries.
            PropertiesSectionArray.Add(new Property("ISDRIVERMODIFIABLE", panelAppOptions.ModifyCreateOptions?"1":""));


            // Set settings import for setup
            if (panelSettingImport.ImportMode == myUserControl.UserControlImportSetting.import_mode.NONE)
            {
                // PRNINILOCATIONI is written by exactly one branch when ImportMode is NONE,
                // INSTALLED or SHARED. Any other mode value writes neither it nor
                // PRNSETTINGFOLDER.
                PropertiesSectionArray.Add(new Property("PRNINILOCATIONI", "Nothing"));
            }
            else if (panelSettingImport.ImportMode==myUserControl.UserControlImportSetting.import_mode.INSTALLED)
            {
                PropertiesSectionArray.Add(new Property("PRNINILOCATIONI", "App"));
            }
            else if (panelSettingImport.ImportMode==myUserControl.UserControlImportSetting.import_mode.SHARED)
            {
                // Only the shared mode carries a folder: PRNSETTINGFOLDER is added with the import
                // path as typed, just before the location marker. In the other modes that name is
                // absent from the list.
                PropertiesSectionArray.Add(new Property("PRNSETTINGFOLDER", panelSettingImport.ImportPath));
                PropertiesSectionArray.Add(new Property("PRNINILOCATIONI", "Folder"));
            }



            // Upgrade
            if( panelUpgrade.LegacyBehaviour == UserControlUpgrade.LEGACY_BEHAVIOUR.REMOVE )
            {
                // UPGLEGACY always gets exactly one entry: REMOVE maps to "1", KEEP to "2", and
                // any other behaviour value to an empty string.
                PropertiesSectionArray.Add(new Property("UPGLEGACY", "1" ));
            }
            else if (panelUpgrade.LegacyBehaviour == UserControlUpgrade.LEGACY_BEHAVIOUR.KEEP)
            {
                PropertiesSectionArray.Add(new Property("UPGLEGACY", "2" ));
            }
            else
            {
                PropertiesSectionArray.Add(new Property("UPGLEGACY", "" ));
            }

            // The three previous-version options are independent flags, each written as "1" or
            // empty, so several can be "1" at once.
            PropertiesSectionArray.Add(new Property("UPGNOQUESTION", panelUpgrade.PreviousBehaviour_RemoveNoQuestion ? "1":"" ));
            PropertiesSectionArray.Add(new Property("NUPRESERVEUI", panelUpgrade.PreviousBehaviour_PreserveUI ? "1":"" ));
            PropertiesSectionArray.Add(new Property("UPGKEEP", panelUpgrade.PreviousBehaviour_KeepSettings ? "1" : ""));

            // Returns the list in insertion order, with any repeated names from the licensing
            // branches left in place.
            return PropertiesSectionArray;
        }
    }
}
