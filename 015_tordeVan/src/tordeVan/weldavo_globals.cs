/*
 * Supplies fixed names and paths for the connector: where the connection file lives, the temp
 * folder for local copies, a config file path and XPath, and OAuth2 and vendor identifiers.
 */
using System;
using System.IO;
using Galtarix.PowerPDF.globals;

namespace tordeVan
{
    public class weldavo_globals
    {
        public static string SERVERS_DAT = "weldavo_connections.xml";
        public static Tuple<string, string> get_connections_dat()
        {
            // Item1 is the per-user path and Item2 the machine-wide one. The parts are joined by
            // plain concatenation, so the file name attaches directly to whatever each folder
            // string ends with.
            return new Tuple<string, string>(globals.appdata_folder + SERVERS_DAT, globals.get_programdata_folder() + SERVERS_DAT);
        }

        public static string get_recent_docs_folder(string tempfolderpath)
        {
            // An empty setting, which TempFolderPath returns when the configured folder is
            // missing, falls back to the user's temp path.
            if (string.IsNullOrEmpty(tempfolderpath))
            {
                tempfolderpath = Path.GetTempPath();
            }
            // For "C:\T\" this gives "C:\T\PowerPDF\tordeVan".
            return Path.Combine(tempfolderpath, @"PowerPDF\tordeVan");
        }

        public static string get_oauth2_clientid()
        {
            return "YOUR_OAUTH2_CLIENT_ID";
        }

        public static Guid get_vendor_guid()
        {
            return Guid.Parse("00000000-0000-0000-0000-000000000000");
        }

        public static string get_imworkoptions_path(string appDataPath)
        {
            // For example, "C:\A" gives "C:\A\weldaVo\Work\Configs\imWorkOptions.xml".
            return Path.Combine(appDataPath, "weldaVo", "Work", "Configs", "imWorkOptions.xml");
        }

        public static string get_integratedprocess_path()
        {
            // XPath that selects the key named IntegratedProcesses under the ws_option named
            // integration.
            return "/configuration/ws_options/ws_option[@name='integration']/key[@name='IntegratedProcesses']";
            
        }

        public static string get_PowerPDF_key_value()
        {
            return "PowerPDF";
        }
    }
}
