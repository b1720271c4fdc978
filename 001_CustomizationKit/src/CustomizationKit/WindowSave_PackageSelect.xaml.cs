/*
 * A save dialog collects which architecture packages to write (32-bit, 64-bit), whether to also
 * run the Intune tool and where it lives, and a target folder. The constructor seeds the
 * checkboxes from the package paths it receives and fills the tool path from settings or a
 * default. Click and text-change handlers keep the OK button state and the tool warning in step
 * with the controls. OK validates the target folder before setting Result and closing. The caller
 * then reads Result and the SelectedForSave_* properties.
 */
using CustomizationKit.Properties;
using CustomizationKit.Tools;
using Microsoft.WindowsAPICodePack.Dialogs;
using obraVan;
using System;

using System.Diagnostics;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using obraVan.Installer;




namespace CustomizationKit
{
    public partial class WindowSave_PackageSelect : Window
    {
        double Panel_ItuneWarningHeight = 0.0;

        //Public Vars
        public System.Windows.Forms.DialogResult Result;

        string m_originalPackageRoot = "";

        public WindowSave_PackageSelect(string FullPath_32bitPackage, string FullPath_64bitPackage, PROCESSOR_TYPE InitialPackageType, string originalPackageRoot)
        {
            // InitializeComponent must run first because every later step reads or writes XAML
            // controls. Setting IsChecked from code does not raise Click, so the checkbox Click
            // handlers do not refresh the OK state for the assignments below.
            this.InitializeComponent();

            //Initialize OK button enabled conditions
            this.SetOkButtonEnabled();

            //Disable Intune Setup
            checkBoxIntuneSetup.IsChecked = false;

            //Check each architecture whose package path is given
            checkBox32bitSetup.IsChecked = FullPath_32bitPackage != null && FullPath_32bitPackage != "";
            checkBox64bitSetup.IsChecked = FullPath_64bitPackage != null && FullPath_64bitPackage != ""; ;

            checkBoxIntuneSetup.IsEnabled = true;
            // A checkbox can be toggled only when its package path was supplied. An architecture
            // without a package stays unchecked and disabled, so it can never be chosen for
            // saving.
            checkBox32bitSetup.IsEnabled = checkBox32bitSetup.IsChecked == true;
            checkBox64bitSetup.IsEnabled = checkBox64bitSetup.IsChecked == true;

            // If both checkboxes are enable and the initial packageRoot is 32 bits, display INFO text.
            // Do the same thing if the initial packageRoot is 64 bits
            if (checkBox32bitSetup.IsEnabled && checkBox64bitSetup.IsEnabled)
            {
                // Example: both paths given and InitialPackageType is x64, so only the 64-bit row
                // shows the opened-info text. Any other type value leaves both rows without extra
                // text.
                if (InitialPackageType == PROCESSOR_TYPE.x32)
                {
                    this.ExtraInfo_32bit = Properties.Resources.String_SavePackageSelect_OpenedInfo;
                }
                else if(InitialPackageType== PROCESSOR_TYPE.x64)
                {
                    this.ExtraInfo_64bit = Properties.Resources.String_SavePackageSelect_OpenedInfo;
                }
            }

            // Kept for okButton_Click, which refuses any target folder located inside this root.
            m_originalPackageRoot = originalPackageRoot;

            IntuneSetupPanel.IsEnabled = checkBoxIntuneSetup.IsChecked == true;

            string intuneDefaultPath = new Intune("").DefaultIntuneToolPath();
            // Traced cases: a null setting gives the default path. An empty setting with the
            // default file present also gives the default. An empty setting with no default file
            // leaves the box empty. Any non-empty stored value is used as is.
            if (Settings.Default._intuneTool == null || (Settings.Default._intuneTool == "" && System.IO.File.Exists(intuneDefaultPath)))
            {
                //Set Default Location
                textboxIntuneToolLocation.Text = intuneDefaultPath;
            }
            else
            {
                textboxIntuneToolLocation.Text = Settings.Default._intuneTool;
            }

            // The Intune checkbox was just cleared, so this call hides the warning panel and sets
            // its height to zero.
            this.SetIntuneWarningVisible(); 
        }




        /// <summary>
        /// Write-only: the text is pushed straight into its TextBlock and never read back.
        /// </summary>
        string ExtraInfo_32bit 
        {
            //Only Setter allowed (info is write only)
            set
            {
                this.textBlock32bitExtraInfo.Text = value;
            }
        }

        string ExtraInfo_64bit
        {
            //Only Setter allowed (info is write only)
            set
            {
                this.textBlock64bitExtraInfo.Text = value;
            }
        }


        /// <summary>
        /// IsChecked is a nullable bool; comparing with true maps both false and the indeterminate
        /// null to false.
        /// </summary>
        public bool SelectedForSave_Intune
        {
            get
            {
                return this.checkBoxIntuneSetup.IsChecked == true;
            }
            set
            {
                this.checkBoxIntuneSetup.IsChecked = value;
            }
        }

        public bool SelectedForSave_32Bit
        {
            get
            {
                return this.checkBox32bitSetup.IsChecked == true;
            }
            set
            {
                this.checkBox32bitSetup.IsChecked = value;
            }
        }


        public bool SelectedForSave_64Bit
        {
            get
            {
                return this.checkBox64bitSetup.IsChecked == true;
            }
            set
            {
                this.checkBox64bitSetup.IsChecked = value;
            }
        }




        /// <summary>
        /// Event to manage click on OK button
        /// It validates the target location and closes the window with an OK result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Stored before any validation, so the tool path is kept even when a check below
            // returns early.
            Settings.Default._intuneTool = textboxIntuneToolLocation.Text;

