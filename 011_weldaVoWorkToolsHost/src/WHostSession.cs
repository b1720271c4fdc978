/*
 * Connects directly to a server by running a login authenticator, then exposes the resulting
 * token, expiry, user id and error state through the host and HTTP session interfaces. Connect,
 * Disconnect, SnapConnect and Connected only forward to the base class's virtual hooks. This class
 * overrides OnConnect and the factories for the logoff and API requesters.
 */
using System;
using weldaVo.IWInterfaces;
using weldaVo.Work.Tools;
using weldaVo.Work.ADFS;
using weldaVo.Utilities;

namespace weldaVo.Work.Tools.Host
{
    public class WHostSession : WHostSessionBase, IWHostSession, IWHttpSession
    {
        private const int REST_API_VERSION = 1;
        private const string OP_API = "api";

        public WHostSession()
           : base()
        {
            return;
        }

        public WHostSession(string serverUrl)
           : base()
        {
            if (!Uri.IsWellFormedUriString(serverUrl, UriKind.Absolute))
            {
                throw new ArgumentOutOfRangeException("Bad formed Url");
            }
            Url = serverUrl;
        }

        // IWHostSession implementation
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
        public string RestBaseUri
        {
            get
            {
                if (String.IsNullOrEmpty(Url))
                {
                    return null;
                }
                return String.Format("{0}/{1}/v{2}/", Url.TrimEnd('/'), OP_API, RestApiVersion);
            }
        }

        public string Domain
        {
            get
            {
                if (String.IsNullOrEmpty(Url))
                {
                    return null;
                }
                return new Uri(Url).Host;
            }
        }
        public string UserId { get; private set; }
        public string Url
        {
            get
            {
                return _url;
            }
            private set
            {
                _url = value;
            }
        }

        public int RestApiVersion
        {
            get
            {
                return REST_API_VERSION;
            }
        }

        public int LastErrorCode
        {
            get
            {
                return _lastErrorCode;
            }
            private set
            {
                _lastErrorCode = value;
            }
        }
        public string LastError
        {
            get
            {
                return _lastError;
            }
            private set
            {
                _lastError = value;
            }
        }

        public bool Connect()
        {
            return OnConnect();
        }

        public bool Disconnect()
        {
            return OnDisconnect();
        }

        public bool Connected
        {
            get
            {
                return IsConnected();
            }
        }

        public bool SnapConnect()
        {
            return OnSnapConnect();
        }

        // WHostSessionBase implementation
        protected override bool OnConnect()
        {
            Log.TraceEnter();
            bool ret = false;
            // get server hosturl
            string serverUrl = GetServerUrl();
            if (String.IsNullOrEmpty(serverUrl))
            {
                Log.TraceExit("empty server url, operation cancelled");
                return false;
            }
            Log.Debug(String.Format("connect to server: {0}", serverUrl));
            // get auth token
            CommonLoginAuthenticator auth = new CommonLoginAuthenticator();
            auth.AppCookie = MiscUtility.RestoreString("APP_COOKIE_PLACEHOLDER");
            auth.AppID = String.Empty;
            auth.ClientProcId = System.Diagnostics.Process.GetCurrentProcess().Id;
            auth.HostUri = serverUrl;
            auth.LoginType = CommonLoginTypes.MASTER_APP | CommonLoginTypes.USE_SILENT_LOGIN | CommonLoginTypes.DO_NOT_REVOKE_TOKEN | CommonLoginTypes.ALLOW_INTERACTIVE;
            auth.RestApiVersion = RestApiVersion;
            auth.TimeOut = 60;
            // Execute returns the token directly. The error code and text are recorded whether or
            // not a token came back.
            string authToken = auth.Execute();
            LastErrorCode = (int)auth.LastErrorCode;
            LastError = auth.LastError;
            // A null, empty or whitespace-only token counts as failure and leaves Url, the token
            // and its expiry as they were.
            if (!String.IsNullOrWhiteSpace(authToken))
            {
                Url = serverUrl;
                // Token and expiry are stored before the user requester is built, because
                // GetLoginUserId returns empty when the session's token is missing or expired.
                AuthToken = authToken;
                AuthTokenExpiry = auth.TokenExpiry;
                // get user login id
                IWUserRequester requestor = WUserRequester.CreateInstance(this);
                // UserId may end up empty or null if this request fails, and ret is still true.
                UserId = requestor.GetLoginUserId();

                ret = true;
            }
            Log.TraceExit(String.Format("return: {0}", ret));
            return ret;
        }

        protected override IWLogoffRequester CreateLogoffRequester()
        {
            return WLogoffRequester.CreateInstance(this);
        }

        protected override ApiRequester CreateApiRequester()
        {
            // API requests use the same "api" segment that RestBaseUri puts into its path.
            return new ApiRequester(this) { Operation = OP_API };
        }


    }
}
