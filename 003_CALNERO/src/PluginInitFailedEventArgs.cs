/*
 * Event data naming a plugin by its PluginUniqID, which is set only by the constructor.
 */
using System;

namespace CALNERO
{
    public class PluginInitFailedEventArgs : EventArgs
    {
        public string PluginUniqID { get; private set; }

        public PluginInitFailedEventArgs(string plugin)
        {
            this.PluginUniqID = plugin;
        }
    }
}
