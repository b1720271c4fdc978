/*
 * Edits one of three item lists (additional executables, additional files or reasons), chosen by
 * CONTROL_MODE, and shows only the ListView that matches it. Each handler first asks GetListView
 * for the active view and then branches on the mode to change the matching backing List<T>.
 * ForceRefresh then rebinds that view and sets its selection. New and modify actions open a modal
 * dialog and change a list only when the dialog returns OK. Dropped files are appended, each with
 * a media subfolder from GetUniqueMediaSubFolder. The constructor runs while the mode is still
 * UNKNOWN, so a caller must set CONTROL_MODE and then call InitListView before any list is bound.
 */
using CustomizationKit;
using CustomizationKit.Code;
using CustomizationKit.Properties;
using obraVan;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using static myUserControl.UserControlAdditionalItems;

namespace myUserControl
{
    /// <summary>
    /// Interaction logic for UserControlAdditionalItems.xaml
    /// </summary>
    public partial class UserControlAdditionalItems : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Selects which list the control edits. APPS_BEFORE and APPS_AFTER share the apps list and
        /// differ only in the subfolder base name and in the dialog's ForceWait flag. NEWFILE uses
        /// the files list and EDITREASONS the reasons list. UNKNOWN matches no list, so GetListView
        /// returns null and every button handler does nothing.
        /// </summary>
        public enum MODE
        {
            UNKNOWN,
            APPS_BEFORE,
            APPS_AFTER,
            NEWFILE,
            EDITREASONS
        }

        /// <summary>
        /// These getters return the live backing lists, not copies, so callers read exactly what
        /// the buttons and drops have changed.
        /// </summary>
        public List<AdditionalExecutable> ItemApps { get { return _ItemApps; } }
        public List<AdditionalFile> ItemFiles { get { return _ItemFiles; } }
        /// <summary>
        /// Assigning a new list replaces the backing field, but listViewReasons keeps its old
        /// ItemsSource until InitListView runs again in EDITREASONS mode.
        /// </summary>
        public List<Reason> ItemReasons { get { return _ItemReasons; } set { _ItemReasons = value; } }
        /// <summary>
        /// An auto-property with no initializer, so it starts as UNKNOWN, the enum's first value.
        /// </summary>
        public MODE CONTROL_MODE { get; set; }
        /// <summary>
        /// Maps the mode to its ListView. The handlers treat a null result, which comes from
        /// UNKNOWN, as "nothing to do".
        /// </summary>
        private System.Windows.Controls.ListView GetListView()
        {
            if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
                return listViewApps;
            if (CONTROL_MODE == MODE.NEWFILE)
                return listViewFiles;
            if (CONTROL_MODE == MODE.EDITREASONS)
                return listViewReasons;
            return null;
        }
        /// <summary>
        /// Binds the list for the current mode, shows that view and hides the other two. In UNKNOWN
        /// mode no branch runs, so nothing is bound and only the button state is set.
        /// </summary>
        public void InitListView()
        {
            if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
            {
                listViewApps.ItemsSource = _ItemApps;
                listViewApps.Visibility = Visibility.Visible;
                listViewFiles.Visibility = Visibility.Hidden;
                listViewReasons.Visibility = Visibility.Hidden;
                // The grid row is sized to the visible list's height plus a 5-unit margin. For
                // example, a list 200 high gives a row of 205.
                gridRow1.Height = new GridLength((listViewApps.Height + 5));
            }
            if (CONTROL_MODE == MODE.NEWFILE)
            {
                listViewFiles.ItemsSource = _ItemFiles;
                listViewFiles.Visibility = Visibility.Visible;
                listViewApps.Visibility = Visibility.Hidden;
                listViewReasons.Visibility = Visibility.Hidden;
                gridRow1.Height = new GridLength((listViewFiles.Height + 5));
            }
            if (CONTROL_MODE == MODE.EDITREASONS)
            {
                listViewReasons.ItemsSource = _ItemReasons;
                listViewFiles.Visibility = Visibility.Hidden;
                listViewApps.Visibility = Visibility.Hidden;
                listViewReasons.Visibility = Visibility.Visible;
                gridRow1.Height = new GridLength((listViewReasons.Height + 5));
            }
            EnableButtons(listViewApps.SelectedItem != null);
        }

