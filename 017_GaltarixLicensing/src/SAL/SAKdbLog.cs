using System;
using System.IO;

namespace Galtarix.SAL.Common
{
    /// <summary>
    /// The diagnostic (KDB) log: while Enabled, each entry is appended to FileName with its time.
    /// </summary>
    internal class SAKdbLog : IDisposable
    {
        private static readonly object fileLock = new object();

        public static bool Enabled { get; set; }

        public static string FileName { get; set; }

        public void Log(string message)
        {
            if (!Enabled || string.IsNullOrEmpty(FileName))
            {
                return;
            }

            try
            {
                lock (fileLock)
                {
                    File.AppendAllText(FileName, $"{DateTime.Now} {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // The diagnostic log never stops the licensing.
            }
        }

        public void LogVariable(string name, object value)
        {
            Log($"{name} = {value}");
        }

        public void Dispose()
        {
        }
    }
}
