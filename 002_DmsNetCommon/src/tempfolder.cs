using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace DmsNetCommon
{
    /// <summary>
    /// Handling of temporary folders.
    /// </summary>
    public static class tempfolder
    {
        /// <summary>
        /// Create a unique temporary folder
        /// </summary>
        /// <param name="baseFolder">Base Folder</param>
        /// <param name="TempPathPrefix">Prefix for the temporary Folder</param>
        /// <returns>The full path of the the temporary folder</returns>
        public static string CreateUniqueTempFolder(string baseFolder, string TempPathPrefix)
        {
            bool uniqueFolderCreated = false;
            // Names are prefix plus counter, for example "tmp1", "tmp2". The counter is static and
            // shared by all prefixes and base folders.
            string strUniqueFolderName = TempPathPrefix + TempPathCounter.ToString();
            while (!uniqueFolderCreated)
            {
                strUniqueFolderName = TempPathPrefix + TempPathCounter.ToString();
                // Taken numbers are skipped before creating.
                while (System.IO.Directory.Exists(System.IO.Path.Combine(baseFolder, strUniqueFolderName)))
                {
                    TempPathCounter++;
                    strUniqueFolderName = TempPathPrefix + TempPathCounter.ToString();
                }
                try
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(baseFolder, strUniqueFolderName));
                    uniqueFolderCreated = true;
                }
                catch { }
                // Also advanced after success, so the next call starts past the folder just made.
                // After a failure the next number is tried.
                TempPathCounter++;
            }
            return System.IO.Path.Combine(baseFolder, strUniqueFolderName);
        }
        private static int TempPathCounter = 1;
    }
}
