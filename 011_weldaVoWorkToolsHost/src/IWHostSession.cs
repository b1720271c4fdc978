/*
 * Declares contracts only, with no behavior: a host session that extends the HTTP session with
 * connection control and error reporting, an extended session that adds user, reachability and
 * document-connector details, and small contracts for a session cache, a list of selectable
 * sessions, logoff, login-user and web app version requests.
 */
namespace weldaVo.Work.Tools.Host
{
    using weldaVo.IWInterfaces;
    using weldaVo.iwObjects;
    using weldaVo.Utilities;
    using System;

    /// <summary>
    /// MUST IMPLEMENT IWHTTPSESSION too!!! otherwise API layers are NOT using this new component!!!
    /// </summary>
    public interface IWHostSession
        : IWHttpSession
    {
        int RestApiVersion { get; }

        bool Connected { get; }

        bool Connect();

        bool Disconnect();

        bool SnapConnect();

        int LastErrorCode { get; }

        string LastError { get; }
    }

    /// <summary>
    /// Implementers must also provide IDisposable's Dispose, so callers can release the session in
    /// a using block.
    /// </summary>
    public interface IWHostSession2 : IWHostSession, IWHttpSession, IWHttpSessionEx, IDisposable
    {
        string UserEmail { get; }

        bool IsServerReachable { get; }

        IWWeldaVoWorkConnector WorkConnector { get; }

        string WebUrlPrefix { get; }
    }

    public interface IWWeldaVoWorkConnector
    {
        void OpenDocumentFromLink(string link);

        void OpenDocumentProtectedFromLink(string link);

        void OpenDocumentReadonlyFromLink(string link);

        void SavenSyncFromFile(string filePath);
    }

    public interface IWSessionCache
    {
        int Start();

        int Terminate();

        int IsRunning();
    }

    public interface IWPickerServerList
    {
        IWHostSession[] Sessions { get; }

        /// <summary>
        /// This is settable, but the contract does not require the assigned session to be one of
        /// Sessions.
        /// </summary>
        IWHostSession CurrentSession { get; set; }
    }

    public interface IWLogoffRequester
    {
        int Execute();

        string LastError { get; }
    }

    public interface IWUserRequester
    {
        string GetLoginUserId();
    }

    public interface IWWebAppVersionRequester
    {
        Version GetVersionInfo();
    }
}
