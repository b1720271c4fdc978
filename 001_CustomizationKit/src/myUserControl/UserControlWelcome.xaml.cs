/*
 * Shows the welcome panel with the UI language applied and opens the guide when its link is
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;

using CustomizationKit.Code;


namespace myUserControl
{
    /// <summary>
    /// UserControlWelcome.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UserControlWelcome : UserControl
    {
        public UserControlWelcome()
        {
            InitializeComponent();
            UILanguage.SetUILanguage();
        }

        private void GuideLink_Click(object sender, RoutedEventArgs e)
        {
            GuideLauncher.LaunchGuide();
        }
    }
}
