/*
 * Wizard page that picks which installed PDF application's settings to import, then fills the
 * settings checkboxes from that application's settings root. When the page loads, it detects the
 * installed Pro and Reader versions. If both are present, it asks the user to choose one. Next
 * moves on only when the content panel's form check passes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using CustomizationKit.Properties;
using myUserControl;
using CustomizationKit.Code;

namespace CustomizationKit
{
    /// <summary>
    /// Interaction logic for WizardWindow_ImportSettings_AvailableList.xaml
    /// </summary>
    public partial class WizardWindow_ImportSettings_AvailableList : WizardWindowBase
    {
        public bool IsReader;

        public WizardWindow_ImportSettings_AvailableList()
        {
            InitializeComponent();
            contentPanel.WizardMode = true;
        }

        private void buttonPanel_ClickBack(object sender, RoutedEventArgs e)
        {
            Back();
        }

        private void buttonPanel_ClickNext(object sender, RoutedEventArgs e)
        {
            // Any problems are reported by the panel under this window's title. Next is skipped
            // when the check fails.
            if (contentPanel.CheckForm(Title))
            {
                Next();
            }
        }

        private void buttonPanel_ClickCancel(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void WizardWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            bool isPro = PDFSettings.IsProInstalled();
            bool isReader = PDFSettings.IsReaderInstalled();
            // This stays false if neither application is installed, so the non-Reader root is
            // used.
            IsReader = false;
            if (isPro && isReader)
            {
                WindowQuestion2 window = new WindowQuestion2(
                    Properties.Resources.String_Control_CollectSettingsWizard,
                    String.Format(Properties.Resources.StringMoreThenOneAppInstalled, Properties.Resources.String_ProductNamePPDF, Properties.Resources.String_ProductNamePPDFReader),
                    Properties.Resources.String_ProductNamePPDF, Properties.Resources.String_ProductNamePPDFReader
                    );

                // With Cancel disabled and no window chrome, the user has to pick one of the two
                // applications.
                window.ButtonCancel.IsEnabled = false;
                window.WindowStyle = WindowStyle.None;
                window.Owner = this;
                window.ShowDialog();

                // Cancel() is called, but the method still goes on to set IsReader and refresh the
                // panel.
                if (window.Result == System.Windows.Forms.DialogResult.Cancel)
                {
                    Cancel();
                }
                // Reader is chosen only when the second answer is picked; any other answer means
                // Pro.
                IsReader = (window.Answear == WindowQuestion2.SelectedItem.Second);
            }
            else if (isPro)
            {
                IsReader = false;
            }
            else if (isReader)
            {
                IsReader = true;
            }

            // Lists the settings found under the chosen application's root, using the
            // installed-settings mode.
            contentPanel.Refresh_SettingCheckBoxes(UserControlImportSetting.import_mode.INSTALLED,
                PDFSettings.SettingRoot(IsReader), false);
        }
    }
}
