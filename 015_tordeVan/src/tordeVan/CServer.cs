/*
 * Holds the shared state of a connection to a document server: the host, login flags, schema, UI
 * and handler passed in at construction, plus constants fetched lazily from that handler.
 * Subclasses supply the connection itself through the abstract connect, disconnect and identity
 * members. get_constants fills the version, type map and Unicode flag by calling the
 * server_handler with this instance. Each value is requested only while it is still empty, so
 * repeated calls after a successful fill make no further requests. Unicode, get_type and Support
 * then read these cached values and the API version set.
 */
using System.Collections.Generic;

namespace tordeVan
{
    public abstract class CServer
    {
        protected string host_;
        protected bool use_oauth2_;
        protected bool use_cred_cache_;
        protected string version_;
        protected ischema schema_;
        protected string unicode_;
        protected string auth_token_;
        protected string user_;
        /// <summary>
        /// Maps an extension to a type name; it stays empty until get_constants replaces it with
        /// the handler's map, and get_type reads it.
        /// </summary>
        protected Dictionary<string, string> types_ = new Dictionary<string, string>();
        protected server_handler sh_;
        /// <summary>
        /// The constructor replaces this empty set with the caller's set, which Support and
        /// get_supported_api_versions then read.
        /// </summary>
        protected HashSet<string> api_versions_ = new HashSet<string>();

        public abstract bool Connected
        {
            get;
        }

        public abstract string Url
        {
            get;
        }

        public abstract string Authtoken
        {
            get;
            set;
        }

        public abstract string Host
        {
            get;
        }

        public abstract string User
        {
            get;
            set;
        }

        public abstract string CustomerID
        {
            get;
            set;
        }

        public abstract string Preferred_library
        {
            get;
            set;
        }

        public CServer(string server_url, ischema schema, server_handler sh, IweldaVo_UI ui, HashSet<string> api_versions, bool use_oauth2, bool use_cred_cache)
        {
            host_ = server_url;
            schema_ = schema;
            sh_ = sh;
            UI = ui;
            api_versions_ = api_versions;
            use_oauth2_ = use_oauth2;
            use_cred_cache_ = use_cred_cache;
        }

        public IweldaVo_UI UI { get; set; }

        public bool Use_Oauth2
        {
            get
            {
                return use_oauth2_;
            }
        }

        public bool Use_CredCache
        {
            get
            {
                return use_cred_cache_;
            }
        }

        public string Version
        {
            get
            {
                return version_;
            }
        }

        public ischema Schema
        {
            get
            {
                return schema_;
            }
            set
            {
                schema_ = value;
            }
        }

        public bool Unicode
        {
            get
            {
                // The comparison ignores case, so "y" or "Y" gives true; null or any other value,
                // such as "N", gives false.
                return string.Compare(unicode_, "Y", true) == 0;
            }
        }

        public bool Support
        {
            get
            {
                return api_versions_.Contains("V2");
            }
        }

        /// <summary>
        /// Returns the extension itself when no mapping is cached, for example before get_constants
        /// has run.
        /// </summary>
        public virtual string get_type(string _extension)
        {
            if (types_.ContainsKey(_extension))
            {
                return types_[_extension];
            }
            return _extension;
        }

        /// <summary>
        /// Joins the versions with ", " in set enumeration order; {"V1","V2"} gives "V1, V2", and
        /// an empty set gives "n/a".
        /// </summary>
        public string get_supported_api_versions()
        {
            string s = string.Empty;
            if (api_versions_.Count == 0)
            {
                s += @"n/a";
            }
            else
            {
                // The flag suppresses the separator before the first item only.
                bool comma = false;
                foreach (string e in api_versions_)
                {
                    if (comma)
                    {
                        s += ", ";
                    }
                    else
                    {
                        comma = true;
                    }
                    s += e;
                }
            }
            return s;
        }

        public server_handler Handler
        {
            get
            {
                return sh_;
            }
        }

        public abstract void connect();
        public abstract void connect(string auth_token);

        public abstract void disconnect();

        /// <summary>
        /// Does nothing without a handler. Each constant is requested only while its cached value
        /// is empty, so an empty answer from the handler is asked for again on the next call.
        /// </summary>
        protected void get_constants()
        {
            if (sh_ != null)
            {
                if (string.IsNullOrEmpty(version_))
                {
                    version_ = sh_.get_version(this);
                }
                // caches the type list from the server
                if (types_.Count == 0)
                {
                    types_ = sh_.get_types(this);
                }
                if (string.IsNullOrEmpty(unicode_))
                {
                    unicode_ = sh_.get_unicode_support(this);
                }
            }
        }
    }
}
