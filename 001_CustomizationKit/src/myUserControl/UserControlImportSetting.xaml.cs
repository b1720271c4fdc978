using System.Windows;
using System.Windows.Controls;
using CustomizationKit.Code;

namespace myUserControl
{
    /// <summary>
    /// The settings import page: whether and from where the installation imports per-user
    /// settings, and which of them.
    /// </summary>
    public partial class UserControlImportSetting : UserControl
    {
        public enum import_mode
        {
            NONE,
            INSTALLED,
            SHARED
        }

        public enum PdfAppType
        {
            Pro,
            Reader
        }

        /// <summary>
        /// Set when a package opens; the installed application's settings are those of its edition.
        /// </summary>
        public bool isReader = false;

        public UserControlImportSetting()
        {
            InitializeComponent();
            ImportMode_Checked(this, null);
        }

        public PdfAppType AppType
        {
            get { return isReader ? PdfAppType.Reader : PdfAppType.Pro; }
            set { isReader = value == PdfAppType.Reader; }
        }

        public import_mode ImportMode
        {
            get
            {
                if (ctrl_radioInstalled.IsChecked == true) return import_mode.INSTALLED;
                if (ctrl_radioShared.IsChecked == true) return import_mode.SHARED;
                return import_mode.NONE;
            }
            set
            {
                ctrl_radioNone.IsChecked = value == import_mode.NONE;
                ctrl_radioInstalled.IsChecked = value == import_mode.INSTALLED;
                ctrl_radioShared.IsChecked = value == import_mode.SHARED;
            }
        }

        /// <summary>
        /// Where the settings are read from: the installed edition's setting root, or the shared
        /// folder as entered.
        /// </summary>
        public string ImportPath
        {
            get { return ImportMode == import_mode.INSTALLED ? PDFSettings.SettingRoot(isReader) : ctrl_textBoxImportPath.Text; }
            set { ctrl_textBoxImportPath.Text = value; }
        }

        private void ImportMode_Checked(object sender, RoutedEventArgs e)
        {
            if (panelAvailableSettings != null)
            {
                panelAvailableSettings.Refresh_SettingCheckBoxes(ImportMode, ImportPath, true);
            }
        }
    }
}
