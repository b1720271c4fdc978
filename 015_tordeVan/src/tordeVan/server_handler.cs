using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DmsNetCommon;
using Newtonsoft.Json.Linq;
using weldaVo.Work.Tools.Host;

namespace tordeVan
{
    /// <summary>
    /// The REST client of the connector: signs in new sessions and calls a connected server's
    /// end points (laid out by its ischema) under the session's token. Every reply's payload is its
    /// "data" member; a failed call throws a WebException with the server's message.
    /// </summary>
    public class server_handler
    {
        private const int LogID = 1;
        protected TraceSource_decorated log_;

        public server_handler(TraceSource_decorated log)
        {
            log_ = log;
        }

        /// <summary>
        /// Asks for the server and the sign-in options, creates the session and signs in. Null when
        /// the user cancels or the sign-in fails.
        /// </summary>
        public Tuple<IWHostSession2, bool, bool> create_session(IweldaVo_UI ui, string defurl)
        {
            var c = ui.get_new_connection(defurl ?? string.Empty, !weldavo_inifile.DontUseOauth2(), false, support_oauth2);
            if (c == null || string.IsNullOrEmpty(c.Item1))
            {
                return null;
            }
            IWHostSession2 session = create_host_session(c.Item1, c.Item2, c.Item3);
            if (ui.try_connect(session) != DialogResult.OK)
            {
                session.Dispose();
                return null;
            }
            return new Tuple<IWHostSession2, bool, bool>(session, c.Item2, c.Item3);
        }

        /// <summary>
        /// A session for the server, not signed in yet: OAuth2 for the connector's client id or a
        /// plain one, kept in the session cache or not.
        /// </summary>
        public IWHostSession2 create_host_session(string url, bool use_oauth2, bool use_cred_cache)
        {
            string clientid = weldavo_globals.get_oauth2_clientid();
            if (use_cred_cache)
            {
                return use_oauth2 ? WHostFactory.CreateOAuth2CacheableSession(Guid.NewGuid(), url, clientid) : WHostFactory.CreateCacheableSession(Guid.NewGuid(), url);
            }
            return use_oauth2 ? WHostFactory.CreateOAuth2Session(url, clientid) : WHostFactory.CreateSession2(url);
        }

        /// <summary>
        /// OAuth2 sign-in is offered unless PDFProDMS.ini turns it off.
        /// </summary>
        public bool support_oauth2(string url)
        {
            return !weldavo_inifile.DontUseOauth2();
        }

        /// <summary>
        /// Signs in to a server that isn't connected; the server stays in the collection either way.
        /// </summary>
        public CServer make_connection(server_collection st, CServer server)
        {
            if (!server.Connected)
            {
                server.connect();
                if (server.Connected)
                {
                    // reloads the server's constants under the new token
                    server.connect(server.Authtoken);
                }
            }
            return server;
        }

        public string get_username(CServer server)
        {
            return (string)call(server, "GET", server.Schema.me)["user_id"];
        }

        public string get_version(CServer server)
        {
            return (string)call(server, "GET", server.Schema.system_config)["version"];
        }

        public string get_unicode_support(CServer server)
        {
            return (string)call(server, "GET", server.Schema.system_config)["unicode"];
        }

        /// <summary>
        /// The document types of the user's preferred library by extension, e.g. "pdf" → "ACROBAT".
        /// </summary>
        public Dictionary<string, string> get_types(CServer server)
        {
            var types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (JToken t in call(server, "GET", string.Format(server.Schema.system_types, server.Preferred_library)))
            {
                types[(string)t["app_extension"]] = (string)t["id"];
            }
            return types;
        }

