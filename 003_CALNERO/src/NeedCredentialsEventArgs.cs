/*
 * Event data for the plugin named by PluginUniqID, which is fixed at construction, with publicly
 * settable BasePath, User, Assword and OtdsUrl properties.
 */
using System;

namespace CALNERO
{
    public class NeedCredentialsEventArgs : EventArgs
    {
        public string PluginUniqID { get; private set; }
        public string BasePath { get; set; }
        public string User { get; set; }
        public string Assword { get; set; }

        public string OtdsUrl { get; set; }

        public NeedCredentialsEventArgs(string plugin)
        {
            this.PluginUniqID = plugin;
        }
    }
}
