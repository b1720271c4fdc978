/*
 * Edits one additional application entry: a source file, whether it is taken as a package, a media
 * folder, a command line and whether to wait. The constructors fill the controls and show the
 * media folder relative to MEDIA_ROOT. OK checks the source file, normalizes the folder with
 * CleanPath, copies the control values into the public properties and sets Result before closing;
 * Cancel only sets Result. Callers read Result and the properties after the window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using CustomizationKit.Properties;
using System.Windows.Forms;
using System.IO;

namespace CustomizationKit
{
    /// <summary>
    /// Interaction logic for WindowEditAdditionalApp.xaml
    /// </summary>
    public partial class WindowEditAdditionalApp : Window
    {
        public string Source { get; set; }
        public bool Package { get; set; }
        public string MediaFolder { get; set; }
        public string CommandLine { get; set; }
        public bool Wait { get; set; }

        private bool _forceWait;
        /// <summary>
        /// Setting true checks Yes and locks both radio buttons. Setting false later does not
        /// unlock them.
        /// </summary>
        public bool ForceWait
        {
            get { return _forceWait; }
            set
            {
                _forceWait = value;
                if (value == true)
                {
                    radioWaitYes.IsChecked = true;
                    radioWaitNo.IsChecked = !radioWaitYes.IsChecked;
                    radioWaitYes.IsEnabled = false;
                    radioWaitNo.IsEnabled = false;
                }
            }
        }

        public string dialogTitle
        {
            set
            {
                panelTitle.Title = value;
            }
            get { return panelTitle.Title; }
        }

        public string dialogMessage
        {
            set
            {
                panelTitle.Description = value;
            }
            get { return panelTitle.Description; }
        }

        /// <summary>
        /// Set only by the OK and Cancel handlers. If the window is closed any other way, it keeps
        /// its default value, DialogResult.None.
        /// </summary>
        public System.Windows.Forms.DialogResult Result;

        public bool CheckFileExists
        {
            set { _checkFileExists = value; }
            get { return _checkFileExists; }
        }

        private bool _checkFileExists = true;

        public WindowEditAdditionalApp()
        {
            InitializeComponent();
        }

        public static string MEDIA_ROOT = Properties.Resources.String_AdditionalApps_MediaRoot;
        /// <summary>
        /// MEDIA_ROOT up to and including its first ']', or all of it if there is none. For
        /// example, "[A]\B" gives "[A]".
        /// </summary>
        public static string MEDIA_NAME
        {
            get
            {
                int index = MEDIA_ROOT.IndexOf(']');
                if (index != -1)
                {
                    return MEDIA_ROOT.Substring(0, index + 1);
                }

                return MEDIA_ROOT;
            }
        }

        public WindowEditAdditionalApp(string sourceFile, bool package, string mediaFolder, string cmdLine, bool wait)
            : this()
        {
            textboxSourceExe.Text = sourceFile;
            checkBoxSourceMode.IsChecked = package;
            // Every occurrence of MEDIA_ROOT is removed, so the textbox holds only the relative
            // part, which okButton_Click prefixes again. A null mediaFolder throws here.
            textboxMediaFolder.Text = mediaFolder.Replace(MEDIA_ROOT, "");
            textBoxCmdLine.Text = cmdLine;
            radioWaitYes.IsChecked = wait;
            radioWaitNo.IsChecked = !radioWaitYes.IsChecked;
        }

        public WindowEditAdditionalApp(string mediaFolder)
            : this()
        {
            textboxMediaFolder.Text = mediaFolder.Replace(MEDIA_ROOT, "");
        }

        /// <summary>
        /// Normalizes the relative folder. "\Tools" becomes "Tools\", "[X]\" becomes "[X]",
        /// "[X]\Sub" becomes "[X]Sub\", and "" stays empty.
        /// </summary>
        private string CleanPath(string path)
        {
            if (path.StartsWith(@"\"))
            {
                path = path.Substring(1);
            }
            if (path.EndsWith("]" + @"\"))
            {
                path = path.Replace("]" + @"\", "]");
            }
            // Adds a trailing backslash to a non-empty path that ends in neither ']' nor '\'.
            if (path.EndsWith("]") == false && path.EndsWith(@"\") == false && path != "")
            {
                path = path + @"\";
            }
            // Removes a backslash right after any ']' inside the path.
            if (path.EndsWith("]") == false)
            {
                path = path.Replace("]" + @"\", "]");
            }

            return path;
        }

        /// <summary>
        /// Takes the entries over in the form the list stores them, with the media folder under
        /// MEDIA_ROOT, and closes with OK.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // The check runs only when CheckFileExists is set. On failure the dialog stays open
            // and nothing is copied.
            if (CheckFileExists && !File.Exists(textboxSourceExe.Text))
            {
                System.Windows.MessageBox.Show(string.Format(Properties.Resources.String_Error_FileNotExist, textboxSourceExe.Text), this.dialogTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            Source = textboxSourceExe.Text;
            Package = checkBoxSourceMode.IsChecked == true;
            // The cleaned path is written back to the textbox, so the user sees the normalized
            // form.
            textboxMediaFolder.Text = CleanPath(textboxMediaFolder.Text);
            MediaFolder = string.Format("{0}{1}", MEDIA_ROOT, textboxMediaFolder.Text);
            CommandLine = textBoxCmdLine.Text;
            Wait = radioWaitYes.IsChecked == true;

            Result = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void buttonBrowseSource_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            // Uses the same flag as OK, so the dialog may accept a file that does not yet exist.
            dlg.CheckFileExists = CheckFileExists;
            // The current folder is used only when the typed path names an existing file.
            if (System.IO.File.Exists(textboxSourceExe.Text))
            {
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(textboxSourceExe.Text);
            }
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textboxSourceExe.Text = dlg.FileName;

                DirectoryInfo di = Directory.GetParent(dlg.FileName);
                // Asks only when the folder holds something besides the chosen file. Answering No
                // leaves the package checkbox as it was.
                if (di.GetFiles().Length > 1 || di.GetDirectories().Length > 0)
                {
                    if (System.Windows.MessageBox.Show(Properties.Resources.String_AdditionalAppDlg_IsAllTheFiles, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question,
                        MessageBoxResult.Yes) == MessageBoxResult.Yes)
                    {
                        checkBoxSourceMode.IsChecked = true;
                    }
                }
            }
        }

        private bool IsOkButtonEnabled()
        {
            // TextChanged can fire while InitializeComponent is still connecting the controls,
            // before this field is set.
            if (textboxSourceExe == null)
                return false;

            return textboxSourceExe.Text != "";
        }

        private void textboxSourceExe_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (okButton != null)
                okButton.IsEnabled = IsOkButtonEnabled();
        }
    }
}
