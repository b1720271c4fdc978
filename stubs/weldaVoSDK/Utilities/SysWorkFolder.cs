// Stand-in (weldaVo Work SDK, utilities library): the product's folders, the log file cleanup,
// the assembly helpers and the binding hook that Log's static constructor calls.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace weldaVo.Utilities
{
    public static class SysWorkFolder
    {
        /// <summary>Machine-wide configuration folder; a LogConfig.xml there overrides the shipped one.</summary>
        public static string ConfigureFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "weldaVo", "Work", "Configs");

        /// <summary>The folder that the shipped LogConfig.xml writes the log files to.</summary>
        public static string LogFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "weldaVo", "Work", "Logs");
    }

    public static class LogFileManager
    {
        public const int KEEP_DAYS = 30;

        /// <summary>Deletes log files in the log folder that were last written more than KEEP_DAYS ago.</summary>
        public static void CleanupOldLogFiles()
        {
            try
            {
                if (!Directory.Exists(SysWorkFolder.LogFolder)) return;
                foreach (var file in Directory.GetFiles(SysWorkFolder.LogFolder, "*.log*"))
                {
                    if (File.GetLastWriteTime(file) < DateTime.Now.AddDays(-KEEP_DAYS))
                    {
                        try { File.Delete(file); } catch { }
                    }
                }
            }
            catch { }
        }
    }

    public static class AssemblyExtensions
    {
        public static string GetFileVersion(this Assembly assembly)
        {
            return FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
        }

        /// <summary>The folder the assembly was loaded from (its code base, also when it runs from a shadow copy).</summary>
        public static string GetDirectoryName(this Assembly assembly)
        {
            return Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
        }
    }

    public static class WCustomBinding
    {
        private static bool _done;

        /// <summary>Resolves an assembly that the loader can't find from the folder of this one.</summary>
        public static void Execute()
        {
            if (_done) return;
            _done = true;
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var path = Path.Combine(typeof(WCustomBinding).Assembly.GetDirectoryName(), new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
        }
    }
}
