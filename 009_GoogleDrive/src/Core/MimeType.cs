using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GoogleDrive.Core
{
    /// <summary>
	/// MimeType manipulating utility functions
	/// </summary>
	[ExcludeFromCodeCoverage] // Reason: need to call to test
	internal static class MimeType
    {
        /// <summary>
        /// Google folder MIME type
        /// </summary>
        public const string MimeFolder = @"application/vnd.google-apps.folder";

        /// <summary>
        /// Google shortcut MIME type
        /// </summary>
        public const string MimeShortcut = @"application/vnd.google-apps.shortcut";

        /// <summary>
        /// Check if the mimetype is folder mimetype
        /// </summary>
        /// <param name="mimetype"></param>
        /// <returns></returns>
        public static bool IsFolder(string mimetype)
        {
            // This is an exact ordinal match, so a null mimetype gives false.
            return (MimeFolder == mimetype);
        }

        /// <summary>
        /// Check if the mimetype is Google shortcut mimetype
        /// </summary>
        /// <param name="mimetype"></param>
        /// <returns></returns>
        public static bool IsShortcut(string mimetype)
        {
            return (MimeShortcut == mimetype);
        }

        /// <summary>
        /// Normalize the mime type from the extension 
        /// Source:https://developers.google.com/drive/manage-uploads
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string FromExtension(string extension)
        {
            // clear the extension if it is not clean (could contain dot or be null)
            if (extension != null && extension.StartsWith("."))
            {
                // TrimStart removes every leading dot, so "..pdf" becomes "pdf".
                extension = extension.TrimStart('.');
            }
            
            // May have blank extensions, which are default to unknown
            if (string.IsNullOrEmpty(extension))
                extension = "unknown";
            
            var extensionMime = new System.Collections.Generic.Dictionary<string, string>
            {
                { "docx", "application/msword" },
                { "xlsx", "application/vnd.ms-excel" },
                { "pptx", "application/vnd.ms-powerpoint" },
                { "doc", "application/msword" },
                { "xls", "application/vnd.ms-excel" },
                { "ppt", "application/vnd.ms-powerpoint" },
                { "wpd", "application/vnd.wordperfect" },
                { "rtf", "application/rtf" }
            };
            
            // Lookup is case-sensitive. "rtf" gives "application/rtf", but "DOCX" gives
            // "application/DOCX". A null or empty extension gives "application/unknown".
            return extensionMime.Keys.Contains(extension)
                ? extensionMime[extension]
                : "application/" + extension;
        }
    }
}
