using DMSConnector;
using DmsNetCommon;

namespace NDEConnectorCore
{
    /// <summary>
    /// All values live under RegistryHome, which the connector's ProgId selects.
    /// </summary>
    public class NDERegistry : RegistrySettings
    {
        #region Properties

        /// <summary>
        /// Gets or sets the host entry.
        /// </summary>
        /// <value>
        /// The host.
        /// </value>
        public string Host
        {
            get
            {
                // A missing value gives "". A value stored as a non-string type makes the cast
                // throw.
                return (string)RegistryHome().GetValue("Host", "");
            }
            // Null is written as "".
            set => RegistryHome().SetValue("Host", value ?? "");
        }

        /// <summary>
        /// Read Value for NdEchoLoc (Echo Enabled)
        /// </summary>
        /// <value>
        /// The nd echo loc.
        /// </value>
        public string NdEchoLoc => (string)RegistryHome().GetValue("NdEchoLoc", "");

        /// <summary>
        /// Gets the state of Browser ReOpen after Check in hook
        /// </summary>
        /// <value>
        /// The state of the browser
        /// </value>
        public int BrowserOpen => (int)RegistryHome().GetValue("BrowserOpen", 0);
        #endregion Properties

        /// <summary>
        /// The ProgId of Connector selects the registry home for these settings.
        /// </summary>
        public NDERegistry() : base(Connector.GetProgId(typeof(Connector)))
        {
            
        }
    }
    
}
