/*
 * Drives the ribbon and file-menu actions of the main window: opening a Windows Installer package
 * into the UI, turning the UI state into a transform, applying transforms, and publishing a full
 * copy of the installation media with per-package transforms and ini files. Opening goes through
 * OpenPackages and OpenPackage, which read the package properties into the panels and record
 * m_sActualPackageFile, the trial flag and the default properties. The transform buttons and
 * publishing start from m_sActualPackageFile or from the media root found from it. CreateTransform
 * is shared by the transform button and publishing: it writes the UI state into a temporary copy
 * of a package and has MsiTool record the difference as a transform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using myUserControl;
using obraVan;
using obraVan.Installer;

using CustomizationKit.Properties;
using System.Windows.Shell;
using System.Windows.Threading;
using System.Security.Policy;

namespace CustomizationKit
{
    public partial class MainWindow : Window
    {
		#region Utility methods

		/// <summary>
		/// Saves the current UI state as a standalone transform of the package that was opened.
		/// Extra files, programs launched before or after setup, and setting imports are not
		/// written into the package tables, so they would be lost in a bare transform. The user is
		/// warned first, and Cancel, which is also the default button, aborts.
		/// </summary>
		private void RibbonButtonCreateTransform_Click(object sender, RoutedEventArgs e)
        {
            // True when at least one extra file, one launch-before program or one launch-after
            // program is configured.
            bool bExtraFiles = this.panelExtraFiles.userControlExtraFiles.ItemFiles.Count > 0 || this.panelExtraApps.GetLaunchBeforeApps().Count > 0 || this.panelExtraApps.GetLaunchAfterApps().Count > 0;
            bool bSettings = this.panelSettingImport.ImportMode != UserControlImportSetting.import_mode.NONE;

            if ((bExtraFiles) || (bSettings))
            {
                string sError = "";
                if (bExtraFiles)
                {
                    // AddToListing is called once for each enabled part, so the message names only
                    // those parts, each in quotes.
                    sError = obraVan.StringTool.AddToListing(sError, string.Format("'{0}'", Properties.Resources.String_Control_AddExtraApp));
                }
                if (bSettings)
                {
                    sError = obraVan.StringTool.AddToListing(sError, string.Format("'{0}'", Properties.Resources.String_Control_SettingImport));
                }
                
                if(MessageBox.Show(string.Format(Properties.Resources.String_Error_CreateTransform_NotSaveSome, sError), this.m_AppTitle.MessageBoxTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Cancel)
                {
                    return;
                }
            }
           

            System.Windows.Forms.SaveFileDialog oSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            oSaveFileDialog.CheckPathExists = true;
            oSaveFileDialog.OverwritePrompt = true;
            oSaveFileDialog.Filter = Properties.Resources.String_FileOpenMst;

            // The wait cursor is set only after the dialog closes, and the finally block restores
            // it even if CreateTransform throws.
            if (oSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                try
                {
                    this.CreateTransform(this.m_sActualPackageFile, oSaveFileDialog.FileName);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }

        }

        /// <summary>
        /// Builds a transform that turns packageFile into the package the UI describes. It copies
        /// packageFile to a temp file, writes the UI properties and the control visibility into
        /// that copy, and has MsiTool diff the original against the copy. Returns false either when
        /// MsiTool fails, with no message shown, or when an exception occurs, after a warning box.
        /// Publishing treats false as fatal and adds its own error, so an exception here produces
        /// two messages.
        /// </summary>
        private bool CreateTransform(string packageFile, string transformFile)
        {
            try
            {
                // Copy to a new installer package
				string sTempFile = System.IO.Path.GetTempFileName();
				// GetTempFileName creates an empty file, and File.Copy without overwrite would
				// throw on it, so it is removed first.
				if (File.Exists(sTempFile))
                {
                    File.Delete(sTempFile);
                }
                File.Copy(packageFile, sTempFile);

                // The source package may be read-only, and the copy keeps that attribute, which
                // would block the property and visibility writes below.
                FileTool.RemoveReadOnly(sTempFile);

                // This local is scoped to the try block, so Properties.Resources in the catch
                // below still resolves to the resource class. Moving the declaration out of the
                // try would change what that name refers to.
                List<CustomizationKit.Code.Property> Properties = null;
                // Save to Properties
                Properties = this.Put_UI_to_PdfProperties();

                // Save to package
                this.Save_Property_toMsiPackage(Properties, sTempFile);

                // Save controls
                SaveControlVisibility(sTempFile);

                // Argument order matters: the first path is the unchanged base and the second is
                // the modified copy, so the transform records the changes made by this method.
                MsiTool oMsiTool = new MsiTool();

                // Create transform
                if (!oMsiTool.CreateTransform(packageFile, sTempFile ,transformFile))
                {
                    return false;
                }

                
                // The temp copy is removed only after the transform has been written, because
                // MsiTool reads both packages.
                if (File.Exists(sTempFile))
                {
                    File.Delete(sTempFile);
                }

                
            }
            catch(Exception Ex)
            {
                MessageBox.Show(string.Format("{0} {1}", Properties.Resources.String_Error_TransformCreate, Ex.Message), this.m_AppTitle.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies a transform chosen by the user to a temp copy of the current package and loads
        /// that copy into the UI. OpenPackage is called with bChangeActual false, so
        /// m_sActualPackageFile still points at the original package. Because of that, later
        /// transforms are still made against the untouched original. The default properties, recent
        /// files and extra files are also left as they were.
        /// </summary>
        private void RibbonButtonLoadTransform_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog oOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            oOpenFileDialog.Filter = Properties.Resources.String_FileOpenMst;
            oOpenFileDialog.CheckFileExists = true;
            oOpenFileDialog.Multiselect = false;
            
            if (oOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                    MsiTool oMsiTool = new MsiTool();

                    // Copy to a new installer package
                    string sTempFile = System.IO.Path.GetTempFileName();
                    if (File.Exists(sTempFile))
                    {
                        File.Delete(sTempFile);
                    }
                    File.Copy(this.m_sActualPackageFile, sTempFile);
                    // Clearing all attributes, read-only included, lets ApplyTransform write into
                    // the copy.
                    File.SetAttributes(sTempFile, FileAttributes.Normal);

                    oMsiTool.ApplyTransform(sTempFile, oOpenFileDialog.FileName);

                    this.OpenPackage(sTempFile, false);

                }
                catch (Exception Ex)
                {
                    MessageBox.Show(string.Format("{0} {1}", Properties.Resources.String_Error_TransformLoad, Ex.Message), this.m_AppTitle.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Resets the window to the no-package state: hides the file menu, marks no package loaded,
        /// clears the tree selection and the reasons list, and restores the default title.
        /// </summary>
        private void RibbonButtonClosePackage_Click(object sender, RoutedEventArgs e)
        {
            this.FileMenuPopup_Flip(false);

            this.SetPackageLoaded(false);

            // The cast assumes every navigation entry is a TreeViewItem; a null selection is
            // skipped.
            if (treeViewNavigation.SelectedItem != null) {
                ((TreeViewItem)this.treeViewNavigation.SelectedItem).IsSelected = false;
            }

            this.panelAppOptions.ClearReasons();

            this.Title = this.m_AppTitle.Reset();
            
        }

        private void RibbonButtonCloseApp_Click(object sender, RoutedEventArgs e)
        {
            this.FileMenuPopup_Flip(false);
            // Reuses the close-package reset so the UI is cleared before the application shuts
            // down.
            this.RibbonButtonClosePackage_Click(sender, e);
           
            App.Current.Shutdown();
        }

        private void RibbonButtonAbout_Click(object sender, RoutedEventArgs e)
        {
            this.FileMenuPopup_Flip(false);
            WindowAbout oWindowAbout = new WindowAbout();
            oWindowAbout.Owner = this;
            oWindowAbout.ShowDialog();
        }

        private void RibbonButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            CustomizationKit.Code.GuideLauncher.LaunchGuide();
        }
        /// <summary>
        /// Publishes a customized copy of the installation media. It first checks the licensing
        /// inputs, then asks which packages to save and where to put them. It copies the media root
        /// into the target, and for each selected package it writes a transform, records it in
        /// setup.ini, and writes the extra-file, import and security-reason ini files. With the
        /// Intune option the copy goes to a staging folder, is packaged by Tools.Intune and then
        /// deleted. The checks run only for non-trial, non-NFR builds.
        /// </summary>
        private void RibbonButtonExportPackage_Click(object sender, RoutedEventArgs e)
        {
            this.FileMenuPopup_Flip(false);

            PackagesPDF oPackagesPDF = new PackagesPDF(m_sActualPackageFile);

            List<string> SelectedList = new List<string>();

            // Stops publishing when no serial number is entered while licensing is enabled, the
            // serial number is hidden or the minimal UI is on. The stop happens only when
            // serial-number licensing is the chosen mode. With minimal UI the message adds why the
            // field matters.
            if (!this.m_bTrial && !oPackagesPDF.Package64.IsNFRBuild && this.panelLicensing.SerialNumber == "")
            {
                if (panelLicensing.ctrl_LicensingEnable.IsChecked == true || panelLicensing.HideSerialNumber || panelGeneral.MinimalUI)
                {
                    if (panelLicensing.LicensingSerialNumber)
                    {
                        string sError = Properties.Resources.String_Error_NoSNEntered;

                        if (panelGeneral.MinimalUI)
                        {
                            sError += "\n\n" + string.Format(Properties.Resources.String_Error_NoSNEntered_ReasonMinimalUI, Properties.Resources.String_General_MinimalUI, Properties.Resources.String_Control_General);
                        }

                        MessageBox.Show(sError, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
            }
            // The same gate for server licensing: both host and port must be non-empty. A hidden
            // serial number does not trigger this check.
            if (!this.m_bTrial && !oPackagesPDF.Package64.IsNFRBuild)
            {
                if (panelLicensing.ctrl_LicensingEnable.IsChecked == true || panelGeneral.MinimalUI)
                {
                    if (panelLicensing.LicensingServer)
                    {
                        if (panelLicensing.HostText == "" || panelLicensing.PortText == "")
                        {
                            string sError = Properties.Resources.String_Error_NoLicInfoEntered;

                            if (panelGeneral.MinimalUI)
                            {
                                sError += "\n\n" + string.Format(Properties.Resources.String_Error_NoLicInfoEntered_ReasonMinimalUI, Properties.Resources.String_General_MinimalUI, Properties.Resources.String_Control_General);
                            }

                            MessageBox.Show(sError, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                    }
                }
            }

            string sTargetLocation = "";

            // The select window gets both package file names, the default processor type and the
            // media root, so it can show what can be saved.
            WindowSave_PackageSelect WindowSave_PackageSelect = new WindowSave_PackageSelect(
                oPackagesPDF.GetPackageFileName(PROCESSOR_TYPE.x32),
                oPackagesPDF.GetPackageFileName(PROCESSOR_TYPE.x64),
                oPackagesPDF.PackageDefaultProcessorType,
                oPackagesPDF.GetMediaRoot()
                );

            // set the owner window for the "WindowSave_PackageSelect" to this window
            WindowSave_PackageSelect.Owner = Window.GetWindow(this);

            WindowSave_PackageSelect.textboxTargetLocation.Text = sTargetLocation;
            WindowSave_PackageSelect.ShowDialog();

            if (WindowSave_PackageSelect.Result == System.Windows.Forms.DialogResult.OK)
            {
                
                sTargetLocation = WindowSave_PackageSelect.textboxTargetLocation.Text;

                if (WindowSave_PackageSelect.SelectedForSave_Intune)
                {
                    // For Intune the media is assembled in a fresh GUID-named subfolder of the
                    // chosen location. That folder is only a staging area and is removed once
                    // packaging ends. For example, C:\Out becomes C:\Out\<guid>, and the Intune
                    // output goes to C:\Out.
                    sTargetLocation = Path.Combine(sTargetLocation, Guid.NewGuid().ToString());
                }

                // Publishing needs at least one bitness; with neither selected the dialog's OK
                // does nothing and no folder is touched.
                if ((!WindowSave_PackageSelect.SelectedForSave_32Bit) && (!WindowSave_PackageSelect.SelectedForSave_64Bit))
                {
                    // Do not save anything
                    return;
                }
                
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // When the target is an existing non-empty folder, its whole content is
                    // deleted before the media is copied in. Anything the user kept there is lost.
                    if (PathTool.IsFolder(sTargetLocation) )
                    {
                        if (!PathTool.IsFolderEmpty(sTargetLocation))
                        {
                            PathTool.DeleteRecursive(sTargetLocation);
                        }
                    }
                    if (!Directory.Exists(sTargetLocation))
                    {
                        Directory.CreateDirectory(sTargetLocation);
                    }

                    // Each top-level folder of the media root is copied recursively. The folder of
                    // a package that was not selected is skipped, so a 32-bit-only publish carries
                    // no 64-bit package folder.
                    List<string> SourceFolders = new List<string>(Directory.EnumerateDirectories(oPackagesPDF.GetMediaRoot()));

                    foreach (string sSourceSubFolder in SourceFolders)
                    {
                        string sSourceSubFolderName = new DirectoryInfo(sSourceSubFolder).Name;

                        string sSourceSubFolderFullName = Path.Combine(oPackagesPDF.GetMediaRoot(), sSourceSubFolderName);
                        string sTargetSubFolderFullName = Path.Combine(sTargetLocation, sSourceSubFolderName);

                        // The skip uses plain string equality. It only matches when
                        // GetPackageFolder returns the path in the same form that Path.Combine
                        // builds from the media root and the folder name.
                        if ((!WindowSave_PackageSelect.SelectedForSave_32Bit) && (sSourceSubFolderFullName == oPackagesPDF.GetPackageFolder(PROCESSOR_TYPE.x32)))
                        {
                            continue;
                        }

                        if ((!WindowSave_PackageSelect.SelectedForSave_64Bit) && (sSourceSubFolderFullName == oPackagesPDF.GetPackageFolder(PROCESSOR_TYPE.x64)))
                        {
                            continue;
                        }

                        PathTool.DirectoryCopy(sSourceSubFolderFullName, sTargetSubFolderFullName, true);

                       
                    }

                    // Top-level files of the media root are copied without overwrite. That works
                    // because the target was emptied or newly created above.
                    List<string> SourceFiles = new List<string>(Directory.EnumerateFiles(oPackagesPDF.GetMediaRoot()));
                    foreach (string sSourceFile in SourceFiles)
                    {
                        string sSourceFileName = new FileInfo(sSourceFile).Name;
                        string sSourceFileFullName = Path.Combine(oPackagesPDF.GetMediaRoot(), sSourceFileName);
                        string sTargetFileFullName = Path.Combine(sTargetLocation, sSourceFileName);
                        File.Copy(sSourceFileFullName, sTargetFileFullName);
                    }

                    // These two tool subfolders are removed from the published copy after the full
                    // copy.
                    if (Directory.Exists(Path.Combine(sTargetLocation,"Tools\\CustomKit")))
                    {
                        PathTool.DeleteRecursive(Path.Combine(sTargetLocation, "Tools\\CustomKit"));
                    }
                    if (Directory.Exists(Path.Combine(sTargetLocation, "Tools\\AD_RMS\\SharePoint")))
                    {
                        PathTool.DeleteRecursive(Path.Combine(sTargetLocation, "Tools\\AD_RMS\\SharePoint"));
                    }

                    // Works out where the selected package sits inside the published copy. When a
                    // setup config exists, the package stays in a subfolder named after its source
                    // directory; otherwise it sits at the root. For example, media\x64\pkg.msi
                    // becomes Target\x64\pkg.msi in the first case and Target\pkg.msi in the
                    // second.
                    if (WindowSave_PackageSelect.SelectedForSave_32Bit)
                    {
                        string sPackageFile = "";

                        if (oPackagesPDF.SetupConfigExists())
                        {
                            sPackageFile = System.IO.Path.Combine(sTargetLocation, new System.IO.FileInfo(oPackagesPDF.GetPackageFileName(PROCESSOR_TYPE.x32)).Directory.Name, new System.IO.FileInfo(oPackagesPDF.GetPackageFileName(PROCESSOR_TYPE.x32)).Name);
                        }
                        else
                        {
                            sPackageFile = System.IO.Path.Combine(sTargetLocation, new System.IO.FileInfo(oPackagesPDF.GetPackageFileName(PROCESSOR_TYPE.x32)).Name);
                        }
                        SelectedList.Add(sPackageFile);
                    }
                    if (WindowSave_PackageSelect.SelectedForSave_64Bit)
                    {
                        string sPackageFile = "";

                        if (oPackagesPDF.SetupConfigExists())
                        {
                            sPackageFile = System.IO.Path.Combine(sTargetLocation, new System.IO.FileInfo(oPackagesPDF.GetPackageFileName(PROCESSOR_TYPE.x64)).Directory.Name, new System.IO.FileInfo(oPackagesPDF.GetPackageFileName(PROCESSOR_TYPE.x64)).Name);
                        }
                        else
                        {
                            sPackageFile = System.IO.Path.Combine(sTargetLocation, new System.IO.FileInfo(oPackagesPDF.GetPackageFileName(PROCESSOR_TYPE.x64)).Name);
                        }

                        SelectedList.Add(sPackageFile);
                    }

                    // Each package path here points into the published copy, so transforms and ini
                    // files are written beside the copied packages and the media root is left
                    // unchanged.
                    foreach (string sSelectedPackageFile in SelectedList)
                    {
                        PackagePDF oPackagePDF = new PackagePDF(sSelectedPackageFile);

                        // * Create a transform and write it to the setup.ini
                        string sTransformFile = oPackagePDF.GetDefaultTransformFullName();
                        // A transform left over from the copied media is cleared of read-only and
                        // deleted so the new one can be written at the same path.
                        if (File.Exists(sTransformFile))
                        {
                            FileTool.RemoveReadOnly(sTransformFile);
                            File.Delete(sTransformFile);
                        }
                        // The copied package is both the transform base and the reference copy.
                        // The transform therefore describes the UI changes relative to the package
                        // as shipped.
                        if (!this.CreateTransform(sSelectedPackageFile, sTransformFile))
                        {
                            throw new Exception(Properties.Resources.String_Error_TransformCreate);
                        }
                        // setup.ini is updated only after the transform file exists, so it never
                        // names a transform that was not created.
                        this.Write_Transform_To_SetupIni(oPackagePDF.GetSetupIniFullName(), sTransformFile);

                        this.Save_AdditionalFiles_fromUI_toIni(oPackagePDF.GetExtraFilesIniFullName());
                        // The import settings writer is told whether the package is the Reader
                        // edition.
                        this.Save_ImportSettings_fromUI_toIni(oPackagePDF.GetSettingImportIniFullName(), oPackagePDF.IsReader);
                        this.Save_AdditionalFiles_Reasons(oPackagePDF.GetSecuritySettingFilesIniFullName());
                    }

                    // The programs run before and after the installation belong to the media's
                    // setup.xml, which all packages share.
                    this.Save_AdditionalApps(sTargetLocation);
                    
                    // Runs the Intune packaging tool once for each selected package, using the
                    // folder that holds that package as input.
                    if (WindowSave_PackageSelect.SelectedForSave_Intune)
                    {
                        Tools.Intune oIntune = new Tools.Intune(WindowSave_PackageSelect.textboxIntuneToolLocation.Text);
                        foreach (string sSelectedPackageFile in SelectedList)
                        {
                            try
                            {
                                string sSourceFolder = Path.GetDirectoryName(sSelectedPackageFile);

                                string sIntuneOutputFolder = WindowSave_PackageSelect.textboxTargetLocation.Text;

                                // With both bitnesses, each package gets its own output subfolder
                                // named after its source folder, so the two outputs do not
                                // collide. With one bitness the output goes straight into the
                                // chosen location.
                                if(WindowSave_PackageSelect.SelectedForSave_64Bit && WindowSave_PackageSelect.SelectedForSave_32Bit)
                                {
                                    string sFolderName = Path.GetFileName(sSourceFolder);
                                    sIntuneOutputFolder = Path.Combine(WindowSave_PackageSelect.textboxTargetLocation.Text, sFolderName);
                                }

                                oIntune.MakePackage(
                                    sSourceFolder,
                                    sIntuneOutputFolder
                                );


                                // The product code is read from the published copy. It fills the
                                // uninstall command template and the PackageCode line of
                                // intune-setup.txt.
                                string sMsiProductCode = PackagePDF.GetProductCode(sSelectedPackageFile);

                                System.IO.File.WriteAllLines(Path.Combine(sIntuneOutputFolder, "intune-setup.txt"), new string[] {
                                    string.Format("Install string: {0}", Tools.Intune.InstallString),
                                    string.Format("Uninstall string: {0}", string.Format(Tools.Intune.UninstallStringTemplate, sMsiProductCode)),
                                    string.Format("PackageCode: {0}", sMsiProductCode)
                                });
                            }
                            catch
                            {
                                // On any failure the staging folder is removed before the
                                // exception moves on to the outer handler, which reports it.
                                PathTool.DeleteRecursive(sTargetLocation);
                                throw;
                            }
                        }
                        
                        // After all packages are wrapped, the staging copy of the media is
                        // deleted; only the Intune output stays.
                        PathTool.DeleteRecursive(sTargetLocation);
                    }

                }
                catch (Exception Ex)
                {
                    // The cursor is reset before the error box so the box is not shown with a wait
                    // cursor. Returning here skips the success message.
                    Mouse.OverrideCursor = null;

                    MessageBox.Show(string.Format("{0}\n\r\n\r{1}", Ex.Message, Properties.Resources.String_Error_FailedToPublish), WindowSave_PackageSelect.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                Mouse.OverrideCursor = null;
                
                // Success reporting: Intune publishing opens a summary of install and uninstall
                // strings, and other publishing shows the target path. Errors while building the
                // summary are swallowed.
                if (WindowSave_PackageSelect.SelectedForSave_Intune)
                {
                    try
                    {
                        string sProductCode_32 = string.Empty;
                        string sProductCode_64 = string.Empty;

                        if (WindowSave_PackageSelect.SelectedForSave_32Bit)
                        {
                            // These product codes come from the packages under the original media
                            // root, not from the published copies. A missing package gives null,
                            // which string.Format renders as empty text in the uninstall string.
                            sProductCode_32 = oPackagesPDF?.Package32?.GetProductCode();
                        }

                        if (WindowSave_PackageSelect.SelectedForSave_64Bit)
                        {
                            sProductCode_64 = oPackagesPDF?.Package64?.GetProductCode();
                        }

                        WindowIntuneSetupInfo WindowIntuneSetupInfo = new WindowIntuneSetupInfo();

                        WindowIntuneSetupInfo.DestFolder = WindowSave_PackageSelect.textboxTargetLocation.Text;
                        WindowIntuneSetupInfo.Title = WindowSave_PackageSelect.Title;

                        if (WindowSave_PackageSelect.SelectedForSave_32Bit)
                        {
                            WindowIntuneSetupInfo.Package32InstallString = Tools.Intune.InstallString;
                            WindowIntuneSetupInfo.Package32UninstallString = string.Format(Tools.Intune.UninstallStringTemplate, sProductCode_32);
                            
                        }

                        if (WindowSave_PackageSelect.SelectedForSave_64Bit)
                        {
                            WindowIntuneSetupInfo.Package64InstallString = Tools.Intune.InstallString;
                            WindowIntuneSetupInfo.Package64UninstallString = string.Format(Tools.Intune.UninstallStringTemplate, sProductCode_64);
                        }

                        WindowIntuneSetupInfo.Owner = Window.GetWindow(this);
                        WindowIntuneSetupInfo.ShowDialog();
                           

                        

                    }
                    catch
                    {

                    }
                }
                else
                {
                    MessageBox.Show(string.Format("{0} {1}", Properties.Resources.String_Msg_PublishSuccess, WindowSave_PackageSelect.textboxTargetLocation.Text), WindowSave_PackageSelect.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                
            }
        }

        /// <summary>
        /// Runs a four-page wizard (intro, source, destination, summary) and then applies a
        /// transform to a copy of a base package. This works on files picked in the wizard, not on
        /// the package currently open.
        /// </summary>
        private void ribbonButtonApplyTrnWizard_Click(object sender, RoutedEventArgs e)
        {
            WizardWindow_Summary Window0 = new WizardWindow_Summary();
            Window0.SetTitle(Properties.Resources.String_Control_ApplyTransform, "");
            Window0.SetMessage(Properties.Resources.String_ApplyTransform_MainDescription);

            // Back is disabled on the first page because there is nothing before it.
            Window0.buttonPanel.ButtonBack_IsEnabled = false;

            WizardWindow_ApplyTransform_Source Window1 = new WizardWindow_ApplyTransform_Source();
            WizardWindow_ApplyTransform_Destination Window2 = new WizardWindow_ApplyTransform_Destination();
            WizardWindow_Summary Window3 = new WizardWindow_Summary();
            WizardWindow_Final Window4 = new WizardWindow_Final();

            // The final page is not part of the navigation list; it is shown only after the
            // transform succeeds.
            Window4.Owner = Window.GetWindow(this);

            List<WizardWindowBase> WindowsList = new List<WizardWindowBase>();
            WindowsList.Add(Window0);
            WindowsList.Add(Window1);
            WindowsList.Add(Window2);
            WindowsList.Add(Window3);

            foreach (WizardWindowBase oWizardWindow in WindowsList)
            {
                oWizardWindow.Owner = Window.GetWindow(this);
            }

            // Index-based navigation: NEXT moves forward, BACK moves back with a floor of zero,
            // and CANCEL ends the loop. For example, NEXT on the summary page (index 3) makes i
            // equal 4, which equals Count, so the loop breaks with eRes still NEXT.
            int i = 0;
            WizardWindowBase.WizardWindowResult eRes;
            do
            {
                // The summary text is rebuilt each time the page is reached, so it reflects edits
                // made after going back.
                if (WindowsList[i] == Window3)
                {
                    Window3.SetMessage(string.Format("{0}\n{1}\n\n{2}\n{3}\n\n{4}\n{5}", Properties.Resources.String_Control_Wizard_BasePackage, Window1.contentPanel.BasePackage, Properties.Resources.String_Control_Wizard_TransformFile, Window1.contentPanel.Transform, Properties.Resources.String_Control_Wizard_TargetPackage, Window2.contentPanel.BasePackage));
                }

                WindowsList[i].ShowDialog();

                eRes = WindowsList[i].Result;

                if (eRes == WizardWindowBase.WizardWindowResult.BACK)
                {
                    i = (i != 0) ? i - 1 : i;
                }

                if (eRes == WizardWindowBase.WizardWindowResult.NEXT)
                {
                    i = (i != WindowsList.Count) ? i + 1 : i;
                }

                if ((eRes == WizardWindowBase.WizardWindowResult.NEXT) && (i >= WindowsList.Count))
                {
                    break;
                }

            } while (eRes != WizardWindowBase.WizardWindowResult.CANCEL);

            // Every wizard page is closed whatever the outcome, so the pages do not stay open
            // after the wizard ends.
            foreach (WizardWindowBase Window in WindowsList)
            {
                Window.Close();
            }

            // Only a completed wizard (NEXT) does any work; CANCEL falls through the switch with
            // no action.
            switch (eRes)
            {
                case WizardWindowBase.WizardWindowResult.NEXT:
                    {
                        try
                        {
                            // The target is deleted first because File.Copy without overwrite
                            // fails on an existing file. If the source and destination are the
                            // same path, the file is deleted before it is copied.
                            if (File.Exists(Window2.contentPanel.BasePackage))
                            {
                                File.Delete(Window2.contentPanel.BasePackage);
                            }
                            File.Copy(Window1.contentPanel.BasePackage, Window2.contentPanel.BasePackage);

                            MsiTool oMsiTool = new MsiTool();
                            oMsiTool.ApplyTransform(Window2.contentPanel.BasePackage, Window1.contentPanel.Transform);

                            // A missing result file is turned into an exception, so it ends in the
                            // same failure message as any other error.
                            if (!File.Exists(Window2.contentPanel.BasePackage))
                            {
                                throw new Exception();
                            }

                            // Trailing periods are trimmed from the resource text before the colon
                            // is added. For example, "Transform applied." becomes "Transform
                            // applied:" followed by the quoted path.
                            string sRes = string.Format("{0}:\n\n'{1}'", Properties.Resources.String_Control_Wizard_ApplyTransformSuccess.TrimEnd('.'), Window2.contentPanel.BasePackage);

                            Window4.ShowDialog(sRes);
                            Window4.Close();

                        }
                        catch
                        {
                            MessageBox.Show(Properties.Resources.String_Error_FailedToSavePackage, this.m_AppTitle.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens a package chosen in a file dialog. The wait cursor is cleared in finally.
        /// Exceptions from OpenPackages are swallowed, because OpenPackage reports its own
        /// failures.
        /// </summary>
        private void RibbonButtonOpenPackage_Click(object sender, RoutedEventArgs e)
        {
            this.FileMenuPopup_Flip(false);

            System.Windows.Forms.OpenFileDialog oOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            oOpenFileDialog.Filter = Properties.Resources.String_FileOpenMsi;
            oOpenFileDialog.CheckFileExists = true;
            oOpenFileDialog.Multiselect = false;
            oOpenFileDialog.Title = Properties.Resources.String_OpenWindow_OpenPdfTitle;

            if (oOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                try{
                
                    this.OpenPackages(oOpenFileDialog.FileName);
                }
                catch
                {

                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        private void ribbonButtonOpenAIService_Click(object sender, RoutedEventArgs e)
        {
            this.FileMenuPopup_Flip(false);

            WindowOpenAI WindowOpenAI = new WindowOpenAI();

            // Set the owner window
            WindowOpenAI.Owner = this;

            WindowOpenAI.ShowDialog();
        }

        /// <summary>
        /// The entry point for opening a package as the working package. The language panel and the
        /// app-options file name are set before the load, and the load is run with bChangeActual
        /// true.
        /// </summary>
        private void OpenPackages(string msiPdfFileName)
        {
            this.panelLanguageUI.Init(msiPdfFileName);
            this.panelAppOptions.LoadedPackageFileName = msiPdfFileName;
            this.OpenPackage(msiPdfFileName, true);
        }
        /// <summary>
        /// Loads a package into the UI and returns whether it succeeded. It checks that the file
        /// exists, is supported and is not already modified, unless the user accepts a modified
        /// one. It then reads the properties into the panels and refreshes the dependent
        /// visibility. With bChangeActual true, the package also becomes the working package:
        /// default properties, extra files and apps, m_sActualPackageFile, recent files and title
        /// are all reset from it.
        /// </summary>
        private bool OpenPackage(string packageFile, bool bChangeActual)
        {
            bool bRetVal = false;
            try
            {
                if (!File.Exists(packageFile))
                {
                    MessageBox.Show(string.Format(Properties.Resources.String_Error_FileNotExist, packageFile), this.m_AppTitle.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (!CustomizationKit.Code.PDFSettings.IsSupportedPackageFile(packageFile))
                {
                    MessageBox.Show(string.Format(Properties.Resources.String_Error_NotSupported, packageFile), this.m_AppTitle.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    PackagePDF oPackagePDF = new PackagePDF(packageFile);

                    // A package that already carries changes prompts the user; Cancel is the
                    // default and returns false before anything in the UI changes.
                    if ((oPackagePDF.IsPackageModified()) && (MessageBox.Show(string.Format(CustomizationKit.Properties.Resources.String_Error_OpenedPackageModified, packageFile), this.m_AppTitle.MessageBoxTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Cancel) )
                    {
                        return false;
                    }

                    // Set before the UI is filled, and cleared after the try/catch, so it is also
                    // cleared when loading throws. The early return above happens before it is
                    // set.
                    this.OpenPackageInProgress = true;
                    this.panelSettingImport.isReader = oPackagePDF.IsReader;

                    // Clear everything
                    List<CustomizationKit.Code.Property> Properties = this.Load_fromMsiPackage_to_Property(packageFile);
                    this.Put_Property_To_UI(Properties);

                    LoadControlVisibility(packageFile);

                    if (bChangeActual) {
                        // A separate copy of the loaded properties is kept as the baseline. Later
                        // edits to the UI properties therefore do not change the defaults.
                        this.m_CompanyDefaultProperties = CustomizationKit.Code.Property.Clone(Properties);
                    }

                    if (bChangeActual)
                    {
                        // Clear extra apps
                        this.panelExtraFiles.userControlExtraFiles.ClearAll();
                        this.ClearAdditionalApps();
                    }
                    this.SetPackageLoaded(true);
                    if (bChangeActual) {
                        this.m_sActualPackageFile = packageFile;
                    }

                    MsiTool oMsiTool = new MsiTool();
                    // The database is opened read-only just to read ITISTRIAL. Only the value "1"
                    // marks a trial. If the open fails, m_bTrial keeps its previous value.
                    IntPtr hDatabase = oMsiTool.OpenDatabase(packageFile, MSI_DEFINES.MSIDBOPEN_READONLY);
                    if (hDatabase != IntPtr.Zero)
                    {
                        string sIsTrial = oMsiTool.GetProperty(hDatabase, "ITISTRIAL");

                        this.m_bTrial = sIsTrial == "1" ? true : false;
                        oMsiTool.CloseDatabase(hDatabase);
                    }

                    // Selecting the first navigation item shows its panel after loading.
                    if ((this.treeViewNavigation.HasItems) && (this.treeViewNavigation.Items[0] != null)){
                        ((TreeViewItem)this.treeViewNavigation.Items[0]).IsSelected = true;
                    }
                   

                    if (bChangeActual) {
                        this.userCtrl_RecentFiles.Add(Path.GetFileName(packageFile), Path.GetDirectoryName(packageFile), false);
                    }
                    if (bChangeActual) {
                        this.Title = this.m_AppTitle.Modify(Path.GetFileName(packageFile));
                    }
                    // Reasons and the handlers below run after the properties are in the UI,
                    // because they read the loaded state. The handlers are called with null sender
                    // and args only to recompute which fields and checkboxes are visible.
                    this.LoadDefaultReasons();

                    // fix the visibility of additional fields and checkboxes due to files opened
                    this.UserControlConnectors_eDocsChangedEventHandlerMethod(null,null);
                    this.UserControlConnectors_weldaVoChangedEventHandlerMethod(null,null);

                    // Reader packages get their non-Reader settings disabled; other packages
                    // instead have the two reader-mode handlers re-run.
                    this.panelSettingImport.AppType = oPackagePDF.IsReader ? UserControlImportSetting.PdfAppType.Reader : UserControlImportSetting.PdfAppType.Pro;
                    if (!oPackagePDF.IsReader)
                    {
                        // fix the non-Reader visibility of additional fields and checkboxes due to opened msi
                        this.UserControlConnectors_ReaderModeChangedEventHandlerMethod(null,null);
                        this.UserControlConnectors_LimitedReaderModeChangedEventHandlerMethod(null,null);
                    }
                    else
                    {
                        // Because BT_8698 disable specific settings visibility for Reader installation
                        this.DisableNonReaderSettings();
                    }

                    bRetVal = true;
                }
            }
            catch 
            {
                MessageBox.Show(string.Format(Properties.Resources.String_Error_OpenFailed, packageFile), this.m_AppTitle.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            this.OpenPackageInProgress = false;
            return bRetVal;
        }

        #region Drag&Drop
        /// <summary>
        /// Only the first dropped file is used, and only when it has an .msi extension; it is
        /// opened with a wait cursor that the finally block restores.
        /// </summary>
        private void xMainRibbonWindow_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Note that you can have more than one file.
                string[] files = e.Data.GetData(DataFormats.FileDrop, true) as string[];

                // Assuming you have one file that you care about,
                // pass it off to whatever handling code you have defined.
                if ((files != null) && (files.Length > 0))
                {
                    if (this.IsSupportedDragAndDropFile(files[0]))
                    {
                        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        try
                        {
                            this.OpenPackages(files[0]);
                        }
                        finally
                        {
                            Mouse.OverrideCursor = null;
                        }
                    }
                    else
                    {
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Matches the extension without regard to case, so "Setup.MSI" is accepted and "setup.mst"
        /// is not; the file contents are not looked at.
        /// </summary>
        private bool IsSupportedDragAndDropFile(string filename)
        {
            System.IO.FileInfo oFileInfo = new FileInfo(filename);
            if (string.Equals(oFileInfo.Extension, ".msi", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        private void xMainRibbonWindow_DragEnter(object sender, DragEventArgs e)
        {
            DragAndDropAll(sender, e);
        }

        private void xMainRibbonWindow_DragLeave(object sender, DragEventArgs e)
        {
            DragAndDropAll(sender, e);
        }

        private void xMainRibbonWindow_DragOver(object sender, DragEventArgs e)
        {            
            DragAndDropAll(sender, e);
        }

        /// <summary>
        /// Shared by enter, over and leave. It shows a copy cursor only when the first dragged file
        /// is an .msi and shows none otherwise. It marks the event handled so the choice is not
        /// overridden.
        /// </summary>
        private void DragAndDropAll(Object sender, DragEventArgs e)
        {
            DragDropEffects ddEffect = DragDropEffects.None;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Note that you can have more than one file.
                string[] files = e.Data.GetData(DataFormats.FileDrop, true) as string[];

                // Assuming you have one file that you care about,
                // pass it off to whatever handling code you have defined.
                if ((files != null) && (files.Length > 0))
                {
                    if (this.IsSupportedDragAndDropFile(files[0]))
                    {
                        // We can copy
                        ddEffect = DragDropEffects.Copy;
                    }
                }
            }

            e.Effects = ddEffect;
            e.Handled = true;
        }
        #endregion Drag&Drop

        #endregion Utility methods

        #region OnClick/OnUndoChange methods

        #region File button
        /// <summary>
        /// Both file-menu buttons pass null to FileMenuPopup_Flip, while the action handlers pass
        /// false before they run.
        /// </summary>
        private void FileButton_Click(object sender, RoutedEventArgs e)
        {
            this.FileMenuPopup_Flip(null);
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            this.FileMenuPopup_Flip(null);
        }

        #endregion File button

        #region openPackage
        /// <summary>
        /// The open command's availability follows the _openpackageCanExecute field; marking the
        /// event handled stops further routing.
        /// </summary>
        private void OpenPackage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this._openpackageCanExecute;
            e.Handled = true;
        }

        /// <summary>
        /// The command runs the same code as the ribbon open button.
        /// </summary>
        private void OpenPackage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.RibbonButtonOpenPackage_Click(sender, e);
        }
        #endregion openPackage

        #endregion OnClick/OnUndoChange methods

    }
}
