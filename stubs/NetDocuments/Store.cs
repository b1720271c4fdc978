// Stand-in for the NetDocuments repository and the desktop client's local files: a folder named
// by the environment variable NETDOCUMENTS_STORE.
//   account.txt            host=, user=, password=, cabinet= (the signed-in client's account)
//   <id>/profile.txt       name=, cabinet=, createdby=, official=, checkedout= (user), checkoutpath=
//   <id>/<version>/<file>  the content of each version (1, 2, ...)
//   .local/<user>/<id>/    the client's checked-out copies
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetDocuments.Client.COM;
using NetDocuments.Client.COM.Interfaces;

namespace NetDocuments.Interfaces
{
    public static class Store
    {
        public static string Root
        {
            get { return Environment.GetEnvironmentVariable("NETDOCUMENTS_STORE") ?? ""; }
        }

        public static string Setting(string key)
        {
            string value;
            return Read(Path.Combine(Root, "account.txt")).TryGetValue(key, out value) ? value : "";
        }

        static Dictionary<string, string> Read(string file)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            return values;
        }

        public static Dictionary<string, string> Profile(string id)
        {
            return Read(Path.Combine(Root, id, "profile.txt"));
        }

        static void SaveProfile(string id, Dictionary<string, string> profile)
        {
            File.WriteAllLines(Path.Combine(Root, id, "profile.txt"), profile.Select(p => p.Key + "=" + p.Value));
        }

        static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        static bool IsDocument(string id)
        {
            return !string.IsNullOrEmpty(id) && id.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && File.Exists(Path.Combine(Root, id, "profile.txt"));
        }

        static int Latest(string id)
        {
            int version;
            return Directory.GetDirectories(Path.Combine(Root, id))
                .Select(d => int.TryParse(Path.GetFileName(d), out version) ? version : 0).DefaultIfEmpty(0).Max();
        }

        static string VersionFile(string id, int version)
        {
            string dir = Path.Combine(Root, id, version.ToString());
            return Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault() : null;
        }

        /// <summary>
        /// The profile of a version (the latest one for null), or null when there is none.
        /// </summary>
        public static NdDocumentInfo Info(string id, int? version)
        {
            if (!IsDocument(id))
                return null;
            int v = version ?? Latest(id);
            string file = VersionFile(id, v);
            if (file == null)
                return null;
            var profile = Profile(id);
            return new NdDocumentInfo
            {
                Identifier = id,
                FileName = Get(profile, "name"),
                Cabinet = Get(profile, "cabinet"),
                CreatedBy = Get(profile, "createdby"),
                Version = v,
                LastModified = File.GetLastWriteTime(file),
                IsOfficialVersion = Get(profile, "official") == v.ToString()
            };
        }

        public static List<NdDocumentInfo> List()
        {
            if (!Directory.Exists(Root))
                return new List<NdDocumentInfo>();
            return Directory.GetDirectories(Root).Select(d => Info(Path.GetFileName(d), null))
                .Where(i => i != null).OrderBy(i => i.Identifier).ToList();
        }

        /// <summary>
        /// Prints the store as the dialogs show it: one numbered line a document.
        /// </summary>
        public static List<NdDocumentInfo> Print()
        {
            var docs = List();
            for (int i = 0; i < docs.Count; i++)
            {
                string owner = Get(Profile(docs[i].Identifier), "checkedout");
                Console.WriteLine(string.Format("  {0}. {1} {2} v{3} [{4}]{5}", i + 1, docs[i].Identifier, docs[i].FileName,
                    docs[i].Version, docs[i].Cabinet, owner == "" ? "" : " checked out by " + owner));
            }
            return docs;
        }

        /// <summary>
        /// The document that a typed answer names: its number in the printed list, or its id.
        /// </summary>
        public static NdDocumentInfo Choose(List<NdDocumentInfo> docs, string answer)
        {
            int n;
            if (int.TryParse(answer, out n) && n >= 1 && n <= docs.Count)
                return docs[n - 1];
            return docs.FirstOrDefault(d => d.Identifier == answer);
        }

