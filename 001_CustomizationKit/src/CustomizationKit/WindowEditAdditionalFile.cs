using CustomizationKit.Properties;
using obraVan;
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using OFD = System.Windows.Forms;
using System.Collections.Generic;

namespace CustomizationKit
{

    public partial class WindowEditAdditionalFile : Window
    {

        /// <summary>
        /// Absolute path of the selected source file
        /// </summary>
        public string SourceFile
        {
            get;
            set;
        }


        /// <summary>
        /// [MediaRootFolder] contains the destination path for the current MSI setup (could contains all or part of Package Root Folder)
        /// </summary>
        public string MediaFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Resource text that prefixes every media path; the XAML shows it beside the media box and
        /// OK prepends it again.
        /// </summary>
        public static string MEDIA_ROOT = Properties.Resources.String_AdditionalItem_MediaRoot;

        /// <summary>
        /// Returns MEDIA_ROOT up to and including its first "]", or the whole string if there is no
        /// "]". For example, "[MediaRoot]\sub" gives "[MediaRoot]".
        /// </summary>
        public static string MEDIA_NAME
        {
            get
            {
                int i = MEDIA_ROOT.IndexOf("]");
                if (i != -1)
                {
                    return MEDIA_ROOT.Substring(0, i + 1);
                }
                else
                {
                    return MEDIA_ROOT;
                }
            }
        }


        /// <summary>
        /// [DestFolder] contains the installation folder for the current item (contains a folder ID : INSTALLDIR, WINDOWSVOLUME, SYSTEM64FOLDER, etc...)
        /// </summary>
        public string DestFolder
        {
            get;
            set;
        }


        public string dialogTitle
        {
            get
            {
                return panelTitle.Title;
            }
            set
            {
                panelTitle.Title = value;
            }
        }


        public string dialogMessage
        {
            get
            {
                return panelTitle.Description;
            }
            set
            {
                panelTitle.Description = value;
            }
        }


        public bool CheckFileExists
        {
            get
            {
                return _checkFileExists;
            }
            set
            {
                _checkFileExists = value;
            }
        }


		public System.Windows.Forms.DialogResult Result;

        bool _checkFileExists = true;

        /// <summary>
        /// Public Constructor
        /// </summary>
        /// <param name="sourceFile">MSI Source File</param>
        /// <param name="mediaFile">MSI Media Folder (in MEDIA ROOT)</param>
        /// <param name="destFile">MSI Target Destination - containing Folder ID (INSTALLDIR, WINDOWVOLUME, etc...)</param>
        public WindowEditAdditionalFile(string sourceFile, string mediaFile, string destFile)
            : this()
        {
            textboxSourceFile.Text = sourceFile;
            // Strips the root prefix so that only the relative part can be edited; Replace removes
            // every occurrence, not only a leading one.
            textboxMediaFolder.Text = mediaFile.Replace(MEDIA_ROOT, "");
            comboBoxInstallFolder.Text = destFile;
        }

