/*
 * Both methods build a "file:stream" path, open it through CreateFileW, and wrap the
 * SafeFileHandle they get in a FileStream so the usual stream classes do the byte work. The text
 * is UTF-8 in both directions, and a failed open is reported only through the return value.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace tordeVan
{
    /// <summary>
    /// Reads and writes a named NTFS alternate data stream of a file ("file:stream"), where
    /// weldaVo Work keeps a downloaded document's profile. Where the file system has no streams the
    /// stream can't be opened: writing gives false and reading gives an empty string.
    /// </summary>
    public class AlternateStreamHandler
    {
        public static class PInvokeWin32Api
        {
            /// <summary>
            /// Win32 access, share and creation-disposition flag values passed to CreateFileW.
            /// </summary>
            private const uint GENERIC_READ = 0x80000000;
            private const uint GENERIC_WRITE = 0x40000000;
            private const uint FILE_SHARE_READ = 0x00000001;
            private const uint CREATE_ALWAYS = 2;
            private const uint OPEN_EXISTING = 3;

            /// <summary>
            /// SetLastError keeps the Win32 error available to Marshal.GetLastWin32Error after an
            /// invalid handle, though these methods only test IsInvalid.
            /// </summary>
            [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            private static extern SafeFileHandle CreateFileW(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
                uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

            public static bool WriteAlternateStream(string fileName, string streamName, string content)
            {
                // CREATE_ALWAYS makes or truncates the stream, so older content longer than the
                // new text doesn't linger. Share mode 0 keeps others from opening it while it is
                // written.
                using (SafeFileHandle handle = CreateFileW(fileName + ":" + streamName, GENERIC_WRITE, 0, IntPtr.Zero, CREATE_ALWAYS, 0, IntPtr.Zero))
                {
                    if (handle.IsInvalid)
                    {
                        return false;
                    }
                    using (var stream = new FileStream(handle, FileAccess.Write))
                    {
                        // Encoding.UTF8.GetBytes adds no byte order mark, so the stream holds just
                        // the text's bytes, and an empty content leaves an empty stream.
                        byte[] bytes = Encoding.UTF8.GetBytes(content);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    return true;
                }
            }

            public static string ReadAlternateStream(string fileName, string streamName)
            {
                // OPEN_EXISTING fails on a missing stream instead of making one. That way a file
                // that never had the stream reads the same as an empty stream. FILE_SHARE_READ
                // lets other readers open it at the same time.
                using (SafeFileHandle handle = CreateFileW(fileName + ":" + streamName, GENERIC_READ, FILE_SHARE_READ, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero))
                {
                    if (handle.IsInvalid)
                    {
                        return string.Empty;
                    }
                    // StreamReader also skips a leading byte order mark if the stream has one.
                    using (var reader = new StreamReader(new FileStream(handle, FileAccess.Read), Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}
