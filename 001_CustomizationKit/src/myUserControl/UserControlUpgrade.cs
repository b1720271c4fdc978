/*
 * Exposes the control's upgrade options as typed properties: three radio buttons become one
 * three-way legacy choice, and three check boxes become separate flags. The getters read the
 * controls directly rather than a stored field, so they always report what the user has currently
 * set.
 */
using System.Windows;
using System.Windows.Controls;

namespace myUserControl
{
    /// <summary>
    /// Interaction logic for UserControlUpgrade.xaml
    /// </summary>
    public partial class UserControlUpgrade : UserControl
    {
        public enum LEGACY_BEHAVIOUR
        {
            ASK,
            KEEP,
            REMOVE
        }

        public UserControlUpgrade()
        {
            InitializeComponent();
        }

        /// <summary>
        /// IsChecked is a nullable bool, so comparing it with true reads an unset (null) button as
        /// false.
        /// </summary>
        private bool LegacyBehaviour_Ask   { get => Radio_LegacyAskTheUser.IsChecked ==true; set { Radio_LegacyAskTheUser.IsChecked  = value; } }
        private bool LegacyBehaviour_Remove { get => Radio_LegacyRemove. IsChecked ==true; set { Radio_LegacyRemove.IsChecked = value; } }
        private bool LegacyBehaviour_Keep { get => Radio_LegacyKeep.IsChecked == true; set { Radio_LegacyKeep.IsChecked = value; } }

        public LEGACY_BEHAVIOUR LegacyBehaviour
        {
            set
            {
                // All three radios are written on every branch. Any value other than REMOVE or
                // KEEP, including an undefined cast integer, selects ASK.
                if (value== LEGACY_BEHAVIOUR.REMOVE) { LegacyBehaviour_Remove = true; LegacyBehaviour_Keep = false; LegacyBehaviour_Ask = false; return; }
                if (value == LEGACY_BEHAVIOUR.KEEP) { LegacyBehaviour_Remove = false; LegacyBehaviour_Keep = true; LegacyBehaviour_Ask = false; return; }
                LegacyBehaviour_Remove = false; LegacyBehaviour_Keep = false; LegacyBehaviour_Ask = true;
            }
            get
            {
                // REMOVE is checked first, then KEEP. If no radio is checked, the result falls
                // back to ASK.
                if (LegacyBehaviour_Remove) { return LEGACY_BEHAVIOUR.REMOVE; }
                if (LegacyBehaviour_Keep) { return LEGACY_BEHAVIOUR.KEEP; }
                return LEGACY_BEHAVIOUR.ASK;
            }

        }
        /// <summary>
        /// An indeterminate (null) check box reads as false, as with the radios.
        /// </summary>
        public bool PreviousBehaviour_RemoveNoQuestion { set => Check_PreviousNoQuestion.IsChecked = value;  get => Check_PreviousNoQuestion.IsChecked == true; }
        public bool PreviousBehaviour_KeepSettings { set => Check_PreviousKeepSettings.IsChecked = value; get => Check_PreviousKeepSettings.IsChecked == true; }
        public bool PreviousBehaviour_PreserveUI { set => Check_PreviousPreserveUI.IsChecked = value; get => Check_PreviousPreserveUI.IsChecked == true; }
    }
}
