/*
 * Wraps an external packaging command-line tool: the constructor takes an explicit tool path or
 * falls back to the intuneUtil app setting resolved next to the running assembly, and MakePackage
 * runs that tool elevated on a source folder and waits for it to finish. The static strings are
 * msiexec command lines for installing with a transform and for uninstalling.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using obraVan.Logging;
using System.Configuration;

namespace CustomizationKit.Tools
{
    class Intune
    {
        public static string InstallString = @"msiexec.exe /i ""Galtarix Power PDF Advanced.msi"" TRANSFORMS=admin_customSettings.mst";
        /// <summary>
        /// The {0} placeholder is filled by string.Format with the target passed to msiexec /x.
        /// </summary>
        public static string UninstallStringTemplate = "msiexec.exe /x {0}";

        public string IntuneToolPath { get; set; }

        public Intune(string toolPath = "")
        {
            // Only the empty string triggers the default; null is stored as given.
            if (toolPath == "")
            {
                this.IntuneToolPath = DefaultIntuneToolPath();
            }
            else
            {
                this.IntuneToolPath = toolPath;
            }
        }

        public string DefaultIntuneToolPath()
        {
            var localPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var intuneTool = ConfigurationManager.AppSettings["intuneUtil"];
            // Returns "" when the app setting is absent; otherwise the configured name is taken
            // relative to the assembly's folder.
            if (intuneTool == null)
            {
                return "";
            }

            return Path.Combine(localPath, intuneTool);
        }

        public void MakePackage(string sourceLocation, string destinationLocation)
        {
            var setupCandidate = Path.Combine(sourceLocation, "_setup.exe");
            // Each path is quoted so folders with spaces stay one argument: source C:\src and
            // output C:\out give -c "C:\src" -s "C:\src\_setup.exe" -o "C:\out".
            string options = $"-c \"{sourceLocation}\" -s \"{setupCandidate}\" -o \"{destinationLocation}\"";
            var standardCommand = IntuneToolPath;

            // The runas verb asks for elevation and takes effect only with UseShellExecute true;
            // declining the elevation prompt makes Process.Start throw.
            var process = Process.Start(new ProcessStartInfo(standardCommand)
            {
                Arguments = options,
                Verb = "runas",
                UseShellExecute = true,
            });

            process.WaitForExit();
            // Any non-zero exit code becomes an exception naming the tool path.
            if (process.ExitCode != 0)
            {
                throw new Exception($"{standardCommand} failed.");
            }
        }
    }
}
