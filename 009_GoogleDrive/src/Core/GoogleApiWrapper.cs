/*
 * Wraps a Google Drive v3 DriveService for the application. It signs in either through an
 * interactive browser OAuth exchange with optional state and PKCE checks, or from a token saved on
 * disk for a given user. After sign-in it lists, downloads, uploads, copies, deletes and inspects
 * files. The shared `service` field is set only by the sign-in methods, and operations check it
 * first: most throw NoService, while GetItems returns an empty list. Transfers started from
 * BackgroundWorker DoWork handlers store a progress callback in UpdateProgress, and the progress
 * event handlers call it and then clear it once the transfer completes or fails.
 */
using BrowserAuth;
using DmsNetCommon.Security;
using Google.Apis.Auth;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Download;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Http;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util.Store;
using GoogleDrive.Properties;
using GoogleDrive.Serializer;
using Galtarix.PowerPDF.globals;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using File = Google.Apis.Drive.v3.Data.File;

namespace GoogleDrive.Core
{
    public class GoogleApiWrapper : IDisposable
    {
        /// <summary>
        /// Name of the subfolder under the application data folder that holds the per-user token
        /// files. DataStoreFolder combines the two.
        /// </summary>
        private const string DataStoreName = "GoogleDrive";
        /// <summary>
        /// Sent as the client application name on every DriveService built in this class.
        /// </summary>
        private readonly string ApplicationName = "Galtarix Power PDF";

        /// <summary>
        /// Shared by all Drive operations. It stays null until a sign-in method succeeds, and
        /// AuthAndWait sets it back to null when its sign-in fails.
        /// </summary>
        private DriveService service;
        private bool disposed = false;
        /// <summary>
        /// Takes a percentage from 0 to 100. The DoWork handlers set it before a transfer starts,
        /// and the progress handlers clear it at completion or failure, so it reports for one
        /// transfer at a time.
        /// </summary>
        private Action<int> UpdateProgress;
        /// <summary>
        /// Size of the file being downloaded, read from its metadata before the download starts.
        /// Both progress handlers divide by it and report no intermediate percentage while it is
        /// zero.
        /// </summary>
        private long DownloadSizeInByte;

        /// <summary>
        /// UploadFile replaces the content of an existing file only for Update with a non-null file
        /// ID. Every other combination creates a new file.
        /// </summary>
        public enum UploadMode
        {
            Update,
            Create
        }

        /// <summary>
        /// MoveToTrash sets the trashed flag through UpdateMetadata, which keeps the file
        /// recoverable. Permanently removes the file with a delete request.
        /// </summary>
        public enum DeleteMode
        {
            MoveToTrash,
            Permanently
        }

        /// <summary>
        /// Recomputed on every read from the global application data folder.
        /// </summary>
        public static string DataStoreFolder
        {
            get
            {
                return Path.Combine(globals.appdata_folder, DataStoreName);
            }
        }

        public GoogleApiWrapper()
        {
        }

        /// <summary>
        /// Signs in synchronously from the stored token of the given user. A false result and any
        /// exception both end up as an Authentication GoogleDriveCoreException that carries the
        /// message and inner exception of whatever was caught.
        /// </summary>
        public void AuthAndWait(string user)
        {
            try
            {
                // Starting the async call inside Task.Run makes its awaits resume on the thread
                // pool rather than on the caller's synchronization context. Because of that,
                // blocking on .Result here does not wait on the caller's own thread.
                bool bARet = Task.Run(() =>
                {
                    return AuthWithStoredToken(user);
                }).Result;
                if (!bARet)
                {
                    // This exception is caught just below and rethrown as an Authentication error.
                    throw new GoogleDriveCoreException();
                }
            }
            catch (Exception ax)
            {
                // Clears any service left from an earlier sign-in, so later calls see that no
                // session exists.
                service = null;
                throw new GoogleDriveCoreException(
                    GoogleDriveCoreException.Types.Authentication,
                    ax.Message,
                    ax.InnerException);
            }
            return;
        }

