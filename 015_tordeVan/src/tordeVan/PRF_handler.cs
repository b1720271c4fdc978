/*
 * Finds the document profile of a local file and attaches one to downloaded files. GetPRFInfo
 * first checks that the file lies in a recognised recent folder (a fixed path, a roaming
 * application data subfolder, or a path read from the registry). It then tries, in order, JSON in
 * the "weldaVo.prf" alternate data stream, an INI-style .prf sidecar file, and that sidecar's text
 * as JSON. AddPRFToDownloadedFile writes the properties returned by the document's server handler
 * into the same stream. get_weldavo_entry resolves registry settings by trying four keys in turn.
 */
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

    /// <summary>
    /// Returns null for an empty string and for any parse or conversion failure, because the catch
    /// swallows everything. A single bad field, such as a non-numeric version, therefore loses the
    /// whole profile.
    /// </summary>
    protected prf_content GetInfoFromString(string info)
    {
        if (info.Length > 0)
        {
            prf_content prf_content = new prf_content();
            try
            {
                JObject jObject = JObject.Parse(info);
                if (jObject != null)
                {
                    if (jObject["doc_profile"] != null)
                    {
                        // When the JSON wraps its fields in "doc_profile", all later lookups read
                        // that inner object instead of the outer one.
                        jObject = JObject.Parse(jObject.SelectToken("doc_profile").ToString());
                    }

                    string docType = string.Empty;
                    if (jObject.SelectToken("type") != null)
                    {
                        docType = jObject.SelectToken("type").ToString();
                        // The comparison is exact and case-sensitive, so "pdf" leaves is_pdf_
                        // false.
                        prf_content.is_pdf_ = docType.CompareTo("ACROBAT") == 0 || docType.CompareTo("PDF") == 0 || docType.CompareTo("NUANCE") == 0;
                    }

                    if (jObject.SelectToken("internal_id") != null)
                    {
                        string internalId = jObject.SelectToken("internal_id").ToString();
                        // The host is the text before the first colon, lowercased and prefixed
                        // with the https scheme. A colon at index 0, or no colon at all, leaves
                        // url_ unset.
                        int colonIndex = internalId.IndexOf(':');
                        if (colonIndex > 0)
                        {
                            string host = internalId.Substring(0, colonIndex);
                            prf_content.url_ = new Uri(("https://" + host).ToLower());
                        }
                    }
                    else if (jObject.SelectToken("iwl") != null)
                    {
                        string iwl = jObject.SelectToken("iwl").ToString();
                        // "iwl" is read only when "internal_id" is absent.
                        int dmsStart = iwl.IndexOf("dms=");
                        int dmsEnd = dmsStart >= 0 ? iwl.IndexOf("&&", dmsStart) : -1;
                        // "dms=" must appear after position 0 and be followed by "&&". For
                        // "x&dms=Srv&&y", dmsStart is 2 and dmsEnd is 9, so Substring(6, 3) yields
                        // "Srv".
                        if (dmsStart > 0 && dmsEnd > 0)
                        {
                            string server = iwl.Substring(dmsStart + 4, dmsEnd - dmsStart - 4);
                            prf_content.url_ = new Uri(("https://" + server).ToLower());
                        }
                    }

                    if (jObject.SelectToken("operator") != null)
                    {
                        prf_content.userID_ = jObject.SelectToken("operator").ToString();
                    }

                    if (jObject.SelectToken("id") != null)
                    {
                        prf_content.docID_ = jObject.SelectToken("id").ToString();
                    }

                    if (jObject.SelectToken("database") != null)
                    {
                        prf_content.libraryID_ = jObject.SelectToken("database").ToString();
                    }

                    if (jObject.SelectToken("version") != null)
                    {
                        prf_content.version_ = int.Parse(jObject.SelectToken("version").ToString());
                    }

                    if (jObject.SelectToken("edit_date") != null)
                    {
                        // Uses Json.NET's explicit DateTime conversion of the token; a token it
                        // cannot convert ends in the catch and the method returns null.
                        prf_content.editdate_ = (DateTime)jObject.SelectToken("edit_date");
                    }

                    if (jObject.SelectToken("name") != null)
                    {
                        prf_content.name_ = jObject.SelectToken("name").ToString();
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

    /// <summary>
    /// Splits on '!' into segments and splits each segment on ':'. Only the text between the first
    /// and second colon becomes the value, and segments without a colon are dropped. A later
    /// duplicate key overwrites an earlier one. For example,
    /// "session:Srv!database:LIB!document:12,3" gives three entries.
    /// </summary>
    protected System.Collections.Generic.Dictionary<string, string> split_value(string s)
    {
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        string[] pairs = s.Split('!');
        foreach (string pair in pairs)
        {
            string[] parts = pair.Split(':');
            if (parts.Length > 1)
            {
                dictionary[parts[0]] = parts[1];
            }
        }

        return dictionary;
    }

    /// <summary>
    /// Reads the DOCPROF section of the file. Returns null only when DOCID yields no pairs. If
    /// "session", "database" or "document" is missing, the dictionary lookup throws, and URI errors
    /// are logged and rethrown.
    /// </summary>
    protected prf_content GetPRFInfoFrom_PrfFile(string filename)
    {
        prf_content prf_content = new prf_content();
        IniFile iniFile = new IniFile(filename);
        prf_content.userID_ = iniFile.Read("USERID", "DOCPROF");
        string docIdValue = iniFile.Read("DOCID", "DOCPROF");
        System.Collections.Generic.Dictionary<string, string> dictionary = split_value(docIdValue);
        if (dictionary.Count == 0)
        {
            return null;
        }

        string server = dictionary["session"];
        // The check ignores case, so a value that already starts with "HTTPS" is kept as it is.
        if (!server.ToLower().StartsWith("https"))
        {
            server = "https://" + server;
        }

        try
        {
            prf_content.url_ = new Uri(server);
        }
        catch (UriFormatException ex)
        {
            log_.TraceEvent(TraceEventType.Error, LogID, "UriFormatException exception at GetPRFInfoFrom_PrfFile(\"" + (string.IsNullOrEmpty(server) ? "string.empty" : server) + "\") -> " + ex.Message);
            throw;
        }
        catch (ArgumentNullException ex)
        {
            log_.TraceEvent(TraceEventType.Error, LogID, "ArgumentNullException exception at GetPRFInfoFrom_PrfFile(\"" + (string.IsNullOrEmpty(server) ? "string.empty" : server) + "\") -> " + ex.Message);
            throw;
        }

        prf_content.libraryID_ = dictionary["database"];
        // Commas become dots, and the library id is prefixed with '!' unless the id already starts
        // with it. With database "LIB", "12,3" becomes "LIB!12.3".
        prf_content.docID_ = dictionary["document"].Replace(",", ".");
        if (!prf_content.docID_.StartsWith(prf_content.libraryID_))
        {
            prf_content.docID_ = prf_content.libraryID_ + "!" + prf_content.docID_;
        }

        string docType = iniFile.Read("TYPE", "DOCPROF");
        prf_content.is_pdf_ = docType.CompareTo("ACROBAT") == 0 || docType.CompareTo("PDF") == 0 || docType.CompareTo("NUANCE") == 0;
        // EDITDATE is read as month/day/year and EDITTIME as hours:minutes:seconds. The date is
        // built only when both have exactly three parts, and it is converted from local time to
        // UTC.
        string[] dateParts = iniFile.Read("EDITDATE", "DOCPROF").Split('/');
        string[] timeParts = iniFile.Read("EDITTIME", "DOCPROF").Split(':');
        if (dateParts.Length == 3 && timeParts.Length == 3)
        {
            prf_content.editdate_ = new DateTime(int.Parse(dateParts[2]), int.Parse(dateParts[0]), int.Parse(dateParts[1]), int.Parse(timeParts[0]), int.Parse(timeParts[1]), int.Parse(timeParts[2])).ToUniversalTime();
        }

        prf_content.name_ = iniFile.Read("DESCRIPTION", "DOCPROF");
        // VER must parse as an integer; otherwise int.Parse throws to the caller.
        prf_content.version_ = int.Parse(iniFile.Read("VER", "DOCPROF"));
        return prf_content;
    }

    /// <summary>
    /// Returns null for any file outside the recent folders, without looking for a profile.
    /// </summary>
    public prf_content GetPRFInfo(string localFile)
    {
        if (is_in_recentfolder(localFile))
        {
            string text = AlternateStreamHandler.PInvokeWin32Api.ReadAlternateStream(localFile, "weldaVo.prf");
            // Stream content takes precedence. A non-empty stream that fails to parse returns null
            // without trying the sidecar file.
            if (text.Length > 0)
            {
                return GetInfoFromString(text);
            }

            // For "a.docx" the sidecar tried first is "a.prf"; if that does not exist,
            // "a.docx.prf" is used.
            string filename = Path.ChangeExtension(localFile, ".prf");
            if (!File.Exists(filename))
            {
                filename = localFile + ".prf";
            }

            prf_content profile = GetPRFInfoFrom_PrfFile(filename);
            if (profile != null)
            {
                return profile;
            }

            // Reached only when the INI parse found no DOCID pairs; the same file is then tried as
            // JSON text.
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

        string properties = server.Handler.get_docproperties_plusstate(doc);
        // A profile is written only when the handler returns text and the document is modified or
        // managed. Success is logged at Warning level and failure at Error level.
        if (!string.IsNullOrEmpty(properties) && (doc.Modified || doc.Managed))
        {
            if (AlternateStreamHandler.PInvokeWin32Api.WriteAlternateStream(doc.LocalFileName, "weldaVo.prf", properties))
            {
                log_.TraceEvent(TraceEventType.Warning, LogID, $"Added PRF-ADS to downloaded doc:  {doc.LocalFileName}:weldaVo.prf:$DATA");
            }
            else
            {
                log_.TraceEvent(TraceEventType.Error, LogID, $"Failed to add PRF-ADS to downloaded doc:  {doc.LocalFileName}:weldaVo.prf:$DATA");
            }
        }
    }

    /// <summary>
    /// Applies three prefix tests in order. Only the first, the fixed portable folder, ignores
    /// case; the other two use the default case-sensitive comparison.
    /// </summary>
    protected bool is_in_recentfolder(string fname)
    {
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

        // An empty default means that a missing registry value skips this test.
        string recentPath = get_weldavo_entry("imRecentPath", "");
        if (!string.IsNullOrEmpty(recentPath) && fname.StartsWith(recentPath))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null for a null or empty subkey. Otherwise it returns the first non-empty string
    /// value found under HKCU, then HKCU Wow6432Node, then HKLM, then HKLM Wow6432Node, falling
    /// back to defValue. Values that are not strings count as missing because of the "as string"
    /// cast.
    /// </summary>
    protected static string get_weldavo_entry(string subkey, string defValue)
    {
        if (subkey == null || subkey.Length == 0)
        {
            return null;
        }

        string value = null;
        // The 64-bit registry view is requested explicitly, so the native key is read regardless
        // of the process bitness.
        RegistryKey registryKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
        if (registryKey != null)
        {
            registryKey = registryKey.OpenSubKey("Software\\weldaVo\\Work\\10.0\\Client");
            if (registryKey != null)
            {
                value = registryKey.GetValue(subkey) as string;
            }
        }

        if (string.IsNullOrEmpty(value))
        {
            RegistryKey registryKey2 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            if (registryKey2 != null)
            {
                registryKey2 = registryKey2.OpenSubKey("Software\\Wow6432Node\\weldaVo\\Work\\10.0\\Client");
            }

            if (registryKey2 != null)
            {
                value = registryKey2.GetValue(subkey) as string;
            }
        }

        if (string.IsNullOrEmpty(value))
        {
            RegistryKey registryKey3 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            if (registryKey3 != null)
            {
                registryKey3 = registryKey3.OpenSubKey("Software\\weldaVo\\Work\\10.0\\Client");
            }

            if (registryKey3 != null)
            {
                value = registryKey3.GetValue(subkey) as string;
            }
        }

        if (string.IsNullOrEmpty(value))
        {
            RegistryKey registryKey4 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            if (registryKey4 != null)
            {
                registryKey4 = registryKey4.OpenSubKey("Software\\Wow6432Node\\weldaVo\\Work\\10.0\\Client");
            }

            if (registryKey4 != null)
            {
                value = registryKey4.GetValue(subkey) as string;
            }
        }

        if (!string.IsNullOrEmpty(value))
        {
            return value;
        }

        return defValue;
    }
}
