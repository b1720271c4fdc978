/*
 * Destination-folder page for importing settings, where Back and Cancel go directly to the
 * WizardWindowBase methods and Next first has to pass the content panel's form check.
 */
using myUserControl;
using System.Windows;

namespace CustomizationKit
{
    /// <summary>
    /// Interaction logic for WizardWindow_ImportSettings_DestinationFolder.xaml
    /// </summary>
    public partial class WizardWindow_ImportSettings_DestinationFolder : WizardWindowBase
    {
        public WizardWindow_ImportSettings_DestinationFolder()
        {
            InitializeComponent();
        }

        private void buttonPanel_ClickBack(object sender, RoutedEventArgs e)
        {
            Back();
        }

        private void buttonPanel_ClickNext(object sender, RoutedEventArgs e)
        {            
            // CheckForm receives the window Title, and only a true result lets Next run, so
            // otherwise this page keeps showing.
            if (contentPanel.CheckForm(Title))
            {
                Next();
            }
        }

        private void buttonPanel_ClickCancel(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
    }
}
