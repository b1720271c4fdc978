using System;
using System.Diagnostics;
using System.IO;
using DmsNetCommon;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace tordeVan;

internal class PRF_handler
{
    protected TraceSource_decorated log_;

    private const int LogID = 1;

    public PRF_handler(TraceSource_decorated log)
    {
        log_ = log;
    }

    protected prf_content GetInfoFromString(string info)
    {
        if (info.Length > 0)
        {
            prf_content prf_content = new prf_content();
            // Any parse or conversion failure, including a non-numeric version, yields null for
            // the whole profile rather than a partial one.
            try
            {
                JObject jObject = JObject.Parse(info);
                if (jObject != null)
                {
                    if (jObject["doc_profile"] != null)
                    {
                        // A top-level "doc_profile" wrapper is unwrapped, so both wrapped and bare
                        // profiles read the same.
                        jObject = JObject.Parse(((JToken)jObject).SelectToken("doc_profile").ToString());
                    }

                    string text = string.Empty;
                    if (((JToken)jObject).SelectToken("type") != null)
                    {
                        text = ((JToken)jObject).SelectToken("type").ToString();
                        // The match is exact and case-sensitive. Any other type, or a missing
                        // type, leaves is_pdf_ at its default.
                        prf_content.is_pdf_ = text.CompareTo("ACROBAT") == 0 || text.CompareTo("PDF") == 0 || text.CompareTo("NUANCE") == 0;
                    }

                    if (((JToken)jObject).SelectToken("internal_id") != null)
                    {
                        string text2 = ((JToken)jObject).SelectToken("internal_id").ToString();
                        int num = text2.IndexOf(':');
                        if (num > 0)
                        {
                            string text3 = text2.Substring(0, num);
                            prf_content.url_ = new Uri(("https://" + text3).ToLower());
                        }
                    }
                    else if (((JToken)jObject).SelectToken("iwl") != null)
                    {
                        string text4 = ((JToken)jObject).SelectToken("iwl").ToString();
                        int num2 = text4.IndexOf("dms=");
                        int num3 = num2 >= 0 ? text4.IndexOf("&&", num2) : -1;
                        if (num2 > 0 && num3 > 0)
                        {
                            string arg = text4.Substring(num2 + 4, num3 - num2 - 4);
                            prf_content.url_ = new Uri(("https://" + arg).ToLower());
                        }
                    }

                    if (((JToken)jObject).SelectToken("operator") != null)
                    {
                        prf_content.userID_ = ((JToken)jObject).SelectToken("operator").ToString();
                    }

                    if (((JToken)jObject).SelectToken("id") != null)
                    {
                        prf_content.docID_ = ((JToken)jObject).SelectToken("id").ToString();
                    }

                    if (((JToken)jObject).SelectToken("database") != null)
                    {
                        prf_content.libraryID_ = ((JToken)jObject).SelectToken("database").ToString();
                    }

                    if (((JToken)jObject).SelectToken("version") != null)
                    {
                        prf_content.version_ = int.Parse(((JToken)jObject).SelectToken("version").ToString());
                    }

                    if (((JToken)jObject).SelectToken("edit_date") != null)
                    {
                        prf_content.editdate_ = (DateTime)((JToken)jObject).SelectToken("edit_date");
                    }

                    if (((JToken)jObject).SelectToken("name") != null)
                    {
                        prf_content.name_ = ((JToken)jObject).SelectToken("name").ToString();
                    }

                    return prf_content;
                }
            }
            catch
            {
            }
        }

        return null;
    }

    protected System.Collections.Generic.Dictionary<string, string> split_value(string s)
    {
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        // The value is "!"-separated "key:value" pairs. Only the text between the first and second
        // colon is kept, so "session:host:443" stores "host". A repeated key keeps its last value.
        string[] array = s.Split('!');
        foreach (string text in array)
        {
            string[] array2 = text.Split(':');
            if (array2.Length > 1)
            {
                dictionary[array2[0]] = array2[1];
            }
        }

        return dictionary;
    }

