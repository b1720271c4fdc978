using weldaVo.IWInterfaces;
using System;

namespace weldaVo.Work.Tools.Host
{
    /// <summary>
    /// Creators are held in public static delegate fields so a host can replace them, for example
    /// in tests. A replacement affects every caller in the process.
    /// </summary>
    public class WHostFactory
    {
        #region Constructor
        public WHostFactory() { }
        #endregion Constructor

        #region IWIntegrationHostFactory methods

        /// <summary>Create a new IWSession</summary>
        public static Func<IWHostSession> CreateEmptySession = () => new WHostSession();

        /// <summary>Create a new IWSession using Server Url</summary>
        public static Func<string, IWHostSession> CreateSession = (serverUrl) => new WHostSession(serverUrl);

        /// <summary>Create new IWHttpRequester object</summary>
        public static Func<IWHttpSession, IWHttpRequester> CreateHttpRequester = (session) => new WHttpRequester(session);

        /// <summary>Create new IWFormServerList object</summary>
        public static Func<IWHostSession[], IWPickerServerList> CreatePickerServerList = (sessions) => new WPickerServerList(sessions);
        #endregion IWIntegrationHostFactory methods

        #region IWHostFactory methods

        /// <summary> Create a new IWHostSession2 </summary>
        public static Func<IWHostSession2> CreateEmptySession2 = () => new WHostSession2();

        /// <summary> Create an new empty IWHostSession2 (CacheableWorkSession) with unique id </summary>
        public static Func<Guid, IWHostSession2> CreateEmptyCacheableSession = (cookie) => new WCacheableHostSession(cookie);

        /// <summary> Create an empty IWHostSession2 with specific ClientId(registeredClientID) </summary>
        public static Func<string, IWHostSession2> CreateEmptyOAuth2Session = (registeredClientID) =>
        {
            // Empty and null client ids are rejected alike. All OAuth creators below follow the
            // same rule.
            if (string.IsNullOrEmpty(registeredClientID)) throw new ArgumentNullException(nameof(registeredClientID));
            return new WHostSession2() { RegisteredClientID = registeredClientID };
        };

        /// <summary> Create an empty IWHostSession2 with specific ClientId(registeredClientID) and ExtensionKey(registeredExtensionID) </summary>
        public static Func<string, string, IWHostSession2> CreateEmptyOAuth2SessionWithExtensionID = (registeredClientID, registeredExtensionID) =>
        {
            if (string.IsNullOrEmpty(registeredClientID)) throw new ArgumentNullException(nameof(registeredClientID));
            // The extension id is checked only after the client id, so when both are missing the
            // exception names the client id.
            if (string.IsNullOrEmpty(registeredExtensionID)) throw new ArgumentNullException(nameof(registeredExtensionID));

            return new WHostSession2() { RegisteredClientID = registeredClientID, RegisteredExtensionID = registeredExtensionID };
        };

        /// <summary> Create an empty OAuthV2 CacheableHostSession with unique id and specific ClientId(registeredClientID) </summary>
        public static Func<Guid, string, IWHostSession2> CreateEmptyOAuth2CacheableSession = (cookie, registeredClientID) =>
        {
            if (string.IsNullOrEmpty(registeredClientID)) throw new ArgumentNullException(nameof(registeredClientID));
            return new WCacheableHostSession(cookie) { RegisteredClientID = registeredClientID };
        };

        /// <summary> Create an empty OAuthV2 CacheableHostSession with unique id, specific ClientId(registeredClientID) and ExtensionKey(registeredExtensionID) </summary>
        public static Func<Guid, string, string, IWHostSession2> CreateEmptyOAuth2CacheableSessionWithExtensionID = (cookie, registeredClientID, registeredExtensionID) =>
        {
            if (string.IsNullOrEmpty(registeredClientID)) throw new ArgumentNullException(nameof(registeredClientID));
            if (string.IsNullOrEmpty(registeredExtensionID)) throw new ArgumentNullException(nameof(registeredExtensionID));

            return new WCacheableHostSession(cookie) { RegisteredClientID = registeredClientID, RegisteredExtensionID = registeredExtensionID };
        };

        /// <summary>Create a new IWHostSession using Server Url</summary>
        public static Func<string, IWHostSession2> CreateSession2 = (serverUrl) => new WHostSession2(serverUrl);

        /// <summary>Create a new IWHostSession2 using Server Url and ClientId(registeredClientID)</summary>
        public static Func<string, string, IWHostSession2> CreateOAuth2Session = (serverUrl, registeredClientID) =>
        {
            if (string.IsNullOrEmpty(registeredClientID)) throw new ArgumentNullException(nameof(registeredClientID));
            return new WHostSession2(serverUrl) { RegisteredClientID = registeredClientID };
        };

        /// <summary>Create a new IWHostSession2 using Server Url, ClientId(registeredClientID) and ExtensionKey(registeredExtensionID)</summary>
        public static Func<string, string, string, IWHostSession2> CreateOAuth2SessionWithExtensionID = (serverUrl, registeredClientID, registeredExtensionID) =>
        {
            if (string.IsNullOrEmpty(registeredClientID)) throw new ArgumentNullException(nameof(registeredClientID));
            if (string.IsNullOrEmpty(registeredExtensionID)) throw new ArgumentNullException(nameof(registeredExtensionID));

            return new WHostSession2(serverUrl) { RegisteredClientID = registeredClientID, RegisteredExtensionID = registeredExtensionID };
        };

        /// <summary>Create new cacheable IWHostSession object with unique id </summary>
        public static Func<Guid, string, IWHostSession2> CreateCacheableSession = (cookie, serverUrl) => new WCacheableHostSession(cookie, serverUrl);

        /// <summary>Create new cacheable IWHostSession object with unique id, and ClientId(registeredClientID)</summary>
        public static Func<Guid, string, string, IWHostSession2> CreateOAuth2CacheableSession = (cookie, serverUrl, registeredClientID) =>
        {
            if (string.IsNullOrEmpty(registeredClientID)) throw new ArgumentNullException(nameof(registeredClientID));
            return new WCacheableHostSession(cookie, serverUrl) { RegisteredClientID = registeredClientID };
        };

        /// <summary>Create new cacheable IWHostSession object with unique id, ClientId(registeredClientID) and ExtensionKey(registeredExtensionID)</summary>
        public static Func<Guid, string, string, string, IWHostSession2> CreateOAuth2CacheableSessionWithExtensionID = (cookie, serverUrl, registeredClientID, registeredExtensionID) =>
        {
            if (string.IsNullOrEmpty(registeredClientID)) throw new ArgumentNullException(nameof(registeredClientID));
            if (string.IsNullOrEmpty(registeredExtensionID)) throw new ArgumentNullException(nameof(registeredExtensionID));

            return new WCacheableHostSession(cookie, serverUrl) { RegisteredClientID = registeredClientID, RegisteredExtensionID = registeredExtensionID };
        };

        #endregion IWHostFactory methods
    }
}
