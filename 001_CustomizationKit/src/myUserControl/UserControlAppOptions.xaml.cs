/*
 * Backs a WPF options page: most public properties each wrap one control on the page, exposing
 * check boxes as bool and combo boxes as numeric strings. Combo box text is translated to a
 * SelectedIndex on write and back on read, with a fixed index chosen when the text is not a known
 * value. The InitExternalDependency methods lock or unlock options and show or collapse their info
 * panels based on outside conditions, and the mouse handlers bold the option that belongs to a
 * hovered info panel. Signing reasons are held as an original list plus a working copy, which the
 * edit dialog can replace.
 */
using CustomizationKit.Code;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace myUserControl
{
    /// <summary>
    /// Interaction logic for UserControlAppOptions.xaml
    /// </summary>
    public partial class UserControlAppOptions : UserControl
    {
        public UserControlAppOptions()
        {
            InitializeComponent();
        }

        public Boolean appoptions_addUILanguages
        {
            // Like every bool property here, the getter compares IsChecked with true, so an
            // indeterminate (null) check box reads as false.
            get { return ctrl_appoptions_addUILanguages.IsChecked == true; }
            set { ctrl_appoptions_addUILanguages.IsChecked = value; }

        }

        public string skincolor
        {
            get
            {
                // The stored value is one-based: the third item (index 2) reads as "3". With
                // nothing selected (index -1), this returns "0".
                return Convert.ToString((ctrl_skincolor.SelectedIndex + 1));
            }
            set
            {
                // Starts at 2 so that text Convert.ToInt32 cannot parse falls back to item 2,
                // which is index 1.
                var temp = 2;
                try { temp = Convert.ToInt32(value); }
                catch { temp = 2; }
                // Zero, negatives and numbers above the item count select index 2, not index 1.
                // For example, "0" selects index 2, "abc" selects index 1 through the catch, and
                // "3" selects index 2 through temp - 1. A null string converts to 0 and so also
                // selects index 2.
                if (temp > ctrl_skincolor.Items.Count || temp <= 0)
                {
                    ctrl_skincolor.SelectedIndex = 2;
                }
                else { ctrl_skincolor.SelectedIndex = temp - 1; }


            }
        }
        public string DefaultPageLayout
        {
            get
            {
                // One-based like skincolor: index 0 reads as "1".
                return Convert.ToString((ctrl_DefaultPageLayout.SelectedIndex + 1));
            }
            set
            {
                var temp = 0;
                // Unparsable text falls back to 0, which then counts as out of range, so it ends
                // up at index 0, the same as "1".
                try { temp = Convert.ToInt32(value); }
                catch { temp = 0; }
                // Both the out-of-range case and the valid case for "1" land on index 0.
                if (temp > ctrl_DefaultPageLayout.Items.Count || temp <= 0)
                {
                    ctrl_DefaultPageLayout.SelectedIndex = 0;
                }
                else { ctrl_DefaultPageLayout.SelectedIndex = temp - 1; }
            }
        }

        public string DefaultZoom
        {
            get
            {
                // This table is the exact inverse of the setter's switch, so any value written by
                // the setter reads back unchanged. For example, "8192" sets index 6, and index 6
                // returns "8192".
                switch (ctrl_DefaultZoom.SelectedIndex)
                {
                    // Indices 0 to 5 map to the values 6 down to 1, in descending order.
                    case 0: return "6";
                    case 1: return "5";
                    case 2: return "4";
                    case 3: return "3";
                    case 4: return "2";
                    case 5: return "1";

                    case 6: return "8192";
                    case 7: return "16384";

                    case 8: return "32768";
                    case 9: return "49152";

                    case 10: return "65536";

                    case 11: return "81920";

                    case 12: return "98304";
                    case 13: return "131072";

                    case 14: return "262144";
                    case 15: return "524288";

                    case 16: return "1048576";
                    case 17: return "2097152";

                    case 18: return "4194304";


                    // Any index outside 0 to 18, including -1 when nothing is selected, reads as
                    // "6", the same as index 0.
                    default: return "6";
                }
            }
            set
            {
                var temp = 0;
                try { temp = Convert.ToInt32(value); }
                catch { temp = 6; }
                // Zero and negatives also fall to the switch's default case, which selects index 0
                // again.
                if (temp <= 0)
                {
                    ctrl_DefaultZoom.SelectedIndex = 0;
                }

                // Only the exact values listed here are accepted. Any other number, such as 7 or
                // 8193, selects index 0, so it reads back as "6".
                switch (temp)
                {
                    case 6: ctrl_DefaultZoom.SelectedIndex = 0; break;
                    case 5: ctrl_DefaultZoom.SelectedIndex = 1; break;
                    case 4: ctrl_DefaultZoom.SelectedIndex = 2; break;
                    case 3: ctrl_DefaultZoom.SelectedIndex = 3; break;
                    case 2: ctrl_DefaultZoom.SelectedIndex = 4; break;
                    case 1: ctrl_DefaultZoom.SelectedIndex = 5; break;

                    case 8192: ctrl_DefaultZoom.SelectedIndex = 6; break;
                    case 16384: ctrl_DefaultZoom.SelectedIndex = 7; break;

                    case 32768: ctrl_DefaultZoom.SelectedIndex = 8; break;
                    case 49152: ctrl_DefaultZoom.SelectedIndex = 9; break;

                    case 65536: ctrl_DefaultZoom.SelectedIndex = 10; break;

                    case 81920: ctrl_DefaultZoom.SelectedIndex = 11; break;

                    case 98304: ctrl_DefaultZoom.SelectedIndex = 12; break;
                    case 131072: ctrl_DefaultZoom.SelectedIndex = 13; break;

                    case 262144: ctrl_DefaultZoom.SelectedIndex = 14; break;
                    case 524288: ctrl_DefaultZoom.SelectedIndex = 15; break;

                    case 1048576: ctrl_DefaultZoom.SelectedIndex = 16; break;
                    case 2097152: ctrl_DefaultZoom.SelectedIndex = 17; break;

                    case 4194304: ctrl_DefaultZoom.SelectedIndex = 18; break;

                    default: ctrl_DefaultZoom.SelectedIndex = 0; break;
                }

            }
        }

        public Boolean appoptions_allowrunjavascript
        {
            get { return ctrl_appoptions_allowrunjavascript.IsChecked == true; }
            // This only sets the box. Any link to the trustcert option below would have to be
            // handled elsewhere, because this setter does not touch it.
            set { ctrl_appoptions_allowrunjavascript.IsChecked = value; }
        }

        public Boolean appoptions_allowrunjavascript_trustcert
        {
            get { return ctrl_appoptions_allowrunjavascript_trustcert.IsChecked == true; }
            set { ctrl_appoptions_allowrunjavascript_trustcert.IsChecked = value; }
        }

        public Boolean appoptions_view_iepdf
        {
            get { return ctrl_appoptions_view_iepdf.IsChecked == true; }
            set { ctrl_appoptions_view_iepdf.IsChecked = value; }
        }

        public Boolean appoptions_view_wds
        {
            get { return ctrl_appoptions_view_wds.IsChecked == true; }
            set { ctrl_appoptions_view_wds.IsChecked = value; }
        }

        public Boolean appoptions_view_edocs
        {
            get { return ctrl_appoptions_view_edocs.IsChecked == true; }
            set { ctrl_appoptions_view_edocs.IsChecked = value; }
        }

        public Boolean appoptions_view_weldavo
        {
            get { return ctrl_appoptions_view_weldavo.IsChecked == true; }
            set { ctrl_appoptions_view_weldavo.IsChecked = value; }
        }
        /// <summary>
        /// A true value enables and ticks the eDocs option and collapses its info panel. A false
        /// value disables and unticks the option and shows the panel. Because Hidden still reserves
        /// layout space in WPF, the height is also set to 0 to close the gap.
        /// </summary>
        public void InitExternalDependency_eDocs(Boolean value)
        {
            ctrl_appoptions_view_edocs.IsEnabled = value;
            ctrl_appoptions_view_edocs.IsChecked = value;
            Panel_eDocsInfo.Visibility = value ? Visibility.Hidden : Visibility.Visible;
            Panel_eDocsInfo.Height = value ? 0 : Convert.ToDouble(Resources["InfoPanelHeight"]);   
        }
        /// <summary>
        /// This works the same way as the eDocs method, applied to the weldaVo option and its info
        /// panel.
        /// </summary>
        public void InitExternalDependency_weldaVo(Boolean value)
        {
            ctrl_appoptions_view_weldavo.IsEnabled = value;
            ctrl_appoptions_view_weldavo.IsChecked = value;
            Panel_weldaVoInfo.Visibility = value ? Visibility.Hidden : Visibility.Visible;
            Panel_weldaVoInfo.Height = value ? 0 : Convert.ToDouble(Resources["InfoPanelHeight"]);          
        }
        /// <summary>
        /// The logic is inverted compared with the eDocs and weldaVo methods: true disables the
        /// JavaScript edit ribbon option and shows its info panel. Its checked state is left as it
        /// was.
        /// </summary>
        public void InitExternalDependency_ReaderMode(Boolean value)
        {
            ctrl_appoptions_show_javascripteditribbon.IsEnabled = !value;
            var visibility = value;
            Panel_show_javascripteditribbonInfo.Visibility = visibility ? Visibility.Visible :Visibility.Hidden;
            Panel_show_javascripteditribbonInfo.Height = visibility ? Convert.ToDouble(Resources["InfoPanelHeight"]) : 0; 
        }
        /// <summary>
        /// The info element always follows value. The check box itself is changed only when
        /// packageOpeningMode is false.
        /// </summary>
        public void InitExternalDependency_LimitedReaderMode(Boolean value,Boolean packageOpeningMode)
        {     
            var visibility = value;
            ctrl_CheckModifyCreateOptionsInfo.Visibility = visibility ? Visibility.Visible : Visibility.Hidden;
            ctrl_CheckModifyCreateOptionsInfo.Height = visibility ? Convert.ToDouble(Resources["InfoPanelHeight"]) :0;
            // When a package is being opened, returning here keeps the ModifyCreateOptions state
            // that was read from the package instead of forcing it.
            if (packageOpeningMode)
                return;
            ctrl_CheckModifyCreateOptions.IsEnabled = !value;
            // Outside package opening, true both locks and unticks the option, and false unlocks
            // it and ticks it again.
            ctrl_CheckModifyCreateOptions.IsChecked = !value;
        }      
        public Boolean appoptions_allowribboncustomization
        {
            get { return ctrl_appoptions_allowribboncustomization.IsChecked == true; }
            set { ctrl_appoptions_allowribboncustomization.IsChecked = value; }
        }

        public Boolean appoptions_enable3dcontent
        {
            get { return ctrl_appoptions_enable3dcontent.IsChecked == true; }
            set { ctrl_appoptions_enable3dcontent.IsChecked = value; }
        }
        public Boolean appoptions_loadsec
        {
            get { return ctrl_appoptions_loadsec.IsChecked == true; }
            set { ctrl_appoptions_loadsec.IsChecked = value; }

        }
        public Boolean appoptions_show_maintainrevisions
        {
            get { return ctrl_appoptions_show_maintainrevisions.IsChecked == true; }
            set { ctrl_appoptions_show_maintainrevisions.IsChecked = value; }

        }

        public Boolean appoptions_show_next_previous_filemenu
        {
            get { return ctrl_appoptions_show_next_previous_filemenu.IsChecked == true; }
            set { ctrl_appoptions_show_next_previous_filemenu.IsChecked = value; }
        }

        public Boolean appoptions_view_run_javascript
        {
            get { return ctrl_appoptions_view_run_javascript.IsChecked == true; }
            set { ctrl_appoptions_view_run_javascript.IsChecked = value; }
        }

        public Boolean appoptions_show_opensaverevisonfilemenu
        {
            get { return ctrl_appoptions_show_opensaverevisonfilemenu.IsChecked == true; }
            set { ctrl_appoptions_show_opensaverevisonfilemenu.IsChecked = value; }
        }

        public Boolean appoptions_show_recentfilemenu
        {
            get { return ctrl_appoptions_show_recentfilemenu.IsChecked == true; }
            set { ctrl_appoptions_show_recentfilemenu.IsChecked = value; }
        }

        public Boolean appoptions_show_revertfilemenu
        {
            get { return ctrl_appoptions_show_revertfilemenu.IsChecked == true; }
            set { ctrl_appoptions_show_revertfilemenu.IsChecked = value; }
        }

        public Boolean appoptions_show_splash
        {
            get { return ctrl_appoptions_show_splash.IsChecked == true; }
            set { ctrl_appoptions_show_splash.IsChecked = value; }
        }

        public Boolean appoptions_show_startscreen
        {
            get { return ctrl_appoptions_show_startscreen.IsChecked == true; }
            set { ctrl_appoptions_show_startscreen.IsChecked = value; }
        }
        public Boolean appoptions_show_javascripteditribbon
        {
            get { return ctrl_appoptions_show_javascripteditribbon.IsChecked == true; }
            set { ctrl_appoptions_show_javascripteditribbon.IsChecked = value; }

        }
        /// <summary>
        /// The state behind this property is also written by
        /// InitExternalDependency_LimitedReaderMode, so a value assigned here can be overwritten by
        /// a later call to that method.
        /// </summary>
        public Boolean ModifyCreateOptions
        {
            get { return ctrl_CheckModifyCreateOptions.IsChecked == true; }
            set { ctrl_CheckModifyCreateOptions.IsChecked = value; }
        }

        public Boolean Appoptions_enable_maintainRevisions
        {
            get
            {
                return ctrl_appoptions_enable_maintainRevisions.IsChecked == true;
            }

            set
            {
                ctrl_appoptions_enable_maintainRevisions.IsChecked = value;
            }
        }

        public Boolean Appoptions_use_selecttool
        {
            get
            {
                return ctrl_appoptions_use_selecttool.IsChecked == true;
            }

            set
            {
                ctrl_appoptions_use_selecttool.IsChecked = value;
            }
        }

        public Boolean Appoptions_comment_tools_persistent
        {
            get
            {
                return ctrl_appoptions_comment_tools_persistent.IsChecked == true;
            }

            set
            {
                ctrl_appoptions_comment_tools_persistent.IsChecked = value;
            }
        }

        public Boolean Appoptions_restore_lastview_settings
        {
            get
            {
                return ctrl_appoptions_restore_lastview_settings.IsChecked == true;
            }

            set
            {
                ctrl_appoptions_restore_lastview_settings.IsChecked = value;
            }
        }

        /// <summary>
        /// The sender is matched by reference against the three info panels, and the matching
        /// option is set to bold. Any other sender, including one that is not a DockPanel and so
        /// becomes null through the as cast, is ignored.
        /// </summary>
        private void Panel_Info_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var senderPanel = sender as DockPanel;
            if (senderPanel == Panel_eDocsInfo)
            {
                ctrl_appoptions_view_edocs.FontWeight = FontWeights.Bold;
                return;
            }    
            if (senderPanel == Panel_weldaVoInfo)
            {
                ctrl_appoptions_view_weldavo.FontWeight = FontWeights.Bold;
                return;
            }
            if (senderPanel == Panel_show_javascripteditribbonInfo)
            {
                ctrl_appoptions_show_javascripteditribbon.FontWeight = FontWeights.Bold;
                return;
            }
        }

        /// <summary>
        /// This mirrors the MouseEnter handler, returning the same option to normal weight when the
        /// pointer leaves the panel.
        /// </summary>
        private void Panel_Info_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var senderPanel = sender as DockPanel;
            if (senderPanel == Panel_eDocsInfo)
            {
                ctrl_appoptions_view_edocs.FontWeight = FontWeights.Normal;
                return;
            }
            if (senderPanel == Panel_weldaVoInfo)
            {
                ctrl_appoptions_view_weldavo.FontWeight = FontWeights.Normal;
                return;
            }
            if (senderPanel == Panel_show_javascripteditribbonInfo)
            {
                ctrl_appoptions_show_javascripteditribbon.FontWeight = FontWeights.Normal;
                return;
            }
        }

        public string ServerOCURLText
        {
            get
            {
                // This null guard means callers always get a string back, never null. The setter
                // has no such guard.
                if (ctrl_OCServerURLTextBox == null || ctrl_OCServerURLTextBox.Text == null)
                    return "";

                return ctrl_OCServerURLTextBox.Text;
            }

            set
            {
                ctrl_OCServerURLTextBox.Text = value;
            }
        }

        /// <summary>
        /// Copies the main box's state to the sub box. An unticked or indeterminate main box gives
        /// an unticked sub box. If either box is null, nothing happens.
        /// </summary>
        private void SetSubConnectorState(CheckBox main, CheckBox sub)
        {
            if (main != null && sub != null)
            {

                if (main.IsChecked == true)
                {
                    sub.IsChecked = true;
                }
                else
                {
                    sub.IsChecked = false;
                }
            }

        }

        /// <summary>
        /// Ticking or unticking the Galtarix list applies the same state to eIDAS. eIDAS can still
        /// be changed on its own afterwards.
        /// </summary>
        private void ctrl_EUTL_Galtarix_Click(object sender, RoutedEventArgs e)
        {
            SetSubConnectorState(ctrl_EUTL_Galtarix, ctrl_EUTL_eIDAS);
        }
        /// <summary>
        /// ButtonEditReason_Click reads this path, and the edit dialog opens only if a file exists
        /// there.
        /// </summary>
        public String LoadedPackageFileName { get; set; }

        /// <summary>
        /// The reasons as loaded. Assigning through OriginalReasons rebuilds the working copy below
        /// from this list.
        /// </summary>
        private List<ReasonLanguage> _OriginalReasons;
        /// <summary>
        /// The working copy that the edit dialog reads and replaces. ResetReasons can overwrite it
        /// at any time.
        /// </summary>
        private List<ReasonLanguage> _ModifiedReasons;

        public List<ReasonLanguage> OriginalReasons
        {

            get
            {
                return _OriginalReasons;
            }

            // Assigning the original list discards any pending edits by re-cloning it into the
            // working copy. A caller that sets both lists must set OriginalReasons first, or its
            // ModifiedReasons value is lost.
            set
            {
                _OriginalReasons = value;
                ResetReasons();
            }
        }
       
        public List<ReasonLanguage> ModifiedReasons
        {
            get
            {
                return _ModifiedReasons;
            }

            set
            {
                _ModifiedReasons = value;
            }
        }

        public void ResetReasons()
        {
            // The working copy is built with ReasonLanguage.Clone rather than by sharing the
            // original list object.
            _ModifiedReasons = ReasonLanguage.Clone(_OriginalReasons);         
        }

        public void ClearReasons()
        {
            // After this line, assigning OriginalReasons runs ResetReasons again, so the working
            // copy ends up as whatever ReasonLanguage.Clone returns for null.
            ModifiedReasons = null;
            OriginalReasons = null;
        }


        public Boolean signature_requirereason
        {
            get
            {
                return ctrl_signature_requirereason.IsChecked == true;
            }

            set
            {
                ctrl_signature_requirereason.IsChecked = value;
            }
        }

        public Boolean signature_requirereason_view
        {
            get
            {
                return ctrl_signature_requirereason_view.IsChecked == true;
            }

            set
            {
                ctrl_signature_requirereason_view.IsChecked = value;
            }
        }

        public Boolean signature_location
        {
            get
            {
                return ctrl_signature_location.IsChecked == true;
            }

            set
            {
                ctrl_signature_location.IsChecked = value;
            }
        }

        public Boolean signature_location_view
        {
            get
            {
                return ctrl_signature_location_view.IsChecked == true;
            }

            set
            {
                ctrl_signature_location_view.IsChecked = value;
            }
        }

        public Boolean signature_revocation
        {
            get
            {
                return ctrl_signature_revocation.IsChecked == true;
            }

            set
            {
                ctrl_signature_revocation.IsChecked = value;
            }
        }

        public Boolean signature_revocation_view
        {
            get
            {
                return ctrl_signature_revocation_view.IsChecked == true;
            }

            set
            {
                ctrl_signature_revocation_view.IsChecked = value;
            }
        }

        public Boolean signature_timestamp
        {
            get
            {
                return ctrl_signature_timestamp.IsChecked == true;
            }

            set
            {
                ctrl_signature_timestamp.IsChecked = value;
            }
        }

        public Boolean signature_timestamp_view
        {
            get
            {
                return ctrl_signature_timestamp_view.IsChecked == true;
            }

            set
            {
                ctrl_signature_timestamp_view.IsChecked = value;
            }
        }

        public Boolean signature_selfsigned_certificates
        {
            get
            {
                return ctrl_signature_selfsigned_certificates.IsChecked == true;
            }

            set
            {
                ctrl_signature_selfsigned_certificates.IsChecked = value;
            }
        }

        public Boolean signature_creation_selfsigned_certificates
        {
            get
            {
                return ctrl_signature_creation_selfsigned_certificates.IsChecked == true;
            }

            set
            {
                ctrl_signature_creation_selfsigned_certificates.IsChecked = value;
            }
        }

        public Boolean signature_trust_certificates_for_signature_verification
        {
            get
            {
                return ctrl_signature_trust_certificates_for_signature_verification.IsChecked == true;
            }

            set
            {
                ctrl_signature_trust_certificates_for_signature_verification.IsChecked = value;
            }
        }

        public Boolean signature_trust_certificates_for_certificate_verification
        {
            get
            {
                return ctrl_signature_trust_certificates_for_certificate_verification.IsChecked == true;
            }

            set
            {
                ctrl_signature_trust_certificates_for_certificate_verification.IsChecked = value;
            }
        }

        public Boolean certificates_EUTL_Galtarix
        {
            get
            {
                return ctrl_EUTL_Galtarix.IsChecked == true;
            }

            // Assigning this property does not raise Click, so unlike a user click it does not
            // copy its state to the eIDAS box.
            set
            {
                ctrl_EUTL_Galtarix.IsChecked = value;
            }
        }

        public Boolean certificates_EUTL_eIDAS
        {
            get
            {
                return ctrl_EUTL_eIDAS.IsChecked == true;
            }

            set
            {
                ctrl_EUTL_eIDAS.IsChecked = value;
            }
        }
        /// <summary>
        /// Sets the require-reason box's checked state and whether it can be changed, in a single
        /// call. The nullable parameter allows the indeterminate state.
        /// </summary>
        private void set_ctrl_signature_requirereason_sate(bool? isChecked, bool isEnabled)
        {
            ctrl_signature_requirereason.IsChecked = isChecked;
            ctrl_signature_requirereason.IsEnabled = isEnabled;
        }

        private void ButtonEditReason_Click(object sender, RoutedEventArgs e)
        {
            // File.Exists returns false for a null or empty path, so without a loaded package the
            // button does nothing.
            if (System.IO.File.Exists(LoadedPackageFileName))
            {
                // The dialog receives the working list itself, together with the package path and
                // the number 1033.
                var editreasonwindow = new CustomizationKit.WindowEditReasons(this.ModifiedReasons, LoadedPackageFileName, 1033);
                editreasonwindow.Owner = Window.GetWindow(this);
                editreasonwindow.ShowDialog();
                if (editreasonwindow.Result == System.Windows.Forms.DialogResult.OK)
                {
                    // The working copy is replaced only when the dialog reports OK. On any other
                    // result, earlier edits and the original list stay as they were.
                    ModifiedReasons = editreasonwindow.AllReasons;
                }
            }
        }

    }
}
