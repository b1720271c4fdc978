using System;
using System.Diagnostics;
using System.Threading;
using EnterpriseConnectSDK;

namespace CALNERO
{
    /// <summary>
    /// The connector's one Enterprise Connect session: the SDK's dialogs through ECApiSDK, the
    /// documents' content and reservations through the SDK's items, and the SDK's requests for
    /// credentials handed on to the connector.
    /// </summary>
    public class EnterpriseConnect
    {
        public static event EventHandler<NeedCredentialsEventArgs> OnNeedCredentials;
        public static event EventHandler<PluginInitFailedEventArgs> OnPluginInitFailed;

        const int LogID = 2;
        static EnterpriseConnect instance;

        readonly TraceSource Log;
        readonly IECApiSDK api;
        readonly IEnterpriseConnectSDK4 sdk = new EnterpriseConnectSDK.EnterpriseConnectSDK();

        public static EnterpriseConnect Instance { get { return instance; } }
        public static bool IsInitialized { get { return instance != null; } }
        /// <summary>
        /// The thread that initialised the session; the SDK is used from that thread only.
        /// </summary>
        public static int ManagedThreadId { get; private set; }

        public int LastSuccessAuthId { get; set; }
        public IECApiSDK Api { get { return api; } }

        EnterpriseConnect(TraceSource log)
        {
            Log = log;
            api = new ECApiSDK(log, LogID);
        }

        public static bool Initialize(TraceSource log)
        {
            // When the install check fails, any earlier instance stays in place, handlers
            // included.
            if (!Utils.CheckInstall(log, LogID))
                return false;
            // The SDK's events are static. Shutting the old instance down takes its handlers off,
            // so that only one session answers.
            if (instance != null)
                instance.ShutDown();
            instance = new EnterpriseConnect(log);
            instance.api.Init(IntPtr.Zero);
            EnterpriseConnectSDK.EnterpriseConnectSDK.NeedCredentials += instance.Sdk_NeedCredentials;
            EnterpriseConnectSDK.EnterpriseConnectSDK.PluginInitFailed += instance.Sdk_PluginInitFailed;
            // This is recorded on every successful Initialize, so it follows the thread of the
            // latest call.
            ManagedThreadId = Thread.CurrentThread.ManagedThreadId;
            return true;
        }

        public void ShutDown()
        {
            EnterpriseConnectSDK.EnterpriseConnectSDK.NeedCredentials -= Sdk_NeedCredentials;
            EnterpriseConnectSDK.EnterpriseConnectSDK.PluginInitFailed -= Sdk_PluginInitFailed;
            // Shutting down an older instance leaves a newer current instance in place.
            if (instance == this)
                instance = null;
        }

        void Sdk_NeedCredentials(string pluginId, ref string basePath, ref string user, ref string password, ref string otdsUrl)
        {
            Log.TraceData(TraceEventType.Information, LogID, "Credentials needed for " + pluginId);
            var e = new NeedCredentialsEventArgs(pluginId);
            OnNeedCredentials?.Invoke(this, e);
            // The SDK's ref values are always overwritten with what the arguments hold after the
            // handlers ran, even when no handler is subscribed.
            basePath = e.BasePath;
            user = e.User;
            password = e.Assword;
            otdsUrl = e.OtdsUrl;
        }

        void Sdk_PluginInitFailed(string pluginId)
        {
            Log.TraceEvent(TraceEventType.Error, LogID, "Plugin init failed: " + pluginId);
            OnPluginInitFailed?.Invoke(this, new PluginInitFailedEventArgs(pluginId));
        }

        public DocId DocIdFromPath(string filePath)
        {
            return api.DocIdFromPath(filePath);
        }

        public DocId DocIdFromLink(string link)
        {
            return api.DocIdFromLink(link);
        }

        IDocument Item(DocId doc)
        {
            // Every call fetches the item afresh with a new context, so name and reserver reflect
            // the SDK's current state. A non-document item makes the cast throw.
            return (IDocument)sdk.GetItem(sdk.CreateContext(), doc.ItemID);
        }

        public string GetTitle(DocId doc)
        {
            return Item(doc).Name;
        }

        /// <summary>
        /// Null when nobody holds the document.
        /// </summary>
        public string GetReserver(DocId doc)
        {
            return Item(doc).ReservedBy;
        }

        public void Reserve(DocId doc)
        {
            Item(doc).Reserve(sdk.CreateContext());
        }

        public void Unreserve(DocId doc)
        {
            Item(doc).Unreserve(sdk.CreateContext());
        }

        public void Download(DocId doc, string localPath)
        {
            Item(doc).Download(sdk.CreateContext(), localPath);
        }
    }
}
