// Stand-in (weldaVo Work SDK): the picker dialogs. They list what the server holds (documents or
// folders) on the console and read the choice from standard input: numbers separated by commas,
// an empty line cancels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using weldaVo.IWInterfaces;
using weldaVo.Work.Tools;
using WPickerData;

namespace WPickerData
{
    public class WObject
    {
        public WObject(JObject item)
        {
            Item = item;
        }

        public JObject Item { get; }
        public string ID => (string)Item["id"];
        public string Name => (string)Item["name"];
    }

    public class WObjects : List<WObject>
    {
    }
}

namespace iwForms
{
    public class WPickedDocument : IWPickedDocument
    {
        public WPickedDocument(JToken profile)
        {
            ProfileAsJson = profile.ToString(Newtonsoft.Json.Formatting.None);
        }

        public string ProfileAsJson { get; }
    }

    public abstract class iwPickerForm : IWPicker
    {
        protected iwPickerForm(string url, string token, IWFormServerList servers)
        {
            Url = url;
            Token = token;
            Servers = servers;
        }

        protected string Url { get; set; }
        protected string Token { get; set; }
        protected IWFormServerList Servers { get; }

        private bool _resolved;

        public string StartingLocation { get; set; }

        public event WAuthRequiredEventHandler PickerAuthRequired;

        public abstract DialogResult ShowModal();

        /// <summary>Calls the server's picker API; on 401 asks for a new token once. Null on failure.</summary>
        protected JToken Call(string method, string resource, JObject body = null)
        {
            if (Servers != null && !_resolved && Servers.TryGetServerByName(Servers.current_server, null, out var server))
            {
                Url = server.Url;
                Token = server.Token;
                _resolved = true;
            }
            for (int attempt = 0; attempt < 2; attempt++)
            {
                string response = null;
                var status = WHttpRequester.Execute(method, Url.TrimEnd('/') + "/api/" + resource, Token,
                    "application/json", body?.ToString(), ref response);
                if (status == 200)
                {
                    return JObject.Parse(response)["data"];
                }
                if (status != 401 || attempt > 0) break;
                var args = new WAuthRequiredEventArgs();
                PickerAuthRequired?.Invoke(this, args);
                if (string.IsNullOrEmpty(args.AuthToken)) break;
                Token = args.AuthToken;
            }
            Console.Out.WriteLine("the server refused: " + resource);
            return null;
        }

        /// <summary>The chosen items; null when cancelled.</summary>
        protected List<JObject> Choose(JToken items, string title, bool multiple)
        {
            var list = items?.OfType<JObject>().ToList() ?? new List<JObject>();
            Console.Out.WriteLine(title);
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                var ext = (string)item["extension"];
                Console.Out.WriteLine($"  {i + 1}. {item["name"]}{(string.IsNullOrEmpty(ext) ? "" : "." + ext)} ({item["id"]})");
            }
            Console.Out.Write(multiple ? "choose (e.g. 1,3): " : "choose: ");
            var chosen = new List<JObject>();
            foreach (var part in (Console.In.ReadLine() ?? string.Empty).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(part, out var n) && n >= 1 && n <= list.Count) chosen.Add(list[n - 1]);
            }
            if (chosen.Count == 0 || (!multiple && chosen.Count > 1)) return null;
            return chosen;
        }
    }

    public class iwFileOpenForm : iwPickerForm, IWFilePicker
    {
        public iwFileOpenForm(string url, string token, IWFormServerList servers) : base(url, token, servers)
        {
        }

        public IList<IWPickedDocument> SelectedDocuments { get; private set; }

        public override DialogResult ShowModal()
        {
            var chosen = Choose(Call("GET", "documents"), "Open from weldaVo Work:", true);
            SelectedDocuments = chosen?.Select(d => (IWPickedDocument)new WPickedDocument(d)).ToList();
            return chosen == null ? DialogResult.Cancel : DialogResult.OK;
        }
    }

    public class iwBrowseForm : iwPickerForm, IWLocationPicker
    {
        public iwBrowseForm(string url, string token, IWFormServerList servers) : base(url, token, servers)
        {
        }

        public WObjects SelectedLocations { get; private set; }

        public override DialogResult ShowModal()
        {
            var chosen = Choose(Call("GET", "folders"), "Choose a location:", true);
            if (chosen == null) return DialogResult.Cancel;
            SelectedLocations = new WObjects();
            SelectedLocations.AddRange(chosen.Select(f => new WObject(f)));
            return DialogResult.OK;
        }
    }

    /// <summary>Chooses a folder, reads the new document's name and has the server create its profile there.</summary>
    public class iwFileSaveForm : iwPickerForm, IWNewProfilePicker
    {
        public iwFileSaveForm(string url, string token, IWFormServerList servers) : base(url, token, servers)
        {
        }

        public IWPickedDocument NewDocument { get; private set; }
        public WObject SaveLocation { get; private set; }

        public override DialogResult ShowModal()
        {
            var folder = Choose(Call("GET", "folders"), "Save to:", false)?[0];
            if (folder == null) return DialogResult.Cancel;
            Console.Out.Write("name: ");
            var name = Console.In.ReadLine();
            if (string.IsNullOrEmpty(name)) return DialogResult.Cancel;
            var doc = Call("POST", "documents", new JObject { ["name"] = name, ["folder_id"] = folder["id"] });
            if (doc == null) return DialogResult.Cancel;
            SaveLocation = new WObject(folder);
            NewDocument = new WPickedDocument(doc);
            return DialogResult.OK;
        }
    }

    /// <summary>Asks whether to add a version to the original document or replace it; the server does it.</summary>
    public class iwNewVersionForm : iwPickerForm, IWNewVersionPicker3
    {
        public iwNewVersionForm(string url, string token) : base(url, token, null)
        {
        }

        public iwNewVersionForm(string url, string token, IWFormServer rest) : base(rest?.Url ?? url, rest?.Token ?? token, null)
        {
        }

        public string OriginalDocumentID { get; set; }
        public IWPickedDocument NewVersionDocument { get; private set; }
        public FormAction SelectedAction { get; private set; }

        public override DialogResult ShowModal()
        {
            Console.Out.WriteLine("Document " + OriginalDocumentID + ": 1. new version  2. replace original");
            Console.Out.Write("choose: ");
            var answer = Console.In.ReadLine()?.Trim();
            SelectedAction = answer == "1" ? FormAction.NewVersion : answer == "2" ? FormAction.Replace : FormAction.Cancel;
            if (SelectedAction == FormAction.Cancel) return DialogResult.Cancel;
            var resource = "documents/" + Uri.EscapeDataString(OriginalDocumentID ?? string.Empty);
            var doc = SelectedAction == FormAction.NewVersion ? Call("POST", resource + "/versions", new JObject()) : Call("GET", resource);
            if (doc == null) return DialogResult.Cancel;
            NewVersionDocument = new WPickedDocument(doc);
            return DialogResult.OK;
        }
    }
}
