// Stand-in for the weldaVo Work server: an HttpListener on 127.0.0.1 (port from the command line)
// that answers what 011 and the SDK stand-in call: sign-in (v1 session login, OAuth2 token),
// sign-out, the "api" entry (auth status, user, REST end points), users/me, the web app version
// and the documents and folders that the pickers list, from its own data (WorkServer.json or the
// file given as second argument). A document's profile carries its iwl: link, made per request.
//   mono bin/WorkServer.exe <port> [data.json]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace WorkServer
{
    public static class Program
    {
        /// <summary>The client each OAuth2 token was issued to.</summary>
        private static readonly ConcurrentDictionary<string, string> _clients = new ConcurrentDictionary<string, string>();

        private const int TOKEN_SECONDS = 1800;
        private static JObject _data;
        private static string _filesFolder;
        private static readonly ConcurrentDictionary<string, byte[]> _files = new ConcurrentDictionary<string, byte[]>();
        private static readonly ConcurrentDictionary<string, JObject> _tokens = new ConcurrentDictionary<string, JObject>();

        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: WorkServer <port> [data.json]");
                return 2;
            }
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkServer.json");
            _data = JObject.Parse(File.ReadAllText(dataFile));
            _filesFolder = Path.ChangeExtension(dataFile, ".files");

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"WorkServer listening on http://127.0.0.1:{port}/");
            while (true)
            {
                var context = listener.GetContext();
                System.Threading.Tasks.Task.Run(() => Serve(context));
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            int status;
            JToken body;
            try
            {
                if (Content(context)) return;
                status = Handle(context.Request, out body);
            }
            catch (Exception ex)
            {
                status = 500;
                body = new JObject { ["error"] = ex.Message };
            }
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static int Handle(HttpListenerRequest request, out JToken body)
        {
            var path = RestPath(request);
            var post = request.HttpMethod == "POST";
            var input = post ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd() : string.Empty;
            var user = UserOf(request);
            body = null;

            if (post && Regex.IsMatch(path, @"^/api/v\d+/session/login$"))
            {
                var login = JObject.Parse(input);
                return SignIn((string)login["user_id"], (string)login["password"], null, out body, token =>
                    new JObject { ["data"] = new JObject { ["token"] = token, ["expires_in"] = TOKEN_SECONDS } });
            }
            if (post && path == "/auth/oauth2/token")
            {
                if (Field(input, "grant_type") != "password") return Error(400, "unsupported_grant_type", out body);
                return SignIn(Field(input, "username"), Field(input, "password"), Field(input, "client_id") ?? string.Empty, out body, token =>
                    new JObject { ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = TOKEN_SECONDS });
            }
            if (post && path == "/auth/oauth2/revoke-token")
            {
                // A token is revoked only for the client it was issued to.
                var token = Field(input, "access_token") ?? string.Empty;
                if (_clients.TryGetValue(token, out var client) && client != (Field(input, "client_id") ?? string.Empty))
                {
                    return Error(400, "invalid_client", out body);
                }
                _tokens.TryRemove(token, out _);
                return Ok(new JObject(), out body);
            }
            if (path == "/api" || path == "/weldavo/api")
            {
                var data = new JObject { ["auth_status"] = user == null ? "unauthenticated" : "authenticated" };
                if (user != null)
                {
                    data["user"] = new JObject { ["id"] = user["id"], ["email"] = user["email"], ["preferred_library"] = user["preferred_library"] };
                    data["customer_id"] = _data["customer_id"];
                    data["rest_base_uri"] = request.Url.GetLeftPart(UriPartial.Authority) + "/work/api/v2";
                }
                return Ok(data, out body);
            }
            if (path == "/work/web/version-info")
            {
                return Ok(new JObject { ["version"] = _data["web_version"] }, out body);
            }

            if (user == null) return Error(401, "unauthorized", out body);

            if (Regex.IsMatch(path, @"/session/logout$"))
            {
                _tokens.TryRemove(TokenOf(request), out _);
                return Ok(new JObject(), out body);
            }
            if (path.EndsWith("/users/me"))
            {
                return Ok(new JObject
                {
                    ["user_id"] = user["id"], ["email"] = user["email"], ["full_name"] = user["full_name"],
                    ["preferred_database"] = user["preferred_library"], ["database"] = user["preferred_library"]
                }, out body);
            }
            if (path == "/api/folders")
            {
                return Ok(_data["folders"], out body);
            }
            var documents = (JArray)_data["documents"];
            if (path == "/api/documents")
            {
                if (!post) return Ok(new JArray(documents.Select(d => Profile(request, d))), out body);
                var create = JObject.Parse(input);
                var folder = _data["folders"].FirstOrDefault(f => (string)f["id"] == (string)create["folder_id"]);
                if (folder == null || string.IsNullOrEmpty((string)create["name"])) return Error(400, "name and folder_id required", out body);
                lock (documents)
                {
                    var number = documents.Max(d => (int)d["document_number"]) + 1;
                    var doc = new JObject
                    {
                        ["id"] = $"{folder["database"]}!{number}.1", ["database"] = folder["database"], ["document_number"] = number,
                        ["version"] = 1, ["name"] = create["name"], ["author"] = user["id"], ["folder_id"] = folder["id"]
                    };
                    documents.Add(doc);
                    return Ok(Profile(request, doc), out body);
                }
            }
            if (path == "/api/config" || path == "/api/types")
            {
                return Ok(_data[path.Substring(5)], out body);
            }
            var latest = Regex.Match(path, @"^/api/documents/([^/]+)/versions/latest$");
            if (latest.Success)
            {
                var doc = Document(Uri.UnescapeDataString(latest.Groups[1].Value));
                if (doc == null) return Error(404, "no such document", out body);
                lock (documents)
                {
                    return Ok(Profile(request, documents.Where(d => (int)d["document_number"] == (int)doc["document_number"]).OrderBy(d => (int)d["version"]).Last()), out body);
                }
            }
            var match = Regex.Match(path, @"^/api/documents/([^/]+)(/versions)?$");
            if (match.Success)
            {
                var id = Uri.UnescapeDataString(match.Groups[1].Value);
                lock (documents)
                {
                    var doc = documents.OfType<JObject>().FirstOrDefault(d => (string)d["id"] == id);
                    if (doc == null) return Error(404, "no such document", out body);
                    if (!post || !match.Groups[2].Success) return Ok(Profile(request, doc), out body);
                    var number = (int)doc["document_number"];
                    var version = documents.Where(d => (int)d["document_number"] == number).Max(d => (int)d["version"]) + 1;
                    var newVersion = (JObject)doc.DeepClone();
                    newVersion["id"] = $"{doc["database"]}!{number}.{version}";
                    newVersion["version"] = version;
                    documents.Add(newVersion);
                    return Ok(Profile(request, newVersion), out body);
                }
            }
            return Error(404, "not found: " + path, out body);
        }

        private static int SignIn(string name, string password, string client, out JToken body, Func<string, JObject> answer)
        {
            var user = _data["users"].OfType<JObject>().FirstOrDefault(u =>
                string.Equals((string)u["id"], name, StringComparison.OrdinalIgnoreCase) && (string)u["password"] == password);
            if (user == null) return Error(401, "invalid user name or password", out body);
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = user;
            if (client != null) _clients[token] = client;
            body = answer(token);
            return 200;
        }

        /// <summary>A REST v2 path below a customer (and library) taken as the same path below /api.</summary>
        private static string RestPath(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var rest = Regex.Match(path, @"^/work/api/v\d+/customers/[^/]+(/libraries/[^/]+)?(/.*)$");
            return rest.Success ? "/api" + rest.Groups[2].Value : path;
        }

        /// <summary>
        /// A document's profile as sent, with its link (iwl) made from the address the request came
        /// to, its library, number and version.
        /// </summary>
        private static JObject Profile(HttpListenerRequest request, JToken doc)
        {
            var profile = (JObject)doc.DeepClone();
            profile["iwl"] = $"iwl:dms={request.Url.Authority}&&lib={doc["database"]}&&num={doc["document_number"]}&&ver={doc["version"]}";
            return profile;
        }

        private static JObject Document(string id)
        {
            lock (_data["documents"])
            {
                return _data["documents"].OfType<JObject>().FirstOrDefault(d => (string)d["id"] == id);
            }
        }

        /// <summary>
        /// A document's content: GET .../download sends it, PUT .../file?extension=x stores it (and
        /// the extension, size and edit date in the profile). The content of a document that no one
        /// stored comes from the data file's "&lt;name&gt;.files" folder (file named after the id, '!' as '_').
        /// </summary>
        private static bool Content(HttpListenerContext context)
        {
            var request = context.Request;
            var match = Regex.Match(RestPath(request), @"^/api/documents/([^/]+)/(download|file)$");
            if (!match.Success) return false;
            JToken body = null;
            var doc = Document(Uri.UnescapeDataString(match.Groups[1].Value));
            var status = UserOf(request) == null ? Error(401, "unauthorized", out body) : doc == null ? Error(404, "no such document", out body) : 200;
            var id = (string)doc?["id"];
            byte[] bytes = null;
            if (status == 200 && match.Groups[2].Value == "download")
            {
                var file = Path.Combine(_filesFolder, id.Replace('!', '_'));
                if (!_files.TryGetValue(id, out bytes) && File.Exists(file)) bytes = File.ReadAllBytes(file);
                if (bytes == null) status = Error(404, "the document has no content", out body);
                context.Response.ContentType = "application/octet-stream";
            }
            else if (status == 200 && request.HttpMethod != "PUT")
                status = Error(405, "method not allowed", out body);
            else if (status == 200)
            {
                using (var content = new MemoryStream())
                {
                    request.InputStream.CopyTo(content);
                    _files[id] = content.ToArray();
                }
                lock (_data["documents"])
                {
                    var extension = request.QueryString["extension"];
                    if (!string.IsNullOrEmpty(extension)) doc["extension"] = extension.ToUpperInvariant();
                    doc["size"] = _files[id].Length;
                    doc["edit_date"] = DateTime.UtcNow;
                }
                status = Ok(Profile(request, doc), out body);
            }
            if (bytes == null)
            {
                bytes = Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None));
                context.Response.ContentType = "application/json";
            }
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return true;
        }

        private static string TokenOf(HttpListenerRequest request)
        {
            var token = request.Headers["X-Auth-Token"];
            var authorization = request.Headers["Authorization"];
            if (string.IsNullOrEmpty(token) && authorization != null && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                token = authorization.Substring(7);
            }
            return token ?? string.Empty;
        }

        private static JObject UserOf(HttpListenerRequest request)
        {
            return _tokens.TryGetValue(TokenOf(request), out var user) ? user : null;
        }

        /// <summary>A field of a url-encoded form; null when it isn't there.</summary>
        private static string Field(string form, string name)
        {
            return form.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && Uri.UnescapeDataString(p[0]) == name)
                .Select(p => Uri.UnescapeDataString(p[1].Replace('+', ' '))).FirstOrDefault();
        }

        private static int Ok(JToken data, out JToken body)
        {
            body = new JObject { ["data"] = data };
            return 200;
        }

        private static int Error(int status, string message, out JToken body)
        {
            body = new JObject { ["error"] = status == 401 && message != "unauthorized" ? "invalid_grant" : message, ["error_description"] = message };
            return status;
        }
    }
}
