/*
 * Drives a WPF panel where the user picks which application languages an installer package offers,
 * which of them are shown, and which one is the default. Init resets the panel, reads the
 * package's supported languages into two lists of checkboxes, then enables the supported boxes and
 * collapses the grid rows of the rest. The lists m_SupportedChks and m_SupportedVisibilityChks are
 * shared state for the bulk-check handlers, the mode handlers and IsAllSupportedLanguageInvisible.
 * Each change to a mode control or a language checkbox rebuilds the default-language combo box,
 * which keeps its previous choice when that entry is still listed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using obraVan;
using obraVan.Installer;

namespace myUserControl
{
    /// <summary>
    /// Interaction logic for UserControlLanguages.xaml
    /// </summary>
    public partial class UserControlLanguages : UserControl
    {
        /// <summary>
        /// Path of the package last passed to Init. Init sets it before opening the package, so it
        /// holds the new path even when the file is not found.
        /// </summary>
        public string PdfPackageFile;
        /// <summary>
        /// Language checkboxes that the current package supports. Init refills it after ClearPanel
        /// empties it, and Contains keeps it free of duplicates.
        /// </summary>
        private readonly List<CheckBox> m_SupportedChks = new List<CheckBox>();
        /// <summary>
        /// Visibility checkboxes paired with the supported languages. Only these are touched by the
        /// visibility check-all and uncheck-all handlers and by IsAllSupportedLanguageInvisible.
        /// </summary>
        private readonly List<CheckBox> m_SupportedVisibilityChks = new List<CheckBox>();
        /// <summary>
        /// All 21 language checkboxes, whether or not the package supports them. The constructor
        /// fills it, and ClearPanel, EnableSupportedControls and HideUnsupportedControls walk it.
        /// </summary>
        private CheckBox[] m_allChks;
        private CheckBox[] m_allVisibilityChks;

        /// <summary>
        /// Converts between the combo selection and a stored value. The OS entry maps to "auto" and
        /// the install entry maps to the empty string. Any other display name goes through
        /// LanguageTool as an MSI code and comes back as its string form.
        /// </summary>
        public string default_language
        {
            get
            {
                // The comparison is against the localized resource text, so it matches only when
                // the combo was filled from the same resources in the same UI language.
                if ((string)ctrl_default_lang.SelectedValue == CustomizationKit.Properties.Resources.String_Languages_OS)
                    return "auto";
                if ((string)ctrl_default_lang.SelectedValue == CustomizationKit.Properties.Resources.String_Languages_Install)
                    return "";
                return LanguageTool.convert_DisplayNameToMSICode((string)ctrl_default_lang.SelectedValue).ToString();
            }
            set
            {
                // The setter mirrors the getter. For example, "auto" selects the OS entry, ""
                // selects the install entry, and any other code is turned into a display name
                // before it is selected.
                if (value == "auto")
                    ctrl_default_lang.SelectedValue =
                        CustomizationKit.Properties.Resources.String_Languages_OS;
                else if (value == "")
                    ctrl_default_lang.SelectedValue =
                        CustomizationKit.Properties.Resources.String_Languages_Install;
                else
                    ctrl_default_lang.SelectedValue =
                        LanguageTool.convert_MSICodeToDisplayName(value);
            }
        }

        /// <summary>
        /// Thin wrapper over the mode control. An unset (null) IsChecked reads as false.
        /// </summary>
        public bool language_installed
        {
            get
            {
                return ctrl_language_installed.IsChecked == true;
            }
            set
            {
                ctrl_language_installed.IsChecked = value;
            }
        }

        public bool language_all
        {
            get
            {
                return ctrl_language_all.IsChecked == true;
            }
            set
            {
                ctrl_language_all.IsChecked = value;
            }
        }

        public bool language_custom
        {
            get
            {
                return ctrl_language_custom.IsChecked == true;
            }
            set
            {
                ctrl_language_custom.IsChecked = value;
            }
        }

        /// <summary>
        /// Each per-language property reads and writes one checkbox. The setter then rebuilds the
        /// default combo, so a language set from code shows up in, or drops out of, the default
        /// list at once.
        /// </summary>
        public bool language_Ara
        {
            get
            {
                return ctrl_chk_Ara.IsChecked == true;
            }
            set
            {
                ctrl_chk_Ara.IsChecked = value;
                // Rebuilding here keeps the combo in step with the checkbox; it matters only in
                // custom mode, where checked boxes decide the list.
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Bra
        {
            get
            {
                return ctrl_chk_Bra.IsChecked == true;
            }
            set
            {
                ctrl_chk_Bra.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Chs
        {
            get
            {
                return ctrl_chk_Chs.IsChecked == true;
            }
            set
            {
                ctrl_chk_Chs.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Cht
        {
            get
            {
                return ctrl_chk_Cht.IsChecked == true;
            }
            set
            {
                ctrl_chk_Cht.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Czh
        {
            get
            {
                return ctrl_chk_Czh.IsChecked == true;
            }
            set
            {
                ctrl_chk_Czh.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Dan
        {
            get
            {
                return ctrl_chk_Dan.IsChecked == true;
            }
            set
            {
                ctrl_chk_Dan.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Dut
        {
            get
            {
                return ctrl_chk_Dut.IsChecked == true;
            }
            set
            {
                ctrl_chk_Dut.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        /// <summary>
        /// The getter reports only the checked state, so it can return true for a language the
        /// package does not support when a caller set it directly.
        /// </summary>
        public bool language_Eng
        {
            get
            {
                return ctrl_chk_Eng.IsChecked == true;
            }
            set
            {
                ctrl_chk_Eng.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Fin
        {
            get
            {
                return ctrl_chk_Fin.IsChecked == true;
            }
            set
            {
                ctrl_chk_Fin.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Fre
        {
            get
            {
                return ctrl_chk_Fre.IsChecked == true;
            }
            set
            {
                ctrl_chk_Fre.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Ger
        {
            get
            {
                return ctrl_chk_Ger.IsChecked == true;
            }
            set
            {
                ctrl_chk_Ger.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Hun
        {
            get
            {
                return ctrl_chk_Hun.IsChecked == true;
            }
            set
            {
                ctrl_chk_Hun.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Ita
        {
            get
            {
                return ctrl_chk_Ita.IsChecked == true;
            }
            set
            {
                ctrl_chk_Ita.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Jpn
        {
            get
            {
                return ctrl_chk_Jpn.IsChecked == true;
            }
            set
            {
                ctrl_chk_Jpn.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Kor
        {
            get
            {
                return ctrl_chk_Kor.IsChecked == true;
            }
            set
            {
                ctrl_chk_Kor.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Nor
        {
            get
            {
                return ctrl_chk_Nor.IsChecked == true;
            }
            set
            {
                ctrl_chk_Nor.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Pol
        {
            get
            {
                return ctrl_chk_Pol.IsChecked == true;
            }
            set
            {
                ctrl_chk_Pol.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Rus
        {
            get
            {
                return ctrl_chk_Rus.IsChecked == true;
            }
            set
            {
                ctrl_chk_Rus.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Spa
        {
            get
            {
                return ctrl_chk_Spa.IsChecked == true;
            }
            set
            {
                ctrl_chk_Spa.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Swe
        {
            get
            {
                return ctrl_chk_Swe.IsChecked == true;
            }
            set
            {
                ctrl_chk_Swe.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        public bool language_Tur
        {
            get
            {
                return ctrl_chk_Tur.IsChecked == true;
            }
            set
            {
                ctrl_chk_Tur.IsChecked = value;
                FillDefaultLanguageCombo();
            }
        }

        /// <summary>
        /// Builds the two fixed checkbox arrays after the XAML is loaded.
        /// </summary>
        public UserControlLanguages()
        {
            // The named checkbox fields are null until InitializeComponent runs, so the arrays
            // below must be built after this call.
            InitializeComponent();
            CustomizationKit.Code.UILanguage.SetUILanguage();

            // The order here matches the visibility array and the per-language properties. The
            // helper loops go by membership, not by index, so the order only affects the order of
            // iteration.
            m_allChks = new CheckBox[] {
           ctrl_chk_Ara,
           ctrl_chk_Bra,
           ctrl_chk_Chs,
           ctrl_chk_Cht,
           ctrl_chk_Czh,
           ctrl_chk_Dan,
           ctrl_chk_Dut,
           ctrl_chk_Eng,
           ctrl_chk_Fin,
           ctrl_chk_Fre,
           ctrl_chk_Ger,
           ctrl_chk_Hun,
           ctrl_chk_Ita,
           ctrl_chk_Jpn,
           ctrl_chk_Kor,
           ctrl_chk_Nor,
           ctrl_chk_Pol,
           ctrl_chk_Rus,
           ctrl_chk_Spa,
           ctrl_chk_Swe,
           ctrl_chk_Tur
           };

            m_allVisibilityChks = new CheckBox[] {
           ctrl_chk_Ara_Enable,
           ctrl_chk_Bra_Enable,
           ctrl_chk_Chs_Enable,
           ctrl_chk_Cht_Enable,
           ctrl_chk_Czh_Enable,
           ctrl_chk_Dan_Enable,
           ctrl_chk_Dut_Enable,
           ctrl_chk_Eng_Enable,
           ctrl_chk_Fin_Enable,
           ctrl_chk_Fre_Enable,
           ctrl_chk_Ger_Enable,
           ctrl_chk_Hun_Enable,
           ctrl_chk_Ita_Enable,
           ctrl_chk_Jpn_Enable,
           ctrl_chk_Kor_Enable,
           ctrl_chk_Nor_Enable,
           ctrl_chk_Pol_Enable,
           ctrl_chk_Rus_Enable,
           ctrl_chk_Spa_Enable,
           ctrl_chk_Swe_Enable,
           ctrl_chk_Tur_Enable
           };
        }

        /// <summary>
        /// Reloads the panel for a package. Order matters: ClearPanel first disables and unchecks
        /// every box and restores every row height. Then the supported lists are filled.
        /// EnableSupportedControls relies on the boxes being disabled, because it only changes
        /// boxes that are currently disabled. HideUnsupportedControls then collapses the rows the
        /// lists leave out.
        /// </summary>
        public void Init(string pdfPackageFile)
        {
            ClearPanel();

            this.PdfPackageFile = pdfPackageFile;

            try
            {
                PackagePDF package = new PackagePDF(PdfPackageFile);
                // Keys of SupportedAppLanguages select which checkboxes count as supported. The
                // second argument is passed as true.
                FillSupportedList(package.SupportedAppLanguages, true);
            }
            catch (System.IO.FileNotFoundException)
            {
            }
            catch (Exception ex)
            {
                // Errors other than a missing file propagate to the caller, and the enable and
                // hide steps below are skipped.
                throw ex;
            }

            EnableSupportedControls();
            HideUnsupportedControls();

            // Enable Visibility CheckBox
            EnableSupportedVisibilityControls();
        }

        /// <summary>
        /// Maps each numeric key to its checkbox and visibility checkbox. The dictionary value is
        /// stored in the checkbox's Tag. Keys with no matching branch leave chk and chkV null, and
        /// they are skipped.
        /// </summary>
        private void FillSupportedList(Dictionary<int, PackagePDF.AppLanguageType> supportedLangs, bool bSetUI)
        {
            foreach (KeyValuePair<int, PackagePDF.AppLanguageType> item in supportedLangs)
            {
                CheckBox chk = null;
                CheckBox chkV = null;

                // Worked case: key 1025 sets chk to ctrl_chk_Ara with Tag set to the entry's
                // value, and chkV to ctrl_chk_Ara_Enable. A key such as 9999 matches no branch and
                // adds nothing.
                if (item.Key == 1025)
                {
                    chk = ctrl_chk_Ara;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Ara_Enable;
                }
                if (item.Key == 1046)
                {
                    chk = ctrl_chk_Bra;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Bra_Enable;
                }
                if (item.Key == 2052)
                {
                    chk = ctrl_chk_Chs;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Chs_Enable;
                }
                if (item.Key == 1028)
                {
                    chk = ctrl_chk_Cht;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Cht_Enable;
                }
                if (item.Key == 1029)
                {
                    chk = ctrl_chk_Czh;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Czh_Enable;
                }
                if (item.Key == 1030)
                {
                    chk = ctrl_chk_Dan;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Dan_Enable;
                }
                if (item.Key == 1043)
                {
                    chk = ctrl_chk_Dut;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Dut_Enable;
                }
                if (item.Key == 1033)
                {
                    chk = ctrl_chk_Eng;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Eng_Enable;
                }
                if (item.Key == 1035)
                {
                    chk = ctrl_chk_Fin;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Fin_Enable;
                }
                if (item.Key == 1036)
                {
                    chk = ctrl_chk_Fre;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Fre_Enable;
                }
                if (item.Key == 1031)
                {
                    chk = ctrl_chk_Ger;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Ger_Enable;
                }
                if (item.Key == 1038)
                {
                    chk = ctrl_chk_Hun;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Hun_Enable;
                }
                if (item.Key == 1040)
                {
                    chk = ctrl_chk_Ita;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Ita_Enable;
                }
                if (item.Key == 1041)
                {
                    chk = ctrl_chk_Jpn;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Jpn_Enable;
                }
                if (item.Key == 1042)
                {
                    chk = ctrl_chk_Kor;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Kor_Enable;
                }
                if (item.Key == 1044)
                {
                    chk = ctrl_chk_Nor;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Nor_Enable;
                }
                if (item.Key == 1045)
                {
                    chk = ctrl_chk_Pol;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Pol_Enable;
                }
                if (item.Key == 1049)
                {
                    chk = ctrl_chk_Rus;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Rus_Enable;
                }
                if (item.Key == 1034)
                {
                    chk = ctrl_chk_Spa;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Spa_Enable;
                }
                if (item.Key == 1053)
                {
                    chk = ctrl_chk_Swe;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Swe_Enable;
                }
                if (item.Key == 1055)
                {
                    chk = ctrl_chk_Tur;
                    chk.Tag = item.Value;
                    chkV = ctrl_chk_Tur_Enable;
                }

                // Contains keeps each checkbox in the list at most once, even if two entries
                // resolve to the same box.
                if (chk != null && !m_SupportedChks.Contains(chk))
                {
                    m_SupportedChks.Add(chk);
                }

                if (chkV != null && !m_SupportedVisibilityChks.Contains(chkV))
                {
                    m_SupportedVisibilityChks.Add(chkV);
                }
            }
        }

        #region Collection Visibility
        /// <summary>
        /// Hover effect on a visibility cell. The column index comes from the GridCol_Content
        /// resource, found by walking up the resource tree. The flag is true on enter and false on
        /// leave.
        /// </summary>
        private void ctrl_visibility_MouseEnter(object sender, MouseEventArgs e)
        {
            CustomizationKit.Code.AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)FindResource("GridCol_Content"), true);
        }

        private void ctrl_visibility_MouseLeave(object sender, MouseEventArgs e)
        {
            CustomizationKit.Code.AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)FindResource("GridCol_Content"), false);
        }

        /// <summary>
        /// Bulk handlers for the visibility column. They change only the boxes of supported
        /// languages, so hidden rows keep their state.
        /// </summary>
        private void CustomControlCheckAll_ClickCheckAll(object sender, RoutedEventArgs e)
        {
            CheckSupporetdVisibilityControls(true);
        }

        private void checkAllControl_ClickCheckUnAll(object sender, RoutedEventArgs e)
        {
            CheckSupporetdVisibilityControls(false);
        }

        /// <summary>
        /// Sets every supported visibility checkbox to the given value. It does not rebuild the
        /// default combo, because visibility does not feed that list.
        /// </summary>
        private void CheckSupporetdVisibilityControls(bool value)
        {
            foreach (CheckBox chk in m_SupportedVisibilityChks)
            {
                chk.IsChecked = value;
            }
        }
        #endregion

        /// <summary>
        /// The installed, all and none modes lock the per-language boxes and clear them. Custom
        /// mode unlocks them. Each handler then rebuilds the combo, because the mode decides which
        /// languages it lists.
        /// </summary>
        private void ctrl_language_installed_Checked(object sender, RoutedEventArgs e)
        {
            SetSupportedControls(false);
            FillDefaultLanguageCombo();
        }

        private void ctrl_language_all_Checked(object sender, RoutedEventArgs e)
        {
            SetSupportedControls(false);
            FillDefaultLanguageCombo();
        }

        private void ctrl_language_custom_Checked(object sender, RoutedEventArgs e)
        {
            SetSupportedControls(true);
            FillDefaultLanguageCombo();
        }

        private void ctrl_language_none_Checked(object sender, RoutedEventArgs e)
        {
            SetSupportedControls(false);
            FillDefaultLanguageCombo();
        }

        /// <summary>
        /// Enables or disables every supported language box. A box that ends up disabled is also
        /// unchecked, so the other modes never leave stale custom picks behind. The check-all
        /// control is enabled only if at least one box ends up enabled, so with false it stays
        /// disabled. Unsupported boxes are not touched.
        /// </summary>
        private void SetSupportedControls(bool value)
        {
            checkSupportedLanguages.IsEnabled = false;
            foreach (CheckBox chk in m_SupportedChks)
            {
                chk.IsEnabled = value;

                if (!chk.IsEnabled)
                {
                    chk.IsChecked = false;
                }

                if (chk.IsEnabled)
                {
                    checkSupportedLanguages.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Unchecks all 21 visibility boxes, including those of unsupported languages. It does not
        /// change their enabled state.
        /// </summary>
        public void ClearAllVisibilityChkBoxes()
        {
            foreach (CheckBox chk in m_allVisibilityChks)
            {
                chk.IsChecked = false;
            }
        }

        /// <summary>
        /// Enables the visibility boxes of supported languages. Boxes of unsupported languages keep
        /// whatever state ClearPanel left them in.
        /// </summary>
        private void EnableSupportedVisibilityControls()
        {
            foreach (CheckBox chk in m_SupportedVisibilityChks)
            {
                chk.IsEnabled = true;
            }
        }

        /// <summary>
        /// Enables only boxes that are disabled and in the supported list; boxes that are already
        /// enabled stay enabled. After ClearPanel every box is disabled, so the result is exactly
        /// the supported set. The check-all control ends up enabled if any language box is enabled.
        /// </summary>
        private void EnableSupportedControls()
        {
            checkSupportedLanguages.IsEnabled = false;

            foreach (CheckBox chk in m_allChks)
            {
                if (!chk.IsEnabled)
                {
                    chk.IsEnabled = m_SupportedChks.Contains(chk);
                }

                if (chk.IsEnabled)
                {
                    checkSupportedLanguages.IsEnabled = true;
                }
            }

            // The same rule is applied to the visibility column, using the supported visibility
            // list.
            foreach (CheckBox chk in m_allVisibilityChks)
            {
                if (!chk.IsEnabled)
                {
                    chk.IsEnabled = m_SupportedVisibilityChks.Contains(chk);
                }
            }
        }

        /// <summary>
        /// Collapses unsupported languages by setting their grid row height to 0 and hiding the
        /// checkbox. Supported rows get the GridRow_Height resource height. Boxes whose parent is
        /// not a Grid are skipped.
        /// </summary>
        private void HideUnsupportedControls()
        {
            foreach (CheckBox chk in m_allChks)
            {
                if (!(chk.Parent is System.Windows.Controls.Grid))
                {
                    continue;
                }

                Grid parentGrid = (Grid)chk.Parent;
                int controlRow = Grid.GetRow(chk);

                // Resources here is this control's own dictionary. If GridRow_Height is missing or
                // is not a GridLength, row heights are left as they are, but unsupported boxes are
                // still hidden.
                if (Resources["GridRow_Height"] is GridLength)
                {
                    parentGrid.RowDefinitions[controlRow].Height = m_SupportedChks.Contains(chk) ? (GridLength)Resources["GridRow_Height"] : new GridLength(0);
                }

                if (!m_SupportedChks.Contains(chk))
                {
                    // Hidden, not Collapsed, is what FillDefaultLanguageCombo tests for. In "all"
                    // mode it lists only boxes that are still Visible, which after Init means the
                    // supported languages.
                    chk.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Checks only enabled supported boxes, which in practice means custom mode. The combo is
        /// rebuilt afterwards because the handler sets IsChecked in code.
        /// </summary>
        private void checkSupportedLanguages_ClickCheckAll(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox w in m_SupportedChks)
            {
                if (w.IsEnabled)
                {
                    w.IsChecked = true;
                }
            }
            FillDefaultLanguageCombo();
        }

        /// <summary>
        /// Mirror of the check-all handler. It unchecks enabled supported boxes, and the rebuild
        /// may drop the current default choice back to the OS entry.
        /// </summary>
        private void checkSupportedLanguages_ClickCheckUnAll(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox w in m_SupportedChks)
            {
                if (w.IsEnabled)
                {
                    w.IsChecked = false;
                }
            }
            FillDefaultLanguageCombo();
        }

        /// <summary>
        /// Resets the panel to a neutral state before a reload. It empties both supported lists,
        /// disables and unchecks every box, makes every language box visible again, and restores
        /// every row to GridRow_Height. This undoes what HideUnsupportedControls did for the
        /// previous package.
        /// </summary>
        private void ClearPanel()
        {
            m_SupportedChks.Clear();
            m_SupportedVisibilityChks.Clear();
            foreach (CheckBox chk in m_allChks)
            {
                chk.IsEnabled = false;
                chk.IsChecked = false;
                chk.Visibility = Visibility.Visible;
            }
            foreach (CheckBox chk in m_allVisibilityChks)
            {
                chk.IsEnabled = false;
                chk.IsChecked = false;
            }
            foreach (CheckBox chk in m_allChks)
            {
                if (!(chk.Parent is System.Windows.Controls.Grid))
                {
                    continue;
                }

                Grid parentGrid = (Grid)chk.Parent;
                int controlRow = Grid.GetRow(chk);

                if (Resources["GridRow_Height"] is GridLength)
                {
                    parentGrid.RowDefinitions[controlRow].Height = (GridLength)Resources["GridRow_Height"];
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo from scratch. The OS and install entries always come first, so index
        /// 0 always exists. In "all" mode every still-visible language is added. In custom mode
        /// only checked languages are added. Other modes add nothing more. The old selection is
        /// then restored by matching its text.
        /// </summary>
        private void FillDefaultLanguageCombo()
        {
            // Read before Items.Clear so the choice survives the rebuild. It is null when nothing
            // was selected.
            string oldDefaultValue = ctrl_default_lang.SelectedValue as string;
            ctrl_default_lang.Items.Clear();
            ctrl_default_lang.Items.Add(CustomizationKit.Properties.Resources.String_Languages_OS);
            ctrl_default_lang.Items.Add(CustomizationKit.Properties.Resources.String_Languages_Install);

            if (ctrl_language_all.IsChecked == true)
            {
                // Visibility is the test here, not IsChecked, because in "all" mode the language
                // boxes are disabled and unchecked.
                if (ctrl_chk_Ara.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Ara);
                if (ctrl_chk_Bra.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Bra);
                if (ctrl_chk_Chs.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Chs);
                if (ctrl_chk_Cht.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Cht);
                if (ctrl_chk_Czh.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Czh);
                if (ctrl_chk_Dan.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Dan);
                if (ctrl_chk_Dut.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Dut);
                if (ctrl_chk_Eng.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Eng);
                if (ctrl_chk_Fin.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Fin);
                if (ctrl_chk_Fre.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Fre);
                if (ctrl_chk_Ger.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Ger);
                if (ctrl_chk_Hun.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Hun);
                if (ctrl_chk_Ita.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Ita);
                if (ctrl_chk_Jpn.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Jpn);
                if (ctrl_chk_Kor.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Kor);
                if (ctrl_chk_Nor.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Nor);
                if (ctrl_chk_Pol.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Pol);
                if (ctrl_chk_Rus.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Rus);
                if (ctrl_chk_Spa.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Spa);
                if (ctrl_chk_Swe.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Swe);
                if (ctrl_chk_Tur.Visibility == Visibility.Visible) AddDefaultLangItem(ctrl_chk_Tur);
            }
            else
            {
                if (ctrl_language_custom.IsChecked == true)
                {
                    if (ctrl_chk_Ara.IsChecked == true) AddDefaultLangItem(ctrl_chk_Ara);
                    if (ctrl_chk_Bra.IsChecked == true) AddDefaultLangItem(ctrl_chk_Bra);
                    if (ctrl_chk_Chs.IsChecked == true) AddDefaultLangItem(ctrl_chk_Chs);
                    if (ctrl_chk_Cht.IsChecked == true) AddDefaultLangItem(ctrl_chk_Cht);
                    if (ctrl_chk_Czh.IsChecked == true) AddDefaultLangItem(ctrl_chk_Czh);
                    if (ctrl_chk_Dan.IsChecked == true) AddDefaultLangItem(ctrl_chk_Dan);
                    if (ctrl_chk_Dut.IsChecked == true) AddDefaultLangItem(ctrl_chk_Dut);
                    if (ctrl_chk_Eng.IsChecked == true) AddDefaultLangItem(ctrl_chk_Eng);
                    if (ctrl_chk_Fin.IsChecked == true) AddDefaultLangItem(ctrl_chk_Fin);
                    if (ctrl_chk_Fre.IsChecked == true) AddDefaultLangItem(ctrl_chk_Fre);
                    if (ctrl_chk_Ger.IsChecked == true) AddDefaultLangItem(ctrl_chk_Ger);
                    if (ctrl_chk_Hun.IsChecked == true) AddDefaultLangItem(ctrl_chk_Hun);
                    if (ctrl_chk_Ita.IsChecked == true) AddDefaultLangItem(ctrl_chk_Ita);
                    if (ctrl_chk_Jpn.IsChecked == true) AddDefaultLangItem(ctrl_chk_Jpn);
                    if (ctrl_chk_Kor.IsChecked == true) AddDefaultLangItem(ctrl_chk_Kor);
                    if (ctrl_chk_Nor.IsChecked == true) AddDefaultLangItem(ctrl_chk_Nor);
                    if (ctrl_chk_Pol.IsChecked == true) AddDefaultLangItem(ctrl_chk_Pol);
                    if (ctrl_chk_Rus.IsChecked == true) AddDefaultLangItem(ctrl_chk_Rus);
                    if (ctrl_chk_Spa.IsChecked == true) AddDefaultLangItem(ctrl_chk_Spa);
                    if (ctrl_chk_Swe.IsChecked == true) AddDefaultLangItem(ctrl_chk_Swe);
                    if (ctrl_chk_Tur.IsChecked == true) AddDefaultLangItem(ctrl_chk_Tur);
                }
            }

            // Example: if the old choice was a language that custom mode has since unchecked, no
            // item matches, and the OS entry at index 0 is selected instead.
            bool updated = false;
            for (int i = 0; i != ctrl_default_lang.Items.Count; ++i)
            {
                if ((string)ctrl_default_lang.Items[i] == oldDefaultValue)
                {
                    ctrl_default_lang.SelectedItem = ctrl_default_lang.Items[i];
                    updated = true;
                    break;
                }
            }
            if (!updated)
            {
                ctrl_default_lang.SelectedItem = ctrl_default_lang.Items[0];
            }
        }

        /// <summary>
        /// Adds the checkbox's label to the combo only when Content is exactly a string and is not
        /// empty. A label held in any other element type is skipped, so that language cannot be
        /// chosen as the default.
        /// </summary>
        private void AddDefaultLangItem(CheckBox chk)
        {
            string temp = "";
            if (chk.Content.GetType() == temp.GetType())
            {
                temp = chk.Content.ToString();
                if (temp != "")
                    ctrl_default_lang.Items.Add(temp);
            }
        }

        /// <summary>
        /// Shared click handler for the language boxes. It keeps the combo in line with the user's
        /// custom picks.
        /// </summary>
        private void ctrl_chk_Click(object sender, RoutedEventArgs e)
        {
            FillDefaultLanguageCombo();
        }

        /// <summary>
        /// Returns false as soon as one supported visibility box is unchecked (IsChecked == false).
        /// An indeterminate (null) box does not count as unchecked. With an empty list, for example
        /// after a missing package file, the result is true.
        /// </summary>
        public bool IsAllSupportedLanguageInvisible()
        {
            bool bAllInvisible = true;
            foreach (CheckBox chk in m_SupportedVisibilityChks)
            {
                if (chk.IsChecked == false)
                {
                    bAllInvisible = false;
                    break;
                }
            }
            return bAllInvisible;
        }
    }
}