        public UserControlAdditionalItems()
        {
            InitializeComponent();
            UILanguage.SetUILanguage();
            // At this point CONTROL_MODE is still UNKNOWN, so this call binds nothing; the real
            // binding happens when a caller sets the mode and calls InitListView again.
            InitListView();
        }
        #region ListSetting
        private List<AdditionalExecutable> _ItemApps = new List<AdditionalExecutable>();
        private List<AdditionalFile> _ItemFiles = new List<AdditionalFile>();
        private List<Reason> _ItemReasons = new List<Reason>();
        /// <summary>
        /// Empties only the list that belongs to the current mode. The other two lists keep their
        /// items.
        /// </summary>
        public void ClearAll()
        {
            if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
                _ItemApps.Clear();
            if (CONTROL_MODE == MODE.NEWFILE)
                _ItemFiles.Clear();
            if (CONTROL_MODE == MODE.EDITREASONS)
                _ItemReasons.Clear();
            // An index of -1 leaves the refreshed view with no selection.
            ForceRefresh(-1);
        }
        /// <summary>
        /// List&lt;T&gt; raises no change notifications, so the view is made to reread its source
        /// by setting ItemsSource to null and then restoring it. The selection is then set to the
        /// given index, where -1 means none. Every edit path calls this after changing a list.
        /// </summary>
        private void ForceRefresh(int selected)
        {
            System.Windows.Controls.ListView list = GetListView();
            if (list != null)
            {
                System.Collections.IEnumerable backup = list.ItemsSource;
                list.ItemsSource = null;
                list.ItemsSource = backup;
                list.SelectedIndex = selected;
            }
        }
        /// <summary>
        /// Collects the MediaFolder of every existing item in the current list and passes them,
        /// with a base name, to PathTool.GetUniqueFolderName. The result becomes the new item's
        /// media subfolder.
        /// </summary>
        private string GetUniqueMediaSubFolder()
        {
            List<string> list = new List<string>();
            // This default base name is kept for NEWFILE. The apps modes swap in a before or after
            // name, and EDITREASONS gathers no folders at all.
            string dispName = CustomizationKit.Properties.Resources.String_AdditionalApps_MediaSubFolder;
            if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
            {
                foreach (AdditionalExecutable item in _ItemApps)
                    list.Add(item.MediaFolder);
                if (CONTROL_MODE == MODE.APPS_BEFORE)
                    dispName = CustomizationKit.Properties.Resources.String_AdditionalApps_MediaSubFolder_Before;
                else if (CONTROL_MODE == MODE.APPS_AFTER)
                    dispName = CustomizationKit.Properties.Resources.String_AdditionalApps_MediaSubFolder_After;
            }
            else if (CONTROL_MODE == MODE.NEWFILE)
            {
                foreach (AdditionalFile item in _ItemFiles)
                    list.Add(item.MediaFolder);
            }
            // Because this reads the list as it stands at call time, items added earlier in the
            // same drop are already counted.
            return PathTool.GetUniqueFolderName(list, dispName);
        }
        #endregion
        #region AdditionalItemControl

