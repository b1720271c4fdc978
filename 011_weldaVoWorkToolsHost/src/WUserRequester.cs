/*
 * Fetches the logged-in user's id from users/me and maps the JSON reply onto two data-contract
 * classes: a wrapper whose data member holds the user's fields.
 */
using weldaVo.IWInterfaces;
using weldaVo.Utilities;
using weldaVo.Work.Tools;
using System;
using System.Runtime.Serialization;

namespace weldaVo.Work.Tools.Host
{
    public class WUserRequester : WRequesterBase, IWUserRequester
    {
        private const string OP_GET_ME = "users/me";

        public WUserRequester(IWHttpSession session)
           : base(session)
        {
            return;
        }

        // IWUserRequest implementation
        public string GetLoginUserId()
        {
            Log.TraceEnter();
            string ret = String.Empty;
            // Without a usable token no request is made and an empty string is returned.
            if (IsNullOrExpiredToken())
            {
                Log.TraceExit("return: null (null or expired auth token)");
                return ret;
            }
            string content = String.Empty;
            if (SUCCESS == Requester.GetRequest(OP_GET_ME, ref content))
            {
                // The reply is read as {"data":{"user_id":...}}. A failed parse or a missing data
                // object makes ret null, so callers may get an empty string, null or an id.
                WJsonDataLoginUser jsonData = JsonSerialize<WJsonDataLoginUser>(content);
                ret = jsonData?.Data?.UserId;
            }
            Log.TraceExit(String.Format("return: {0}", ret));
            return ret;
        }

        /// <summary>
        /// A public, assignable factory, and WHostSession.OnConnect creates its requester through
        /// it.
        /// </summary>
        public static Func<IWHttpSession, IWUserRequester> CreateInstance =
           (session) => { return new WUserRequester(session); };
    }


    /// <summary>
    /// Top-level reply wrapper: the user's fields sit under the "data" key.
    /// </summary>
    [DataContract]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class WJsonDataLoginUser
    {
        [DataMember(Name = "data")]
        public WJsonLoginUser Data
        {
            get;
            protected set;
        }
    }

    /// <summary>
    /// Property names map to the JSON keys given in DataMember, and keys missing from a reply leave
    /// the defaults (null, false or 0). The setters are protected, and the serializer fills them
    /// directly.
    /// </summary>
    [DataContract]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class WJsonLoginUser
    {
        [DataMember(Name = "distinguished_name")]
        public string DistinguishedName
        {
            get;
            protected set;
        }
        [DataMember(Name = "is_external")]
        public bool IsExternal
        {
            get;
            protected set;
        }
        [DataMember(Name = "user_id")]
        public string UserId
        {
            get;
            protected set;
        }
        [DataMember(Name = "user_id_ex")]
        public string UserIdEx
        {
            get;
            protected set;
        }
        [DataMember(Name = "preferred_database")]
        public string PreferredDatabase
        {
            get;
            protected set;
        }
        [DataMember(Name = "full_name")]
        public string FullName
        {
            get;
            protected set;
        }
        [DataMember(Name = "user_domain")]
        public string UserDomain
        {
            get;
            protected set;
        }
        [DataMember(Name = "sync_id")]
        public string SyncId
        {
            get;
            protected set;
        }
        [DataMember(Name = "user_nos ")]
        public string UserNos
        {
            get;
            protected set;
        }
        [DataMember(Name = "email")]
        public string Email
        {
            get;
            protected set;
        }
        [DataMember(Name = "pwd_never_expire")]
        public bool PasswordNeverExpire
        {
            get;
            protected set;
        }
        [DataMember(Name = "user_num")]
        public int UserNum
        {
            get;
            protected set;
        }
        [DataMember(Name = "database")]
        public string Database
        {
            get;
            protected set;
        }
    }
}
