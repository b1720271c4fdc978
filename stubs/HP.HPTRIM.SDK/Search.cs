// Stand-in for the records system's .NET SDK: searches over the local store, and the SDK's dialogs
// (query editor, object pickers, property editor, dataset picker). The dialogs list on the console
// what the store holds and read the user's choice, one line, from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HP.HPTRIM.SDK.Store;

namespace HP.HPTRIM.SDK
{
    public class TrimSearchClause
    {
        readonly SearchClauseIds id;
        TrimURI criteria;

        public TrimSearchClause(Database database, BaseObjectTypes objectType, SearchClauseIds clauseId) { id = clauseId; }

        public void SetCriteriaFromObject(Location location) { criteria = location.Uri; }

        internal bool Matches(TrimMainObject obj)
        {
            switch (id)
            {
                case SearchClauseIds.IsCheckedOutTo:
                    var rec = obj as Record;
                    return rec != null && rec.CheckedOutTo != null && rec.CheckedOutTo.Uri == criteria;
                default:
                    // Every record type of the store can be used to create a record.
                    return obj is RecordType;
            }
        }
    }

    public class TrimMainObjectSearch : IEnumerable
    {
        readonly Database database;
        readonly BaseObjectTypes objectType;
        readonly List<TrimSearchClause> clauses = new List<TrimSearchClause>();
        readonly List<TrimSearchClause> filters = new List<TrimSearchClause>();
        bool all;
        string words;

        public TrimMainObjectSearch(Database database, BaseObjectTypes objectType)
        {
            this.database = database;
            this.objectType = objectType;
        }

        public void AddSearchClause(TrimSearchClause clause) { clauses.Add(clause); }
        public void AddFilterClause(TrimSearchClause clause) { filters.Add(clause); }
        public void SelectAll() { clauses.Clear(); words = null; all = true; }
        public void SelectNone() { clauses.Clear(); words = null; all = false; }

        /// <summary>Searches the titles (names) for all the words; empty selects all.</summary>
        internal void SetWords(string text)
        {
            SelectAll();
            words = text.Trim();
        }

        public long Count { get { return Results().Count; } }

        public IEnumerator GetEnumerator() { return Results().GetEnumerator(); }

        internal List<TrimMainObject> Results()
        {
            if (!all && clauses.Count == 0)
                return new List<TrimMainObject>();
            // A search reads what its dataset holds now, also after the database object was disconnected.
            DatasetData data = StoreFolder.Load(database.Id);
            IEnumerable<TrimMainObject> objects;
            switch (objectType)
            {
                case BaseObjectTypes.RecordType:
                    objects = data.RecordTypes.Select(t => (TrimMainObject)new RecordType(database, t.Name));
                    break;
                case BaseObjectTypes.OfflineRecord:
                    objects = data.OfflineRecords.Select(o => (TrimMainObject)new OfflineRecord(database, o));
                    break;
                default:
                    objects = data.Records.OrderBy(r => r.Uri).Select(r => (TrimMainObject)new Record(database, r));
                    break;
            }
            string[] terms = (words ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return objects.Where(o => clauses.All(c => c.Matches(o)) && filters.All(f => f.Matches(o))
                && terms.All(t => o.Line.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
        }
    }

    /// <summary>The SDK's search and pick dialogs, on the console.</summary>
    public static class ObjectSelector
    {
        /// <summary>Reads the search words; false when the input ends (the dialog is cancelled).</summary>
        public static bool EditQuery(Hwnd parent, TrimMainObjectSearch search)
        {
            Console.WriteLine("Search records (words of the title, empty for all):");
            string line = Console.In.ReadLine();
            if (line == null)
                return false;
            search.SetWords(line);
            return true;
        }

        public static TrimMainObject SelectOne(Hwnd parent, TrimMainObjectSearch search)
        {
            var picked = Pick(search, false);
            return picked.FirstOrDefault();
        }

        public static TrimMainObject[] SelectMany(Hwnd parent, TrimMainObjectSearch search)
        {
            return Pick(search, true);
        }

        static TrimMainObject[] Pick(TrimMainObjectSearch search, bool many)
        {
            var results = search.Results();
            for (int i = 0; i < results.Count; i++)
                Console.WriteLine((i + 1) + ": " + results[i].Line);
            Console.WriteLine(many ? "Select (numbers separated by commas, empty to cancel):" : "Select (number, empty to cancel):");
            string line = Console.In.ReadLine() ?? "";
            var picked = new List<TrimMainObject>();
            foreach (string part in line.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int n;
                if (int.TryParse(part, out n) && n >= 1 && n <= results.Count)
                    picked.Add(results[n - 1]);
            }
            return many ? picked.ToArray() : picked.Take(1).ToArray();
        }
    }

    /// <summary>The SDK's record property dialog, on the console.</summary>
    public static class PropertyEditor
    {
        /// <summary>
        /// Shows the record's properties; a line "Title=..." changes the title, an empty line accepts
        /// (true), "cancel" or the end of input cancels (false).
        /// </summary>
        public static bool EditModal(Hwnd parent, Record record)
        {
            while (true)
            {
                Console.WriteLine("Record: " + (record.Number ?? "(new)") + "  Type: " + record.RecordTypeName);
                Console.WriteLine("Title: " + record.Title);
                Console.WriteLine("Checked out to: " + (record.CheckedOutTo == null ? "" : record.CheckedOutTo.FormattedName));
                Console.WriteLine("Change (Title=...), empty line to accept, cancel to cancel:");
                string line = Console.In.ReadLine();
                if (line == null || line.Trim().Equals("cancel", StringComparison.OrdinalIgnoreCase))
                    return false;
                if (line.Trim().Length == 0)
                    return true;
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim().Equals("Title", StringComparison.OrdinalIgnoreCase))
                    record.Title = line.Substring(eq + 1).Trim();
                else
                    Console.WriteLine("Unknown property: " + line);
            }
        }
    }

    public class DesktopHelper
    {
        /// <summary>Lists the configured datasets and returns the chosen one, or null.</summary>
        public Database SelectDatabase(Hwnd parent)
        {
            DatabaseList list = new DatasetConfiguration().GetDatabases();
            for (int i = 0; i < list.Count; i++)
                Console.WriteLine((i + 1) + ": " + list[i].Id + "  " + list[i].Name);
            Console.WriteLine("Select dataset (number, empty to cancel):");
            int n;
            return int.TryParse(Console.In.ReadLine(), out n) && n >= 1 && n <= list.Count ? list[n - 1] : null;
        }
    }
}
