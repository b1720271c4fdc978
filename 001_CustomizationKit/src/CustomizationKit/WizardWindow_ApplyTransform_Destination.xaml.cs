/*
 * Code-behind for a wizard step. Back and Cancel go straight to the base navigation, while Next
 * advances only once the content panel's form check passes.
 */
namespace CustomizationKit {
    /// <summary>
    /// Interaction logic for WizardWindow_ApplyTransform_Destination.xaml
    /// </summary>
    public partial class WizardWindow_ApplyTransform_Destination : WizardWindowBase {

        public WizardWindow_ApplyTransform_Destination() {
            InitializeComponent();
        }

        #region Control Events

        private void buttonPanel_ClickBack(object sender, System.Windows.RoutedEventArgs e) {
            Back();
        }

        private void buttonPanel_ClickNext(object sender, System.Windows.RoutedEventArgs e) {
            // CheckForm receives this window's Title. When it returns false the step stays where
            // it is, so Next is never reached with a failing form.
            if (contentPanel.CheckForm(Title)) Next();
        }

        private void buttonPanel_ClickCancel(object sender, System.Windows.RoutedEventArgs e) {
            Cancel();
        }
        #endregion
    }
}
