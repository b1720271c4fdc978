// Stand-in (weldaVo Work SDK, utilities library): the IWork* wrappers over files, processes, the
// registry and the activator, held in replaceable static delegates as the code calls them.
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace weldaVo.Utilities
{
    public static class IWorkFile
    {
        public static Func<string, bool> Exists = path => File.Exists(path);
    }

    public interface IfIWorkProcessStartInfo
    {
        string FileName { get; set; }
        string Arguments { get; set; }
        bool UseShellExecute { get; set; }
    }

    public class IWorkProcessStartInfo : IfIWorkProcessStartInfo
    {
        public string FileName { get; set; }
        public string Arguments { get; set; }
        public bool UseShellExecute { get; set; }

        public static Func<IfIWorkProcessStartInfo> CreateInstance = () => new IWorkProcessStartInfo();
    }

    public interface IfIWorkProcess
    {
        void Kill();
    }

    public class IWorkProcess : IfIWorkProcess
    {
        private readonly Process _process;

        public IWorkProcess(Process process)
        {
            _process = process;
        }

        public void Kill()
        {
            _process.Kill();
        }

        /// <summary>
        /// Mono can't shell-execute an .exe (it hands the file to the desktop's opener); a managed
        /// .exe started without the shell is run by the runtime itself. So on Mono the start goes
        /// without the shell.
        /// </summary>
        public static Func<IfIWorkProcessStartInfo, IfIWorkProcess> StartWithStartInfo = info =>
        {
            var psi = new ProcessStartInfo(info.FileName, info.Arguments)
            {
                UseShellExecute = info.UseShellExecute && Type.GetType("Mono.Runtime") == null
            };
            var process = Process.Start(psi);
            return process == null ? null : new IWorkProcess(process);
        };

        /// <summary>Null when no process has that id.</summary>
        public static Func<int, IfIWorkProcess> GetProcessById = id =>
        {
            try { return new IWorkProcess(Process.GetProcessById(id)); }
            catch (ArgumentException) { return null; }
        };
    }

    public interface IfIWorkRegistryKey : IDisposable
    {
        IfIWorkRegistryKey OpenSubKey(string name, bool writable);
        object GetValue(string name, object defaultValue);
    }

    public class IWorkRegistryKey : IfIWorkRegistryKey
    {
        private readonly RegistryKey _key;

        public IWorkRegistryKey(RegistryKey key)
        {
            _key = key;
        }

        public IfIWorkRegistryKey OpenSubKey(string name, bool writable)
        {
            var key = _key.OpenSubKey(name, writable);
            return key == null ? null : new IWorkRegistryKey(key);
        }

        public object GetValue(string name, object defaultValue)
        {
            return _key.GetValue(name, defaultValue);
        }

        public void Dispose()
        {
            _key.Dispose();
        }
    }

    public static class IWorkRegistry
    {
        public static Func<IfIWorkRegistryKey> ClassesRoot = () => new IWorkRegistryKey(Registry.ClassesRoot);
    }

    public static class IWorkActivator
    {
        public static object CreateInstanceWithArgs(Type type, object[] args)
        {
            return Activator.CreateInstance(type, args);
        }
    }
}
