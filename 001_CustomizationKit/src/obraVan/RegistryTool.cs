/*
 * Reports whether any program listed under the machine's Uninstall registry key has a DisplayName
 * exactly equal to the given name. It searches the 32-bit and then the 64-bit registry view and
 * returns on the first match.
 */
using Microsoft.Win32;

namespace obraVan
{
    class RegistryTool
    {
        public static string HKEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public static bool IsProductInstalled(string name)
        {
            RegistryView[] views = new RegistryView[] { RegistryView.Registry32, RegistryView.Registry64 };

            foreach (RegistryView view in views)
            {
                RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);

                if (hklm != null)
                {
                    RegistryKey key = hklm.OpenSubKey(HKEY_UNINSTALL);

                    if (key != null)
                    {
                        foreach (string name1 in key.GetSubKeyNames())
                        {
                            try
                            {
                                // A missing DisplayName reads as "". A subkey that cannot be
                                // opened, or that holds a non-string value, throws and is skipped
                                // by the catch.
                                string displayName = (string)key.OpenSubKey(name1).GetValue("DisplayName", "");
                                if (displayName == name)
                                    return true;
                            }
                            catch { }
                        }
                        key.Close();
                    }

                    hklm.Close();
                }
            }

            return false;
        }
    }
}
