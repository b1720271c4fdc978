/*
 * Hosts the connector check boxes for the customization form and keeps their states consistent
 * with each other. The bool properties expose each connector box as plain true/false for reading
 * and restoring settings. When the master connector box changes, its handler clears and greys out
 * every sub-connector. A user click on eDOCS or weldaVo copies that box's state onto its
 * registration box and raises a bubbling routed event, so a parent can react. A parallel set of
 * "Enable" boxes is driven separately through check-all, uncheck-all and the master enable box.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using CustomizationKit.Properties;

namespace myUserControl
{
    /// <summary>
    /// UserControlConnectors.xaml 的互動邏輯
    /// </summary>
    public partial class UserControlConnectors : System.Windows.Controls.UserControl
    {
        #region 匯出資料相關

        public UserControlConnectors()
        {
            InitializeComponent();

            // Calling both click handlers with null arguments syncs each registration box to its
            // parent's state as set by the markup. It also raises both changed events once;
            // neither handler reads sender or e, so the nulls are harmless.
            ctrl_connector_eDOCS_Click(null, null);
            ctrl_connector_weldavo_Click(null, null);
        }

        // Create a custom routed event by first registering a RoutedEventID
        // This event uses the bubbling routing strategy
        public static readonly RoutedEvent eDocsChangedEvent = EventManager.RegisterRoutedEvent(
            "eDocsChangedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlRecentFileItem));

        // Provide CLR accessors for the event
        public event RoutedEventHandler eDocsChanged
        {
            // Handlers are stored on this control, and the RaiseEvent calls below make this
            // control the source, so the events bubble up from here.
            add { AddHandler(eDocsChangedEvent, value); }
            remove { RemoveHandler(eDocsChangedEvent, value); }
        }

        // Create a custom routed event by first registering a RoutedEventID
        // This event uses the bubbling routing strategy
        public static readonly RoutedEvent weldaVoChangedEvent = EventManager.RegisterRoutedEvent(
            "weldaVoChangedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlRecentFileItem));

        // Provide CLR accessors for the event
        public event RoutedEventHandler weldaVoChanged
        {
            add { AddHandler(weldaVoChangedEvent, value); }
            remove { RemoveHandler(weldaVoChangedEvent, value); }
        }

        //connector
        public bool integration_connector
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector.IsChecked == true; }
            // Unchecked and indeterminate (IsChecked null) both read as false, so the getter
            // returns only two values; setting from a bool never produces the indeterminate state.
            set { ctrl_connector.IsChecked = value; }
        }
        //connector_box
        public bool integration_connector_box
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_box.IsChecked == true; }
            set { ctrl_connector_box.IsChecked = value; }
        }
        //connector_docushare
        public bool integration_connector_docushare
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_docushare.IsChecked == true; }
            set { ctrl_connector_docushare.IsChecked = value; }
        }
        //connector_dropbox
        public bool integration_connector_dropbox
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_dropbox.IsChecked == true; }
            set { ctrl_connector_dropbox.IsChecked = value; }
        }
        //connector_EMCDocument
        public bool integration_connector_EMCDocument
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_EMCDocument.IsChecked == true; }
            set { ctrl_connector_EMCDocument.IsChecked = value; }
        }
        //connector_EnterpriseConnect
        public bool integration_connector_EnterpriseConnect
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_EnterpriseConnect.IsChecked == true; }
            set { ctrl_connector_EnterpriseConnect.IsChecked = value; }
        }
        //connector_evernote
        public bool integration_connector_evernote
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_evernote.IsChecked == true; }
            set { ctrl_connector_evernote.IsChecked = value; }
        }
        //connector_eDOCS
        public bool integration_connector_eDOCS
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_eDOCS.IsChecked == true; }
            // As with weldaVo, setting this in code skips ctrl_connector_eDOCS_Click, so the eDOCS
            // registration box is not synced and eDocsChanged is not raised.
            set { ctrl_connector_eDOCS.IsChecked = value; }
        }
        //connector_eDOCSRegistration
        public bool integration_connector_eDOCSRegistration
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_eDOCSRegistration.IsChecked == true; }
            // The registration boxes can be set here on their own, so a restore can leave one
            // checked while its parent is cleared.
            set { ctrl_connector_eDOCSRegistration.IsChecked = value; }
        }
        //connector_googledrive
        public bool integration_connector_googledrive
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_googledrive.IsChecked == true; }
            set { ctrl_connector_googledrive.IsChecked = value; }
        }
        //connector_hptrim
        public bool integration_connector_hptrim
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_hptrim.IsChecked == true; }
            set { ctrl_connector_hptrim.IsChecked = value; }
        }
        //connector_tordevan
        public bool integration_connector_tordevan
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_tordevan.IsChecked == true; }
            set { ctrl_connector_tordevan.IsChecked = value; }
        }
        //connector_weldavo
        public bool integration_connector_weldavo
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_weldavo.IsChecked == true; }
            // Setting this does not run ctrl_connector_weldavo_Click, so the weldaVo registration
            // box keeps its old value.
            set { ctrl_connector_weldavo.IsChecked = value; }
        }
        //connector_weldavoRegistration
        public bool integration_connector_weldavoRegistration
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_weldavoRegistration.IsChecked == true; }
            set { ctrl_connector_weldavoRegistration.IsChecked = value; }
        }
        //connector_netdocument
        public bool integration_connector_netdocument
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_netdocument.IsChecked == true; }
            set { ctrl_connector_netdocument.IsChecked = value; }
        }
        //connector_onbase
        public bool integration_connector_onbase
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_onbase.IsChecked == true; }
            set { ctrl_connector_onbase.IsChecked = value; }
        }
        //connector_onedrive
        public bool integration_connector_onedrive
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_onedrive.IsChecked == true; }
            set { ctrl_connector_onedrive.IsChecked = value; }
        }
        //connector_sharepoint
        public bool integration_connector_sharepoint
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_sharepoint.IsChecked == true; }
            set { ctrl_connector_sharepoint.IsChecked = value; }
        }
        //connector_worldox
        public bool integration_connector_worldox
        {
            // Get, Set .Checked 屬性
            get { return ctrl_connector_worldox.IsChecked == true; }
            set { ctrl_connector_worldox.IsChecked = value; }
        }

        #endregion
        #region "ctrl_visibility_MouseEnter" 方法

        private void ctrl_visibility_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The "GridCol_Content" resource must resolve to a boxed int, or the cast throws;
            // FindResource also throws if the key cannot be found. The flag true marks entering
            // the cell.
            CustomizationKit.Code.AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)FindResource("GridCol_Content"), true);
        }

        #endregion

        #region "ctrl_visibility_MouseLeave" 方法

        private void ctrl_visibility_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Same call as on enter, with false to undo the grid-cell effect when the pointer
            // leaves.
            CustomizationKit.Code.AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)FindResource("GridCol_Content"), false);
        }

        #endregion

        private void CustomControlCheckAll_ClickCheckAll(object sender, System.Windows.RoutedEventArgs e)
        {
            //全選
            SetAllControl(true);
        }

        private void checkAllControl_ClickCheckUnAll(object sender, System.Windows.RoutedEventArgs e)
        {
            //全不選
            SetAllControl(false);
        }

        /// <summary>
        /// Touches only the seventeen "Enable" boxes, which are a separate set from the integration
        /// boxes behind the properties above. The two registration boxes have no Enable counterpart
        /// and are left as they are.
        /// </summary>
        private void SetAllControl(bool value)
        {
            ctrl_connectorEnable.IsChecked = value;
            ctrl_connector_boxEnable.IsChecked = value;
            ctrl_connector_docushareEnable.IsChecked = value;
            ctrl_connector_dropboxEnable.IsChecked = value;
            ctrl_connector_EMCDocumentEnable.IsChecked = value;
            ctrl_connector_EnterpriseConnectEnable.IsChecked = value;
            ctrl_connector_evernoteEnable.IsChecked = value;
            ctrl_connector_eDOCSEnable.IsChecked = value;
            ctrl_connector_googledriveEnable.IsChecked = value;
            ctrl_connector_hptrimEnable.IsChecked = value;
            ctrl_connector_tordevanEnable.IsChecked = value;
            ctrl_connector_weldavoEnable.IsChecked = value;
            ctrl_connector_netdocumentEnable.IsChecked = value;
            ctrl_connector_onbaseEnable.IsChecked = value;
            ctrl_connector_onedriveEnable.IsChecked = value;
            ctrl_connector_sharepointEnable.IsChecked = value;
            ctrl_connector_worldoxEnable.IsChecked = value;
        }

        /// <summary>
        /// One-way: checking the master enable box checks every Enable box, including itself, but
        /// unchecking it changes nothing else.
        /// </summary>
        private void ctrl_connectorEnable_Click(object sender, RoutedEventArgs e)
        {
            if (ctrl_connectorEnable.IsChecked == true)
            {
                SetAllControl(true);
            }
        }

        /// <summary>
        /// 因使用 DataTrigger 會導致點擊時無法 Focus (被覆蓋)。
        /// 手動設定 DataTrigger 效果
        /// </summary>
        private void ctrl_connector_Checked(object sender, RoutedEventArgs e)
        {
            // The registration boxes are in this list too, so clearing the master clears them
            // along with their parents.
            CheckBox[] arr_connector_sub_enable = new CheckBox[] {
                ctrl_connector_box,
                ctrl_connector_docushare,
                ctrl_connector_dropbox,
                ctrl_connector_EMCDocument,
                ctrl_connector_EnterpriseConnect,
                ctrl_connector_evernote,
                ctrl_connector_eDOCS,
                ctrl_connector_googledrive,
                ctrl_connector_hptrim,
                ctrl_connector_tordevan,
                ctrl_connector_weldavo,
                ctrl_connector_netdocument,
                ctrl_connector_onbase,
                ctrl_connector_onedrive,
                ctrl_connector_sharepoint,
                ctrl_connector_worldox,
                ctrl_connector_eDOCSRegistration,
                ctrl_connector_weldavoRegistration,
            };

            // The null tests guard against fields that have not been assigned yet, in which case
            // the loop leaves that box alone.
            foreach (var item in arr_connector_sub_enable)
            {
                //允許 null不做任何動作
                if ((item != null) && (ctrl_connector != null))
                {
                    //當 ctrl_connector 未勾選時解除勾選
                    if (ctrl_connector.IsChecked == false)
                    {
                        // Setting IsChecked here does not raise Click, so unchecking eDOCS or
                        // weldaVo this way raises neither eDocsChanged nor weldaVoChanged.
                        item.IsChecked = false;
                    }
                    //item啟用狀態跟隨 ctrl_connector (未勾選時反灰)
                    item.IsEnabled = (ctrl_connector.IsChecked == false) ? false : true;
                }
            }

        }

        //設定子連結的勾選狀態
        private void SetSubConnectorState(CheckBox main, CheckBox sub)
        {
            // Mirrors the main box onto the sub box. An indeterminate main (null) counts as not
            // checked, so the sub box is cleared; for example, main null gives sub false.
            if ((main != null) && (sub != null))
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
        /// Sender and e are not read, which lets the constructor call this directly with nulls.
        /// </summary>
        private void ctrl_connector_eDOCS_Click(object sender, RoutedEventArgs e)
        {
            SetSubConnectorState(ctrl_connector_eDOCS, ctrl_connector_eDOCSRegistration);

            // The event carries no data about the new state, so a listener has to read
            // integration_connector_eDOCS or its registration property itself.
            this.RaiseEvent(new RoutedEventArgs(UserControlConnectors.eDocsChangedEvent));
        }

        /// <summary>
        /// Runs only on a user click, like the eDOCS handler. Setting integration_connector_weldavo
        /// in code leaves the weldaVo registration box unsynced.
        /// </summary>
        private void ctrl_connector_weldavo_Click(object sender, RoutedEventArgs e)
        {
            // Syncs the registration box before raising the event, so listeners already see the
            // updated weldaVo registration state.
            SetSubConnectorState(ctrl_connector_weldavo, ctrl_connector_weldavoRegistration);

            this.RaiseEvent(new RoutedEventArgs(UserControlConnectors.weldaVoChangedEvent));
        }
    }
}
