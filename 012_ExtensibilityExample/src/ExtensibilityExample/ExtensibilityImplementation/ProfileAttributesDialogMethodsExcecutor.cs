/*
 * Wraps calls to a profile attributes dialog so that any exception is shown in an error message
 * box instead of reaching the caller. The constructor casts the supplied object to
 * IProfileAttributesDialog once, and each public method sends its call through
 * ExecuteExtensibilityMethod.
 */
using DmsNetCommon;
using NetDocuments.Client.COM.Interfaces;
using System;
using System.Windows.Forms;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    

    public class ProfileAttributesDialogMethodsExcecutor
    {
        private const string EXTENSIBILITY_ERROR_MESSAGE_TITLE = "Extensibility error";

        private IProfileAttributesDialog profileAttributesDialog;

        public ProfileAttributesDialogMethodsExcecutor(dynamic profileAttributesDialog)
        {
            // A failed cast throws here, outside the message box handling, so the failure surfaces
            // as a constructor exception.
            this.profileAttributesDialog = (IProfileAttributesDialog)profileAttributesDialog;
        }

        private void ExecuteExtensibilityMethod(Action executeAction)
        {
            try
            {
                executeAction();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown after the box closes, so callers get no signal
                // that the call failed.
                MessageBox.Show(ex.Message, EXTENSIBILITY_ERROR_MESSAGE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void SendSetAuthorizationContext(IAuthorizationContext context)
        {
            ExecuteExtensibilityMethod(() => profileAttributesDialog.SetAuthorizationContext(context));
        }

        public void SendShowRequest(
            string cabinetId,
            IProfileAttributesCollection attributes,
            bool showProfileTemplates = false,
            bool workspaceOrganizingAttributesOnly = true,
            object parentWindowHandle = null)
        {
            // With the defaults, showProfileTemplates is false, workspaceOrganizingAttributesOnly
            // is true and no parent handle is passed; the final argument is always true.
            ExecuteExtensibilityMethod(() => 
                profileAttributesDialog.Show(
                    cabinetId, 
                    attributes, 
                    showProfileTemplates, 
                    workspaceOrganizingAttributesOnly, 
                    parentWindowHandle,
                    true));
        }
    }
}
