/*
 * Wizard page whose button handlers pass Back and Cancel straight to the WizardWindowBase methods,
 * while Next first runs the content panel's form check.
 */
using myUserControl;
using System.Windows;

namespace CustomizationKit
{
    /// <summary>
    /// Interaction logic for WizardWindow_ApplyTransform_Source.xaml
    /// </summary>
    public partial class WizardWindow_ApplyTransform_Source : WizardWindowBase
    {
        public WizardWindow_ApplyTransform_Source()
        {
            InitializeComponent();
        }

        private void buttonPanel_ClickBack(object sender, RoutedEventArgs e)
        {           
            Back();
        }

        private void buttonPanel_ClickNext(object sender, RoutedEventArgs e)
        {           
            // The window Title goes to CheckForm, and if it returns false Next is skipped and this
            // page stays.
            if (contentPanel.CheckForm(Title)) {
                 Next();
            }
        }
        private void buttonPanel_ClickCancel(object sender, RoutedEventArgs e)
        {            
            Cancel();
        }
    }
}
