/*
 * Last wizard page, where the Next button calls Finish, and the string overload of ShowDialog
 * writes the message into the more-info text box before opening the window modally.
 */
using System.Windows;

namespace CustomizationKit
{
    /// <summary>
    /// Interaction logic for WizardWindow_Final.xaml
    /// </summary>
    public partial class WizardWindow_Final : WizardWindowBase
    {
        public WizardWindow_Final()
        {
            InitializeComponent();
        }

        private void buttonPanel_ClickNext(object sender, RoutedEventArgs e)
        {
            Finish();
        }
        public void ShowDialog(string message)
        {
            textBoxWizardMoreInfo.Text = message;
            base.ShowDialog();
        }
    }
}
