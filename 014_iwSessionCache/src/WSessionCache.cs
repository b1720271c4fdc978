/*
 * Runs a named-pipe server for one cookie and answers authentication, ping and logout messages
 * from client processes. Auth requests go into RequestQueue and run one at a time on a dedicated
 * STA thread through a static CommonLoginAuthenticator2, and each result is stored in
 * ResponseQueue under its reply pipe name. A separate task sends every stored response and then
 * clears the dictionary. Ping and logout messages are handled straight away on the thread pool,
 * and Start must run before any request is served.
 */
using weldaVo.iwObjects;
using weldaVo.Utilities;
using weldaVo.Work.ADFS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;


namespace iwSessionCache
{
    internal class WSessionCache : IDisposable
    {
        #region

        /// <summary>
        /// Static, so every WSessionCache in the process shares one authenticator; it is created on
        /// the first auth request and used only while _syncResponse is held.
        /// </summary>
        private static CommonLoginAuthenticator2 _auth;

        #endregion

        #region members.

        private WIPCServer Server { get; set; }
        private bool Running { get; set; }
        private Guid Cookie { get; set; }

        /// <summary>
        /// Guards ResponseQueue and _auth, so an auth run, a logout and a response send never
        /// overlap.
        /// </summary>
        private object _syncResponse;
        private System.Threading.AutoResetEvent _stopRequestHandle;
        private System.Threading.AutoResetEvent _exitRequestHandle;
        private System.Threading.AutoResetEvent _requestHandle;
        private Queue<WIPCSessionCacheAuthRequest> RequestQueue { get; set; }
        /// <summary>
        /// Guards RequestQueue; ProcessRequest holds it through a whole drain, so new enqueues wait
        /// until the current batch is done.
        /// </summary>
        private object _syncRequest;
        private System.Threading.AutoResetEvent _stopResponseHandle;
        private System.Threading.AutoResetEvent _exitResponseHandle;
        private System.Threading.AutoResetEvent _responseHandle;
        /// <summary>
        /// Keyed by reply pipe name, so a newer response for the same pipe replaces one that has
        /// not yet been sent.
        /// </summary>
        private Dictionary<string, WIPCSessionCacheAuthResponse> ResponseQueue { get; set; }
        private object _syncAuthInProgress;
        private bool AuthInProgress { get; set; }
        string CurrentAuthHostUri { get; set; }

        #endregion

        #region constructor/destructor.

        public WSessionCache(Guid cookie)
        {
            // An empty GUID is rejected because the pipe name below is built from it, which gives
            // each cookie its own pipe.
            if (cookie == Guid.Empty)
            {
                throw new System.ArgumentNullException("cookie");
            }

            Cookie = cookie;

            const string PIPE_NAME = "weldaVo Work session cache service pipe-";
            Server = new WIPCServer(PIPE_NAME + cookie.ToString());

            Server.ReceivedMessage += new WIPCServer.DelegateMessage(Server_ReceivedMessage);

            RequestQueue = new Queue<WIPCSessionCacheAuthRequest>();
            _syncRequest = new object();
            _stopRequestHandle = new System.Threading.AutoResetEvent(false);
            _exitRequestHandle = new System.Threading.AutoResetEvent(false);
            _requestHandle = new System.Threading.AutoResetEvent(false);

            ResponseQueue = new Dictionary<string, WIPCSessionCacheAuthResponse>();
            _syncResponse = new object();
            _stopResponseHandle = new System.Threading.AutoResetEvent(false);
            _exitResponseHandle = new System.Threading.AutoResetEvent(false);
            _responseHandle = new System.Threading.AutoResetEvent(false);

            this._syncAuthInProgress = new object();
            this.AuthInProgress = false;

            Running = false;
        }

        #endregion

        #region helper functions for dispose pattern.

        private bool disposedValue;

