/*
 * Holds one plugin's connection settings, copied into the SDK's credential request when needed.
 */
using Microsoft.Win32;
using CALNERO;
using ECConnectorCore;

namespace ECConnectorCore
{
    public class PluginCred
    {
        public string RESTUrl { get; set; }
        public string User { get; set; }
        public string Assword { get; set; }
        public string OtdsUrl { get; set; }
    }
}
