/*
 * Sets, reads and clears the read-only attribute of an existing file without changing its other
 * attributes. Each method throws ArgumentNullException for a null or empty path. It throws
 * ArgumentException, with "filepath" as the message, when File.Exists is false, which also rejects
 * directories.
 */
using System;
using System.IO;

namespace DmsNetCommon
{
    public class file_attributes
    {
        public static void set_read_only(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
                throw new ArgumentNullException("filepath");
            if (!File.Exists(filepath))
                throw new ArgumentException("filepath");

            FileAttributes attributes = File.GetAttributes(@filepath);

            File.SetAttributes(@filepath, attributes | FileAttributes.ReadOnly);
        }

        public static bool get_read_only(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
                throw new ArgumentNullException("filepath");
            if (!File.Exists(filepath))
                throw new ArgumentException("filepath");

            FileAttributes attributes = File.GetAttributes(@filepath);

            return (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }

        public static void set_read_write(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
                throw new ArgumentNullException("filepath");
            if (!File.Exists(filepath))
                throw new ArgumentException("filepath");

            FileAttributes attributes = File.GetAttributes(@filepath);

            // Attributes are written back only when the flag is set, so a file that is already
            // writable is left untouched.
            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                attributes = attributes & ~FileAttributes.ReadOnly;
                File.SetAttributes(@filepath, attributes);
            }
        }
    }
}
