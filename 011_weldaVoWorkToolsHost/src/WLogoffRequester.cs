/*
 * Ends the server session by requesting session/logout with the session's token, and skips the
 * request when there is no usable token.
 */
using weldaVo.IWInterfaces;
using weldaVo.Utilities;
using weldaVo.Work.Tools;
using System;

namespace weldaVo.Work.Tools.Host
{
    public class WLogoffRequester : WRequesterBase, IWLogoffRequester
    {
        private const string OP_LOGOUT = "session/logout";

        public WLogoffRequester(IWHttpSession session)
           : base(session)
        {
            return;
        }

        // IWLogoffRequestor implementation
        public string LastError
        {
            get;
            private set;
        }
        public int Execute()
        {
            Log.TraceEnter();
            // return 200 - don't bother to check result
            int ret = SUCCESS;
            // Without a valid token there is nothing to revoke, so success is reported without
            // making a request.
            if (IsNullOrExpiredToken())
            {
                Log.TraceExit(String.Format("return: {0} (null or expired auth token)", ret));
                return ret;
            }
            string err = String.Empty;
            ret = Requester.GetRequest(OP_LOGOUT, ref err);
            if (ret != SUCCESS)
            {
                // LastError is set only on failure, and it keeps any earlier value after a later
                // success.
                LastError = err;
            }
            Log.TraceExit(String.Format("return: {0} (logoff)", ret));
            return ret;
        }

        /// <summary>
        /// A public, assignable delegate, so callers that create the requester through it can be
        /// given a different implementation.
        /// </summary>
        public static Func<IWHttpSession, IWLogoffRequester> CreateInstance
            = (session) => { return new WLogoffRequester(session); };
    }

}
