using System;
using System.Windows.Forms;

namespace tordeVan
{
    /// <summary>
    ///  HWND wrapper class for WPF Window to use as Owner of Message Boxes and Forms
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr ip)
        {
            // The handle is only stored; no check is made that it refers to a live window.
            Handle = ip;
        }

        public IntPtr Handle { get; private set; }
    }
}
