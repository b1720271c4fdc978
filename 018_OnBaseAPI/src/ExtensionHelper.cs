/*
 * Holds one shared list of twelve sets of file extensions, each set grouping extensions that are
 * treated as related. Entries are lowercase and have no leading dot.
 */
using System;
using System.Collections.Generic;

namespace OnBaseAPI
{
    public static class ExtensionHelper
    {
        /// <summary>
        /// HashSet uses the default case-sensitive string comparer, so a lookup must pass a
        /// lowercase extension without the dot, such as "jpg" and not ".JPG". The list is a public
        /// static field, so every caller reads and can change the same instance.
        /// </summary>
        public static List<HashSet<String>> RelatedExtensions = new List<HashSet<String>>
            {
                new HashSet<String> { "aif", "aifc", "aiff", "asf", "asx", "au", "avi", "ivf", "m1v" },
                    new HashSet<String> { "mid", "midi", "rmi" },
                new HashSet<String> { "mov", "movie", "mp2", "mp2v", "mp3", "mp4", "mpa", "mpe", "mpeg",
                    "mpg", "mpr", "mpv2", "qt", "wm", "wma", "wmv", "wmx", "wvx", "wax" },
                new HashSet<String> { "snd", "wav", "wave" },
                new HashSet<String> { "bmp", "dcx", "dib", "ico", "img", "jbg", "jfif", "jfx", "jpe",
                    "jpeg", "jpg", "gfi", "gfx", "gif", "gim", "gix", "gna", "gnx", "gwx", "gwz", "pct",
                    "pic", "pict", "png", "pnt", "pntg", "psd", "svg", "svgz" },
                new HashSet<String> { "tif", "tiff", "xbm", "wif", "xif" },
                new HashSet<String> { "doc", "dot", "docx", "dotx", "docm", "dotm", "dochtml" },
                new HashSet<String> { "csv", "dif", "slk", "xla", "xlam", "xlb", "xlc", "xld", "xlk", "xll",
                    "xlm", "xls", "xlsb", "xlsm", "xlshtml", "xlsx", "xlt", "xlthtml", "xltm", "xltx", "xlv", "xlw", "wbk" },
                new HashSet<String> { "pot", "pothtml", "potm", "potx", "ppa", "ppam", "pps", "ppsm", "ppsx",
                                      "ppt", "ppthtml", "pptm", "pptx", "pwz" },
                new HashSet<String> { "htm", "htt", "htw", "htx", "html", "mht", "mhtml", "stm", "url" },
                new HashSet<String> { "xml", "xsl" },
                new HashSet<String> { "pdf", "fdf", "pdfa", "pdfe", "pdfx", "pdx", "rmf", "xdp", "xfd", "xfdf" }
            };
    }


}
