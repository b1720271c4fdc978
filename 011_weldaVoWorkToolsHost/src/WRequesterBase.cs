/*
 * Serves as the base for REST requesters. The constructor requires a session and builds an HTTP
 * requester for it through WHostFactory. The helpers check the token, convert between JSON and
 * objects, and join endpoint paths. WRequesterBase2 adds endpoints rooted at the customer REST
 * endpoint of an IWHostSession2 session.
 */
using weldaVo.IWInterfaces;
using weldaVo.Utilities;
using weldaVo.Work.Tools;
using weldaVo.Work.RestServices;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace weldaVo.Work.Tools.Host
{
    public abstract class WRequesterBase
    {
        /// <summary>
        /// HTTP status that derived requesters compare against the status returned by a request.
        /// </summary>
        protected const int SUCCESS = 200;

        protected IWHttpRequester Requester
        {
            get;
            set;
        }

        protected WHttpRequestQuery RequestQuery
        {
            get;
            set;
        }

        public WRequesterBase(IWHttpSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            Requester = WHostFactory.CreateHttpRequester(session);
            RequestQuery = new WHttpRequestQuery();
        }

        // helpers
        public bool IsNullOrExpiredToken()
        {
            // A token counts as unusable when there is no session, the token is empty, or its
            // expiry is earlier than the local current time. An expiry of DateTime.MaxValue never
            // counts as expired.
            if ((Requester == null) || (Requester.Session == null))
            {
                return true;
            }
            if (String.IsNullOrEmpty(Requester.Session.AuthToken))
            {
                return true;
            }
            if (Requester.Session.AuthTokenExpiry < DateTime.Now)
            {
                return true;
            }
            return false;
        }

        // json helpers
        protected T JsonSerialize<T>(string jsonInput) where T:class
        {
            // Parses JSON text into T. Empty input gives null, and a parse failure is logged and
            // also gives null, so callers must handle null.
            if (String.IsNullOrEmpty(jsonInput))
            {
                return null;
            }
            T ret = null;
            using (MemoryStream ms = new MemoryStream(ASCIIEncoding.UTF8.GetBytes(jsonInput)))
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                try
                {
                    ret = (ser.ReadObject(ms)) as T;
                }
                catch (System.Exception ex)
                {
                    Log.PublishException(ExceptionType.ExceptionTypeError, ex, ex.Message);
                }
            }
            return ret;
        }

        protected string JsonDeserialize<T>(T input) where T:class
        {
            // Writes input out as JSON text. Null input gives null, and a write failure is logged
            // and also gives null.
            if (input == null)
            {
                return null;
            }
            string ret = null;
            using (MemoryStream ms = new MemoryStream())
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                try
                {
                    ser.WriteObject(ms, input);
                    // GetBuffer returns the whole internal buffer, whose unused tail is zero
                    // bytes, so the text is cut at the first zero byte: 40 bytes written into a
                    // 256-byte buffer give pos 40. If no zero byte is found, the full buffer is
                    // used.
                    byte[] buf = ms.GetBuffer();
                    int pos = Array.IndexOf(buf, (byte)0);
                    ret = Encoding.UTF8.GetString(buf, 0, pos == -1 ? buf.Length : pos);
                }
                catch (System.Exception ex)
                {
                    Log.PublishException(ExceptionType.ExceptionTypeError, ex, "ToJsonString");
                }
            }
            return ret;
        }

        // common endpoint helpers
        protected string FormRestEndPointFromHost(string resource)
        {
            return String.Format("{0}/{1}",
                Requester.Session.Url.TrimEnd('/'),
                resource.TrimStart('/'));
        }
    }

    public abstract class WRequesterBase2 : WRequesterBase
    {
        /// <summary>
        /// Takes IWHostSession2 so that the casts in CustomerRestEndPoint and PreferredLibrary find
        /// the REST fields.
        /// </summary>
        public WRequesterBase2(IWHostSession2 session)
            : base(session)
        {
            RequesterQuery = new WHttpRequesterQuery();
        }

        protected IWHttpRequesterQuery RequesterQuery
        {
            get;
            set;
        }

        // commone endpoint helpers
        protected string FormRestEndPointFromCustomerId(string resource)
        {
            return String.Format("{0}/{1}", 
                CustomerRestEndPoint.TrimEnd('/'),
                resource.TrimStart('/'));
        }

        // common endpoint helpers
        protected string FormRestEndPointFromPreferredLibrary(string resource)
        {
            // An endpoint "E/", library L and "/docs" give "E/libraries/L/docs". PreferredLibrary
            // is inserted without trimming or escaping.
            return String.Format("{0}/libraries/{1}/{2}",
                CustomerRestEndPoint.TrimEnd('/'),
                PreferredLibrary,
                resource.TrimStart('/'));
        }

        protected string CustomerRestEndPoint
        {
            get
            {
                return (Requester.Session as IWHostSession2).CustomerRestEndPoint;
            }
        }
        protected string PreferredLibrary
        {
            get
            {
                return (Requester.Session as IWHostSession2).PreferredLibrary;
            }
        }
    }
}
