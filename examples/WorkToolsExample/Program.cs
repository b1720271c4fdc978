// Example of the weldaVo Work tools library (weldaVo.Work.Tools.Host): connects a session of the kind
// named (v1, v2, or v2 through the session cache, which it starts and ends), prints the user and the
// web URL prefix, runs the file picker and prints the chosen documents' profiles, opens the first
// one's link through the registered link handler (WWeldaVoWorkConnector), and disconnects.
//   mono bin/WorkToolsExample.exe <server URL> [v1|v2|cache]
using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using weldaVo.Work.Tools.Host;

public static class Program
{
    public static int Main(string[] args)
    {
        string kind = args.Length > 1 ? args[1] : "v2";
        if (args.Length < 1 || !new[] { "v1", "v2", "cache" }.Contains(kind))
        {
            Console.Error.WriteLine("usage: WorkToolsExample <server URL> [v1|v2|cache]");
            return 2;
        }
        IWHostSession session;
        try
        {
            session = kind == "v1" ? WHostFactory.CreateSession(args[0])
                : kind == "v2" ? WHostFactory.CreateSession2(args[0]) : WHostFactory.CreateCacheableSession(Guid.NewGuid(), args[0]);
        }
        catch (ArgumentOutOfRangeException ex)
        {
            Console.Error.WriteLine(ex.Message);
            return 2;
        }
        var cache = session as IWSessionCache;
        if (cache != null)
            Console.WriteLine("session cache process " + cache.Start());
        try
        {
            if (!session.Connect())
            {
                Console.Error.WriteLine("sign-in failed: " + session.LastError);
                return 1;
            }
            var session2 = session as IWHostSession2;
            Console.WriteLine("user " + session.UserId + (session2 == null ? "" : ", web URL prefix \"" + session2.WebUrlPrefix + "\""));

            var picker = WPickerFactory.CreateFilePicker(session);
            if (picker.ShowModal() == DialogResult.OK)
            {
                foreach (var doc in picker.SelectedDocuments)
                    Console.WriteLine("profile " + doc.ProfileAsJson);
                string link = (string)JObject.Parse(picker.SelectedDocuments[0].ProfileAsJson)["iwl"];
                var connector = session2?.WorkConnector;
                if (connector == null)
                    Console.WriteLine(session2 == null ? "a v1 session opens no links" : "no link handler is registered for iwl:");
                else
                {
                    connector.OpenDocumentFromLink(link);
                    Console.WriteLine("opened " + link);
                }
            }
            Console.WriteLine("disconnected: " + session.Disconnect());
            return 0;
        }
        finally
        {
            if (cache != null)
                Console.WriteLine("session cache process " + cache.IsRunning() + " terminated: " + cache.Terminate());
        }
    }
}
