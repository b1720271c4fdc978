/*
 * Collects the integration plugins listed as subkeys of a Solutions key under the machine registry
 * hive and then under the user hive. Each subkey name becomes a plugin UniqID, with its BaseHREF
 * and DisplayName values. Machine entries without a BaseHREF are skipped. User entries are always
 * taken and overwrite a machine entry with the same id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace ECConnectorCore
{
    public class OTPluginInfo
    {
        public string UniqID { get; set; }
        public string DisplayName { get; set; }
        public string BaseHRef { get; set; }
    }

    public class OTRegistryReader
    {
        public List<OTPluginInfo> ReadPlugins()
        {
            List<OTPluginInfo> res = new List<OTPluginInfo>();
            string keyPath = @"Software\Open Text\Enterprise Connect\Solutions\";

            // A missing key gives null, and GetPlugins then adds nothing for that hive.
            RegistryKey hk = Registry.LocalMachine.OpenSubKey(keyPath, false);
            GetPlugins(res, hk, true);
            RegistryKey hkuser = Registry.CurrentUser.OpenSubKey(keyPath, false);
            // Read second so that user settings win. For example, id "x" with href A under the
            // machine hive and href B under the user hive gives one entry with href B.
            GetPlugins(res, hkuser, false);
            
            return res;
        }

        private void GetPlugins(List<OTPluginInfo> plugins, RegistryKey basekey, bool onlyValidHREF)
        {
            if (basekey != null)
            {
                foreach (string subid in basekey.GetSubKeyNames())
                {
                    OTPluginInfo pi = GetPluginInfo(basekey, subid);
                    if (!onlyValidHREF || !String.IsNullOrEmpty(pi.BaseHRef))
                    {
                        if (pi != null)
                        {
                            // Matches ids with a case-sensitive CompareTo, so ids that differ only
                            // in case stay separate entries.
                            OTPluginInfo plugin = plugins.FirstOrDefault(x => x.UniqID.CompareTo(pi.UniqID) == 0);

                            if (plugin != null)
                            {
                                plugin.DisplayName = pi.DisplayName;
                                plugin.BaseHRef = pi.BaseHRef;
                            }
                            else
                            {
                                plugins.Add(pi);
                            }
                        }
                    }
                }
            }
        }

        private OTPluginInfo GetPluginInfo(RegistryKey basekey, string id)
        {
            RegistryKey subkey = basekey.OpenSubKey(id);
            if (subkey != null)
            {
                OTPluginInfo ret = new OTPluginInfo();
                ret.UniqID = id;
                // The "as string" cast gives null when a value is missing or is not a string.
                ret.BaseHRef = subkey.GetValue("BaseHREF") as string;
                ret.DisplayName = subkey.GetValue("DisplayName") as string;
                subkey.Close();

                return ret;
            }

            return null;
        }
    }
}
