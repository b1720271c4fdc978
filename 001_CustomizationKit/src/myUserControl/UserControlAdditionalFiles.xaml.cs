/*
 * Wraps one additional-items list in NEWFILE mode and exposes its ItemFiles to callers.
 */
using CustomizationKit.Code;
using System.Collections.Generic;
using System.Windows.Controls;

namespace myUserControl
{
    /// <summary>
    /// UserControlAdditionalFiles.xaml 的互動邏輯
    /// </summary>
    public partial class UserControlAdditionalFiles : UserControl
    {
        public UserControlAdditionalFiles()
        {
            InitializeComponent();

            UILanguage.SetUILanguage();

            // The mode is assigned before InitListView, the same order the apps control uses.
            userControlExtraFiles.CONTROL_MODE = UserControlAdditionalItems.MODE.NEWFILE;

            userControlExtraFiles.InitListView();
        }

        /// <summary>
        /// Returns the list's ItemFiles as given, without copying here.
        /// </summary>
        public List<AdditionalFile> GetExtraFiles()
        {
            return userControlExtraFiles.ItemFiles;
        }
    }
}
