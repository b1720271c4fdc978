/*
 * Static file-system helpers for copying a file or a whole tree and for probing whether a folder
 * exists, is empty or accepts new entries. Other helpers delete a tree that contains read-only
 * items, and choose or compare folder names as plain strings. The copy helpers never overwrite, so
 * an existing target file raises IOException. CopyAllFromFolder hands each subfolder to
 * DirectoryCopy.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace obraVan
{
    class PathTool
    {
        /// <summary>
        /// Creates the destination folder, with any missing parents, before copying.
        /// </summary>
        public static void Copy(string sourceFileName, string destFileName)
        {
            // check folder first
            string folder = Path.GetDirectoryName(destFileName);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            File.Copy(sourceFileName, destFileName);
        }

        /// <summary>
        /// Check for File existence
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsFile(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Check for Directory existence
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsFolder(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Check for write permission folder
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsFolder_Writeable(string path)
        {
            // Starts as true, so a path that is not an existing folder also reports true; only an
            // exception in the create steps makes it false.
            bool result = true;

            if (IsFolder(path))
            {
                string folderNew = "";
                string fileNew = "";

                // Both paths are built from the same random name, so the loop ends once that name
                // is free as both a folder and a file.
                do
                {
                    string random = Path.GetRandomFileName();

                    // for folder
                    folderNew = Path.Combine(path, random);

                    // for file - to prevent concurrency issues
                    fileNew = Path.Combine(path, random);

                } while (IsFolder(folderNew) || IsFile(fileNew));

                // test create folder
                try
                {
                    Directory.CreateDirectory(folderNew);

                    // The folder is deleted before the file is created because both use the same
                    // path. If that delete fails, File.Create throws and the result is false.
                    if (IsFolder(folderNew))
                    {
                        try { Directory.Delete(folderNew); }
                        catch { }
                    }

                    File.Create(fileNew).Close();

                    if (IsFile(fileNew))
                    {
                        try { File.Delete(fileNew); }
                        catch { }
                    }
                }
                catch
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// A missing folder counts as empty, as does one with no files and no subfolders.
        /// </summary>
        public static bool IsFolderEmpty(string path)
        {
            bool result = true;

            if (IsFolder(path))
            {
                int folders = Directory.GetDirectories(path).Length;
                int files = Directory.GetFiles(path).Length;

                if (folders > 0 || files > 0)
                    result = false;
            }

            return result;
        }

        /// <summary>
        /// Copies this level's files, then, when copySubDirs is set, recurses into each subfolder
        /// under a same-named target folder. An existing target file stops the copy part-way.
        /// </summary>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);

            if (!Directory.Exists(destDirName))
                Directory.CreateDirectory(destDirName);

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string tempPath = System.IO.Path.Combine(destDirName, file.Name);
                file.CopyTo(tempPath, false);
            }

            if (copySubDirs)
                foreach (DirectoryInfo subdir in dirs)
                {
                    string tempPath = System.IO.Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, tempPath, copySubDirs);
                }
        }

        /// <summary>
        /// Deletes depth-first. Files are set to Normal so read-only ones can be deleted, and
        /// subfolders are emptied by recursion. target_dir is removed last with a non-recursive
        /// delete, which needs it to be empty.
        /// </summary>
        public static void DeleteRecursive(string target_dir)
        {
            string[] Files = Directory.GetFiles(target_dir);
            string[] Dirs = Directory.GetDirectories(target_dir);

            foreach (string file in Files)
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            foreach (string dir in Dirs)
            {
                DirectoryInfo info = new DirectoryInfo(dir);
                info.Attributes = FileAttributes.Normal;
                DeleteRecursive(dir);
            }

            Directory.Delete(target_dir, false);

        }

        /// <summary>
        /// grant a new unique folder name concurrency against the specified list
        /// </summary>        
        /// <param name="existingFolderNames"></param>
        /// <param name="Prefix"></param>
        /// <returns></returns>
        public static string GetUniqueFolderName(List<string> existingFolderNames, string Prefix)
        {
            // unique is true while the candidate is taken. For example, with Prefix Kit and the
            // list [C:\Out\Kit1], Kit1 is the end of that entry, so Kit2 is tried, matches nothing
            // and is returned.
            string newName = "";

            int counter = 0;
            bool unique;
            do
            {
                unique = false;

                newName = string.Format("{0}{1}", Prefix, ++counter);

                // make it unique
                foreach (string target in existingFolderNames)
                {
                    if (target.EndsWith(newName)) // ends with the newName
                        unique = true;

                    // An entry also counts as taken when the candidate appears as a whole segment
                    // between two backslashes.
                    if (target.IndexOf(string.Format("\\{0}\\", newName)) != -1) // newName in the middle
                        unique = true;
                }

                // will be going infinite loop so fixed new name randomly
                if (counter > 1000)
                {
                    unique = false;
                    newName = string.Format("{0}{1:MMddyyHmmss}", Prefix, DateTime.Now);
                }

            } while (unique);

            return newName;
        }

        /// <summary>
        /// copy all files from the source folder to the destination folder
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="destFolder"></param>
        public static void CopyAllFromFolder(string sourceFolder, string destFolder)
        {
            // destFolder is created only when the source has a file or subfolder, so an empty
            // source leaves a missing destFolder absent.
            DirectoryInfo sourceDir = new DirectoryInfo(sourceFolder);

            if (sourceDir.GetFiles().Length > 0 || sourceDir.GetDirectories().Length > 0)
                if (!Directory.Exists(destFolder))
                    Directory.CreateDirectory(destFolder);

            // copying files
            foreach (FileInfo file in sourceDir.GetFiles())
            {
                File.Copy(file.FullName, Path.Combine(destFolder, file.Name));
            }

            // copying folders
            foreach (DirectoryInfo dir in sourceDir.GetDirectories())
            {
                DirectoryCopy(dir.FullName, Path.Combine(destFolder, dir.Name), true);
            }
        }

        /// <summary>
        /// Does a case-sensitive string prefix test once equal folders are ruled out.
        /// </summary>
        public static bool IsSubFolder(string parent, string sub)
        {
            if (IsSameFolder(parent, sub))
                return false;

            return sub.StartsWith(parent);
        }

        /// <summary>
        /// Trailing backslashes are trimmed before an exact, case-sensitive comparison, so C:\Data\
        /// equals C:\Data but not c:\data.
        /// </summary>
        public static bool IsSameFolder(string folder1, string folder2)
        {
            folder1 = folder1.TrimEnd(new char[] { '\\' });
            folder2 = folder2.TrimEnd(new char[] { '\\' });
            return (folder1 == folder2);
        }
    }
}
