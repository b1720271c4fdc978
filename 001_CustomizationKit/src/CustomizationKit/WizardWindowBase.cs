using System.Windows;

namespace CustomizationKit
{
    public class WizardWindowBase : Window
    {

        #region Public Members
        /// <summary>
        /// Tells the wizard driver how a step was left. Every value except CANCEL is set without
        /// asking the user.
        /// </summary>
        public enum WizardWindowResult
        {

            /// <summary>
            /// If user goes back to the previous window
            /// </summary>
            BACK,
            /// <summary>
            /// If user goes forward to the next windows
            /// </summary>
            NEXT,
            /// <summary>
            /// If the user closes the window.
            /// </summary>
            CANCEL,

            /// <summary>
            /// Ends the whole wizard rather than moving to another step.
            /// </summary>
            FINISH
        }

        /// <summary>
        /// Captures the closing method, i.e wether the user goes back or forward
        /// </summary>
        public WizardWindowResult Result = WizardWindowResult.CANCEL;

        #endregion

        #region Public Methods
        /// <summary>
        /// Default Constructor of the Frame. It simply calls the initializer
        /// </summary>
        public WizardWindowBase()
            : base()
        {
            //No Resizing allowed because this screws up the visual formatting.
            this.ResizeMode = ResizeMode.NoResize;
        }


        /// <summary>
        /// IS used to show a confirmation about wether the user will like to exist from the current process.
        /// </summary>
        /// <param name="Caption">The Caption to be shown with the window</param>
        /// <returns>True if the application goes ahead</returns>
        public bool AskForCancelConfirmation(string Caption)
        {
            // The default button is No, so pressing Enter does not abandon the wizard by accident.
            MessageBoxResult result = MessageBox.Show(Properties.Resources.String_Wizard_IsExit, Caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Back Event Handler
        /// </summary>
        public void Back()
        {
            // Each step is hidden rather than closed, so the same window can be shown again after
            // Back or Next.
            this.Result = WizardWindowResult.BACK;
            this.Hide();
        }

        /// <summary>
        /// Next Event Handler
        /// </summary>
        public void Next()
        {
            this.Result = WizardWindowResult.NEXT;
            this.Hide();
        }

        /// <summary>
        /// Cancel Event Handler
        /// </summary>
        public void Cancel()
        {
            // If the user declines, Result and visibility stay as they were and the step remains
            // open.
            if (AskForCancelConfirmation(this.Title))
            {
                this.Result = WizardWindowResult.CANCEL;
                this.Hide();
            }
        }

        /// <summary>
        /// Finish Event Handler
        /// </summary>
        public void Finish()
        {
            this.Result = WizardWindowResult.FINISH;
            this.Hide();
        }


        #endregion
    }
}
