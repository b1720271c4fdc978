// Stand-in for the signing server, which can't be had: a small HttpListener program on 127.0.0.1
// that serves the REST paths the SignDocRest7/SignDocRest8 clients call, for one API version.
//   mono bin/SignServer.exe <port> <7|8> <accounts.json>
// It signs in the users of its data file ({"<account>": {"<user>": "<password>", ...}, ...}) and
// answers any other account, user or password with 401; it keeps the packages in memory, checks a
// package that is not a draft (documents, PDF content, signers, fields' signers) and answers with
// the messages of that check. It stops on "quit" read from standard input, or when killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace SignServer
{
    public class Program
    {
        private readonly string prefix;
        private readonly string version;
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, JObject> packages = new Dictionary<string, JObject>();
        private readonly JObject accounts;

        public Program(int apiVersion, JObject accounts)
        {
            this.accounts = accounts;
            version = apiVersion + ".0.0";
            prefix = "/rest/v" + apiVersion + "/";
        }

        public static int Main(string[] args)
        {
            int port, apiVersion;
            if (args.Length < 3 || !int.TryParse(args[0], out port) || !int.TryParse(args[1], out apiVersion) || (apiVersion != 7 && apiVersion != 8))
            {
                Console.Error.WriteLine("usage: SignServer <port> <7|8> <accounts.json>");
                return 2;
            }
            var server = new Program(apiVersion, JObject.Parse(File.ReadAllText(args[2])));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("SignServer v" + apiVersion + " listening on http://127.0.0.1:" + port + "/");
            var loop = new System.Threading.Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { break; }
                    server.Serve(context);
                }
            }) { IsBackground = true };
            loop.Start();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
            }
            if (line == null)
                loop.Join();
            listener.Stop();
            return 0;
        }

        private static JObject Messages(params JObject[] messages)
        {
            return new JObject { ["list"] = new JArray(messages) };
        }

        private static JObject Msg(string type, int code, string message)
        {
            return new JObject { ["type"] = type, ["code"] = code, ["message"] = message };
        }

        private static void Answer(HttpListenerContext context, int status, JToken body)
        {
            context.Response.StatusCode = status;
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);
            try
            {
                if (!path.StartsWith(prefix))
                {
                    Answer(context, 404, Messages(Msg("ERROR", 404, "No such path: " + path)));
                    return;
                }
                string[] parts = path.Substring(prefix.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
                string route = request.HttpMethod + " " + string.Join("/", parts.Select((p, i) => i % 2 == 1 && parts[0] == "packages" ? "*" : p));
                if (route == "GET system/version")
                {
                    Answer(context, 200, new JObject { ["signdocStandard"] = version });
                    return;
                }
                if (route == "POST auth/token")
                {
                    var form = HttpUtility.ParseQueryString(body);
                    var users = accounts[form["accountid"] ?? ""] as JObject;
                    string password = (string)users?[form["username"] ?? ""];
                    if (password == null || password != form["password"])
                    {
                        Answer(context, 401, Messages(Msg("ERROR", 401, "Wrong user name or password")));
                        return;
                    }
                    string token = Guid.NewGuid().ToString("N");
                    tokens[token] = form["username"];
                    int validity;
                    if (!int.TryParse(form["validity"], out validity))
                        validity = 3600;
                    context.Response.AddHeader("X-AUTH-TOKEN", token);
                    Answer(context, 200, new JObject { ["exp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + validity });
                    return;
                }
                string user;
                string given = request.Headers["X-AUTH-TOKEN"];
                if (given == null || !tokens.TryGetValue(given, out user))
                {
                    Answer(context, 401, Messages(Msg("ERROR", 401, "Not signed in")));
                    return;
                }
                switch (route)
                {
                    case "GET system/version/secure":
                        Answer(context, 200, new JObject { ["signdocStandard"] = version });
                        return;
                    case "GET users/current":
                        Answer(context, 200, new JObject { ["name"] = user });
                        return;
                    case "POST packages":
                        Create(context, JObject.Parse(body), request.QueryString["templateId"], user);
                        return;
                    case "GET packages":
                        string type = request.QueryString["type"];
                        Answer(context, 200, new JArray(packages.Values
                            .Where(p => (string)p["owner"] == user && (type == null || (string)p["type"] == type)).Select(Output)));
                        return;
                }
                JObject package;
                if (parts[0] != "packages")
                {
                    Answer(context, 404, Messages(Msg("ERROR", 404, "No such path: " + path)));
                    return;
                }
                if (!packages.TryGetValue(parts[1], out package) || (string)package["owner"] != user)
                {
                    Answer(context, 404, Messages(Msg("ERROR", 1004, "No such package")));
                    return;
                }
                switch (route)
                {
                    case "GET packages/*":
                        Answer(context, 200, Output(package));
                        return;
                    case "DELETE packages/*":
                        packages.Remove(parts[1]);
                        Answer(context, 204, null);
                        return;
                    case "GET packages/*/documents/*":
                    case "GET packages/*/signers/*":
                        var item = package[parts[2]].FirstOrDefault(d => (string)d["id"] == parts[3]) as JObject;
                        if (item == null)
                        {
                            Answer(context, 404, Messages(Msg("ERROR", 1006, "No such " + parts[2].TrimEnd('s'))));
                            return;
                        }
                        item = (JObject)item.DeepClone();
                        if (parts[2] == "documents")
                        {
                            foreach (string list in new[] { "signatureFields", "textFields", "checkboxFields" })
                                if (item[list] == null) item[list] = new JArray();
                            if (string.Equals(request.QueryString["skipContent"], "true", StringComparison.OrdinalIgnoreCase))
                                item.Remove("content");
                        }
                        Answer(context, 200, item);
                        return;
                }
                Answer(context, 404, Messages(Msg("ERROR", 404, "No such path: " + path)));
            }
            catch (Exception ex)
            {
                Answer(context, 400, Messages(Msg("ERROR", 400, ex.Message)));
            }
        }

        /// <summary>
        /// Stores the package (built on the template if one is named: a document with the id of a
        /// template document replaces its content) and answers its id and the check's messages.
        /// </summary>
        private void Create(HttpListenerContext context, JObject input, string templateId, string user)
        {
            string id = (string)input["id"] ?? Guid.NewGuid().ToString();
            if (packages.ContainsKey(id))
            {
                Answer(context, 409, Messages(Msg("ERROR", 1018, "Package " + id + " already exists")));
                return;
            }
            JObject package = input;
            if (templateId != null)
            {
                JObject template;
                if (!packages.TryGetValue(templateId, out template) || (string)template["type"] != "TEMPLATE")
                {
                    Answer(context, 404, Messages(Msg("ERROR", 1004, "No such template: " + templateId)));
                    return;
                }
                package = (JObject)template.DeepClone();
                foreach (var property in input.Properties().Where(p => p.Name != "documents"))
                    package[property.Name] = property.Value;
                var documents = (JArray)(package["documents"] ?? (package["documents"] = new JArray()));
                foreach (JObject doc in input["documents"] ?? new JArray())
                {
                    var old = documents.FirstOrDefault(d => (string)d["id"] == (string)doc["id"]) as JObject;
                    if (old == null)
                        documents.Add(doc);
                    else
                        foreach (var property in doc.Properties())
                            old[property.Name] = property.Value;
                }
            }
            package["id"] = id;
            package["owner"] = user;
            packages[id] = package;
            var messages = Check(package);
            messages.Add(Msg("INFO", 1000, "Package " + (string)package["name"] + " created"));
            Answer(context, 200, new JObject { ["id"] = id, ["messages"] = Messages(messages.ToArray()) });
        }

        /// <summary>
        /// The errors and warnings of a package; a draft is not checked.
        /// </summary>
        private static List<JObject> Check(JObject package)
        {
            var messages = new List<JObject>();
            if ((string)package["state"] == "DRAFT")
                return messages;
            var documents = (package["documents"] ?? new JArray()).ToList();
            var signers = (package["signers"] ?? new JArray()).ToList();
            if (documents.Count == 0)
                messages.Add(Msg("ERROR", 1001, "The package has no document"));
            if (signers.Count == 0 && (string)package["type"] != "TEMPLATE")
                messages.Add(Msg("ERROR", 1003, "The package has no signer"));
            foreach (var doc in documents)
            {
                byte[] content = null;
                try { content = Convert.FromBase64String((string)doc["content"] ?? ""); }
                catch (FormatException) { }
                if (content == null || content.Length < 5 || Encoding.ASCII.GetString(content, 0, 5) != "%PDF-")
                    messages.Add(Msg("ERROR", 1002, "Document " + (string)doc["name"] + " is not a PDF"));
                foreach (string list in new[] { "signatureFields", "textFields", "checkboxFields" })
                    foreach (var field in doc[list] ?? new JArray())
                        if (field["signerId"] != null && !signers.Any(s => (string)s["id"] == (string)field["signerId"]))
                            messages.Add(Msg("ERROR", 1005, "Field " + (string)field["alternateName"] + " names no signer of the package"));
            }
            foreach (var signer in signers)
                if (signer["email"] == null)
                    messages.Add(Msg("WARNING", 2001, "Signer " + (string)signer["name"] + " has no email address"));
            return messages;
        }

        /// <summary>
        /// A package as the server gives it out: the list entries of its documents and signers
        /// in place of the documents and signers themselves.
        /// </summary>
        private static JObject Output(JObject package)
        {
            var output = new JObject(package.Properties().Where(p => p.Name != "documents" && p.Name != "signers" && p.Name != "reminders" && p.Name != "owner"));
            output["documentEntries"] = new JArray((package["documents"] ?? new JArray()).Select(d => new JObject(((JObject)d).Properties()
                .Where(p => new[] { "id", "name", "description", "documentMessage", "fileName", "thumbnail" }.Contains(p.Name)))));
            output["signerEntries"] = new JArray((package["signers"] ?? new JArray()).Select(s => new JObject(((JObject)s).Properties()
                .Where(p => new[] { "id", "name", "email", "role" }.Contains(p.Name)))));
            output["reminderEntries"] = package["reminders"] ?? new JArray();
            return output;
        }
    }
}
