using System.Security.AccessControl;
using NetDocuments.Client.COM.Interfaces;

namespace ExtensibilityExample.Helpers
{
    using System.Linq;
    using System.Text;
    using NetDocuments.Client.COM;

    /// <summary>
    /// Provides methods that can be used for quick processing of COM API returned objects
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Writes IDocumentInfo object to a string
        /// </summary>
        /// <param name="documentInfo">IDocumentInfo object</param>
        /// <returns>Returned string</returns>
        public static string InfoToString(this IDocumentInfo documentInfo)
        {
            // A null info yields an empty string rather than throwing, so callers can append the
            // result unconditionally.
            if (documentInfo != null)
            {
                var result = new StringBuilder();

                result.AppendLine("DocumentInfo:");
                result.AppendLine($"    Cabinet - {documentInfo.Cabinet}");
                result.AppendLine($"    CreatedBy - {documentInfo.CreatedBy}");
                result.AppendLine($"    FileName - {documentInfo.FileName}");
                result.AppendLine($"    Identifier - {documentInfo.Identifier}");
                result.AppendLine($"    LastModified - {documentInfo.LastModified}");
                result.AppendLine($"    Version - {documentInfo.Version}");
                result.AppendLine($"    IsOfficialVersion - {documentInfo.IsOfficialVersion}");

                return result.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes IDocumentInfoCollection object to a string
        /// </summary>
        /// <param name="documentInfoCollection">IDocumentInfoCollection object</param>
        /// <returns>Returned string</returns>
        public static string InfoCollectionToString(this IDocumentInfoCollection documentInfoCollection)
        {
            if (documentInfoCollection != null)
            {
                var result = new StringBuilder();

                result.AppendLine("DocumentInfo collection:");

                // Indexes from zero up to Count minus one; an empty collection yields only the
                // header line.
                for (int i = 0; i < documentInfoCollection.Count; i++)
                {
                    // Each entry ends with a line break from its own AppendLine calls, so Append
                    // adds no extra blank line between entries.
                    result.Append(documentInfoCollection[i].InfoToString());
                }

                return result.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Provides a converting from integer to ExtensibilityResult enumeration
        /// </summary>
        /// <param name="res">integer value</param>
        /// <returns>returned ExtensibilityResult value</returns>
        public static ExtensibilityResult Result(this int res)
        {
            try
            {
                // Casting an int to an enum never throws, even for a value with no named member;
                // such a value is returned as is, so the Error fallback is not reached by the cast
                // itself.
                return (ExtensibilityResult)res;
            }
            catch
            {
                return ExtensibilityResult.Error;
            }
        }
    }
}
