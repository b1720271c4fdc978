/*
 * Reads and writes INI files through the Win32 private-profile functions, and in the derived
 * collector copies files while logging each copy as a numbered section. IniTool keeps the target
 * path in FileName, which every call uses. Numbered sections follow the pattern of a base name
 * plus 1, 2, 3 and so on, and helpers scan that run to find the next free number or to delete
 * matching entries. NpiFileCollector chooses by mode whether to copy, write the Src/Dest record,
 * or both. WriteAndCopy_Folder walks a tree and calls WriteAndCopy_File for each file, using paths
 * relative to the source root.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using System.Linq;


namespace obraVan
{
    class IniTool
    {
        #region DllImport

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
                string key, string def, StringBuilder retVal,
            int size, string filePath);

        [DllImport("kernel32.dll")]
        private static extern uint GetPrivateProfileSection(string section,
            StringBuilder retVal, int size,
            string filePath);

        [DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileStruct(string lpszSection, IntPtr lpszKey,
                                                            IntPtr lpStruct, IntPtr size, string filePath);
        #endregion

        /// <summary>
        /// Path passed to every profile call; the parameterless constructor leaves it unset, so a
        /// derived class must assign it.
        /// </summary>
        protected string FileName { get; set; }

        public IniTool()
        {
        }
        /// <summary>
        /// Throws FileNotFoundException for a file that does not exist, so this constructor only
        /// opens existing INI files.
        /// </summary>
        public IniTool(String fileName)
        {
            if (!System.IO.File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }

            FileName = fileName;
        }

        public void WriteValue(string Section,string Key,string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.FileName);
        }

        public string ReadValue(string Section,string Key)
        {
            // Values are read into a 1024-character buffer, so longer values come back cut short;
            // a missing key yields the empty default.
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString(Section, Key, "", temp, 1024, this.FileName);
            return temp.ToString();
        }

        public void DeleteSection(String Section)
        {
            // Calls WritePrivateProfileStruct for the named section with a null key, null data and
            // zero size.
            WritePrivateProfileStruct(Section,
                            IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, this.FileName);
        }

        /// <summary>
        /// Scans base1, base2 and onward in order and stops at the first number with no section, so
        /// a gap ends the scan. An empty conditonKey deletes every section in the run; otherwise
        /// only sections whose key reads exactly conditionValue are deleted. Deleted sections are
        /// not renumbered.
        /// </summary>
        public void DeleteAllSections(String baseSectionName, String conditonKey, String conditionValue)
        {
            String sectionName = "";
            int count = 0;
            Boolean doIt = false;

            do
            {
                count++;
                sectionName = String.Format("{0}{1}", baseSectionName, count);

                if (IsSectionExists(sectionName))
                {
                    doIt = false;
                    if (conditonKey == "")
                    {
                        doIt = true;
                    }
                    else
                    {
                        if (ReadValue(sectionName, conditonKey) == conditionValue)
                        {
                            doIt = true;
                        }
                    }

                    if (doIt)
                        DeleteSection(sectionName);
                }
                else
                {
                    // Pushes count past the loop limit, ending the scan at the first missing
                    // section; otherwise the scan goes up to base1000.
                    count = 1000 + 1;
                }
            }
            while (count < 1000);
        }

        //이전 섹션들 중에 고유한 번호로 섹션 이름을 만든다.
        public String GetUniqueSectionName(String baseSectionName)
        {
            // Example: with File1 and File2 present and File3 absent, returns File3; the loop
            // stops at the thousandth candidate and returns it whether or not that section exists.
            String sectionName = "";
            int count = 0;

            do
            {
                count++;
                sectionName = String.Format("{0}{1}", baseSectionName, count);
            } while (IsSectionExists(sectionName) && count < 1000);

            return sectionName;
        }

        public bool IsSectionExists(string Section)
        {
            // GetPrivateProfileSection fills the buffer with the section's key=value entries, so a
            // section that exists but holds no keys also reads as empty and counts as missing.
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileSection(Section, temp, 1024, this.FileName);
            return temp.ToString() == "" ? false : true;
        }
    }

    class NpiFileCollector : IniTool
    {

        public enum WorkingModes
        {
            COPYFILE_ONLY           =   0,
            CREATENPI_ONLY          =   1,
            COPYFILE_AND_CREATENPI  =   2,
        }

        private WorkingModes WorkingMode;
        /// <summary>
        /// Uses the parameterless base constructor, so unlike IniTool(String) the INI file need not
        /// exist yet; it is created when the first record is written.
        /// </summary>
        public NpiFileCollector(String fileName, WorkingModes workingMode)
        {
            this.WorkingMode = workingMode;
            this.FileName = fileName;
        }

        public void WriteAndCopy_File(String srcName, String destName, String srcFile_ToIni, String destFile_ToIni)
        {
            // A missing source file is skipped silently in every mode.
            if (!System.IO.File.Exists(srcName)) return;

            try
            {
                if(WorkingMode == WorkingModes.COPYFILE_AND_CREATENPI ||
                    WorkingMode == WorkingModes.COPYFILE_ONLY)
                {
                    PathTool.Copy(srcName, destName);
                }

                if (WorkingMode == WorkingModes.COPYFILE_AND_CREATENPI ||
                    WorkingMode == WorkingModes.CREATENPI_ONLY)
                {
                    if (!File.Exists(FileName))
                    {
                        // Creates an empty file first when none exists, then closes the stream
                        // right away so the profile functions can open it.
                        File.Create(FileName).Close();
                    }

                    // Each recorded file gets its own section, such as File1 or File2, holding
                    // source, destination and a CompCustomFile value of 1.
                    String sectionName = GetUniqueSectionName("File");
                    if (sectionName == "")
                    {
                        throw new Exception();
                    }

                    WriteValue(sectionName, "Src", srcFile_ToIni);
                    WriteValue(sectionName, "Dest", destFile_ToIni);
                    WriteValue(sectionName, "CompCustomFile", "1");
                }
            }
            catch
            {
            }
        }
        public void WriteAndCopy_Folder(string srcName, string destName, string srcFile_ToIni, string destFile_ToIni,
            Boolean bCopyRootDir)
        {
            // Collects every subdirectory at any depth, plus the root itself only when
            // bCopyRootDir is true; without it, files lying directly in srcName are not processed.
            System.IO.DirectoryInfo rootDirectory = new System.IO.DirectoryInfo(srcName);
            List<System.IO.DirectoryInfo> subDirectories = new List<DirectoryInfo>();

            if (bCopyRootDir == true)
            {
                subDirectories.Add(rootDirectory);
            }
            subDirectories.AddRange(rootDirectory.GetDirectories("*.*", System.IO.SearchOption.AllDirectories).OfType<System.IO.DirectoryInfo>().ToList());

            foreach (System.IO.DirectoryInfo directoryInfo in subDirectories)
            {
                foreach (System.IO.FileInfo fileItem in directoryInfo.GetFiles())
                {
                    // Forms the relative path by removing srcName from the full path and trimming
                    // separators; srcName C:\src and file C:\src\a\b.txt give a\b.txt, which is
                    // joined onto destName, srcFile_ToIni and destFile_ToIni.
                    String ext_Removed = fileItem.FullName.Replace(srcName, "").Trim(new char[] { System.IO.Path.DirectorySeparatorChar }
);

                    WriteAndCopy_File(fileItem.FullName,
                        System.IO.Path.Combine(destName, ext_Removed),
                        System.IO.Path.Combine(srcFile_ToIni, ext_Removed),
                        System.IO.Path.Combine(destFile_ToIni, ext_Removed));
                }
            }
        }
    }
}
