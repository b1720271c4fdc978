/*
 * Authenticates a host session through a separate session cache process rather than logging in
 * directly, and talks to that process over named pipes. Requests go to a pipe named from the
 * cookie. Replies come back on a response pipe unique to this instance, served by Server. Server's
 * ReceivedMessage handler stores each result, then signals _waitHandle for auth replies or
 * _pingHandle for either kind of ping reply. OnConnect launches the cache, sends an encrypted auth
 * request and blocks in WaitForResponse until a reply arrives or the cache stops reporting
 * progress. The exchanges that start and stop Server or reset the handles hold _sync, so they run
 * one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

using weldaVo.Utilities;
using weldaVo.Work.Tools;
using weldaVo.Work.RestServices;
using weldaVo.iwObjects;
using System.Threading;

namespace weldaVo.Work.Tools.Host
{
    public class WCacheableHostSession : WHostSession2, IWSessionCache
    {
        /// <summary>
        /// One auth wait lasts 30 s. With MAX_RETRY 10 and a 10 s ping after each timeout,
        /// WaitForResponse can block for up to 10 × (30 + 10) = 400 s.
        /// </summary>
        private const int WAIT_INTERVAL = 30 * 1000; // 30 seconds
        private const int PING_INTERVAL = 10 * 1000; // 10 seconds
        private const int MAX_RETRY = 10;
        /// <summary>
        /// _waitHandle is set only by the auth reply handler, while _pingHandle is shared by both
        /// ping reply types. Each waiter resets its handle before sending, so an old signal is not
        /// taken as a new reply.
        /// </summary>
        protected AutoResetEvent _waitHandle; // from server
        protected AutoResetEvent _pingHandle; // from server
        /// <summary>
        /// Serializes the pipe exchanges, because Server, both handles and the fields the reply
        /// handlers fill are shared by OnConnect, IsRunning, StartSessionCache and RevokeAuthToken.
        /// </summary>
        private object _sync = new object();

        public WCacheableHostSession(Guid cookie)
           : base()
        {
            // The cookie names the cache's request pipe and is passed to the launched cache, so an
            // empty Guid is rejected.
            if (cookie == Guid.Empty)
            {
                throw new ArgumentNullException("cookie");
            }
            Cookie = cookie;
            Init();
        }

        public WCacheableHostSession(Guid cookie, string serverUrl)
           : base(serverUrl)
        {
            if (cookie == Guid.Empty)
            {
                throw new ArgumentNullException("cookie");
            }
            Cookie = cookie;
            Init();
        }

        protected Guid Cookie { get; set; }
        private WIPCServer Server { get; set; }
        private string ResponsePipeName { get; set; }
        /// <summary>
        /// Both sides meet on this name: StartSessionCache launches the cache with the same cookie
        /// as /guid:, so a cookie G gives a pipe name ending in -G.
        /// </summary>
        private string SessionCachePipeName { get { return "weldaVo Work session cache service pipe-" + Cookie.ToString(); } }
        /// <summary>
        /// Filled from the auth ping reply. WaitForResponse keeps waiting only while it is true.
        /// </summary>
        private bool AuthInProgress { get; set; }
        /// <summary>
        /// Process id taken from the last plain ping reply. IsRunning clears it to 0 before
        /// pinging, so it stays 0 when no reply arrives.
        /// </summary>
        protected int SessionCacheProcId { get; set; }

        private void Init()
        {
            // A fresh Guid per instance, so replies the cache sends back reach only this session's
            // Server.
            ResponsePipeName = Guid.NewGuid().ToString();
            Server = new WIPCServer(ResponsePipeName);
            // The handler is attached here, before any Start, because replies are delivered only
            // through this event.
            Server.ReceivedMessage += Server_ReceivedMessage;
            _waitHandle = new AutoResetEvent(false);
            _pingHandle = new AutoResetEvent(false);
        }

        #region disposable

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Releases the pipe server and both handles only on explicit disposal, then always lets
        /// the base class dispose its own part. The flag makes a second call skip the release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Server.Dispose();
                    Server = null;
                    _waitHandle.Dispose();
                    _waitHandle = null;
                    _pingHandle.Dispose();
                    _pingHandle = null;
                }
                disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #endregion

        // override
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
            // make sure the session cache is running
            if (!StartSessionCache())
            {
                Log.TraceExit("start session cache failed");
                return false;
            }
            try
            {
                lock (_sync)
                {
                    // Clears any signal left from an earlier reply. Server starts before the
                    // request goes out, so the cache's answer has a listener.
                    _waitHandle.Reset();
                    Server.Start();
                    // get auth token
                    AuthToken = String.Empty;
                    // Client and extension ids are encrypted with EncryptString, while the host
                    // URL and the response pipe name travel as plain text.
                    WIPCClient<WIPCSessionCacheAuthRequest>.Send(SessionCachePipeName,
                        new WIPCSessionCacheAuthRequest
                        {
                            ClientProcId = Process.GetCurrentProcess().Id,
                            Client = EncryptString(RegisteredClientID),
                            ExtensionID = EncryptString(RegisteredExtensionID),
                            HostUri = serverUrl,
                            ResponsePipeName = ResponsePipeName
                        });
                    WaitForResponse(serverUrl);
                    // Server stops whether or not a reply came. ret is true only if the auth
                    // handler decrypted a non-empty token.
                    Server.Stop();
                    ret = !String.IsNullOrEmpty(AuthToken);
                }
            }
            catch (System.Exception ex)
            {
                Log.PublishException(ExceptionType.ExceptionTypeError, ex, "OnConnect");
            }
            Log.TraceExit(String.Format("return: {0}", ret));
            return ret;
        }

        // start session cache if it is not running
        private bool StartSessionCache()
        {
            bool ret = false;
            Log.TraceEnter();
            try
            {
                lock (_sync)
                {
                    // get self locaiton
                    UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                    // CodeBase is a file URI, so its path is unescaped (for example %20 back to a
                    // space) before taking the folder that must hold iwsessioncache.exe.
                    string serviceLocation = Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path)), "iwsessioncache.exe");
                    if (IWorkFile.Exists(serviceLocation))
                    {
                        IfIWorkProcessStartInfo startInfo = IWorkProcessStartInfo.CreateInstance();
                        startInfo.Arguments = String.Format("/guid:{0}", Cookie.ToString());
                        startInfo.UseShellExecute = true;
                        startInfo.FileName = serviceLocation;
                        // A launch is issued on every call, with no check for an instance already
                        // running. ret only means the launch was issued, not that the cache is
                        // answering.
                        IWorkProcess.StartWithStartInfo(startInfo);
                        ret = true;
                    }
                    else
                    {
                        Log.TraceExit(String.Format("session cache executable missing: {0}", serviceLocation));
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.PublishException(ExceptionType.ExceptionTypeError, ex, "StartSessionCache");
            }
            Log.TraceExit();
            return ret;
        }

        /// <summary>
        /// Waits for the auth reply in slices of WAIT_INTERVAL. After each slice that ends without
        /// a reply, it pings the cache and keeps waiting only if the ping is sent, answered within
        /// PING_INTERVAL, and reports that auth is still in progress. Returning says nothing about
        /// whether a reply arrived, so callers check AuthToken.
        /// </summary>
        protected void WaitForResponse(string hostUri)
        {
            for (int i = 0; i < MAX_RETRY; ++i)
            {
                if (_waitHandle.WaitOne(WAIT_INTERVAL))
                {
                    break;
                }
                // ping the session cache to see if it is still working
                _pingHandle.Reset();
                // Reset first so that a true value left by an earlier ping cannot extend the wait.
                AuthInProgress = false;
                if (!WIPCClient<WIPCSessionCacheAuthPingRequest>.Send(SessionCachePipeName,
                        new WIPCSessionCacheAuthPingRequest() { HostUri = hostUri, ResponsePipeName = ResponsePipeName }))
                {
                    break;
                }
                if (!_pingHandle.WaitOne(PING_INTERVAL) || !AuthInProgress)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Dispatches by the message's runtime type. Any other message type is only logged.
        /// </summary>
        void Server_ReceivedMessage(WIPCMessageBase message)
        {
            if (message is WIPCSessionCacheAuthResponse)
            {
                OnReceivedMessage(message as WIPCSessionCacheAuthResponse);
                return;
            }
            if (message is WIPCSessionCacheAuthPingResponse)
            {
                OnReceivedMessage(message as WIPCSessionCacheAuthPingResponse);
                return;
            }
            if (message is WIPCSessionCachePingResponse)
            {
                OnReceivedMessage(message as WIPCSessionCachePingResponse);
                return;
            }
            Log.Error(String.Format("received un-supported message: {0}", message.TypeFullName));
        }

        private void OnReceivedMessage(WIPCSessionCacheAuthResponse message)
        {
            // Error fields are copied even when no token came back, so a failed login still leaves
            // its reason on the session.
            LastErrorCode = message.LastErrorCode;
            LastError = message.LastError;
            // The token arrives encrypted and is decrypted with the same key and IV that
            // EncryptString uses.
            AuthToken = DecryptString(message.AuthToken);
            if (!String.IsNullOrEmpty(AuthToken))
            {
                Url = message.HostUri.TrimEnd('/');
                // Expiry is set to the maximum date, so IsNullOrExpiredToken never treats a cached
                // token as expired.
                AuthTokenExpiry = DateTime.MaxValue;
                UserId = message.UserId;
                // cache rest info
                UserEmail = message.UserEmail;
                PreferredLibrary = message.PreferredLibrary;
                // Trailing slashes are trimmed so the endpoint helpers can join paths with a
                // single '/'.
                RestBaseUri = message.RestBaseUri.TrimEnd('/');
                CustomerRestEndPoint = message.CustomerRestEndPoint.TrimEnd('/');
            }
            // release wait
            _waitHandle.Set();
        }

        private void OnReceivedMessage(WIPCSessionCacheAuthPingResponse message)
        {
            AuthInProgress = message.AuthInProgress;
            _pingHandle.Set();
        }

        private void OnReceivedMessage(WIPCSessionCachePingResponse message)
        {
            SessionCacheProcId = message.SenderProcId;
            _pingHandle.Set();
        }

        /// <summary>
        /// Returns empty for null or empty input. Otherwise it writes the text through a
        /// StreamWriter into a Rijndael encrypting stream, using the key and IV set below (the same
        /// ones DecryptString uses), and returns the ciphertext as Base64.
        /// </summary>
        private string EncryptString(string plainText)
        {
            if (String.IsNullOrEmpty(plainText))
            {
                return String.Empty;
            }
            byte[] encrypted;
            // Create an RijndaelManaged object
            // with the specified key and IV.
            using (RijndaelManaged rijAlg = new RijndaelManaged())
            {
                rijAlg.Key = new byte[32] /* KEY_PLACEHOLDER */;
                rijAlg.IV = new byte[16] /* IV_PLACEHOLDER */;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        // Disposing the StreamWriter closes the CryptoStream, which writes the
                        // final padded block. ToArray therefore has to run after the writer's
                        // using block to capture the complete ciphertext.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }
            // Return the encrypted bytes from the memory stream.
            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Reverses EncryptString: it Base64-decodes the input, decrypts it with the same key and
        /// IV, and reads the plaintext back. Null or empty input gives empty, while malformed
        /// Base64 or ciphertext throws to the caller.
        /// </summary>
        private string DecryptString(string cipherText)
        {
            if (String.IsNullOrEmpty(cipherText))
            {
                return String.Empty;
            }
            string ret = String.Empty;

            // Create an RijndaelManaged object
            // with the specified key and IV.
            using (RijndaelManaged rijAlg = new RijndaelManaged())
            {
                rijAlg.Key = new byte[32] /* KEY_PLACEHOLDER */;
                rijAlg.IV = new byte[16] /* IV_PLACEHOLDER */;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            ret = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return ret;

        }

        /// <summary>
        /// Sends a logout carrying the current Url and token but does not start Server or wait for
        /// a reply. ret only reports whether the send succeeded.
        /// </summary>
        protected override bool RevokeAuthToken()
        {
            Log.TraceEnter();
            bool ret;
            try
            {
                lock (_sync)
                {
                    ret = WIPCClient<WIPCSessionCacheLogoutRequest>.Send(
                        SessionCachePipeName,
                        new WIPCSessionCacheLogoutRequest
                        {
                            ClientProcId = Process.GetCurrentProcess().Id,
                            Client = EncryptString(RegisteredClientID),
                            ExtensionID = EncryptString(RegisteredExtensionID),
                            HostUri = Url,
                            AuthToken = AuthToken
                        });
                }
            }
            catch (System.Exception ex)
            {
                Log.PublishException(ExceptionType.ExceptionTypeError, ex, "RevokeAuthToken");
                ret = false;
            }
            Log.TraceExit(String.Format("return: {0}", ret));
            return ret;
        }

        /// <summary>
        /// Launches the cache and then pings it. Returns the cache's process id, or 0 if the launch
        /// could not be issued or no ping reply came within PING_INTERVAL.
        /// </summary>
        public int Start()
        {
            Log.TraceEnter();
            int ret = 0;
            if (StartSessionCache())
            {
                ret = IsRunning();
            }
            Log.TraceExit(ret.ToString());
            return ret;
        }

        /// <summary>
        /// Finds the cache through IsRunning and kills that process. Returns the killed process id,
        /// or 0 when nothing answered, the process was not found, or an exception was caught.
        /// </summary>
        public int Terminate()
        {
            Log.TraceEnter();
            int ret = 0;
            try
            {
                if ((ret = IsRunning()) > 0)
                {
                    IfIWorkProcess proc = IWorkProcess.GetProcessById(ret);
                    if (proc != null)
                    {
                        proc.Kill();
                    }
                    else
                    {
                        Log.Error(String.Format("could not find process with id {0}, abort", ret));
                        ret = 0;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.PublishException(ExceptionType.ExceptionTypeError, ex, "Terminate");
                ret = 0;
            }
            Log.TraceExit(ret.ToString());
            return ret;

        }

        /// <summary>
        /// Pings the cache over its pipe and returns the process id from the reply, or 0 if none
        /// comes. Server runs only for the length of this exchange.
        /// </summary>
        public int IsRunning()
        {
            Log.TraceEnter();
            int ret = 0;
            try
            {
                lock (_sync)
                {
                    _pingHandle.Reset();
                    Server.Start();
                    // ping server
                    SessionCacheProcId = 0;
                    if (WIPCClient<WIPCSessionCachePingRequest>.Send(SessionCachePipeName,
                            new WIPCSessionCachePingRequest() { ResponsePipeName = ResponsePipeName }))
                    {
                        if (_pingHandle.WaitOne(PING_INTERVAL))
                        {
                            ret = SessionCacheProcId;
                        }
                    }
                    // clean up
                    Server.Stop();
                }
            }
            catch (System.Exception ex)
            {
                Log.PublishException(ExceptionType.ExceptionTypeError, ex, "IsRunning");
            }

            Log.TraceExit(ret.ToString());
            return ret;
        }
    }
}
