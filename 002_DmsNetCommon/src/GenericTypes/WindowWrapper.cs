using System;
using System.Windows.Forms;

namespace DmsNetCommon.GenericTypes
{
    /// <summary>
    /// Helper class to wrap the handle of a non-WinForm window like WPF Window into a WinForms IWin32Window
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr ip) 
        {
            Handle = ip;
        }
        public IntPtr Handle { get; private set; }

        /// <summary>
        /// A zero handle means no window is wrapped, so callers can test this before using the
        /// wrapper as an owner.
        /// </summary>
        public bool HasHandle
        {
          get { return Handle != IntPtr.Zero; }
        }

    }
}
