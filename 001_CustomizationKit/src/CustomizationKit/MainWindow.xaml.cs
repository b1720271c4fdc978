/*
 * Main window of the customization kit: it parses the command line, sets the UI language, builds
 * the layout and wires routed events from the child user controls. On load it restores the
 * recent-file list from application settings, creates the shared PackageLoaded object and makes it
 * the DataContext of the package-dependent controls; on close the list is written back and the
 * settings saved. Tree navigation swaps one of the panel instances held in fields into
 * panel_holder. Changes raised by the connector and PDF panels are forwarded to the app-options
 * panel, and properties can be written into an MSI database.
 */
using System;
using System.Windows;
using System.Windows.Input;
using myUserControl;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Interop;
using System.IO;
using CustomizationKit.Code;
using System.Windows.Data;
using System.Threading;
using System.Resources;
using System.Linq;

namespace CustomizationKit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in the Loaded handler, not in the constructor, so it is null until the window
        /// has loaded; SetDataContext hands this one instance to several controls, and
        /// SetPackageLoaded changes it in place.
        /// </summary>
        public PackageLoaded_PropertyClass PackageLoaded;

        bool m_bGalvolorUser = false;
        bool m_bTrial = false;
        /// <summary>
        /// Passed along with the limited reader mode value whenever that mode changes on the PDF
        /// settings panel.
        /// </summary>
        bool OpenPackageInProgress;
        string m_sActualPackageFile = "";
        List<Property> m_CompanyDefaultProperties = new List<Property>();
        List<SettingVisibility> m_LastSaved_SettingVisibility = new List<SettingVisibility>();

        AppTitle m_AppTitle;

        #region user controls
        /// <summary>
        /// Each panel is created once with the window and reused on every navigation, so whatever a
        /// panel holds stays intact when the user switches to another page and back.
        /// </summary>
        public UserControlWelcome panelWelcome = new UserControlWelcome();
        public UserControlPersonalization panelPersonalization = new UserControlPersonalization();
        public UserControlLicensing panelLicensing = new UserControlLicensing();
        public UserControlGeneral panelGeneral = new UserControlGeneral();
        public UserControlIntegration panelIntegration = new UserControlIntegration();
        public UserControlConnectors panelConnector = new UserControlConnectors();
        public UserControlPdfProSettings panelPdfProSettings = new UserControlPdfProSettings();
        public UserControlLanguages panelLanguageUI = new UserControlLanguages();
        public UserControlAppOptions panelAppOptions = new UserControlAppOptions();
        public UserControlAdditionalFiles panelExtraFiles = new UserControlAdditionalFiles();
        public UserControlAdditionalApps panelExtraApps = new UserControlAdditionalApps();
        public UserControlOpenAI panelOpenAI = new UserControlOpenAI();
        public UserControlImportSetting panelSettingImport = new UserControlImportSetting();
        public UserControlUpgrade panelUpgrade = new UserControlUpgrade();

        #endregion

        #region constructor
        public MainWindow()
        {
            // The command line is read before the UI language is set and before the window loads,
            // where m_bGalvolorUser is checked.
            ParseCmdLine();
            UILanguage.SetUILanguage();
            // The layout's controls exist only after InitializeComponent; their events are then
            // connected once.
            InitializeComponent();
            ConnectLayoutEvents();
            // Add events TRIGGERED FROM user control
            AddHandler(UserControlRecentFileItem.ItemSelectedEvent, new RoutedEventHandler(UserControlRecentFileItem_ItemSelectedEventHandlerMethod));
            AddHandler(UserControlConnectors.eDocsChangedEvent, new RoutedEventHandler(UserControlConnectors_eDocsChangedEventHandlerMethod));
            AddHandler(UserControlConnectors.weldaVoChangedEvent, new RoutedEventHandler(UserControlConnectors_weldaVoChangedEventHandlerMethod));
            AddHandler(UserControlPdfProSettings.ReaderModeChangedEvent, new RoutedEventHandler(UserControlConnectors_ReaderModeChangedEventHandlerMethod));
            AddHandler(UserControlPdfProSettings.LimitedReaderModeChangedEvent, new RoutedEventHandler(UserControlConnectors_LimitedReaderModeChangedEventHandlerMethod));
            // PreviewKeyDown is a tunnelling event, so the window sees Escape before any focused
            // child control can handle it.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // An explicit false, not a toggle, so Escape only ever hides the File menu and
                // never opens it.
                FileMenuPopup_Flip(false);
            }
        }

        /// <summary>
        /// Shows (true) or hides (false) the File menu over the page; null flips it.
        /// </summary>
        private void FileMenuPopup_Flip(bool? show = null)
        {
            // With null the current state decides: for example, a Collapsed menu gives visible =
            // true and the menu is shown.
            bool visible = show ?? FileMenu.Visibility != Visibility.Visible;
            FileMenu.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ParseCmdLine()
        {
            // The first entry is the executable path; the match below is exact and case-sensitive,
            // so only the bare argument "galvolor" sets the flag.
            var args = Environment.GetCommandLineArgs();
            foreach (string arg in args)
            {
                if (arg == "galvolor")
                {
                    m_bGalvolorUser = true;
                }
            }
        }
        #endregion

        #region form-level events

        private void xMainRibbonWindow_Closed(object sender, EventArgs e)
        {
            // The list is copied into the settings object first; the Save on the next line is what
            // persists it, so reversing the two calls would drop the recent files.
            SaveRecentFiles();
            CustomizationKit.Properties.Settings.Default.Save();
        }

        private void xMainRibbonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Message boxes read their caption from m_AppTitle, so any path that shows one relies
            // on this handler having run.
            m_AppTitle = new AppTitle(Title);
            LoadRecentFiles();
            // Every package starts out as not loaded; the controls that get this object as
            // DataContext in SetDataContext are wired to it after its initial state is set.
            PackageLoaded = new PackageLoaded_PropertyClass (false);
            SetPackageLoaded(PackageLoaded.IsPackageLoaded);
            // Optional elements are added only when the command line carried "galvolor".
            if (m_bGalvolorUser)
            {
                AddOptionalUIElements();
            }
            SetDataContext();
        }
        #endregion


        #region MVVM
        //****************************** MVVM *************************//
        //*************************************************************//

        private void SetDataContext()
        {
            // All these controls share the same PackageLoaded object as DataContext, so whatever
            // they bind to it follows later calls to SetPackageLoaded without being rebound.
            Control[] arrayRibbonButtons = { ribbonButtonLoadTransform, ribbonButtonGenerateTransform, ribbonButtonExportToMedia, ribbonButtonResetDefault,
                                             treeViewNavigation, mainGridSplitter,
                                             FileMenu_Publish, FileMenu_Close, FileMenu_Reset};

            foreach (Control ctrl in arrayRibbonButtons)
            {
                ctrl.DataContext = PackageLoaded;
            }

            // the whole licensing tab gets enabled or disabled
            treeViewItemLicensing.DataContext = PackageLoaded;
        }

        void SetPackageLoaded(bool bLoaded)
        {
            // Updates the shared instance in place rather than replacing it, which keeps the
            // DataContext references set in SetDataContext valid.
            PackageLoaded.IsPackageLoaded=bLoaded;
        }

        private void AddOptionalUIElements()
        {
            Binding binding = new Binding("IsPackageLoaded");
            binding.Source = PackageLoaded;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
        }
        #endregion

        #region State stuff


        void SaveRecentFiles()
        {
            // Each entry of GetList is a pair of (file name, folder) plus a flag; the pair is
            // joined back into a full path.
            StringCollection col = new StringCollection();
            foreach (var Item in userCtrl_RecentFiles.GetList())
            {
                var kpa = Item.Key;
                // we have to persist this failure state, but it can differ from the actual state -
                // so persist it as a prefix, add a separator for old-state to distinguish
                var path = string.Format("{0}{1}",
                    Item.Value ? "⁂*" : "", 
                    System.IO.Path.Combine(kpa.Value, kpa.Key));
                col.Add(path);
            }
            CustomizationKit.Properties.Settings.Default._recentFileList = col;
        }

        void LoadRecentFiles()
        {
            try
            {
                if (CustomizationKit.Properties.Settings.Default._recentFileList != null)
                {
                    // The stored entries are read from last to first before being added back to
                    // the control.
                    foreach (string s in CustomizationKit.Properties.Settings.Default._recentFileList.Cast<string>().Reverse())
                    {
                        // the strings can be null - at least we want to make sure they're valid.
                        bool lastTimeNotValid = false;
                        string path = s;
                        // An entry with the marker is restored with lastTimeNotValid = true;
                        // Replace removes every occurrence of the marker in the string, not only
                        // the leading one.
                        if (s.StartsWith("⁂*"))
                        {
                            lastTimeNotValid = true;
                            path = s.Replace("⁂*","");
                        }
                        // If it doesn't exist then don't add it to the list
                        if (lastTimeNotValid || System.IO.File.Exists(path))
                        {
                            // The full path is split again into file name and folder, matching the
                            // pair that SaveRecentFiles joins.
                            userCtrl_RecentFiles.Add(
                                System.IO.Path.GetFileName(path),
                                System.IO.Path.GetDirectoryName(path),
                                lastTimeNotValid);
                        }
                    }
                }
            }
            catch
            { }
        }
        #endregion

        // The options that depend on a connector or on the reader modes follow them.
        private void UserControlConnectors_eDocsChangedEventHandlerMethod(object sender, RoutedEventArgs e)
        {
            // Each of these handlers reads the current value straight from the panel that raised
            // the event and hands it to the app-options panel.
            panelAppOptions.InitExternalDependency_eDocs(panelConnector.integration_connector_eDOCS);
        }

        private void UserControlConnectors_weldaVoChangedEventHandlerMethod(object sender, RoutedEventArgs e)
        {
            panelAppOptions.InitExternalDependency_weldaVo(panelConnector.integration_connector_weldavo);
        }

        private void UserControlConnectors_ReaderModeChangedEventHandlerMethod(object sender, RoutedEventArgs e)
        {
            panelAppOptions.InitExternalDependency_ReaderMode(panelPdfProSettings.behaviour_readermode);
        }

        private void UserControlConnectors_LimitedReaderModeChangedEventHandlerMethod(object sender, RoutedEventArgs e)
        {
            panelAppOptions.InitExternalDependency_LimitedReaderMode(panelPdfProSettings.behaviour_limitedreadermode, OpenPackageInProgress);
        }

        private void UserControlRecentFileItem_ItemSelectedEventHandlerMethod(object sender, RoutedEventArgs e)
        {
            // With no argument the File menu's visibility is toggled before the package is opened.
            FileMenuPopup_Flip();
            System.Threading.Thread.Sleep(100);
            // The path is rebuilt from the folder and file-name text shown on the clicked item.
            var recentFile = e.OriginalSource as UserControlRecentFileItem;
            string sFileName = recentFile.itemFileName.Text;
            string sFolderName = recentFile.itemFolderName.Text;
            // The wait cursor is cleared in the finally block, so it is restored even when
            // OpenPackages throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                OpenPackages(System.IO.Path.Combine(sFolderName, sFileName));
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Marking the routed event handled stops it from bubbling further up past the window.
            e.Handled = true;
        }
        
        public void treeViewNavigation_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {            
            // update UI according to navigation path
            var selectedItem = e.NewValue as TreeViewItem;
            if (selectedItem != null)
            {
                /// Always expand the node after user selection
                if (selectedItem.HasItems)
                {
                    selectedItem.IsExpanded = true;
                }
            }
            else
            {
                    // The same panel and title that treeViewItemWelcome_Selected shows.
                    panel_holder.Children.Clear();
                    panel_holder.Children.Add(panelWelcome);
                    PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_Welcome;
            }
        }

        #region left panel tree navigation
        private void treeViewItemWelcome_Selected(object sender, RoutedEventArgs e)
        {
            // Every navigation handler clears panel_holder before adding a panel, so only the
            // selected page's panel instance or instances are shown.
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelWelcome);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_Welcome;
        }

        private void treeViewItemPersonalization_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelPersonalization);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_Personalization;
        }

        private void treeViewItemLicensing_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelLicensing);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_Licensing;
        }

        private void treeViewItemOpenAI_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelOpenAI);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_OpenAI;
        }

        private void treeViewItemGeneral_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelGeneral);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_General;
        }


        private void treeViewItemApplication_Integration_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelIntegration);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_Application_Integration;
        }

        private void treeViewItemConnectors_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelConnector);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_Connectors;
        }

        private void treeViewItemDocument_Processing_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelPdfProSettings);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_Document_Processing;
        }

        private void treeViewItemLanguages_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelLanguageUI);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_Languages;
        }

        private void treeViewItemAppOptions_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelAppOptions);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_AppOptions;
        }

        private void treeViewItemAddExtraApp_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            // This is the one page that shows two panels at once: the extra-files panel first,
            // then the extra-apps panel below it in panel_holder.
            panel_holder.Children.Add(panelExtraFiles);
            panel_holder.Children.Add(panelExtraApps);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_AddExtraApp;
        }

        private void treeViewItemSettingImport_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelSettingImport);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_SettingImport;
        }
        private void treeViewItemUpgradeBehaviour_Selected(object sender, RoutedEventArgs e)
        {
            panel_holder.Children.Clear();
            panel_holder.Children.Add(panelUpgrade);
            PanelTitle.Text = CustomizationKit.Properties.Resources.String_Control_UpgradeBehaviour;
        }

        #endregion

        bool _openpackageCanExecute = true;

        private void OnCanExecute(object target, CanExecuteRoutedEventArgs args)
        {
            // Every command routed to this handler is reported as executable, whatever its target.
            args.CanExecute = true;
        }

        #region Private methods
        #region properties stuff

        void Save_Property_toMsiPackage(List<Property> Properties, string packageFile)
        {
            // The database is opened, every property in the list is written, and the handle is
            // closed; one failure does not stop the remaining properties from being written.
            var mst = new obraVan.Installer.MsiTool();
            bool bErrorSetProperty = false;

            // In direct mode the changes go to the package file through this handle; a zero handle
            // means the open failed, nothing is written and only the warning is shown.
            IntPtr hDb = mst.OpenDatabase(packageFile, obraVan.Installer.MSI_DEFINES.MSIDBOPEN_DIRECT);
            if (hDb != IntPtr.Zero)
            {
                foreach (Property item in Properties)
                {
                    if (!mst.SetProperty(hDb, item.Name, item.Value))
                    {
                        // Only the fact that a failure happened is kept, not which property
                        // failed, so however many failures occur they lead to a single warning.
                        bErrorSetProperty = true;
                    }
                }
                mst.CloseDatabase(hDb);
            }
            else
            {
                bErrorSetProperty = true;
            }

            if (bErrorSetProperty)
            {
                // Shown once, after the handle has been closed, whether the database could not be
                // opened or one or more properties could not be set.
                System.Windows.MessageBox.Show(CustomizationKit.Properties.Resources.String_Error_FailedToSavePackage, m_AppTitle.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion
        #endregion
    }

}
