using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace DmsNetCommon
{
    /// <summary>
    /// Classs to handle temporary files.
    /// </summary>
    public static class tempfile
    {
        /// <summary>
        /// Generates the unique temporary file name.
        /// </summary>
        /// <param name="baseFolder">The folder to use.</param>
        /// <param name="TempFilePrefix">The file name prefix.</param>
        /// <param name="extension">The extension to be used.</param>
        /// <returns>The gernerated filename (including path).</returns>
        public static string GenerateUniqueTempFileName(string baseFolder, string TempFilePrefix, string extension)
        {
            int counter = 0;
            bool FileCreated = false;
            // Leading dots are trimmed and exactly one is re-added, so "..pdf" becomes ".pdf". An
            // empty extension stays without a dot.
            extension = extension.TrimStart(new char[] { '.' });
            if (!string.IsNullOrEmpty(extension) && extension[0] != '.')
                extension = extension.Insert(0, ".");

            while (true)
            {
                // filter invalid chars
                int index = TempFilePrefix.IndexOfAny("\\/:*?\"<>|".ToCharArray());
                if (index == -1)
                {
                    break;
                }
                TempFilePrefix = TempFilePrefix.Remove(index, 1).Insert(index, "_");
            }

            // At most 15 names are tried: prefix, prefix_1 … prefix_14. If all fail, null is
            // returned.
            while (!FileCreated && counter < 15)
            {
                string testFileName = (counter == 0) ? TempFilePrefix + extension : TempFilePrefix + "_" + counter.ToString() + extension;

                // For long names, the prefix is cut so that folder plus name totals 248. For
                // example, folder 200, ".pdf", prefix 60: the total of 264 cuts the prefix to 44,
                // and 200+44+4 = 248.
                if ((testFileName.Length + baseFolder.Length) > 259) // MAX_PATH; 260 ist correct(! unless using of \\?\ ),, but that introduces other problems ...., so for the filename we are so restrictive
                {
                    string x = TempFilePrefix.Remove(TempFilePrefix.Length - (testFileName.Length + baseFolder.Length - 248));
                    testFileName = (counter == 0) ? x + extension : x + "_" + counter.ToString() + extension;
                }
                counter++;

                string testFilePath = Path.Combine(baseFolder, testFileName);

                try
                {
                    // CreateNew fails if the file exists. The catch below then moves on to the
                    // next counter.
                    FileStream fs = System.IO.File.Open(testFilePath, FileMode.CreateNew);
                    FileCreated = true;
                    fs.Close();
                    // The probe file is deleted, so the caller receives a free name, not an
                    // existing file.
                    System.IO.File.Delete(testFilePath);
                    return testFilePath;
                }
                catch
                {
                }
            }
            return null;
        }
    }



    /// <summary>
    /// Class to handle temporary files.
    /// </summary>
    public static class TempFileHandler
    {
        /// <summary>
        /// Creates unique temporary folder for specified connector.
        /// </summary>
        /// <param name="connectorName">Connector name for creation of temp folder.</param>
        /// <returns>Path to created folder. Returns empty string if failed and there is no other exception.</returns>
        /// <exception cref="ArgumentException">Thrown if OS fails to create folder with reason from its exception.</exception>
        public static string CreateUniqueTempFolder(string connectorName)
        {
            string result = string.Empty;
            // A null, empty or whitespace connector name throws ArgumentException.
            if (!string.IsNullOrWhiteSpace(connectorName))
            {
                connectorName = connectorName.Trim();
                do
                {
                    try
                    {
                        // The result has the form %TEMP%\PowerPDF\<connector>_<guid>. The loop
                        // repeats only if that GUID folder already exists.
                        var uniqueFolder = Path.Combine(Path.GetTempPath(), "PowerPDF", connectorName + "_" + Guid.NewGuid().ToString());
                        var uniqueFolderInfo = new DirectoryInfo(uniqueFolder);
                        if (!uniqueFolderInfo.Exists)
                        {
                            uniqueFolderInfo.Create();
                            result = uniqueFolder;
                        }
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                } while (string.IsNullOrEmpty(result));
            }
            else throw new System.ArgumentException("Invalid argument!");
            return result;
        }

        /// <summary>
        /// Generates unique file name in specified existing folder.
        /// </summary>
        /// <param name="tempFolder">Path to temporary folder.</param>
        /// <param name="fileName">File name to work with.</param>
        /// <returns>The path of the unique file.</returns>
        public static string GenerateUniqueTempFileNameInFolder(string tempFolder, string fileName)
        {
            string result = string.Empty;
            if (!string.IsNullOrWhiteSpace(tempFolder) && Directory.Exists(tempFolder) &&
                !string.IsNullOrWhiteSpace(fileName))
            {
                // Invalid characters become "_" before trimming, so the name is usable as a single
                // path segment.
                var invalids = Path.GetInvalidFileNameChars();
                foreach (var invalid in invalids)
                    fileName = fileName.Replace(invalid, '_');
                fileName = fileName.Trim();
                do
                {
                    var originalFileName = fileName;
                    var uniqueFolder = Path.Combine(tempFolder, Guid.NewGuid().ToString());
                    // Leading characters of the name are dropped so that folder plus name stays at
                    // most 252. For example, folder 220 and name 40 drop 8 characters, and the
                    // extension is kept.
                    if (uniqueFolder.Length + fileName.Length > 252)
                        originalFileName = originalFileName.Substring(uniqueFolder.Length + fileName.Length - 252);
                    var tempFile = Path.Combine(uniqueFolder, originalFileName);
                    try
                    {
                        var uniqueFolderInfo = new DirectoryInfo(uniqueFolder);
                        if (!uniqueFolderInfo.Exists)
                        {
                            // The fresh GUID folder is created, but the file itself is not. The
                            // caller creates it at the returned path.
                            uniqueFolderInfo.Create();
                            if (!File.Exists(tempFile))
                            {
                                result = tempFile;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                } while (string.IsNullOrEmpty(result));
            }
            else throw new System.ArgumentException("Invalid arguments!");
            return result;
        }

        /// <summary>
        /// Generates unique full path/file name in temp folder.
        /// </summary>
        /// <param name="connectorName">Connector whose temp folder to use. File name is exact name to be used for file (not including path) - specify extension!!!
        /// </param>
        /// <param name="fileName">File name.</param>
        /// <returns>Path and file name as specified in file name argument (with appended random string to avoid collisions).</returns>
        public static string GenerateUniqueTempFileName(string connectorName, string fileName)
        {
            string result = string.Empty;
            var invalidpath = Path.GetInvalidPathChars();
            // The connector name becomes part of a folder name, so invalid path characters are
            // rejected up front.
            if (!string.IsNullOrWhiteSpace(connectorName) && connectorName.IndexOfAny(invalidpath) == -1 && !string.IsNullOrWhiteSpace(fileName))
            {
                var invalids = Path.GetInvalidFileNameChars();
                foreach (var invalid in invalids)
                    fileName = fileName.Replace(invalid, '_');
                fileName = fileName.Trim();
                do
                {
                    try
                    {
                        var uniqueFolder = Path.Combine(Path.GetTempPath(), "PowerPDF", connectorName + "_" + Guid.NewGuid().ToString());
                        var uniqueFilePath = Path.Combine(uniqueFolder, fileName);
                        var uniqueFolderInfo = new DirectoryInfo(uniqueFolder);
                        var uniqueFileInfo = new DirectoryInfo(uniqueFilePath);
                        // Only the GUID folder is created, and the returned file path does not
                        // exist yet.
                        if (!uniqueFolderInfo.Exists)
                            uniqueFolderInfo.Create();
                        if (!uniqueFileInfo.Exists)
                        {
                            result = uniqueFilePath;
                        }
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                } while (string.IsNullOrEmpty(result));
            }
            else throw new System.ArgumentException("Invalid arguments!");
            return result;
        }

        /// <summary>
        /// Creates new unique subfolder in existing folder.
        /// </summary>
        /// <param name="baseFolder">The folder where the new subfolder will be created.</param>
        /// <returns>The name of the created folder.</returns>
        public static string CreateUniqueSubFolder(string baseFolder)
        {
            // The base folder must already exist.
            if (!System.IO.Directory.Exists(baseFolder))
                throw new ArgumentException();
            bool uniqueFolderCreated = false;
            string strUniqueFolderName = "";
            while (!uniqueFolderCreated)
            {
                // Only the GUID name is returned, not the full path.
                strUniqueFolderName = Guid.NewGuid().ToString();
                while (System.IO.Directory.Exists(System.IO.Path.Combine(baseFolder, strUniqueFolderName)))
                {
                    strUniqueFolderName = Guid.NewGuid().ToString();
                }
                try
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(baseFolder, strUniqueFolderName));
                    uniqueFolderCreated = true;
                }
                catch
                {
                    throw;
                }
            }
            return strUniqueFolderName;
        }

        /// <summary>
        /// Checks if the path belongs to passed to the method connector.
        /// </summary>
        /// <param name="path">Path for the check.</param>
        /// <param name="connectorName">Connector name for the check.</param>
        /// <returns><c>true</c> if the path lies in the connector's temp folder.</returns>
        public static bool PathBelongsToConnector(string path, string connectorName)
        {
            bool result = false;
            try
            {
                // Exceptions from a malformed path, null or empty input leave the result false.
                var dirInfo = new DirectoryInfo(Path.GetDirectoryName(path));
                var pathToTest = Path.Combine(Path.GetTempPath(), "PowerPDF", connectorName);
                // This is a plain, case-sensitive prefix match, which covers the
                // <connector>_<guid> folders built above.
                result = dirInfo.Exists && path.StartsWith(pathToTest);
            }
            catch
            {
            }
            return result;
        }
    }
}
