// Stand-in for Google's sign-in page, OAuth token and userinfo endpoints and the Drive v3 REST
// service, which can't be reached here. A small HttpListener program on 127.0.0.1:
//     mono bin/GoogleServer.exe PORT FOLDER [EMAIL] [NAME]
// The Drive is FOLDER: its files and subfolders are the Drive's items, "root" is FOLDER itself and
// an item's id is its path below FOLDER (base64url). Every answer is computed from the folder and
// the request: codes and tokens carry what they stand for, PKCE is checked, files are read and
// written for real (download with ranges, resumable upload for create and update).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace GoogleServer
{
    public class Server : IDisposable
    {
        const string FolderMime = "application/vnd.google-apps.folder";
        readonly HttpListener listener = new HttpListener();
        readonly string root;
        readonly Dictionary<string, string[]> codes = new Dictionary<string, string[]>();
        readonly Dictionary<string, Upload> uploads = new Dictionary<string, Upload>();
        public string Email { get; }
        public string Name { get; }
        public string BaseUrl { get; }

        class Upload
        {
            public string FileId, FileName, Parent;
            public MemoryStream Data = new MemoryStream();
        }

        public Server(int port, string folder, string email = null, string name = null)
        {
            root = Path.GetFullPath(folder).TrimEnd('/');
            Directory.CreateDirectory(root);
            Name = name ?? Environment.UserName;
            Email = email ?? Name + "@localhost";
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: GoogleServer.exe PORT FOLDER [EMAIL] [NAME]");
                Environment.Exit(2);
            }
            var server = new Server(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null, args.Length > 3 ? args[3] : null);
            server.Start();
            Console.WriteLine("GoogleServer listening on " + server.BaseUrl + " over " + server.root);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var ctx = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var res = ctx.Response;
            try
            {
                string path = req.Url.AbsolutePath;
                if (path.EndsWith("/auth")) Authorize(req, res);
                else if (path.EndsWith("/token")) Token(req, res);
                else if (!Authorized(req)) Error(res, 401, "Invalid Credentials");
                else if (path.EndsWith("/userinfo"))
                    Json(res, 200, new JObject { ["sub"] = Sub(), ["name"] = Name, ["email"] = Email, ["email_verified"] = true });
                else if (path.StartsWith("/upload/drive/v3/files")) UploadFile(req, res, path);
                else if (path == "/drive/v3/files") List(req, res);
                else if (path.StartsWith("/drive/v3/files/")) Get(req, res, Uri.UnescapeDataString(path.Substring("/drive/v3/files/".Length)));
                else Error(res, 404, "Not found: " + path);
            }
            catch (Exception e)
            {
                try { Error(res, 500, e.Message); } catch (Exception) { }
            }
        }

        // ---- sign-in and tokens ----

        void Authorize(HttpListenerRequest req, HttpListenerResponse res)
        {
            var q = req.QueryString;
            if (string.IsNullOrEmpty(q["redirect_uri"]) || q["response_type"] != "code")
            {
                Error(res, 400, "invalid_request");
                return;
            }
            // Google shows its sign-in and consent page before redirecting. Here the redirect
            // carrying a code comes at once, and the code stays valid until it is exchanged, with
            // no time limit.
            string code = "4/" + Guid.NewGuid().ToString("N");
            lock (codes) codes[code] = new[] { q["code_challenge"], q["code_challenge_method"], q["scope"] ?? "", q["redirect_uri"], q["client_id"] };
            string location = q["redirect_uri"] + (q["redirect_uri"].Contains("?") ? "&" : "?")
                + (q["state"] != null ? "state=" + Uri.EscapeDataString(q["state"]) + "&" : "")
                + "code=" + Uri.EscapeDataString(code) + "&scope=" + Uri.EscapeDataString(q["scope"] ?? "");
            res.StatusCode = 302;
            res.RedirectLocation = location;
            res.Close();
        }

        void Token(HttpListenerRequest req, HttpListenerResponse res)
        {
            NameValueCollection form;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            string scope;
            // Unlike Google's token endpoint, this one checks no client secret and accepts any
            // client_id; the client_id is only copied into the id_token's aud claim.
            if (form["grant_type"] == "authorization_code")
            {
                string[] c;
                lock (codes)
                {
                    codes.TryGetValue(form["code"] ?? "", out c);
                    codes.Remove(form["code"] ?? "");
                }
                if (c == null || c[3] != form["redirect_uri"] || !PkceMatches(c[0], c[1], form["code_verifier"]))
                {
                    Json(res, 400, new JObject { ["error"] = "invalid_grant" });
                    return;
                }
                scope = c[2];
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                // Google signs the id_token (RS256). This one has alg none and an empty third
                // part, so a client that verifies the signature will reject it.
                string idPayload = new JObject { ["iss"] = BaseUrl, ["aud"] = form["client_id"], ["sub"] = Sub(), ["email"] = Email, ["iat"] = now, ["exp"] = now + 3600 }.ToString(Newtonsoft.Json.Formatting.None);
                Json(res, 200, new JObject
                {
                    ["access_token"] = AccessToken(),
                    ["token_type"] = "Bearer",
                    ["expires_in"] = 3599,
                    ["refresh_token"] = "1//" + B64(Email),
                    ["scope"] = scope,
                    ["id_token"] = B64("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + B64(idPayload) + "."
                });
            }
            else if (form["grant_type"] == "refresh_token" && form["refresh_token"] == "1//" + B64(Email))
            {
                // The refresh token is fixed for the email and never expires or gets revoked here,
                // whereas Google's refresh tokens are opaque and can be revoked.
                Json(res, 200, new JObject { ["access_token"] = AccessToken(), ["token_type"] = "Bearer", ["expires_in"] = 3599 });
            }
            else
            {
                Json(res, 400, new JObject { ["error"] = "invalid_grant" });
            }
        }

        static bool PkceMatches(string challenge, string method, string verifier)
        {
            if (string.IsNullOrEmpty(challenge)) return true;
            if (verifier == null) return false;
            if (method == "S256")
            {
                using (var sha = SHA256.Create())
                    return B64(sha.ComputeHash(Encoding.ASCII.GetBytes(verifier))) == challenge;
            }
            return verifier == challenge;
        }

        string AccessToken()
        {
            // Google's access tokens are opaque. This one carries the base64url email and its
            // expiry in Unix seconds, and Authorized accepts it on every Drive path whatever scope
            // was granted, where Drive enforces scopes.
            return "ya29." + B64(Email) + "." + DateTimeOffset.UtcNow.AddSeconds(3599).ToUnixTimeSeconds();
        }

        bool Authorized(HttpListenerRequest req)
        {
            string auth = req.Headers["Authorization"] ?? "";
            var parts = auth.StartsWith("Bearer ya29.") ? auth.Substring(12).Split('.') : new string[0];
            long expiry;
            return parts.Length == 2 && parts[0] == B64(Email) && long.TryParse(parts[1], out expiry)
                && expiry > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        string Sub()
        {
            using (var sha = SHA1.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(Email)).Take(10).Select(b => b.ToString("d3")));
        }

        // ---- Drive v3 ----

        string IdOf(string full)
        {
            return full == root ? "root" : B64(full.Substring(root.Length + 1));
        }

        string PathOf(string id)
        {
            if (id == "root") return root;
            string rel;
            try { rel = Encoding.UTF8.GetString(FromB64(id)); } catch (Exception) { return null; }
            if (rel.Length == 0 || rel.Split('/').Any(s => s == ".." || s == "." || s.Length == 0)) return null;
            string full = Path.Combine(root, rel);
            return File.Exists(full) || Directory.Exists(full) ? full : null;
        }

        JObject Meta(string full)
        {
            bool dir = Directory.Exists(full);
            FileSystemInfo info = dir ? (FileSystemInfo)new DirectoryInfo(full) : new FileInfo(full);
            var me = new JObject { ["kind"] = "drive#user", ["displayName"] = Name, ["emailAddress"] = Email, ["me"] = true };
            // trashed, starred and shared are always false here, and version comes from the write
            // time in milliseconds rather than from Drive's change counter.
            var meta = new JObject
            {
                ["kind"] = "drive#file",
                ["id"] = IdOf(full),
                ["name"] = full == root ? "My Drive" : info.Name,
                ["mimeType"] = dir ? FolderMime : MimeMapping.GetMimeMapping(info.Name),
                ["trashed"] = false,
                ["starred"] = false,
                ["shared"] = false,
                ["version"] = (info.LastWriteTimeUtc.Ticks / TimeSpan.TicksPerMillisecond).ToString(),
                ["createdTime"] = info.CreationTimeUtc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'"),
                ["modifiedTime"] = info.LastWriteTimeUtc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'"),
                ["owners"] = new JArray(me),
                ["lastModifyingUser"] = me,
                ["capabilities"] = new JObject
                {
                    ["canDownload"] = !dir,
                    ["canModifyContent"] = (info.Attributes & FileAttributes.ReadOnly) == 0,
                    ["canAddChildren"] = dir
                }
            };
            if (!dir) meta["size"] = meta["quotaBytesUsed"] = ((FileInfo)info).Length.ToString();
            if (full != root) meta["parents"] = new JArray(IdOf(Path.GetDirectoryName(full)));
            return meta;
        }

        void List(HttpListenerRequest req, HttpListenerResponse res)
        {
            // Of q, only a "'id' in parents" clause and the sharedWithMe, starred and trashed
            // tests are read; Drive applies every clause (name, mimeType and so on). Drive also
            // pages results by pageSize and pageToken, while here all matches come back in one
            // answer with no nextPageToken.
            string q = req.QueryString["q"] ?? "";
            var files = new JArray();
            Match parent = Regex.Match(q, @"'([^']*)'\s+in\s+parents");
            IEnumerable<string> entries = Enumerable.Empty<string>();
            if (parent.Success)
            {
                string dir = PathOf(parent.Groups[1].Value);
                if (dir != null && Directory.Exists(dir))
                    entries = Directory.EnumerateFileSystemEntries(dir);
            }
            else if (!Regex.IsMatch(q, @"(sharedWithMe|starred|trashed)\s*=\s*true"))
            {
                // Nothing here is shared, starred or trashed; any other query spans the whole Drive.
                entries = Directory.EnumerateFileSystemEntries(root, "*", SearchOption.AllDirectories);
            }
            Match fields = Regex.Match(req.QueryString["fields"] ?? "", @"files\((.*)\)");
            foreach (string e in entries.Where(e => !Path.GetFileName(e).StartsWith(".")).OrderBy(e => e, StringComparer.Ordinal))
                files.Add(Fields(Meta(e), fields.Success ? fields.Groups[1].Value : null));
            Json(res, 200, new JObject { ["kind"] = "drive#fileList", ["incompleteSearch"] = false, ["files"] = files });
        }

        void Get(HttpListenerRequest req, HttpListenerResponse res, string id)
        {
            string full = PathOf(id);
            if (full == null)
            {
                Error(res, 404, "File not found: " + id + ".");
                return;
            }
            if (req.QueryString["alt"] != "media")
            {
                Json(res, 200, Fields(Meta(full), req.QueryString["fields"]));
                return;
            }
            if (Directory.Exists(full))
            {
                Error(res, 403, "Only files with binary content can be downloaded.");
                return;
            }
            byte[] data = File.ReadAllBytes(full);
            long from = 0, to = data.Length - 1;
            Match range = Regex.Match(req.Headers["Range"] ?? "", @"bytes=(\d+)-(\d*)");
            if (range.Success && data.Length > 0)
            {
                from = long.Parse(range.Groups[1].Value);
                if (range.Groups[2].Value.Length > 0) to = Math.Min(to, long.Parse(range.Groups[2].Value));
                res.StatusCode = 206;
                res.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + data.Length);
            }
            res.ContentType = MimeMapping.GetMimeMapping(full);
            int count = (int)Math.Max(0, to - from + 1);
            res.ContentLength64 = count;
            res.OutputStream.Write(data, (int)from, count);
            res.Close();
        }

        void UploadFile(HttpListenerRequest req, HttpListenerResponse res, string path)
        {
            string sessionId = req.QueryString["upload_id"];
            byte[] body;
            using (var ms = new MemoryStream())
            {
                // The client library sends compressed request bodies.
                Stream input = req.Headers["Content-Encoding"] == "gzip" ? new GZipStream(req.InputStream, CompressionMode.Decompress) : req.InputStream;
                input.CopyTo(ms);
                body = ms.ToArray();
            }
            if (sessionId == null)
            {
                // Start of a resumable upload: the body is the file's metadata; an id in the path
                // makes it an update of that file.
                if (req.QueryString["uploadType"] != "resumable")
                {
                    Error(res, 400, "Only resumable uploads are served.");
                    return;
                }
                var meta = body.Length > 0 ? JObject.Parse(Encoding.UTF8.GetString(body)) : new JObject();
                string fileId = path.Length > "/upload/drive/v3/files/".Length ? Uri.UnescapeDataString(path.Substring("/upload/drive/v3/files/".Length)) : null;
                if (fileId != null && PathOf(fileId) == null)
                {
                    Error(res, 404, "File not found: " + fileId + ".");
                    return;
                }
                var parents = meta["parents"] as JArray;
                var upload = new Upload
                {
                    FileId = fileId,
                    FileName = (string)meta["name"],
                    Parent = parents != null && parents.Count > 0 ? (string)parents[0] : "root"
                };
                sessionId = Guid.NewGuid().ToString("N");
                lock (uploads) uploads[sessionId] = upload;
                res.AddHeader("Location", req.Url.GetLeftPart(UriPartial.Path) + "?uploadType=resumable&upload_id=" + sessionId);
                res.StatusCode = 200;
                res.Close();
                return;
            }

            Upload up;
            lock (uploads) uploads.TryGetValue(sessionId, out up);
            if (up == null)
            {
                Error(res, 404, "No such upload session.");
                return;
            }
            Match cr = Regex.Match(req.Headers["Content-Range"] ?? "", @"bytes (?:(\d+)-(\d+)|\*)/(\d+|\*)");
            if (cr.Success && cr.Groups[1].Success && long.Parse(cr.Groups[1].Value) != up.Data.Length)
            {
                Error(res, 400, "Chunk does not follow the bytes received.");
                return;
            }
            up.Data.Write(body, 0, body.Length);
            bool complete = !cr.Success || (cr.Groups[3].Value != "*" && long.Parse(cr.Groups[3].Value) == up.Data.Length);
            if (!complete)
            {
                res.StatusCode = 308;
                res.StatusDescription = "Resume Incomplete";
                if (up.Data.Length > 0) res.AddHeader("Range", "bytes=0-" + (up.Data.Length - 1));
                res.Close();
                return;
            }
            lock (uploads) uploads.Remove(sessionId);

            string target;
            if (up.FileId != null)
            {
                target = PathOf(up.FileId);
                if (target == null)
                {
                    Error(res, 404, "File not found: " + up.FileId + ".");
                    return;
                }
                File.WriteAllBytes(target, up.Data.ToArray());
                if (!string.IsNullOrEmpty(up.FileName) && up.FileName != Path.GetFileName(target))
                {
                    string renamed = Path.Combine(Path.GetDirectoryName(target), up.FileName);
                    File.Move(target, renamed);
                    target = renamed;
                }
            }
            else
            {
                string dir = PathOf(up.Parent);
                if (dir == null || !Directory.Exists(dir))
                {
                    Error(res, 404, "File not found: " + up.Parent + ".");
                    return;
                }
                // Drive allows two files of one name in a folder; a folder on disk doesn't, so the
                // new file gets a free name.
                string name = string.IsNullOrEmpty(up.FileName) ? "Untitled" : up.FileName;
                target = Path.Combine(dir, name);
                for (int n = 1; File.Exists(target) || Directory.Exists(target); n++)
                    target = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + " (" + n + ")" + Path.GetExtension(name));
                File.WriteAllBytes(target, up.Data.ToArray());
            }
            Json(res, 200, Fields(Meta(target), req.QueryString["fields"]));
        }

        /// <summary>The properties that the request's field list names ("a, b"); all without one.</summary>
        static JObject Fields(JObject meta, string fields)
        {
            if (string.IsNullOrWhiteSpace(fields) || fields.Trim() == "*")
                return meta;
            // Only top-level names count, so "owners(emailAddress)" keeps the whole owners
            // property, where Drive would trim it to the listed subfields.
            var names = new HashSet<string>(fields.Split(',').Select(f => f.Trim().Split('/', '(')[0]));
            return new JObject(meta.Properties().Where(p => names.Contains(p.Name)));
        }

        // ---- helpers ----

        static void Json(HttpListenerResponse res, int status, JToken body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body.ToString());
            res.StatusCode = status;
            res.ContentType = "application/json; charset=UTF-8";
            res.ContentLength64 = data.Length;
            res.OutputStream.Write(data, 0, data.Length);
            res.Close();
        }

        static void Error(HttpListenerResponse res, int status, string message)
        {
            // Drive's reason varies with the error (authError for a 401, for one). Here it is
            // notFound for 404 and invalid for every other status.
            Json(res, status, new JObject
            {
                ["error"] = new JObject
                {
                    ["code"] = status,
                    ["message"] = message,
                    ["errors"] = new JArray(new JObject { ["domain"] = "global", ["reason"] = status == 404 ? "notFound" : "invalid", ["message"] = message })
                }
            });
        }

        static string B64(string text)
        {
            return B64(Encoding.UTF8.GetBytes(text));
        }

        static string B64(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        static byte[] FromB64(string text)
        {
            string s = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
        }
    }
}
