/*
 * Wraps an IWHostSession2 held in session_ so that it can act as a CServer: connection state, URL,
 * token, user, customer and preferred library are all read from that session. connect() creates an
 * empty OAuth2 session if none exists, and disconnect() drops it. Assigning Session, connect(at)
 * and get_type on a disconnected server each call the inherited get_constants() after the session
 * changes.
 */
using System;
using System.Collections.Generic;
using weldaVo.Work.Tools.Host;

namespace tordeVan
{
    public class IWServer : CServer
    {
        private IWHostSession2 session_;
        public override bool Connected
        {
            get { return session_.Connected; }
        }

        public override string Url
        {
            // Trailing slashes are removed, so "a/b//" becomes "a/b".
            get { return session_.Url.TrimEnd('/'); }
        }

        public override string Authtoken
        {
            get { return session_.AuthToken; }
            set { session_.AuthToken = value; }
        }

        public override string Host
        {
            // This is the only property that handles a null session: it falls back to host_, or to
            // "n/a" when host_ is null or empty.
            get { return session_ is null ? string.IsNullOrEmpty(host_) ? "n/a" : host_ : session_.Domain; }
        }

        public override string User
        {
            get { return session_.UserId.ToLower(); }
            // The setter ignores its value, because the user always comes from the session.
            set { }
        }

        public override string CustomerID
        {
            get { return session_.CustomerId; }
            set { }
        }

        public override string Preferred_library
        {
            get { return session_.PreferredLibrary; }
            set { }
        }
        
        public override void connect()
        {
            if (session_ is null)
            {
                // The OAuth2 client id comes from weldavo_globals, and an existing session is
                // reused rather than replaced.
                session_ = WHostFactory.CreateEmptyOAuth2Session(weldavo_globals.get_oauth2_clientid());
            }
            session_.Connect();
        }

        public override void connect(string at)
        {
            session_.AuthToken = at;
            get_constants();
        }

        public override void disconnect()
        {
            session_.Disconnect();
            // Until connect() builds a new session, any member that dereferences session_, other
            // than Host, will throw NullReferenceException.
            session_ = null;
        }

        public IWServer(IWHostSession2 session, ischema schema, HashSet<string> api_versions, server_handler sh,
               IweldaVo_UI ui, bool use_oauth2, bool use_cred_cache) : base(session.Url, schema, sh, ui,
               api_versions, use_oauth2, use_cred_cache)
        {
            session_ = session;
        }

        public IWHostSession2 Session
        {
            set
            {
                session_ = value;
                get_constants();
            }
            get
            {
                return session_;
            }
        }

        public override string get_type(string extension)
        {
            // The connection is restored on demand before delegating to the base lookup.
            if (!Connected)
            {
                session_.Connect();
                get_constants();
            }
            return base.get_type(extension);
        }

    }
}
