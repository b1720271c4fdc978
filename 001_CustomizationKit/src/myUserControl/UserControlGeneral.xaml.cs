/*
 * Backs a WPF settings page. Each checkbox, radio button or text box is exposed as a bool, int or
 * string property that an outside class reads and writes. Each setting has a paired Enable
 * checkbox, and the check-all and uncheck-all handlers toggle those together. Mouse enter and
 * leave handlers pass the content grid column to a shared highlight helper. Limited reader mode
 * locks the converter options, saving their previous state in two nullable fields and restoring it
 * when the mode is switched off.
 */
using CustomizationKit.Code;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;

namespace myUserControl
{
    public partial class UserControlGeneral : UserControl
    {
        /// <summary>
        /// Hold the converter checkbox states saved when limited reader mode turns on. Null means
        /// nothing is saved, and both are reset to null when the mode turns off.
        /// </summary>
        private bool? LimitedReaderMode_Backup_InstallConverter = null;
        private bool? LimitedReaderMode_Backup_InstallConverterEnable = null;

        public UserControlGeneral()
        {
            InitializeComponent();

            UILanguage.SetUILanguage();
        }

        // expose controls state to external class
        public bool DefaultViewer
        {
            // IsChecked is a nullable bool, so comparing with true reads an indeterminate (null)
            // box as false; every property below does the same.
            get { return ctrl_DefaultViewerCheck.IsChecked == true; }
            set { ctrl_DefaultViewerCheck.IsChecked = value; }
        }
        public bool DefaultViewerIE
        {
            get { return ctrl_DefaultViewerIECheck.IsChecked == true; }
            set { ctrl_DefaultViewerIECheck.IsChecked = value; }
        }
        public bool LaunchCreateAssistant
        {
            get { return ctrl_LaunchCreateAssistantCheck.IsChecked == true; }
            set { ctrl_LaunchCreateAssistantCheck.IsChecked = value; }
        }
        public bool InstallConverter
        {
            get { return ctrl_InstallConverterCheck.IsChecked == true; }
            set { ctrl_InstallConverterCheck.IsChecked = value; }
        }
        public bool MinimalUI
        {
            get { return ctrl_MinimalUI.IsChecked == true; }
            set { ctrl_MinimalUI.IsChecked = value; }
        }
        public bool SetupTypeTypical
        {
            get { return ctrl_SetupTypeTypicalRadio.IsChecked == true; }
            set { ctrl_SetupTypeTypicalRadio.IsChecked = value; }
        }
        public bool SetupTypeCustom
        {
            get { return ctrl_SetupTypeCustomRadio.IsChecked == true; }
            set { ctrl_SetupTypeCustomRadio.IsChecked = value; }
        }
        public bool AddFirewallRules
        {
            get { return ctrl_AddFirewallRules.IsChecked == true; }
            set { ctrl_AddFirewallRules.IsChecked = value; }
        }
        public bool DesktopShortcut
        {
            get { return ctrl_DesktopShortcutCheck.IsChecked == true; }
            set { ctrl_DesktopShortcutCheck.IsChecked = value; }
        }
        public bool DeleteUserSettings
        {
            get { return ctrl_DeleteUserSettings.IsChecked == true; }
            set { ctrl_DeleteUserSettings.IsChecked = value; }
        }
        public bool CollectUsageData
        {
            get { return ctrl_CollectUsageData.IsChecked == true; }
            set { ctrl_CollectUsageData.IsChecked = value; }
        }
        public int HelpMode
        {
            // Shared help reads as 2 and anything else as 1. The setter checks shared only for 2,
            // so setting 5 selects online help and reads back as 1.
            get { return ctrl_HelpShared.IsChecked == true ? 2 : 1; }
            set { ctrl_HelpShared.IsChecked = (value == 2); ctrl_HelpOnline.IsChecked = !ctrl_HelpShared.IsChecked; }
        }
        public string HelpPathShared
        {
            get { return ctrl_HelpSharedPath.Text; }
            set { ctrl_HelpSharedPath.Text = value; }
        }
        public string PrinterPortName
        {
            get { return ctrl_PrinterPortName.Text; }
            set { ctrl_PrinterPortName.Text = value; }
        }

