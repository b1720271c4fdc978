/*
 * Collects the path of a target package for a wizard step, either typed in or picked through a
 * file dialog. The wizard checks that path by calling CheckForm. BasePackage reads and writes the
 * textbox directly, so the dialog, callers and validation all share that text as their only state.
 * CheckForm asks before an existing file is replaced unless OverwritePrompt is set to false.
 */
using CustomizationKit.Properties;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows;
using System.Windows.Forms;

namespace myUserControl
{
    /// <summary>
    /// UserControlWizard_TrnDest.xaml 的互動邏輯
    /// </summary>
    public partial class UserControlWizard_TrnDest : System.Windows.Controls.UserControl
    {
        public string BasePackage
        {
            get
            {
                return textboxBasePackage.Text;
            }
            set
            {
                textboxBasePackage.Text = value;
            }
        }

        public UserControlWizard_TrnDest()
        {
            InitializeComponent();

            CustomizationKit.Code.UILanguage.SetUILanguage();
        }

        private void buttonBrowseBase_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = CustomizationKit.Properties.Resources.String_FileOpenMsi;
            dlg.Title = CustomizationKit.Properties.Resources.String_SelectTargetPackage;
            // Turning this check off lets the user pick the name of a file that does not exist
            // yet.
            dlg.CheckFileExists = false;
            if (System.IO.Directory.Exists(textboxBasePackage.Text))
            {
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(textboxBasePackage.Text);
            }
            // If the dialog is cancelled, the textbox keeps its previous text.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                textboxBasePackage.Text = dlg.FileName;
            }
        }

        private bool IsValidValue(string fileName)
        {
            // An empty string fails before the path check runs.
            if (fileName != "" && obraVan.StringTool.IsValidPath(fileName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Public field that callers can set to false to accept an existing file without asking.
        /// </summary>
        public bool OverwritePrompt = true;

        public bool CheckForm(string caption)
        {
            string msg = "";
            if (IsValidValue(BasePackage))
            {
                // Example: for a valid path to an existing file with OverwritePrompt true, a
                // Yes/No question appears. No returns false, and Yes falls through to true.
                if (OverwritePrompt && System.IO.File.Exists(BasePackage))
                {
                    msg = string.Format(CustomizationKit.Properties.Resources.String_OverwriteQuestion, BasePackage);
                    if (System.Windows.MessageBox.Show(msg, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return false;
                    }
                }
                return true;
            }
            // Reached only when the path is empty or fails the path check. Whether the file exists
            // plays no part here.
            msg = CustomizationKit.Properties.Resources.String_Error_Invalid_TargetFile;
            System.Windows.MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Stop);
            return false;
        }
    }
}
