// Stand-in (weldaVo Work SDK): inter-process messages over named pipes, as 011's cacheable
// session and 014's session cache use them. A message goes as one connection carrying its type
// name on the first line and its JSON after it; the sender's process id is filled in on send.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace weldaVo.iwObjects
{
    public abstract class WIPCMessageBase
    {
        public int SenderProcId { get; set; }

        [JsonIgnore]
        public string TypeFullName => GetType().FullName;
    }

    public class WIPCSessionCacheAuthRequest : WIPCMessageBase
    {
        public int ClientProcId { get; set; }
        public string Client { get; set; }
        public string ExtensionID { get; set; }
        public string HostUri { get; set; }
        public string ResponsePipeName { get; set; }
    }

    public class WIPCSessionCacheAuthResponse : WIPCMessageBase
    {
        public string AuthToken { get; set; }
        public string HostUri { get; set; }
        public int LastErrorCode { get; set; }
        public string LastError { get; set; }
        public string UserId { get; set; }
        public string UserEmail { get; set; }
        public string PreferredLibrary { get; set; }
        public string RestBaseUri { get; set; }
        public string CustomerRestEndPoint { get; set; }
    }

    public class WIPCSessionCacheAuthPingRequest : WIPCMessageBase
    {
        public string HostUri { get; set; }
        public string ResponsePipeName { get; set; }
    }

    public class WIPCSessionCacheAuthPingResponse : WIPCMessageBase
    {
        public string HostUri { get; set; }
        public bool AuthInProgress { get; set; }
    }

    public class WIPCSessionCachePingRequest : WIPCMessageBase
    {
        public string ResponsePipeName { get; set; }
    }

    public class WIPCSessionCachePingResponse : WIPCMessageBase
    {
    }

    public class WIPCSessionCacheLogoutRequest : WIPCMessageBase
    {
        public int ClientProcId { get; set; }
        public string Client { get; set; }
        public string ExtensionID { get; set; }
        public string HostUri { get; set; }
        public string AuthToken { get; set; }
    }

    public static class WIPCClient<T> where T : WIPCMessageBase
    {
        /// <summary>Waits this long for the server's pipe to be there.</summary>
        public const int CONNECT_TIMEOUT = 5000;

        /// <summary>False when no server takes the message in time.</summary>
        public static bool Send(string pipeName, T message)
        {
            try
            {
                message.SenderProcId = Process.GetCurrentProcess().Id;
                using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    pipe.Connect(CONNECT_TIMEOUT);
                    var bytes = Encoding.UTF8.GetBytes(message.TypeFullName + "\n" + JsonConvert.SerializeObject(message));
                    pipe.Write(bytes, 0, bytes.Length);
                    pipe.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>Receives messages on a named pipe and raises ReceivedMessage for each.</summary>
    public class WIPCServer : IDisposable
    {
        public delegate void DelegateMessage(WIPCMessageBase message);

        public event DelegateMessage ReceivedMessage;

        private readonly string _pipeName;
        private volatile bool _stopping;
        private Task _listener;

        public WIPCServer(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>
        /// False when another process already serves the pipe: a second server of the same name
        /// would take the name over here, so it doesn't start.
        /// </summary>
        public bool Start()
        {
            if (_listener != null) return true;
            if (Knock(200)) return false;
            _stopping = false;
            var ready = new ManualResetEventSlim();
            _listener = Task.Run(() => Listen(ready));
            ready.Wait(5000);
            return true;
        }

        /// <summary>Wakes the listener with an empty connection and waits for it to end.</summary>
        public bool Stop()
        {
            if (_listener == null) return true;
            _stopping = true;
            Knock(1000);
            _listener.Wait(5000);
            _listener = null;
            return true;
        }

        /// <summary>Connects without a message; true when a server took the connection.</summary>
        private bool Knock(int timeout)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out))
                {
                    pipe.Connect(timeout);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Listen(ManualResetEventSlim ready)
        {
            while (!_stopping)
            {
                string text;
                try
                {
                    using (var pipe = new NamedPipeServerStream(_pipeName, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances))
                    {
                        ready.Set();
                        pipe.WaitForConnection();
                        if (_stopping) break;
                        using (var reader = new StreamReader(pipe, Encoding.UTF8))
                        {
                            text = reader.ReadToEnd();
                        }
                    }
                }
                catch (Exception)
                {
                    if (_stopping) break;
                    Thread.Sleep(100);
                    continue;
                }
                Dispatch(text);
            }
        }

        private void Dispatch(string text)
        {
            var newline = text.IndexOf('\n');
            if (newline < 0) return; // a probe from Start, or an empty connection
            var type = typeof(WIPCMessageBase).Assembly.GetType(text.Substring(0, newline));
            if (type == null || !typeof(WIPCMessageBase).IsAssignableFrom(type)) return;
            var message = (WIPCMessageBase)JsonConvert.DeserializeObject(text.Substring(newline + 1), type);
            try
            {
                ReceivedMessage?.Invoke(message);
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
