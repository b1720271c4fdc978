/*
 * Sends an OAuth2 token revocation for a host session. The token is captured when the requester is
 * built, and Execute form-posts it to the revoke endpoint, returning the request status and
 * keeping the response text as LastError on failure.
 */
using System;
using weldaVo.IWInterfaces;
using weldaVo.Utilities;

namespace weldaVo.Work.Tools.Host
{
    public class WLogoffRequester2 : WRequesterBase2, IWLogoffRequester
    {
        private const string OP_LOGOUT = "auth/oauth2/revoke-token";
        private const string FORM_INPUT = "access_token={0}";

        private string AppToken
        {
            get;
            set;
        }

        public WLogoffRequester2(IWHostSession2 session) : base (session)
        {
            // The token is copied now, so a reconnect after construction does not change which
            // token Execute revokes.
            AppToken = session.AuthToken;
        }

        public string LastError
        {
            get;
            private set;
        }

        public int Execute()
        {
            weldaVo.Utilities.Log.TraceEnter();

            var err = SUCCESS;

            // With no usable token there is nothing to revoke, so this reports SUCCESS without
            // sending a request.
            if(IsNullOrExpiredToken())
            {
                weldaVo.Utilities.Log.TraceExit($"return: {err} (null or expired auth token)");
                return err;
            }

            var formInput = string.Format(FORM_INPUT, AppToken);
            string response = string.Empty;
            err = Requester.FormPostRequest(FormRestEndPointFromHost(OP_LOGOUT), formInput, ref response);

            if (err != SUCCESS)
            {
                // LastError stays null after a successful post.
                LastError = response;
            }

            weldaVo.Utilities.Log.TraceExit($"return: {err} (logoff)");
            return err;
        }

        /// <summary>
        /// A settable static delegate rather than a method, so the creation step can be replaced;
        /// WHostSession2.CreateLogoffRequester calls through it.
        /// </summary>
        public static Func<IWHostSession2, IWLogoffRequester> CreateInstance = session =>
        {
            return new WLogoffRequester2(session);
        };
    }
}