        private void ctrl_visibility_MouseEnter(object sender, MouseEventArgs e)
        {
            // The resource must exist and hold a boxed int, or FindResource or the cast throws.
            // true marks entering the cell and false leaving it.
            AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)this.FindResource("GridCol_Content"), true);
        }

        private void ctrl_visibility_MouseLeave(object sender, MouseEventArgs e)
        {
            AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)this.FindResource("GridCol_Content"), false);
        }

        private void CustomControlCheckAll_ClickCheckAll(object sender, RoutedEventArgs e)
        {
            // check all
            SetAllControl(true);
        }

        private void checkAllControl_ClickCheckUnAll(object sender, RoutedEventArgs e)
        {
            // uncheck all
            SetAllControl(false);
        }

        /// <summary>
        /// Only the nine Enable checkboxes change here; the setting values themselves, and
        /// MinimalUI, AddFirewallRules and PrinterPortName, are left as they are.
        /// </summary>
        private void SetAllControl(bool value)
        {
            ctrl_DefaultViewerCheckEnable.IsChecked = value;
            ctrl_DefaultViewerIECheckEnable.IsChecked = value;
            ctrl_LaunchCreateAssistantCheckEnable.IsChecked = value;
            ctrl_InstallConverterCheckEnable.IsChecked = value;
            ctrl_SetupTypeEnable.IsChecked = value;
            ctrl_ShortcutDesktopEnable.IsChecked = value;
            ctrl_CollectUsageDataEnable.IsChecked = value;
            ctrl_DeleteUserSettingsEnable.IsChecked = value;
            ctrl_HelpEnable.IsChecked = value;
        }

        /// <summary>
        /// value switches limited reader mode on or off. packageOpeningMode limits the call to
        /// showing or hiding the info panel.
        /// </summary>
        public void InitExternalDependency_LimitedReaderMode(bool value, bool packageOpeningMode)
        {
            bool IsTrue = value;
            ctrl_InstallConverterCheckInfo.Visibility = IsTrue ? Visibility.Visible : Visibility.Hidden;
            // Hidden still reserves layout space, so the height is also set to 0 to collapse the
            // panel when the mode is off.
            ctrl_InstallConverterCheckInfo.Height = IsTrue ? Convert.ToDouble(Resources["InfoPanelHeight"]) : 0;

            // do not affect UI because if project is opened openning in "package mode" limited reader affect the UI, behavious only needed
            if(packageOpeningMode)
                return;

            // change converter side effect by limited reader mode
            ctrl_InstallConverterCheck.IsEnabled = !value;
            // Both converter checkboxes are locked while the mode is on, so the user cannot undo
            // the forced values set below.
            ctrl_InstallConverterCheckEnable.IsEnabled = !value;

            if (value)
            {
                // Every call with true overwrites the backup, so the values restored later are
                // those present at the most recent such call.
                LimitedReaderMode_Backup_InstallConverter = ctrl_InstallConverterCheck.IsChecked;
                LimitedReaderMode_Backup_InstallConverterEnable = ctrl_InstallConverterCheckEnable.IsChecked;

                // Leaves the converter unchecked and its Enable box checked while both are
                // disabled.
                ctrl_InstallConverterCheck.IsChecked = false;
                ctrl_InstallConverterCheckEnable.IsChecked = true;
            }
            else
            {
                // With no backup, as when the mode is turned off without first being turned on,
                // the defaults are converter checked and Enable unchecked.
                if (LimitedReaderMode_Backup_InstallConverter != null)
                    ctrl_InstallConverterCheck.IsChecked = (bool?)LimitedReaderMode_Backup_InstallConverter;
                else
                    ctrl_InstallConverterCheck.IsChecked = true;

                if (LimitedReaderMode_Backup_InstallConverterEnable != null)
                    ctrl_InstallConverterCheckEnable.IsChecked = (bool?)LimitedReaderMode_Backup_InstallConverterEnable;
                else
                    ctrl_InstallConverterCheckEnable.IsChecked = false;


                // Clearing the backup makes a later off call without a preceding on fall back to
                // the defaults above.
                LimitedReaderMode_Backup_InstallConverter = null;
                LimitedReaderMode_Backup_InstallConverterEnable = null;
            }
        }
    }
}