        /// <summary>
        /// Stores the file as the next version of the document.
        /// </summary>
        public static NdDocumentInfo AddVersion(string id, string file, bool makeOfficial = false)
        {
            int version = Latest(id) + 1;
            string dir = Path.Combine(Root, id, version.ToString());
            Directory.CreateDirectory(dir);
            var profile = Profile(id);
            File.Copy(file, Path.Combine(dir, Get(profile, "name")));
            if (makeOfficial || Get(profile, "official") == "")
            {
                profile["official"] = version.ToString();
                SaveProfile(id, profile);
            }
            return Info(id, version);
        }

        /// <summary>
        /// Stores the file as version 1 of a new document with the next free number as its id.
        /// </summary>
        public static NdDocumentInfo AddDocument(string name, string cabinet, string file)
        {
            long number;
            long next = (Directory.Exists(Root) ? Directory.GetDirectories(Root) : new string[0])
                .Select(d => long.TryParse(Path.GetFileName(d).Replace("-", ""), out number) ? number : 0).DefaultIfEmpty(0).Max() + 1;
            string id = next.ToString("0000-0000-0000");
            Directory.CreateDirectory(Path.Combine(Root, id));
            SaveProfile(id, new Dictionary<string, string>
            {
                { "name", name },
                { "cabinet", string.IsNullOrEmpty(cabinet) ? Setting("cabinet") : cabinet },
                { "createdby", Setting("user") }
            });
            return AddVersion(id, file);
        }

        /// <summary>
        /// The document that the signed-in user has checked out to this local file, or null.
        /// </summary>
        public static string CheckedOutAt(string localFile)
        {
            if (string.IsNullOrEmpty(localFile))
                return null;
            string full = Path.GetFullPath(localFile);
            return List().Select(i => i.Identifier).FirstOrDefault(id =>
            {
                var profile = Profile(id);
                return Get(profile, "checkedout") == Setting("user")
                    && string.Equals(Get(profile, "checkoutpath"), full, StringComparison.OrdinalIgnoreCase);
            });
        }

        static void CopyTo(string source, string target)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (File.Exists(target))
                File.SetAttributes(target, FileAttributes.Normal);
            File.Copy(source, target, true);
        }

        /// <summary>
        /// Checks a version out to the user's local folder. A document that another user has
        /// checked out comes as a read-only copy.
        /// </summary>
        public static EventArg CheckOut(string id, int? version)
        {
            var info = Info(id, version);
            if (info == null)
                return new EventArg(ExtensibilityResult.Error);
            var profile = Profile(id);
            string user = Setting("user"), owner = Get(profile, "checkedout");
            bool other = owner != "" && owner != user;
            string local = Path.Combine(Root, ".local", user, id, other ? "readonly" : "", info.FileName);
            if (other || owner == "" || !File.Exists(local))
                CopyTo(VersionFile(id, info.Version), local);
            if (other)
                File.SetAttributes(local, FileAttributes.ReadOnly);
            else
            {
                profile["checkedout"] = user;
                profile["checkoutpath"] = Path.GetFullPath(local);
                SaveProfile(id, profile);
            }
            return new EventArg(ExtensibilityResult.Success) { FilePath = local, DocumentInfo = info, IsReadOnly = other };
        }

        /// <summary>
        /// Checks a checked-out local file back in: a changed content becomes a new version, and
        /// the local file is removed.
        /// </summary>
        public static EventArg CheckIn(string localFile)
        {
            string id = CheckedOutAt(localFile);
            if (id == null)
                return new EventArg(ExtensibilityResult.Error);
            if (File.Exists(localFile))
            {
                if (!File.ReadAllBytes(localFile).SequenceEqual(File.ReadAllBytes(VersionFile(id, Latest(id)))))
                    AddVersion(id, localFile);
                File.SetAttributes(localFile, FileAttributes.Normal);
                File.Delete(localFile);
            }
            var profile = Profile(id);
            profile.Remove("checkedout");
            profile.Remove("checkoutpath");
            SaveProfile(id, profile);
            return new EventArg(ExtensibilityResult.Success) { DocumentInfo = Info(id, null) };
        }

        /// <summary>
        /// Copies a version into a local folder.
        /// </summary>
        public static EventArg Download(string folder, string id, int? version)
        {
            var info = Info(id, version);
            if (info == null || !Directory.Exists(folder))
                return new EventArg(ExtensibilityResult.Error);
            string local = Path.Combine(folder, info.FileName);
            CopyTo(VersionFile(id, info.Version), local);
            return new EventArg(ExtensibilityResult.Success) { FilePath = local, DocumentInfo = info };
        }
    }
}
