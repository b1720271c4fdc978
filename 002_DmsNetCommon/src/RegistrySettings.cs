using System;
using System.Runtime.InteropServices;
using Galtarix.PowerPDF.globals;
using Microsoft.Win32;

namespace DmsNetCommon
{
    /// <summary>
    /// Configuration access from the registry.
    /// </summary>
    public class RegistrySettings
    {
        /// <summary>
        /// The base registry path.
        /// </summary>
        protected static string vBase = globals.regVBase;
        /// <summary>
        /// The registry path of the connectors.
        /// </summary>
        protected static string connectorBase = vBase + @"\Connectors";
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrySettings"/> class.
        /// </summary>
        /// <param name="bkn">The connector/command name.</param>
        public RegistrySettings(string bkn)
        {
            _baseKeyName = bkn;
        }
        /// <summary>
        /// Gets the string from registry or 'default value'. Attention: order is HKCU first
        /// </summary>
        /// <param name="propName">The property name.</param>
        /// <param name="defValue">The default value.</param>
        /// <param name="disableHKCU">if set to <c>true</c> then HKCU will be ignored.</param>
        /// <returns>The value from registry or the default one.</returns>
        public string GetStringFromHKCUorHKLM(string propName, string defValue, bool disableHKCU)
        {
            // Lookup order is HKCU connector key, HKCU vBase, HKLM connector key, then HKLM vBase.
            // An empty value counts as absent.
            RegistryKey hkRoot;
            // acccess the user's personal entry first (HKCU)

            if (!disableHKCU)
            {
                // RegistryHome creates the HKCU connector key as a side effect, even though this
                // is only a read.
                hkRoot = RegistryHome();
                if (hkRoot != null)
                {
                    // The cast throws if the value exists but is not a string, for example a
                    // DWORD.
                    string val_a = (string)hkRoot.GetValue(propName, "");
                    if (!String.IsNullOrEmpty(val_a))
                        return val_a;
                }
                // acccess the user's vBase entry then (HKCU)
                hkRoot = CURegistryHome();
                if (hkRoot != null)
                {
                    string val_avB = (string)hkRoot.GetValue(propName, "");
                    if (!String.IsNullOrEmpty(val_avB))
                        return val_avB;
                }
            }
            // try HKLM then
            hkRoot = LMRegistryHome();
            if (hkRoot != null)
            {
                string val_b = (string)hkRoot.GetValue(propName, "");
                if (!String.IsNullOrEmpty(val_b))
                    return val_b;
            }
            // check HKLM/vbase
            hkRoot = LMVRegistryHome();
            if (hkRoot != null)
            {
                string val_bvB = (string)hkRoot.GetValue(propName, "");
                if (!String.IsNullOrEmpty(val_bvB))
                    return val_bvB;
            }

            return defValue;
        }

        #region Registry-Home

        /// <summary>
        /// FInd entry node in registry locally, create it if not existing.
        /// </summary>
        protected void EnsureRegistryHome()
        {
            var path = get_full_name();
            RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path);
            if (key == null)
            {
                string[] splitted;

                // Each segment is opened or created in turn, so missing intermediate keys are
                // created too.
                splitted = path.Split(new char[] { '\\' });
                RegistryKey regKeyHome = Registry.CurrentUser;
                foreach (var entry in splitted)
                {
                    regKeyHome = OpenOrCreateSubkey(regKeyHome, entry);
                }
            }
        }

        /// <summary>
        /// FInd entry node in registry locally.
        /// </summary>
        protected RegistryKey RegistryHome()
        {
            EnsureRegistryHome();
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(get_full_name(), true);
        }

        /// <summary>
        /// FInd entry node in registry locally.
        /// </summary>
        protected RegistryKey LMRegistryHome()
        {
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(get_full_name(), false);
        }

        /// <summary>
        /// FInd entry node in registry locally.
        /// </summary>
        protected RegistryKey CURegistryHome()
        {
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(vBase, false);
        }

        /// <summary>
        /// FInd entry node in registry locally.
        /// </summary>
        protected RegistryKey LMVRegistryHome()
        {
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(vBase, false);
        }

        /// <summary>
        /// Opens the subkey for writing or creates it if it does not exist.
        /// </summary>
        /// <param name="parent">The parent key.</param>
        /// <param name="name">The name of the subkey.</param>
        /// <returns>The opened or created subkey.</returns>
        protected static RegistryKey OpenOrCreateSubkey(RegistryKey parent, string name)
        {
            RegistryKey regKeyHome = parent.OpenSubKey(name, true);
            if (regKeyHome == null)
            {
                regKeyHome = parent.CreateSubKey(name);
                if (regKeyHome == null)
                {
                    // CreateSubKey returned no key, which is reported as an exception rather than
                    // by returning null.
                    throw new COMException("Can not create subkey: " + name);
                }
            }
            return regKeyHome;
        }

        /// <summary>
        /// Make full qulified key for family collection and application
        /// </summary>
        /// <returns>The full qulified key.</returns>
        protected string get_full_name()
        {
            // A null base name addresses the Connectors key itself.
            string full_key = connectorBase;
            if (_baseKeyName != null)
                full_key = full_key + @"\" + _baseKeyName;
            return full_key;
        }

        /// <summary>
        /// The base key name.
        /// </summary>
        string _baseKeyName;
        #endregion
    }
}
