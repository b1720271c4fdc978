using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CustomizationKit.Code;

namespace myUserControl
{
    /// <summary>
    /// The per-user settings that can be carried into an installation, one check box each. Used on
    /// the settings import page and in the collect-settings wizard.
    /// </summary>
    public partial class UserControlImportSettings_AvailableList : UserControl
    {
        public UserControlImportSettings_AvailableList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// In the wizard the settings are collected into a folder, so the shared-watermark flag of
        /// an installation does not apply.
        /// </summary>
        public bool WizardMode
        {
            get { return ctrl_checkBoxWatermarkMode.Visibility != Visibility.Visible; }
            set { ctrl_checkBoxWatermarkMode.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
        }

        public bool ImportBatesStamp { get { return IsChecked(ctrl_checkBoxBatesStamp); } set { ctrl_checkBoxBatesStamp.IsChecked = value; } }
        public bool ImportClipArt { get { return IsChecked(ctrl_checkBoxClipArt); } set { ctrl_checkBoxClipArt.IsChecked = value; } }
        public bool ImportEnvelop { get { return IsChecked(ctrl_checkBoxEnvelop); } set { ctrl_checkBoxEnvelop.IsChecked = value; } }
        public bool ImportSecurityProfile { get { return IsChecked(ctrl_checkBoxSecurityProfile); } set { ctrl_checkBoxSecurityProfile.IsChecked = value; } }
        public bool ImportSPServers { get { return IsChecked(ctrl_checkBoxSPServers); } set { ctrl_checkBoxSPServers.IsChecked = value; } }
        public bool ImportStamp { get { return IsChecked(ctrl_checkBoxStamp); } set { ctrl_checkBoxStamp.IsChecked = value; } }
        public bool ImportWatermark { get { return IsChecked(ctrl_checkBoxWatermark); } set { ctrl_checkBoxWatermark.IsChecked = value; } }
        public bool WatermarkMode { get { return IsChecked(ctrl_checkBoxWatermarkMode); } set { ctrl_checkBoxWatermarkMode.IsChecked = value; } }
        public bool ImportPrinterSettings { get { return IsChecked(ctrl_checkBoxPrinterSetting); } set { ctrl_checkBoxPrinterSetting.IsChecked = value; } }
        public bool ImportCreateSettings { get { return IsChecked(ctrl_checkBoxCreateSetting); } set { ctrl_checkBoxCreateSetting.IsChecked = value; } }
        public bool ImportUserInterfaceSettings { get { return IsChecked(ctrl_checkBoxUserInterface); } set { ctrl_checkBoxUserInterface.IsChecked = value; } }

        private static bool IsChecked(CheckBox checkBox)
        {
            return checkBox.IsEnabled && checkBox.IsChecked == true;
        }

        /// <summary>
        /// With no import every box is disabled. For a package (packageMode) the settings are read
        /// on the client, so every box stays available; otherwise only the settings found under
        /// settingRoot can be chosen, and the others are cleared.
        /// </summary>
        public void Refresh_SettingCheckBoxes(UserControlImportSetting.import_mode mode, string settingRoot, bool packageMode)
        {
            string unused = null;
            var available = new Dictionary<CheckBox, bool>
            {
                { ctrl_checkBoxBatesStamp, PDFSettings.IsBatesNumbering_Available(settingRoot, ref unused) },
                { ctrl_checkBoxClipArt, PDFSettings.IsClipArt_Available(settingRoot, ref unused) },
                { ctrl_checkBoxEnvelop, PDFSettings.IsEnvelop_Available(settingRoot, ref unused) },
                { ctrl_checkBoxSecurityProfile, PDFSettings.IsSecurityProfile_Available(settingRoot, ref unused) },
                { ctrl_checkBoxSPServers, PDFSettings.IsSPServers_Available(settingRoot, ref unused) },
                { ctrl_checkBoxStamp, PDFSettings.IsStamp_Available(settingRoot, ref unused) },
                { ctrl_checkBoxWatermark, PDFSettings.IsWatermark_Available(settingRoot, ref unused) },
                { ctrl_checkBoxPrinterSetting, PDFSettings.IsPrinterSettings_Available(settingRoot, ref unused) },
                { ctrl_checkBoxCreateSetting, PDFSettings.IsCreateSettings_Available(settingRoot, ref unused) },
                { ctrl_checkBoxUserInterface, PDFSettings.IsUserInterfaceSettings_Available(settingRoot, ref unused) },
            };
            foreach (var item in available)
            {
                bool enabled = mode != UserControlImportSetting.import_mode.NONE && (packageMode || item.Value);
                item.Key.IsEnabled = enabled;
                if (!enabled)
                {
                    item.Key.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// The labels of the chosen settings, one a line, for the wizard's summary page.
        /// </summary>
        public string SummaryInfo()
        {
            return string.Join("\n", Checked().Select(x => x.Content));
        }

        /// <summary>
        /// At least one setting must be chosen; otherwise the user is told and false is returned.
        /// </summary>
        public bool CheckForm(string caption)
        {
            if (Checked().Any())
            {
                return true;
            }
            MessageBox.Show(CustomizationKit.Properties.Resources.String_Control_Wizard_SelectedSettings, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }

        private IEnumerable<CheckBox> Checked()
        {
            return new[] { ctrl_checkBoxBatesStamp, ctrl_checkBoxClipArt, ctrl_checkBoxEnvelop, ctrl_checkBoxSecurityProfile,
                ctrl_checkBoxSPServers, ctrl_checkBoxStamp, ctrl_checkBoxWatermark, ctrl_checkBoxPrinterSetting,
                ctrl_checkBoxCreateSetting, ctrl_checkBoxUserInterface }.Where(IsChecked);
        }
    }
}
