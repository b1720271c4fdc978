/*
 * Reads and writes connector settings and per-plugin credentials under the registry home inherited
 * from RegistrySettings, keyed by the connector's ProgID. Plugin credentials live in one subkey
 * per plugin id under "plugins", with the password stored only in protected form.
 */
using DmsNetCommon;
using Microsoft.Win32;
using System;

namespace ECConnectorCore
{
	public class ECRegistry : RegistrySettings
	{
		public bool DisableServerConfig
		{
			get
			{
				RegistryKey reg = LMRegistryHome();
				// Yields false when the machine-wide key is missing or the value is absent or
				// zero; any nonzero value means true.
				return reg != null && ((int)reg.GetValue("DisableUserServerConfig", 0) == 0 ? false : true);
			}
		}

		public bool TrustedLogin
		{
			get { return ((int)RegistryHome().GetValue("TrustedLogin", 0) == 0 ? false : true); }
			set { RegistryHome().SetValue("TrustedLogin", value ? 1 : 0); }
		}

		public ECRegistry() : base(Connector.GetProgId(typeof(Connector))) { }

		public int LastAuthId
		{
			get { return (int)RegistryHome().GetValue("LastAuthId", 0); }
			set { RegistryHome().SetValue("LastAuthId", value); }
		}

		public PluginCred GetPluginCred(String pluginId)
		{
			// Opened read-only; returns null rather than creating anything when either the plugins
			// key or this plugin's key is missing.
			RegistryKey pluginsKey = RegistryHome().OpenSubKey("plugins");
			if (pluginsKey == null)
				return null;
			RegistryKey pluginKey = pluginsKey.OpenSubKey(pluginId);
			if (pluginKey == null)
				return null;
			PluginCred cred = new PluginCred
			{
				RESTUrl = pluginKey.GetValue("RESTUrl", string.Empty) as String,
				OtdsUrl = pluginKey.GetValue("OTDSUrl", string.Empty) as String,
				User = pluginKey.GetValue("User", string.Empty) as String
			};
			// decrypt password
			string epw = pluginKey.GetValue("Secret", string.Empty) as String;
			cred.Assword = DmsNetCommon.Security.DataProtection.Unprotect(epw);
			return cred;
		}

		public void SetPluginCred(String pluginId, PluginCred cred)
		{
			// Creates the plugins key and then the plugin's own key when they are missing, so a
			// first save needs no earlier setup step.
			RegistryKey pluginsKey = RegistryHome().OpenSubKey("plugins", true);
			if (pluginsKey == null)
				pluginsKey = RegistryHome().CreateSubKey("plugins");
			RegistryKey pluginKey = pluginsKey.OpenSubKey(pluginId, RegistryKeyPermissionCheck.ReadWriteSubTree);

			if (pluginKey == null)
				pluginKey = pluginsKey.CreateSubKey(pluginId, RegistryKeyPermissionCheck.ReadWriteSubTree);
			if (pluginKey != null)
			{
				pluginKey.SetValue("RESTUrl", cred.RESTUrl ?? "");
				pluginKey.SetValue("OTDSUrl", cred.OtdsUrl ?? "");
				pluginKey.SetValue("User", cred.User ?? "");
				// Null or empty passwords are stored as an empty string; others pass through
				// Protect, which GetPluginCred reverses with Unprotect.
				pluginKey.SetValue("Secret", String.IsNullOrEmpty(cred.Assword) ? string.Empty : DmsNetCommon.Security.DataProtection.Protect(cred.Assword));
			}
		}

		public int GetPluginCredCount()
		{
			// Counts one subkey per stored plugin; 0 when the plugins key does not exist.
			RegistryKey pluginsKey = RegistryHome().OpenSubKey("plugins", true);
			if (pluginsKey == null)
				return 0;
			return pluginsKey.SubKeyCount;
		}
	}
}
