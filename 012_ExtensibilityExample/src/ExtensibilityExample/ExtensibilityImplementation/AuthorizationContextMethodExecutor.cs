/*
 * Wraps a COM login object so callers can start a login without waiting, or block until the login
 * result arrives. The constructor casts the object to IAuthorizationContext and subscribes to its
 * login and logout events. SyncLogin resets the shared wait handle and result field, calls Login,
 * then waits until LoginResultEvent stores the argument and signals. Exceptions from Login are
 * shown in an error message box instead of reaching the caller.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using ExtensibilityExample.Helpers;
using NetDocuments.Client.COM.Interfaces;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    public class AuthorizationContextMethodExecutor
    {
        private const string EXTENSIBILITY_ERROR_MESSAGE_TITLE = "Extensibility error";

        private IAuthorizationContext authorizationContext;

        private dynamic loginCom;

        /// <summary>
        /// Created anew by each SyncLogin call and set by LoginResultEvent; while it is null, a
        /// result event only stores its argument.
        /// </summary>
        private ManualResetEvent wait;

        private ILoginEventArg loginResult;

        public AuthorizationContextMethodExecutor(dynamic loginCom)
        {
            this.loginCom = loginCom;

            this.authorizationContext = (IAuthorizationContext)loginCom;

            loginCom.LoginResultEvent += new Action<object, ILoginEventArg>(LoginResultEvent);

            loginCom.LogoutEvent += new Action<object, ILogoutEventArg>(LogoutEvent);
        }

        private static void LogoutEvent(object sender, ILogoutEventArg arg)
        {
        }

        /// <summary>
        /// Catches every exception from the action and shows its message in a modal box, so callers
        /// never see the error.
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

        public void SendLoginRequest(string title, string clientId, string clientSecret, int? parentWindowHandle)
        {
            this.ExecuteExtensibilityMethod(() =>
            {
                this.authorizationContext.Login(title, clientId, clientSecret, parentWindowHandle, true);
            });
        }

        public void SyncLogin(string title, string clientId, string clientSecret, int? parentWindowHandle, out ILoginEventArg result)
        {
            this.wait = new ManualResetEvent(false);
            result = null;
            this.loginResult = null;

            var activeProcess = Process.GetCurrentProcess();

            // The name match ignores case; inside a PowerPdf process, Login gets no parent window
            // handle.
            if (activeProcess != null && string.Compare(activeProcess.ProcessName, "PowerPdf", true) == 0)
            {
                this.ExecuteExtensibilityMethod(() =>
                {
                    this.authorizationContext.Login(title, clientId, clientSecret, null, true);
                });
            }
            else
            {
                this.ExecuteExtensibilityMethod(() =>
                {
                    this.authorizationContext.Login(title, clientId, clientSecret, parentWindowHandle, true);
                });
            }
            // Blocks through Waiter on the handle that LoginResultEvent sets.
            Waiter.Wait(this.wait);
            result = this.loginResult;
        }

        private void LoginResultEvent(object sender, ILoginEventArg arg)
        {
            this.loginResult = arg;

            // The check covers result events that arrive before any SyncLogin call, such as those
            // after SendLoginRequest.
            if (this.wait != null)
                this.wait.Set();
        }
    }
}
