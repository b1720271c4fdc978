// Stand-in for the weldaVo Work link handler, the program registered for the iwl: protocol as
// "<folder>\iwlhandler.exe" %1 -iwc %2. It opens nothing: it records the command and the link it
// was given, one line each, in iwlhandler.log beside itself, and prints them.
//   iwlhandler.exe <iwl link> -iwc <command>
using System;
using System.IO;

namespace iwlhandler
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var command = args.Length > 2 && args[1] == "-iwc" ? args[2] : string.Empty;
            var link = args.Length > 0 ? args[0] : string.Empty;
            if (!link.StartsWith("iwl:", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("usage: iwlhandler <iwl link> -iwc <command>");
                return 2;
            }
            var line = command + " " + link;
            Console.WriteLine(line);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iwlhandler.log"), line + Environment.NewLine);
            return 0;
        }
    }
}