    protected prf_content GetPRFInfoFrom_PrfFile(string filename)
    {
        prf_content prf_content = new prf_content();
        IniFile iniFile = new IniFile(filename);
        prf_content.userID_ = iniFile.Read("USERID", "DOCPROF");
        string s = iniFile.Read("DOCID", "DOCPROF");
        System.Collections.Generic.Dictionary<string, string> dictionary = split_value(s);
        if (dictionary.Count == 0)
        {
            return null;
        }

        // session, database and document must all be present. Otherwise the indexer throws
        // KeyNotFoundException to the caller.
        string text = dictionary["session"];
        if (!text.ToLower().StartsWith("https"))
        {
            text = "https://" + text;
        }

        try
        {
            prf_content.url_ = new Uri(text);
        }
        catch (UriFormatException ex)
        {
            log_.TraceEvent(TraceEventType.Error, 1, "UriFormatException exception at GetPRFInfoFrom_PrfFile(\"" + (string.IsNullOrEmpty(text) ? "string.empty" : text) + "\") -> " + ex.Message);
            // Rethrown after logging, so a bad server value never yields a profile without a URL.
            throw;
        }
        catch (ArgumentNullException ex2)
        {
            log_.TraceEvent(TraceEventType.Error, 1, "ArgumentNullException exception at GetPRFInfoFrom_PrfFile(\"" + (string.IsNullOrEmpty(text) ? "string.empty" : text) + "\") -> " + ex2.Message);
            throw;
        }

        prf_content.libraryID_ = dictionary["database"];
        // Commas become dots and the library is prefixed unless already leading: database "LIB"
        // and document "123,1" give "LIB!123.1".
        prf_content.docID_ = dictionary["document"].Replace(",", ".");
        if (!prf_content.docID_.StartsWith(prf_content.libraryID_))
        {
            prf_content.docID_ = prf_content.libraryID_ + "!" + prf_content.docID_;
        }

        string text2 = iniFile.Read("TYPE", "DOCPROF");
        prf_content.is_pdf_ = text2.CompareTo("ACROBAT") == 0 || text2.CompareTo("PDF") == 0 || text2.CompareTo("NUANCE") == 0;
        string[] array = iniFile.Read("EDITDATE", "DOCPROF").Split('/');
        string[] array2 = iniFile.Read("EDITTIME", "DOCPROF").Split(':');
        // EDITDATE is read as month/day/year and EDITTIME as hour:minute:second. The value is
        // taken as local time and stored as UTC. Any other shape leaves editdate_ unset.
        if (array.Length == 3 && array2.Length == 3)
        {
            prf_content.editdate_ = new DateTime(int.Parse(array[2]), int.Parse(array[0]), int.Parse(array[1]), int.Parse(array2[0]), int.Parse(array2[1]), int.Parse(array2[2])).ToUniversalTime();
        }

        prf_content.name_ = iniFile.Read("DESCRIPTION", "DOCPROF");
        // VER must be an integer. Otherwise FormatException propagates.
        prf_content.version_ = int.Parse(iniFile.Read("VER", "DOCPROF"));
        return prf_content;
    }

    public prf_content GetPRFInfo(string localFile)
    {
        if (is_in_recentfolder(localFile))
        {
            // The alternate data stream takes precedence. If it is non-empty, its content alone
            // decides the result, even when it fails to parse and returns null.
            string text = AlternateStreamHandler.PInvokeWin32Api.ReadAlternateStream(localFile, "weldaVo.prf");
            if (text.Length > 0)
            {
                return GetInfoFromString(text);
            }

            // The sidecar name is tried with the extension replaced ("a.docx" to "a.prf"), then
            // with ".prf" appended ("a.docx.prf").
            string filename = Path.ChangeExtension(localFile, ".prf");
            if (!File.Exists(filename))
            {
                filename = localFile + ".prf";
            }

            // The sidecar is parsed as an INI profile first, even if neither candidate file
            // exists. If the DOCID value holds no "key:value" pairs, null comes back and the same
            // file is then tried as JSON below.
            prf_content pRFInfoFrom_PrfFile = GetPRFInfoFrom_PrfFile(filename);
            if (pRFInfoFrom_PrfFile != null)
            {
                return pRFInfoFrom_PrfFile;
            }

            if (File.Exists(filename))
            {
                text = File.ReadAllText(filename);
                if (text.Length > 0)
                {
                    return GetInfoFromString(text);
                }
            }
        }

        return null;
    }

