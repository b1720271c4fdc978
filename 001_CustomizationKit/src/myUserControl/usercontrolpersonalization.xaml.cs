/*
 * Presents the user name, organization and install directory as string properties, each backed by
 * a text box and a check box where a checked box means "use the default" and reads as an empty
 * string. The setters reverse this: a non-empty value fills the text box and unchecks its box,
 * while an empty value goes through MakeDefault to clear the text and check the box. A folder
 * picker fills the install directory box. Mouse handlers pass grid-cell highlighting to a shared
 * helper, and the check-all buttons set three enable boxes together. Key and paste handlers on
 * combo boxes share one length cap and beep when they refuse input.
 */
using CustomizationKit.Code;
using CustomizationKit.Properties;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace myUserControl
{
    /// <summary>
    /// Interaction logic for UserControlPersonalization.xaml
    /// </summary>
    public partial class UserControlPersonalization : UserControl
    {
        #region CONSTRUCTORS
        public UserControlPersonalization()
        {
            InitializeComponent();
            UILanguage.SetUILanguage();
        }
        #endregion

        #region Personalization
        /// <summary>
        /// Returns "" while either control is still null, when the text is null, or when the
        /// default box is checked; otherwise it returns the typed text, so "Ann" with the box
        /// unchecked gives "Ann" and with the box checked gives "".
        /// </summary>
        public string UserName
        {
            get
            {
                if (ctrl_UserNameTextBox == null || ctrl_UserNameCheckBox == null)
                {
                    return "";
                }
                if (ctrl_UserNameTextBox.Text == null)
                {
                    return "";
                }
                return ctrl_UserNameCheckBox.IsChecked==true?
                    "" : ctrl_UserNameTextBox.Text;
            }
            set
            {
                // Only the exact empty string selects the default, so null takes the first branch
                // like any other non-empty value.
                if (value != "")
                {
                    ctrl_UserNameTextBox.Text = value;
                    ctrl_UserNameCheckBox.IsChecked = false;
                }
                else
                {
                    MakeDefault(ctrl_UserNameTextBox, ctrl_UserNameCheckBox);
                }
            }
        }

        // Get string value for Organization
        public string Organization
        {
            get
            {
                if (ctrl_OrganizationTextBox == null || ctrl_OrganizationCheckBox == null)
                {
                    return "";
                }
                if (ctrl_OrganizationTextBox.Text == null)
                {
                    return "";
                }
                return ctrl_OrganizationCheckBox.IsChecked==true? 
                    "" : ctrl_OrganizationTextBox.Text;
            }
            set
            {
                if(value != "")
                {
                    ctrl_OrganizationTextBox.Text = value;
                    ctrl_OrganizationCheckBox.IsChecked = false;
                }
                else
                {
                    MakeDefault(ctrl_OrganizationTextBox, ctrl_OrganizationCheckBox);
                }
            }
        }

        private string default_ctrl_text = CustomizationKit.Properties.Resources.String_UseDefaultValue;
        /// <summary>
        /// Returns with no change if either control is missing; otherwise it clears the text before
        /// checking the box, so the matching getter yields "" by both routes.
        /// </summary>
        private void MakeDefault(TextBox objectTextBox, CheckBox objectCheckBox)
        {
            if (objectTextBox == null || objectCheckBox == null)
            {
                return;
            }
            objectTextBox.Text = "";
            objectCheckBox.IsChecked = true;
        }

        // Get string value for InstallDir
        public string InstallDir
        {
            get
            {
                if (ctrl_InstallDirTextBox == null)
                {
                    return "";
                }
                if (ctrl_InstallDirTextBox.Text == null)
                {
                    return "";
                }
                return ctrl_InstallDirCheckBox.IsChecked == true ? 
                    "" : ctrl_InstallDirTextBox.Text;
            }
            set
            {
                if (value != "")
                {
                    ctrl_InstallDirTextBox.Text = value;
                    ctrl_InstallDirCheckBox.IsChecked = false;
                }
                else
                {
                    MakeDefault(ctrl_InstallDirTextBox, ctrl_InstallDirCheckBox);
                }
            }
        }
        #endregion
        #region MANIPULATE TEXTBOX INPUT
        /// <summary>
        /// Shared by the key and paste handlers below, which are the only places the cap is
        /// enforced.
        /// </summary>
        private const int MAX_COMBO_LENGTH = 50;
        #endregion

        #region FOLDER_OPEN DIALOG
        private void ButtonBrowse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new CommonOpenFileDialog();
            // The dialog opens at the current text only when that text names an existing
            // directory; otherwise the dialog picks its own starting folder.
            if (Directory.Exists(ctrl_InstallDirTextBox.Text))
            {
                dialog.InitialDirectory = ctrl_InstallDirTextBox.Text;
            }
            dialog.Title = CustomizationKit.Properties.Resources.String_Personalization_DestinationFolder;
            dialog.IsFolderPicker = true;
            // If the dialog is cancelled, the text box keeps its previous value; otherwise the
            // chosen folder path replaces it.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                ctrl_InstallDirTextBox.Text = dialog.FileName;
            }
        }
        #endregion

        #region MOUSE UI INTERACTIVE
        private void ctrl_visibility_MouseEnter(object sender, MouseEventArgs e)
        {
            // The GridCol_Content resource must be an int, or this cast throws. Enter passes true
            // and leave passes false to the same helper.
            AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)this.FindResource("GridCol_Content"), true);
        }

        private void ctrl_visibility_MouseLeave(object sender, MouseEventArgs e)
        {
            AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)this.FindResource("GridCol_Content"), false);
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
        /// Used by both the check-all and uncheck-all handlers, so all three enable boxes always
        /// end up in the same state.
        /// </summary>
        private void SetAllControl(bool value)
        {
            ctrl_UserNameEnable.IsChecked = value;
            ctrl_OrganizationEnable.IsChecked = value;
            ctrl_InstallDirComboEnable.IsChecked = value;
        }
        #endregion

        #region COMBOBOX THRESHOLD SETVICE
        private void ctrl_Combo_PreviewKeyDown_WithLimit(object sender, KeyEventArgs e)
        {
            // Blocking starts only once the text is longer than the cap. At 50 characters one more
            // key is still let through, giving 51, and the next printable key is then refused with
            // a beep. Keys accepted by IsAcceptableKey keep working.
            if (((ComboBox)sender).Text.Length > MAX_COMBO_LENGTH)
            {
                if (!IsAcceptableKey(e.Key))
                {
                    e.Handled = true;
                    SystemSounds.Beep.Play();
                }
            }
        }
        private void ctrl_Combo_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            try
            {
                ComboBox objComboBox = (ComboBox)sender;
                // If the pasted data is not a string, paste is null and reading its Length throws;
                // the empty catch swallows this and the paste is not cancelled.
                string paste = e.DataObject.GetData(typeof(string)) as string;
                // With 45 characters present, a 6-character paste totals 51 and is cancelled,
                // while a 5-character paste totals 50 and is allowed.
                if (objComboBox.Text.Length + paste.Length > MAX_COMBO_LENGTH)
                {
                    e.Handled = true;
                    SystemSounds.Beep.Play();
                }
            }
            catch { }
        }

        /// <summary>
        /// Whitelist of keys allowed past the length cap: editing keys, arrows, Home, End, Page Up
        /// (Prior), Page Down (Next), Clear, Tab, Caps Lock (Capital) and the left and right
        /// modifiers. Every other key returns false.
        /// </summary>
        private bool IsAcceptableKey(Key key)
        {
            if (key == Key.Back)
                return true;
            if (key == Key.Left)
                return true;
            if (key == Key.LeftAlt)
                return true;
            if (key == Key.LeftCtrl)
                return true;
            if (key == Key.LeftShift)
                return true;
            if (key == Key.Right)
                return true;
            if (key == Key.RightAlt)
                return true;
            if (key == Key.RightCtrl)
                return true;
            if (key == Key.RightShift)
                return true;
            if (key == Key.Capital)
                return true;
            if (key == Key.Delete)
                return true;
            if (key == Key.End)
                return true;
            if (key == Key.Home)
                return true;
            if (key == Key.Up)
                return true;
            if (key == Key.Down)
                return true;
            if (key == Key.Next)
                return true;
            if (key == Key.Prior)
                return true;
            if (key == Key.Clear)
                return true;
            if (key == Key.Tab)
                return true;
            return false;
        }
        #endregion
    }
}
