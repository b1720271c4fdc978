// Stand-in for the Box SDK (Box.V2): the client, its sign-in and its managers, doing Box's work
// over a local store folder, named by the environment variable BOX_STORE (default: BoxStore in
// the user's local application data):
//   users.txt                  "<id>|<name>|<login>" a line: the users who can sign in
//   sessions.txt               "<access token>|<refresh token>|<user id>" a line
//   items/<id>/item.txt        "key=value" lines: type (file/folder), name, parent, owner,
//                              description, status, modified_by, modified_at, created_at,
//                              version, lock (user id), collab (user id:role, one line each)
//   items/<id>/v<n>            version n of a file's content (its version id is n)
// Folder "0" is every user's root. The sign-in reads the user's name on the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Box.V2.Auth;
using Box.V2.Config;
using Box.V2.Exceptions;
using Box.V2.Managers;
using Box.V2.Models;
using Box.V2.Utility;

namespace Box.V2
{
    public class BoxClient
    {
        public BoxConfig Config { get; private set; }
        public AuthRepository Auth { get; private set; }
        public BoxUsersManager UsersManager { get; private set; }
        public BoxFoldersManager FoldersManager { get; private set; }
        public BoxFilesManager FilesManager { get; private set; }

        /// <summary>
        /// Unlike the real Box client, which calls the Box web API over HTTP, the managers here
        /// read and write the local store folder. The config is kept but nothing here reads it.
        /// </summary>
        public BoxClient(BoxConfig config, OAuthSession session = null)
        {
            Config = config;
            Auth = new AuthRepository(session);
            UsersManager = new BoxUsersManager(Auth);
            FoldersManager = new BoxFoldersManager(Auth);
            FilesManager = new BoxFilesManager(Auth);
        }
    }
}

namespace Box.V2.Auth
{
    public class OAuthSession
    {
        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }
        public int ExpiresIn { get; private set; }
        public string TokenType { get; private set; }

        public OAuthSession(string accessToken, string refreshToken, int expiresIn, string tokenType)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            ExpiresIn = expiresIn;
            TokenType = tokenType;
        }
    }

    public class SessionAuthenticatedEventArgs : EventArgs
    {
        public OAuthSession Session { get; private set; }

        public SessionAuthenticatedEventArgs(OAuthSession session)
        {
            Session = session;
        }
    }

    public class AuthRepository
    {
        public event EventHandler<SessionAuthenticatedEventArgs> SessionAuthenticated;
        public event EventHandler SessionInvalidated;

        public OAuthSession Session { get; private set; }

        public AuthRepository(OAuthSession session)
        {
            Session = session;
        }

        /// <summary>
        /// The code is the state of a sign-in page that this store issued; the user is read on
        /// the console.
        /// </summary>
        public Task<OAuthSession> AuthenticateAsync(string authCode)
        {
            return Task.Run(() =>
            {
                // The real AuthenticateAsync sends the authorization code to Box's token endpoint.
                // Here the code only has to be an unused state from states.txt. It is removed when
                // redeemed, so each code works once. The user is then picked by the name or login
                // typed on the console.
                if (!BoxStore.RedeemState(authCode))
                    throw new BoxException("invalid_grant: the authorization code is not valid", HttpStatusCode.BadRequest);
                Console.WriteLine("Box sign-in: user name or login?");
                string name = (Console.ReadLine() ?? "").Trim();
                string[] user = BoxStore.Users().FirstOrDefault(u => u[1] == name || u[2] == name);
                if (user == null)
                    throw new BoxException("invalid_grant: unknown user " + name, HttpStatusCode.BadRequest);
                // The tokens are random GUIDs and the 3600-second lifetime is never checked. A
                // session stays valid until LogoutAsync removes its line from sessions.txt, and
                // nothing here refreshes it.
                Session = new OAuthSession(Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"), 3600, "bearer");
                BoxStore.AppendLine("sessions.txt", Session.AccessToken + "|" + Session.RefreshToken + "|" + user[0]);
                SessionAuthenticated?.Invoke(this, new SessionAuthenticatedEventArgs(Session));
                return Session;
            });
        }

        public Task LogoutAsync()
        {
            return Task.Run(() =>
            {
                // The real logout asks Box to revoke the token. Here it only deletes the matching
                // line from sessions.txt. Another AuthRepository holding the same access token
                // loses access on its next UserId read.
                if (Session != null)
                    BoxStore.RemoveLines("sessions.txt", l => l.StartsWith(Session.AccessToken + "|"));
                Session = null;
                SessionInvalidated?.Invoke(this, EventArgs.Empty);
            });
        }

        internal string UserId
        {
            get
            {
                string line = Session == null ? null : BoxStore.Lines("sessions.txt").FirstOrDefault(l => l.StartsWith(Session.AccessToken + "|"));
                if (line == null)
                {
                    SessionInvalidated?.Invoke(this, EventArgs.Empty);
                    throw new BoxException("unauthorized", HttpStatusCode.Unauthorized);
                }
                return line.Split('|')[2];
            }
        }
    }
}

