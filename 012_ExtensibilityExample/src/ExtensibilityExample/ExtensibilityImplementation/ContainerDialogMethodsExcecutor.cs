/*
 * Wraps a COM container dialog so callers can send it commands without handling errors themselves.
 * The constructor casts the given object to the dialog interface once. Each public Send method
 * forwards its arguments through ExecuteExtensibilityMethod, which shows the message of any thrown
 * exception in an error box instead of letting it propagate.
 */
using NetDocuments.Client.COM.Interfaces;

using System;
using System.Windows.Forms;


namespace ExtensibilityExample.ExtensibilityImplementation
{
    //Example of container dialog methods executor implementation.
    //Container dialog provides extensible methods to command the container dialog.
    public class ContainerDialogMethodsExcecutor
    {
        private const string EXTENSIBILITY_ERROR_MESSAGE_TITLE = "Extensibility error";

        //IContainersDialog - default interface of the container dialog coclass.
        private IContainersDialog containerDialog;

        public ContainerDialogMethodsExcecutor(object documentOpenCom)
            : base()
        {
            // The cast happens in the constructor, outside the error wrapper, so an object without
            // this interface makes construction throw rather than showing a message box.
            containerDialog = (IContainersDialog)(dynamic)documentOpenCom;
        }

        /// <summary>
        /// Every failure is reported to the user and swallowed, so a caller cannot tell from the
        /// call whether a request succeeded.
        /// </summary>
        private void ExecuteExtensibilityMethod(Action executeAction)
        {
            try
            {
                executeAction();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, EXTENSIBILITY_ERROR_MESSAGE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void SendSetAuthorizationContext(IAuthorizationContext context)
        {
            ExecuteExtensibilityMethod(() => containerDialog.SetAuthorizationContext(context));
        }

        public void SendShowContainerSelectionDialogRequest(string dialogTitle, string selectButtonCaption, string cabinetId, IProfileAttributesCollection attributes, string initialNavigationPath, bool showProfileAttribute, int? parentWindowHandle)
        {
            // parentWindowHandle is passed through unchanged and may be null, and the last
            // argument is always true.
            ExecuteExtensibilityMethod(() => containerDialog.ShowContainerSelectionDialog(dialogTitle, selectButtonCaption, cabinetId, attributes, initialNavigationPath, showProfileAttribute, parentWindowHandle, true));
        }

        public void SendShowAddFavoriteWorkspaceDialogRequest(string cabinetId, int? parentWindowHandle)
        {
            // As with the selection dialog, the final argument is fixed to true.
            ExecuteExtensibilityMethod(() => containerDialog.ShowAddFavoriteWorkspaceDialog(cabinetId, parentWindowHandle, true));
        }        
    }
}
