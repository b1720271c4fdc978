/*
 * Wraps a WPF panel of integration checkboxes and exposes each checkbox as a bool property, plus a
 * text property for the OCR page count. The wds, wds_ocr and wds_useocr checkboxes drive a cascade
 * that enables or disables the dependent options. Clicks, property setters and the Loaded event
 * all rerun this cascade. InitExternalDependency_LimitedReaderMode can lock six integrations to
 * fixed values and show their info panels. It keeps each pair's earlier checked states in the
 * backup fields so it can put them back when the lock is released.
 */
using CustomizationKit.Code;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace myUserControl
{
    /// <summary>
    /// Logique d'interaction pour UserControlIntegration.xaml
    /// </summary>
    public partial class UserControlIntegration : UserControl
    {
        /// <summary>
        /// These hold the checked state and the Enable checked state of each locked integration
        /// while limited reader mode is on. Null means no backup is held, and a restore then falls
        /// back to the defaults in InitExternalDependency.
        /// </summary>
        private bool? LimitedReaderMode_Backup_WE;
        private bool? LimitedReaderMode_Backup_W;
        private bool? LimitedReaderMode_Backup_E;
        private bool? LimitedReaderMode_Backup_P;
        private bool? LimitedReaderMode_Backup_O;
        private bool? LimitedReaderMode_Backup_IE;
        private bool? LimitedReaderMode_Backup_WEEnable;
        private bool? LimitedReaderMode_Backup_WEnable;
        private bool? LimitedReaderMode_Backup_EEnable;
        private bool? LimitedReaderMode_Backup_PEnable;
        private bool? LimitedReaderMode_Backup_OEnable;
        private bool? LimitedReaderMode_Backup_IEEnable;

        public UserControlIntegration()
        {
            InitializeComponent();

            UILanguage.SetUILanguage();
        }

        private void UserControlIntegration_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs the cascade once at load, so enabled states match the checked values set in
            // XAML or through the properties before loading.
            ManageWDSControls();
        }

        public bool integration_internetexplorer
        {
            set { ctrl_integration_internetexplorer.IsChecked = value; }
            get
            {
                // IsChecked is a bool?, so comparing it with true turns both false and the
                // indeterminate null state into false.
                var checkState  = ctrl_integration_internetexplorer.IsChecked;
                return checkState ==true ;
            }
        }
        public bool integration_windowsexplorer
        {
            set { ctrl_integration_windowsexplorer.IsChecked = value; }
            get
            {
                var checkState = ctrl_integration_windowsexplorer.IsChecked;
                return checkState == true;
            }
        }

        public bool integration_word
        {
            set { ctrl_integration_word.IsChecked = value; }
            get
            {
                var checkState = ctrl_integration_word.IsChecked;
                return checkState == true;
            }
        }
        public bool integration_excel
        {
            set { ctrl_integration_excel.IsChecked = value; }
            get
            {
                var checkState = ctrl_integration_excel.IsChecked;
                return checkState == true;
            }
        }
        public bool integration_powerpoint
        {
            set { ctrl_integration_powerpoint.IsChecked = value; }
            get
            {
                var checkState = ctrl_integration_powerpoint.IsChecked;
                return checkState == true;
            }
        }
        public bool integration_outlook
        {
            set { ctrl_integration_outlook.IsChecked = value; }
            get
            {
                var checkState = ctrl_integration_outlook.IsChecked;
                return checkState == true;
            }
        }


        public bool integration_wds
        {
            // Setting this in code raises no Click event, so the setter calls ManageWDSControls
            // itself to keep the dependent controls' enabled states current.
            set { ctrl_wds.IsChecked = value; ManageWDSControls(); }
            get
            {
                var checkState = ctrl_wds.IsChecked;
                return checkState  ==  true;
            }
        }
        public bool integration_wds_ocr
        {
            set { ctrl_wds_ocr.IsChecked = value; ManageWDSControls(); }
            get
            {
                var checkState = ctrl_wds_ocr.IsChecked;
                return checkState == true;
            }
        }
        public bool integration_wds_useocr
        {
            set { ctrl_wds_useocr.IsChecked = value; ManageWDSControls(); }
            get 
            {
                var checkState = ctrl_wds_useocr.IsChecked;
                return checkState == true;
            }
        }
        public string integration_wds_ocrpages
        {
            // An empty string is stored as "0". Any other value, null included, is stored as it
            // is. The getter returns the raw text, which is not checked to be a number.
            set { ctrl_wds_ocrpages.Text = value== "" ? "0" :value ; }
            get { return ctrl_wds_ocrpages.Text; }
        }


        public bool integration_wds_eDiscovery
        {
            set { ctrl_wds_ediscovery.IsChecked = value; }
            get
            {
                var checkState = ctrl_wds_ediscovery.IsChecked;
                return checkState == true;
            }
        }

        /// <summary>
        /// Works only from the current checked values. wds enables ocr. wds and ocr together enable
        /// useocr and ediscovery. All three are needed to enable ocrpages. For example, with wds
        /// checked and ocr unchecked, only ctrl_wds_ocr is enabled. Only IsEnabled changes here, so
        /// a disabled checkbox keeps whatever checked state it had.
        /// </summary>
        private void ManageWDSControls()
        {
            ctrl_wds_ocr.IsEnabled = ctrl_wds.IsChecked == true ;
            ctrl_wds_useocr.IsEnabled = ctrl_wds.IsChecked == true && ctrl_wds_ocr.IsChecked == true;
            ctrl_wds_ocrpages.IsEnabled = ctrl_wds.IsChecked == true && ctrl_wds_ocr.IsChecked == true && ctrl_wds_useocr.IsChecked == true;
            ctrl_wds_ediscovery.IsEnabled = ctrl_wds.IsChecked == true && ctrl_wds_ocr.IsChecked == true;
        }

  
        private void ctrl_wds_Click(object sender, RoutedEventArgs e)
        {
            ManageWDSControls();
        }

        private void ctrl_wds_ocr_Click(object sender, RoutedEventArgs e)
        {
            ManageWDSControls();
        }

        private void ctrl_wds_useocr_Click(object sender, RoutedEventArgs e)
        {
            ManageWDSControls();
        }
        /// <summary>
        /// Filters typed text before it reaches the box. Text that int.TryParse accepts gets
        /// through, and so does a single ".". Anything else, such as "a" or "-", is marked handled
        /// and dropped.
        /// </summary>
        private void ctrl_wds_ocrpages_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int i;
            bool convertionOk = int.TryParse(e.Text, out i);
            if (convertionOk==false && e.Text !=".")
            {
                e.Handled = true;
                return;
            }
        }


        private void ctrl_visibility_MouseEnter(object sender, MouseEventArgs e)
        {
            // The column index comes from the "GridCol_Content" resource. FindResource throws if
            // that resource is missing, and the cast needs it to be a boxed int. The last argument
            // is true on enter and false on leave.
            CustomizationKit.Code.AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)this.FindResource("GridCol_Content"), true);
        }
        private void ctrl_visibility_MouseLeave(object sender, MouseEventArgs e)
        {
            CustomizationKit.Code.AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)this.FindResource("GridCol_Content"), false);
        }
        private void CustomControlCheckAll_ClickCheckAll(object sender, RoutedEventArgs e)
        {
            SetAllControl(true);
        }
        private void checkAllControl_ClickCheckUnAll(object sender, RoutedEventArgs e)
        {
            SetAllControl(false);
        }
        /// <summary>
        /// Only the Enable checkboxes change here, including ctrl_wdsEnable. The state checkboxes
        /// and the WDS cascade are left as they are.
        /// </summary>
        private void SetAllControl(bool value)
        {
            ctrl_integration_wordEnable.IsChecked = value;
            ctrl_integration_excelEnable.IsChecked = value;
            ctrl_integration_powerpointEnable.IsChecked = value;
            ctrl_integration_outlookEnable.IsChecked = value;
            ctrl_integration_windowsexplorerEnable.IsChecked = value;
            ctrl_integration_internetexplorerEnable.IsChecked = value;
            ctrl_wdsEnable.IsChecked = value;
        }

        /// <summary>
        /// Applies the same lock or unlock to six integrations, each with its own pair of backup
        /// fields and its own info panel. The WDS controls are not part of this.
        /// </summary>
        public void InitExternalDependency_LimitedReaderMode(bool value,bool packageOpeningMode)
        {
            InitExternalDependency(value, ref ctrl_integration_windowsexplorer, ref ctrl_integration_windowsexplorerEnable, ref LimitedReaderMode_Backup_WE, ref LimitedReaderMode_Backup_WEEnable, ref ctrl_integration_windowsexplorerInfo, packageOpeningMode);
            InitExternalDependency(value, ref ctrl_integration_word, ref ctrl_integration_wordEnable, ref LimitedReaderMode_Backup_W, ref LimitedReaderMode_Backup_WEnable, ref ctrl_integration_wordInfo, packageOpeningMode);
            InitExternalDependency(value, ref ctrl_integration_excel, ref ctrl_integration_excelEnable, ref LimitedReaderMode_Backup_E, ref LimitedReaderMode_Backup_EEnable, ref ctrl_integration_excelInfo, packageOpeningMode);
            InitExternalDependency(value, ref ctrl_integration_powerpoint, ref ctrl_integration_powerpointEnable, ref LimitedReaderMode_Backup_P, ref LimitedReaderMode_Backup_PEnable, ref ctrl_integration_powerpointInfo, packageOpeningMode);
            InitExternalDependency(value, ref ctrl_integration_outlook, ref ctrl_integration_outlookEnable, ref LimitedReaderMode_Backup_O, ref LimitedReaderMode_Backup_OEnable, ref ctrl_integration_outlookInfo, packageOpeningMode);
            InitExternalDependency(value, ref ctrl_integration_internetexplorer, ref ctrl_integration_internetexplorerEnable, ref LimitedReaderMode_Backup_IE, ref LimitedReaderMode_Backup_IEEnable, ref ctrl_integration_internetexplorerInfo, packageOpeningMode);
        }
        /// <summary>
        /// When externalValue is true, the info panel is shown at the "InfoPanelHeight" resource
        /// height and both checkboxes are locked. The state checkbox is forced to false and the
        /// Enable checkbox to true, after their previous values are saved. When externalValue is
        /// false, the panel is hidden and collapsed to height 0, and both checkboxes are unlocked.
        /// Their values are then restored from the backups.
        /// </summary>
        private void InitExternalDependency(bool externalValue, ref CheckBox checkbox_State, ref CheckBox checkbox_Enable, ref bool? state_backup, ref bool? enable_backup, ref DockPanel panelDesc, bool packageOpeningMode)
        {
            bool ExternalDependencyValueIsChanged = externalValue;

            panelDesc.Visibility = ExternalDependencyValueIsChanged ? Visibility.Visible : Visibility.Hidden;
            panelDesc.Height = ExternalDependencyValueIsChanged ? Convert.ToDouble(this.Resources["InfoPanelHeight"]) : 0;
            // In package opening mode, only the info panel is updated. The checkboxes stay
            // enabled, and their values and the backups are left untouched.
            if (packageOpeningMode ==true)
            {
                //ici,  on a déja restauré le bon état. On doit pas empicher l'utilisateur de changer l'état de la fonctionnalité
                //donc, inutile de gerer le backup/restore de l'état du control
                return;
            }

            checkbox_State.IsEnabled = ! externalValue;
            checkbox_Enable.IsEnabled = !externalValue; 

            if (ExternalDependencyValueIsChanged ==true)
            {
                // The backup is taken before the values are forced, so the user's own choices can
                // be put back on a later call with false.
                state_backup= checkbox_State.IsChecked;
                enable_backup = checkbox_Enable.IsChecked;

                checkbox_State.IsChecked = false ;
                checkbox_Enable.IsChecked = true;
            }
            else
            {
                if (state_backup.HasValue)
                {
                    checkbox_State.IsChecked = state_backup;
                }
                else
                {
                    //valeur par défaut
                    checkbox_State.IsChecked = true;
                }

                if (enable_backup.HasValue)
                {
                    checkbox_Enable.IsChecked = enable_backup;
                }
                else
                {
                    //valeur par défaut
                    checkbox_Enable.IsChecked = false;
                }

                // Clearing the backups means the next lock saves fresh values. A later unlock
                // without a lock in between uses the defaults instead of stale values.
                state_backup = null;
                enable_backup = null;
            }
        }       
    }
}
