/*
 * Clears the read-only flag on an existing file but keeps its other attributes. A missing file is
 * left alone, and any error from reading or setting attributes is swallowed.
 */
using System.IO;

namespace obraVan
{
    class FileTool
    {
        // ref : https://stackoverflow.com/questions/10199219/is-there-anything-wrong-with-this-code-turning-off-read-only-attribute-from-a-f
        public static void RemoveReadOnly(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    FileAttributes attributes = File.GetAttributes(file);
                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        attributes &= ~FileAttributes.ReadOnly;
                        File.SetAttributes(file, attributes);
                    }
                }
            }
            catch { }
        }
    }
}
