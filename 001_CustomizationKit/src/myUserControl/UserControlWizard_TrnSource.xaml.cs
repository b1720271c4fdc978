/*
 * Collects a base package path and a transform path for a wizard step and checks both in
 * CheckForm. Each path lives only in its textbox, which BasePackage and Transform read and write.
 * The two browse buttons share ShowBrowseDlg and pass it only a different title, filter and
 * current text. CheckFileExists is true by default. It sets the dialog's own existence check and
 * also decides whether validation requires the files to exist on disk.
 */
using CustomizationKit.Properties;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace myUserControl
{
    /// <summary>
    /// UserControlWizard_TrnSource.xaml 的互動邏輯
    /// </summary>
    public partial class UserControlWizard_TrnSource : System.Windows.Controls.UserControl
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

        public string Transform
        {
            get
            {
                return textboxTransform.Text;
            }
            set
            {
                textboxTransform.Text = value;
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

        private bool _checkFileExists = true;

        public UserControlWizard_TrnSource()
        {
            InitializeComponent();

            CustomizationKit.Code.UILanguage.SetUILanguage();
        }

        private void buttonBrowseBase_Click(object sender, RoutedEventArgs e)
        {
            textboxBasePackage.Text = ShowBrowseDlg(CustomizationKit.Properties.Resources.String_SelectBasePackage, CustomizationKit.Properties.Resources.String_FileOpenMsi, textboxBasePackage.Text);
        }

        private void buttonBrowseTransform_Click(object sender, RoutedEventArgs e)
        {
            textboxTransform.Text = ShowBrowseDlg(CustomizationKit.Properties.Resources.String_SelectTransformPackage, CustomizationKit.Properties.Resources.String_FileOpenMst, textboxTransform.Text);
        }

        /// <summary>
        /// Returns the chosen file name. If the dialog is cancelled, it returns initFolder
        /// unchanged, so the caller's textbox keeps the text it passed in.
        /// </summary>
        private string ShowBrowseDlg(string title, string filter, string initFolder)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.CheckFileExists = CheckFileExists;
            dlg.Title = title;
            dlg.Filter = filter;
            // For both buttons the starting folder comes from the transform textbox, and only when
            // that text names an existing directory.
            if (System.IO.Directory.Exists(textboxTransform.Text))
            {
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(textboxTransform.Text);
            }
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dlg.FileName;
            }
            return initFolder;
        }

        private bool IsValidValue(string fileName)
        {
            if (fileName != "" && obraVan.StringTool.IsValidPath(fileName))
            {
                // Example: with CheckFileExists false, any non-empty path that passes the path
                // check is accepted. With it true, the file must also exist on disk.
                if ((CheckFileExists && System.IO.File.Exists(fileName)) || !CheckFileExists)
                {
                    return true;
                }
            }
            return false;
        }

        public bool CheckForm(string caption)
        {
            string msg = "";
            // The base package is tested first, so when both paths are invalid only the base
            // package error is shown.
            if (IsValidValue(BasePackage) &&
                IsValidValue(Transform))
            {
                return true;
            }
            else if (!IsValidValue(BasePackage))
            {
                msg = CustomizationKit.Properties.Resources.String_Error_Invalid_BasePackage;
            }
            else if (!IsValidValue(Transform))
            {
                msg = CustomizationKit.Properties.Resources.String_Error_Invalid_TransformFile;
            }
            // Each failure shows a single Stop message and returns false.
            MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Stop);
            return false;
        }
    }
}
