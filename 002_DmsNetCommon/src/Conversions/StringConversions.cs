using System;
using System.Text;

namespace DmsNetCommon.Conversions
{
    /// <summary>
    /// String conversion tests ..
    /// </summary>
    public static class StringConversions
    {
        /// <summary>
        /// Gets a unicode conform system string as string that is still unicode conform for RTF (native RTF functionality works on "\u1193?" not as UTF-s).
        /// </summary>
        /// <param name="s">The source string.</param>
        /// <returns>The unicode  conform RTF string.</returns>
        public static string GetRtfUnicodeEscapedString(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            // Characters are UTF-16 units, so a surrogate pair is written as two escapes.
            foreach (char c in s)
            {
                if (c <= 0x7f)
                    sb.Append(c);
                else
                    sb.Append("\\u" + Convert.ToUInt32(c) + "?");
            }
            return sb.ToString();
        }
    }
}