        /// <summary>
        /// The document's profile as JSON; empty when the server doesn't have it.
        /// </summary>
        public string get_docproperties(CServer server, string customer, string library, string docid)
        {
            try
            {
                return call(server, "GET", string.Format(server.Schema.doc, library, Uri.EscapeDataString(docid)), null, customer).ToString();
            }
            catch (WebException e)
            {
                log_.TraceEvent(TraceEventType.Error, LogID, string.Format("get_docproperties({0}): {1}", docid, e.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// The profile of an opened document together with its local state, as it is kept beside
        /// the local copy.
        /// </summary>
        public string get_docproperties_plusstate(Document doc)
        {
            string profile = get_docproperties(doc.Server, doc.Server.CustomerID, doc.LibraryID, doc.DocID);
            if (string.IsNullOrEmpty(profile))
            {
                return string.Empty;
            }
            var state = new JObject { ["doc_profile"] = JObject.Parse(profile), ["local_file"] = doc.LocalFileName, ["modified"] = doc.Modified };
            return state.ToString();
        }

        /// <summary>
        /// The profile of the latest version of the document.
        /// </summary>
        public string get_latest_version(CServer server, string library, string docid)
        {
            return call(server, "GET", string.Format(server.Schema.doc_latest_version, library, Uri.EscapeDataString(docid))).ToString();
        }

        /// <summary>
        /// Writes the document's content to the local file.
        /// </summary>
        public void download(CServer server, string library, string docid, string localfile)
        {
            byte[] content = send(server, "GET", string.Format(server.Schema.doc_download, library, Uri.EscapeDataString(docid)), null, null);
            File.WriteAllBytes(localfile, content);
            log_.TraceEvent(TraceEventType.Information, LogID, string.Format("downloaded {0} to {1}", docid, localfile));
        }

        /// <summary>
        /// Sends the local file as the content of the document (a new one, a new version, or the
        /// original); the updated profile comes back as JSON.
        /// </summary>
        public string upload(CServer server, string library, string docid, string localfile)
        {
            string resource = string.Format(server.Schema.doc_file, library, Uri.EscapeDataString(docid))
                + "?extension=" + Uri.EscapeDataString(Path.GetExtension(localfile).TrimStart('.'));
            byte[] reply = send(server, "PUT", resource, File.ReadAllBytes(localfile), null);
            log_.TraceEvent(TraceEventType.Information, LogID, string.Format("uploaded {0} to {1}", localfile, docid));
            return JObject.Parse(Encoding.UTF8.GetString(reply))["data"].ToString();
        }

        protected JToken call(CServer server, string method, string resource, byte[] body = null, string customer = null)
        {
            return JObject.Parse(Encoding.UTF8.GetString(send(server, method, resource, body, customer)))["data"];
        }

        /// <summary>
        /// One request to the customer's end point of the server's REST API.
        /// </summary>
        protected byte[] send(CServer server, string method, string resource, byte[] body, string customer)
        {
            IWHostSession2 session = ((IWServer)server).Session;
            string url = string.Format("{0}/customers/{1}/{2}", session.RestBaseUri.TrimEnd('/'), customer ?? server.CustomerID, resource);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Headers["X-Auth-Token"] = server.Authtoken;
            int timeout = weldavo_inifile.ConnectionTimeout();
            if (timeout > 0)
            {
                request.Timeout = timeout * 1000;
            }
            try
            {
                if (body != null)
                {
                    request.ContentType = "application/octet-stream";
                    using (Stream s = request.GetRequestStream())
                    {
                        s.Write(body, 0, body.Length);
                    }
                }
                using (var response = request.GetResponse())
                using (var content = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(content);
                    return content.ToArray();
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                using (var reader = new StreamReader(e.Response.GetResponseStream()))
                {
                    string text = reader.ReadToEnd();
                    string message = text;
                    try { message = (string)JObject.Parse(text)["error_description"] ?? text; } catch { }
                    log_.TraceEvent(TraceEventType.Error, LogID, string.Format("{0} {1}: {2}", method, url, message));
                    throw new WebException(message, e, e.Status, e.Response);
                }
            }
        }
    }
}
