/*
 * Keeps the added servers in a dictionary keyed by lower-cased host, so lookups, replacement and
 * deletion ignore the case of the host. init loads the servers once from the connections XML,
 * preferring the user's file over the machine-wide one, and creates each session through
 * server_handler. Dispose writes the servers back to the user's file, but only after
 * set_changed(true). get_picker_list turns the connected servers into the pickers' server list,
 * with the default server as its current session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DmsNetCommon;
using weldaVo.Work.Tools.Host;

namespace tordeVan
{
    /// <summary>
    /// The weldaVo Work servers that the user added, by host name, with the default one. They are
    /// kept in weldavo_connections.xml (the user's file, else the machine-wide one), read once by
    /// init and written back by Dispose when something changed.
    /// </summary>
    public class server_collection : IEnumerable<KeyValuePair<string, CServer>>, IDisposable
    {
        private const int LogID = 1;
        private readonly Dictionary<string, CServer> servers_ = new Dictionary<string, CServer>();
        private readonly TraceSource_decorated log_;
        private readonly server_handler sh_;
        private readonly IweldaVo_UI ui_;
        /// <summary>
        /// Holds the lower-cased host of the default server. It is empty until set_default_server
        /// finds a matching host, and get_default_server then falls back to the first stored
        /// server.
        /// </summary>
        private string default_ = string.Empty;
        /// <summary>
        /// Only set_changed sets this flag; add_session and delete_server leave it as it is, so
        /// callers must flag their changes for Dispose to save them.
        /// </summary>
        private bool changed_;
        /// <summary>
        /// This is set before the file is read, so a second init call returns even when the first
        /// one failed or found no file.
        /// </summary>
        private bool loaded_;

        public server_collection(TraceSource_decorated log, server_handler sh, IweldaVo_UI ui)
        {
            log_ = log;
            sh_ = sh;
            ui_ = ui;
        }

        public void init()
        {
            if (loaded_)
            {
                return;
            }
            loaded_ = true;
            var files = weldavo_globals.get_connections_dat();
            // The user's file (Item1, the one Dispose writes) wins; Item2 is used only when Item1
            // doesn't exist.
            string file = File.Exists(files.Item1) ? files.Item1 : files.Item2;
            if (!File.Exists(file))
            {
                return;
            }
            try
            {
                XElement root = XElement.Load(file);
                foreach (XElement e in root.Elements("server"))
                {
                    // Missing attributes mean OAuth2 on and the credential cache off. is_default
                    // is false here because the root's default attribute is applied after all
                    // servers are added, when set_default_server can find its host.
                    bool oauth2 = (bool?)e.Attribute("oauth2") ?? true;
                    bool cache = (bool?)e.Attribute("cache") ?? false;
                    add_session(ui_, sh_, sh_.create_host_session((string)e.Attribute("url"), oauth2, cache), oauth2, cache, false);
                }
                set_default_server((string)root.Attribute("default") ?? string.Empty);
            }
            catch (Exception ex)
            {
                // Any read or parse error is logged and ends loading; servers added before the
                // error stay in the collection.
                log_.TraceEvent(TraceEventType.Error, LogID, string.Format("cannot read {0}: {1}", file, ex.Message));
            }
        }

        /// <summary>
        /// Adds the server of the session (a signed-in one has its constants fetched); a server of
        /// the same host is replaced.
        /// </summary>
        public void add_session(IweldaVo_UI ui, server_handler sh, IWHostSession2 session, bool use_oauth2, bool use_cred_cache, bool is_default)
        {
            // The version set holds one entry built from the session's RestApiVersion, so a value
            // of 2 gives "V2".
            var versions = new HashSet<string> { "V" + session.RestApiVersion };
            var server = new IWServer(session, new schema_v2(), versions, sh, ui, use_oauth2, use_cred_cache);
            // Only a session that already carries a token is connected here; the others stay
            // disconnected until make_connection signs them in.
            if (!string.IsNullOrEmpty(session.AuthToken))
            {
                server.connect(session.AuthToken);
            }
            // Because the key is lower-cased, "SERVER" and "server" end up as one entry.
            servers_[server.Host.ToLower()] = server;
            if (is_default)
            {
                set_default_server(server.Host);
            }
        }

        public void set_default_server(string host)
        {
            // A null or unknown host leaves the current default unchanged.
            if (host != null && servers_.ContainsKey(host.ToLower()))
            {
                default_ = host.ToLower();
            }
        }

        public CServer get_default_server()
        {
            // This falls back to the first stored server when default_ is empty or its server was
            // deleted. It returns null only when the collection is empty.
            return get_server(default_) ?? servers_.Values.FirstOrDefault();
        }

        /// <summary>
        /// Null when no server of that host was added.
        /// </summary>
        public CServer get_server(string host)
        {
            CServer server = null;
            if (!string.IsNullOrEmpty(host))
            {
                servers_.TryGetValue(host.ToLower(), out server);
            }
            return server;
        }

        public void delete_server(string host)
        {
            CServer server = get_server(host);
            if (server != null)
            {
                // The entry is removed before disconnecting. default_ is not cleared, so
                // get_default_server falls back to another server.
                servers_.Remove(host.ToLower());
                if (server.Connected)
                {
                    server.disconnect();
                }
            }
        }

        public void set_changed(bool changed)
        {
            changed_ = changed;
        }

        /// <summary>
        /// The signed-in servers' sessions for the pickers, the default one first in line.
        /// </summary>
        public IWPickerServerList get_picker_list()
        {
            CServer current = get_default_server();
            // Only connected servers are offered to the pickers. Each stored server is cast to
            // IWServer, the type add_session creates.
            IWHostSession[] sessions = servers_.Values.Where(s => s.Connected).Select(s => (IWHostSession)((IWServer)s).Session).ToArray();
            if (sessions.Length == 0)
            {
                // A null list makes the pickers in weldaVo_UI return null without showing a
                // dialog.
                return null;
            }
            IWPickerServerList list = WHostFactory.CreatePickerServerList(sessions);
            if (current != null)
            {
                // Marks the default server's session as the one the picker starts with.
                list.CurrentSession = ((IWServer)current).Session;
            }
            return list;
        }

        /// <summary>
        /// Writes the servers to the user's connections file when they changed.
        /// </summary>
        public void Dispose()
        {
            if (!changed_)
            {
                return;
            }
            string file = weldavo_globals.get_connections_dat().Item1;
            // The default attribute holds the host in lower case, as default_ keeps it. Each
            // server gets the url, oauth2 and cache attributes that init reads back.
            var root = new XElement("servers", new XAttribute("default", default_),
                servers_.Values.Select(s => new XElement("server", new XAttribute("url", ((IWServer)s).Session.Url),
                    new XAttribute("oauth2", s.Use_Oauth2), new XAttribute("cache", s.Use_CredCache))));
            root.Save(file);
            // The flag is cleared after a successful save, so a second Dispose writes nothing. If
            // Save throws, the flag stays set.
            changed_ = false;
            log_.TraceEvent(TraceEventType.Information, LogID, "servers saved to " + file);
        }

        public IEnumerator<KeyValuePair<string, CServer>> GetEnumerator()
        {
            // Enumerates the lower-cased host keys together with their servers.
            return servers_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
