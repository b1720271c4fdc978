/*
 * Static helpers for file names: appending a trailing backslash, replacing unwanted characters
 * with '_', and testing names against the reserved characters and device names listed below.
 */
using System;

using System.IO;

namespace DmsNetCommon
{
    public class path_helper
    {
        public static string ensure_separator_at_end(string filename)
        {
            // Null or empty input is returned as is. An existing '\' or '/' at the end is kept, so
            // "C:\docs" becomes "C:\docs\" and "C:/docs/" is unchanged.
            if (string.IsNullOrEmpty(filename))
                return filename;
            int i = filename.Length - 1;
            if (filename[i] == '\\' || filename[i] == '/')
                return filename;
            return filename + "\\";
        }

		public static char ReplaceCharacter { get { return '_'; } }
        public static char Comma { get { return ','; } }
        public static char Hash { get { return '#'; } }

        public static string replace_invalid_chars(string filename)
		{
			if (string.IsNullOrEmpty(filename))
				return filename;
            
            // Splitting on a set of characters and joining with '_' replaces each occurrence one
            // for one. So "a:b,c#d" becomes "a_b_c_d" and "a::b" becomes "a__b".
            var replaced = string.Join(ReplaceCharacter.ToString(), filename.Split(Path.GetInvalidFileNameChars()));
            replaced = string.Join(ReplaceCharacter.ToString(), replaced.Split(Path.GetInvalidPathChars()));
            replaced = string.Join(ReplaceCharacter.ToString(), replaced.Split(Comma));
            replaced = string.Join(ReplaceCharacter.ToString(), replaced.Split(Hash));

            return replaced;
		}

        public static bool has_invalid_char_in_file_name(string filename)
        {
            // Only the eight characters in reserved_characters are checked, so a name containing
            // '*' or ',' returns false. Null or whitespace also returns false.
            if (!string.IsNullOrWhiteSpace(filename))
            {
                foreach (var invalid_character in reserved_characters)
                    if (filename.Contains(invalid_character))
                        return true;

                return false;
            }
            else
                return false;
        }

        private static string[] reserved_characters = { @"\", "/", ":", "?", @"""", "<", ">", "|" };
        private static string[] reserved_words = { "con", "prn", "aux", "nul", "com1", "com2", "com3", "com4", "com5", "com6", "com7", "com8", "com9", "lpt1", "lpt2", "lpt3", "lpt4", "lpt5", "lpt6", "lpt7", "lpt8", "lpt9" };

        public static bool is_reserved_file_name(string path)
        {
            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    var nameWithoutExtension = "";
                    int index;
                    // Everything before the last '.' is compared case-sensitively against the
                    // lowercase device names. So "con.txt" is reserved, but "CON.txt",
                    // "con.tar.gz" and "C:\dir\con.txt" are not.
                    if ((index = path.LastIndexOf('.')) == -1)
                        nameWithoutExtension = path;
                    else
                        nameWithoutExtension = path.Substring(0, index);

                    foreach (var reservedName in reserved_words)
                        if (reservedName == nameWithoutExtension)
                            return true;


                }
                catch
                {
                    // An exception during the check counts as reserved.
                    return true;
                }

                return false;
            }
            else
                return false;
        }

    }
}
