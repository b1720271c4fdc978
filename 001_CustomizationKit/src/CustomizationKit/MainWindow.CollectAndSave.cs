/*
 * Runs the main window's collect-settings wizard, saves packages, resets to company defaults, and
 * locks the UI when only reader mode is allowed. The collect wizard walks four modal pages.
 * CollectImportSettings then copies the chosen setting files and folders from
 * PDFSettings.SettingRoot into a destination folder through an NpiFileCollector. Save writes the
 * properties read from the UI into the open package, and Save As does the same on a temporary copy
 * that then replaces the chosen file. Reset loads m_CompanyDefaultProperties into the panels,
 * clears lists and re-runs the connector and reader-mode handlers. DisableNonReaderSettings locks
 * the reader-mode boxes on and switches off a fixed set of other controls through
 * DisableNonReaderItem.
 */
using CustomizationKit.Code;
using myUserControl;
using obraVan;
using obraVan.Installer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Resource = CustomizationKit.Properties.Resources;

namespace CustomizationKit
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fills panelAppOptions.OriginalReasons from the DefaultSecuritySettings location next to
        /// the running executable. That location is found through the main module's file name
        /// rather than the current directory, so the result does not depend on where the process
        /// was started from.
        /// </summary>
        void LoadDefaultReasons()
        {
            try
            {
                SecuritySettingXml xml = new SecuritySettingXml(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "DefaultSecuritySettings"));

                PackagePDF reader = new PackagePDF(m_sActualPackageFile);

                panelAppOptions.OriginalReasons = xml.LoadReasons();
            }
            catch
            {
                // Any exception thrown in the try block, such as a missing or unreadable settings
                // location, leaves an empty list rather than the previous value. OriginalReasons
                // is therefore always reassigned by this method.
                panelAppOptions.OriginalReasons = new List<ReasonLanguage>();
            }
        }

        /// <summary>
        /// Forces reader mode and limited reader mode on and advanced mode off, each locked and
        /// drawn in the light system colour. The stamp-location box has its local IsEnabled value
        /// cleared, so it falls back to whatever its style, binding or default gives it rather than
        /// keeping a value set earlier. The upgrade-behaviour tree item is disabled, and the listed
        /// controls are switched off through DisableNonReaderItem.
        /// </summary>
        void DisableNonReaderSettings()
        {
            /* set reader mode */
            panelPdfProSettings.ctrl_behaviour_readermode.IsChecked = true;
            panelPdfProSettings.ctrl_behaviour_readermode.IsEnabled = false;
            panelPdfProSettings.ctrl_behaviour_readermode.Foreground = SystemColors.ControlLightBrush;
            panelPdfProSettings.ctrl_behaviour_limitedreadermode.IsChecked = true;
            panelPdfProSettings.ctrl_behaviour_limitedreadermode.IsEnabled = false;
            panelPdfProSettings.ctrl_behaviour_limitedreadermode.Foreground = SystemColors.ControlLightBrush;
            panelPdfProSettings.ctrl_behaviour_advancedmode.IsChecked = false;
            panelPdfProSettings.ctrl_behaviour_advancedmode.IsEnabled = false;
            panelPdfProSettings.ctrl_behaviour_advancedmode.Foreground = SystemColors.ControlLightBrush;

            //* stamp */
            panelPdfProSettings.ctrl_chk_behaviour_stamplocation.ClearValue(FrameworkElement.IsEnabledProperty);

            // disable updates
            treeViewItemUpgradeBehaviour.IsEnabled = false;

            /* Disable HA stuff */
            DisableNonReaderItem(new object[] {
                panelGeneral.ctrl_InstallConverterCheck,
                panelGeneral.ctrl_InstallConverterCheckEnable ,
                panelGeneral.ctrl_InstallConverterCheckInfo,
                panelGeneral.ctrl_LaunchCreateAssistantCheck,
                panelGeneral.ctrl_LaunchCreateAssistantCheckEnable ,
                panelGeneral.ctrl_PrinterPortNamePanel,
                panelAppOptions.ctrl_appoptions_show_javascripteditribbon,
                panelAppOptions.Panel_show_javascripteditribbonInfo,
                panelIntegration.ctrl_integration_windowsexplorer,
                panelIntegration.ctrl_integration_windowsexplorerEnable,
                panelIntegration.ctrl_integration_windowsexplorerInfo,
                panelIntegration.ctrl_integration_word,
                panelIntegration.ctrl_integration_wordEnable,
                panelIntegration.ctrl_integration_wordInfo,
                panelIntegration.ctrl_integration_excel,
                panelIntegration.ctrl_integration_excelEnable,
                panelIntegration.ctrl_integration_excelInfo,
                panelIntegration.ctrl_integration_powerpoint,
                panelIntegration.ctrl_integration_powerpointEnable,
                panelIntegration.ctrl_integration_powerpointInfo,
                panelIntegration.ctrl_integration_outlook,
                panelIntegration.ctrl_integration_outlookEnable,
                panelIntegration.ctrl_integration_outlookInfo,
                panelPdfProSettings.ctrl_behaviour_autosave,
                panelPdfProSettings.ctrl_behaviour_bates,
                panelPdfProSettings.ctrl_behaviour_batesEnable,
                panelPdfProSettings.ctrl_behaviour_dynamic,
                panelPdfProSettings.ctrl_behaviour_dynamicEnable,
                panelPdfProSettings.ctrl_behaviour_documentcollaboration,
                panelPdfProSettings.ctrl_behaviour_documentcollaborationEnable,
                panelPdfProSettings.ctrl_behaviour_documentcollaborationonline,
                panelPdfProSettings.ctrl_behaviour_favorites,
                panelPdfProSettings.ctrl_behaviour_flatten,
                panelPdfProSettings.ctrl_behaviour_indexing,
                panelPdfProSettings.ctrl_behaviour_optimize,
                panelPdfProSettings.ctrl_behaviour_optimizeEnable,
                panelPdfProSettings.ctrl_behaviour_readingorder,
                panelPdfProSettings.ctrl_behaviour_readingorderEnable,
                panelPdfProSettings.ctrl_behaviour_redact,
                panelPdfProSettings.ctrl_behaviour_redactEnable,
                panelPdfProSettings.ctrl_behaviour_signandmark,
                panelPdfProSettings.ctrl_behaviour_signandmarkEnable,
                panelPdfProSettings.ctrl_behaviour_removedocumentelements,
                panelPdfProSettings.ctrl_behaviour_batchprocessing,
                panelPdfProSettings.ctrl_behaviour_scanner,
                panelPdfProSettings.ctrl_behaviour_split,
                panelPdfProSettings.ctrl_behaviour_splitEnable,
                panelPdfProSettings.ctrl_behaviour_stationery,
                panelPdfProSettings.ctrl_behaviour_tagging,
                panelPdfProSettings.ctrl_behaviour_taggingEnable,
                panelPdfProSettings.ctrl_behaviour_clipart,
                panelPdfProSettings.ctrl_behaviour_clipartEnable,
                panelPdfProSettings.ctrl_behaviour_watchFolder,
                panelPdfProSettings.ctrl_behaviour_legacyimageedit,
                panelAppOptions.ctrl_CheckModifyCreateOptions,
                panelAppOptions.ctrl_CheckModifyCreateOptionsInfo,
                panelAppOptions.ctrl_appoptions_addUILanguages,
                panelAppOptions.ctrl_CheckModifyCreateOptions,
                panelAppOptions.ctrl_appoptions_loadsec,

                panelSettingImport.panelAvailableSettings.ctrl_checkBoxPrinterSetting,
                panelSettingImport.panelAvailableSettings.ctrl_checkBoxCreateSetting,
                panelSettingImport.panelAvailableSettings.ctrl_checkBoxPrinterSettingInfo,
                panelSettingImport.panelAvailableSettings.ctrl_checkBoxCreateSettingInfo});
            // ctrl_appoptions_addUILanguages is in the list above, so DisableNonReaderItem
            // unchecks it if it is a plain CheckBox. This line must come after that call to leave
            // the box checked while it stays disabled.
            panelAppOptions.ctrl_appoptions_addUILanguages.IsChecked = true;
        }

        /// <summary>
        /// Applies a lock per control type, chosen by exact runtime type. A class derived from
        /// CheckBox, DockPanel, StackPanel, TextBox or TextBlock matches none of the branches and
        /// is left untouched, as is any other type. A null entry throws NullReferenceException at
        /// GetType, and an entry listed twice just gets the same values again.
        /// </summary>
        void DisableNonReaderItem(object[] items)
        {
            foreach (object item in items)
            {
                if (item.GetType() == typeof(CheckBox))
                {
                    CheckBox checkbox = (CheckBox)item;
                    // The box is both unchecked and disabled, so the feature reads as off and
                    // cannot be turned back on from the UI.
                    checkbox.IsChecked = false;
                    checkbox.IsEnabled = false;
                    checkbox.Foreground = SystemColors.ControlLightBrush;
                }
                else if (item.GetType() == typeof(DockPanel))
                {
                    DockPanel panel = (DockPanel)item;
                    // Hidden alone keeps the panel's layout space in WPF; setting Height to 0
                    // removes that gap as well.
                    panel.Visibility = Visibility.Hidden;
                    panel.Height = 0;
                }
                else if (item.GetType() == typeof(StackPanel))
                {
                    StackPanel panel = (StackPanel)item;
                    // In WPF a disabled panel also disables its children through IsEnabled
                    // inheritance, so this one assignment locks the whole group.
                    panel.IsEnabled = false;
                }
                else if (item.GetType() == typeof(TextBox))
                {
                    TextBox textBox = (TextBox)item;
                    textBox.IsEnabled = false;
                    // Read-only is set as well as disabled, so the text cannot be edited even if
                    // something later enables the box again.
                    textBox.IsReadOnly = true;
                }
                else if (item.GetType() == typeof(TextBlock))
                {
                    TextBlock textBlock = (TextBlock)item;
                    textBlock.IsEnabled = false;
                    textBlock.Foreground = SystemColors.ControlLightBrush;
                }
            }
        }

        /// <summary>
        /// Copies each setting chosen in controlPanel from the ImportPath source tree into
        /// settingBackupRoot, and hands every item to an NpiFileCollector with a
        /// [SourceDir]-relative path and an install target. ImportPath is the source here, not the
        /// destination; the caller passes its destination folder as settingBackupRoot. A setting is
        /// written only when its Import flag is set and the matching PDFSettings availability check
        /// succeeds, and that check also fills sourcePath. isReader picks the company root used for
        /// targets under [CommonAppDataFolder].
        /// </summary>
        void CollectImportSettings(string npiFileName, string settingBackupRoot, myUserControl.UserControlImportSettings_AvailableList controlPanel, string ImportPath, bool isReader)
        {
            NpiFileCollector npi = null;

            string pdfFileName = "";
            string relativeSettingBackupRoot = "";

            // With an npi file name the collector runs in COPYFILE_AND_CREATENPI mode. Before any
            // new entries are written, the additional files are deleted and every "File" section
            // keyed "CompCustomFile" with "1" is removed.
            if (npiFileName != "")
            {
                npi = new NpiFileCollector(npiFileName, NpiFileCollector.WorkingModes.COPYFILE_AND_CREATENPI);

                Delete_AdditionalFiles(npiFileName);

                // delete File CompCustomFile
                npi.DeleteAllSections("File", "CompCustomFile", "1");

                // The [SourceDir] paths are made relative to the npi file's folder by cutting that
                // folder out of settingBackupRoot and trimming backslashes at both ends. For
                // example, C:\Pkg\setup.npi gives C:\Pkg, and C:\Pkg\Settings becomes \Settings
                // and then Settings, so the Bates entry reads [SourceDir]Settings\ followed by
                // PDFSettings.BatesNumberingFile. Replace is ordinal and case-sensitive and
                // removes every occurrence, so a root outside that folder, or one in different
                // casing, stays nearly whole.
                pdfFileName = Path.GetDirectoryName(npiFileName);
                relativeSettingBackupRoot = settingBackupRoot.Replace(pdfFileName, "");
                relativeSettingBackupRoot = relativeSettingBackupRoot.Trim(new char[] { '\\' });
            }
            else
            {
                // With an empty name the collector is created in COPYFILE_ONLY mode and
                // relativeSettingBackupRoot stays empty. Path.Combine then leaves only the file or
                // folder name after [SourceDir].
                npi = new NpiFileCollector(npiFileName, NpiFileCollector.WorkingModes.COPYFILE_ONLY);
            }

            // sourcePath is passed by ref to each availability check and reset to empty before
            // every check. Each check therefore starts from an empty value rather than from the
            // path found for the previous setting.
            string sourcePath = "";
            // Single files, Bates numbering here and SPServers below, go through WriteAndCopy_File
            // with a target under [CommonAppDataFolder] and the company root chosen by isReader.
            if (controlPanel.ImportBatesStamp && PDFSettings.IsBatesNumbering_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_File(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.BatesNumberingFile),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.BatesNumberingFile)),
                    string.Format(@"[CommonAppDataFolder]{0}", Path.Combine(PDFSettings.AppDataCompanyRoot(isReader), PDFSettings.BatesNumberingFile)));
            }
            sourcePath = "";
            if (controlPanel.ImportClipArt && PDFSettings.IsClipArt_Available(ImportPath, ref sourcePath))
            {
                // Clip art, envelope, security profile, stamp and watermark folders use their
                // fixed PDFSettings install targets instead of a [CommonAppDataFolder] path, and
                // pass false as the last argument.
                npi.WriteAndCopy_Folder(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.ClipArtFolder),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.ClipArtFolder)),
                    PDFSettings.ClipArtInstall,
                    false);
            }
            sourcePath = "";
            if (controlPanel.ImportEnvelop && PDFSettings.IsEnvelop_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_Folder(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.EnvelopFolder),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.EnvelopFolder)),
                    PDFSettings.EnvelopInstall,
                    false);
            }
            sourcePath = "";
            if (controlPanel.ImportSecurityProfile && PDFSettings.IsSecurityProfile_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_Folder(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.SecurityProfileFolder),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.SecurityProfileFolder)),
                    PDFSettings.SecurityProfileInstall,
                    false);
            }
            sourcePath = "";
            if (controlPanel.ImportSPServers && PDFSettings.IsSPServers_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_File(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.SPServersFile),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.SPServersFile)),
                    string.Format(@"[CommonAppDataFolder]{0}", Path.Combine(PDFSettings.AppDataCompanyRoot(isReader), PDFSettings.SPServersFile)));
            }
            sourcePath = "";
            if (controlPanel.ImportStamp && PDFSettings.IsStamp_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_Folder(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.StampFolder),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.StampFolder)),
                    PDFSettings.StampInstall,
                    false);
            }
            sourcePath = "";
            if (controlPanel.ImportWatermark && PDFSettings.IsWatermark_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_Folder(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.WatermarkFolder),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.WatermarkFolder)),
                    PDFSettings.WatermarkInstall,
                    false);
            }
            sourcePath = "";
            // Printer, profile and create setting folders are installed under
            // [CommonAppDataFolder] and the company root chosen by isReader, the same as the
            // single files above.
            if (controlPanel.ImportPrinterSettings && PDFSettings.IsPrinterSettings_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_Folder(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.PriterSettingFolder),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.PriterSettingFolder)),
                    string.Format(@"[CommonAppDataFolder]{0}", Path.Combine(PDFSettings.AppDataCompanyRoot(isReader), PDFSettings.PriterSettingFolder)),
                    false);
            }
            sourcePath = "";
            // The profile-settings folder is also gated by ImportPrinterSettings, so selecting
            // printer settings brings both folders along.
            if (controlPanel.ImportPrinterSettings && PDFSettings.IsProfileSettings_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_Folder(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.ProfileSettingFolder),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.ProfileSettingFolder)),
                    string.Format(@"[CommonAppDataFolder]{0}", Path.Combine(PDFSettings.AppDataCompanyRoot(isReader), PDFSettings.ProfileSettingFolder)),
                    false);
            }
            sourcePath = "";
            if (controlPanel.ImportCreateSettings && PDFSettings.IsCreateSettings_Available(ImportPath, ref sourcePath))
            {
                npi.WriteAndCopy_Folder(sourcePath,
                    Path.Combine(settingBackupRoot, PDFSettings.CreateSettingFolder),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.CreateSettingFolder)),
                    string.Format(@"[CommonAppDataFolder]{0}", Path.Combine(PDFSettings.AppDataCompanyRoot(isReader), PDFSettings.CreateSettingFolder)),
                    false);
            }
            sourcePath = "";
            if (controlPanel.ImportUserInterfaceSettings && PDFSettings.IsUserInterfaceSettings_Available(ImportPath, ref sourcePath))
            {
                // User interface settings are three separate files taken from the folder the check
                // found. Each file is stored under UserInterfaceFolder in the backup root and
                // installed under UILayoutInstall with its own paired install name.
                npi.WriteAndCopy_File(Path.Combine(sourcePath, PDFSettings.UIPublishUser),
                    Path.Combine(settingBackupRoot, PDFSettings.UserInterfaceFolder, PDFSettings.UIPublishUser),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.UserInterfaceFolder, PDFSettings.UIPublishUser)),
                    Path.Combine(PDFSettings.UILayoutInstall, PDFSettings.UIPublishInstall));
                npi.WriteAndCopy_File(Path.Combine(sourcePath, PDFSettings.UIEditingUser),
                    Path.Combine(settingBackupRoot, PDFSettings.UserInterfaceFolder, PDFSettings.UIEditingUser),
                    string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.UserInterfaceFolder, PDFSettings.UIEditingUser)),
                    Path.Combine(PDFSettings.UILayoutInstall, PDFSettings.UIEditingInstall));
                npi.WriteAndCopy_File(Path.Combine(sourcePath, PDFSettings.UIReadingUser),
                        Path.Combine(settingBackupRoot, PDFSettings.UserInterfaceFolder, PDFSettings.UIReadingUser),
                        string.Format(@"[SourceDir]{0}", Path.Combine(relativeSettingBackupRoot, PDFSettings.UserInterfaceFolder, PDFSettings.UIReadingUser)),
                        Path.Combine(PDFSettings.UILayoutInstall, PDFSettings.UIReadingInstall));
            }
        }

        /// <summary>
        /// Runs the collect-settings wizard: a welcome page, the available-settings list, the
        /// destination folder and a summary, all modal and owned by this window, then a final
        /// result window. When the loop ends on NEXT, the chosen settings are copied from
        /// PDFSettings.SettingRoot to the chosen destination without creating an npi file. When it
        /// ends on CANCEL, nothing more happens.
        /// </summary>
        private void ribbonButtonCollectSetting_Click(object sender, RoutedEventArgs e)
        {
            WizardWindow_Summary selimport_wiz1_welcome = new WizardWindow_Summary();
            selimport_wiz1_welcome.SetTitle(Resource.String_Control_CollectSettingsWizard, "");
            selimport_wiz1_welcome.SetMessage(Resource.String_Control_CollectSettingsWizard_MainDescription);

            WizardWindow_ImportSettings_AvailableList selimport_wiz2_settings = new WizardWindow_ImportSettings_AvailableList();
            WizardWindow_ImportSettings_DestinationFolder selimport_wiz3_destination = new WizardWindow_ImportSettings_DestinationFolder();
            WizardWindow_Summary selimport_wiz4_summary = new WizardWindow_Summary();
            WizardWindow_Final selimport_wiz5_collect = new WizardWindow_Final();
            // The final window is not in the page list, so it gets its owner here and is shown
            // only after a collection succeeds.
            selimport_wiz5_collect.Owner = Window.GetWindow(this);

            List<WizardWindowBase> BackgroundWindow_Import_List = new List<WizardWindowBase> {
                    selimport_wiz1_welcome,selimport_wiz2_settings,
                    selimport_wiz3_destination, selimport_wiz4_summary
            };
            foreach (var iter in BackgroundWindow_Import_List)
            {
                iter.Owner = Window.GetWindow(this);
            }

            WizardWindowBase.WizardWindowResult result;
            // Wizard loop. idx only moves on a BACK or NEXT result. It ends on CANCEL, or
            // after NEXT on the last page, which pushes idx to Count. Any other result shows the
            // same page again.
            for (int idx = 0; ; )
            {
                // The summary text is rebuilt each time its page comes up. Going BACK to change
                // the selection or destination and then NEXT again therefore shows the new
                // choices.
                if (BackgroundWindow_Import_List[idx] == selimport_wiz4_summary)
                {
                    selimport_wiz4_summary.SetMessage(string.Format("{0}\n{1}\n\n{2}\n{3}",
                        Resource.String_Control_Wizard_SelectedSettings,
                        selimport_wiz2_settings.contentPanel.SummaryInfo(),
                        Resource.String_Control_Wizard_TargetPackage,
                        selimport_wiz3_destination.contentPanel.ImportPath
                        ));
                }

                BackgroundWindow_Import_List[idx].ShowDialog();
                result = BackgroundWindow_Import_List[idx].Result;

                if (result == WizardWindowBase.WizardWindowResult.BACK)
                {
                    // BACK on the first page stays on page 0 instead of going negative.
                    idx = (idx == 0) ? idx : idx - 1;
                }
                if (result == WizardWindowBase.WizardWindowResult.NEXT)
                {
                    // Inside the loop idx is always below Count at this point, since reaching
                    // Count breaks out at once, so NEXT always advances by one. With four pages,
                    // NEXT on page 3 makes idx 4, which equals Count, and the loop ends.
                    idx = (idx == BackgroundWindow_Import_List.Count) ? idx : idx + 1;
                }

                if (result == WizardWindowBase.WizardWindowResult.NEXT && idx >= BackgroundWindow_Import_List.Count)
                {
                    break;
                }
                if (result == WizardWindowBase.WizardWindowResult.CANCEL)
                {
                    break;
                }
            }
            // hide all windows
            foreach (var iter in BackgroundWindow_Import_List)
            {
                iter.Close();
            }

            // result keeps the last page's value, so NEXT here means the last page was confirmed;
            // CANCEL skips collection.
            if (result == WizardWindowBase.WizardWindowResult.NEXT)
            {
                // collect settings

                try
                {
                    // The empty npi name selects COPYFILE_ONLY mode. The destination path is
                    // passed as the backup root, and the setting root chosen by IsReader is the
                    // source.
                    CollectImportSettings("", 
                        selimport_wiz3_destination.contentPanel.ImportPath, 
                        selimport_wiz2_settings.contentPanel, 
                        PDFSettings.SettingRoot(selimport_wiz2_settings.IsReader),
                        selimport_wiz2_settings.IsReader);
                    // An empty destination afterwards counts as failure: the bare Exception is
                    // caught below and shown with its default message. A destination that does not
                    // exist makes GetDirectories throw DirectoryNotFoundException, which ends in
                    // the same error box.
                    DirectoryInfo d = new DirectoryInfo(selimport_wiz3_destination.contentPanel.ImportPath);
                    int iNumberOfDirs = d.GetDirectories().Length;
                    if (d.GetFiles().Length == 0 && iNumberOfDirs == 0)
                    {
                        throw new Exception();
                    }

                    // Trailing periods in the success text are trimmed so the colon follows it
                    // directly. The destination path is then shown in quotes after a blank line.
                    string strMessage = string.Format("{0}:\n\n'{1}'",
                        Resource.String_Control_Wizard_CollectSettingSuccess.TrimEnd(new char[] { '.' }),
                        selimport_wiz3_destination.contentPanel.ImportPath);
                    selimport_wiz5_collect.ShowDialog(strMessage);
                    selimport_wiz5_collect.Close();
                }
                catch (Exception ex)
                {
                    // Any exception from collecting or from the emptiness check is shown with its
                    // message under the failed-to-collect text, and it is not rethrown.
                    MessageBox.Show(string.Format("{0}\n\n{1}", Resource.String_Error_FailedToCollectSettings, ex.Message),
                    m_AppTitle.Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Writes the properties read from the UI back into the open package file in place.
        /// </summary>
        private void RibbonButtonSavePackage_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                Save_Property_toMsiPackage(Put_UI_to_PdfProperties(), m_sActualPackageFile);
            }
            finally
            {
                // The finally block restores the normal cursor even when saving throws; the
                // exception itself still propagates to the caller.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Saves to a path the user picks without touching the open package. The current file is
        /// copied to a temporary file, the UI properties are saved into that copy, and the copy
        /// then replaces the chosen target. m_sActualPackageFile still names the original file
        /// afterwards.
        /// </summary>
        private void RibbonButtonSavePackageAs_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.CheckPathExists = true;
            dlg.OverwritePrompt = true;
            dlg.Filter = Resource.String_FileOpenMsi;
            // CheckPathExists and OverwritePrompt make the dialog reject a missing folder and ask
            // before an existing file is replaced. Nothing happens unless the user confirms with
            // OK.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                try
                {
                    // GetTempFileName creates an empty file, and File.Copy without overwrite fails
                    // when its target exists, so that placeholder is deleted first.
                    string sTempFile = Path.GetTempFileName();
                    if (File.Exists(sTempFile))
                    {
                        File.Delete(sTempFile);
                    }
                    File.Copy(m_sActualPackageFile, sTempFile);
                    Save_Property_toMsiPackage(Put_UI_to_PdfProperties(), sTempFile);
                    // File.Move fails when the destination exists, so a file already at the chosen
                    // path is deleted first; File.Delete does nothing if it is absent. If saving
                    // into the copy throws, these two steps never run and the chosen file keeps
                    // its old content.
                    File.Delete(dlg.FileName);
                    File.Move(sTempFile, dlg.FileName);
                }
                finally
                {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Closes the file menu popup, then, only if the user answers Yes, returns the UI to the
        /// company defaults.
        /// </summary>
        private void RibbonButtonResetDefault_Click(object sender, RoutedEventArgs e)
        {
            FileMenuPopup_Flip(false);
            if (MessageBox.Show(Resource.String_ResetPackageQuestion, m_AppTitle.MessageBoxTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // All visibility boxes are unchecked first, then the company default properties
                // are put into the panels. Extra files, additional apps and reasons are cleared
                // separately because they are reset by their own calls.
                CheckVisibilityCheckBoxes(false);
                Put_Property_To_UI(m_CompanyDefaultProperties);

                panelExtraFiles.userControlExtraFiles.ClearAll();
                ClearAdditionalApps();
                panelAppOptions.ResetReasons();

                // send events
                UserControlConnectors_eDocsChangedEventHandlerMethod(null, null);
                // These handlers, like the eDocs one above, are called directly with null sender
                // and args after the defaults are in place. This brings the controls that depend
                // on connector and reader-mode settings in line with the restored values, so none
                // of these handlers may rely on its arguments.
                UserControlConnectors_weldaVoChangedEventHandlerMethod(null, null);
                UserControlConnectors_ReaderModeChangedEventHandlerMethod(null, null);
                UserControlConnectors_LimitedReaderModeChangedEventHandlerMethod(null, null);
            }
        }

        /// <summary>
        /// Sets each per-setting visibility box on the personalization, licensing, general,
        /// integration, behaviour and connector panels to bIsChecked. The language UI panel is
        /// handled by its own ClearAllVisibilityChkBoxes call, which runs whatever bIsChecked is.
        /// </summary>
        void CheckVisibilityCheckBoxes(bool bIsChecked)
        {
            panelPersonalization.ctrl_UserNameEnable.IsChecked = bIsChecked;
            panelPersonalization.ctrl_OrganizationEnable.IsChecked = bIsChecked;

            panelLicensing.ctrl_LicensingEnable.IsChecked = bIsChecked;

            panelPersonalization.ctrl_InstallDirComboEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_DefaultViewerCheckEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_DefaultViewerIECheckEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_LaunchCreateAssistantCheckEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_InstallConverterCheckEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_ShortcutDesktopEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_DeleteUserSettingsEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_CollectUsageDataEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_SetupTypeEnable.IsChecked = bIsChecked;
            panelGeneral.ctrl_HelpEnable.IsChecked = bIsChecked;

            //integration features
            panelIntegration.ctrl_integration_wordEnable.IsChecked = bIsChecked;
            panelIntegration.ctrl_integration_excelEnable.IsChecked = bIsChecked;
            panelIntegration.ctrl_integration_powerpointEnable.IsChecked = bIsChecked;
            panelIntegration.ctrl_integration_outlookEnable.IsChecked = bIsChecked;
            panelIntegration.ctrl_integration_windowsexplorerEnable.IsChecked = bIsChecked;
            panelIntegration.ctrl_integration_internetexplorerEnable.IsChecked = bIsChecked;
            panelIntegration.ctrl_wdsEnable.IsChecked = bIsChecked;

            //behavior
            panelPdfProSettings.ctrl_behaviour_batesEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_autostoreEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_casemapEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_dynamicEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_docusignEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_signdocEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_docusign_trustRCEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_documentcollaborationEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_securityEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_faxEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_filestorageEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_indexingEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_optimizeEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_doccompareEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_redactEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_signandmarkEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_scanInboxEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_digitalsignEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_splitEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_taggingEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_readaloudEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_readingorderEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_clipartEnable.IsChecked = bIsChecked;
            panelPdfProSettings.ctrl_behaviour_rmsEnable.IsChecked = bIsChecked;

            //connectors
            panelConnector.ctrl_connectorEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_boxEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_docushareEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_dropboxEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_EMCDocumentEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_EnterpriseConnectEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_evernoteEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_eDOCSEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_googledriveEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_hptrimEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_weldavoEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_netdocumentEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_onbaseEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_onedriveEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_sharepointEnable.IsChecked = bIsChecked;
            panelConnector.ctrl_connector_worldoxEnable.IsChecked = bIsChecked;

            //languageUI
            panelLanguageUI.ClearAllVisibilityChkBoxes();
        }
    }
}
