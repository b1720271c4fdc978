/*
 * Reads INI-style text into a dictionary keyed by the lowercased "[section]key", so lookups ignore
 * the case of section and key while values keep their case. The constructor parses the file if it
 * exists and otherwise leaves the dictionary empty. GetValue adds the brackets when needed and
 * falls back to a default.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace DmsNetCommon
{
    public class IniParser
    {
        private string CommentDelimiter = "//";
        Dictionary<string, string> dictionary = new Dictionary<string, string>();

        public IniParser(string fileName)
        {
            if (File.Exists(fileName))
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    this.Parse(reader);
                }
            }
 	    }

        public void Parse(TextReader tr)
        {
            string l;
            string section = "";
            // Lines are trimmed. Blank lines and lines starting with "//" are skipped, and lines
            // that are neither a header nor contain '=' are ignored. Keys that come before any
            // header go under the empty section and are found with section "".
            while ((l = tr.ReadLine()) != null)
            {
                l = l.Trim();

                if (l.Length == 0) { continue; }

                if (!string.IsNullOrEmpty(this.CommentDelimiter) &&
                        l.StartsWith(this.CommentDelimiter)) { continue; }

                if (l.StartsWith("[") && l.Contains("]"))
                {
                    int idx = l.IndexOf(']');
                    // The header text runs to the first ']' and is trimmed, so "[ Main ] x" sets
                    // section "Main".
                    section = l.Substring(1, idx-1).Trim();
                }
                else if (l.Contains("="))
                {
                    // Splits at the first '=', so "a=b=c" gives key "a" and value "b=c".
                    int idx = l.IndexOf('=');
                    string key = l.Substring(0, idx).Trim();
                    string val = l.Substring(idx + 1).Trim();

                    string key2 = string.Format("[{0}]{1}", section, key).ToLower();
                    if (dictionary.ContainsKey(key2))
                    {
                        // A repeated key does not overwrite the first. The second one is stored as
                        // "[s]key~2" and the third as "[s]key~3", because idx is incremented
                        // before its first use.
                        idx = 1;
                        for (; ; )
                        {
                            string keyC = string.Format("{0}~{1}", key2, idx = idx + 1);

                            if (!dictionary.ContainsKey(keyC))
                            {
                                dictionary.Add(keyC, val);
                                break;
                            }
                        }
                    }

                    else
                    {
                        dictionary.Add(key2, val);
                    }
                }
            }
        }

        protected bool TryGetValue(string section, string key, out string value)
        {
            string s;
            // The section may be passed as "[s]" or "s". The key is appended exactly as given.
            if (section.StartsWith("["))
                s = string.Format("{0}{1}", section, key);
            else
                s = string.Format("[{0}]{1}", section, key);
            return this.dictionary.TryGetValue(s.ToLower(), out value);
        }

        public string GetValue(string section, string key, string defaultValue = "")
        {
            string val;
            if(!TryGetValue(section, key, out val))
              return defaultValue;
            return val;
        }
    }
}
