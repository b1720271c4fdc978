/*
 * Turns raw values into display strings: byte counts become comma-grouped numbers with a unit
 * label from the resources, MIME types become short file-kind names, string lists become one
 * joined string, and digits become native digits under a right-to-left UI. Size stores only the
 * byte count. Each larger unit is derived on every read by dividing the unit below by 1000 and
 * rounding. AutoFormat and ComplexFormat choose among the FormatIn* strings built on those values.
 * The other nested classes are independent and share no state.
 */
using System;
using System.Text;
using System.Globalization;
using DmsNetCommon.Properties;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DmsNetCommon
{
    public class DisplayFormat
    {
        public class Size
        {
            private ulong SizeInBytes { get; set; }

            /// <summary>
            /// Units are decimal: a kilobyte here is 1000 bytes, not 1024.
            /// </summary>
            private const ulong multiplier = 1000;
            /// <summary>
            /// Each unit is rounded from the already rounded unit below it, and Math.Round rounds
            /// halves to even. For example, 1,499,500 bytes gives 1500 KB (1499.5 rounds to 1500)
            /// and then 2 MB, while dividing by 1,000,000 directly would round to 1.
            /// </summary>
            private ulong SizeInTBytes { get { return Convert.ToUInt64(Math.Round(this.SizeInGBytes / (double)multiplier, 0)); } }
            private ulong SizeInKBytes { get { return Convert.ToUInt64(Math.Round(this.SizeInBytes / (double)multiplier, 0)); } }
            private ulong SizeInMBytes { get { return Convert.ToUInt64(Math.Round(this.SizeInKBytes / (double)multiplier, 0)); } }
            private ulong SizeInGBytes { get { return Convert.ToUInt64(Math.Round(this.SizeInMBytes / (double)multiplier, 0)); } }

            private const string separator = ",";

            public Size(ulong sizeInBytes)
            {
                SizeInBytes = sizeInBytes;
            }

            public string FormatInBytes
            {
                get { return FormatIn(Convert.ToString(SizeInBytes), Resources.SIZE_BYTES); }
            }
            public string FormatInKiloBytes
            {
                get { return FormatIn(Convert.ToString(SizeInKBytes), Resources.SIZE_KB); }
            }
            public string FormatInMegaBytes
            {
                get { return FormatIn(Convert.ToString(SizeInMBytes), Resources.SIZE_MB); }
            }
            public string FormatInGigaBytes
            {
                get { return FormatIn(Convert.ToString(SizeInGBytes), Resources.SIZE_GB); }
            }
            public string FormatInTerraBytes
            {
                get { return FormatIn(Convert.ToString(SizeInTBytes), Resources.SIZE_TB); }
            }
            /// <summary>
            /// Returns the first unit, from KB upward, whose value is 1 to 999. Terabytes have no
            /// upper bound. Sizes up to 500 bytes round to 0 KB and fall through to bytes. For
            /// example, 1,234,567 bytes is 1235 KB, which is too big, and 1 MB, so the MB string is
            /// returned. Likewise, 999,600 bytes rounds to 1000 KB and is shown as 1 MB.
            /// </summary>
            public string AutoFormat
            {
                get
                {
                    if (SizeInKBytes > (ulong)0 && SizeInKBytes < multiplier) return FormatInKiloBytes;
                    else if (SizeInMBytes > (ulong)0 && SizeInMBytes < multiplier) return FormatInMegaBytes;
                    else if (SizeInGBytes > (ulong)0 && SizeInGBytes < multiplier) return FormatInGigaBytes;
                    else if (SizeInTBytes != (ulong)0) return FormatInTerraBytes;
                    else return FormatInBytes;
                }
            }
            public string ComplexFormat
            {
                get {
                    // The strings match when AutoFormat fell through to bytes. Otherwise the
                    // result reads like "1 <MB label> (1,234,567 <bytes label>)".
                    if (FormatInBytes == AutoFormat) return FormatInBytes;
                    else
                    {
                        String complex = AutoFormat + " (" + FormatInBytes + ")";
                        return complex;
                    }
                }
            }

            private string FormatIn(string size, string metric)
            {
                StringBuilder bytesizeStr = new StringBuilder(Format(size));
                bytesizeStr.Append(" " + metric);
                return bytesizeStr.ToString();
            }

            /// <summary>
            /// Walks the digits from the right, prepending each one and a comma after every third
            /// digit unless that digit is the first character. So "1234567" becomes "1,234,567" and
            /// "123" stays "123". The comma is fixed and ignores the current culture.
            /// </summary>
            private string Format(string unformatedSize)
            {
                StringBuilder strBuilder = new StringBuilder();
                int counter = 0;
                for (int i = unformatedSize.Length - 1; i >= 0; i--)
                {
                    strBuilder.Insert(0, unformatedSize[i]);
                    counter++;

                    if ((counter % 3) == 0 && i > 0)
                        strBuilder.Insert(0, separator);
                }
                return strBuilder.ToString();
            }
        } //--Size Class

        /// <summary>
        /// Maps a MIME type to a fixed English label by prefix, trying the image, video, audio and
        /// text families before the listed application types. Anything else, including an empty
        /// string, gives "Unknown File". A null value throws at the first StartsWith call.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public class MimeType
        {
            private String _mimetype { get; set; }
            public MimeType(String mimetype)
            {
                _mimetype = mimetype;
            }

            public String DisplayText
            {
                get
                {
                    if (_mimetype.StartsWith("image/"))
                        return "Image File";
                    else if (_mimetype.StartsWith("video/"))
                        return "Video File";
                    else if (_mimetype.StartsWith("audio/"))
                        return "Audio File";
                    else if (_mimetype.StartsWith("text/"))
                        return "Text File";
                    else
                    {
                        if (_mimetype.StartsWith("application/vnd.ms-excel"))
                            return "Excel File";
                        else if (_mimetype.StartsWith("application/vnd.ms-word"))
                            return "Word File";
                        else if (_mimetype.StartsWith("application/vnd.ms-powerpoint"))
                            return "PowerPoint File";
                        else if (_mimetype.StartsWith("application/pdf"))
                            return "PDF File";
                        else if (_mimetype.StartsWith("application/ppdf"))
                            return "PDF File";
                        else if (_mimetype.StartsWith("application/rtf"))
                            return "RTF File";
                        else if (_mimetype.StartsWith("application/json"))
                            return "JSON File";
                        else if (_mimetype.StartsWith("application/xml"))
                            return "XML File";
                        else if (_mimetype.StartsWith("application/vnd.google-apps.shortcut"))
                            return "Shortcut";
                        else if (_mimetype.StartsWith("application/vnd.google-apps.folder"))
                            return "Folder";
                    }
                    return "Unknown File";
                }
            }
        }//--MimeType class

        public class PropertyLists
        {
            private const string DefaultSeparator = ", ";
            /// <summary>
            /// Puts the separator between items but not after the last one, and adds "\n" after
            /// each separator when bAddNewLine is set. An empty or null separator becomes ", ". For
            /// example, ["a","b","c"] with no separator and bAddNewLine gives "a, \nb, \nc".
            /// </summary>
            public static string FormatList(List<string> list, string separator, bool bAddNewLine)
            {
                StringBuilder strBuilder = new StringBuilder();

                if (string.IsNullOrEmpty(separator))
                    separator = DefaultSeparator;

                // A null list makes the foreach throw. The empty catch swallows it, so an empty
                // string is returned.
                try
                {
                    int idx = 1;
                    foreach (string item in list)
                    {
                        strBuilder.Append(item);
                        if (idx < list.Count)
                        {
                            strBuilder.Append(separator);
                            if (bAddNewLine) strBuilder.Append("\n");
                        }
                        idx++;
                    }
                }
                catch { }

                return strBuilder.ToString();
            }
        }//--PropertyLists Class

        public class Numerals
        {
            public static string PrintNumerals(String str)
            {
                // Only under a right-to-left UI culture, each Unicode decimal digit is replaced by
                // the fa-IR native digit of the same numeric value, whichever RTL culture is
                // active. Other characters, and all text under other cultures, pass through
                // unchanged.
                if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                {
                    string[] numbers = CultureInfo.GetCultureInfo("fa-IR").NumberFormat.NativeDigits;
                    var sb = new System.Text.StringBuilder();
                    string text = str;
                    for (int i = 0; i < text.Length; i++)
                    {
                        char c = text[i];
                        if (char.IsDigit(c))
                            sb.Append(numbers[(int)char.GetNumericValue(c)]);
                        else
                            sb.Append(c);
                    }
                    return sb.ToString();
                }
                else
                    return str;
            }
        }
    }
}
