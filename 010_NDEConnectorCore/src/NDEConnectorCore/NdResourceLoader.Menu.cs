using DmsNetCommon;

namespace NDEConnectorCore
{
    public partial class NdResourceLoader
    {
        /// <summary>
        /// The connector's menu: Open and Save, set by the static constructor.
        /// </summary>
        internal static MenuItemDefinition[] menuDefinitions;
    }
}
