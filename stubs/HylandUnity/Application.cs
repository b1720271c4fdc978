// Stand-in for the OnBase server API (Hyland.Unity): a signed-in session over a local store
// folder. The folder comes from the environment variable ONBASE_STORE and holds store.json (the
// types, keywords and documents) and files/ (the pages of every revision). Not the vendor's API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Hyland.Types;
using Hyland.Unity.WebIntegration;
using Newtonsoft.Json;

namespace Hyland.Unity
{
    public class LoginException : Exception
    {
        public LoginException(string message) : base(message) { }
    }

    public class Application
    {
        public static string StoreFolder { get { return Environment.GetEnvironmentVariable("ONBASE_STORE"); } }
        static string StoreFile { get { return Path.Combine(StoreFolder, "store.json"); } }

        public string SessionID { get; private set; }
        public string UserName { get; private set; }
        public bool IsConnected { get; private set; }

        /// <summary>Signs in: a store that lists users accepts only those, with their password
        /// unless NT authentication is asked for.</summary>
        public static Application Connect(ConnectionInfo info)
        {
            // Sign-in is checked only against the users listed in store.json, not on an
            // application server as Hyland.Unity does: ServerUrl and DataSource are ignored, and
            // NT authentication takes the local Windows user name with no password check. A store
            // with no users accepts any non-empty name. The session ID is a fresh GUID made here.
            if (string.IsNullOrEmpty(StoreFolder) || !File.Exists(StoreFile))
                throw new LoginException("No store at " + StoreFolder);
            string user = info.NTAuthentication ? Environment.UserName : info.UserName;
            StoreData data = Load();
            StoreUser u = data.Users.FirstOrDefault(x => string.Equals(x.Name, user, StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrEmpty(user) || (data.Users.Count > 0 && (u == null || (!info.NTAuthentication && u.Password != info.Password))))
                throw new LoginException("Login failed for " + user);
            return new Application { SessionID = Guid.NewGuid().ToString(), UserName = user, IsConnected = true };
        }

        /// <summary>
        /// Unlike Hyland.Unity, where disconnecting ends the session on the server, this only
        /// clears IsConnected. Nothing here checks that flag, so queries, file calls and check-outs
        /// keep working against the store folder after it.
        /// </summary>
        public void Disconnect() { IsConnected = false; }

        public static StoreData Load()
        {
            return JsonConvert.DeserializeObject<StoreData>(File.ReadAllText(StoreFile));
        }

        static void Save(StoreData data)
        {
            File.WriteAllText(StoreFile, JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        public StoreData Data { get { return Load(); } }

        static StoreDocument Doc(StoreData data, long id)
        {
            StoreDocument d = data.Documents.FirstOrDefault(x => x.ID == id);
            if (d == null)
                throw new ArgumentException("No document " + id);
            return d;
        }

        #region Query
        public List<StoreDocument> Query(StoreQuery q)
        {
            StoreData data = Load();
            if (q.DocumentID > 0)
                return data.Documents.Where(d => d.ID == q.DocumentID).ToList();
            Dictionary<long, StoreKeywordType> kts = data.KeywordTypes.ToDictionary(k => k.ID);
            return data.Documents.Where(d => (q.DocumentTypeIDs.Count == 0 || q.DocumentTypeIDs.Contains(d.DocumentTypeID))
                && d.DocumentDate >= q.From && d.DocumentDate <= q.To && Matches(d, q.Conditions, kts)).ToList();
        }

        /// <summary>Conditions joined by Or form one group; every group needs one match.</summary>
        static bool Matches(StoreDocument d, List<StoreCondition> conditions, Dictionary<long, StoreKeywordType> kts)
        {
            bool group = false;
            for (int i = 0; i < conditions.Count; i++)
            {
                StoreCondition c = conditions[i];
                StoreKeywordType kt;
                kts.TryGetValue(c.KeywordTypeID, out kt);
                group |= d.Keywords.Any(k => k.KeywordTypeID == c.KeywordTypeID && Compare(k.Value, c, kt != null && kt.CaseSensitive));
                if (!c.Or || i == conditions.Count - 1)
                {
                    if (!group)
                        return false;
                    group = false;
                }
            }
            return true;
        }

        static bool Compare(string value, StoreCondition c, bool caseSensitive)
        {
            if (c.Op == "ExactMatch")
                return value == c.Value;
            int cmp;
            decimal a, b;
            DateTime da, db;
            if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out a) && decimal.TryParse(c.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out b))
                cmp = a.CompareTo(b);
            else if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out da) && DateTime.TryParse(c.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out db))
                cmp = da.CompareTo(db);
            else
                cmp = string.Compare(value, c.Value, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            switch (c.Op)
            {
                case "NotEqual": return cmp != 0;
                case "LessThan": return cmp < 0;
                case "LessThanEqual": return cmp <= 0;
                case "GreaterThan": return cmp > 0;
                case "GreaterThanEqual": return cmp >= 0;
                default: return cmp == 0;
            }
        }

        /// <summary>The values a drop-down keyword offers: its list, else the values stored so far.</summary>
        public List<string> KeywordValues(long keywordTypeID)
        {
            StoreData data = Load();
            StoreKeywordType kt = data.KeywordTypes.FirstOrDefault(k => k.ID == keywordTypeID);
            if (kt != null && kt.Values != null)
                return kt.Values;
            return data.Documents.SelectMany(d => d.Keywords).Where(k => k.KeywordTypeID == keywordTypeID)
                .Select(k => k.Value).Distinct().OrderBy(v => v).ToList();
        }
        #endregion