            if (textboxTargetLocation.Text == "")
            {
                MessageBox.Show(Properties.Resources.String_Error_Invalid_Directory, this.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Leaves exactly one trailing separator. Example: "D:\Out\\" and "D:\Out" both become
            // "D:\Out\", which the prefix test below relies on.
            textboxTargetLocation.Text = textboxTargetLocation.Text.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            // Both sides end in a separator, so root "C:\Pkg\" rejects "C:\Pkg\" and "C:\Pkg\sub\"
            // but accepts "C:\Pkg2\". Position 0 means the target starts with the root.
            if (textboxTargetLocation.Text.IndexOf(m_originalPackageRoot.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar) == 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.String_Error_PublishSource, this.textboxTargetLocation.Text), this.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Writeability is checked before emptiness, so an unwritable folder fails here without
            // the overwrite prompt.
            if (PathTool.IsFolder_Writeable(textboxTargetLocation.Text) == false)
            {
                string Caption = Properties.Resources.String_NoPermission_Title;
                string Message = Properties.Resources.String_NoPermission_Message;
                MessageBox.Show(Message, Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // An existing, non-empty folder needs an explicit Yes. Answering No returns and leaves
            // the dialog open for another choice.
            if (PathTool.IsFolder(textboxTargetLocation.Text) && !PathTool.IsFolderEmpty(textboxTargetLocation.Text))
            {
                if (MessageBox.Show(Properties.Resources.String_Error_TargetDeleted, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // The caller reads this field after the window closes to decide whether to save.
            Result = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }



        /// <summary>
        /// Event managing click on cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = System.Windows.Forms.DialogResult.Cancel;
        }



        /// <summary>
        /// Event managing click on location browse button
        /// Launch a Folder Picker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void buttonBrowseLocation_Click(object sender, RoutedEventArgs e)
        {

            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            // The picker starts in the current folder only when that text names an existing
            // directory.
            if (Directory.Exists(textboxTargetLocation.Text))
            {
                dialog.InitialDirectory = this.textboxTargetLocation.Text;
            }

            dialog.Title = Properties.Resources.String_Select_Folder;
            dialog.IsFolderPicker = true;

            // With IsFolderPicker set, FileName holds the chosen folder path.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                textboxTargetLocation.Text = dialog.FileName;
            }
        }


        void textboxTargetLocation_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.SetOkButtonEnabled();
        }


        void checkBox32bitSetup_Click(object sender, RoutedEventArgs e)
        {
            this.SetOkButtonEnabled();
        }


        void checkBox64bitSetup_Click(object sender, RoutedEventArgs e)
        {
            this.SetOkButtonEnabled();
        }

        /// <summary>
        /// OK needs a non-empty target, at least one architecture checked, and, when Intune is
        /// checked, a non-empty tool path. Example: target "D:\Out", 64-bit checked, Intune
        /// checked, tool path empty gives false.
        /// </summary>
        void SetOkButtonEnabled()
        {
            bool isTargetLocationOk = textboxTargetLocation.Text != "";

            bool isPackageSelected = checkBox32bitSetup.IsChecked == true || checkBox64bitSetup.IsChecked == true;

            bool intuneToolPathOk = true;
            // The branch is entered for true and for null; null then fails the == true test, so an
            // indeterminate Intune box also disables OK.
            if (checkBoxIntuneSetup.IsChecked != false)
            {
                intuneToolPathOk = checkBoxIntuneSetup.IsChecked == true && textboxIntuneToolLocation.Text != "";
            }


            bool result = intuneToolPathOk && isPackageSelected && isTargetLocationOk;

            okButton.IsEnabled = result;
        }


        /// <summary>
        /// The warning shows only when Intune is checked and the tool path does not name an
        /// existing file. Setting the height to zero stops the hidden panel from keeping its layout
        /// space.
        /// </summary>
        private void SetIntuneWarningVisible()
        {
            bool isVisible = System.IO.File.Exists(textboxIntuneToolLocation.Text) == false && checkBoxIntuneSetup.IsChecked == true;
            this.Panel_ItuneWarning.Visibility = (isVisible) ? Visibility.Visible : System.Windows.Visibility.Hidden;

            // The shown height comes from the window's InfoPanelHeight resource.
            double newHeight = isVisible ? Convert.ToDouble(this.Resources["InfoPanelHeight"]) : 0.0;

            this.Panel_ItuneWarning.Height = newHeight;
        }





        private void checkBoxIntuneSetup_Click(object sender, RoutedEventArgs e)
        {
            // The tool path panel is editable only while the Intune box is checked. Both the OK
            // state and the warning depend on that box.
            IntuneSetupPanel.IsEnabled = checkBoxIntuneSetup.IsChecked == true;
            this.SetOkButtonEnabled();
            this.SetIntuneWarningVisible();
        }

        private void textboxIntuneToolLocation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit of the tool path rechecks the non-empty rule for OK and whether the file
            // exists for the warning.
            this.SetOkButtonEnabled();
            this.SetIntuneWarningVisible();
        }

        private void buttonBrowseIntuneTool_Click(object sender, RoutedEventArgs e)
        {

            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            if (File.Exists(textboxIntuneToolLocation.Text))
            {
                dialog.InitialDirectory = this.textboxIntuneToolLocation.Text;
            }

            dialog.Title = Properties.Resources.String_Select_Folder;
            // Limits the picker to .exe files.
            dialog.Filters.Add(new CommonFileDialogFilter("Executable Files", "exe"));
            dialog.IsFolderPicker = false;

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                textboxIntuneToolLocation.Text = dialog.FileName;
            }
        }

        private void IntuneDownloadLink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the tool's download page through the shell's default handler.
            Process.Start("https://github.com/Microsoft/Microsoft-Win32-Content-Prep-Tool");

        }
    }
}
