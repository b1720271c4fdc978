/*
 * Shows a modal WPF picker for browsing a document store through two caller-supplied callbacks:
 * one lists the available connections and one returns the contents of a folder. It can either
 * choose existing files to open or choose a name and folder to save to. When the window loads, it
 * fills the file-type filter and then the connection list. Every navigation step (breadcrumb, up
 * button, double-click, Backspace, filter change, connection change) updates CurrentPath and calls
 * RefreshItems. RefreshItems fetches the folder contents into FolderItems, rebuilds the
 * PickerItems rows, and resets sorting to the name column. The result is left in SelectedItems and
 * DialogResult, and the window position is saved to user settings when the window closes.
 */
using DmsNetCommon.GenericTypes;
using DmsNetCommon.IconHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DmsNetCommon.Forms.ContentPicker
{
    /// <summary>
    /// Interaction logic for ContentPickerWindow.xaml
    /// </summary>
    public partial class ContentPickerWindow : Window
    {
        /// <summary>
        /// Both flags are computed in the constructor from the starting connection and path, and
        /// PopulateListView clears them after the first listing. While either is true, a connection
        /// change keeps the starting path instead of going back to the root.
        /// </summary>
        private bool NavigateToOriginalDoc;
        private bool NavigateToFolder;
        /// <summary>
        /// Holds the extension of CurrentDocName including the dot, so "report.docx" gives ".docx".
        /// It decides which filters are offered, what the "other" filter matches, and what gets
        /// appended to a typed save name.
        /// </summary>
        private string OriginalExtension;
        private ObservableCollection<FilterItem> Filters;
        private ObservableCollection<ConnectionItem> Connections;

        public PathItemCollection CurrentPath;
        /// <summary>
        /// Holds the contents of the currently shown folder, keyed by item Id. Every fetch in
        /// RefreshItems replaces it. Selection and double-click handlers resolve list rows back to
        /// items through this key.
        /// </summary>
        Dictionary<string, DMSItem> FolderItems;
        public List<DMSItem> SelectedItems;
        /// <summary>
        /// Holds the first container in the current list selection, or null. While it is set, the
        /// Select button opens that folder instead of confirming the dialog.
        /// </summary>
        private DMSItem SelectedFolder;
        /// <summary>
        /// Maps every folder id that RefreshItems has shown to its DMSItem. It supplies the folder
        /// argument when that folder is not in the current listing. It also supplies the parent's
        /// check-out owner when a new file name is confirmed in save mode.
        /// </summary>
        private Dictionary<string, DMSItem> history_;

        /// <summary>
        /// Both lists are handed to IconListManager2. The index returned by AddFolderIcon or
        /// AddFileIcon is then used directly on _smallImageList.
        /// </summary>
        private List<BitmapImage> _smallImageList = new List<BitmapImage>();
        private List<BitmapImage> _largeImageList = new List<BitmapImage>();

        public string ConnectorName { get; set; }
        public bool SelectSaveLocation { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool SelectTargetForNewVersion { get; set; }
        public string CurrentConnection { get; set; }
        public string CurrentDocName { get; set; }
        private List<char> _invalidCharacters = new List<char>();

        /// <summary>
        /// Assigning this property adds the given characters to the existing list rather than
        /// replacing it. An empty list at load time gets filled with the platform's invalid
        /// file-name characters.
        /// </summary>
        public List<char> InvalidCharacters
        {
            get => _invalidCharacters;
            set => _invalidCharacters.AddRange(value);
        }
        public bool CheckInvalidCharacters { get; set; }

        /// <summary>
        /// Callbacks supplied by the caller. RefreshItems fetches new content only when both are
        /// non-null; otherwise it re-lists the current FolderItems.
        /// </summary>
        private Func<List<ConnectionItem>> GetConnetionsFunc;
        public bool ShowCheckedOutToColumn;
        private Func<string, DMSItem, Dictionary<string, DMSItem>> GetFolderContentFunc;
        /// <summary>
        /// Set to true while the code itself changes lists and selections. The list and connection
        /// selection handlers then ignore the events they raise.
        /// </summary>
        protected bool ItemsAreLoading { set; get; }
        private IconListManager2 _iconListManager;

        /// <summary>
        /// Set-only property that assigns a native window handle as this window's owner through
        /// WindowInteropHelper, so a non-WPF host window can own the dialog.
        /// </summary>
        public IntPtr OwnerHandle
        {
            set
            {
                var windowInteropHelper = new WindowInteropHelper(this);
                windowInteropHelper.Owner = value;
            }
        }

        public ObservableCollection<PickerItem> PickerItems = new ObservableCollection<PickerItem>();

        /// <summary>
        /// Maps the localized column header texts to the PickerItem property names used by Sort.
        /// The constructor sets the column headers to these same resource strings, so a header's
        /// text can be looked up here. The size header maps to the numeric SizeValue, so size sorts
        /// by bytes rather than by the formatted string.
        /// </summary>
        private readonly Dictionary<string, string> HeaderNameProperty = new Dictionary<string, string>() {
            {Properties.Resources.ContentPicker_Header_Name, "Name"},
            {Properties.Resources.ContentPicker_Header_DateModified , "ModifiedDate"},
            {Properties.Resources.ContentPicker_Header_Size , "SizeValue"},
            {Properties.Resources.ContentPicker_Header_CheckedOutTo , "CheckedOutTo"},
        };

        /// <summary>
        /// Stores the mode flags and the callbacks, creates empty collections, and applies
        /// localized texts, the title and the icon. No content is fetched here; the first listing
        /// happens once the window has loaded.
        /// </summary>
        public ContentPickerWindow(string connectorName,
            IconName iconName,
            bool selectSaveLocation,
            string currentConnId,
            ref PathItemCollection currentPath,
            string currentDocName,
            bool allowmultiselect,
            bool showCheckedOutToColumn,
            Func<List<ConnectionItem>> getConnectionsFunc,
            Func<string, DMSItem, Dictionary<string, DMSItem>> getAllFolderItemsFunc)
        {
            InitializeComponent();
            SetFlowDirection();
            foreach (string resourceName in System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                System.Console.WriteLine(resourceName);
            }

            ContentListView.ItemsSource = PickerItems;
            ShowCheckedOutToColumn = showCheckedOutToColumn;
            // Column index 3 is the checked-out-to column; it is removed when the caller does not
            // want it shown.
            if (!ShowCheckedOutToColumn)
                RemoveHeaderByPosition(3);

            ConnectorName = connectorName;
            SelectSaveLocation = selectSaveLocation;
            SelectTargetForNewVersion = false;
            AllowMultiSelect = allowmultiselect;

            CurrentConnection = currentConnId;
            CurrentDocName = currentDocName;
            CurrentPath = currentPath;
            // Both flags need a connection id and a non-empty path. Opening the original document
            // also needs a document name, so a call with a path but no name sets only
            // NavigateToFolder.
            NavigateToOriginalDoc = string.IsNullOrEmpty(CurrentConnection)==false && CurrentPath != null && CurrentPath.Length > 0 && string.IsNullOrEmpty(CurrentDocName) == false;
            NavigateToFolder = string.IsNullOrEmpty(CurrentConnection) == false && CurrentPath != null && CurrentPath.Length > 0;
            OriginalExtension = Path.GetExtension(CurrentDocName);

            GetConnetionsFunc = getConnectionsFunc;
            GetFolderContentFunc = getAllFolderItemsFunc;

            Connections = new ObservableCollection<ConnectionItem>();
            FolderItems = new Dictionary<string, DMSItem>();
            SelectedItems = new List<DMSItem>();
            SelectedFolder = null;
            Filters = new ObservableCollection<FilterItem>();
            history_ = new Dictionary<string, DMSItem>();

            FileNameLabel.Content = Properties.Resources.ContentPicker_LabelFileName;
            FileTypeLabel.Content = Properties.Resources.ContentPicker_LabelFileType;
            CancelButton.Content = Properties.Resources.Button_Cancel;
            GridView_Column_Name.Header = Properties.Resources.ContentPicker_Header_Name;
            GridView_Column_DateModified.Header = Properties.Resources.ContentPicker_Header_DateModified;
            GridView_Column_Size.Header = Properties.Resources.ContentPicker_Header_Size;
            GridView_Column_CheckOutTo.Header = Properties.Resources.ContentPicker_Header_CheckedOutTo;
            ConnectionsCombo.ToolTip = Properties.Resources.ContentPicker_SelectAccountTooltip;

            // Save mode shows the file-name box and a Save button. Open mode hides the name box
            // and its label, because the selection itself is the result.
            if (SelectSaveLocation == true)
            {
                this.Title = string.Format(Properties.Resources.ContentPicker_TitleSave, ConnectorName);
                SelectButton.Content = Properties.Resources.ContentPicker_BtnSave;
            }
            else
            {
                this.Title = string.Format(Properties.Resources.ContentPicker_TitleOpen, ConnectorName);
                SelectButton.Content = Properties.Resources.ContentPicker_BtnOpen;
                SelectedItemsTextBox.Visibility = Visibility.Hidden;
                FileNameLabel.Visibility = Visibility.Hidden;
            }

            // Looks up the window icon by the enum member's name in the resource manager, so each
            // IconName member needs a resource with the same name.
            string name = Enum.GetName(typeof(IconName), iconName);
            ImageSource imgsrc = IconUtilities.ToImageSource((Icon)Properties.Resources.ResourceManager.GetObject(name));
            Icon = imgsrc;


            _iconListManager = new IconListManager2(_smallImageList, _largeImageList);
            ItemsAreLoading = false;
            CheckInvalidCharacters = true;

        }

        private void SetFlowDirection()
        {
            FlowDirection = (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                ? FlowDirection.RightToLeft
                : FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Removes the column at the given position from the list's GridView only when the position
        /// is not before the last column. Returns true only if the removal succeeded.
        /// </summary>
        private bool RemoveHeaderByPosition(int position)
        {
            var gv = ContentListView?.View as GridView;
            if (gv != null && position >= gv.Columns.Count - 1)
            {
                var col = gv.Columns[position];
                if (gv.Columns.Remove(col)) return true;
            }
            return false;
        }

        /// <summary>
        /// The order matters here. PopulateListView reads the selected file-type filter, so
        /// InitializeFilters must run before anything lists content. Selecting the first filter
        /// raises FileTypeCombo_SelectionChanged, which performs the first RefreshItems with the
        /// connection and path from the constructor.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            RestoreWindowPosition();

            // Default invalid characters are added only when checking is on and the caller
            // supplied none.
            if (CheckInvalidCharacters && InvalidCharacters.Count == 0)
                InvalidCharacters.AddRange(Path.GetInvalidFileNameChars());

            InitializeFilters();
            InitializeConnections();

            // Focus goes to the name box in save mode and to the list in open mode, but only when
            // a starting connection and folder were given. A starting document name is prefilled
            // in save mode.
            if (string.IsNullOrEmpty(CurrentConnection) == false &&
                CurrentPath != null &&
                CurrentPath.FolderId != null)
            {
                if (SelectSaveLocation && !string.IsNullOrEmpty(CurrentDocName))
                    SelectedItemsTextBox.Text = CurrentDocName;

                if (SelectSaveLocation)
                    SelectedItemsTextBox.Focus();
                else
                    ContentListView.Focus();
            }
        }

        /// <summary>
        /// Restores the saved size and position only when all four saved values are positive, so a
        /// window saved at left 0 or top 0 counts as unsaved. The cast to WindowState is wrapped in
        /// try so a bad stored value is skipped.
        /// </summary>
        void RestoreWindowPosition()
        {
            if (Properties.Settings.Default.ContentPickerWindow_Width > 0 &&
                Properties.Settings.Default.ContentPickerWindow_Height > 0 &&
                Properties.Settings.Default.ContentPickerWindow_Left > 0 &&
                Properties.Settings.Default.ContentPickerWindow_Top > 0)
            {
                try
                {
                    WindowState = (WindowState)Properties.Settings.Default.ContentPickerWindow_WindowState;
                }
                catch { };
                this.Top = Properties.Settings.Default.ContentPickerWindow_Top;
                this.Left = Properties.Settings.Default.ContentPickerWindow_Left;
                this.Height = Properties.Settings.Default.ContentPickerWindow_Height;
                this.Width = Properties.Settings.Default.ContentPickerWindow_Width;
            }
            else
            {
                // With no usable saved values the window is centered and sized to three quarters
                // of the primary screen height; a 1080-pixel screen gives a height of 810.
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.Height = SystemParameters.PrimaryScreenHeight * 0.75;
            }
        }
        /// <summary>
        /// Called from MainWindow_Closing, so the position is saved whether the dialog was
        /// confirmed or cancelled.
        /// </summary>
        void SaveWindowPosition()
        {
            Properties.Settings.Default.ContentPickerWindow_Width = this.Width;
            Properties.Settings.Default.ContentPickerWindow_Height = this.Height;
            Properties.Settings.Default.ContentPickerWindow_Top = this.Top;
            Properties.Settings.Default.ContentPickerWindow_Left = this.Left;
            try
            {
                Properties.Settings.Default.ContentPickerWindow_WindowState = (int)this.WindowState;
            }
            catch { };
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// With a folder selected, this opens the folder and keeps the dialog open. Otherwise it
        /// confirms. In open mode SelectedItems already holds the files picked in the list. In save
        /// mode the typed name is normalized, checked against existing files, and turned into the
        /// single result item.
        /// </summary>
        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {

            if (SelectedFolder != null)
            {
                CurrentPath.Append(new PathItem(SelectedFolder.Id, SelectedFolder.Name));
                RefreshItems();
            }
            else
            {
                if (SelectSaveLocation)
                {
                    SelectedItems.Clear();
                    string fname = SelectedItemsTextBox.Text;
                    fname = fname.Trim();
                    string textBoxExt = Path.GetExtension(fname);
                    // Appends the original extension when the typed one is missing or differs.
                    // With ".docx", "report" becomes "report.docx", and "report.txt" becomes
                    // "report.txt.docx".
                    if (string.IsNullOrEmpty(textBoxExt) || textBoxExt.CompareTo(OriginalExtension) != 0)
                    {
                        //add the extension to the typed name
                        fname += (OriginalExtension);
                    }

                    string id = string.Empty;
                    // Looks for a file, not a folder, in the current folder with the same final
                    // name. Its Id marks the save as a replacement of that existing item.
                    foreach (KeyValuePair<string, DMSItem> item in FolderItems)
                    {
                        if (item.Value.IsFolder == false && item.Value.Name.CompareTo(fname) == 0)
                        {
                            id = item.Value.Id;
                            break;
                        }
                    }

                    // Answering No leaves the dialog open, with SelectedItems already cleared.
                    if (string.IsNullOrEmpty(id) == false)
                    {
                        string msg_caption = ConnectorName;
                        string msg_text = Properties.Resources.ContentPicker_MsgReplace;
                        System.Windows.Forms.DialogResult res_dialog = MUI_MessageBox.Show(msg_text, msg_caption, System.Windows.Forms.MessageBoxButtons.YesNo);
                        if (res_dialog == System.Windows.Forms.DialogResult.No)
                            return;
                    }

                    // A new name produces a fresh DMSItem with an empty Id in the current folder.
                    // It takes its CheckOutedBy value from the folder entry that RefreshItems
                    // stored in history_. An existing name returns the stored item itself.
                    if (CurrentPath.FolderId != null)
                    {
                        if (string.IsNullOrEmpty(id))
                        {
                            DMSItem folderItem;
                            history_.TryGetValue(CurrentPath.FolderId, out folderItem);
                            DMSUser[] users = new DMSUser[0];
                            SelectedItems.Add(new DMSItem(id, fname, "", CurrentPath.FolderId, DMSItem.Type.File, null, null, folderItem.CheckOutedBy, "", users));
                        }
                        else
                            SelectedItems.Add(FolderItems[id]);
                    }
                }
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        /// Enables the Save button only while the typed name is non-empty and contains none of
        /// InvalidCharacters. In open mode this handler changes nothing.
        /// </summary>
        private void SelectedItemsTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (SelectSaveLocation)
            {
                string message;
                if (IsDMSItemNameValid(SelectedItemsTextBox.Text, out message) == false)
                {
                    SelectButton.IsEnabled = false;
                }
                else
                {
                    SelectButton.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Moves CurrentPath to the folder chosen in the breadcrumb bar and reloads its contents.
        /// </summary>
        private void FolderNavBar_ItemSelected(object sender, FolderNavBar.ItemSelectedEventArgs e)
        {
            CurrentPath.GoToFolder(e.Id);
            RefreshItems();
        }

        /// <summary>
        /// Rebuilds the breadcrumb bar from CurrentPath, one entry per path item, in path order.
        /// </summary>
        private void InitializeFolderNavBar()
        {
            this.FolderNavBar.ClearItems();
            foreach (var item in CurrentPath.Items)
                this.FolderNavBar.AddItem(item.FolderName, item.FolderId, null);
        }

        /// <summary>
        /// Goes to the breadcrumb bar's previous item; the button is only enabled when the path has
        /// more than one item.
        /// </summary>
        private void FolderUpButton_Click(object sender, RoutedEventArgs e)
        {
            CurrentPath.GoToFolder(this.FolderNavBar.PreviousItem.Id);
            RefreshItems();
        }

        /// <summary>
        /// Re-selects the current breadcrumb folder, which makes RefreshItems fetch its contents
        /// again.
        /// </summary>
        private void FolderReloadButton_Click(object sender, RoutedEventArgs e)
        {
            CurrentPath.GoToFolder(this.FolderNavBar.CurrentItem.Id);
            RefreshItems();
        }

        /// <summary>
        /// Selection events raised while the list is being rebuilt are ignored; PopulateListView
        /// updates the selection state itself at the end.
        /// </summary>
        private void ContentListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ItemsAreLoading)
                return;
            UpdateSelectedItems();
            UpdateSelectButton();
        }

        /// <summary>
        /// Acts only when a connection is chosen and exactly one row is selected. A container is
        /// opened. A file is returned at once in open mode. In save mode a file is returned only
        /// after the user confirms replacing it.
        /// </summary>
        private void ContentListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SelectedItems.Clear();
            if (ConnectionsCombo.SelectedIndex != -1 && ContentListView.SelectedItems.Count == 1)
            {
                PickerItem selItem = ContentListView.SelectedItems[0] as PickerItem;
                if (selItem == null)
                    return;
                DMSItem selectedItem = (selItem.Tag as DMSItem);
                if (selectedItem == null)
                    return;
                string key = selectedItem.Id;
                if (FolderItems.ContainsKey(key))
                {
                    if (FolderItems[key].IsContainer)
                    {
                        CurrentPath.Append(new PathItem(FolderItems[key].Id, FolderItems[key].Name));
                        RefreshItems();
                    }
                    else
                    {
                        if (SelectSaveLocation == false)
                        {
                            SelectedItems.Add(FolderItems[key]);
                            DialogResult = true;
                            Close();
                        }
                        else
                        {
                            if (MUI_MessageBox.Show(Properties.Resources.ContentPicker_MsgReplace, ConnectorName,
                                System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            {
                                SelectedItems.Add(FolderItems[key]);
                                DialogResult = true;
                                Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the button text and enabled state from the current selection and mode. A selected
        /// folder always gives an enabled Open button. In save mode, new-version targeting needs a
        /// selected file, and otherwise the name box must be non-empty. Open mode needs at least
        /// one selected file.
        /// </summary>
        private void UpdateSelectButton()
        {
            if (SelectedFolder != null)
            {
                SelectButton.Content = Properties.Resources.ContentPicker_BtnOpen;
                SelectButton.IsEnabled = true;
            }
            else
            {
                if (SelectSaveLocation)
                {
                    SelectButton.Content = Properties.Resources.ContentPicker_BtnSave;
                    if (SelectTargetForNewVersion)
                    {
                        SelectButton.IsEnabled = SelectedItems.Count > 0;
                    }
                    else
                    {
                        SelectButton.IsEnabled = !String.IsNullOrEmpty(SelectedItemsTextBox.Text);
                    }
                }
                else
                {
                    SelectButton.IsEnabled = SelectedItems.Count > 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds SelectedItems and SelectedFolder from the list selection. Files are added to
        /// SelectedItems, while only the first selected container is kept as SelectedFolder.
        /// </summary>
        private void UpdateSelectedItems()
        {
            SelectedItems.Clear();
            SelectedFolder = null;
            string text = string.Empty;
            foreach (PickerItem PI in ContentListView.SelectedItems)
            {
                DMSItem selectedItem = FolderItems[(PI.Tag as DMSItem).Id];
                if (selectedItem.IsContainer == false)
                {
                    SelectedItems.Add(selectedItem);
                    if (SelectSaveLocation == false)
                    {
                        // In open mode the text box shows every selected file quoted, so two files
                        // give "a.pdf" "b.pdf" followed by a space. In save mode only the last
                        // selected file's name is kept.
                        text += "\"" + selectedItem.Name + "\" ";
                    }
                    else
                    {
                        text = selectedItem.Name;
                    }
                }
                else if (SelectedFolder == null)
                {
                    SelectedFolder = selectedItem;
                }
            }

            // In save mode the box is only overwritten when a file is selected, so a typed name
            // survives clicking on folders.
            if ((SelectSaveLocation && SelectedItems.Count > 0) || SelectSaveLocation == false)
                SelectedItemsTextBox.Text = text;
        }

        /// <summary>
        /// Ignores changes made while loading and needs a non-empty path. It takes the new
        /// connection id from the selected ConnectionItem and then reloads.
        /// </summary>
        private void ConnectionsCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ItemsAreLoading == false &&
                ConnectionsCombo != null &&
                ConnectionsCombo.SelectedIndex != -1 &&
                CurrentPath != null &&
                CurrentPath.Length > 0)
            {
                CurrentConnection = (ConnectionsCombo.SelectedItem as ConnectionItem).Id;

                // After the first listing both flags are false, so switching connections starts
                // from the root of the new connection.
                if (NavigateToOriginalDoc == false && NavigateToFolder == false)
                    CurrentPath.GoToRoot();

                RefreshItems();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Fills the connection combo from the callback and preselects the item whose Id equals
        /// CurrentConnection. ItemsAreLoading stays true during this, so the preselection does not
        /// trigger a reload.
        /// </summary>
        private void InitializeConnections()
        {
            ItemsAreLoading = true;
            Connections.Clear();
            if (GetConnetionsFunc != null)
                Connections = new ObservableCollection<ConnectionItem>(GetConnetionsFunc.Invoke());
            ConnectionsCombo.ItemsSource = Connections;
            ConnectionsCombo.DisplayMemberPath = "Name";
            foreach (var item in Connections)
            {
                // With no current connection, nothing is preselected.
                if (CurrentConnection != null && CurrentConnection.CompareTo(item.Id) == 0)
                {
                    ConnectionsCombo.SelectedItem = item;
                }
            }
            ItemsAreLoading = false;
        }

        /// <summary>
        /// Rebuilds the visible rows from FolderItems. Containers are always shown, while files are
        /// shown only if they pass the selected filter. Each row gets its icon image. Finally the
        /// selection state and button are updated and the initial-navigation flags are cleared.
        /// </summary>
        private void PopulateListView()
        {
            ItemsAreLoading = true;
            PickerItems.Clear();
            foreach (var item in FolderItems)
            {
                // An item that throws while its icon or row is built is skipped, and the rest are
                // still listed.
                try
                {
                    if (item.Value.IsContainer == true || (item.Value.IsContainer == false && IsItemIsFilteredOut(item.Value.Name) == false))
                    {
                        //The invalid chars are sometimes used in dms names without being filtered out
                        //But if not changed into underscore, LoadIconApi fails.
                        string itemName = string.Join("_", item.Value.Name.Split(Path.GetInvalidFileNameChars()));
                        // The index comes from the icon manager that writes into _smallImageList,
                        // so it is used to read that list directly.
                        int i = item.Value.IsContainer == true ? _iconListManager.AddFolderIcon(item.Value.IsShorcut) : _iconListManager.AddFileIcon(itemName, item.Value.IsShorcut);
                        PickerItem newItem = (PickerItem)item.Value;
                        newItem.ImageSrc = _smallImageList[i];
                        PickerItems.Add(newItem);
                    }
                }
                catch
                {
                }
            }

            UpdateSelectedItems();
            UpdateSelectButton();
            NavigateToOriginalDoc = false;
            NavigateToFolder = false;
            ItemsAreLoading = false;
        }

        /// <summary>
        /// Does nothing to the list unless CurrentPath has a folder id. It resolves the DMSItem for
        /// the current folder, records it in history_, and fetches the contents. It then rebuilds
        /// the rows and the breadcrumb and sorts by name ascending. The up button is enabled
        /// whenever the path holds more than one item.
        /// </summary>
        private void RefreshItems()
        {
            if (CurrentPath != null && CurrentPath.FolderId != null)
            {
                if (GetFolderContentFunc != null && GetConnetionsFunc != null)
                {
                    DMSItem item;
                    // The folder is looked for first in the listing it was opened from, then in
                    // history_ for folders shown before. Failing both, a placeholder SubWeb item
                    // carrying only the folder id is used.
                    if (FolderItems.TryGetValue(CurrentPath.FolderId, out item) == false)
                    {
                        if (history_.TryGetValue(CurrentPath.FolderId, out item) == false)
                            item = new DMSItem(CurrentPath.FolderId, "", "", "", DMSItem.Type.SubWeb, 0, DateTime.Now, "", null, null);
                    }
                    history_[CurrentPath.FolderId] = item;
                    Cursor = Cursors.Wait;
                    // Reading Result waits for the callback to finish, so FolderItems is fully
                    // replaced before the rows are rebuilt. The wait cursor shows for that time.
                    Task<Dictionary<string, DMSItem>> tsk = Task.Factory.StartNew(() => GetFolderContentFunc.Invoke(CurrentConnection, item));
                    FolderItems = tsk.Result;
                    Cursor = Cursors.Arrow;
                }
                PopulateListView();
                InitializeFolderNavBar();
                // Resets the sort state to the first column ascending. The first column's header
                // is the localized name text, which HeaderNameProperty maps to "Name".
                lastSortByInfo = new LastSortByInfo(null, (ContentListView.View as GridView).Columns[0], ListSortDirection.Ascending);
                Sort(HeaderNameProperty[lastSortByInfo.LastColumnSorted.Header.ToString()], lastSortByInfo.LastDirection);
            }
            FolderUpButton.IsEnabled = CurrentPath != null && CurrentPath.Length > 1;
        }

        /// <summary>
        /// Row model bound to the list. Tag keeps the source DMSItem so handlers can find it again
        /// in FolderItems by Id.
        /// </summary>
        public class PickerItem
        {
            public enum Types { Unknown, DocPDF, Doc, Folder, List, SubWeb };
            public ImageSource ImageSrc { get; set; }
            public Visibility LockerVisibility
            {
                get { return IsLocked ? Visibility.Visible : Visibility.Hidden; }
            }
            public string Name { get; set; }
            public DateTime? ModifiedDate { get; set; }

            private string _ModifiedUser;
            public string ModifiedUser
            {
                // An empty user stays empty; any other value is prefixed with "by ".
                get { return _ModifiedUser == "" ? _ModifiedUser : "by " + _ModifiedUser; }
            }
            public string CheckOutTo { get; set; }
            private long? _Size;
            /// <summary>
            /// Folders and items without a size show an empty string. Other sizes are formatted
            /// through DisplayFormat.Size.
            /// </summary>
            public string Size
            {
                get
                {
                    if (Type == Types.Folder)
                        return "";
                    if (!_Size.HasValue)
                        return "";
                    var size = new DisplayFormat.Size((ulong)_Size);
                    string sizestring = size.AutoFormat;
                    return sizestring;
                }
            }

            /// <summary>
            /// Exposes the raw byte count for sorting, with 0 when no size is known.
            /// </summary>
            public long SizeValue
            {
                get { return !_Size.HasValue ? 0 : Convert.ToInt64(_Size); }
                set { _Size = value; }
            }
            public Types Type { get; set; } = Types.Doc;
            public bool IsLocked { get; set; } = false;
            public bool IsShortcut { get; set; }
            public object Tag { get; set; }
            public PickerItem(string name, DateTime? modifieddate, string modifieduser, long? size, Types type, bool isLocked, bool isShortcut)
            {
                Name = name;
                ModifiedDate = modifieddate;
                _ModifiedUser = modifieduser;
                _Size = size;
                Type = type;
                IsLocked = isLocked;
                IsShortcut = isShortcut;
            }

            /// <summary>
            /// Copies the display fields from a DMSItem and keeps the item itself in Tag.
            /// </summary>
            public static explicit operator PickerItem(DMSItem item)
            {
                var newItem = new PickerItem(item.Name, item.ModifiedAt, item.ModifiedBy, item.Size, ConvertToType(item), item.IsLocked, item.IsShorcut)
                {
                    CheckOutTo = item.CheckOutedBy,
                    Tag = item
                };
                return newItem;
            }

            /// <summary>
            /// A file whose name ends in ".pdf" becomes DocPDF and any other file becomes Doc. Item
            /// types not listed here become Unknown.
            /// </summary>
            public static Types ConvertToType(DMSItem item)
            {
                switch (item.ItemType)
                {
                    case DMSItem.Type.File:
                        if (item.Name.EndsWith(".pdf"))
                            return Types.DocPDF;
                        return Types.Doc;
                    case DMSItem.Type.Folder:
                        return Types.Folder;
                    case DMSItem.Type.List:
                        return Types.List;
                    case DMSItem.Type.SubWeb:
                        return Types.SubWeb;
                    default:
                        return Types.Unknown;
                }
            }
        }

        /// <summary>
        /// One entry of the file-type combo: its display text and the kind of match it applies.
        /// </summary>
        private class FilterItem
        {
            public enum Types { FILETYPE_PDF, FILETYPE_ALL, FILETYPE_OTHER };
            public string Text { get; set; }
            public Types Type { get; set; }
            public FilterItem(string text, Types type)
            {
                Text = text;
                Type = type;
            }
        }

        /// <summary>
        /// Name and date sorting use custom comparers, while other properties use a plain
        /// SortDescription on the list's default view. Refresh then reapplies the order.
        /// </summary>
        private void Sort(string sortByPropertyName, ListSortDirection direction)
        {
            ListCollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(ContentListView.ItemsSource) as ListCollectionView;
            if (sortByPropertyName == "Name")
                dataView.CustomSort = new FolderComparer(direction);
            else if (sortByPropertyName == "ModifiedDate")
                dataView.CustomSort = new DateTimeComparer(direction);
            else
            {
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortByPropertyName, direction);
                dataView.SortDescriptions.Add(sd);
            }
            dataView.Refresh();
        }

        /// <summary>
        /// Keeps folders ahead of everything else and orders within each group by name. Descending
        /// negates the whole result, so folders then come last.
        /// </summary>
        private class FolderComparer : IComparer
        {
            private ListSortDirection Direction { get; set; }
            public FolderComparer(ListSortDirection direction) => Direction = direction;
            public int Compare(object x, object y)
            {
                PickerItem i1 = x as PickerItem;
                PickerItem i2 = y as PickerItem;

                int result = 0;
                if (i1 == null || i2 == null)
                    result = 0;
                else if (i1.Type == PickerItem.Types.Folder && i2.Type != PickerItem.Types.Folder)
                    result = -1;
                else if (i1.Type != PickerItem.Types.Folder && i2.Type == PickerItem.Types.Folder)
                    result = 1;
                else
                    result = i1.Name.CompareTo(i2.Name);

                return (Direction == ListSortDirection.Ascending ? result : -result);
            }
        }

        /// <summary>
        /// Items without a date come before dated ones. Among dated items folders come before
        /// files, and then items are ordered by date. Descending reverses all of this.
        /// </summary>
        private class DateTimeComparer : IComparer
        {
            private ListSortDirection Direction { get; set; }
            public DateTimeComparer(ListSortDirection direction) => Direction = direction;
            public int Compare(object x, object y)
            {
                PickerItem i1 = x as PickerItem;
                PickerItem i2 = y as PickerItem;
                int result = 0;
                if (i1.ModifiedDate.HasValue == false && i2.ModifiedDate.HasValue == false)
                    result = 0;
                else if (i1.ModifiedDate.HasValue == false && i2.ModifiedDate.HasValue == true)
                    result = -1;
                else if (i1.ModifiedDate.HasValue == true && i2.ModifiedDate.HasValue == false)
                    result = 1;
                else if (i1.Type == PickerItem.Types.Folder && i2.Type != PickerItem.Types.Folder)
                    result = -1;
                else if (i1.Type != PickerItem.Types.Folder && i2.Type == PickerItem.Types.Folder)
                    result = 1;
                else
                    result = DateTime.Compare(Convert.ToDateTime(i1.ModifiedDate), Convert.ToDateTime(i2.ModifiedDate));
                return (Direction == ListSortDirection.Ascending ? result : -result);
            }
        }

        /// <summary>
        /// Remembers the last clicked header, its column and its direction, so a second click on
        /// the same column reverses the order.
        /// </summary>
        private class LastSortByInfo
        {
            public GridViewColumnHeader LastHeaderClicked = null;
            public GridViewColumn LastColumnSorted = null;
            public ListSortDirection LastDirection = ListSortDirection.Ascending;
            public LastSortByInfo(GridViewColumnHeader lastHeaderClicked, GridViewColumn lastColumnSorted, ListSortDirection lastDirection)
            {
                LastHeaderClicked = lastHeaderClicked;
                LastColumnSorted = lastColumnSorted;
                LastDirection = lastDirection;
            }
        }

        private LastSortByInfo lastSortByInfo { get; set; }

        /// <summary>
        /// Sorts by the clicked column and swaps its arrow template. Padding headers are ignored.
        /// </summary>
        private void listViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
                if (headerClicked == null)
                    return;

                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    // A click on a new column sorts ascending. Clicking the same column again
                    // flips between ascending and descending.
                    ListSortDirection direction = lastSortByInfo?.LastColumnSorted != headerClicked.Column ? ListSortDirection.Ascending : (lastSortByInfo?.LastDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);

                    Binding b = headerClicked.Column.DisplayMemberBinding as Binding;
                    // Uses the column's binding path when there is one, otherwise its header text,
                    // as the key into HeaderNameProperty. A missing key throws, and the empty
                    // catch leaves the sort unchanged.
                    string sortByPropertyName = HeaderNameProperty[b?.Path.Path ?? headerClicked.Column.Header as string];

                    Sort(sortByPropertyName, direction);
                    if (direction == ListSortDirection.Ascending)
                    {
                        headerClicked.Column.HeaderTemplate = Resources[@"DataTemplate_HeaderTemplateUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = Resources[@"DataTemplate_HeaderTemplateDown"] as DataTemplate;
                    }

                    // Resets the arrow on the previously clicked header when a different one is
                    // clicked.
                    if (lastSortByInfo?.LastHeaderClicked != null && lastSortByInfo?.LastHeaderClicked != headerClicked)
                    {
                        lastSortByInfo.LastHeaderClicked.Column.HeaderTemplate = Resources[@"DataTemplate_HeaderTemplate"] as DataTemplate;
                    }

                    lastSortByInfo = new LastSortByInfo(headerClicked, headerClicked.Column, direction);
                }
            }
            catch { }
        }

        /// <summary>
        /// Always builds two filters: one for the original extension, or PDF when there is none or
        /// it is ".pdf", followed by "All". The first filter is selected.
        /// </summary>
        private void InitializeFilters()
        {
            ItemsAreLoading = true;
            Filters.Clear();
            //Verify that there is no custom extension
            if (string.IsNullOrEmpty(OriginalExtension) == false &&
                OriginalExtension.Length > 1 && OriginalExtension.CompareTo(".pdf") != 0)
            {
                // The leading dot is dropped, so ".docx" gives "docx" and the text is formatted
                // with "DOCX" and "docx".
                string ext = OriginalExtension.Substring(1, OriginalExtension.Length - 1);
                string filterText = string.Format(Properties.Resources.ContentPicker_FilterOther, ext.ToUpper(), ext.ToLower());
                var newFilter = new FilterItem(filterText, FilterItem.Types.FILETYPE_OTHER);
                Filters.Add(newFilter);
            }

            if (Filters.Count() == 0)
            {
                string filterText = Properties.Resources.ContentPicker_FilterPDF;
                var newFilter = new FilterItem(filterText, FilterItem.Types.FILETYPE_PDF);
                Filters.Add(newFilter);
            }

            string allText = Properties.Resources.ContentPicker_FilterAll;
            var allFilter = new FilterItem(allText, FilterItem.Types.FILETYPE_ALL);
            Filters.Add(allFilter);

            FileTypeCombo.ItemsSource = Filters;
            FileTypeCombo.DisplayMemberPath = "Text";
            // Selecting the first filter raises FileTypeCombo_SelectionChanged, which performs a
            // refresh.
            FileTypeCombo.SelectedItem = Filters[0];
            ItemsAreLoading = false;
        }

        /// <summary>
        /// Returns true when a file's extension does not match the selected filter. The "All"
        /// filter never hides anything, and the comparison is an exact string compare including
        /// case.
        /// </summary>
        private bool IsItemIsFilteredOut(string itemName)
        {
            FilterItem.Types type = (FileTypeCombo.SelectedValue as FilterItem).Type;
            bool isFiltered = false;
            if (type != FilterItem.Types.FILETYPE_ALL)
            {
                string ext = System.IO.Path.GetExtension(itemName);
                if (type == FilterItem.Types.FILETYPE_PDF)
                {
                    if (ext.CompareTo(".pdf") != 0)
                        isFiltered = true;
                }
                else if (type == FilterItem.Types.FILETYPE_OTHER)
                {
                    if (ext.CompareTo(OriginalExtension) != 0)
                        isFiltered = true;
                }
            }
            return isFiltered;
        }

        /// <summary>
        /// Refreshes only when a filter was actually selected, not when the selection was cleared.
        /// </summary>
        private void FileTypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                RefreshItems();
        }

        /// <summary>
        /// Only save mode validates. An empty name is invalid. Otherwise the name is invalid if it
        /// contains any of InvalidCharacters, and the message names the first one found in list
        /// order.
        /// </summary>
        private bool IsDMSItemNameValid(string text, out string errorMsg)
        {
            bool isValid = true;
            errorMsg = string.Empty;
            if (SelectSaveLocation)
            {
                if (text.Length > 0)
                {
                    if (CheckInvalidCharacters)
                    {
                        foreach (char invalidChar in InvalidCharacters)
                        {
                            if (text.IndexOf(invalidChar) > -1)
                            {
                                isValid = false;
                                errorMsg = string.Format(Properties.Resources.ContentPicker_WarningInvalidChar, invalidChar);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    isValid = false;
                    errorMsg = Properties.Resources.ContentPicker_WarningNameEmpty;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Saves the window size, position and state whenever the window closes.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveWindowPosition();
        }

        /// <summary>
        /// Backspace anywhere in the panel goes to the breadcrumb bar's previous folder and
        /// reloads.
        /// </summary>
        private void DockPanel_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Back == e.Key)
            {
                CurrentPath.GoToFolder(this.FolderNavBar.PreviousItem.Id);
                RefreshItems();
            }
        }
    }
}