        /// <summary>
        /// Releases the six events and the pipe server once; a second call finds disposedValue set
        /// and does nothing. Ending the worker loops is left to Stop.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _stopResponseHandle.Dispose();
                    _exitResponseHandle.Dispose();
                    _responseHandle.Dispose();
                    _stopResponseHandle = null;
                    _exitResponseHandle = null;
                    _responseHandle = null;

                    _stopRequestHandle.Dispose();
                    _exitRequestHandle.Dispose();
                    _requestHandle.Dispose();
                    _stopRequestHandle = null;
                    _exitRequestHandle = null;
                    _requestHandle = null;

                    Server.Dispose();
                    Server = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region callback.

        /// <summary>
        /// WIPCServer calls this for each incoming message. It tests the runtime type in the order
        /// shown, calls the matching overload and logs any other type.
        /// </summary>
        protected void Server_ReceivedMessage(WIPCMessageBase message)
        {
            if (message is WIPCSessionCacheAuthRequest)
            {
                OnReceiveMessage(message as WIPCSessionCacheAuthRequest);
            }
            else if (message is WIPCSessionCacheAuthPingRequest)
            {
                OnReceiveMessage(message as WIPCSessionCacheAuthPingRequest);
            }
            else if (message is WIPCSessionCachePingRequest)
            {
                OnReceiveMessage(message as WIPCSessionCachePingRequest);
            }
            else if (message is WIPCSessionCacheLogoutRequest)
            {
                OnReceiveMessage(message as WIPCSessionCacheLogoutRequest);
            }
            else
            {
                Log.Error(string.Format("received un-supported message: {0}", message.TypeFullName));
            }
        }

