using System;
using System.Windows.Forms;
using NetDocuments.Client.COM.Interfaces;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    /// <summary>
    /// Class explicitly describing operation of EditProfile dialog on the client's side
    /// </summary>
    /// <remarks>Used as binding layer between VS sample GUI and programm logic works</remarks>
    public class EditProfileDialogMethodsExcecutor
    {
        private const string EXTENSIBILITY_ERROR_MESSAGE_TITLE = "Extensibility error";

        private IEditProfileDialog editProfileDialog;

        public EditProfileDialogMethodsExcecutor(object editProfileDialogCom)
        {
			 // Converting to interface to expose new (extended) extensibility methods
            this.editProfileDialog = (IEditProfileDialog)(dynamic)editProfileDialogCom;
        }

        /// <summary>
        /// Wrapper for safety method's execution and clear error message handling for consuming layer. Without this wrapper Visual Studio will fail silently without giving any clue where 
        /// bug was located.
        /// </summary>
        private void ExecuteExtensibilityMethod(Action executeAction)
        {
            try
            {
                // Every dialog call runs here, so any exception is reported in a message box and
                // never passed back to the caller.
                executeAction();
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; its type and stack trace are not.
                MessageBox.Show(ex.Message, EXTENSIBILITY_ERROR_MESSAGE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// See IEditProfileDialog.SetAuthorizationContext for explanation
        /// </summary>
        public void SendSetAuthorizationContext(IAuthorizationContext context)
        {
            ExecuteExtensibilityMethod(() => editProfileDialog.SetAuthorizationContext(context));
        }
        
		/// <summary>
        /// See IEditProfileDialog.Show for explanation
        /// </summary>
        public void SendEditProfile(string docID, IProfileAttributesCollection attributes, object parentWindowHandle = null, bool raiseEvent = true)
        {
            // Defaults leave the parent window unset and raise the result event, which the
            // subscriber reports.
            ExecuteExtensibilityMethod(() => editProfileDialog.Show(docID, attributes, parentWindowHandle, raiseEvent));
        }
    }
}