namespace Box.V2.Utility
{
    /// <summary>
    /// The store folder behind the stand-in.
    /// </summary>
    public static class BoxStore
    {
        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("BOX_STORE");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BoxStore");
                Directory.CreateDirectory(Path.Combine(root, "items"));
                return root;
            }
        }

        internal static IEnumerable<string> Lines(string file)
        {
            string path = Path.Combine(Root, file);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        internal static void AppendLine(string file, string line)
        {
            File.AppendAllText(Path.Combine(Root, file), line + Environment.NewLine);
        }

        internal static void RemoveLines(string file, Func<string, bool> match)
        {
            File.WriteAllLines(Path.Combine(Root, file), Lines(file).Where(l => !match(l)).ToArray());
        }

        internal static IEnumerable<string[]> Users()
        {
            return Lines("users.txt").Select(l => l.Split('|')).Where(u => u.Length == 3);
        }

        internal static BoxUser User(string id)
        {
            string[] u = Users().FirstOrDefault(x => x[0] == id);
            return new BoxUser { Id = id, Type = "user", Name = u == null ? id : u[1], Login = u == null ? id : u[2] };
        }

        internal static string IssueState()
        {
            string state = Guid.NewGuid().ToString("N");
            AppendLine("states.txt", state);
            return state;
        }

        internal static bool RedeemState(string state)
        {
            if (string.IsNullOrEmpty(state) || !Lines("states.txt").Contains(state))
                return false;
            RemoveLines("states.txt", l => l == state);
            return true;
        }
    }

    /// <summary>
    /// One item of the store: its item.txt read into keys, written back by Save.
    /// </summary>
    internal class StoreItem
    {
        public readonly string Id;
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public readonly List<string> Collabs = new List<string>();

        StoreItem(string id)
        {
            Id = id;
        }

        static string Folder(string id)
        {
            return Path.Combine(BoxStore.Root, "items", id);
        }

        public string this[string key]
        {
            get { string v; return Values.TryGetValue(key, out v) ? v : null; }
            set { if (value == null) Values.Remove(key); else Values[key] = value; }
        }

        public bool IsFolder { get { return this["type"] == "folder"; } }
        public int Version { get { return int.Parse(this["version"] ?? "0"); } }
        public string ContentPath(int version) { return Path.Combine(Folder(Id), "v" + version); }

        public static StoreItem Load(string id, string userId)
        {
            if (id == "0")
            {
                var root = new StoreItem("0");
                root["type"] = "folder";
                root["name"] = "All Files";
                root["owner"] = userId;
                root["status"] = "active";
                return root;
            }
            string file = Path.Combine(Folder(id ?? ""), "item.txt");
            if (string.IsNullOrEmpty(id) || !File.Exists(file))
                throw new BoxException("not_found: item " + id, HttpStatusCode.NotFound);
            var item = new StoreItem(id);
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                string key = line.Substring(0, eq), value = line.Substring(eq + 1);
                if (key == "collab") item.Collabs.Add(value); else item.Values[key] = value;
            }
            if (!item.CanSee(userId))
                throw new BoxException("not_found: item " + id, HttpStatusCode.NotFound);
            return item;
        }

        public static StoreItem Create(string type, string name, string parent, string userId)
        {
            int next = Directory.GetDirectories(Path.Combine(BoxStore.Root, "items"))
                .Select(d => { int n; return int.TryParse(Path.GetFileName(d), out n) ? n : 0; }).DefaultIfEmpty(1000).Max() + 1;
            var item = new StoreItem(next.ToString());
            Directory.CreateDirectory(Folder(item.Id));
            item["type"] = type;
            item["name"] = name;
            item["parent"] = parent;
            item["owner"] = userId;
            item["status"] = "active";
            item["created_at"] = DateTime.UtcNow.ToString("o");
            item.Touch(userId);
            return item;
        }

        public static IEnumerable<StoreItem> Children(string folderId, string userId)
        {
            foreach (string dir in Directory.GetDirectories(Path.Combine(BoxStore.Root, "items")).OrderBy(d => d))
            {
                StoreItem item;
                try { item = Load(Path.GetFileName(dir), userId); }
                catch (BoxException) { continue; }
                if (item["parent"] == folderId)
                    yield return item;
            }
        }

        public void Touch(string userId)
        {
            this["modified_by"] = userId;
            this["modified_at"] = DateTime.UtcNow.ToString("o");
        }

        public void Save()
        {
            File.WriteAllLines(Path.Combine(Folder(Id), "item.txt"),
                Values.Select(p => p.Key + "=" + p.Value).Concat(Collabs.Select(c => "collab=" + c)).ToArray());
        }

        string RoleOf(string userId)
        {
            if (this["owner"] == userId)
                return "owner";
            string collab = Collabs.FirstOrDefault(c => c.StartsWith(userId + ":"));
            if (collab != null)
                return collab.Substring(userId.Length + 1);
            return this["parent"] == null || this["parent"] == "0" || Id == "0" ? null : Load(this["parent"], userId).RoleOf(userId);
        }

        public bool CanSee(string userId)
        {
            if (Id == "0" || this["owner"] == userId || Collabs.Any(c => c.StartsWith(userId + ":")))
                return true;
            try { return this["parent"] != null && this["parent"] != "0" && Load(this["parent"], userId) != null; }
            catch (BoxException) { return false; }
        }

        public bool CanUpload(string userId)
        {
            return new[] { "owner", "co-owner", "editor", "viewer uploader" }.Contains(RoleOf(userId));
        }

        public BoxItem ToModel(string userId)
        {
            DateTime? modified = this["modified_at"] == null ? (DateTime?)null : DateTime.Parse(this["modified_at"], null, DateTimeStyles.RoundtripKind);
            BoxItem model;
            if (IsFolder)
                model = new BoxFolder { Permissions = new BoxFolderPermission { CanUpload = CanUpload(userId) } };
            else
            {
                DateTime? created = this["created_at"] == null ? modified : DateTime.Parse(this["created_at"], null, DateTimeStyles.RoundtripKind);
                model = new BoxFile
                {
                    FileVersion = new BoxFileVersion { Id = Version.ToString(), Type = "file_version" },
                    VersionNumber = Version.ToString(),
                    Lock = this["lock"] == null ? null : new BoxFileLock { Id = "lock_" + Id, CreatedBy = BoxStore.User(this["lock"]) },
                    UploaderDisplayName = BoxStore.User(this["modified_by"]).Name,
                    ContentCreatedAt = created,
                    ContentModifiedAt = modified,
                    Permissions = new BoxFilePermission { CanDownload = RoleOf(userId) != null, CanUpload = CanUpload(userId) },
                    Size = File.Exists(ContentPath(Version)) ? new FileInfo(ContentPath(Version)).Length : 0
                };
            }
            model.Id = Id;
            model.Type = this["type"];
            model.Name = this["name"];
            model.Description = this["description"] ?? "";
            model.ItemStatus = this["status"];
            model.ModifiedAt = modified;
            model.ModifiedBy = BoxStore.User(this["modified_by"]);
            model.OwnedBy = BoxStore.User(this["owner"]);
            if (this["parent"] != null)
            {
                var parent = Load(this["parent"], userId);
                model.Parent = new BoxFolder { Id = parent.Id, Name = parent["name"], Type = "folder" };
                var path = new List<BoxFolder>();
                for (StoreItem p = parent; p != null; p = p["parent"] == null ? null : Load(p["parent"], userId))
                    path.Insert(0, new BoxFolder { Id = p.Id, Name = p["name"], Type = "folder" });
                model.PathCollection = new BoxCollection<BoxFolder> { Entries = path, TotalCount = path.Count };
            }
            return model;
        }
    }
}