        public WindowEditAdditionalFile(string mediaFolder)
            : this()
        {

            //Additional Media Folder
            textboxMediaFolder.Text = mediaFolder.Replace(MEDIA_ROOT, "");
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public WindowEditAdditionalFile()
        {
            InitializeComponent();

            // This sets the install folder to "[INSTALLDIR]". The three-argument constructor
            // overwrites it afterwards because this constructor runs first.
            Fill_DestinationFolderCombo();

        }

        /// <summary>
        /// Helper Method that loads the Folder ID
        /// </summary>
        void Fill_DestinationFolderCombo()
        {

            // Bracketed Windows Installer folder properties. The combo stays editable, so values
            // outside this list are accepted.
            List<string> folderIds = new List<string>() {
                "[AdminToolsFolder]",
                "[AppDataFolder]",
                "[CommonAppDataFolder]",
                "[CommonFiles64Folder]",
                "[CommonFilesFolder]",
                "[DesktopFolder]",
                "[FavoritesFolder]",
                "[FontsFolder]",
                "[GlobalAssemblyCache]",
                "[INSTALLDIR]",
                "[LocalAppDataFolder]",
                "[MyPicturesFolder]",
                "[PersonalFolder]",
                "[ProgramFiles64Folder]",
                "[ProgramFilesFolder]",
                "[ProgramMenuFolder]",
                "[SendToFolder]",
                "[StartMenuFolder]",
                "[StartupFolder]",
                "[System16Folder]",
                "[SystemFolder]",
                "[System64Folder]",
                "[TempFolder]",
                "[TemplateFolder]",
                "[WindowsFolder]",
                "[WindowsVolume]"
            };

            foreach(string folderId in folderIds)
            {
                this.comboBoxInstallFolder.Items.Add(folderId);
            }

            //Default install dir is INSTALLDIR
            comboBoxInstallFolder.Text = "[INSTALLDIR]";

        }

        /// <summary>
        /// Event Managing OK button behavior. If the source file is required but missing, a message is shown.
        /// Else the window is closed, and the result is OK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void okButton_Click(object sender, RoutedEventArgs e)
        {
            // With CheckFileExists false, a missing or non-existent path is allowed through.
            if (this.CheckFileExists && !File.Exists(this.textboxSourceFile.Text))
            {
                MessageBox.Show(string.Format(Properties.Resources.String_Error_FileNotExist, this.textboxSourceFile.Text), this.dialogTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            SourceFile = this.textboxSourceFile.Text;
            // This throws for a path that FileInfo rejects. It runs after the existence check only
            // when CheckFileExists is true.
            string destFileName = (new FileInfo(this.SourceFile)).Name;

            //Fix Media Folder
            this.textboxMediaFolder.Text = StringTool.CleanPath(this.textboxMediaFolder.Text);

            //Fix media dest folder
            MediaFolder = string.Format("{0}{1}", MEDIA_ROOT, this.textboxMediaFolder.Text);

            //Fix Dest Folder
            this.comboBoxInstallFolder.Text = StringTool.CleanPath(this.comboBoxInstallFolder.Text);
            // The cleaned text is written back into the controls, so reopening the dialog shows
            // exactly the stored values.
            DestFolder = this.comboBoxInstallFolder.Text;


            //Operation Succeeded
            Result = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }


        /// <summary>
        /// Event Managing the behavior of the [cancelButton]
        /// It simple closes the window and updates the result to CANCEL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            //Operation Canceled.
            Result = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// File Button Click Event Handler. 
        /// For all Browse buttons, this method creates an open file dialog, 
        /// and if succeeded it updates the relative text box with the new value.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void buttonBrowseSource_Click(object sender, RoutedEventArgs e)
        {
            OFD.OpenFileDialog openFileDialog = new OFD.OpenFileDialog();

            openFileDialog.CheckFileExists = this.CheckFileExists;

            if (System.IO.File.Exists(this.textboxSourceFile.Text))
            {
                openFileDialog.InitialDirectory = Path.GetDirectoryName(this.textboxSourceFile.Text);
            }


            if (openFileDialog.ShowDialog() == OFD.DialogResult.OK)
            {
                this.textboxSourceFile.Text = openFileDialog.FileName;
            }
        }


        bool IsOkButtonEnabled()
        {
			// TextChanged can fire during InitializeComponent, before the later named fields are
			// assigned, so each control is null-checked.
			if (this.textboxSourceFile is null)
			{
				return false;
			}

			if (this.comboBoxInstallFolder is null)
			{
				return false;
			}

			if (!(this.textboxSourceFile.Text != "") || !(this.comboBoxInstallFolder.Text != ""))
			{
				return false;
			}

			return true;
        }

        private void textboxSourceExe_TextChanged(object sender, TextChangedEventArgs e)
        {
			// okButton is declared after the text boxes in the XAML, so it can still be null when
			// their first TextChanged fires.
			if (!(this.okButton is null))
			{
				this.okButton.IsEnabled = IsOkButtonEnabled();
			}
        }

        private void comboBoxInstallFolder_TextChanged(object sender, TextChangedEventArgs e)
        {
			if (!(this.okButton is null))
			{
				this.okButton.IsEnabled = IsOkButtonEnabled();
			}
        }
    }
}
