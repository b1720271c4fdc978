/*
 * A WPF user control for licensing settings that presents its text boxes and check boxes as plain
 * string and bool properties, most of whose getters return "" or false when a control or its text
 * is null. Four radio buttons choose a licensing mode, and each mode's Set method shows or hides
 * parts of the layout by setting panel heights either to zero or to the heights captured in
 * UserControl_Initialized. Those captured heights must exist before any Set method runs. Loaded
 * applies the layout for whichever mode is already checked, and Unloaded records the licensing
 * check box state. The port boxes accept only input that keeps the value in 0..65535, and the
 * HTTPS check box swaps the two default port strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace myUserControl
{
    public partial class UserControlLicensing : UserControl
    {
        /// <summary>
        /// Captured once in UserControl_Initialized. The Set methods write these back to reopen a
        /// section, and they stay 0 until that event has fired.
        /// </summary>
        private double PanelLicenseSettingsHeightInit;
        private double DockSerialNumberHeightInit;
        private double DockLicenseServerHeightInit;

        /// <summary>
        /// Record ActualHeight, the rendered size, at the moment the control unloads.
        /// </summary>
        private double PanelLicenseSettingsHeight;
        private double DockSerialNumberHeight;
        private double DockLicenseServerHeight;

        /// <summary>
        /// Saved copies of the licensing check box's enabled and checked state.
        /// SetLicensingUserChoice clears the box, so the other modes restore the checked value from
        /// LicensingEnableCheckStatus.
        /// </summary>
        private bool LicensingEnableStatus = true;
        private bool LicensingEnableCheckStatus;

        /// <summary>
        /// Mirror the radio buttons, but only when a mode is set through its property. A user click
        /// on a radio does not update them.
        /// </summary>
        private bool bAMLicSrv;
        private bool bAMLicCloudSrv;
        private bool bAMSN;
        private bool bAMHybrid;

        /// <summary>
        /// Default port strings that ctrl_EnableSecureCommCheckBox_Click switches between.
        /// </summary>
        private const string DefaultHttps = "3582";
        private const string DefaultHttp = "3581";

        public UserControlLicensing()
        {
            // InitializeComponent creates the named controls that every property and handler below
            // uses.
            this.InitializeComponent();
            CustomizationKit.Code.UILanguage.SetUILanguage();
        }

        /// <summary>
        /// The getter returns an empty string rather than null when the box or its text is missing.
        /// The setter writes straight through.
        /// </summary>
        public string HostText
        {
            get
            {
                if (ctrl_HostnameTextBox == null || ctrl_HostnameTextBox.Text == null)
                    return "";

                return ctrl_HostnameTextBox.Text;
            }
            set
            {
                ctrl_HostnameTextBox.Text = value;
            }
        }

        public string PortText
        {
            get
            {
                if (ctrl_PortnumberTextBox == null || ctrl_PortnumberTextBox.Text == null)
                    return "";

                return ctrl_PortnumberTextBox.Text;
            }
            set
            {
                ctrl_PortnumberTextBox.Text = value;
            }
        }

        /// <summary>
        /// HostBText and PortBText read and write the backup host and port boxes.
        /// </summary>
        public string HostBText
        {
            get
            {
                if (ctrl_HostnameTextBoxBackUp == null || ctrl_HostnameTextBoxBackUp.Text == null)
                    return "";

                return ctrl_HostnameTextBoxBackUp.Text;
            }
            set
            {
                ctrl_HostnameTextBoxBackUp.Text = value;
            }
        }

        public string PortBText
        {
            get
            {
                if (ctrl_PortnumberTextBoxBackUp == null || ctrl_PortnumberTextBoxBackUp.Text == null)
                    return "";

                return ctrl_PortnumberTextBoxBackUp.Text;
            }
            set
            {
                ctrl_PortnumberTextBoxBackUp.Text = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (ctrl_SerialNumber == null || ctrl_SerialNumber.Text == null)
                    return "";

                return ctrl_SerialNumber.Text;
            }
            set
            {
                ctrl_SerialNumber.Text = value;
            }
        }

        /// <summary>
        /// IsChecked is a nullable bool, so an indeterminate (null) state reads as false.
        /// </summary>
        public bool HideSerialNumber
        {
            get { return ctrl_SerialNumberHideCheckbox.IsChecked == true; }
            set { ctrl_SerialNumberHideCheckbox.IsChecked = value; }
        }

        public bool HideSerialNumberApp
        {
            get { return ctrl_SerialNumberHideAppCheckbox.IsChecked == true; }
            set { ctrl_SerialNumberHideAppCheckbox.IsChecked = value; }
        }

        public bool OverwriteSettings
        {
            get
            {
                if (ctrl_OverwriteSettingsCheckBox == null)
                    return false;

                return ctrl_OverwriteSettingsCheckBox.IsChecked == true;
            }
            set
            {
                ctrl_OverwriteSettingsCheckBox.IsChecked = value;
            }
        }

        /// <summary>
        /// Reads and writes the same check box as LicensingSettingsChecked, but this getter guards
        /// against a null control.
        /// </summary>
        public bool Unchangeable
        {
            get
            {
                if (ctrl_LicensingEnable == null)
                    return false;

                return ctrl_LicensingEnable.IsChecked == true;
            }
            set
            {
                ctrl_LicensingEnable.IsChecked = value;
            }
        }

        public bool EnableHttps
        {
            get
            {
                if (ctrl_EnableSecureCommCheckBox == null)
                    return false;

                return ctrl_EnableSecureCommCheckBox.IsChecked == true;
            }
            set
            {
                ctrl_EnableSecureCommCheckBox.IsChecked = value;
            }
        }

        public bool ShowWarningAboutExpiringLicense
        {
            get
            {
                if (ctrl_SLWEMessCheckBox == null)
                    return false;

                return ctrl_SLWEMessCheckBox.IsChecked == true;
            }
            set
            {
                ctrl_SLWEMessCheckBox.IsChecked = value;
            }
        }

        public bool LicensingSettingsChecked
        {
            get { return ctrl_LicensingEnable.IsChecked == true; }
            set { ctrl_LicensingEnable.IsChecked = value; }
        }

        /// <summary>
        /// The setter also toggles checkAllControl, so the check-all control is enabled only while
        /// the licensing check box is.
        /// </summary>
        public bool LicensingSettingsEnable
        {
            get { return ctrl_LicensingEnable.IsEnabled; }
            set
            {
                ctrl_LicensingEnable.IsEnabled = value;
                checkAllControl.IsEnabled = value;
            }
        }

        /// <summary>
        /// Setting IsChecked from code does not raise the radio's Click event, so the matching
        /// layout is applied later in UserControl_Loaded rather than here.
        /// </summary>
        public bool LicensingUserChoice
        {
            get { return ctrl_LicensingTypeUserChoiceRadio.IsChecked == true; }
            set
            {
                ctrl_LicensingTypeUserChoiceRadio.IsChecked = value;
                bAMHybrid = value;
            }
        }

        /// <summary>
        /// Saves the state before clearing it, and the order matters. For example, if the box is
        /// checked, true is saved, the box is unchecked and disabled, and a later switch to
        /// serial-number mode puts true back. Calling this twice in a row saves the already-cleared
        /// false.
        /// </summary>
        public void SetLicensingUserChoice()
        {
            LicensingEnableStatus = this.LicensingSettingsEnable;
            LicensingEnableCheckStatus = this.LicensingSettingsChecked;
            // Height 0 collapses the whole settings panel in this mode.
            Panel_LicenseSettings.Height = 0;

            this.LicensingSettingsChecked = false;
            this.LicensingSettingsEnable = false;
        }

        private void ctrl_LicensingTypeUserChoiceRadio_Click(object sender, RoutedEventArgs e)
        {
            SetLicensingUserChoice();
        }

        public bool LicensingSerialNumber
        {
            get { return ctrl_LicensingTypeSerialNumberRadio.IsChecked == true; }
            set
            {
                ctrl_LicensingTypeSerialNumberRadio.IsChecked = value;
                bAMSN = value;
            }
        }

        /// <summary>
        /// Serial-number mode reopens the panel and the serial-number dock at their initial heights
        /// and collapses the license-server dock.
        /// </summary>
        public void SetLicensingSerialNumber()
        {
            Panel_LicenseSettings.Height = PanelLicenseSettingsHeightInit;
            dockserialnumber.Height = DockSerialNumberHeightInit;
            docklicensingserver.Height = 0;

            this.LicensingSettingsEnable = true;
            this.LicensingSettingsChecked = LicensingEnableCheckStatus;
        }
        private void ctrl_LicensingTypeSerialNumberRadio_Click(object sender, RoutedEventArgs e)
        {
            SetLicensingSerialNumber();
        }

        public bool LicensingServer
        {
            get { return ctrl_LicensingTypeLicensingServerRadio.IsChecked == true; }
            set
            {
                ctrl_LicensingTypeLicensingServerRadio.IsChecked = value;
                bAMLicSrv = value;
            }
        }

        /// <summary>
        /// License-server mode is the mirror of serial-number mode: the server dock is shown and
        /// the serial-number dock is collapsed.
        /// </summary>
        public void SetLicensingServer()
        {
            Panel_LicenseSettings.Height = PanelLicenseSettingsHeightInit;
            docklicensingserver.Height = DockLicenseServerHeightInit;
            dockserialnumber.Height = 0;

            this.LicensingSettingsEnable = true;
            this.LicensingSettingsChecked = LicensingEnableCheckStatus;
        }

        public bool LicensingCloudServer
        {
            get { return ctrl_LicensingTypeLicensingCloudServerRadio.IsChecked == true; }
            set
            {
                ctrl_LicensingTypeLicensingCloudServerRadio.IsChecked = value;
                bAMLicCloudSrv = value;
            }
        }

        /// <summary>
        /// Cloud mode shows the panel but collapses both docks. It disables the check box while
        /// still restoring its saved checked value.
        /// </summary>
        public void SetLicensingCloudServer()
        {
            Panel_LicenseSettings.Height = PanelLicenseSettingsHeightInit;
            docklicensingserver.Height = 0;
            dockserialnumber.Height = 0;

            this.LicensingSettingsEnable = false;
            this.LicensingSettingsChecked = LicensingEnableCheckStatus;
        }

        private void ctrl_LicensingTypeLicensingServerRadio_Click(object sender, RoutedEventArgs e)
        {
            SetLicensingServer();
        }

        private void ctrl_LicensingTypeLicensingCloudServerRadio_Click(object sender, RoutedEventArgs e)
        {
            SetLicensingCloudServer();
        }

        /// <summary>
        /// Initialized fires after the XAML values are applied, so these are the declared heights.
        /// An unset WPF Height is NaN, and writing NaN back later returns that element to automatic
        /// sizing.
        /// </summary>
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            PanelLicenseSettingsHeightInit = Panel_LicenseSettings.Height;
            DockSerialNumberHeightInit = dockserialnumber.Height;
            DockLicenseServerHeightInit = docklicensingserver.Height;
        }

        /// <summary>
        /// Each mode is checked in a fixed order. If more than one reports checked, the Set method
        /// applied last decides the layout.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (LicensingUserChoice)
            {
                SetLicensingUserChoice();
            }
            if (LicensingSerialNumber)
            {
                SetLicensingSerialNumber();
            }
            if (LicensingServer)
            {
                SetLicensingServer();
            }
            if (LicensingCloudServer)
            {
                SetLicensingCloudServer();
            }
        }

        /// <summary>
        /// In user-choice mode the box was forcibly cleared and disabled, so saving here would
        /// overwrite the remembered state. The save is therefore skipped in that mode.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            PanelLicenseSettingsHeight = Panel_LicenseSettings.ActualHeight;
            DockSerialNumberHeight = dockserialnumber.ActualHeight;
            DockLicenseServerHeight = docklicensingserver.ActualHeight;
            if (!this.LicensingUserChoice)
            {
                LicensingEnableStatus = LicensingSettingsEnable;
                LicensingEnableCheckStatus = LicensingSettingsChecked;
            }
        }

        /// <summary>
        /// First the input is rejected unless IsNumber accepts it. If the existing text plus the
        /// new text then parses as an int, the range test replaces that result. For example, "6553"
        /// + "6" gives 65536, which is rejected, while "80" + "8" gives 808, which is accepted.
        /// When the parse throws, the IsNumber result stands. The new text is appended at the end
        /// whatever the caret position.
        /// </summary>
        private void ctrl_PortnumberTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            bool Ishold = obraVan.StringTool.IsNumber(e.Text);
            if (Ishold) e.Handled = false;
            else e.Handled = true;

            try
            {
                int intTest = Convert.ToInt32(((TextBox)e.Source).Text + e.Text);
                e.Handled = intTest < 0 || intTest > 65535;
            }
            catch
            {
            }
        }

        #region default text
        /// <summary>
        /// Loaded from the project resources by the field initializer, which runs before the
        /// constructor body.
        /// </summary>
        private string default_ctrl_text = CustomizationKit.Properties.Resources.String_UseDefaultValue;
        #endregion

        private void ctrl_LicensingEnable_MouseEnter(object sender, MouseEventArgs e)
        {
            // The column index comes from the "GridCol_Content" resource and is unboxed with an
            // int cast, so that resource must hold an int. Enter passes true and Leave passes
            // false.
            CustomizationKit.Code.AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)FindResource("GridCol_Content"), true);
        }
        private void ctrl_LicensingEnable_MouseLeave(object sender, MouseEventArgs e)
        {
            CustomizationKit.Code.AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)FindResource("GridCol_Content"), false);
        }

        /// <summary>
        /// Check-all and uncheck-all affect only the licensing check box.
        /// </summary>
        private void checkAllControl_ClickCheckAll(object sender, RoutedEventArgs e)
        {
            SetAllControl(true);
        }

        private void checkAllControl_ClickCheckUnAll(object sender, RoutedEventArgs e)
        {
            SetAllControl(false);
        }

        /// <summary>
        /// Writes IsChecked directly, so the saved LicensingEnableCheckStatus is updated only on
        /// Unloaded or on switching to user choice.
        /// </summary>
        private void SetAllControl(bool value)
        {
            ctrl_LicensingEnable.IsChecked = value;
        }

        /// <summary>
        /// A port is swapped only while it still equals the other default, so custom ports survive.
        /// For example, enabling HTTPS turns "3581" into "3582" but leaves "4000" unchanged. The
        /// main and backup boxes are handled independently.
        /// </summary>
        private void ctrl_EnableSecureCommCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (this.EnableHttps)
            {
                if (ctrl_PortnumberTextBox.Text == DefaultHttp)
                {
                    ctrl_PortnumberTextBox.Text = DefaultHttps;
                }
                if (ctrl_PortnumberTextBoxBackUp.Text == DefaultHttp)
                {
                    ctrl_PortnumberTextBoxBackUp.Text = DefaultHttps;
                }
            }
            else
            {
                if (ctrl_PortnumberTextBox.Text == DefaultHttps)
                {
                    ctrl_PortnumberTextBox.Text = DefaultHttp;
                }
                if (ctrl_PortnumberTextBoxBackUp.Text == DefaultHttps)
                {
                    ctrl_PortnumberTextBoxBackUp.Text = DefaultHttp;
                }
            }
        }
    }
}
