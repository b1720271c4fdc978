using System;
using System.IO;
using System.Linq;

using obraVan;
using obraVan.Logging;

namespace CustomizationKit.Code
{
    /// <summary>
    /// Describes an extra file placed in the media folder and copied to a destination folder on the
    /// client.
    /// </summary>
    public class AdditionalFile
    {

        public AdditionalFile(string sourceFile, string mediaFolder, string destinationFolder)
        {
            this.Source = sourceFile;
            this.MediaFolder = mediaFolder;
            this.DestinationFolder = destinationFolder;
        }

        /// <summary>
        /// The full path and the file name of the source file.
        /// </summary>
        public String Source
        {
            get;
            set;
        }

        /// <summary>
        /// Get the source folder from the source full path
        /// </summary>
        public string SourceFolder
        {
            get
            {
                // Uses the local IsValidPath below, so an empty or malformed Source yields ""
                // instead of throwing.
                if (IsValidPath(Source))
                {
                    return Path.GetDirectoryName(Source);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Get the source file name from the source full path
        /// </summary>
        public string SourceFileName
        {
            get
            {
                if (IsValidPath(Source))
                {
                    return Path.GetFileName(Source);
                }
                else
                {
                    // For an invalid path the raw Source comes back unchanged.
                    return Source;
                }
            }
        }

        /// <summary>
        /// The folder name in the media folder
        /// </summary>
        public string MediaFolder
        {
            get;
            set;
        }

        /// <summary>
        /// The destination folder on client machine
        /// </summary>
        public string DestinationFolder
        {
            get;
            set;
        }

        /// <summary>
        /// A null path throws at IndexOfAny rather than returning false; only "" is handled as
        /// empty.
        /// </summary>
        private bool IsValidPath(string path)
        {
            if (path == "")
            {
                return false;
            }

            // Only invalid path characters are checked, so a name-only value like "a.exe" still
            // counts as valid.
            if (path.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                return false;
            }

            return true;
        }
    }
}
