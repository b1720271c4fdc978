// Stand-in (weldaVo Work SDK): the document object over the server's profile JSON, the profile
// manager that reads it (from JSON or from a local file's profile stream) and the iwl: link that
// starts the registered link handler.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using weldaVo.IWInterfaces;
using weldaVo.iwObjects;

namespace weldaVo.iwObjects
{
    public class WDocument
    {
        public WDocument() : this(new JObject())
        {
        }

        public WDocument(JObject profile)
        {
            Profile = profile;
        }

        public JObject Profile { get; }

        public string ID
        {
            get => (string)Profile["id"];
            set => Profile["id"] = value;
        }

        /// <summary>The library, from the profile or else from an id of the form LIB!number.version.</summary>
        public string Database => (string)Profile["database"] ?? (ID != null && ID.Contains("!") ? ID.Substring(0, ID.IndexOf('!')) : null);
        public string IWL => (string)Profile["iwl"];
        public string UserTrustees => Profile["user_trustees"]?.ToString(Newtonsoft.Json.Formatting.None);
        public string GroupTrustees => Profile["group_trustees"]?.ToString(Newtonsoft.Json.Formatting.None);

        public object GetValue(string key)
        {
            return (Profile[key] as JValue)?.Value;
        }

        /// <summary>The profile JSON key of an attribute.</summary>
        public static string AttributeKey(WSProfileAttributeID id)
        {
            switch (id)
            {
                case WSProfileAttributeID.DocProfileTypeID: return "extension";
                case WSProfileAttributeID.DocProfileDefaultSecurityID: return "default_security";
                case WSProfileAttributeID.DocProfileFileCreateDateID: return "file_create_date";
                case WSProfileAttributeID.DocProfileFileEditDateID: return "file_edit_date";
                case WSProfileAttributeID.DocProfileHasAttachmentsID: return "has_attachment";
                case WSProfileAttributeID.DocProfileMessageIDID: return "msg_id";
                case WSProfileAttributeID.DocProfileSentDateID: return "sent_date";
                default:
                    var name = id.ToString();
                    return name.Substring("DocProfile".Length, name.Length - "DocProfile".Length - "ID".Length).ToLowerInvariant();
            }
        }
    }

    /// <summary>An iwl: link; Start runs the handler registered for the iwl protocol with the link and the verb.</summary>
    public class IWLink
    {
        private IWLink(string link)
        {
            Link = link;
        }

        public string Link { get; }
        public string Verb { get; private set; }

        /// <summary>Null unless the text is an iwl: link.</summary>
        public static IWLink FromIWL(string link)
        {
            return link != null && link.StartsWith("iwl:", StringComparison.OrdinalIgnoreCase) ? new IWLink(link) : null;
        }

        /// <summary>A link to the document's library, number and version; null for a document without id.</summary>
        public static IWLink FromDocument(WDocument doc)
        {
            if (string.IsNullOrEmpty(doc?.ID)) return null;
            var m = Regex.Match(doc.ID, @"!(\d+)\.(\d+)$");
            var num = (string)doc.Profile["document_number"] ?? (m.Success ? m.Groups[1].Value : doc.ID);
            var ver = (string)doc.Profile["version"] ?? (m.Success ? m.Groups[2].Value : "1");
            return new IWLink($"iwl:dms={doc.Profile["server"]}&&lib={doc.Database}&&num={num}&&ver={ver}");
        }

        public IWLink AppendVerb(string verb)
        {
            Verb = verb;
            return this;
        }

        /// <summary>Starts "handler" %1 -iwc %2 as registered under iwl\shell\open\command.</summary>
        public bool Start()
        {
            string command;
            using (var key = Registry.ClassesRoot.OpenSubKey(@"iwl\shell\open\command"))
            {
                command = key?.GetValue("") as string;
            }
            var m = Regex.Match(command ?? "", "^\"(.+?)\"\\s*(.*)$");
            if (!m.Success) return false;
            var args = m.Groups[2].Value.Replace("%1", "\"" + Link + "\"").Replace("%2", Verb ?? "");
            using (var p = Process.Start(new ProcessStartInfo(m.Groups[1].Value, args) { UseShellExecute = false }))
            {
                return p != null;
            }
        }
    }
}

namespace Com.weldaVo.iwCommandUtilities
{
    public static class WDocProfileManager
    {
        /// <summary>
        /// The profile of a local copy: the JSON in its weldaVo.prf stream (on this file system the
        /// file "name:weldaVo.prf"), else in the sidecar "name.prf". Null when it has none.
        /// </summary>
        public static WDocument GetWDocumentFromPath(string path)
        {
            foreach (var prf in new[] { path + ":weldaVo.prf", path + ".prf" })
            {
                if (File.Exists(prf))
                {
                    return CreateEnhancedDocumentObjectFromJSON(File.ReadAllText(prf), null, null, null);
                }
            }
            return null;
        }

        /// <summary>The document in a server response of the form {"data": {profile}}.</summary>
        public static WDocument GetWDocumentFromOutputDataJson(string json, string server, out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                if (JObject.Parse(json)["data"] is JObject data)
                {
                    return new WDocument(data);
                }
                errorInfo = "no data object";
            }
            catch (Exception ex)
            {
                errorInfo = ex.Message;
            }
            return null;
        }

        /// <summary>The document in a plain profile object; null when the JSON is no object.</summary>
        public static WDocument CreateEnhancedDocumentObjectFromJSON(string json, object server, object library, object options)
        {
            try
            {
                return JToken.Parse(json) is JObject profile && profile["id"] != null ? new WDocument(profile) : null;
            }
            catch
            {
                return null;
            }
        }
    }
}