    public void AddPRFToDownloadedFile(Document doc)
    {
        if (doc == null)
        {
            return;
        }

        CServer server = doc.Server;
        if (server == null)
        {
            return;
        }

        string arg = server.Handler.get_docproperties_plusstate(doc);
        // Nothing is written unless the server returns properties and the document is modified or
        // managed.
        if (!string.IsNullOrEmpty(arg) && (doc.Modified || doc.Managed))
        {
            if (AlternateStreamHandler.PInvokeWin32Api.WriteAlternateStream(doc.LocalFileName, "weldaVo.prf", arg))
            {
                log_.TraceEvent(TraceEventType.Warning, 1, $"Added PRF-ADS to downloaded doc:  {doc.LocalFileName}:weldaVo.prf:$DATA");
            }
            else
            {
                log_.TraceEvent(TraceEventType.Error, 1, $"Failed to add PRF-ADS to downloaded doc:  {doc.LocalFileName}:weldaVo.prf:$DATA");
            }
        }
    }

    protected bool is_in_recentfolder(string fname)
    {
        // Only this prefix test ignores case. The two tests below use culture-sensitive,
        // case-sensitive StartsWith.
        if (fname.StartsWith("C:\\NRPortbl", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        // Files must sit under the roaming application data "weldaVo\Work\Recent" folder.
        if (fname.StartsWith(folderPath) && fname.Substring(folderPath.Length).StartsWith("\\weldaVo\\Work\\Recent\\"))
        {
            return true;
        }

        string defValue = "";
        defValue = get_weldavo_entry("imRecentPath", defValue);
        if (!string.IsNullOrEmpty(defValue) && fname.StartsWith(defValue))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lookup order is HKCU 64-bit view, HKCU Wow6432Node, HKLM 64-bit view, then HKLM Wow6432Node.
    /// The first non-empty string wins. Non-string values count as missing.
    /// </summary>
    protected static string get_weldavo_entry(string subkey, string defValue)
    {
        if (subkey == null || subkey.Length == 0)
        {
            // An empty or null subkey returns null, not defValue.
            return null;
        }

        string text = null;
        RegistryKey registryKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
        if (registryKey != null)
        {
            registryKey = registryKey.OpenSubKey("Software\\weldaVo\\Work\\10.0\\Client");
            if (registryKey != null)
            {
                text = registryKey.GetValue(subkey) as string;
            }
        }

        if (string.IsNullOrEmpty(text))
        {
            RegistryKey registryKey2 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            if (registryKey2 != null)
            {
                registryKey2 = registryKey2.OpenSubKey("Software\\Wow6432Node\\weldaVo\\Work\\10.0\\Client");
            }

            if (registryKey2 != null)
            {
                text = registryKey2.GetValue(subkey) as string;
            }
        }

        if (string.IsNullOrEmpty(text))
        {
            RegistryKey registryKey3 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            if (registryKey3 != null)
            {
                registryKey3 = registryKey3.OpenSubKey("Software\\weldaVo\\Work\\10.0\\Client");
            }

            if (registryKey3 != null)
            {
                text = registryKey3.GetValue(subkey) as string;
            }
        }

        if (string.IsNullOrEmpty(text))
        {
            RegistryKey registryKey4 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            if (registryKey4 != null)
            {
                registryKey4 = registryKey4.OpenSubKey("Software\\Wow6432Node\\weldaVo\\Work\\10.0\\Client");
            }

            if (registryKey4 != null)
            {
                text = registryKey4.GetValue(subkey) as string;
            }
        }

        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }

        return defValue;
    }
}
