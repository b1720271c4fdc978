/*
 * Writes the "hide" checkboxes from the customization panels into a Windows Installer package by
 * changing the visibility value of dialog controls and features. SaveControlVisibility opens the
 * package database and calls ChangeVisibility once per checkbox, each time with a fixed table,
 * column and WHERE condition. Whatever happens, it closes the handle in a finally block.
 * ChangeVisibility reads the current value of one column, has MsiTool compute a hidden or visible
 * variant of it, and writes that back with an UPDATE query. The calls share only the open handle
 * and the MsiTool instance, so every update must happen between OpenDatabase and CloseDatabase.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using Microsoft.WindowsAPICodePack.Dialogs;

using obraVan;
using obraVan.Installer;

namespace CustomizationKit
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sets the visibility of one row in the open package. The callers pass either Control with
        /// the Attributes column or Feature with the Display column, and condition is the WHERE
        /// clause that picks the row. A checked box (true) means hide; false and null both mean
        /// show, so an indeterminate checkbox counts as unchecked.
        /// </summary>
        private void ChangeVisibility(IntPtr handle, MsiTool msi, string table, string cell, string condition, bool? isChecked)
        {
            // Only the one requested column is fetched, so ValueList[0][0] below is that column of
            // the first matching row. If the condition matches several rows, only the first row's
            // value is used to compute the new value.
            List<List<string>> ValueList = msi.GetRecord(handle, table, new string[] { cell }, condition);
            string newValue = "";

            // A null result throws out of the method, and in SaveControlVisibility that stops
            // every later step. An empty list is not caught here; it fails at the indexing below
            // and is absorbed there instead.
            if (ValueList == null) { throw new Exception(); }

            // The try covers only the computation of the new value. The read above and the write
            // below are outside it, so their exceptions still propagate to the caller.
            try
            {
                // For example, with isChecked true on a Control row, the current Attributes text
                // goes to SetControlVisibility with Visibility.Hidden, and the string it returns
                // becomes newValue. With isChecked false or null, the same call gets
                // Visibility.Visible, so an unchecked box asks for the visible state rather than
                // leaving the row as it was.
                if (table == "Control") { newValue = MsiTool.SetControlVisibility(ValueList[0][0], isChecked == true ? Visibility.Hidden : Visibility.Visible); }
                else if (table == "Feature") { newValue = MsiTool.SetFeatureVisibility(ValueList[0][0], isChecked == true ? Visibility.Hidden : Visibility.Visible); }
                else { throw new Exception(); }
            }
            catch
            {
                // Any exception in the try block ends here: an empty result list, a table name
                // other than Control or Feature (the throw just above), or an exception from the
                // MsiTool helpers. Each of them leaves newValue empty, so the row is not written
                // and the save goes on to the next call.
                newValue = "";
            }

            // The empty string also means "nothing to write", so a helper that returns an empty
            // value likewise causes the update to be skipped.
            if (newValue != "")
            {
                // The UPDATE reuses the WHERE condition of the read, so every row that matches it
                // receives the value derived from the first row. The new value is wrapped in
                // single quotes, and table, column and condition are inserted as given. The result
                // of RunUpdateQuery is not checked.
                msi.RunUpdateQuery(handle, "UPDATE " + table + " SET " + cell + "='" + newValue + "' WHERE " + condition); ;
            }
        }

        /// <summary>
        /// Applies every "hide" checkbox from the panels to the package file in place. Steps run in
        /// the order listed. If one step throws, the remaining steps are skipped and the exception
        /// goes to CreateTransform, which shows it; changes already written by earlier steps stay
        /// in the file.
        /// </summary>
        private void SaveControlVisibility(string packageFile)
        {
            MsiTool msi = new MsiTool();
            // Starting at IntPtr.Zero gives the finally block a defined value to pass to
            // CloseDatabase, even if OpenDatabase throws before assigning a handle.
            IntPtr handle = IntPtr.Zero;

            try
            {
                // MSIDBOPEN_DIRECT is the Windows Installer direct read/write mode without a
                // transaction, so each UPDATE below writes to packageFile itself as soon as it
                // runs.
                handle = msi.OpenDatabase(packageFile, MSI_DEFINES.MSIDBOPEN_DIRECT);
                // A zero handle means the open failed. Throwing here skips every step, while the
                // finally block still runs and calls CloseDatabase with IntPtr.Zero.
                if (handle == IntPtr.Zero) { throw new Exception(); }

                // Personalization Panel
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='CustomerInformation' And Control='NameEdit'", panelPersonalization.ctrl_UserNameEnable.IsChecked);
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='CustomerInformation' And Control='CompanyEdit'", panelPersonalization.ctrl_OrganizationEnable.IsChecked);
                // Each Control step names a dialog and a control in it through the Dialog_ and
                // Control columns, and the Attributes column of that row is what gets rewritten.
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='DestinationFolder' And Control='ChangeFolder'", panelPersonalization.ctrl_InstallDirComboEnable.IsChecked);

                // General Panel
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='ProductSettings' And Control='CheckBoxDefView'", panelGeneral.ctrl_DefaultViewerCheckEnable.IsChecked);
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='ProductSettings' And Control='CheckBoxDefIEViewer'", panelGeneral.ctrl_DefaultViewerIECheckEnable.IsChecked);
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='ProductSettings' And Control='CheckBoxLaunchAssist'", panelGeneral.ctrl_LaunchCreateAssistantCheckEnable.IsChecked);
                // Feature steps are keyed by the Feature column alone and rewrite its Display
                // column through SetFeatureVisibility. This panel mixes both kinds of step, so the
                // table and column arguments must change together when a step is moved or copied.
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='PDFConverter'", panelGeneral.ctrl_InstallConverterCheckEnable.IsChecked);
                // If a condition matches no row, the outcome depends on what GetRecord returns: a
                // null result aborts the rest of the save, while an empty list makes
                // ChangeVisibility skip just this step.
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='SetupType' And Control='RadioGroupSetupType'", panelGeneral.ctrl_SetupTypeEnable.IsChecked);
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='ProductSettings' And Control='CheckBoxDesktop'", panelGeneral.ctrl_ShortcutDesktopEnable.IsChecked);
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='ReadyToRemove' And Control='CheckBoxDelUserSet'", panelGeneral.ctrl_DeleteUserSettingsEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='CollectUsageData'", panelGeneral.ctrl_CollectUsageDataEnable.IsChecked);
                // One checkbox, ctrl_HelpEnable, drives two Control rows on the ProductSettings
                // dialog (this one and the next), so both are always hidden or shown together.
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='ProductSettings' And Control='RadioButtonGroupHelp'", panelGeneral.ctrl_HelpEnable.IsChecked);
                ChangeVisibility(handle, msi, "Control", "Attributes", "Dialog_='ProductSettings' And Control='EditHelpSharedPath'", panelGeneral.ctrl_HelpEnable.IsChecked);                
                
                // Integration Panel
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='AppInt_MsWord'", panelIntegration.ctrl_integration_wordEnable.IsChecked);                
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='AppInt_MsExcel'", panelIntegration.ctrl_integration_excelEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='AppInt_MsPowerPoint'", panelIntegration.ctrl_integration_powerpointEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='AppInt_MsOutlook'", panelIntegration.ctrl_integration_outlookEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='AppInt_WindowsExplorer'", panelIntegration.ctrl_integration_windowsexplorerEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='AppInt_InternetExplorer'", panelIntegration.ctrl_integration_internetexplorerEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_WDSS'", panelIntegration.ctrl_wdsEnable.IsChecked);

                // Connectors
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Connectors'", panelConnector.ctrl_connectorEnable.IsChecked);
                // The Connectors step above has its own checkbox, separate from the per-connector
                // checkboxes that follow. Hiding one connector here therefore does not hide the
                // Connectors feature, and hiding Connectors does not change the rows below.
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Box'", panelConnector.ctrl_connector_boxEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='DocuShare'", panelConnector.ctrl_connector_docushareEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='DropBox'", panelConnector.ctrl_connector_dropboxEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EMCDocument'", panelConnector.ctrl_connector_EMCDocumentEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EnterpriseConnect'", panelConnector.ctrl_connector_EnterpriseConnectEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EverNote'", panelConnector.ctrl_connector_evernoteEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='HummingBird'", panelConnector.ctrl_connector_eDOCSEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='GoogleDrive'", panelConnector.ctrl_connector_googledriveEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='HPTrim'", panelConnector.ctrl_connector_hptrimEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='weldaVo'", panelConnector.ctrl_connector_weldavoEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='NetDoc'", panelConnector.ctrl_connector_netdocumentEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='OnBase'", panelConnector.ctrl_connector_onbaseEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='OneDrive'", panelConnector.ctrl_connector_onedriveEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='SharePoint'", panelConnector.ctrl_connector_sharepointEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Worldox'", panelConnector.ctrl_connector_worldoxEnable.IsChecked);

                // PDF Pro settings
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EntSet_Bates'", panelPdfProSettings.ctrl_behaviour_batesEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EntSet_AutoStore'", panelPdfProSettings.ctrl_behaviour_autostoreEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EntSet_CaseMap'", panelPdfProSettings.ctrl_behaviour_casemapEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_CreateForm'", panelPdfProSettings.ctrl_behaviour_dynamicEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_DocuSign'", panelPdfProSettings.ctrl_behaviour_docusignEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='SignDoc'", panelPdfProSettings.ctrl_behaviour_signdocEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_DocuSignTrustRC'", panelPdfProSettings.ctrl_behaviour_docusign_trustRCEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EntSet_DocCollaboration'", panelPdfProSettings.ctrl_behaviour_documentcollaborationEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_FileOpenSupport'", panelPdfProSettings.ctrl_behaviour_securityEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_FaxViaEmail'", panelPdfProSettings.ctrl_behaviour_faxEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_FileStorOpt'", panelPdfProSettings.ctrl_behaviour_filestorageEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_IndexPdf'", panelPdfProSettings.ctrl_behaviour_indexingEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_Optimize'", panelPdfProSettings.ctrl_behaviour_optimizeEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_Comparison'", panelPdfProSettings.ctrl_behaviour_doccompareEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EntSet_Redact'", panelPdfProSettings.ctrl_behaviour_redactEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_SignAndMark'", panelPdfProSettings.ctrl_behaviour_signandmarkEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EntSet_ScanInbox'", panelPdfProSettings.ctrl_behaviour_scanInboxEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_SecDigSig'", panelPdfProSettings.ctrl_behaviour_digitalsignEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_SplitPdf'", panelPdfProSettings.ctrl_behaviour_splitEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_Tagging'", panelPdfProSettings.ctrl_behaviour_taggingEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='ReadAloud'", panelPdfProSettings.ctrl_behaviour_readaloudEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EntSet_ReadingOrder'", panelPdfProSettings.ctrl_behaviour_readingorderEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Set_Clipart'", panelPdfProSettings.ctrl_behaviour_clipartEnable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='EntSet_RMS'", panelPdfProSettings.ctrl_behaviour_rmsEnable.IsChecked);

                // Languages
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Arabic'", panelLanguageUI.ctrl_chk_Ara_Enable.IsChecked);
                // Each language checkbox is read twice: once for its Lang_ feature in this block
                // and once for the matching Pack_ feature in the next. Both features of a language
                // therefore always share one setting.
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Brasil'", panelLanguageUI.ctrl_chk_Bra_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_ChineseSimp'", panelLanguageUI.ctrl_chk_Chs_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_ChineseTrad'", panelLanguageUI.ctrl_chk_Cht_Enable.IsChecked);                
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Czech'", panelLanguageUI.ctrl_chk_Czh_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Danish'", panelLanguageUI.ctrl_chk_Dan_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Dutch'", panelLanguageUI.ctrl_chk_Dut_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_English'", panelLanguageUI.ctrl_chk_Eng_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Finnish'", panelLanguageUI.ctrl_chk_Fin_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_French'", panelLanguageUI.ctrl_chk_Fre_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_German'", panelLanguageUI.ctrl_chk_Ger_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Hungarian'", panelLanguageUI.ctrl_chk_Hun_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Italian'", panelLanguageUI.ctrl_chk_Ita_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Japanese'", panelLanguageUI.ctrl_chk_Jpn_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Korean'", panelLanguageUI.ctrl_chk_Kor_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Norwegian'", panelLanguageUI.ctrl_chk_Nor_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Polish'", panelLanguageUI.ctrl_chk_Pol_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Russian'", panelLanguageUI.ctrl_chk_Rus_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Spanish'", panelLanguageUI.ctrl_chk_Spa_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Swedish'", panelLanguageUI.ctrl_chk_Swe_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Lang_Turkish'", panelLanguageUI.ctrl_chk_Tur_Enable.IsChecked);
                // Second pass over the same checkboxes, this time for the Pack_ features. The
                // entries follow the order of the Lang_ block above, so each pair can be checked
                // line by line.
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Arabic'", panelLanguageUI.ctrl_chk_Ara_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Brasil'", panelLanguageUI.ctrl_chk_Bra_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_ChineseSimp'", panelLanguageUI.ctrl_chk_Chs_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_ChineseTrad'", panelLanguageUI.ctrl_chk_Cht_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Czech'", panelLanguageUI.ctrl_chk_Czh_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Danish'", panelLanguageUI.ctrl_chk_Dan_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Dutch'", panelLanguageUI.ctrl_chk_Dut_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_English'", panelLanguageUI.ctrl_chk_Eng_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Finnish'", panelLanguageUI.ctrl_chk_Fin_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_French'", panelLanguageUI.ctrl_chk_Fre_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_German'", panelLanguageUI.ctrl_chk_Ger_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Hungarian'", panelLanguageUI.ctrl_chk_Hun_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Italian'", panelLanguageUI.ctrl_chk_Ita_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Japanese'", panelLanguageUI.ctrl_chk_Jpn_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Korean'", panelLanguageUI.ctrl_chk_Kor_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Norwegian'", panelLanguageUI.ctrl_chk_Nor_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Polish'", panelLanguageUI.ctrl_chk_Pol_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Russian'", panelLanguageUI.ctrl_chk_Rus_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Spanish'", panelLanguageUI.ctrl_chk_Spa_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Swedish'", panelLanguageUI.ctrl_chk_Swe_Enable.IsChecked);
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Pack_Turkish'", panelLanguageUI.ctrl_chk_Tur_Enable.IsChecked);
                // The parent Languages feature has no checkbox of its own: it is hidden when
                // IsAllSupportedLanguageInvisible returns true and shown otherwise. It is the last
                // step, so a failure in any earlier step keeps it from running.
                ChangeVisibility(handle, msi, "Feature", "Display", "Feature='Languages'", panelLanguageUI.IsAllSupportedLanguageInvisible());
            }
            catch
            {
                // A bare throw keeps the original stack trace. The catch adds no handling, so the
                // exception reaches the caller unchanged once the finally block has run.
                throw;
            }
            finally
            {
                // Runs on every exit path: after a full run, after a step throws, and after a
                // failed open. It closes the handle but undoes none of the updates already
                // written.
                msi.CloseDatabase(handle);
            }
        }
    }
}
