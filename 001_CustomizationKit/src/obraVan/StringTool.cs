/*
 * String helpers for install paths and command lines: normalizing folder paths that may start with
 * a bracketed variable, collapsing repeated spaces, screening paths, joining items with commas and
 * testing for digits only.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace obraVan
{
    internal class StringTool
    {
        private static readonly Regex _regex = new Regex(@"[^0-9]+");

        /// <summary>
        /// Strips one leading backslash, ends plain paths with a backslash and drops any backslash
        /// right after ]. For example, [A]\sub becomes [A]\sub\ and then [A]sub\, while [MYSHARED]\
        /// becomes [MYSHARED] and "" stays "".
        /// </summary>
        public static string CleanPath(string path)
        {
            // eliminating starting seperator for adding new folder
            if (path.StartsWith("\\"))
                path = path.Substring(1);

            // remove if it follows after a variable such as [MYSHARED]
            if (path.EndsWith("]\\"))
                path = path.Replace("]\\", "]");

            // add if does not end with the file directory seperator
            if (!path.EndsWith("]") && (!path.EndsWith("\\")) && path != "")
                path = path + "\\";

            // clean a special case
            if (!path.EndsWith("]"))
                path = path.Replace("]\\", "]");
                
            return path;
        }

        public static string CleanCmdLine(string param)
        {
            param = RemoveMultiSpaces(param);
            param = param.Trim();

            return param;
        }

        public static string RemoveMultiSpaces(string param)
        {
            // Repeats the replace until no double space is left; e.g. four spaces halve to two and
            // then to one.
            while (param.Contains("  "))
                param = param.Replace("  ", " ");

            return param;
        }

        public static bool IsValidPath(string path)
        {
            if (path == "")
            {
                return false;
            }
            else
            {
                if (path.IndexOfAny(Path.GetInvalidPathChars()) != -1)
                    return false;
            }
            return true;
        }

        public static string AddToListing(string list, string newText)
        {
            if (list == "")
                return newText;
            else
                return string.Format("{0}, {1}", list, newText);
        }

        /// <summary>
        /// Returns true when the text has no run of non-digits, so "" also counts as a number while
        /// "-5" and "1.5" do not.
        /// </summary>
        public static bool IsNumber(string text)
        {
            return !_regex.IsMatch(text);
        }
    }
}
