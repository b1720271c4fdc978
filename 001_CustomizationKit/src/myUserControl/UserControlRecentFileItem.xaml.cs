/*
 * Shows one recent-file row with file name, folder and pin button, and reports the user's open,
 * delete and pin clicks as bubbling routed events for a parent container to handle. The pin state
 * lives in a private flag whose setter also swaps the pin image and tooltip, so every change,
 * including the constructor's initial value, keeps the UI in step. The pin button flips the state
 * before raising its event, so handlers read the new value from the item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CustomizationKit.Code;
using CustomizationKit.Properties;

using System.IO;


namespace myUserControl
{
    /// <summary>
    /// UserControlRecentFileItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UserControlRecentFileItem : UserControl
    {
        /// <summary>
        /// Bubble routing lets an ancestor catch these events from any row through AddHandler,
        /// without subscribing to each row.
        /// </summary>
        public static readonly RoutedEvent ItemSelectedEvent =
            EventManager.RegisterRoutedEvent("ItemSelectedEvent",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(UserControlRecentFileItem));
        public static readonly RoutedEvent ItemDeletedEvent =
            EventManager.RegisterRoutedEvent("ItemDeletedEvent",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(UserControlRecentFileItem));
        public static readonly RoutedEvent ItemPinnedEvent =
            EventManager.RegisterRoutedEvent("ItemPinnedEvent",
                                             RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler),
                                             typeof(UserControlRecentFileItem));
        /// <summary>
        /// These CLR event wrappers let the routed events be subscribed to like ordinary events,
        /// for example from XAML.
        /// </summary>
        public event RoutedEventHandler ItemSelected
        {
            add
            {
                this.AddHandler(ItemSelectedEvent, value);
            }
            remove
            {
                this.RemoveHandler(ItemSelectedEvent, value);
            }
        }
        public event RoutedEventHandler ItemDeleted
        {
            add
            {
                this.AddHandler(ItemDeletedEvent, value);
            }
            remove
            {
                this.RemoveHandler(ItemDeletedEvent, value);
            }
        }
        public event RoutedEventHandler ItemPinned
        {
            add
            {
                this.AddHandler(ItemPinnedEvent, value);
            }
            remove
            {
                this.RemoveHandler(ItemPinnedEvent, value);
            }
        }

        private bool bPinned = false;
        /// <summary>
        /// The setter redraws the pin UI on every assignment, even when the value is unchanged.
        /// </summary>
        public bool Pinned
        {
            get
            {
                return bPinned;
            }
            set
            {
                bPinned = value;
                ChangePinnedUI();
            }
        }

        public UserControlRecentFileItem(string file, string folder, bool pinned)
        {
            InitializeComponent();
            UILanguage.SetUILanguage();

            itemFileName.Text = file;
            itemFolderName.Text = folder;
            
            // Assigned through the property rather than the field, so the pin image and tooltip
            // are loaded at construction.
            Pinned = pinned;

            // The tooltip shows the full path, folder joined with file name by Path.Combine.
            panelItem.ToolTip = string.Format("Open {0}", Path.Combine(itemFolderName.Text, itemFileName.Text));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //UI 조정
            if (itemFileName.ActualWidth > infoColumn.ActualWidth - itemImage.ActualWidth)
            {
                itemFileName.Width = infoColumn.ActualWidth - itemImage.ActualWidth - 10;
            }
            if (itemFolderName.ActualWidth > infoColumn.ActualWidth - itemImage.ActualWidth)
            {
                itemFolderName.Width = infoColumn.ActualWidth - itemImage.ActualWidth - 10;
            }
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            // The source is this row, so handlers can take e.OriginalSource as the row to act on.
            this.RaiseEvent(new RoutedEventArgs(ItemDeletedEvent, this));
        }

        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(ItemSelectedEvent, this));
        }
        private void buttonPinned_Click(object sender, RoutedEventArgs e)
        {
            // The flag is toggled before raising, so the parent's sort sees the new state.
            Pinned = !Pinned;

            this.RaiseEvent(new RoutedEventArgs(ItemPinnedEvent, this));
        }

        private void ChangePinnedUI()
        {
            #region Image
            // Unpinned shows unpinned.png with the String_RecentFile_UnPin text, and pinned shows
            // pinned.png with String_RecentFile_Pin.
            String ImagePath = "";
            String Tooltip_String = "";
            if (!Pinned)
            {
                Tooltip_String = CustomizationKit.Properties.Resources.String_RecentFile_UnPin;
                ImagePath += "/Images/unpinned.png";
            }
            else
            {
                Tooltip_String = CustomizationKit.Properties.Resources.String_RecentFile_Pin;
                ImagePath += "/Images/pinned.png";
            }

            // The pack URI with three commas points into the application's own assembly, so both
            // images must be built in as resources.
            BitmapImage img = new BitmapImage(
                    new Uri(@"pack://application:,,," + ImagePath)
                );

            imagePinnedButton.Source = img;
            #endregion

            #region Toopltip
            buttonPinned.ToolTip = Tooltip_String;
            #endregion
        }
    }
}
