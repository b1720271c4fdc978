/*
 * Supplies the API with three host-side services: view settings kept as strings in the current
 * user's registry, page previews read from the files the API returns for a document, and error
 * display in the ErrorView dialog. The persist manager writes each typed value as an
 * invariant-culture string and parses it back, falling back to the caller's default. The preview
 * generator works on the first revision and its first file type, and reads the page list again on
 * every call. Its async variant does that work on a background thread and reports back through the
 * caller's dispatcher.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;

namespace OnBaseAPI
{
    /// <summary>
    /// Keeps view settings as values under HKEY_CURRENT_USER\keyPath.
    /// </summary>
    public class RegistryPersistManager : IPersistManager
    {
        /// <summary>
        /// A path relative to HKEY_CURRENT_USER; the key is opened again for each read and write
        /// instead of being held open.
        /// </summary>
        private readonly string keyPath;

        public RegistryPersistManager(string keyPath)
        {
            this.keyPath = keyPath;
        }

        private string Get(string id)
        {
            // OpenSubKey gives null when the key is missing, and a value that isn't a string
            // becomes null through the cast, so the typed getters fall back to their defaults.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                return key == null ? null : key.GetValue(id) as string;
            }
        }

        private void Set(string id, string value)
        {
            // CreateSubKey opens the key for writing or creates the whole path, so the first Set
            // works on a fresh profile.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                key.SetValue(id, value);
            }
        }

        public int GetInt(string id, int def)
        {
            int v;
            // A missing or non-integer value gives def; a stored "12" gives 12 in any locale,
            // because parsing uses the invariant culture.
            return int.TryParse(Get(id), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        public void SetInt(string id, int value) { Set(id, value.ToString(CultureInfo.InvariantCulture)); }

        public double GetDouble(string id, double def)
        {
            double v;
            return double.TryParse(Get(id), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        /// <summary>
        /// The "R" round-trip format with the invariant culture writes a text that GetDouble parses
        /// back to the same double, always with '.' as the separator.
        /// </summary>
        public void SetDouble(string id, double value) { Set(id, value.ToString("R", CultureInfo.InvariantCulture)); }

        /// <summary>
        /// Only a missing value gives def; a stored empty string is returned as it is.
        /// </summary>
        public string GetString(string id, string def) { return Get(id) ?? def; }

        public void SetString(string id, string value) { Set(id, value); }
    }

    /// <summary>
    /// Previews the pages of a document's latest revision; image pages become images, other
    /// files have no preview (null).
    /// </summary>
    public class PreviewGenerator : IPreviewGenerator
    {
        private readonly OnBaseApi onBase;

        public PreviewGenerator(OnBaseApi api)
        {
            onBase = api;
        }

        public void Init() { }
        public void Cleanup() { }
        public void Close() { }

        private System.Collections.Generic.List<string> Pages(Document doc, out FileType ft)
        {
            // Only the first revision and its first file type are used; with no revision or no
            // file type the list is empty, so the page count is 0.
            Revision rev = doc.Revisions.FirstOrDefault();
            ft = rev == null ? null : rev.ftList.FirstOrDefault();
            return ft == null ? new System.Collections.Generic.List<string>() : onBase.GetPages(doc, rev, ft);
        }

        public int GetPageCount(Document doc)
        {
            FileType ft;
            return Pages(doc, out ft).Count;
        }

        public ImageSource GetPageImage(Document doc, int pageNum, out int pageCount)
        {
            FileType ft;
            var pages = Pages(doc, out ft);
            pageCount = pages.Count;
            // pageCount is set before this check, so a non-image file type or an out-of-range page
            // still reports the count; with 3 pages, pageNum 3 gives null and pageCount 3.
            if (ft == null || !ft.IsImage || pageNum < 0 || pageNum >= pages.Count)
                return null;
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            // OnLoad reads the whole file during EndInit, so the file isn't held open afterwards;
            // Freeze lets the image be used on a thread other than the one that built it, which
            // the async path needs.
            img.CacheOption = BitmapCacheOption.OnLoad;
            // Each page entry is taken as an absolute path or URI.
            img.UriSource = new Uri(pages[pageNum]);
            img.EndInit();
            img.Freeze();
            return img;
        }

        public void GetPageImageAsync(Document doc, int pageNum, SetImageSourceDelegate callback, Dispatcher dispatcher)
        {
            // Each request gets its own background thread, so a pending preview doesn't keep the
            // process alive.
            new Thread(() =>
            {
                int count = 0;
                ImageSource img = null;
                string ext = null;
                try
                {
                    img = GetPageImage(doc, pageNum, out count);
                    // The extension of the first entry in LatestRevisionFileTypeIDs; null when
                    // that list is null or empty.
                    ext = doc.LatestRevisionFileTypeIDs == null ? null : doc.LatestRevisionFileTypeIDs.Select(f => f.Extension).FirstOrDefault();
                }
                catch
                {
                }
                // The callback runs on the dispatcher even after an exception, with a null image
                // and a count of 0 if the page list couldn't be read; the argument order must
                // match SetImageSourceDelegate.
                dispatcher.BeginInvoke(callback, doc, img, ext, pageNum, count);
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>
    /// Shows errors in the ErrorView dialog over the host window.
    /// </summary>
    public class ErrorViewHandler : IErrorHandler
    {
        private readonly IntPtr owner;

        public ErrorViewHandler(IntPtr owner)
        {
            this.owner = owner;
        }

        public void ShowError(string message, object error)
        {
            // A null error gives empty details; otherwise its ToString text is shown, which for an
            // exception includes the stack trace.
            ErrorViewModel vm = new ErrorViewModel { DialogTitle = Properties.Resources.Details, ErrorMessage = message, Details = error == null ? "" : error.ToString() };
            ErrorView view = new ErrorView { Title = vm.DialogTitle };
            view.Show(owner, vm);
        }
    }
}
