/*
 * Wraps MessageBox.Show in three overloads. Each adds right-to-left reading and right alignment
 * when the current UI culture is right-to-left, and passes no options otherwise.
 */
using System.Windows.Forms;
using System.Globalization;

namespace DmsNetCommon
{
    /// <summary>
    /// Defines a wrapper class for the MessageBox
    /// and handles Right-To-Left display of a Message Box
    /// </summary>
    public class MUI_MessageBox
    {
        public static System.Windows.Forms.DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton = MessageBoxDefaultButton.Button1)
        {
            // The literal 0 converts to an empty MessageBoxOptions, so left-to-right cultures get
            // the platform defaults.
            var options = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0;
            return MessageBox.Show(owner, text, caption, buttons, icon, defButton, options);
        }
        /// <summary>
        /// Same as the first overload but always shows no icon.
        /// </summary>
        public static System.Windows.Forms.DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defButton = MessageBoxDefaultButton.Button1)
        {
            var options = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0;
            return MessageBox.Show(owner, text, caption, buttons, MessageBoxIcon.None, defButton, options);
        }
        /// <summary>
        /// Has no owner window; the icon and the default button are optional.
        /// </summary>
        public static System.Windows.Forms.DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defButton = MessageBoxDefaultButton.Button1)
        {
            var options = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0;
            return MessageBox.Show(text, caption, buttons, icon, defButton, options);

        }
    }
}