        /// <summary>
        /// Enqueues on the thread pool so the pipe callback returns at once even while
        /// ProcessRequest holds _syncRequest. Several Set calls made before the loop wakes merge
        /// into one signal, which is enough because the loop drains the whole queue.
        /// </summary>
        private void OnReceiveMessage(WIPCSessionCacheAuthRequest message)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                lock (_syncRequest)
                {
                    Log.Debug(string.Format("added WIPCSessionCacheLoginRequest to the queue, host: {0}", message.HostUri));
                    RequestQueue.Enqueue(message);
                    _requestHandle.Set();
                }
            });
        }

        /// <summary>
        /// Answers straight to the ping's reply pipe without going through the request queue, so
        /// the ping gets a reply even while an auth run holds that queue.
        /// </summary>
        private void OnReceiveMessage(WIPCSessionCacheAuthPingRequest message)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    Log.Debug(string.Format("received WIPCSessionCachePingRequest message, host: {0}", message.HostUri));

                    var authInProgress = false;
                    lock (_syncAuthInProgress)
                    {
                        // The result is true only when the ping's host matches, ignoring case, the
                        // host being authenticated right now; a ping for any other host gets
                        // false.
                        if (string.Compare(message.HostUri, CurrentAuthHostUri, true) == 0)
                        {
                            authInProgress = this.AuthInProgress;
                        }
                    }
                    Log.Debug(string.Format("auth in progress: {0}", authInProgress));

                    WIPCClient<WIPCSessionCacheAuthPingResponse>.Send(message.ResponsePipeName, new WIPCSessionCacheAuthPingResponse()
                    {
                        HostUri = message.HostUri,
                        AuthInProgress = authInProgress
                    });
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.Error, ex, "OnReceiveMessage");
                }
            });
        }

        /// <summary>
        /// Liveness check: replies with an empty response to the sender's reply pipe.
        /// </summary>
        private void OnReceiveMessage(WIPCSessionCachePingRequest message)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    Log.Debug(string.Format("received WIPCSessionCachePingRequest message, sender: {0}", message.SenderProcId));

                    WIPCClient<WIPCSessionCachePingResponse>.Send(message.ResponsePipeName, new WIPCSessionCachePingResponse());
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.Error, ex, "OnReceiveMessage");
                }
            });
        }

        private void OnReceiveMessage(WIPCSessionCacheLogoutRequest message)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    Log.Debug(string.Format("received WIPCSessionCacheLogoutRequest message, sender: {0}", message.SenderProcId));

                    // A logout that arrives before any auth request finds _auth null and is
                    // ignored. Holding _syncResponse keeps an auth run from changing the shared
                    // ClientProcId and HostUri during the call.
                    lock (_syncResponse)
                    {
                        if (_auth != null)
                        {
                            _auth.ClientProcId = message.ClientProcId;
                            _auth.HostUri = message.HostUri;
                            // Client and ExtensionID arrive encrypted; a malformed value makes
                            // DecryptString throw, and the catch below logs it.
                            _auth.LogoutApplicationAsync(DecryptString(message.Client), DecryptString(message.ExtensionID), message.AuthToken);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.Error, ex, "OnReceiveMessage");
                }
            });
        }

        #endregion

        #region process request.

        /// <summary>
        /// Runs on the request thread after each wake-up and empties RequestQueue in FIFO order. An
        /// exception from one request is logged and the loop goes on to the next, and the failed
        /// request gets no response.
        /// </summary>
        private void ProcessRequest()
        {
            Log.TraceEnter(0);

            lock (_syncRequest)
            {
                while (RequestQueue.Any())
                {
                    try
                    {
                        var request = RequestQueue.Dequeue();

                        Log.Debug(string.Format("process request: {0}, client proc id: {1}", request.HostUri, request.ClientProcId));

                        ProcessRequest(request);
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.Error, ex, "ProcessRequest");
                    }
                }
            }

            Log.TraceExit(0);
        }

        /// <summary>
        /// A failed check throws before any state changes, so the client gets no response. Examples
        /// are ClientProcId 0, a relative HostUri such as a bare path, or an empty
        /// ResponsePipeName.
        /// </summary>
        private void ProcessRequest(WIPCSessionCacheAuthRequest message)
        {
            Log.TraceEnter(0);

            if (message.ClientProcId <= 0)
            {
                throw new ArgumentOutOfRangeException("ClientProcId");
            }

            if (Uri.IsWellFormedUriString(message.HostUri, UriKind.Absolute) == false)
            {
                throw new ArgumentOutOfRangeException(string.Format("url is not well formed: {0}", message.HostUri));
            }

            if (string.IsNullOrEmpty(message.ResponsePipeName))
            {
                throw new ArgumentNullException("ResponsePipeName");
            }

            // The lock is held for the whole run, so the response loop cannot send or clear
            // ResponseQueue, and a logout cannot use _auth, until this response is stored.
            lock (_syncResponse)
            {
                if (_auth == null)
                {
                    _auth = new CommonLoginAuthenticator2();
                }

                // Every property is set again on each request because the shared authenticator
                // still holds the values from the previous request.
                _auth.AppCookie = MiscUtility.RestoreString("APP_COOKIE_PLACEHOLDER");
                _auth.ClientProcId = message.ClientProcId;
                _auth.HostUri = message.HostUri;
                _auth.LoginType = CommonLoginTypes.UsernamePassword | CommonLoginTypes.LoginAssistant | CommonLoginTypes.Windows | CommonLoginTypes.X509Certificate | CommonLoginTypes.AADToken;

                // Set before the run so that auth pings for this host report true while
                // ExecuteStringString is working.
                lock (this._syncAuthInProgress)
                {
                    this.AuthInProgress = true;
                    this.CurrentAuthHostUri = message.HostUri;
                }

                var result = string.Empty;
                // A failure here, including a bad Client or ExtensionID string, is logged and
                // leaves result empty. A response is still stored, and it carries the
                // authenticator's LastErrorCode and LastError.
                try
                {
                    result = _auth.ExecuteStringString(DecryptString(message.Client), DecryptString(message.ExtensionID));
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.Error, ex, "ProcessRequest.AuthExecute");
                }

                var response = new WIPCSessionCacheAuthResponse()
                {
                    AuthToken = EncryptString(result),
                    HostUri = _auth.HostUri,
                    LastErrorCode = (int)_auth.LastErrorCode,
                    LastError = _auth.LastError,
                    UserId = _auth.UserId,
                    UserEmail = _auth.UserEmail,
                    PreferredLibrary = _auth.PreferredLibrary,
                    RestBaseUri = _auth.RestApiBaseUri,
                    CustomerRestEndPoint = _auth.CustomerRestEndPoint,
                };

                Log.Debug(string.Format("add to response queue: {0}", response.HostUri));

                // Only the latest response for each reply pipe is kept until the response loop
                // sends it.
                if (ResponseQueue.ContainsKey(message.ResponsePipeName) == true)
                {
                    ResponseQueue[message.ResponsePipeName] = response;
                }
                else
                {
                    ResponseQueue.Add(message.ResponsePipeName, response);
                }

                // Cleared only after the response is stored, so a ping never sees false before a
                // response exists.
                lock (this._syncAuthInProgress)
                {
                    this.AuthInProgress = false;
                    this.CurrentAuthHostUri = string.Empty;
                }
            }

            // Signalled after the lock is released, so ResponseMonitorProc can take _syncResponse
            // at once when it wakes.
            _responseHandle.Set();

            Log.TraceExit(0);
        }

        #endregion

        #region start/stop.

        /// <summary>
        /// Resets every event first so that a signal left from an earlier run cannot wake or stop a
        /// loop, then starts the pipe server. The worker loops start only if the server started,
        /// and a call made while already running changes nothing and returns true.
        /// </summary>
        public bool Start()
        {
            Log.TraceEnter(0);

            if (Running == false)
            {
                _stopRequestHandle.Reset();
                _exitRequestHandle.Reset();
                _requestHandle.Reset();

                _stopResponseHandle.Reset();
                _exitResponseHandle.Reset();
                _responseHandle.Reset();

                Running = Server.Start();

                if (Running == true)
                {
                    StartRequestMonitor();
                    StartResponseMonitor();
                }
            }

            Log.TraceExit(Running.ToString());

            return Running;
        }

        /// <summary>
        /// Signals both loops and waits up to 5 seconds for each exit event, then stops the server
        /// whether or not the loops have exited. It returns true when the server reports stopped,
        /// and also when the instance was not running.
        /// </summary>
        public bool Stop()
        {
            Log.TraceEnter(0);

            if (Running == true)
            {
                _stopRequestHandle.Set();
                _stopResponseHandle.Set();

                _exitRequestHandle.WaitOne(5000);
                _exitResponseHandle.WaitOne(5000);

                Running = Server.Stop() == false;
            }

            Log.TraceExit((!Running).ToString());

            return !Running;
        }

        #endregion

        #region processing threads.

        /// <summary>
        /// The request loop gets its own STA thread, so every authenticator call made from
        /// ProcessRequest runs in a single-threaded apartment. It is a foreground thread, so it
        /// keeps the process alive until the loop ends.
        /// </summary>
        private void StartRequestMonitor()
        {
            var thread = new System.Threading.Thread(new System.Threading.ThreadStart(RequestMonitorProc));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        private void StartResponseMonitor()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                ResponseMonitorProc();
            });
        }

        /// <summary>
        /// Sends whatever is stored each time _responseHandle fires, until the stop event wins. The
        /// inner catch keeps the loop running after a failed pass, and the finally sets
        /// _exitResponseHandle, which Stop waits on.
        /// </summary>
        private void ResponseMonitorProc()
        {
            Log.TraceEnter(0);

            try
            {
                while (WaitForResponseStop() == false)
                {
                    try
                    {
                        ProcessResponse();
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.Error, ex, "ProcessResponse");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex, "ResponseMonitorProc");
            }
            finally
            {
                _exitResponseHandle.Set();
            }

            Log.TraceExit(0);
        }

        /// <summary>
        /// Has the same loop shape as ResponseMonitorProc, but drains RequestQueue and signals
        /// _exitRequestHandle when it leaves.
        /// </summary>
        private void RequestMonitorProc()
        {
            Log.TraceEnter(0);

            try
            {
                while (WaitForRequestStop() == false)
                {
                    try
                    {
                        ProcessRequest();
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.Error, ex, "ProcessRequest");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex, "RequestMonitorProc");
            }
            finally
            {
                _exitRequestHandle.Set();
            }

            Log.TraceExit(0);
        }

        /// <summary>
        /// A send that throws is logged, and its response is dropped with the rest at Clear, so it
        /// is not retried. The lock is held through the sends, so an auth run that is finishing
        /// waits to store its response.
        /// </summary>
        private void ProcessResponse()
        {
            Log.TraceEnter(0);

            lock (_syncResponse)
            {
                foreach (var item in ResponseQueue)
                {
                    try
                    {
                        Log.Debug(string.Format("send response: {0}, token length: {1}", item.Value.HostUri, item.Value.AuthToken?.Length));

                        WIPCClient<WIPCSessionCacheAuthResponse>.Send(item.Key, item.Value);
                    }
                    catch (Exception ex)
                    {
                        Log.PublishException(ExceptionType.Error, ex, "ProcessResponse");
                    }
                }

                Log.Debug(string.Format("clear response queue: {0}", ResponseQueue.Count));
                ResponseQueue.Clear();
            }

            Log.TraceExit(0);
        }

        /// <summary>
        /// Returns true only for the stop event. Stop comes first in the array because WaitAny
        /// returns the lowest index when both events are signalled, so a pending stop wins over
        /// pending work; WaitAny also resets the auto-reset event it returns.
        /// </summary>
        private bool WaitForResponseStop()
        {
            var waitHandles = new System.Threading.AutoResetEvent[]
            {
                _stopResponseHandle,
                _responseHandle
            };

            if (System.Threading.WaitHandle.WaitAny(waitHandles) != 0)
            {
                return false;
            }

            return true;
        }

        private bool WaitForRequestStop()
        {
            var waitHandles = new System.Threading.AutoResetEvent[]
            {
                _stopRequestHandle,
                _requestHandle
            };

            if (System.Threading.WaitHandle.WaitAny(waitHandles) != 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region encrypt/decrypt.

        /// <summary>
        /// Encrypts text for the AuthToken field and returns it as Base64; null or empty input
        /// returns an empty string without encrypting.
        /// </summary>
        private string EncryptString(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }

            byte[] encrypted;

            using (RijndaelManaged rm = new RijndaelManaged())
            {
                rm.Key = new byte[32];
                rm.IV = new byte[16];

                var encryptor = rm.CreateEncryptor(rm.Key, rm.IV);
                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        // Read after the writer is disposed, which closes the CryptoStream and
                        // writes the final padded block; MemoryStream.ToArray still works once the
                        // stream is closed.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            return System.Convert.ToBase64String(encrypted); ;
        }

        /// <summary>
        /// Reverses EncryptString by decoding the Base64, decrypting and reading the text back;
        /// null or empty input returns an empty string. Input that is not valid Base64, or that
        /// does not decrypt, throws to the caller.
        /// </summary>
        private string DecryptString(string cipherText)
        {
            if(string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }

            string plaintext = string.Empty;

            using (RijndaelManaged rm = new RijndaelManaged())
            {
                rm.Key = new byte[32];
                rm.IV = new byte[16];

                var decryptor = rm.CreateDecryptor(rm.Key, rm.IV);
                using (var msDecrypt = new MemoryStream(System.Convert.FromBase64String(cipherText)))
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;
        }
        #endregion
    }
}
