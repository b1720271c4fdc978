/*
 * Supplies the connection life cycle shared by host sessions. Subclasses provide the login in
 * OnConnect and the requester factories. This class resolves the server URL, checks authentication
 * against the server, and revokes and clears the token on disconnect. The protected fields hold
 * the URL, token, expiry and last error that subclasses expose as properties. ApiRequester
 * performs the authentication check as a GET whose JSON reply carries an auth status.
 */
using System;
using System.Net;
using weldaVo.Utilities;
using weldaVo.iwCommands;

namespace weldaVo.Work.Tools.Host
{
    public abstract class WHostSessionBase
    {
        protected string _url;
        protected string _authToken;
        protected DateTime _authTokenExpiry;

        protected int _lastErrorCode;
        protected string _lastError;

        public WHostSessionBase() : base()
        {
            // Starts with an empty URL and a reset token, so a new session holds no token and
            // GetServerUrl will prompt for a server.
            _url = string.Empty;
            ResetAuthToken();

            _lastErrorCode = 0;

            // Set the latest TLS protocol version to use, overruling the default
            // Here is the link to details on the TLS negotiation:
            // https://www.ietf.org/mail-archive/web/tls/current/msg21692.html
            // Setting this to TLS1.3 cause a protocol violation exception during TCP connection establishment
            // Disabling SSL3 is no longer required after going to TLS1.2 (default in Windows)
            ServicePointManager.SecurityProtocol = ReadRegCustom.GetSecurityProtocolType();
        }

        protected abstract bool OnConnect();

        protected string GetServerUrl()
        {
            string serverUrl = _url;
            // A blank URL opens the login form. If the user does not press OK, the original blank
            // value is returned unchanged.
            if (string.IsNullOrWhiteSpace(serverUrl))
            {
                var frmLogin = IwLoginForm.CreateInstance();
                if (frmLogin.ShowForm() == System.Windows.Forms.DialogResult.OK)
                {
                    serverUrl = frmLogin.BaseWebAddress;
                }
            }
            if (!string.IsNullOrEmpty(serverUrl))
                serverUrl = serverUrl.TrimEnd('/');
            return serverUrl;
        }

        protected abstract ApiRequester CreateApiRequester();

        // for internal use
        protected virtual bool IsConnected()
        {
            weldaVo.Utilities.Log.TraceEnter();
            // A new requester is built for every check.
            bool bret = CreateApiRequester().IsAuthenticated();
            weldaVo.Utilities.Log.TraceExit($"return: {bret}");
            return bret;
        }

        protected virtual bool OnSnapConnect()
        {
            // A session the server still accepts is reused without prompting or logging in again;
            // otherwise this falls back to a full connect.
            if (IsConnected())
            {
                return true;
            }

            return OnConnect();
        }

        protected virtual bool OnDisconnect()
        {
            weldaVo.Utilities.Log.TraceEnter();
            // The value returned to the caller reflects only the revoke step.
            var bret = RevokeAuthToken();

            // regardless of the result above, always reset the state
            ResetAuthToken();
            weldaVo.Utilities.Log.TraceExit($"return: {bret}");
            return bret;
        }

        protected virtual bool RevokeAuthToken()
        {
            var requester = CreateLogoffRequester();
            if (requester == null)
            {
                // Error code 1 marks the no-requester case, which is what happens by default,
                // since CreateLogoffRequester returns null unless overridden.
                _lastErrorCode = 1;
                return false;
            }

            var bret = true;
            var err = requester.Execute();
            // Only status 200 counts as success. Any other code, including other 2xx codes,
            // returns false while still being stored in _lastErrorCode.
            if (err != 200)
            {
                bret = false;
            }

            _lastErrorCode = err;
            _lastError = requester.LastError;
            return bret;
        }

        protected void ResetAuthToken()
        {
            _authToken = string.Empty;
            // MinValue expiry leaves the token looking long expired.
            _authTokenExpiry = DateTime.MinValue;
        }

        protected virtual IWLogoffRequester CreateLogoffRequester()
        {
            return null;
        }

        // Inner class
        protected class ApiRequester : WRequesterBase
        {
            public ApiRequester(IWInterfaces.IWHttpSession session) : base(session)
            {
            }

            public string Operation // use operation as api endpoind (piggyback for making calls to different servers)
            {
                get;
                set;
            }

            /// <summary>
            /// Returns false without a request when the token check fails. Otherwise it sends a GET
            /// to the Operation endpoint and succeeds only when data.auth_status equals
            /// "authenticated", ignoring case. For example,
            /// {"data":{"auth_status":"Authenticated"}} gives true, while a missing data object or
            /// field reaches string.Compare as null and gives false.
            /// </summary>
            public bool IsAuthenticated()
            {
                weldaVo.Utilities.Log.TraceEnter();
                if (IsNullOrExpiredToken())
                {
                    weldaVo.Utilities.Log.TraceExit("false");
                    return false;
                }

                var response = String.Empty;
                var err = Requester.GetRequest(FormRestEndPointFromHost(Operation), ref response);
                if (SUCCESS == err)
                {
                    var ret = JsonSerialize<JsonApiOutput>(response);
                    if (string.Compare(ret?.Data?.AuthStatus, "authenticated", true) == 0)
                    {
                        weldaVo.Utilities.Log.TraceExit("true");
                        return true;
                    }
                }
                weldaVo.Utilities.Log.TraceExit("false");
                return false;
            }

            // Deserialize response to WApplication
            [System.Runtime.Serialization.DataContractAttribute]
            private class JsonApiOutput
            {
                [System.Runtime.Serialization.DataMemberAttribute(Name = "data")]
                public JsonApiData Data
                {
                    get;
                    protected set;
                }
            }//class

            [System.Runtime.Serialization.DataContractAttribute]
            private class JsonApiData
            {
                [System.Runtime.Serialization.DataMemberAttribute(Name = "auth_status")]
                public string AuthStatus
                {
                    get;
                    protected set;
                }
            }//class
        }//class ApiRequester
    }
}
