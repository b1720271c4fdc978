namespace DmsNetCommon
{
    /// <summary>
    /// An INI file read by key and section, as the connectors ask for it; a missing key gives "".
    /// </summary>
    public class IniFile : IniParser
    {
        public IniFile(string fileName) : base(fileName)
        {
        }

        public string Read(string key, string section)
        {
            return GetValue(section, key);
        }
    }
}
