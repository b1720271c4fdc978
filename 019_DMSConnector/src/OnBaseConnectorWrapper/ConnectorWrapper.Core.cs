using OnBaseConnectorCore;

namespace OnBaseConnectorWrapper
{
    public partial class ConnectorWrapper
    {
        /// <summary>
        /// The core every call is forwarded to; created by Init.
        /// </summary>
        private Connector connector;
    }
}
