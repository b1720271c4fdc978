/*
 * Lets the user pick a destination folder for an import, either by typing a path or through a
 * folder-picker dialog. ImportPath returns the box's text as it stands. The caller is expected to
 * call CheckForm first, which shows an error and returns false when the path is empty or rejected.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using CustomizationKit.Code;
using CustomizationKit.Properties;

namespace myUserControl
{
    /// <summary>
    /// UserControlImportSettings_DestFolder.xaml 的互動邏輯
    /// </summary>
    public partial class UserControlImportSettings_DestFolder : System.Windows.Controls.UserControl
    {
        #region 匯出資料相關

        public string ImportPath
        {
            get
            {
                // Unvalidated: this can be empty or an invalid path unless CheckForm has just
                // returned true.
                return textboxFolder.Text;
            }
        }

        #endregion
        #region 建構子

        public UserControlImportSettings_DestFolder()
        {
            InitializeComponent();
            UILanguage.SetUILanguage();
        }

        #endregion
        #region "buttonBrowseFolder_Click" 方法

        private void buttonBrowseFolder_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();

            // The current text is used as the dialog's starting folder only when it names an
            // existing directory; otherwise the dialog picks its own start.
            if (Directory.Exists(textboxFolder.Text) == true)
            {
                dialog.InitialDirectory = textboxFolder.Text;
            }

            dialog.Title = CustomizationKit.Properties.Resources.String_Select_Folder;
            dialog.IsFolderPicker = true;
            // Any result other than Ok, such as a cancel, leaves the text box unchanged.
            if (dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
                textboxFolder.Text = dialog.FileName;
            }
            return;
        }

        #endregion

        #region 檢查表單相關

        private bool IsValidValue(string fileName)
        {
            // The empty string is rejected here before IsValidPath is called.
            if ((fileName != "")
                && (obraVan.StringTool.IsValidPath(fileName) == true))
            {
                return true;
            }
            return false;
        }

        public bool CheckForm(string caption)
        {
            //必須輸入有效的資料夾路徑，否則帶出錯誤訊息
            if (IsValidValue(textboxFolder.Text) == true)
            {
                return true;
            }
            // The caption argument becomes the message box title, so each caller can label the
            // error with its own step name.
            MessageBox.Show(CustomizationKit.Properties.Resources.String_Error_Invalid_Directory,
                            caption,
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Error);
            return false;
        }

        #endregion
    }

}
