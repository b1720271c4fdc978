using System;
using Microsoft.Win32;
using System.IO;

namespace Galtarix.PowerPDF.globals
{
    public class globals
    {
        public static string appfolder = "Galtarix";
        public static string PDFProDMS_INI_NAME = "PDFProDMS.ini";

        public static string powerPDF_app_name = "PowerPDF";
        public static string pdffolder = appfolder + "\\" + "PDF";
        public static string appname = "Galtarix Power PDF";
        public static string regVBase = "Software\\Galtarix\\PDF\\V1";

        /// <summary>
        /// Example: pdffolder is "Galtarix\PDF", so this is "Galtarix\PDF\V1".
        /// </summary>
        public static string versionfolder = pdffolder + "\\" + "V1";
        public static string apppdfversionfolder = pdffolder + "\\" + "V1";
        //-------------------------------------------------------------------------
        //	REGISTRY VARIABLES FOR DMS CONNECTOR
        //-------------------------------------------------------------------------
        public static string regKey_login_dlg_size = "login_dialog_size";


        /// <summary>
        /// Builds "&lt;special folder&gt;\Galtarix\PDF\V1\" and creates it if it is missing. Returns
        /// an empty string when the special folder has no path or access is denied. Other IO
        /// exceptions reach the caller.
        /// </summary>
        protected static string get_folder(Environment.SpecialFolder sf)
        {
            string folder = Environment.GetFolderPath(sf);
            if (folder.Length > 0)
            {
                folder = Path.Combine(folder, versionfolder);
                // Normalises the path to exactly one trailing backslash.
                folder = folder.TrimEnd('\\') + "\\";
                try
                {
                    var dir = new DirectoryInfo(folder);
                    if (!dir.Exists) dir = Directory.CreateDirectory(folder);
                    return dir.FullName;
                }
                catch (UnauthorizedAccessException) { /* access to location denied */ }
            }
            return string.Empty;
        }
        public static readonly string appdata_folder = get_appdata_folder();
        public static string get_appdata_folder()
        {
            return get_folder(Environment.SpecialFolder.ApplicationData);
        }
        public static string get_programdata_folder()
        {
            return get_folder(Environment.SpecialFolder.CommonApplicationData);
        }
		public static string ID_to_close()
        {
            return "CloseOpenedDoc";
        }
        /// <summary>
        /// Reads InstallPath under HKLM. Returns null when the key or value is missing, or when the
        /// value is not a string.
        /// </summary>
        public static string NPDFInstallPath()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(regVBase, false))
            {
                if (key != null)
                {
                    return key.GetValue("InstallPath") as string;
                }
            }
            return null;
        }
    }
}
