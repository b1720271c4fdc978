using System;
using System.IO;
using System.Linq;

using obraVan;
using obraVan.Logging;

namespace CustomizationKit.Code
{
    /// <summary>
    /// Describes an extra program copied into the installation media and optionally run during
    /// installation.
    /// </summary>
    public class AdditionalExecutable
    {
        public AdditionalExecutable(string sourceFile, bool package, string mediaFolder, string commandLine, bool wait)
        {
            this.Source = sourceFile;
            this.Package = package;
            this.MediaFolder = mediaFolder;
            this.CommandLine = commandLine;
            this.Wait = wait;
        }

        /// <summary>
        /// The full path and the file name of the source file.
        /// </summary>
        public String Source { get; set; }

        /// <summary>
        /// Get the source folder from the source full path
        /// </summary>
        public string SourceFolder
        {
            get
            {
                // An empty Source or one holding invalid path characters gives an empty folder
                // rather than an exception from Path.
                if (StringTool.IsValidPath(Source))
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
                // For an invalid path the raw Source comes back unchanged, so callers may get a
                // value that is not a bare file name.
                if (StringTool.IsValidPath(Source))
                {
                    return Path.GetFileName(Source);
                }
                else
                {
                    return Source;
                }
            }
        }

        /// <summary>
        /// Whether this additional file will be packaged
        /// </summary>
        public Boolean Package { get; set; }

        /// <summary>
        /// The folder name in the media folder
        /// </summary>
        public string MediaFolder { get; set; }

        /// <summary>
        /// Additional executable parameters
        /// </summary>
        public string CommandLine { get; set; }

        /// <summary>
        /// Whether wait for the executable to finish during installation
        /// </summary>
        public Boolean Wait { get; set; }
    }
}
