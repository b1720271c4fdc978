/*
 * Reads integer and string settings from PDFProDMS.ini in the common application data folder
 * through the Win32 GetPrivateProfileInt and GetPrivateProfileString functions. Every call
 * rebuilds the path and reads the file again; nothing is cached.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Galtarix.PowerPDF.globals;

namespace DmsNetCommon
{
    public class inifile_handler
    {
        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileInt(
            string lpAppName,
            string lpKeyName,
            int nDefault,
            string lpFileName);

        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string Default,
            StringBuilder RetVal,
            int Size,
            string FilePath);

        /// <summary>
        /// Reads "&lt;CommonApplicationData&gt;\Galtarix\PDFProDMS.ini", which sits outside the
        /// PDF\V1 folder. A missing file or key returns defval.
        /// </summary>
        public static int get_int(string section_name, string key, int defval)
        {
            string ini_path = get_PDFProDMS_ini_path();
            return GetPrivateProfileInt(section_name, key, defval, ini_path);
        }

        public static string get_string(string section_name, string key, string defval)
        {
            string ini_path = get_PDFProDMS_ini_path();
            StringBuilder buf = new StringBuilder(4096);
            // The Win32 default is passed as "" so that an empty result is caught here. That
            // covers both a missing key and an empty value, and either one returns defval, or an
            // empty string when defval is null. Values longer than 4095 characters are cut short.
            int res = GetPrivateProfileString(section_name, key, "", buf, 4096, ini_path);
            if (res < 1)
                return defval ?? string.Empty;
            return buf.ToString();
        }
        protected static string get_PDFProDMS_ini_path()
        {
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), globals.appfolder, globals.PDFProDMS_INI_NAME);
        }
    }
}
