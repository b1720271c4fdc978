/*
 * Code-behind for a wizard summary step. The three buttons pass directly to the base Back, Next
 * and Cancel, and two setters let a caller fill the details box and the header text.
 */
namespace CustomizationKit {
    /// <summary>
    /// Interaction logic for WizardWindow_Summary.xaml
    /// </summary>
    public partial class WizardWindow_Summary : WizardWindowBase {

        public WizardWindow_Summary() {
            InitializeComponent();
        }

        #region Control Events

        private void buttonPanel_ClickBack(object sender, System.Windows.RoutedEventArgs e) {
            Back();
        }

        private void buttonPanel_ClickNext(object sender, System.Windows.RoutedEventArgs e) {
            // Unlike the destination step, Next runs here without any form check.
            Next();
        }

        private void buttonPanel_ClickCancel(object sender, System.Windows.RoutedEventArgs e) {
            Cancel();
        }

        #endregion

        #region Class Functions

        /// <summary>
        /// Assigning Text replaces whatever the text box held before rather than appending to it.
        /// </summary>
        public void SetMessage(string message) {
            textBoxWizardMoreInfo.Text = message;
        }

        /// <summary>
        /// The parameter Title shadows the window's own Title property, so the window caption is
        /// left unchanged and only the header panel receives both strings.
        /// </summary>
        public void SetTitle(string Title, string TitleDescription) {
            headerPanel.Title = Title;
            headerPanel.Description = TitleDescription;
        }

        #endregion

    }

}
