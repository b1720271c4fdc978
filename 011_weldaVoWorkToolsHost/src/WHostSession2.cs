/*
 * Holds one server connection for host tools. Connect resolves a server URL, prompting for one
 * when none is set, and runs the shared login authenticator. When it gets a non-blank token, it
 * records the token, the user details and the REST and customer endpoints. Connected, SnapConnect,
 * Disconnect and the requester plumbing come from WHostSessionBase, which calls back into
 * OnConnect, RevokeAuthToken and the requester factories here. Domain, RestApiVersion, CustomerId
 * and WebUrlPrefix are derived from the values a successful connect stores.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using weldaVo.IWInterfaces;
using weldaVo.iwObjects;
using weldaVo.Work.ADFS;
using weldaVo.iwCommands;
using System.Runtime.InteropServices;
using weldaVo.Utilities;

namespace weldaVo.Work.Tools.Host
{
    [ComDefaultInterface(typeof(IWHostSession2))]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C754E1E0-6566-4DF8-821B-405506EF3221")]
    [ProgId("WTools.Host.WHostSession2")]
    public class WHostSession2 : WHostSessionBase, IWHostSession2
    {
        /// <summary>
        /// Version assumed when RestBaseUri is unset or has no /api/v&lt;n&gt; segment.
        /// </summary>
        private const int REST_API_VERSION = 2;
        private const string OP_API = "weldavo/api";
        /// <summary>
        /// Web app versions equal to or above this one get the /work URL prefix; see
        /// GetWebUrlPrefix.
        /// </summary>
        private const string MIN_WEBAPP_VER = "10.2.1.0";
        private const string PREFIX_WORK = "/work";

        /// <summary>
        /// Static, so one authenticator is shared by every WHostSession2 in the process. It is
        /// created on the first connect and then reused.
        /// </summary>
        private static CommonLoginAuthenticator2 _auth;
        private IWWeldaVoWorkConnector _connector;
        /// <summary>
        /// Cached after the first successful version lookup. While it stays null, every
        /// WebUrlPrefix read queries the server again.
        /// </summary>
        private Version _webVersion;

        public WHostSession2() : base()
        {
        }

        public WHostSession2(string serverUrl) : base()
        {
            // Only absolute, well-formed URLs are accepted. A relative value such as "server/api"
            // throws here, before Url is set.
            if (!Uri.IsWellFormedUriString(serverUrl, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException("serverUrl", "server url is not well formed");
            }

            Url = serverUrl;
        }

        /// <summary>
        /// Passed together with RegisteredExtensionID to the authenticator at login and at logout.
        /// Readable only by this class and its subclasses.
        /// </summary>
        public string RegisteredClientID
        {
            protected get;
            set;
        }

        public string RegisteredExtensionID
        {
            protected get;
            set;
        }

        // IWSession impl

        public string AuthToken
        {
            get
            {
                return _authToken;
            }
            set
            {
                _authToken = value;
            }
        }

        public DateTime AuthTokenExpiry
        {
            get
            {
                return _authTokenExpiry;
            }
            set
            {
                _authTokenExpiry = value;
            }
        }

        /// <summary>
        /// Each read asks the server whether the current token is still authenticated, so it costs
        /// a network round trip.
        /// </summary>
        public bool Connected { get { return IsConnected(); } }

        public string Domain
        {
            get
            {
                // Prefers the host derived from the REST base and falls back to the configured
                // Url. With neither set the result is null, and a value that is not absolute makes
                // the Uri constructor throw.
                var hostUrl = RestHostUrl;
                if (string.IsNullOrEmpty(hostUrl))
                {
                    hostUrl = Url;
                }

                if (!string.IsNullOrEmpty(hostUrl))
                {
                    var uri = new Uri(hostUrl);
                    return uri.Host;
                }

                return null;
            }
        }

        public string LastError
        {
            get
            {
                return _lastError;
            }
            protected set
            {
                _lastError = value;
            }
        }

        public int LastErrorCode
        {
            get
            {
                return _lastErrorCode;
            }
            protected set
            {
                _lastErrorCode = value;
            }
        }

        public string PreferredLibrary
        {
            get;
            protected set;
        }

        public string UserEmail
        {
            get;
            protected set;
        }

        public int RestApiVersion
        {
            get
            {
                var version = REST_API_VERSION;
                if(!string.IsNullOrEmpty(RestBaseUri))
                {
                    // Example: a RestBaseUri ending in "/api/v3" yields 3, and with no match the
                    // default of 2 stays. A digit run too long for int makes TryParse fail and set
                    // version to 0.
                    var match = Regex.Match(RestBaseUri, @"/api/v(\d+)", RegexOptions.IgnoreCase);
                    if(match.Success && match.Groups.Count == 2)
                    {
                        int.TryParse(match.Groups[1].Value, out version);
                    }
                }

                return version;
            }
        }

        public string RestBaseUri
        {
            get;
            protected set;
        }

        public string RestHostUrl
        {
            get
            {
                // from RESTful end-point
                if (!string.IsNullOrEmpty(RestBaseUri))
                {
                    // Once connected, the REST base wins over Url, so the two can name different
                    // hosts.
                    return UrlUtil.GetHostUrl(RestBaseUri);
                }

                return UrlUtil.GetHostUrl(Url);
            }
        }

        public string CustomerRestEndPoint
        {
            get;
            protected set;
        }

        public string CustomerId
        {
            get
            {
                if (string.IsNullOrEmpty(CustomerRestEndPoint))
                {
                    return null;
                }

                // SAAS: https://host:port/restapi/v1/customers/[customerId]
                var match1 = Regex.Match(CustomerRestEndPoint, "customers/(\\w+)$", RegexOptions.IgnoreCase);
                if (match1.Success && match1.Groups.Count == 2)
                {
                    return match1.Groups[1].Value;
                }

                return null;
            }
        }

        public string Url
        {
            get
            {
                return _url;
            }
            protected set
            {
                // Trailing slashes are removed on every assignment, so a value ending in "/" or
                // "//" is stored without them.
                _url = value.TrimEnd('/');
            }
        }

        public string UserId
        {
            get;
            protected set;
        }

        // IWHostSession

        public bool Connect()
        {
            return OnConnect();
        }

        public bool Disconnect()
        {
            return OnDisconnect();
        }

        public bool SnapConnect()
        {
            return OnSnapConnect();
        }

        public bool RenewAuthToken()
        {
            // Renewal is a full login: it runs the same path as Connect, including the URL prompt
            // when no Url is set.
            return OnConnect();
        }

        public bool IsServerReachable
        {
            get
            {
                return PingServer();
            }
        }

        public IWWeldaVoWorkConnector WorkConnector
        {
            get
            {
                // The factory returns null when the link handler is not installed. In that case
                // nothing is cached and the next read checks again.
                if (_connector == null)
                {
                    _connector = WWeldaVoWorkConnector.CreateInstance(this);
                }

                return _connector;
            }
        }

        public string WebUrlPrefix
        {
            get
            {
                return GetWebUrlPrefix();
            }
        }

        // for internal use
        protected override bool OnConnect()
        {
            weldaVo.Utilities.Log.TraceEnter();
            bool bret = false;
            // Returns the stored Url or, when that is blank, the URL entered in the login form.
            // Cancelling the form leaves it empty and ends the connect here with false.
            string serverUrl = GetServerUrl();
            if (string.IsNullOrEmpty(serverUrl))
            {
                weldaVo.Utilities.Log.TraceExit("empty server url, operation cancelled");
                return false;
            }
            weldaVo.Utilities.Log.Debug($"connect to server: {serverUrl}");
            // The authenticator is shared, and its settings below are rewritten on each connect,
            // so it holds the host and process id of the most recent caller.
            NewAuthObject();

            _auth.AppCookie = MiscUtility.RestoreString("APP_COOKIE_PLACEHOLDER");
            _auth.ClientProcId = Process.GetCurrentProcess().Id;
            _auth.HostUri = serverUrl;
            // The combined flag value enables every one of the five listed login types at once.
            _auth.LoginType = CommonLoginTypes.CLT_TRANS_NATIVE | CommonLoginTypes.CLT_TRANS_SAML | CommonLoginTypes.CLT_PROXIMITY_NATIVE | CommonLoginTypes.CLT_PROXIMITY_SAML | CommonLoginTypes.CLT_OAUTH;

            var authToken = _auth.ExecuteStringString(RegisteredClientID, RegisteredExtensionID);
            // Error details are copied before the token check, so they describe this attempt even
            // when login fails. A failed attempt leaves the previous token, Url and user details
            // in place.
            LastErrorCode = (int)_auth.LastErrorCode;
            LastError = _auth.LastError;
            if (!string.IsNullOrWhiteSpace(authToken))
            {
                Url = serverUrl.TrimEnd('/');
                AuthToken = authToken;
                // No expiry is taken from the login result. MaxValue keeps the token from ever
                // counting as expired locally, so validity is left to the server check behind
                // Connected.
                AuthTokenExpiry = DateTime.MaxValue;
                UserId = _auth.UserId;
                UserEmail = _auth.UserEmail;
                PreferredLibrary = _auth.PreferredLibrary;
                // Both endpoint values feed RestApiVersion, RestHostUrl, Domain and CustomerId.
                // Trimming the trailing slash keeps the CustomerId pattern anchored at the id.
                RestBaseUri = _auth.RestApiBaseUri.TrimEnd('/');
                CustomerRestEndPoint = _auth.CustomerRestEndPoint.TrimEnd('/');
                bret = true;
            }
            weldaVo.Utilities.Log.TraceExit($"return: {bret}");
            return bret;
        }

        private static void NewAuthObject()
        {
            if (_auth == null)
            {
                _auth = new CommonLoginAuthenticator2();
            }
        }

        protected override IWLogoffRequester CreateLogoffRequester()
        {
            return WLogoffRequester2.CreateInstance(this);
        }

        protected override ApiRequester CreateApiRequester()
        {
            // Operation names the endpoint that IsAuthenticated queries for the auth status.
            return new ApiRequester(this) { Operation = OP_API };
        }

        protected bool PingServer()
        {
            var serverStatus = new ServerConnectionStatus()
            {
                Url = Url
            };

            return serverStatus.IsServerReachable();
        }

        /// <summary>
        /// Replaces the base logoff request: logout goes through the shared authenticator, its
        /// outcome is not checked, and true is returned. If no connect has created the
        /// authenticator yet, nothing is sent.
        /// </summary>
        protected override bool RevokeAuthToken()
        {
            if (_auth != null)
            {
                _auth.LogoutApplicationAsync(RegisteredClientID, RegisteredExtensionID, AuthToken);
            }

            return true;
        }

        protected string GetWebUrlPrefix()
        {
            var prefix = "";
            try
            {
                if (_webVersion == null)
                {
                    _webVersion = WWebAppVersionRequester.CreateInstance(this).GetVersionInfo();
                }

                if (_webVersion != null && _webVersion.CompareTo(new Version(MIN_WEBAPP_VER)) > -1)
                {
                    prefix = PREFIX_WORK;
                }
            }
            catch (Exception ex)
            {
                // Any lookup failure is logged and swallowed, so the caller gets an empty prefix.
                // Because _webVersion stays null, the lookup is retried on the next read.
                Log.PublishException(ExceptionType.NONSPECIFIC, ex, "GetWebUrlPrefix");
            }
            return prefix;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only marks the object disposed; no token is revoked here, so Disconnect is what logs
        /// off.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
