/*
 * Hosts two additional-item lists, one for apps to run before and one for apps to run after. It
 * gives each list its mode and prepares it. It then exposes each list's ItemApps so callers can
 * read the collected apps.
 */
using CustomizationKit.Code;
using System.Collections.Generic;
using System.Windows.Controls;

namespace myUserControl
{
    /// <summary>
    /// UserControlAdditionalApps.xaml 的互動邏輯
    /// </summary>
    public partial class UserControlAdditionalApps : UserControl
    {
        public UserControlAdditionalApps()
        {
            InitializeComponent();

            UILanguage.SetUILanguage();

            // Each embedded list gets its mode before InitListView is called on it. Both lists
            // keep that order.
            userControlAdditionalItems_Before.CONTROL_MODE = UserControlAdditionalItems.MODE.APPS_BEFORE;
            userControlAdditionalItems_After.CONTROL_MODE = UserControlAdditionalItems.MODE.APPS_AFTER;

            userControlAdditionalItems_Before.InitListView();
            userControlAdditionalItems_After.InitListView();
        }

        /// <summary>
        /// Returns whatever the Before list's ItemApps yields. This method makes no copy.
        /// </summary>
        public List<AdditionalExecutable> GetLaunchBeforeApps()
        {
            return userControlAdditionalItems_Before.ItemApps;
        }

        public List<AdditionalExecutable> GetLaunchAfterApps()
        {
            return userControlAdditionalItems_After.ItemApps;
        }
    }
}
