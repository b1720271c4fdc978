/*
 * Reads the web app's version string from the server and turns it into a four-part System.Version.
 * It returns null when the request fails or the text cannot be parsed as a version.
 */
using System;
using System.Runtime.Serialization;

namespace weldaVo.Work.Tools.Host
{
    using weldaVo.Utilities;
    using weldaVo.Work.Tools;
    using System.Text.RegularExpressions;

    public class WWebAppVersionRequester : WRequesterBase2, IWWebAppVersionRequester
    {
        private const string OP_WEB_VERSION = "work/web/version-info";

        public WWebAppVersionRequester(IWHostSession2 session)
           : base(session)
        {
            return;
        }

        // IWWebAppVersionRequestor implementation
        public Version GetVersionInfo()
        {
            Log.TraceEnter();
            Version ret = null;
            string content = String.Empty;
            // The path is joined to the session's Url through FormRestEndPointFromHost, not to the
            // customer REST endpoint.
            if (SUCCESS == Requester.GetRequest(FormRestEndPointFromHost(OP_WEB_VERSION), ref content))
            {
                WJsonDataWebAppVersion version = JsonSerialize<WJsonDataWebAppVersion>(content);
                // if failed to parse, return null
                string sVersion = version?.Data?.Version;
                if (!String.IsNullOrEmpty(sVersion))
                {
                    // keep the leading version ("9.7.4 (Process 11, Build 16)" gives 9.7.4.0: the parts it
                    // lacks are 0, so it compares equal to 9.7.4.0) and remove everything could not be
                    // formatted into .net Version object
                    sVersion = Regex.Replace(sVersion.Split(' ')[0], "[^0-9/.]", "");
                    // Only digits, dots and slashes survive the filter. Text that TryParse
                    // rejects, such as text with a leftover slash, leaves ret null.
                    if (Version.TryParse(sVersion, out ret))
                    {
                        // Version reports missing components as -1, so Math.Max lifts them to 0,
                        // and "9.7" becomes 9.7.0.0.
                        ret = new Version(ret.Major, ret.Minor, Math.Max(ret.Build, 0), Math.Max(ret.Revision, 0));
                    }
                }
            }
            Log.TraceExit(String.Format("{0}", ret));
            return ret;
        }

        /// <summary>
        /// A public, assignable factory, so callers that create through it can substitute another
        /// requester.
        /// </summary>
        public static Func<IWHostSession2, IWWebAppVersionRequester> CreateInstance =
           (session) => { return new WWebAppVersionRequester(session); };
    }

    [DataContract]
    public class WJsonDataWebAppVersion
    {
        [DataMember(Name = "data")]
        public WJsonWebAppVersion Data
        {
            get;
            protected set;
        }
    }

    [DataContract]
    public class WJsonWebAppVersion
    {
        //{
        //    "data": {
        //                "version": "9.7.4 (Process 11, Build 16)"
        //            }
        //}
        [DataMember(Name = "version")]
        public string Version
        {
            get;
            protected set;
        }
    }
}