        /// <summary>
        /// Swaps the selected item with the one above it in the backing list, then selects the
        /// moved item. For example, with index 2 selected, items 2 and 1 trade places and index 1
        /// becomes selected. Nothing happens with no selection or with the first item selected.
        /// </summary>
        private void buttonMoveUp_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ListView list = GetListView();
            if (list != null)
            {
                int current = list.SelectedIndex;
                if (current == -1 || current == 0)
                    return;
                // The view's SelectedIndex is used directly as an index into the backing list.
                // This holds because the view is bound straight to that list without sorting or
                // filtering.
                if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
                {
                    var temp = _ItemApps[current];
                    var temp2 = _ItemApps[current - 1];
                    _ItemApps[current] = temp2;
                    _ItemApps[current - 1] = temp;
                }
                if (CONTROL_MODE == MODE.NEWFILE)
                {
                    var temp = _ItemFiles[current];
                    var temp2 = _ItemFiles[current - 1];
                    _ItemFiles[current] = temp2;
                    _ItemFiles[current - 1] = temp;
                }
                if (CONTROL_MODE == MODE.EDITREASONS)
                {
                    var temp = _ItemReasons[current];
                    var temp2 = _ItemReasons[current - 1];
                    _ItemReasons[current] = temp2;
                    _ItemReasons[current - 1] = temp;
                }
                ForceRefresh(current - 1);
            }
        }

        /// <summary>
        /// Mirror of move up. With 3 items, index 2 is the last one, so 2 &gt;= 3 - 1 returns.
        /// Index 1 swaps with index 2, which then becomes selected.
        /// </summary>
        private void buttonMoveDown_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ListView list = GetListView();
            if (list != null)
            {
                int current = list.SelectedIndex;
                if (current == -1 || current >= (list.Items.Count - 1))
                    return;

                if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
                {
                    var temp = _ItemApps[current];
                    var temp2 = _ItemApps[current + 1];
                    _ItemApps[current] = temp2;
                    _ItemApps[current + 1] = temp;
                }
                if (CONTROL_MODE == MODE.NEWFILE)
                {
                    var temp = _ItemFiles[current];
                    var temp2 = _ItemFiles[current + 1];
                    _ItemFiles[current] = temp2;
                    _ItemFiles[current + 1] = temp;
                }
                if (CONTROL_MODE == MODE.EDITREASONS)
                {
                    var temp = _ItemReasons[current];
                    var temp2 = _ItemReasons[current + 1];
                    _ItemReasons[current] = temp2;
                    _ItemReasons[current + 1] = temp;
                }
                ForceRefresh(current + 1);
            }
        }

        /// <summary>
        /// Removes the selected item and then selects the entry just above where it was. For
        /// example, deleting index 3 selects index 2. Deleting index 0 passes -1, which leaves no
        /// selection.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ListView list = GetListView();
            if (list != null)
            {
                int current = list.SelectedIndex;
                if (current == -1)
                    return;
                if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
                    _ItemApps.RemoveAt(current);
                if (CONTROL_MODE == MODE.NEWFILE)
                    _ItemFiles.RemoveAt(current);
                if (CONTROL_MODE == MODE.EDITREASONS)
                    _ItemReasons.RemoveAt(current);
                ForceRefresh(current - 1);
            }
        }

        /// <summary>
        /// Opens the dialog for the current mode and appends a new item only on OK. dialogResult
        /// starts as Cancel, so when no branch runs or the dialog is cancelled, nothing is added
        /// and no refresh happens.
        /// </summary>
        private void buttonNew_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ListView list = GetListView();
            if (list == null)
                return;
            System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.Cancel;
            // The subfolder is computed before the dialog opens and is passed in as its starting
            // media folder.
            string uniqueFolder = GetUniqueMediaSubFolder();
            if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
            {
                WindowEditAdditionalApp newAdd = new WindowEditAdditionalApp(uniqueFolder);
                newAdd.Owner = Window.GetWindow(this);
                newAdd.dialogTitle = CustomizationKit.Properties.Resources.String_AdditionalItem_NewApp;
                newAdd.dialogMessage = CustomizationKit.Properties.Resources.String_AdditionalItem_NewApp_Description;
                // ForceWait is set to true only for the before-list; the after-list passes false.
                newAdd.ForceWait = CONTROL_MODE == MODE.APPS_BEFORE;
                newAdd.ShowDialog();
                // The dialog's Result is cast to the Windows Forms DialogResult enum so that it
                // can be compared with OK.
                dialogResult = (System.Windows.Forms.DialogResult)newAdd.Result;
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // The new executable is built from the values the dialog returns, not from
                    // uniqueFolder, so any change made in the dialog is kept.
                    AdditionalExecutable item = new AdditionalExecutable(newAdd.Source, newAdd.Package, newAdd.MediaFolder, newAdd.CommandLine, newAdd.Wait);
                    _ItemApps.Add(item);
                }
            }
            if (CONTROL_MODE == MODE.NEWFILE)
            {
                WindowEditAdditionalFile newAdd = new WindowEditAdditionalFile(uniqueFolder);
                newAdd.Owner = Window.GetWindow(this);
                newAdd.dialogTitle = CustomizationKit.Properties.Resources.String_AdditionalItem_NewFile;
                newAdd.dialogMessage = CustomizationKit.Properties.Resources.String_AdditionalItem_NewFile_Description;
                newAdd.ShowDialog();
                dialogResult = (System.Windows.Forms.DialogResult)newAdd.Result;
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    AdditionalFile item = new AdditionalFile(newAdd.SourceFile, newAdd.MediaFolder, newAdd.DestFolder);
                    _ItemFiles.Add(item);
                }
            }
            if (CONTROL_MODE == MODE.EDITREASONS)
            {
                // Reasons are entered through a single text prompt that starts empty, and the
                // answer becomes the reason's name.
                var form = new CustomizationKit.WindowInputText(CustomizationKit.Properties.Resources.String_Reasons_EditReasons, CustomizationKit.Properties.Resources.String_Reasons_ReasonName, "");
                form.Owner = Window.GetWindow(this);
                form.ShowDialog();
                dialogResult = (System.Windows.Forms.DialogResult)form.Result;
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    Reason item = new Reason(form.Answer);
                    _ItemReasons.Add(item);
                }
            }
            // Selects the entry at Items.Count - 1. That count is read before ForceRefresh rebinds
            // the view.
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
                ForceRefresh(list.Items.Count - 1);
        }

        /// <summary>
        /// Opens the dialog for the current mode, prefilled from the selected item. On OK it writes
        /// the results back into that same object, so the list keeps its order and length.
        /// ForceRefresh then redraws the view and keeps the selection at the same index.
        /// </summary>
        private void buttonModify_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.ListView list = GetListView();
            if (list == null)
                return;
            int current = list.SelectedIndex;
            if (current == -1)
                return;
            System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.Cancel;
            if (CONTROL_MODE == MODE.APPS_AFTER || CONTROL_MODE == MODE.APPS_BEFORE)
            {
                var temp = _ItemApps[current];
                WindowEditAdditionalApp newAdd = new WindowEditAdditionalApp(temp.Source, temp.Package, temp.MediaFolder, temp.CommandLine, temp.Wait);
                // As in buttonNew_Click, ForceWait is tied to the before-list mode.
                newAdd.ForceWait = CONTROL_MODE == MODE.APPS_BEFORE;
                newAdd.Owner = Window.GetWindow(this);
                newAdd.dialogTitle = CustomizationKit.Properties.Resources.String_AdditionalItem_NewApp;
                newAdd.dialogMessage = CustomizationKit.Properties.Resources.String_AdditionalItem_NewApp_Description;
                newAdd.ShowDialog();
                dialogResult = (System.Windows.Forms.DialogResult)newAdd.Result;
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    temp.Source = newAdd.Source;
                    temp.Package = newAdd.Package;
                    temp.MediaFolder = newAdd.MediaFolder;
                    temp.CommandLine = newAdd.CommandLine;
                    temp.Wait = newAdd.Wait;
                }
            }
            if (CONTROL_MODE == MODE.NEWFILE)
            {
                var temp = _ItemFiles[current];
                WindowEditAdditionalFile newAdd = new WindowEditAdditionalFile(temp.Source, temp.MediaFolder, temp.DestinationFolder);
                newAdd.Owner = Window.GetWindow(this);
                newAdd.dialogTitle = CustomizationKit.Properties.Resources.String_AdditionalItem_NewFile;
                newAdd.dialogMessage = CustomizationKit.Properties.Resources.String_AdditionalItem_NewFile_Description;
                newAdd.ShowDialog();
                dialogResult = (System.Windows.Forms.DialogResult)newAdd.Result;
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    temp.Source = newAdd.SourceFile;
                    temp.MediaFolder = newAdd.MediaFolder;
                    temp.DestinationFolder = newAdd.DestFolder;
                }
            }
            if (CONTROL_MODE == MODE.EDITREASONS)
            {
                var temp = _ItemReasons[current];
                // A null entry in the reasons list is allowed here: the prompt then starts empty,
                // and on OK the slot is filled with a new Reason instead of being edited in place.
                var form = new CustomizationKit.WindowInputText(CustomizationKit.Properties.Resources.String_Reasons_EditReasons, CustomizationKit.Properties.Resources.String_Reasons_ReasonName, temp == null ? "" : temp.ReasonName);
                form.Owner = Window.GetWindow(this);
                form.ShowDialog();
                dialogResult = (System.Windows.Forms.DialogResult)form.Result;
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    if (temp == null)
                        _ItemReasons[current] = new Reason(form.Answer);
                    else
                        temp.ReasonName = form.Answer;
                }
            }
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
                ForceRefresh(current);
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element until it finds a ListViewItem. Only
        /// double clicks on an actual row open the editor; clicks on headers or empty space reach
        /// the top of the tree and do nothing.
        /// </summary>
        private void MouseDblClk(object sender, MouseButtonEventArgs e)
        {
            var originalSource = (System.Windows.DependencyObject)e.OriginalSource;
            while (originalSource != null)
            {
                // The type must match exactly, so an element whose type derives from ListViewItem
                // is not counted as a row.
                if (originalSource.GetType() == typeof(System.Windows.Controls.ListViewItem))
                {
                    buttonModify_Click(sender, e);
                    // Marking the event handled stops it from being processed further once the
                    // edit has run.
                    e.Handled = true;
                    break;
                }
                originalSource = VisualTreeHelper.GetParent(originalSource);
            }
        }

        private void listViewApps_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MouseDblClk(sender, e);
        }

        private void listViewFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MouseDblClk(sender, e);
        }

        private void listViewReasons_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MouseDblClk(sender, e);
        }
        /// <summary>
        /// Each dropped path that PathTool reports as not a folder becomes a new file entry. Its
        /// media folder is MEDIA_ROOT joined with a fresh subfolder, and its destination is the
        /// fixed "[INSTALLDIR]" value. Folders are skipped.
        /// </summary>
        private void listViewFiles_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                bool success = false;
                string[] files = e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[];

                foreach (string file in files)
                {
                    if (!PathTool.IsFolder(file))
                    {
                        success = true;
                        string MEDIA_ROOT = CustomizationKit.WindowEditAdditionalFile.MEDIA_ROOT;
                        // This is called once per file, after the previous file was added, so each
                        // dropped file gets a subfolder chosen with the earlier ones already in
                        // the list.
                        string uniqueFolder = GetUniqueMediaSubFolder();
                        AdditionalFile af = new AdditionalFile(file, $"{MEDIA_ROOT}{uniqueFolder}", "[INSTALLDIR]");
                        _ItemFiles.Add(af);
                    }
                }
                // The view is refreshed only when at least one file was added, and the current
                // selection index is kept.
                if (success)
                    ForceRefresh(listViewFiles.SelectedIndex);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same flow as the file drop, but each file becomes an executable with Package false, an
        /// empty command line and Wait true. The media folder again comes from the app dialog's
        /// MEDIA_ROOT plus a fresh subfolder.
        /// </summary>
        private void listViewApps_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                bool success = false;
                string[] files = e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[];

                foreach (string file in files)
                {
                    if (!PathTool.IsFolder(file))
                    {
                        success = true;
                        string MEDIA_ROOT = CustomizationKit.WindowEditAdditionalApp.MEDIA_ROOT;
                        string uniqueFolder = GetUniqueMediaSubFolder();
                        AdditionalExecutable af = new AdditionalExecutable(file, false, $"{MEDIA_ROOT}{uniqueFolder}", "", true);
                        _ItemApps.Add(af);
                    }
                }
                if (success)
                    ForceRefresh(listViewApps.SelectedIndex);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The enter, leave and over events of both list views all share DragDropAll, so they
        /// accept exactly the same drags.
        /// </summary>
        private void listViewApps_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            DragDropAll(sender, e);
        }

        private void listViewApps_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            DragDropAll(sender, e);
        }

        private void listViewApps_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            DragDropAll(sender, e);
        }

        private void listViewFiles_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            DragDropAll(sender, e);
        }

        private void listViewFiles_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            DragDropAll(sender, e);
        }

        private void listViewFiles_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            DragDropAll(sender, e);
        }

        /// <summary>
        /// Offers a copy effect when the data is a file drop and its first path is not a folder.
        /// Any other drag, including one whose later paths are folders, falls through to None. Only
        /// the first path is checked here; the drop handlers filter every path again.
        /// </summary>
        private void DragDropAll(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                string[] files = e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[];
                if (files.Length != 0)
                    if (!PathTool.IsFolder(files[0]))
                        e.Effects = System.Windows.DragDropEffects.Copy;
            }
            // This covers both the non-file case and a file drop whose first entry is a folder, so
            // the cursor shows that dropping is not allowed.
            if (e.Effects != System.Windows.DragDropEffects.Copy)
                e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Each selection handler reads only its own view, so the buttons follow whichever list
        /// raised the event.
        /// </summary>
        private void listViewReasons_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            EnableButtons(listViewReasons.SelectedItem != null);
        }

        private void listViewFiles_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            EnableButtons(listViewFiles.SelectedItem != null);
        }

        private void listViewApps_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            EnableButtons(listViewApps.SelectedItem != null);
        }

        /// <summary>
        /// Modify, delete and the two move buttons all require a selection and are switched
        /// together. The null checks let this run even when a named button field has not been
        /// assigned yet.
        /// </summary>
        private void EnableButtons(bool Enable)
        {
            if (buttonModify != null)
                buttonModify.IsEnabled = Enable;
            if (buttonDelete != null)
                buttonDelete.IsEnabled = Enable;
            if (buttonMoveUp != null)
                buttonMoveUp.IsEnabled = Enable;
            if (buttonMoveDown != null)
                buttonMoveDown.IsEnabled = Enable;
        }

        #endregion
    }
}