        #region Files
        /// <summary>Copies the first page of a revision's file of that file type to target.</summary>
        public void GetFile(long documentID, long revisionID, long fileTypeID, string target)
        {
            StoreDocument d = Doc(Load(), documentID);
            StoreRevision rev = d.Revisions.First(r => r.ID == revisionID);
            StoreRendition ren = rev.Renditions.First(r => r.FileTypeID == fileTypeID);
            File.Copy(Path.Combine(StoreFolder, ren.Pages[0]), target, true);
        }

        public List<string> GetPages(long documentID, long revisionID, long fileTypeID)
        {
            StoreRendition ren = Doc(Load(), documentID).Revisions.First(r => r.ID == revisionID).Renditions.First(r => r.FileTypeID == fileTypeID);
            return ren.Pages.Select(p => Path.Combine(StoreFolder, p)).ToList();
        }

        static string Keep(StoreData data, string file)
        {
            string rel = Path.Combine("files", (data.NextID++).ToString(CultureInfo.InvariantCulture) + Path.GetExtension(file));
            Directory.CreateDirectory(Path.Combine(StoreFolder, "files"));
            File.Copy(file, Path.Combine(StoreFolder, rel), true);
            return rel;
        }

        public long CreateDocument(long documentTypeID, string name, DateTime documentDate, long fileTypeID, string file, List<StoreKeyword> keywords, string comment)
        {
            StoreData data = Load();
            StoreDocument d = new StoreDocument { ID = data.NextID++, Name = name, DocumentTypeID = documentTypeID, DocumentDate = documentDate, DateStored = DateTime.Now, Keywords = keywords };
            StoreRevision rev = new StoreRevision { ID = 1, Comment = comment, Stored = DateTime.Now };
            rev.Renditions.Add(new StoreRendition { FileTypeID = fileTypeID, Pages = { Keep(data, file) } });
            d.Revisions.Add(rev);
            data.Documents.Add(d);
            Save(data);
            return d.ID;
        }

        /// <summary>A new revision holding the file; with append it also keeps the pages of the
        /// latest revision's file of that type, the new file after them.</summary>
        public long AddRevision(long documentID, long fileTypeID, string file, string comment, bool append)
        {
            StoreData data = Load();
            StoreDocument d = Doc(data, documentID);
            StoreRevision last = d.Revisions.OrderBy(r => r.ID).LastOrDefault();
            StoreRevision rev = new StoreRevision { ID = (last == null ? 0 : last.ID) + 1, Comment = comment, Stored = DateTime.Now };
            StoreRendition ren = new StoreRendition { FileTypeID = fileTypeID };
            StoreRendition old = last == null ? null : last.Renditions.FirstOrDefault(r => r.FileTypeID == fileTypeID);
            if (append && old != null)
                ren.Pages.AddRange(old.Pages);
            ren.Pages.Add(Keep(data, file));
            rev.Renditions.Add(ren);
            d.Revisions.Add(rev);
            Save(data);
            return rev.ID;
        }

        /// <summary>Changes the latest revision: adds a page (addPage), replaces its file of
        /// that type (overwrite), or adds a file of another type (a rendition).</summary>
        public void ChangeLatestRevision(long documentID, long fileTypeID, string file, bool addPage)
        {
            StoreData data = Load();
            StoreRevision last = Doc(data, documentID).Revisions.OrderBy(r => r.ID).Last();
            StoreRendition ren = last.Renditions.FirstOrDefault(r => r.FileTypeID == fileTypeID);
            if (ren == null)
                last.Renditions.Add(ren = new StoreRendition { FileTypeID = fileTypeID });
            else if (!addPage)
                ren.Pages.Clear();
            ren.Pages.Add(Keep(data, file));
            Save(data);
        }

        #endregion

        #region Check-out and locks
        /// <summary>Returns the name of a CheckOutStatus member; holder names who has it.</summary>
        public string CheckOut(long documentID, out string holder)
        {
            StoreData data = Load();
            StoreDocument d = Doc(data, documentID);
            holder = d.CheckedOutBy;
            if (data.DocumentTypes.Any(t => t.ID == d.DocumentTypeID && t.ReadOnly))
                return "DocumentDoesNotAllowCheckOuts";
            if (holder != null && holder != UserName)
                return "StandardCheckOutExists";
            d.CheckedOutBy = holder = UserName;
            Save(data);
            return "Succeeded";
        }

        /// <summary>Returns the name of a LockStatus member.</summary>
        public string Lock(long documentID, out string holder)
        {
            StoreData data = Load();
            StoreDocument d = Doc(data, documentID);
            holder = d.LockedBy;
            if (holder != null && holder != UserName)
                return "LockedByDifferentUser";
            if (holder != null)
                return d.LockSession == SessionID ? "LockedBySameUserSameSession" : "LockedBySameUserDifferentSession";
            d.LockedBy = holder = UserName;
            d.LockSession = SessionID;
            Save(data);
            return "LockObtained";
        }

        /// <summary>Releases this user's check-out and lock.</summary>
        public void CheckIn(long documentID)
        {
            StoreData data = Load();
            StoreDocument d = Doc(data, documentID);
            if (d.CheckedOutBy == UserName)
                d.CheckedOutBy = null;
            if (d.LockedBy == UserName)
                d.LockedBy = d.LockSession = null;
            Save(data);
        }
        #endregion
    }
}
