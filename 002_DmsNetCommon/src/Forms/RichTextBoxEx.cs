using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DmsNetCommon.Forms
{
    /// <summary>
    /// A RichTextBox that uses the RichEdit 5.0 window class from msftedit.dll when that library
    /// loads, and otherwise keeps the base class name.
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams prams = base.CreateParams;
                // Runs on every read of CreateParams.
                if (LoadLibrary("msftedit.dll") != IntPtr.Zero)
                {
                    prams.ClassName = "RICHEDIT50W";
                }
                return prams;
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr LoadLibrary(string dllName);
    }
}
