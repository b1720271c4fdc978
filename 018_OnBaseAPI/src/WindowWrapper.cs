/*
 * Wraps a raw window handle so it can be passed where WinForms expects an IWin32Window.
 */
using System;

namespace OnBaseAPI
{
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        public IntPtr Handle { get; private set; }

        public WindowWrapper(IntPtr ip)
        {
            Handle = ip;
        }
    }
}
