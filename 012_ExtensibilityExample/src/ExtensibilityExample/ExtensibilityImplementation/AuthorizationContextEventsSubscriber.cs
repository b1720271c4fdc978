using System;
using NetDocuments.Client.COM.Interfaces;
using System.Text;
using NetDocuments.Client.COM;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    /// <summary>
    /// Allows to subscribe AuthorizationContext events
    /// </summary>
    public class AuthorizationContextEventsSubscriber
    {
        /// <summary>
        /// Held as dynamic so the COM event members can be bound at run time; the property below
        /// casts it to IAuthorizationContext on each access.
        /// </summary>
        private dynamic loginCom;
        private const string EVENT_SEPARATOR = "----------------------------------------------------------------------------";

        /// <summary>
        /// Occurs when new event occurs
        /// </summary>
        public event Action<string> EventAreaDataChanged;

        /// <summary>
        /// Occurs when object state is changed
        /// </summary>
        public event Action ObjectStateChange;

        /// <summary>
        /// IAuthorizationContext object
        /// </summary>
        public IAuthorizationContext AuthorizationContext => (IAuthorizationContext) loginCom;

        /// <summary>
        /// Provides constructor for AuthorizationContextEventsSubscriber
        /// </summary>
        /// <param name="loginCom">Login COM object</param>
        public AuthorizationContextEventsSubscriber(dynamic loginCom)
        {
            this.loginCom = loginCom;

            // subscribe events from AuthorizationContext
            loginCom.LoginResultEvent += new Action<dynamic, ILoginEventArg>(LoginResultEvent);
            // Handlers are never removed, so the COM object keeps this subscriber reachable for as
            // long as it raises events.
            loginCom.LogoutEvent += new Action<dynamic, ILogoutEventArg>(LogoutEvent);
        }

        /// <summary>
        /// Raises EventAreaDataChanged
        /// </summary>
        /// <param name="data">New event data</param>
        private void RaiseEventAreaDataChanged(string data)
        {
            // Copies the delegate before testing it, so a handler removed on another thread
            // between the check and the call does not cause a null reference.
            EventAreaDataChanged?.Invoke(data);
        }

        /// <summary>
        /// Raises ObjectStateChange
        /// </summary>
        private void RaiseObjectStateChange()
        {
            ObjectStateChange?.Invoke();
        }

        /// <summary>
        /// Event handler occurs when login is performed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="arg">Event attributes</param>
        private void LoginResultEvent(object sender, ILoginEventArg arg)
        {
            var logEntry = new StringBuilder();

            logEntry.AppendLine("NdLoginResultEvent");
            // The cast prints the enum member name when one matches and the bare number otherwise.
            logEntry.AppendLine($"Result - {(ExtensibilityResult)arg.Result}");
            logEntry.AppendLine($"LoginId - {arg.LoginId}");
            logEntry.AppendLine($"UserName - {arg.UserName}");
            // Both tokens are written verbatim into the text sent to EventAreaDataChanged
            // listeners.
            logEntry.AppendLine($"RefreshToken - {arg.RefreshToken}");
            logEntry.AppendLine($"AccessToken - {arg.AccessToken}");
            logEntry.AppendLine($"ExpirationDate - {arg.ExpirationDate}");
            logEntry.AppendLine(EVENT_SEPARATOR);

            // The log text goes out first so listeners see the entry before they react to the
            // state change.
            RaiseEventAreaDataChanged(logEntry.ToString());
            RaiseObjectStateChange();
        }

        /// <summary>
        /// Event handler occurs when logout is performed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="arg">Event attributes</param>
        private void LogoutEvent(object sender, ILogoutEventArg arg)
        {
            var logEntry = new StringBuilder();

            logEntry.AppendLine("LogoutEvent");
            // Every entry ends with the same separator line so consecutive entries stay visually
            // distinct in the event area.
            logEntry.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(logEntry.ToString());
            RaiseObjectStateChange();
        }
    }
}
