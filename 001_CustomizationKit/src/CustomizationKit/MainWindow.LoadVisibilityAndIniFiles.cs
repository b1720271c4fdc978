/*
 * Reads which installer dialog controls and features a Windows Installer package hides or
 * disables, and shows the result in the customization panels' checkboxes. It also writes
 * customization output next to a setup ini: additional-file entries, per-language security-reason
 * XML files, imported settings, and the TRANSFORMS part of the startup command line. Reading uses
 * MsiTool on one read-only database handle, which is opened, passed to the helper predicates and
 * closed in a finally block. Writing uses IniTool. Save_AdditionalFiles_Reasons builds files in
 * the temp folder and hands them to Save_AdditionalFiles, which calls Delete_AdditionalFiles to
 * remove earlier copies before it rewrites the File sections. Many failures are swallowed, so a
 * load or save either carries on or ends quietly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Microsoft.WindowsAPICodePack.Dialogs;
using obraVan;
using obraVan.Installer;
using obraVan.Logging;

namespace CustomizationKit
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sets each "Enable" checkbox to the opposite of whether the package shows or enables that
        /// item, so a checked box means hidden or disabled. If the open fails or any step throws,
        /// loading stops silently. Checkboxes set before the failure keep their new values, and the
        /// remaining ones keep whatever they held before.
        /// </summary>
        private void LoadControlVisibility(string packageFile)
        {
            MsiTool msi = new MsiTool();
            // Starts at zero so the finally block has a defined value to close even when the open
            // fails.
            IntPtr hMsiHand = IntPtr.Zero;

            try
            {

                // Opened read-only; nothing in this method writes to the package.
                hMsiHand = msi.OpenDatabase(packageFile, MSI_DEFINES.MSIDBOPEN_READONLY);
                if (hMsiHand == IntPtr.Zero)
                {
                    // This bare exception only routes the failure to the catch below, which
                    // returns without a message.
                    throw new Exception();
                }

                List<List<string>> record = null;

                // Personalization Control
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='CustomerInformation' And Control='NameEdit'");
                // GetRecord returns rows of column values, and IsControlEnabled judges the
                // Attributes value in the first column of the first row. When no row matches the
                // Dialog_ and Control filter, that item counts as enabled and the box is left
                // unchecked.
                panelPersonalization.ctrl_UserNameEnable.IsChecked = !IsControlEnabled(record);
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='CustomerInformation' And Control='CompanyEdit'");
                panelPersonalization.ctrl_OrganizationEnable.IsChecked = !IsControlEnabled(record);
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='DestinationFolder' And Control='ChangeFolder'");
                panelPersonalization.ctrl_InstallDirComboEnable.IsChecked = !IsControlEnabled(record);

                // General Control
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='ProductSettings' And Control='CheckBoxDefView'");
                panelGeneral.ctrl_DefaultViewerCheckEnable.IsChecked = !IsControlEnabled(record);
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='ProductSettings' And Control='CheckBoxDefIEViewer'");
                panelGeneral.ctrl_DefaultViewerIECheckEnable.IsChecked = !IsControlEnabled(record);
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='ProductSettings' And Control='CheckBoxLaunchAssist'");
                panelGeneral.ctrl_LaunchCreateAssistantCheckEnable.IsChecked = !IsControlEnabled(record);
                // Feature rows are judged by their Display column through IsFeatureEnabled, not by
                // control Attributes.
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='PDFConverter'");
                panelGeneral.ctrl_InstallConverterCheckEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='SetupType' And Control='RadioGroupSetupType'");
                panelGeneral.ctrl_SetupTypeEnable.IsChecked = !IsControlEnabled(record);
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='ProductSettings' And Control='CheckBoxDesktop'");
                panelGeneral.ctrl_ShortcutDesktopEnable.IsChecked = !IsControlEnabled(record);
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='ReadyToRemove' And Control='CheckBoxDelUserSet'");
                panelGeneral.ctrl_DeleteUserSettingsEnable.IsChecked = !IsControlEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='CollectUsageData'");
                panelGeneral.ctrl_CollectUsageDataEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Control", new string[] { "Attributes" }, "Dialog_='ProductSettings' And Control='RadioButtonGroupHelp'");
                panelGeneral.ctrl_HelpEnable.IsChecked = !IsControlEnabled(record);

                // Integration Control
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='AppInt_MsWord'");
                panelIntegration.ctrl_integration_wordEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='AppInt_MsExcel'");
                panelIntegration.ctrl_integration_excelEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='AppInt_MsPowerPoint'");
                panelIntegration.ctrl_integration_powerpointEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='AppInt_MsOutlook'");
                panelIntegration.ctrl_integration_outlookEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='AppInt_LotusNotes'");
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='AppInt_WindowsExplorer'");
                panelIntegration.ctrl_integration_windowsexplorerEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='AppInt_InternetExplorer'");
                panelIntegration.ctrl_integration_internetexplorerEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_WDSS'");
                panelIntegration.ctrl_wdsEnable.IsChecked = !IsFeatureEnabled(record);

                // Connector Control
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Connectors'");
                panelConnector.ctrl_connectorEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Box'");
                panelConnector.ctrl_connector_boxEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='DocuShare'");
                panelConnector.ctrl_connector_docushareEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='DropBox'");
                panelConnector.ctrl_connector_dropboxEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EMCDocument'");
                panelConnector.ctrl_connector_EMCDocumentEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EnterpriseConnect'");
                panelConnector.ctrl_connector_EnterpriseConnectEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EverNote'");
                panelConnector.ctrl_connector_evernoteEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='HummingBird'");
                panelConnector.ctrl_connector_eDOCSEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='GoogleDrive'");
                panelConnector.ctrl_connector_googledriveEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='HPTrim'");
                panelConnector.ctrl_connector_hptrimEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='weldaVo'");
                panelConnector.ctrl_connector_weldavoEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='NetDoc'");
                panelConnector.ctrl_connector_netdocumentEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='OnBase'");
                panelConnector.ctrl_connector_onbaseEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='OneDrive'");
                panelConnector.ctrl_connector_onedriveEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='SharePoint'");
                panelConnector.ctrl_connector_sharepointEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Worldox'");
                panelConnector.ctrl_connector_worldoxEnable.IsChecked = !IsFeatureEnabled(record);

                // Settings Control
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_Bates'");
                panelPdfProSettings.ctrl_behaviour_batesEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_AutoStore'");
                panelPdfProSettings.ctrl_behaviour_autostoreEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_CaseMap'");
                panelPdfProSettings.ctrl_behaviour_casemapEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_CreateForm'");
                panelPdfProSettings.ctrl_behaviour_dynamicEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_DocuSign'");
                panelPdfProSettings.ctrl_behaviour_docusignEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='SignDoc'");
                panelPdfProSettings.ctrl_behaviour_signdocEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_DocuSignTrustRC'");
                panelPdfProSettings.ctrl_behaviour_docusign_trustRCEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_DocCollaboration'");
                panelPdfProSettings.ctrl_behaviour_documentcollaborationEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_FileOpenSupport'");
                panelPdfProSettings.ctrl_behaviour_securityEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_FaxViaEmail'");
                panelPdfProSettings.ctrl_behaviour_faxEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_FileStorOpt'");
                panelPdfProSettings.ctrl_behaviour_filestorageEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_IndexPdf'");
                panelPdfProSettings.ctrl_behaviour_indexingEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_Optimize'");
                panelPdfProSettings.ctrl_behaviour_optimizeEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_Comparison'");
                panelPdfProSettings.ctrl_behaviour_doccompareEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_Redact'");
                panelPdfProSettings.ctrl_behaviour_redactEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_SignAndMark'");
                panelPdfProSettings.ctrl_behaviour_signandmarkEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_ScanInbox'");
                panelPdfProSettings.ctrl_behaviour_scanInboxEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_SecDigSig'");
                panelPdfProSettings.ctrl_behaviour_digitalsignEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_SplitPdf'");
                panelPdfProSettings.ctrl_behaviour_splitEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_Tagging'");
                panelPdfProSettings.ctrl_behaviour_taggingEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='ReadAloud'");
                panelPdfProSettings.ctrl_behaviour_readaloudEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_ReadingOrder'");
                panelPdfProSettings.ctrl_behaviour_readingorderEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Set_Clipart'");
                panelPdfProSettings.ctrl_behaviour_clipartEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_RMS'");
                panelPdfProSettings.ctrl_behaviour_rmsEnable.IsChecked = !IsFeatureEnabled(record);
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='EntSet_Stationery'");

                // Language UI Settings Control
                bool allLangIsInvisible = false;
                // The Languages parent feature is read first. When IsFeatureEnabled is false for
                // it, every language checkbox below ends up checked, whatever the language's own
                // feature says.
                record = msi.GetRecord(hMsiHand, "Feature", new string[] { "Display" }, "Feature='Languages'");
                allLangIsInvisible = !IsFeatureEnabled(record);

                // Each call tries the package language feature, falls back to the built-in one,
                // and returns true when the language should appear as hidden.
                panelLanguageUI.ctrl_chk_Ara_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Arabic", "Lang_Arabic", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Bra_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Brasil", "Lang_Brasil", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Chs_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_ChineseSimp", "Lang_ChineseSimp", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Cht_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_ChineseTrad", "Lang_ChineseTrad", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Czh_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Czech", "Lang_Czech", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Dan_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Danish", "Lang_Danish", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Dut_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Dutch", "Lang_Dutch", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Eng_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_English", "Lang_English", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Fin_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Finnish", "Lang_Finnish", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Fre_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_French", "Lang_French", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Ger_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_German", "Lang_German", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Hun_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Hungarian", "Lang_Hungarian", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Ita_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Italian", "Lang_Italian", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Jpn_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Japanese", "Lang_Japanese", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Kor_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Korean", "Lang_Korean", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Nor_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Norwegian", "Lang_Norwegian", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Pol_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Polish", "Lang_Polish", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Rus_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Russian", "Lang_Russian", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Spa_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Spanish", "Lang_Spanish", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Swe_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Swedish", "Lang_Swedish", allLangIsInvisible, msi, ref hMsiHand);
                panelLanguageUI.ctrl_chk_Tur_Enable.IsChecked = IsLanguageFeatureInvisible("Pack_Turkish", "Lang_Turkish", allLangIsInvisible, msi, ref hMsiHand);
            }
            catch
            {
                // Error is ignored in the case of reading failure.
                return;
            }
            finally
            {
                // Runs after success, after the swallowed failure, and also when the open returned
                // a zero handle.
                msi.CloseDatabase(hMsiHand);
            }

            return;
        }
        /// <summary>
        /// Returns MsiTool's verdict on the first Attributes value in the record. A null record
        /// throws to the caller, and in LoadControlVisibility that ends the whole load. An empty
        /// record, or any error raised by the check itself, is treated as enabled.
        /// </summary>
        private bool IsControlEnabled(List<List<string>> attrib)
        {
            bool bRet = true;
            if (attrib == null)
            {
                throw new Exception();
            }

            try
            {
                // Indexing [0][0] throws on an empty list or an empty first row, and the catch
                // turns that into true.
                bRet = MsiTool.IsControlEnabled(attrib[0][0]);
            }
            catch
            {
                bRet = true;
            }

            return bRet;
        }
        /// <summary>
        /// Works like IsControlEnabled but passes the first Display value to
        /// MsiTool.IsFeatureEnabled. Null throws to the caller, while an empty record or a failing
        /// check yields true (enabled).
        /// </summary>
        private bool IsFeatureEnabled(List<List<string>> display)
        {
            bool bRet = true;
            if (display == null)
            {
                throw new Exception();
            }

            try
            {
                bRet = MsiTool.IsFeatureEnabled(display[0][0]);
            }
            catch
            {
                bRet = true;
            }

            return bRet;
        }
        /// <summary>
        /// Determines whether it is invisible.
        /// </summary>
        /// <param name="packFeature">Package feature name.</param>
        /// <param name="langFeature">Language pack feature name.</param>
        /// <param name="IsAllInvisible">Language pack invisible.</param>
        /// <param name="msi">The msi tool.</param>
        /// <param name="handle">The handle.</param>
        /// <returns>true(Not visible)/false(Visible).</returns>
        private bool IsLanguageFeatureInvisible(string packFeature, string langFeature, bool IsAllInvisible, MsiTool msi, ref IntPtr handle)
        {
            // The handle passed by reference is only read here, never reassigned.
            Log.WriteInfo("IsLanguageFeatureInvisible start. Package Feature: \'{0}\'. Built-in Feature: \'{1}\'",
                packFeature, langFeature);

            List<List<string>> record = null;
            record = msi.GetRecord(handle, "Feature", new string[] { "Display" }, "Feature='" + packFeature + "'");
            // A count of zero means the package has no row for the language pack feature, so the
            // built-in feature is queried instead. If that is missing too, the record stays empty
            // and IsFeatureEnabled reports it as enabled.
            if (record.Count == 0)
            {
                // Package feature doesn't exist. Loads built-in feature.
                record = msi.GetRecord(handle, "Feature", new string[] { "Display" }, "Feature='" + langFeature + "'");
                if (record.Count != 0)
                {
                    Log.WriteInfo("Built-in feature exists.");
                }
            }
            else
            {
                Log.WriteInfo("Package feature exists.");
            }

            bool isEnabled = IsFeatureEnabled(record);
            // Examples: if the Languages feature is hidden, the result is true for every language.
            // If Languages is shown and this language's feature is not enabled, the result is
            // true. If both are enabled, the result is false. Both operands are already computed,
            // so the non-short-circuit operator makes no difference here.
            bool result = IsAllInvisible | !isEnabled;
            Log.WriteInfo("IsLanguageFeatureInvisible end. IsAllVisible:{0}. IsEnabled:{1}. Return:{2}",
                IsAllInvisible, isEnabled, result);

            return result;
        }

        // IniFile IO
        private void Save_AdditionalFiles_fromUI_toIni(string iniFileName)
        {
            // Writes the list held by the extra-files panel. An empty list leaves the ini and any
            // earlier entries untouched.
            Save_AdditionalFiles(iniFileName, this.panelExtraFiles.userControlExtraFiles.ItemFiles);
        }
        /// <summary>
        /// Writes each language's modified security reasons to a SecuritySettings.xml file in a
        /// temp folder, then registers those files as additional files in the ini. Exceptions from
        /// the directory and file steps here are not caught and reach the caller.
        /// </summary>
        private void Save_AdditionalFiles_Reasons(string iniFileName)
        {
            // With no modified reasons, nothing is written and earlier File sections stay as they
            // are.
            if (this.panelAppOptions.ModifiedReasons.Count == 0)
            {
                return;
            }

            // When Compare returns true for the modified and original reason lists, the method
            // stops before creating any files.
            if (Code.ReasonLanguage.Compare(this.panelAppOptions.ModifiedReasons, this.panelAppOptions.OriginalReasons))
            {
                return;
            }

            // Write the reason settings to SecuritySettings.xml as an additional file.
            // SecuritySettings.xml is structured as [Preferences (Storage destination)]\[Language ID]\SecuritySettings.xml.

            // Create a file at the destination.
            var storageDir = Path.Combine(Path.GetTempPath(), "DefaultSecuritySettings");
            // The temp folder is deleted and recreated so that language folders from an earlier
            // save cannot be picked up again.
            if (Directory.Exists(storageDir))
            {
                Directory.Delete(storageDir, true);
            }

            Directory.CreateDirectory(storageDir);

            var files = new List<Code.AdditionalFile>();
            foreach (var lang in this.panelAppOptions.ModifiedReasons)
            {
                // Create a destination folder for each language.
                var foldername = new LanguageTool().GetTorravanFolderName(lang.LanguageID);
                var languageDir = Path.Combine(storageDir, foldername);
                if (Directory.Exists(languageDir))
                {
                    Directory.Delete(languageDir, true);
                }

                Directory.CreateDirectory(languageDir);

                // Save the files.
                var filePath = Path.Combine(languageDir, "SecuritySettings.xml");
                // The XML writer is built with the root storage folder, but the file it writes is
                // the per-language path passed to WriteReason.
                var settings = new Code.SecuritySettingXml(storageDir);
                settings.WriteReason(filePath, lang.Reasons);

                // Files to install the installer and the destination of the files.
                var relativeSourceDir = string.Format(@"[SourceDir]{0}\{1}",
                    "DefaultSecuritySettings", foldername);
                // The destination uses the Reader preferences path when the actual package is a
                // Reader package, and the non-Reader path otherwise. A new PackagePDF is built
                // from m_sActualPackageFile on each pass through the loop.
                var file = new Code.AdditionalFile(
                    Path.Combine(languageDir, "SecuritySettings.xml"),
                    relativeSourceDir,
                    new PackagePDF(this.m_sActualPackageFile).IsReader ?
                    "[CommonAppDataFolder]Galtarix\\PDFReader\\PowerPDF\\Preferences\\" + foldername :
                    "[CommonAppDataFolder]Galtarix\\PDF\\PowerPDF\\Preferences\\" + foldername);

                files.Add(file);
            }

            // Goes through the same path as panel files, so these entries replace earlier
            // tool-added File sections as well.
            Save_AdditionalFiles(iniFileName, files);
        }

        /// <summary>
        /// Copies each file into a media folder beside the ini and writes one File section per
        /// file, with Src, Dest and a CompCustomFile=1 marker. Earlier tool-added copies and
        /// sections are cleared first. Sections without the marker are not targeted by either
        /// clearing step.
        /// </summary>
        private void Save_AdditionalFiles(string iniFileName, List<Code.AdditionalFile> files)
        {
            try
            {
                // An empty list returns before the ini is opened, so previous entries and copied
                // files remain.
                if (files.Count == 0)
                {
                    return;
                }

                if (!File.Exists(iniFileName))
                {
                    // Close releases the stream that File.Create opens, so IniTool can then read
                    // and write the new empty file.
                    File.Create(iniFileName).Close();
                }

                IniTool iniTool = new IniTool(iniFileName);

                // Logical table 'File' deletion

                Delete_AdditionalFiles(iniFileName);
                // Delete_AdditionalFiles must run before this call, because it reads the Src
                // values of these very sections to find which copied files to delete.
                iniTool.DeleteAllSections("File", "CompCustomFile", "1");

                // Logical table 'File' add
                foreach (var file in files)
                {
                    try
                    {
                        // A new unique section name is taken for each file. An empty name throws,
                        // which skips only this file and shows the error.
                        string section = iniTool.GetUniqueSectionName("File");
                        if (section == "")
                        {
                            throw new InvalidDataException();
                        }

                        // For an ini at C:\Kit\setup.ini the base becomes "C:\Kit\". The trailing
                        // backslash is added only when it is missing.
                        string @base = Path.GetDirectoryName(iniFileName);
                        if (!@base.EndsWith("\\"))
                        {
                            @base = string.Format(@"{0}\", @base);
                        }

                        // Removing the media name from the media folder leaves a relative path,
                        // which is resolved under the ini's folder.
                        string dirPath = file.MediaFolder.Replace(WindowEditAdditionalFile.MEDIA_NAME, "");
                        dirPath = Path.Combine(@base, dirPath);

                        string filePath = Path.Combine(dirPath, file.SourceFileName);

                        if (!Directory.Exists(dirPath))
                        {
                            Directory.CreateDirectory(dirPath);
                        }

                        // File.Copy without the overwrite flag throws when the target exists, so
                        // any old copy is removed first.
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }

                        File.Copy(file.Source, filePath);
                        // The cleaned media and destination folders are joined directly to the
                        // file name, with no separator added here.
                        string relativeSourceDir = StringTool.CleanPath(file.MediaFolder);
                        string relativeDestinationDir = StringTool.CleanPath(file.DestinationFolder);

                        iniTool.WriteValue(section, "Src",
                            string.Format(@"{0}{1}", relativeSourceDir, file.SourceFileName));
                        iniTool.WriteValue(section, "Dest",
                            string.Format(@"{0}{1}", relativeDestinationDir, file.SourceFileName));
                        // The marker lets Delete_AdditionalFiles and DeleteAllSections recognize
                        // this section on the next save.
                        iniTool.WriteValue(section, "CompCustomFile", "1");
                    }
                    catch (Exception ex)
                    {
                        // Errors on one file are shown and the loop goes on with the next file.
                        // Errors outside the loop are dropped by the empty outer catch.
                        MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Walks the sections File1, File2, and so on, and deletes the copied file named by Src in
        /// each section that has a non-empty CompCustomFile value. The sections themselves are left
        /// in place. Any exception ends the scan silently.
        /// </summary>
        private void Delete_AdditionalFiles(string iniFileName)
        {
            try
            {
                IniTool iniTool = new IniTool(iniFileName);
                int fileCount = 1;
                bool bFound = true;
                while (bFound)
                {
                    // Numbering starts at 1, and the scan stops at the first section whose Src is
                    // empty. So a gap in the numbering hides every later section from this scan.
                    string section = string.Format("File{0}", fileCount);
                    if (iniTool.ReadValue(section, "Src") == "")
                    {
                        bFound = false;
                    }
                    else
                    {
                        // Delete only if it is a file added from the tool.
                        if (iniTool.ReadValue(section, "CompCustomFile") != "")
                        {
                            string source = iniTool.ReadValue(section, "Src");
                            string @base = Path.GetDirectoryName(iniFileName);
                            // Example: with the ini at C:\Kit\setup.ini and Src
                            // "[SourceDir]Docs\a.txt", this deletes C:\Kit\Docs\a.txt. File.Delete
                            // does nothing when the file is already gone.
                            File.Delete(source.Replace("[SourceDir]", @base + "\\"));
                        }

                        // The counter moves on for both marked and unmarked sections, so sections
                        // that were not added by the tool are skipped but do not stop the scan.
                        fileCount++;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Collects the selected setting categories into files next to the given npi file, through
        /// CollectImportSettings. Any exception is swallowed.
        /// </summary>
        private void Save_ImportSettings_fromUI_toIni(string npiFileName, bool isReader)
        {
            try
            {
                // Nothing is collected when the import mode is NONE.
                if (this.panelSettingImport.ImportMode == myUserControl.UserControlImportSetting.import_mode.NONE)
                {
                    return;
                }
                // Nothing is collected when none of the setting categories is selected, even if an
                // import mode is chosen.
                if (!this.panelSettingImport.panelAvailableSettings.ImportBatesStamp &&
                    !this.panelSettingImport.panelAvailableSettings.ImportClipArt &&
                    !this.panelSettingImport.panelAvailableSettings.ImportCreateSettings &&
                    !this.panelSettingImport.panelAvailableSettings.ImportEnvelop &&
                    !this.panelSettingImport.panelAvailableSettings.ImportPrinterSettings &&
                    !this.panelSettingImport.panelAvailableSettings.ImportSecurityProfile &&
                    !this.panelSettingImport.panelAvailableSettings.ImportSPServers &&
                    !this.panelSettingImport.panelAvailableSettings.ImportStamp &&
                    !this.panelSettingImport.panelAvailableSettings.ImportWatermark &&
                    !this.panelSettingImport.panelAvailableSettings.ImportUserInterfaceSettings)
                {
                    return;
                }

                // The extension is removed by string replacement. For example, "C:\Kit\setup.npi"
                // becomes "C:\Kit\setup".
                string npfFileName = npiFileName.Replace(new FileInfo(npiFileName).Extension, "");

                CollectImportSettings(npiFileName, npfFileName,
                    this.panelSettingImport.panelAvailableSettings,
                    this.panelSettingImport.ImportPath, isReader);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds the transform file to the TRANSFORMS= entry in the Startup section's CmdLine value
        /// of the ini. If the transform file does not exist, it removes that transform's path and
        /// name from the line instead.
        /// </summary>
        private void Write_Transform_To_SetupIni(string iniFileName, string transformFile)
        {
            // The read-only flag is cleared first so that the later ini writes can succeed.
            FileTool.RemoveReadOnly(iniFileName);

            // This branch runs outside the try block, so an exception from FileInfo or IniTool
            // here reaches the caller.
            if (!File.Exists(transformFile))
            {
                // When transform is not specified, delete it if it exists.
                if (File.Exists(iniFileName))
                {
                    IniTool iniTool = new IniTool(iniFileName);
                    string value = iniTool.ReadValue("Startup", "CmdLine");
                    // The full path is removed first. For example, with transformFile
                    // C:\Kit\a.mst, the value "TRANSFORMS=C:\Kit\a.mst" becomes "TRANSFORMS=".
                    if (value.IndexOf(transformFile) != -1)
                    {
                        value = value.Replace(transformFile, "");
                        iniTool.WriteValue("Startup", "CmdLine", value);
                    }
                    // Then the bare name is removed, which covers lines that store only the name,
                    // as written when the transform sat in the ini folder. "TRANSFORMS=a.mst"
                    // becomes "TRANSFORMS=".
                    if (value.IndexOf(new FileInfo(transformFile).Name) != -1)
                    {
                        value = value.Replace(new FileInfo(transformFile).Name, "");
                        iniTool.WriteValue("Startup", "CmdLine", value);
                    }
                }
                return;
            }

            try
            {
                if (!File.Exists(iniFileName))
                {
                    File.Create(iniFileName).Close();
                }

                FileInfo fileInfo = new FileInfo(iniFileName);

                string iniDir = new FileInfo(iniFileName).DirectoryName;
                string transformdir = new FileInfo(transformFile).DirectoryName;
                string transformName = new FileInfo(transformFile).Name;
                // Example: with the ini at C:\Kit\setup.ini and the transform at
                // C:\Kit\custom.mst, the value written is just "custom.mst". A transform in
                // another folder keeps its full path.
                if (iniDir == transformdir)
                {
                    transformFile = transformName;
                }

                IniTool iniTool = new IniTool(iniFileName);

                // Get the current transform value from setup.ini.
                string value = iniTool.ReadValue("Startup", "CmdLine");
                // Without a TRANSFORMS= entry, one is added. It becomes the whole value when
                // CmdLine is empty, and otherwise it is appended after a single space.
                if (value.IndexOf("TRANSFORMS=") == -1)
                {
                    // If you do not have a transformation, the value is initialized.
                    string transformStr = string.Format("TRANSFORMS={0}", transformFile);
                    if (value == "")
                    {
                        value = transformStr;
                    }
                    else
                    {
                        value = value + " " + transformStr;
                    }
                }
                else
                {

                    // Tokens are split on spaces, and only the first token containing TRANSFORMS=
                    // is looked at.
                    foreach (string item in value.Split(' '))
                    {
                        if (item.IndexOf("TRANSFORMS=") != -1)
                        {
                            // A substring check: when the transform text already appears in the
                            // token, the value is left unchanged.
                            if (item.IndexOf(transformFile) == -1)
                            {
                                string transform = "";
                                // Takes the text after the first '=' and trims semicolons from
                                // both ends. For example, "TRANSFORMS=base.mst;" gives "base.mst",
                                // and the token becomes "TRANSFORMS=base.mst;custom.mst".
                                string multipartValue = item.Split('=')[1].Trim(';');
                                if (multipartValue == "")
                                {
                                    // transformFile is a bare name only when it sits in
                                    // the ini folder; otherwise its full path is appended.
                                    transform = "TRANSFORMS=" + transformFile;
                                }
                                else
                                {
                                    transform = "TRANSFORMS=" + multipartValue + ";" + transformFile;
                                }
                                // The old token text is replaced wherever it appears in the value,
                                // not only at its position in the split.
                                value = value.Replace(item, transform);
                            }
                            // Stops after the first TRANSFORMS token, whether or not it was
                            // changed.
                            break;
                        }
                    }
                }

                // The value passes through CleanCmdLine before being written back to
                // Startup/CmdLine. Any failure in this block is swallowed and the ini is left as
                // it was.
                value = StringTool.CleanCmdLine(value);
                iniTool.WriteValue("Startup", "CmdLine", value);
            }
            catch
            {
            }
        }

    }
}
