/*
 * Keeps a most-recent-first list of file rows, with pinned rows always at the top, and caps it at
 * MaxItems by evicting the bottom unpinned row. Every add or remove ends in SortPinned, which
 * moves pinned rows to the front and then redraws the separator line between the pinned and
 * unpinned groups. Delete and pin clicks arrive as bubbling routed events from the child rows and
 * are handled here. GetList and Add(Dictionary) let a caller save the list as (file, folder) →
 * pinned pairs and restore it in the same order.
 */
using CustomizationKit.Code;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System;
using System.Linq;

namespace myUserControl
{
    /// <summary>
    /// UserControlRecentFile.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UserControlRecentFile : UserControl
    {
        /// <summary>
        /// Upper bound on rows; once pinned rows fill all of these places, IsFreeNotPinnedPlace
        /// reports no room and new entries are refused.
        /// </summary>
        private int _MAX_ITEMS = 6;
        public int MaxItems
        {
            get
            {
                return _MAX_ITEMS;
            }
            set
            {
                _MAX_ITEMS = value;
            }
        }

        public UserControlRecentFile()
        {
            InitializeComponent();
            UILanguage.SetUILanguage();

            // Item events bubble up to this control, so this one pair of handlers serves every row
            // in the panel without wiring each row separately.
            this.AddHandler(UserControlRecentFileItem.ItemDeletedEvent,
                new RoutedEventHandler(UserControlRecentFileItem_ItemDeletedEventHandlerMethod));
            this.AddHandler(UserControlRecentFileItem.ItemPinnedEvent,
                new RoutedEventHandler(UserControlRecentFileItem_ItemPinnedEventHandlerMethod));
        }

        private void UserControlRecentFileItem_ItemDeletedEventHandlerMethod(object sender,
            RoutedEventArgs e)
        {
            // Delete removes the row even when pinned, since bForce is true; marking the event
            // handled stops it bubbling past this control.
            if (e.OriginalSource is UserControlRecentFileItem item)
            {
                Remove(item, true);
            }

            e.Handled = true;
        }

        private void UserControlRecentFileItem_ItemPinnedEventHandlerMethod(object sender,
            RoutedEventArgs e)
        {
            if (e.OriginalSource is UserControlRecentFileItem)
            {
                // The row has already flipped its Pinned flag before raising the event, so
                // re-sorting here moves it into or out of the pinned block.
                SortPinned();
            }

            e.Handled = true;
        }


        /// <summary>
        /// A row matches only when both file and folder text are equal, so the same file name in
        /// another folder counts as a different entry.
        /// </summary>
        public bool IsExist(string fileName, string folderName)
        {
            foreach (UserControlRecentFileItem userControlItem in panelRecentFileList.Children)
            {
                if (userControlItem.itemFileName.Text == fileName &&
                    userControlItem.itemFolderName.Text == folderName)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns false when no row matches, the same as an unpinned match.
        /// </summary>
        private bool GetPinnedState(string fileName, string folderName)
        {
            foreach (UserControlRecentFileItem userControlItem in panelRecentFileList.Children)
            {
                if (userControlItem.itemFileName.Text == fileName &&
                    userControlItem.itemFolderName.Text == folderName)
                {
                    return userControlItem.Pinned;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a (file, folder) → pinned map in panel order, top first; a duplicate pair would
        /// make Dictionary.Add throw, and the catch then returns the entries gathered up to that
        /// point.
        /// </summary>
        public Dictionary<KeyValuePair<String, String>, Boolean> GetList()
        {
            Dictionary<KeyValuePair<String, String>, Boolean> fileList =
                new Dictionary<KeyValuePair<string, string>, bool>();

            try
            {
                foreach (UserControlRecentFileItem userControlItem in panelRecentFileList.Children)
                {
                    KeyValuePair<String, String> key =
                        new KeyValuePair<string, string>(userControlItem.itemFileName.Text,
                                                         userControlItem.itemFolderName.Text);
                    fileList.Add(key, userControlItem.Pinned);
                }
            }
            catch
            {
            }

            return fileList;
        }
        public void Add(Dictionary<KeyValuePair<String, String>, bool> recentFileList)
        {
            // Each single Add inserts at the top, so walking the map in reverse leaves its first
            // entry on top; a map taken from GetList therefore comes back in the same order.
            foreach (var recentFile in recentFileList.Reverse())
            {
                Add(recentFile.Key.Key, recentFile.Key.Value, recentFile.Value);
            }
        }

        public void Add(String fileName, String folderName, bool bPinned)
        {
            Add(new UserControlRecentFileItem(fileName, folderName, bPinned));
        }


        public void Add(UserControlRecentFileItem item)
        {
            // A re-added entry keeps its old pin state, and the old row is removed with force so
            // even a pinned one goes; the new row then takes its place at the front.
            if (IsExist(item.itemFileName.Text, item.itemFolderName.Text))
            {
                item.Pinned = GetPinnedState(item.itemFileName.Text, item.itemFolderName.Text);
                Remove(item.itemFileName.Text, item.itemFolderName.Text, true);
            }
            else if (panelRecentFileList.Children.Count >= MaxItems && IsFreeNotPinnedPlace())
            {
                // When the list is full and some row is unpinned, the last row is dropped; after
                // SortPinned that row is unpinned whenever any row is, so this non-forced remove
                // takes effect.
                UserControlRecentFileItem lastItem = VisualTreeHelper.GetChild(panelRecentFileList,
                                                                    panelRecentFileList.Children.Count - 1) as
                                                     UserControlRecentFileItem;
                Remove(lastItem, false);
            }

            // Example with MaxItems 6 and all six rows pinned: nothing was removed above, this
            // check is false and the new item is not added.
            if (IsFreeNotPinnedPlace())
            {
                panelRecentFileList.Children.Insert(0, item);

                // Insertion at index 0 can place the row above pinned ones; the sort moves pinned
                // rows back ahead of it, so with two pinned rows the new row ends up third.
                SortPinned();
            }
        }



        /// <summary>
        /// A null item is ignored, and without bForce a pinned row stays; each removal that happens
        /// re-sorts and redraws the separator.
        /// </summary>
        public void Remove(UserControlRecentFileItem item, bool bForce)
        {
            if (item != null)
            {
                if (bForce || !item.Pinned)
                {
                    panelRecentFileList.Children.Remove(item);

                    SortPinned();
                }
            }
        }
        /// <summary>
        /// Finds the last row whose file and folder texts both match and removes it; nothing
        /// happens when none matches.
        /// </summary>
        public void Remove(String fileName, String folderName, bool bForce)
        {
            UserControlRecentFileItem currentItem = null;

            foreach (UserControlRecentFileItem userControlItem in panelRecentFileList.Children)
            {
                if (userControlItem.itemFileName.Text == fileName &&
                    userControlItem.itemFolderName.Text == folderName)
                {
                    currentItem = userControlItem;
                }
            }

            if (currentItem != null)
                Remove(currentItem, bForce);
        }

        /// <summary>
        /// Moves pinned rows to the front while keeping their relative order. Example: [U,P,U,P]
        /// becomes [P,U,U,P] at i=1 and then [P,P,U,U] at i=3. The rows shifted by each move lie
        /// between order and i, are all unpinned and have already been visited, so no row is
        /// skipped.
        /// </summary>
        private void SortPinned()
        {
            int order = 0;

            for (int i = 0; i != panelRecentFileList.Children.Count; i++)
            {
                UserControlRecentFileItem item =
                    panelRecentFileList.Children[i] as UserControlRecentFileItem;
                if (item.Pinned && order != i)
                {
                    panelRecentFileList.Children.Remove(item);
                    panelRecentFileList.Children.Insert(order, item);
                }
                if (item.Pinned)
                {
                    order++;
                }
            }

            DrawSeparatorLine();
        }

        /// <summary>
        /// Gives a top border only to the first unpinned row that follows pinned rows; [P,P,U,U]
        /// borders only the third row. With no pinned rows that row is at index 0 and gets none,
        /// and every other row is reset to no border.
        /// </summary>
        private void DrawSeparatorLine()
        {
            bool nowPinning = true;

            for (int i = 0; i != panelRecentFileList.Children.Count; i++)
            {
                UserControlRecentFileItem item =
                    panelRecentFileList.Children[i] as UserControlRecentFileItem;
                if (nowPinning && !item.Pinned && i != 0)
                {
                    item.borderItem.BorderThickness = new Thickness(0, 1, 0, 0);
                }
                else
                {
                    item.borderItem.BorderThickness = new Thickness(0, 0, 0, 0);
                }

                if (!item.Pinned)
                {
                    nowPinning = false;
                }
            }
        }

        /// <summary>
        /// True while below the limit, or when some unpinned row exists that could be evicted;
        /// false only when the list is full and every row is pinned.
        /// </summary>
        private bool IsFreeNotPinnedPlace()
        {
            if (panelRecentFileList.Children.Count < _MAX_ITEMS)
                return true;

            foreach (UserControlRecentFileItem item in panelRecentFileList.Children)
            {
                if (!item.Pinned)
                    return true;
            }

            return false;
        }
    }
}
