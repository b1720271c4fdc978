/*
 * Reads connector settings from the tordeVan section of the ini file through inifile_handler. Each
 * call reads the file again with no caching, so a changed setting shows on the next call. Flags
 * default to off when absent, the connection timeout defaults to -1 and the upload buffer size to
 * 200. TempFolderPath normalizes its folder and checks that it exists before returning it.
 */
using DmsNetCommon;
using Galtarix.PowerPDF.globals;

namespace tordeVan
{
    /// <summary>
    /// Reads connector settings from the tordeVan ini section; integer switches count as on when
    /// non-zero.
    /// </summary>
    public class weldavo_inifile
    {
        private const string SECTIONNAME = "tordeVan";
        private const string FORCED_NEW_DOCUMENT = "FORCE_NEW_DOCUMENT";
        private const string DELETE_ON_CLOSE = "DELETE_ON_CLOSE";
        private const string DONT_USE_OAUTH2 = "DO_NOT_USE_OAUTH2";
        private const string PDFOPENFILTER = "PDFOPENFILTERAPPID";
        private const string TEMPFOLDERPATH = "TEMP_FOLDER_PATH";
        private const string CONNECTION_TIMEOUT = "CONNECTION_TIMEOUT";
        private const string SUPPRESS_WORK_AUTO_DETECT = "SUPPRESS_WORK_AUTO_DETECT";
        private const string UPLOAD_BUFFER_SIZE = "UPLOAD_BUFFER_SIZE";
        private const string ENABLE_CONTEXT_MENU_PROFILE = "ENABLE_CONTEXT_MENU_PROFILE";

        public static bool GetForceNewDocument()
        {
            return inifile_handler.get_int(SECTIONNAME, FORCED_NEW_DOCUMENT, 0) != 0;
        }

        /// <summary>
        /// Document.Close reads this; when it is on, the local copy is deleted even for documents
        /// not marked managed.
        /// </summary>
        public static bool DeleteOnClose()
        {
            return inifile_handler.get_int(SECTIONNAME, DELETE_ON_CLOSE, 0) != 0;
        }

        public static bool DontUseOauth2()
        {
            return inifile_handler.get_int(SECTIONNAME, DONT_USE_OAUTH2, 0) != 0;
        }

        public static string PDFOpenFilter()
        {
            return inifile_handler.get_string(SECTIONNAME, PDFOPENFILTER, "");
        }

        public static string TempFolderPath()
        {
            string s = inifile_handler.get_string(SECTIONNAME, TEMPFOLDERPATH, "");
            // Adds a trailing backslash, so "D:\tmp" becomes "D:\tmp\" and callers can append
            // names.
            if (s != "" && !s.EndsWith(@"\"))
            {
                s += @"\";
            }
            // A folder that does not exist, or an empty setting, yields "", which
            // get_recent_docs_folder replaces with the user's temp path.
            if (!System.IO.Directory.Exists(s))
            {
                s = "";
            }
            return s;
        }

        public static int ConnectionTimeout()
        {
            // Returns -1 when the key is absent.
            return inifile_handler.get_int(SECTIONNAME, CONNECTION_TIMEOUT, -1);
        }

        public static bool SuppressWorkAutoDetect()
        {
            return inifile_handler.get_int(SECTIONNAME, SUPPRESS_WORK_AUTO_DETECT, 0) != 0;
        }

        public static int UploadBufferSize()
        {
            // Returns 200 when the key is absent.
            return inifile_handler.get_int(SECTIONNAME, UPLOAD_BUFFER_SIZE, 200);
        }

        public static bool EnableContextMenuProfile()
        {
            return inifile_handler.get_int(SECTIONNAME, ENABLE_CONTEXT_MENU_PROFILE, 0) != 0;
        }
    }
}
