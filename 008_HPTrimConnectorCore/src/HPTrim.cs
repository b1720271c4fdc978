/*
 * Static gateway that lazily creates and holds one ILorreLor implementation, chosen by a per-user
 * registry value. It also wraps Init and ShutDown and checks that a required COM class is
 * registered.
 */
using System.Diagnostics;
using HPTrim;
using Microsoft.Win32;
using System.Windows.Forms;

namespace HPTrimConnectorCore
{
	public class HPTrim
	{
		private static ILorreLor instance;
		public static bool IsInitialized { get; private set; }
		
		/// <summary>
		/// The first access chooses LorreLor or LorreLor_net, and that choice then holds for the
		/// rest of the process.
		/// </summary>
		public static ILorreLor Instance
		{
			get
			{
				if (instance == null)
				{
					if (isCOM_API())
						instance = new LorreLor();
					else
						instance = new LorreLor_net();
				}

				return instance;
			}
		}


        /// <summary>
        /// Always returns true; an exception from Init propagates, and IsInitialized stays false.
        /// </summary>
        public static bool Initialize()
        {
            Instance.Init();
            IsInitialized = true;

            return true;
        }


        /// <summary>
        /// Calls ShutDown on the implementation only if Initialize succeeded, so a second call is
        /// harmless.
        /// </summary>
        public static void ShutDown()
		{
			if(IsInitialized)
				Instance.ShutDown();
			
			IsInitialized = false;
		}

		private static bool isCOM_API()
		{
			return !isDotNet_API();
		}

		/// <summary>
		/// Selects the .NET implementation only when the DOTNETAPI value under the HKCU key is
		/// exactly the string "true". A missing key, a missing value or any other text means COM.
		/// The choice shows a warning box, which happens on first Instance access.
		/// </summary>
		private static bool isDotNet_API()
		{
			bool isDotNet = false;

			string key = @"Software\\Galtarix\\PDF\\V1\\Connectors\\HPTrimConnector.Connector";

			RegistryKey rkRead = Registry.CurrentUser.OpenSubKey(key);

          if (rkRead != null)
          {
            string isNet = rkRead.GetValue("DOTNETAPI") as string;

            if ("true" == isNet)
            {
              isDotNet = true;

              MessageBox.Show("HPTrim connector using the new .NET API...\nDon't worry, just go ahead!",
                  "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
          }

			return isDotNet;
		}

		/// <summary>
		/// Succeeds only if the given CLSID key exists under HKEY_CLASSES_ROOT; the key is closed
		/// right away.
		/// </summary>
		public static bool CheckInstall()
		{
			Connector.Log.TraceData(TraceEventType.Verbose, 1, "CheckInstall in");

			RegistryKey clsidKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Default)
				.OpenSubKey(@"CLSID\{8A354548-6BCB-11D3-B273-00A0C9FC3DC0}", false);

			if (clsidKey != null)
			{
				clsidKey.Close();
				Connector.Log.TraceData(TraceEventType.Verbose, 1, "CheckInstall out - success");
				return true;
			}

			Connector.Log.TraceData(TraceEventType.Verbose, 1, "CheckInstall out - failed");
			return false;
		}
	}
}
