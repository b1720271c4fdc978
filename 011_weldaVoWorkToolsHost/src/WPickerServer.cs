using weldaVo.IWInterfaces;
using weldaVo.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace weldaVo.Work.Tools.Host
{
    /// <summary>WPicker2 Server (IWFormServer) </summary>
    public class WPickerServer : IWFormServer, IWFormServerEx
    {
        // WPicker2
        public string Token { get; set; }
        public string Url { get; set; }
        public string WebUrlPrefix { get; set; }
        public string LoginUserId   { get; set; }
        public string CustomerId { get; set; }
    }

    /// <summary>WPicker2 Server List</summary>
    public class WPickerServerList : IWPickerServerList, IWFormServerList
    {
        protected int CurrentSessionIndex { get; set; }

        #region Constructor

        protected WPickerServerList() { }

        /// <summary>Constructor</summary>
        /// <param name="sessions">IWSession array</param>
        public WPickerServerList(IWHostSession[] sessions)
        {
            // An empty array is rejected as well, because the indexers below read Sessions[0] and
            // would fail on it.
            if (sessions == null || !sessions.Any()) throw new ArgumentNullException(nameof(sessions));
            this.Sessions = sessions;
            this.CurrentSessionIndex = 0;
        }

        #endregion Constructor

        #region IWFormServerList

        /// <summary>Current server name</summary>
        public string current_server
        {
            get => this.GetServerName(Sessions[CurrentSessionIndex]);
            set
            {
                // An unknown name leaves the current server unchanged and raises no error.
                int iMatch = this.GetMatchedSessionIndex(value);
                if (iMatch >= 0) this.CurrentSessionIndex = iMatch;
            }
        }

        /// <summary>Server name string array</summary>
        public string[] servers
        {
            get
            {
                var names = new List<string>();
                // Each element is cast to IWHttpSession, so every session must also implement it
                // or the loop throws.
                foreach (IWHttpSession session in this.Sessions) names.Add(this.GetServerName(session));
                return names.ToArray();
            }
        }

        /// <summary>Retrieves the IWFormServer item corresponding to the supplied server name. If the specified server cannot be found, should return false.</summary>
        /// <param name="name">The server name to retrieve IWFormServer interface for</param>
        /// <param name="token">token - Optional token value provided by the extension to the Form Server List, to retrieve credentials with</param>
        /// <param name="server">the IWFormServer item returned.</param>
        /// <returns>True if the specified server is in the list, false otherwise.</returns>
        public bool TryGetServerByName(string name, object token, out IWFormServer server)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));

            server = null;
            int iMatch = this.GetMatchedSessionIndex(name);
            if (iMatch < 0) return false;

            var session = (IWHostSession)Sessions[iMatch];
            // SnapConnect must run before reading AuthToken, so the returned server carries a
            // current token.
            session.SnapConnect();      // To get accessToken
            server = new WPickerServer()
            {
                Token   = session.AuthToken,
                Url     = session.Url,
                LoginUserId = session.UserId
            };

            // For IWHostSession2, the URL is replaced by the REST host URL and the web prefix and
            // customer id are added. The cast to IWHttpSessionEx throws if the session lacks that
            // interface.
            var s2 = session as IWHostSession2;
            if (s2 != null)
            {
                (server as WPickerServer).WebUrlPrefix   = s2.WebUrlPrefix;
                (server as WPickerServer).CustomerId     = ((IWHttpSessionEx)s2).CustomerId;
                server.Url = ((IWHttpSessionEx)s2).RestHostUrl;
            }
            return true;
        }

        #endregion IWFormServerList

        #region Internal methods

        /// <summary>Session container</summary>
        public IWHostSession[] Sessions { get; protected set; }

        /// <summary>Current session</summary>
        public IWHostSession CurrentSession
        {
            get => this.Sessions[CurrentSessionIndex];
            set
            {
                // A session that is not in the array is ignored, and the current index stays the
                // same.
                int iMatch = Array.IndexOf(this.Sessions, value);
                if (iMatch >= 0) this.CurrentSessionIndex = iMatch;
            }
        }

        /// <summary>Get matched session-index</summary>
        /// <param name="name">Server name</param>
        /// <returns>Matched session index(-1 if not matched)</returns>
        private int GetMatchedSessionIndex(string name)
        {
            int iMatch = -1;
            for (int i = 0; i < this.Sessions.Length; i++)
            {
                var session = (IWHostSession)Sessions[i];
                string strName = this.GetServerName(session);
                // Names match case-insensitively and the first match wins, so two sessions with
                // the same host always resolve to the lower index.
                if (string.Compare(name, strName, true) == 0)
                {
                    iMatch = i;
                    break;
                }
            }
            return iMatch;
        }

        /// <summary>Get displayed server name (= host server url)</summary>
        /// <param name="session">Work session</param>
        /// <returns>Server name</returns>
        private string GetServerName(IWHttpSession session)
        {
            string strName = string.Empty;

            var s2e = session as IWHttpSessionEx;
            if (s2e != null) strName = s2e.RestHostUrl;
            else strName = session.Url;      // Web UI url

            // Names come from the host part of the URL, so lookups must use the same form that the
            // servers list returns.
            return UrlUtil.GetRelativeUrl(strName, true); // To NativeEndpoint DisplayName should be server (=host) name rather than apiUrlPrefix
        }

        #endregion Internal methods
    }
}
