using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Media;

namespace OnBaseAPI
{
    /// <summary>
    /// Maintains a icon cache to get the Windows icon for a specific FileType.
    /// </summary>
    public class IconCache
    {
        Dictionary<FileType, BitmapSource> cache;

        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Initialize a empty cache.
        /// </summary>
        public IconCache()
        {
            cache = new Dictionary<FileType, BitmapSource>();
        }

        /// <summary>
        /// Get the Windows icon associated with the file type.
        /// </summary>
        public ImageSource GetIcon(FileType ft)
        {
            // ft must not be null, since Dictionary throws on a null key and this check is outside
            // the try.
            if (cache.ContainsKey(ft))
            {
                return cache[ft];
            }

            string ext = ft.Extension; // ft.Extension returns "???" on some OnBase installations for images. Use bmp in that case.

            if (ft.IsImage && ft.Extension == "???")
            {
                ext = "bmp";
            }

            // Windows may not be interested in strange chars.
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                ext = ext.Replace(c, '_');
            }
                       

            // Any failure returns null and caches nothing, so the next call for the same type
            // tries again.
            try
            {
                // create a temp file, extract icon for this file and remove file
                string tempFile = Path.GetTempPath() + Guid.NewGuid().ToString() + "." + ext;

                // ExtractAssociatedIcon needs an existing file. The GUID name avoids clashing with
                // other files in the temp folder, and the handle is closed so the file can be
                // deleted.
                File.Create(tempFile).Close();                
                
                Icon icon = Icon.ExtractAssociatedIcon(tempFile);
                
                File.Delete(tempFile);
                                

                IntPtr gdiBmp = icon.ToBitmap().GetHbitmap();
                BitmapSource icon2 = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(gdiBmp, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                // The bitmap source holds its own copy, so the GDI handle is freed here.
                DeleteObject(gdiBmp);

                icon.Dispose();

                cache.Add(ft, icon2);

                return icon2;
            }
            catch
            {

            }

            return null;
        }

    }
}
