/*
 * Shows an error dialog with the system error icon, converted from a GDI bitmap into a WPF
 * BitmapSource; ErrorViewModel carries the title, message and details.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace OnBaseAPI
{
    /// <summary>
    /// Interaction logic for ErrorView.xaml
    /// </summary>
    public partial class ErrorView : ViewBase
    {
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool DeleteObject(IntPtr hObject);

        public static string ViewId { get { return "ErrorView"; } }
        public override string UniqViewId { get { return ViewId; } }

        public ErrorView()
        {
            // GetHbitmap returns a GDI handle that the managed bitmap does not free, so it is
            // deleted once the WPF copy has been made from it.
            IntPtr gdiError = SystemIcons.Error.ToBitmap().GetHbitmap();
            BitmapSource icon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(gdiError, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(gdiError);

            InitializeComponent();
            ErrorIcon.Source = icon;
        }
    }
    public class ErrorViewModel : ViewModelBase
    {
        public string DialogTitle { get; set; }
        public string ErrorMessage { get; set; }
        public string Details { get; set; }
    }
}