namespace Box.V2.Managers
{
    public class BoxUsersManager
    {
        readonly AuthRepository auth;
        internal BoxUsersManager(AuthRepository auth) { this.auth = auth; }

        public Task<BoxUser> GetCurrentUserInformationAsync()
        {
            return Task.Run(() => BoxStore.User(auth.UserId));
        }
    }

    public class BoxFoldersManager
    {
        readonly AuthRepository auth;
        internal BoxFoldersManager(AuthRepository auth) { this.auth = auth; }

        public Task<BoxCollection<BoxItem>> GetFolderItemsAsync(string id, int limit, int offset = 0, IEnumerable<string> fields = null)
        {
            return Task.Run(() =>
            {
                string user = auth.UserId;
                // Every child whose parent matches is returned, including those DeleteAsync marked
                // "trashed". Box leaves trashed items out of a folder's listing.
                var all = StoreItem.Children(id, user).ToList();
                // The fields argument is ignored, so every model is filled in completely. With
                // Box, only the requested fields come back.
                return new BoxCollection<BoxItem> { TotalCount = all.Count, Entries = all.Skip(offset).Take(limit).Select(i => i.ToModel(user)).ToList() };
            });
        }

        public Task<BoxFolder> GetInformationAsync(string id, IEnumerable<string> fields = null)
        {
            return Task.Run(() => (BoxFolder)StoreItem.Load(id, auth.UserId).ToModel(auth.UserId));
        }
    }