        /// <summary>
        /// Runs the interactive OAuth sign-in. It builds the authorization URL, opens it through
        /// DefaultBrowserAuthentication, checks the redirect reply with VerifyRedirectQuery, and
        /// exchanges the code with AuthWithCode. It returns null when the reply has no code. It
        /// throws GoogleDriveCoreException when scopes are refused, when the reply fails the
        /// checks, or when the exchange yields no user info.
        /// </summary>
        public async Task<UserInfo> AskUserToAuthenticate(IWin32Window parent)
        {
            Connector.Log.TraceData(
                TraceEventType.Verbose,
                "Core.AskUserToAuthenticate(). Start.");

            UserInfo userinfo = null;

            NameValueCollection response_query = new NameValueCollection();

            // Generate Proof Key
            Connector.Log.TraceData(
                TraceEventType.Verbose,
                "Core.AskUserToAuthenticate(). Generate proof keys.");
            string sCodeVerifier = string.Empty;
            string sCodeChallenge = string.Empty;
            string sCodeChallengeMethod = string.Empty;

            // The three PKCE values come back through ref parameters. If any one of them is empty,
            // PKCE is left out of both the URL and the exchange rather than sent partly.
            PKCE.GetValuesForPKCE(ref sCodeVerifier, ref sCodeChallenge, ref sCodeChallengeMethod);
            bool bUsePKCE = !string.IsNullOrEmpty(sCodeChallenge) &&
                            !string.IsNullOrEmpty(sCodeChallengeMethod) &&
                            !string.IsNullOrEmpty(sCodeVerifier);
            if (!bUsePKCE)
            {
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AskUserToAuthenticate(). No proof keys were generated.");
            }

            // Generate state value
            string sAuthState = string.Empty;
            // When no state is generated, the state parameter is neither sent nor checked on the
            // reply.
            PKCE.GetValueForAuthState(ref sAuthState);
            bool bCheckState = !string.IsNullOrEmpty(sAuthState);
            if (!bCheckState)
            {
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AskUserToAuthenticate(). No state value was generated.");
            }

            // Make authentication URL
            Connector.Log.TraceData(
                TraceEventType.Verbose,
                "Core.AskUserToAuthenticate(). Make auth url.");
            // Every parameter except the optional hl is written with a trailing '&' so that the
            // next one can follow directly.
            StringBuilder sbUrl = new StringBuilder(Settings.Default.GoogleAuthUrl + "?");
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("response_type=code&");
            sbQuery.Append("client_id=" + GoogleClient.ClientId + "&");
            if (bCheckState)
            {
                sbQuery.Append("state=" + sAuthState + "&");
            }
            if (bUsePKCE)
            {
                sbQuery.Append("code_challenge=" + sCodeChallenge + "&");
                sbQuery.Append("code_challenge_method=" + sCodeChallengeMethod + "&");
            }
            // The scope list is space-separated, so it is URL-encoded. With the current scopes it
            // is the drive scope URL followed by "profile email".
            sbQuery.Append("scope=" + HttpUtility.UrlEncode(GoogleApiWrapper.Scopes.ScopeRequiredStr) + "&");
            if (!string.IsNullOrEmpty(Resources.GoogleLinkParam_Language))
            {
                sbQuery.Append("hl=" + Resources.GoogleLinkParam_Language);
            }
            sbUrl.Append(sbQuery.ToString());

            // Start browser
            Connector.Log.TraceData(
                TraceEventType.Verbose,
                "Core.AskUserToAuthenticate(). Create DefaultBrowserAuthentication object.");
            // RedirectUri from this same object is later passed to the token exchange.
            DefaultBrowserAuthentication dba = new DefaultBrowserAuthentication(parent);

            // Launch
            Connector.Log.TraceData(
                TraceEventType.Verbose,
                "Core.AskUserToAuthenticate(). Call DefaultBrowserAuthentication.Authentication().");
            // Awaits the whole browser round trip. The result holds the query values of the
            // redirect, or is null or empty when nothing came back.
            NameValueCollection aRet = await dba.Authentication(sbUrl.ToString());
            response_query = aRet;
            Connector.Log.TraceData(
                TraceEventType.Verbose,
                "Core.AskUserToAuthenticate(). Back from DefaultBrowserAuthentication.Authentication().");

            // Check reply
            if (response_query != null && response_query.AllKeys.Length > 0 &&
                response_query.AllKeys.Contains("code") && !string.IsNullOrWhiteSpace(response_query["code"]))
            {
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AskUserToAuthenticate(). Has auth result.");

                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AskUserToAuthenticate(). Call VerifyRedirectQuery().");
                // An empty expected state makes VerifyRedirectQuery skip the state comparison.
                AuthResults eVerify = VerifyRedirectQuery(response_query, bCheckState ? sAuthState : "");
                if (eVerify == AuthResults.Ok)
                {
                    Connector.Log.TraceData(
                        TraceEventType.Verbose,
                        "Core.AskUserToAuthenticate(). Has valid auth result.");

                    Connector.Log.TraceData(
                        TraceEventType.Verbose,
                        "Core.AskUserToAuthenticate(). Call AuthWithCode().");
                    // Blocks on AuthWithCode through Task.Run. AuthWithCode returns null rather
                    // than throwing for most failures, so a null here becomes an Authentication
                    // exception. The InvalidJwtException it does rethrow reaches this point
                    // wrapped in an AggregateException by .Result.
                    userinfo = Task.Run(() =>
                    {
                        return AuthWithCode(response_query["code"], bUsePKCE ? sCodeVerifier : null, dba.RedirectUri);
                    }).Result;
                    if (userinfo == null)
                    {
                        Connector.Log.TraceData(
                            TraceEventType.Verbose,
                            "Core.AskUserToAuthenticate(). No user info arrived.");

                        throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.Authentication, "AuthWithCode");
                    }
                }
                else if (eVerify == AuthResults.NoGrantedAccess)
                {
                    Connector.Log.TraceData(
                        TraceEventType.Verbose,
                        "Core.AskUserToAuthenticate(). No granded access.");

                    // The reply did not list every required scope, so Drive access was not fully
                    // granted.
                    throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.NoGrantedAccess);
                }
                else if (eVerify == AuthResults.Failed)
                {
                    Connector.Log.TraceData(
                        TraceEventType.Verbose,
                        "Core.AskUserToAuthenticate(). Auth result is empty.");

                    // VerifyRedirectQuery also returns Failed for an error key or a state
                    // mismatch, so those cases end here as well.
                    throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.Authentication, "Auth result is empty.");
                }
            }
            else
            {
                // With no code in the reply the method returns null without throwing. Callers must
                // treat null as a cancelled or abandoned sign-in.
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AskUserToAuthenticate(). The user may cancelled the authentication process.");
            }
            return userinfo;
        }

        /// <summary>
        /// Exchanges an authorization code for tokens through GoogleRestApiWrapper and copies the
        /// returned dictionary into a TokenResponse. It saves the token with TokenSerializer under
        /// DataStoreFolder, keyed by LocalUserId, then fetches the name and email with the access
        /// token and builds the DriveService. An InvalidJwtException is rethrown; every other
        /// exception is logged and yields a null result.
        /// </summary>
        public async Task<UserInfo> AuthWithCode(string authCode, string auth_code_verifier, string redirectUri)
        {
            Google.Apis.Auth.OAuth2.Responses.TokenResponse token;
            UserInfo userinfo = new UserInfo();
            try
            {
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() ExchangeAuthCodeToToken launch.");

                Dictionary<string, string> rets = await GoogleRestApiWrapper.ExchangeAuthCodeToToken(
                    authCode, 
                    auth_code_verifier, 
                    redirectUri);

                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() ExchangeAuthCodeToToken returned.");

                token = new TokenResponse();
                // Indexing the dictionary throws KeyNotFoundException if any of these six keys is
                // missing, and Convert.ToInt64 throws on non-numeric text. The general catch below
                // turns both into a null result.
                token.AccessToken = rets["AccessToken"];
                token.TokenType = rets["TokenType"];
                token.ExpiresInSeconds = Convert.ToInt64(rets["ExpiresInSeconds"]);
                token.RefreshToken = rets["RefreshToken"];
                token.Scope = rets["Scope"];
                token.IdToken = rets["IdToken"];

                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() " + token.TokenType);
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    String.Format("Core.AuthWithCode() {0}", token.ExpiresInSeconds));
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() " + token.Scope);

                // These time values are only written to the log; nothing below uses them.
                TimeZone timeZone = TimeZone.CurrentTimeZone;
                DateTime localTime = DateTime.Now;
                DateTime universalTime = timeZone.ToUniversalTime(localTime);
                TimeSpan utcOffset = timeZone.GetUtcOffset(localTime);
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() Time zone name: " + timeZone.DaylightName);
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    String.Format("Core.AuthWithCode() UTC time: {0}", universalTime));
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    String.Format("Core.AuthWithCode() UTC offset: {0}", utcOffset));
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    String.Format("Core.AuthWithCode() local time: {0}", localTime));

                // The token is written before the user info is fetched. A later failure in this
                // method therefore still leaves the token stored on disk.
                TokenSerializer serializer = new TokenSerializer(GoogleApiWrapper.DataStoreFolder,
                    userinfo.LocalUserId);
                serializer.Serialize(token);
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() token serialized.");

                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() get user info.");
                // Blocks on the user-info request through Task.Run, using the same pattern as the
                // other blocking calls.
                Dictionary<string, string> ret = Task.Run(() =>
                {
                    return GoogleRestApiWrapper.UserInfo(
                        token.AccessToken);
                }).Result;
                // Both name and email must be present. If either is missing the exception below is
                // raised, and the general catch turns it into a null result.
                if (ret != null && ret.Keys.Contains("name") && ret.Keys.Contains("email"))
                {
                    userinfo.OwnerName = ret["name"];
                    userinfo.Email = ret["email"];
                    Connector.Log.TraceData(
                        TraceEventType.Verbose,
                        "Core.AuthWithCode() " + userinfo.OwnerName);
                    Connector.Log.TraceData(
                        TraceEventType.Verbose,
                        "Core.AuthWithCode() " + userinfo.Email);
                }
                else
                {
                    throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.Authentication, "No user info");
                }

                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() launch the sevice");
                // With the flow attached, UserCredential can use the refresh token to get a new
                // access token when the current one expires.
                var flow = new GoogleAuthorizationCodeFlow(new GoogleClient.FlowInitializer()
                {
                    ClientSecrets = GoogleClient.Get(),
                    Scopes = GoogleApiWrapper.Scopes.ScopeRequiredArray
                });
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode() UserCredential");
                UserCredential credential = new UserCredential(flow, userinfo.LocalUserId, token);
                // service is assigned only in this final step, so a failure anywhere earlier
                // leaves any previous session in place.
                service = new DriveService(new Google.Apis.Services.BaseClientService.Initializer()
                    { HttpClientInitializer = credential, ApplicationName = ApplicationName, BaseUri = Settings.Default.GoogleDriveApiUrl });
            }
            catch (Google.Apis.Auth.InvalidJwtException anExceptionInvalidJwt)
            {
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode(). msg=" + anExceptionInvalidJwt.Message);
                if (anExceptionInvalidJwt.InnerException != null)
                {
                    Connector.Log.TraceData(
                        TraceEventType.Verbose,
                        "Core.AuthWithCode(). " + anExceptionInvalidJwt.InnerException.Message);
                }
                userinfo = null;
                // An invalid ID token is the only failure that escapes to the caller. Every other
                // exception becomes a null result.
                throw anExceptionInvalidJwt;                
            }
            catch (Exception anException)
            {
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode(). msg=" + anException.Message);
                if (anException.InnerException != null)
                {
                    Connector.Log.TraceData(
                        TraceEventType.Verbose,
                        "Core.AuthWithCode(). " + anException.InnerException.Message);
                }
                userinfo = null;
            }
            return userinfo;
        }

        /// <summary>
        /// Signs in from the token saved for userId without any user interaction. It returns true
        /// as soon as a token is found, and its validity is not tested here. A missing token, or
        /// any exception, which is swallowed, returns false and leaves service unchanged.
        /// </summary>
        public async Task<bool> AuthWithStoredToken(string userId)
        {
            bool bLogged = false;

            try
            {
                var flow = new GoogleAuthorizationCodeFlow(new GoogleClient.FlowInitializer()
                {
                    ClientSecrets = GoogleClient.Get(),
                    Scopes = GoogleApiWrapper.Scopes.ScopeRequiredArray
                });
                TokenSerializer serializer = new TokenSerializer(GoogleApiWrapper.DataStoreFolder,
                    userId);
                TokenResponse token = serializer.Deserialize();
                // A null token means nothing is stored for this user.
                if (token != null)
                {
                    UserCredential credential = new UserCredential(flow, userId, token);
                    service = new DriveService(new Google.Apis.Services.BaseClientService.Initializer()
                        { HttpClientInitializer = credential, ApplicationName = ApplicationName, BaseUri = Settings.Default.GoogleDriveApiUrl });
                    bLogged = true;
                }
            }
            catch (Exception)
            {
            }
            return bLogged;
        }

        /// <summary>
        /// Signs in through the library's GoogleWebAuthorizationBroker, which runs the browser step
        /// and token storage itself, using user as the storage key.
        /// </summary>
        private async Task AuthStandard(string user)
        {
            UserCredential credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                GoogleClient.Get(), GoogleApiWrapper.Scopes.ScopeRequiredArray,
                user, CancellationToken.None);

            service = new DriveService(new Google.Apis.Services.BaseClientService.Initializer()
                { HttpClientInitializer = credential, ApplicationName = ApplicationName, BaseUri = Settings.Default.GoogleDriveApiUrl });
        }

        /// <summary>
        /// Exchanges the code using the library flow. The PKCE verifier is attached as an extra
        /// query parameter on the token request, and a null token response becomes an
        /// Authentication exception.
        /// </summary>
        private async Task<TokenResponse> ExchangeAuthCodeToToken(string authCode, string redirectURI, string code_verifier)
        {
            UserInfo userinfo = new UserInfo();
            var flow = new GoogleAuthorizationCodeFlow(new GoogleClient.FlowInitializer
            {
                ClientSecrets = GoogleClient.Get(),
                Scopes = GoogleApiWrapper.Scopes.ScopeRequiredArray,
                UserDefinedQueryParams = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("code_verifier", code_verifier)
                }

            });

            // The LocalUserId of a new UserInfo serves as the user key for the flow.
            TokenResponse token = await flow.ExchangeCodeForTokenAsync(userinfo.LocalUserId,
                authCode, redirectURI, CancellationToken.None);

            if (token == null)
            {
                Connector.Log.TraceData(
                    TraceEventType.Verbose,
                    "Core.AuthWithCode(). Token exchange error.");

                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.Authentication, "ExchangeCodeForTokenAsync");
            }

            return token;
        }

        /// <summary>
        /// Lists files matching queryString by paging through Files.List with up to 1000 files per
        /// page, and concatenates the pages into one list. An empty fields argument selects the
        /// default field set, and a null query is sent as an empty one. With no service it returns
        /// an empty list.
        /// </summary>
        public List<File> GetItems(string fields = "", string queryString = "")
        {
            List<File> files = new List<File>();
            if (service == null)
            {
                return files;
            }
            if (fields == "")
            {
                fields = "id, name, parents, permissions, trashed, shared, mimeType, shortcutDetails, modifiedTime, lastModifyingUser, size, version";
            }

            // Any failure, including one partway through paging, ends the listing and is passed on
            // to the caller, so a partial list is never returned as a complete one.
            try
            {
                FileList result = null;
                // With 1000 files per page, this cap allows roughly one million files before the
                // loop stops.
                int nMax = 1000; // More than 1000 is unexpected! Avoid infinite loop
                while (nMax-- > 0)
                {
                    // result is null only before the first request, so the first pass always sends
                    // a request.
                    if (result != null && string.IsNullOrWhiteSpace(result.NextPageToken))
                    {
                        // No more pages
                        break;
                    }
                    var list = service.Files.List();
                    list.PageSize = 1000;
                    list.Q = queryString ?? "";
                    // nextPageToken must be named here because a partial response carries only the
                    // requested fields. Without it, paging would end after the first page.
                    list.Fields = "nextPageToken, files(" + fields + ")";
                    if (result != null)
                    {
                        list.PageToken = result.NextPageToken;
                    }
                    result = list.Execute();
                    if (result != null && result.Files != null)
                    {
                        files.AddRange(result.Files);
                    }
                }
            }
            catch
            {
                throw;
            }
            return files;
        }

        /// <summary>
        /// Restricts a query to direct children of parentID. For example, parentID "abc" and query
        /// "trashed = false" give "(trashed = false) and 'abc' in parents". The parentheses keep an
        /// "or" in the caller's query from binding to the parent clause.
        /// </summary>
        public List<File> GetChildItems(string parentID, string fields = "", string queryString = "")
        {
            if (queryString == "")
            {
                queryString = "'" + parentID + "' in parents";
            }
            else
            {
                queryString = "(" + queryString + ") and '" + parentID + "' in parents";
            }
            return GetItems(fields, queryString);
        }

        /// <summary>
        /// Resolves a shortcut to its target, rejects folders, and writes the file content to
        /// destination in 256 KB chunks, replacing any existing file. Every failure inside the try,
        /// including the NotSupportedFileType thrown for a folder, reaches the caller as a Download
        /// exception wrapping the original one.
        /// </summary>
        public void DownloadFile(string fileID, string destination)
        {
            if (service == null)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.NoService);
            }
            try
            {
                fileID = GetTargetId(fileID);

                if (IsFolder(fileID, true))
                {
                    throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.NotSupportedFileType);
                }

                var request = service.Files.Get(fileID);
                // FileMode.Create truncates an existing file at destination, and this happens
                // before the size lookup and the download run.
                using (var stream = new FileStream(destination, FileMode.Create, FileAccess.Write))
                {
                    request.MediaDownloader.ProgressChanged += DownloadProgressChanged;
                    request.MediaDownloader.ChunkSize = 256*1024;
                    // The size is read before Download so that the progress handler has a
                    // denominator. A missing size gives 0, which suppresses intermediate
                    // percentages.
                    File fi = GetFileInfo(fileID, "size");
                    DownloadSizeInByte = fi?.Size ?? 0;
                    request.Download(stream);
                }
            }
            catch (Exception anException)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.Download,
                    anException.Message, anException);
            }
        }

        /// <summary>
        /// BackgroundWorker DoWork handler for downloads. It stores the callback from
        /// DownloadProgressData before downloading so that the progress handler can report. An
        /// exception from DownloadFile propagates to the BackgroundWorker, which passes it to
        /// RunWorkerCompleted as Error.
        /// </summary>
        public void DownloadFileProgress(object sender, DoWorkEventArgs e)
        {
            if (e.Argument is DownloadProgressData)
            {
                DownloadProgressData progressData = e.Argument as DownloadProgressData;
                UpdateProgress = progressData.UpdateProgress;
                DownloadFile(progressData.FileId, progressData.Destination);
            }
        }

        /// <summary>
        /// Maps download progress onto UpdateProgress. Multiplying before dividing keeps integer
        /// precision; for example, 524288 bytes of 2097152 gives 524288*100/2097152 = 25.
        /// </summary>
        public void DownloadProgressChanged(IDownloadProgress progress)
        {
            if (progress.Status == DownloadStatus.Completed)
            {
                if (UpdateProgress != null)
                {
                    UpdateProgress(100);
                }
                // Blocks the thread that raised the event for 600 ms after the final 100 is
                // reported, then drops the callback.
                Thread.Sleep(600);
                UpdateProgress = null;
            }
            else if (progress.Status == DownloadStatus.Downloading)
            {
                if (UpdateProgress != null && DownloadSizeInByte != 0)
                {
                    UpdateProgress(
                        (int)(progress.BytesDownloaded * 100 / DownloadSizeInByte)
                        );
                }
            }
            else if (progress.Status == DownloadStatus.Failed)
            {
                if (UpdateProgress != null)
                {
                    UpdateProgress(0);
                }
                UpdateProgress = null;
            }
        }

        /// <summary>
        /// Uploads the source file under the name target into the given parents. It replaces the
        /// content of fileID when mode is Update and an ID is given, and creates a new file
        /// otherwise. Only the id field is requested back, and the returned value is the ID of the
        /// updated or created file. Every failure is rethrown as an Upload exception.
        /// </summary>
        public string UploadFile(string source, string target, List<string> parents, UploadMode mode, string fileID = null)
        {
            if (service == null)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.NoService);
            }
            string retid = string.Empty;
            try
            {
                var meta = new File
                {
                    Name = target,
                    Parents = parents
                };

                using (var stream = new FileStream(source, FileMode.Open, FileAccess.Read))
                {
                    if (mode == UploadMode.Update && fileID != null)
                    {
                        var request = service.Files.Update(meta, fileID, stream, "");
                        request.Fields = "id";
                        request.ProgressChanged += UploadProgressChanged;
                        request.Upload();
                        // A failed upload leaves ResponseBody null. Throwing here routes that case
                        // into the Upload exception below.
                        if (request.ResponseBody == null)
                        {
                            throw new NullReferenceException("No response");
                        }
                        retid = request.ResponseBody.Id;
                    }
                    else
                    {
                        var request = service.Files.Create(meta, stream, "");
                        request.Fields = "id";
                        request.ProgressChanged += UploadProgressChanged;
                        request.Upload();
                        if (request.ResponseBody == null)
                        {
                            throw new NullReferenceException("No response");
                        }
                        retid = request.ResponseBody.Id;
                    }
                }
            }
            catch (Exception anException)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.Upload,
                    anException.Message, anException);
            }
            return retid;
        }

        /// <summary>
        /// BackgroundWorker DoWork handler for uploads. It stores the callback, maps
        /// UploadModeCreate onto UploadMode, and puts the resulting file ID into e.Result for
        /// RunWorkerCompleted.
        /// </summary>
        public void UploadFileProgress(object sender, DoWorkEventArgs e)
        {
            string sFileId = string.Empty;
            if (e.Argument is UploadProgressData)
            {
                UploadProgressData progressData = e.Argument as UploadProgressData;
                UpdateProgress = progressData.UpdateProgress;
                sFileId = UploadFile(progressData.SourceFile, progressData.DestinationFile, progressData.Parents,
                    progressData.UploadModeCreate ? UploadMode.Create : UploadMode.Update, progressData.FileID);
                e.Result = sFileId;
            }
        }

        /// <summary>
        /// Mirrors DownloadProgressChanged. The percentage uses the same DownloadSizeInByte
        /// denominator, so when that is zero only the final 100 or 0 is reported.
        /// </summary>
        private void UploadProgressChanged(IUploadProgress progress)
        {
            if (progress.Status == UploadStatus.Completed)
            {
                if (UpdateProgress != null)
                {
                    UpdateProgress(100);
                }
                Thread.Sleep(600);
                UpdateProgress = null;
            }
            else if (progress.Status == UploadStatus.Uploading)
            {
                if (UpdateProgress != null && DownloadSizeInByte != 0)
                {
                    UpdateProgress(
                        (int)((progress.BytesSent * 100) / DownloadSizeInByte)
                        );
                }
            }
            else if (progress.Status == UploadStatus.Failed)
            {
                if (UpdateProgress != null)
                {
                    UpdateProgress(0);
                }
                UpdateProgress = null;
            }
        }

        /// <summary>
        /// Returns full metadata for a file, following a shortcut one level to its target. Any
        /// error, including a missing file or no service, yields null.
        /// </summary>
        public File GetTargetFile(string fileId)
        {
            File file;
            try
            {
                file = GetFileInfo(fileId);
                if (file != null && file.ShortcutDetails != null &&
                    file.ShortcutDetails.TargetId != null && file.ShortcutDetails.TargetId != string.Empty)
                {
                    file = GetFileInfo(file.ShortcutDetails.TargetId);
                }
            }
            catch
            {
                file = null;
            }
            return file;
        }

        /// <summary>
        /// Returns the target ID when fileId is a shortcut. Otherwise it returns fileId unchanged,
        /// including when the lookup throws.
        /// </summary>
        public string GetTargetId(string fileId)
        {
            try
            {
                File file = GetFileInfo(fileId, "shortcutDetails");
                if (file != null && file.ShortcutDetails != null &&
                    file.ShortcutDetails.TargetId != null && file.ShortcutDetails.TargetId != string.Empty)
                {
                    fileId = file.ShortcutDetails.TargetId;
                }
            }
            catch
            {
                // Do nothing
            }
            return fileId;
        }

        /// <summary>
        /// Produces one ID per input, in the same order. A null list gives an empty list.
        /// </summary>
        public List<string> GetTargetIdList(List<string> fileIds)
        {
            List<string> retIds = new List<string>();

            if (fileIds != null)
            {
                foreach (string fileId in fileIds)
                {
                    string sTarget = GetTargetId(fileId);
                    // GetTargetId returns its input whenever there is no target, so this else
                    // branch only sees null or empty input IDs.
                    if (!string.IsNullOrEmpty(sTarget))
                    {
                        retIds.Add(sTarget);
                    }
                    else
                    {
                        // Unchanged
                        retIds.Add(fileId);
                    }
                }
            }
            return retIds;
        }

        public bool IsShortcut(string fileId)
        {
            File file = GetFileInfo(fileId, "mimeType, shortcutDetails");
            return IsShortcut(file);
        }

        /// <summary>
        /// Both the shortcut MIME type and a non-empty target ID are required. A file with shortcut
        /// details but a different MIME type does not count.
        /// </summary>
        public bool IsShortcut(File fileinfo)
        {
            return fileinfo != null && MimeType.IsShortcut(fileinfo.MimeType) &&
                fileinfo.ShortcutDetails != null && fileinfo.ShortcutDetails.TargetId != null &&
                fileinfo.ShortcutDetails.TargetId != "";
        }

        /// <summary>
        /// Checks whether fileId is a folder. When acceptIfTrashed is false, a trashed folder
        /// counts as not a folder, and a Trashed value of null counts as not trashed. Errors from
        /// GetFileInfo are not caught.
        /// </summary>
        public bool IsFolder(string fileId, bool acceptIfTrashed = true)
        {
            File file = GetFileInfo(fileId, "mimeType, trashed");
            bool ret = (file != null && MimeType.IsFolder(file.MimeType));

            if (!acceptIfTrashed)
            {
                if (ret)
                {
                    if (file.Trashed != true)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Asks the server to copy fileid under a new name and parents, and returns the ID of the
        /// copy. Failures are wrapped as Copy exceptions.
        /// </summary>
        public string Copy(string fileid, string newname, List<string> newparentid)
        {
            if (service == null)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.NoService);
            }
            try
            {
                File body = new File
                {
                    Name = newname,
                    Parents = newparentid
                };
                File file = service.Files.Copy(body, fileid).Execute();
                return file.Id;
            }
            catch (Exception anException)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.Copy, anException.Message, anException);
            }
        }

        /// <summary>
        /// Permanent deletion lets API errors through unwrapped. Trashing goes through
        /// UpdateMetadata, which wraps its errors as MetaData exceptions.
        /// </summary>
        public void Delete(string fileid, DeleteMode mode)
        {
            if (service == null)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.NoService);
            }
            if (mode == DeleteMode.Permanently)
            {
                service.Files.Delete(fileid).Execute();
            }
            else
            {
                File newbody = new File
                {
                    Trashed = true
                };
                UpdateMetadata(fileid, newbody);
            }
        }

        /// <summary>
        /// Fetches metadata limited to the given fields, or the default set when fields is empty.
        /// Most of the other lookups rely on this call. Errors from Execute are not wrapped.
        /// </summary>
        public File GetFileInfo(string fileid, string fields = "")
        {
            if (service == null)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.NoService);
            }

            if (fields == "")
            {
                fields = "id, name, description, parents, quotaBytesUsed, lastModifyingUser, owners, size, mimeType, shortcutDetails, modifiedTime, createdTime, shared, sharingUser";
            }
            var request = service.Files.Get(fileid);
            request.Fields = fields;
            File file = request.Execute();
            return file;
        }

        /// <summary>
        /// "root" is the alias the Drive API accepts for the user's My Drive folder; requesting its
        /// id returns the real folder ID.
        /// </summary>
        public string GetRootFolderId()
        {
            File file = GetFileInfo("root",  "id");
            return file.Id;
        }

        /// <summary>
        /// owners is filled whenever metadata was read. The method returns true when capabilities
        /// are missing or the lookup throws, so only a CanDownload value that is false or null
        /// yields false.
        /// </summary>
        public bool CanDownload(string fileid, out IList<User> owners)
        {
            bool bRet;
            owners = null;
            File file;
            try
            {
                file = GetFileInfo(fileid, "capabilities, owners");
                if (file != null)
                {
                    owners = file.Owners;
                }
                if (file != null && file.Capabilities != null)
                {
                    bRet = (file.Capabilities.CanDownload == true);
                }
                else
                {
                    // Unexpected, pass through
                    return true;
                }
            }
            catch
            {
                // Unexpected, pass through
                return true;
            }
            return bRet;
        }

        /// <summary>
        /// Uses the same pass-through rule as CanDownload. The file out parameter also carries
        /// owners, contentRestrictions and shared for the caller, and it stays null if the lookup
        /// throws.
        /// </summary>
        public bool CanModifyContent(string fileid, out File file)
        {
            bool bRet;
            file = null;
            try
            {
                file = GetFileInfo(fileid, "capabilities, owners, contentRestrictions, shared");
                if (file != null && file.Capabilities != null)
                {
                    bRet = (file.Capabilities.CanModifyContent == true);
                }
                else
                {
                    // Unexpected, pass through
                    return true;
                }
            }
            catch
            {
                // Unexpected, pass through
                return true;
            }
            return bRet;
        }
        /// <summary>
        /// Collects names in input order and skips files with no name. The first failing lookup
        /// ends the loop and returns the names gathered so far, so the result can be shorter than
        /// ids and need not line up with them by index.
        /// </summary>
        public List<string> GetFileName(IList<string> ids)
        {
            List<string> names = new List<string>();
            try
            {
                foreach (string id in ids)
                {
                    File file = GetFileInfo(id, "name");
                    if (file != null)
                    {
                        if (file.Name != null && file.Name != "")
                        {
                            names.Add(file.Name);
                        }
                    }
                }
            }
            catch
            {
                // Do nothing
            }
            return names;
        }

        /// <summary>
        /// Sends only the fields set on newbody, since Drive v3 update changes just the fields
        /// supplied. Errors are rethrown as MetaData exceptions carrying the caught exception's
        /// inner exception.
        /// </summary>
        public void UpdateMetadata(string fileid, File newbody)
        {
            if (service == null)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.NoService);
            }
            try
            {
                service.Files.Update(newbody, fileid).Execute();
            }
            catch (Exception anException)
            {
                throw new GoogleDriveCoreException(GoogleDriveCoreException.Types.MetaData, anException.Message,
                    anException.InnerException);
            }
        }

        /// <summary>
        /// Classifies the redirect reply. An error key, an empty code, or a state mismatch when a
        /// state is expected all give Failed. A reply whose scope value lacks any required scope
        /// gives NoGrantedAccess. Everything else gives Ok. For example, the required "…/auth/drive
        /// profile email" splits into three entries, and each must appear inside the returned scope
        /// text.
        /// </summary>
        private AuthResults VerifyRedirectQuery(NameValueCollection response_query, string auth_state_code)
        {
            string sCode = "";
            string sScope = "";
            AuthResults retResult = AuthResults.Ok;
            if (response_query != null)
            {
                if (response_query.AllKeys.Contains("code"))
                {
                    sCode = response_query["code"];
                }
                if (response_query.AllKeys.Contains("scope"))
                {
                    sScope = response_query["scope"];
                }
                if (response_query.AllKeys.Contains("error") || string.IsNullOrEmpty(sCode))
                {
                    retResult = AuthResults.Failed;
                }
                else
                {
                    if (!string.IsNullOrEmpty(auth_state_code))
                    {
                        if (!response_query.AllKeys.Contains("state") || auth_state_code != response_query["state"])
                        {
                            retResult = AuthResults.Failed;
                            return retResult;
                        }
                    }
                    foreach (string sScopeRequired in GoogleApiWrapper.Scopes.ScopeRequiredStr.Split(' '))
                    {
                        if (sScope == null || !sScope.Contains(sScopeRequired))
                        {
                            retResult = AuthResults.NoGrantedAccess;
                            break;
                        }
                    }
                }
            }
            return retResult;
        }

        /// <summary>
        /// Returns the first file in the token folder whose name matches accountId as a search
        /// pattern, with wildcards allowed. A missing folder or no match returns an empty string.
        /// </summary>
        public static string GetTokenFileName(string accountId)
        {
            try
            {
                return Directory.EnumerateFiles(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                     , DataStoreFolder), accountId ?? "").First();
            }
            catch
            {
                // Not found
            }
            return string.Empty;
        }

        /// <summary>
        /// Results of VerifyRedirectQuery as AskUserToAuthenticate reads them.
        /// </summary>
        private enum AuthResults
        {
            Ok,
            NoGrantedAccess,
                Failed
        }
        /// <summary>
        /// Fixed pseudo-folders with display names from resources. "root" is the Drive alias for My
        /// Drive, while the other IDs are values used within this application. IsSpecialFolder
        /// compares an ID against all four.
        /// </summary>
        public class SpecialFolder
        {
            public static SpecialFolder MyDrive = new SpecialFolder() { Name = Resources.GoogleApiWrapper_MyDrive, ID = "root" };
            public static SpecialFolder VirtualRoot = new SpecialFolder() { Name = Resources.GoogleApiWrapper_VirtualRoot, ID = "0" };
            public static SpecialFolder SharedWithMe = new SpecialFolder() { Name = Resources.GoogleApiWrapper_Shared, ID = "shared" };
            public static SpecialFolder Starred = new SpecialFolder() { Name = Resources.GoogleApiWrapper_Starred, ID = "starred" };

            public string ID { get; set; }
            public string Name { get; set; }

            public static bool IsSpecialFolder(string id)
            {
                return (id == MyDrive.ID || id == VirtualRoot.ID || id == SharedWithMe.ID || id == Starred.ID);
            }
        }

        public class Scopes
        {
            /// <summary>
            /// Scopes passed to the authorization flows; ScopeRequiredStr turns this same array
            /// into the text sent in the URL.
            /// </summary>
            public static readonly string[] ScopeRequiredArray = {
                    DriveService.Scope.Drive
                };
            public static string ScopeRequiredStr
            {
                get
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string sItem in Scopes.ScopeRequiredArray)
                    {
                        string sr = ((sb.Length > 0) ? " " : "");
                        if (sItem == DriveService.Scope.Drive)
                            sb.Append(sr + "https://www.googleapis.com/auth/drive");
                        else if (sItem == DriveService.Scope.DriveAppdata)
                            sb.Append(sr + "https://www.googleapis.com/auth/drive.appdata");
                        else if (sItem == DriveService.Scope.DriveFile)
                            sb.Append(sr + "https://www.googleapis.com/auth/drive.file");
                        else if (sItem == DriveService.Scope.DriveMetadata)
                            sb.Append(sr + "https://www.googleapis.com/auth/drive.metadata");
                        else if (sItem == DriveService.Scope.DriveMetadataReadonly)
                            sb.Append(sr + "https://www.googleapis.com/auth/drive.metadata.readonly");
                        else if (sItem == DriveService.Scope.DriveReadonly)
                            sb.Append(sr + "https://www.googleapis.com/auth/drive.readonly");
                        else if (sItem == DriveService.Scope.DriveScripts)
                            sb.Append(sr + "https://www.googleapis.com/auth/drive.scripts");
                    }
                    // profile and email are added so that the user-info call in AuthWithCode can
                    // return a name and an email.
                    sb.Append(" profile email");
                    return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Only records that disposal happened; the DriveService is not released here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        /// <summary>
        /// Standard dispose pattern; suppressing finalization is harmless because the class
        /// declares no finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