    public class BoxFilesManager
    {
        readonly AuthRepository auth;
        internal BoxFilesManager(AuthRepository auth) { this.auth = auth; }

        StoreItem File(string id, string user)
        {
            var item = StoreItem.Load(id, user);
            if (item.IsFolder)
                throw new BoxException("not_found: file " + id, HttpStatusCode.NotFound);
            return item;
        }

        public Task<BoxFile> GetInformationAsync(string id, IEnumerable<string> fields = null)
        {
            return Task.Run(() => (BoxFile)File(id, auth.UserId).ToModel(auth.UserId));
        }

        public Task<Stream> DownloadAsync(string id, string versionId = null)
        {
            return Task.Run(() =>
            {
                string user = auth.UserId;
                var item = File(id, user);
                int version = versionId == null ? item.Version : int.Parse(versionId);
                if (!((BoxFile)item.ToModel(user)).Permissions.CanDownload)
                    throw new BoxException("access_denied", HttpStatusCode.Forbidden);
                // The content is read fully into memory instead of being streamed from the server.
                return (Stream)new MemoryStream(System.IO.File.ReadAllBytes(item.ContentPath(version)));
            });
        }

        public Task<BoxPreflightCheck> PreflightCheck(BoxPreflightCheckRequest request)
        {
            return Task.Run(() =>
            {
                string user = auth.UserId;
                var folder = StoreItem.Load(request.Parent.Id, user);
                if (!folder.CanUpload(user))
                    throw new BoxException("access_denied_insufficient_permissions", HttpStatusCode.Forbidden);
                var existing = StoreItem.Children(folder.Id, user).FirstOrDefault(i => i["status"] == "active" && string.Equals(i["name"], request.Name, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                    throw new BoxPreflightCheckConflictException<BoxFile>("item_name_in_use: " + request.Name, (BoxFile)existing.ToModel(user));
                return new BoxPreflightCheck { Success = true };
            });
        }

        public Task<BoxPreflightCheck> PreflightCheckNewVersion(string id, BoxPreflightCheckRequest request)
        {
            return Task.Run(() =>
            {
                string user = auth.UserId;
                var item = File(id, user);
                CheckWritable(item, user);
                return new BoxPreflightCheck { Success = true };
            });
        }

        static void CheckWritable(StoreItem item, string user)
        {
            if (!item.CanUpload(user))
                throw new BoxException("access_denied_insufficient_permissions", HttpStatusCode.Forbidden);
            if (item["lock"] != null && item["lock"] != user)
                throw new BoxException("file_locked", HttpStatusCode.Conflict);
        }

        static void Store(StoreItem item, Stream content, byte[] sha1, string user, IProgress<BoxProgress> progress)
        {
            if (content.CanSeek)
                content.Position = 0;
            var data = new MemoryStream();
            content.CopyTo(data);
            if (sha1 != null)
                using (var hash = SHA1.Create())
                    if (!hash.ComputeHash(data.ToArray()).SequenceEqual(sha1))
                        throw new BoxException("sha1_mismatch", HttpStatusCode.PreconditionFailed);
            item["version"] = (item.Version + 1).ToString();
            System.IO.File.WriteAllBytes(item.ContentPath(item.Version), data.ToArray());
            item.Touch(user);
            item.Save();
            progress?.Report(new BoxProgress { progress = 100 });
        }

        BoxFile Upload(string name, string folderId, Stream content, byte[] sha1, IProgress<BoxProgress> progress)
        {
            string user = auth.UserId;
            // The preflight check runs synchronously inside the caller's task. A name already used
            // by an active child throws the conflict exception before any item folder is created.
            PreflightCheck(new BoxPreflightCheckRequest { Name = name, Parent = new BoxRequestEntity { Id = folderId } }).GetAwaiter().GetResult();
            var item = StoreItem.Create("file", name, folderId, user);
            Store(item, content, sha1, user, progress);
            return (BoxFile)item.ToModel(user);
        }

        BoxFile UploadVersion(string id, string name, Stream content, byte[] sha1, IProgress<BoxProgress> progress)
        {
            string user = auth.UserId;
            var item = File(id, user);
            CheckWritable(item, user);
            if (!string.IsNullOrEmpty(name))
                item["name"] = name;
            Store(item, content, sha1, user, progress);
            return (BoxFile)item.ToModel(user);
        }

        public Task<BoxFile> UploadAsync(BoxFileRequest fileRequest, Stream stream, List<string> fields = null, TimeSpan? timeout = null, byte[] contentMD5 = null, bool setStreamPositionToZero = true, Uri uploadUri = null, byte[] fileContentSha1 = null)
        {
            // The timeout, contentMD5, fields and uploadUri arguments are ignored. Only the SHA-1
            // given as fileContentSha1 is checked against the content.
            return Task.Run(() => Upload(fileRequest.Name, fileRequest.Parent.Id, stream, fileContentSha1, null));
        }

        public Task<BoxFile> UploadUsingSessionAsync(Stream stream, string fileName, string folderId, TimeSpan? timeout = null, IProgress<BoxProgress> progress = null)
        {
            // Box uploads through a session in parts and reports progress part by part. This stub
            // copies the whole stream at once and reports 100 only at the end.
            return Task.Run(() => Upload(fileName, folderId, stream, null, progress));
        }

        public Task<BoxFile> UploadNewVersionAsync(string fileName, string fileId, Stream stream, string etag = null, List<string> fields = null, TimeSpan? timeout = null, byte[] contentMD5 = null, bool setStreamPositionToZero = true, Uri uploadUri = null, byte[] fileContentSha1 = null)
        {
            return Task.Run(() => UploadVersion(fileId, fileName, stream, fileContentSha1, null));
        }

        public Task<BoxFile> UploadNewVersionUsingSessionAsync(Stream stream, string fileId, string fileName = null, TimeSpan? timeout = null, IProgress<BoxProgress> progress = null)
        {
            return Task.Run(() => UploadVersion(fileId, fileName, stream, null, progress));
        }

        public Task<bool> DeleteAsync(string id, string etag = null)
        {
            return Task.Run(() =>
            {
                string user = auth.UserId;
                var item = File(id, user);
                CheckWritable(item, user);
                item["status"] = "trashed";
                item.Save();
                return true;
            });
        }

        public Task<bool> DeleteOldVersionAsync(string id, string versionId, string etag = null)
        {
            return Task.Run(() =>
            {
                // Unlike the other changes, this one checks no upload right or lock. A missing or
                // current version gives false here, where an HTTP call to Box would end in an
                // error.
                var item = File(id, auth.UserId);
                string path = item.ContentPath(int.Parse(versionId));
                if (versionId == item.Version.ToString() || !System.IO.File.Exists(path))
                    return false;
                System.IO.File.Delete(path);
                return true;
            });
        }

        public Task<BoxFileLock> LockAsync(BoxFileLockRequest lockFileRequest, string id)
        {
            return Task.Run(() =>
            {
                string user = auth.UserId;
                var item = File(id, user);
                CheckWritable(item, user);
                item["lock"] = user;
                item.Save();
                return new BoxFileLock { Id = "lock_" + id, CreatedBy = BoxStore.User(user), IsDownloadPrevented = lockFileRequest.Lock.IsDownloadPrevented };
            });
        }

        public Task<bool> UnLock(string id)
        {
            return Task.Run(() =>
            {
                string user = auth.UserId;
                var item = File(id, user);
                if (item["lock"] != null && item["lock"] != user && item["owner"] != user)
                    return false;
                item["lock"] = null;
                item.Save();
                return true;
            });
        }

        public Task<BoxCollectionMarkerBasedV2<BoxCollaboration>> GetCollaborationsCollectionAsync(string id)
        {
            return Task.Run(() => new BoxCollectionMarkerBasedV2<BoxCollaboration>
            {
                Entries = File(id, auth.UserId).Collabs.Select(c => c.Split(':')).Select(c => new BoxCollaboration
                {
                    Id = id + "_" + c[0], Type = "collaboration", Status = "accepted", Role = c[1], AccessibleBy = BoxStore.User(c[0])
                }).ToList()
            });
        }
    }
}
