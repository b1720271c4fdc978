using System;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Galtarix.PowerPDF.globals;
using Microsoft.Win32;

namespace DmsNetCommon
{
    /// <summary>
    /// Class DNCLogModuleInfo information about a module.
    /// </summary>
    public class DNCLogModuleInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DNCLogModuleInfo"/> class.
        /// </summary>
        /// <param name="s">The module name.</param>
        /// <param name="v">true if the module is active.</param>
        /// <param name="lL_Trace">The loglevel.</param>
        public DNCLogModuleInfo(string s, bool v, DNCLogLevel lL_Trace )
        {
            name = s;
            active = v;
            logLevel = lL_Trace;
        }
        /// <summary>
        /// The name.
        /// </summary>
        public string name;
        /// <summary>
        /// <c>true</c> if active; otherwise, <c>false</c>.
        /// </summary>
        public bool active;
        /// <summary>
        /// The loglevel.
        /// </summary>
        public DNCLogLevel logLevel;
    }
    /// <summary>
    /// A class to get the logging informaions.
    /// </summary>
    public static class LogHelper
	{
        /// <summary>
        /// Gets the log file name or empty (files from RecDiag settings).
        /// </summary>
        /// <param name="connectorName">Name of the connector.</param>
        /// <param name="iniPath">The ini path.</param>
        /// <returns>System.String.</returns>
        public static string LogFileFromRecDiag(string connectorName, string iniPath = null)
        {
            // Without an explicit ini path, recdiag_log.ini in the install folder is used.
            if (String.IsNullOrEmpty(iniPath))
            {
                var installpath = globals.NPDFInstallPath();        // with NPDF path
                // null here makes LogFile fall back to the registry.
                if (String.IsNullOrEmpty(installpath))
                    return null;
                iniPath = Path.Combine(installpath, "recdiag_log.ini");
            }

            return new RecDiagIniParser(iniPath).LogFileName(connectorName);
        }

        /// <summary>
        /// Gets the log file name from registry.
        /// </summary>
        /// <param name="connectorName">Name of the connector.</param>
        /// <returns>The filename.</returns>
        public static string LogFileFromRegistry(string connectorName)
        {
            string logFileName = "";
            const string keys = "Software\\Galtarix\\PDF\\Logs";
            RegistryKey keys_ = Registry.CurrentUser.OpenSubKey(keys, false);
            // Returns "" when the key is missing, but null when the value is missing or is not a
            // string.
            if (keys_ == null) return "";
            logFileName = keys_.GetValue(connectorName + "Connector") as string;

            return logFileName;
        }


        /// <summary>
        /// Gets the log file.
        /// </summary>
        /// <param name="connectorName">Name of the connector.</param>
        /// <param name="iniPath">The ini path.</param>
        /// <returns>System.String.</returns>
        public static string LogFile(string connectorName, string iniPath = null)
        {
            // The RecDiag ini takes precedence. The registry is asked only when the ini yields
            // null or "".
            string logFileName = LogFileFromRecDiag(connectorName, iniPath);
            if (!String.IsNullOrEmpty(logFileName))
                return logFileName;

            logFileName = LogFileFromRegistry(connectorName);
            return logFileName;
        }

        /// <summary>
        /// Gets the log module information from the indicated RecDiag textfile.
        /// </summary>
        /// <param name="module">The module name.</param>
        /// <param name="iniPath">The ini path.</param>
        /// <returns>The info about the module.</returns>
        public static DNCLogModuleInfo GetLogModuleInfo(string module, string iniPath = null)
        {
            // This default (empty name, inactive, LL_Trace) is returned when no install path is
            // known.
            DNCLogModuleInfo retVal = new DNCLogModuleInfo("", false, DNCLogLevel.LL_Trace);
             if (String.IsNullOrEmpty(iniPath))
            {
                var installpath = globals.NPDFInstallPath();        // with NPDF path
                if (String.IsNullOrEmpty(installpath))
                    return retVal;
                iniPath = Path.Combine(installpath, "recdiag_log.ini");
            }

            retVal = new RecDiagIniParser(iniPath).ReadModuleInfo(module);
            return retVal;
        }

        /// <summary>
        /// Converts the log level as string to DNC log level
        /// </summary>
        /// <param name="s">The string to convert.</param>
        /// <returns>The DNC log level.</returns>
        public static DNCLogLevel LogLevelFromString(string s)
        {
            DNCLogLevel logLevel = DNCLogLevel.LL_Trace;
            // A null s throws. Any unrecognised text keeps LL_Trace.
            switch (s.ToLower())
            {
                case "verbose":
                    logLevel = DNCLogLevel.LL_Verbose;
                    break;

                case "trace":
                    logLevel = DNCLogLevel.LL_Trace;
                    break;

                case "warning":
                case "assert":
                    logLevel = DNCLogLevel.LL_Warning;
                    break;

                case "error":
                case "fatalerror":
                    logLevel = DNCLogLevel.LL_Error;
                    break;
            }
            return logLevel;
        }
    }
    /// <summary>
    /// Simple parser for the recag ini file.
    /// </summary>
    class RecDiagIniParser : IniParser
    {
        /// <summary>
        /// The path of the parsed ini file.
        /// </summary>
        protected string iniPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecDiagIniParser"/> class.
        /// </summary>
        /// <param name="file">The file to parse.</param>
        public RecDiagIniParser(string file) : base(file)
        {
            iniPath = file;
        }

        /// <summary>
        /// Gets the filename where the connector logs.
        /// </summary>
        /// <param name="connectorName">Name of the connector.</param>
        /// <returns>The filename.</returns>
        public string LogFileName(string connectorName)
        {
            // The value is read from the root section "".
            var line = GetValue("", "LogFileName", "");
            if (String.IsNullOrEmpty(line))
                return null;

            // Tokens are lowercased and split on single spaces. Keywords build the path, and
            // literal tokens are appended.
            string[] entries = line.ToLower().Split(' ');
            string logPath = "";

            foreach (string str in entries)
            {
                switch (str)
                {
                    // Each folder keyword replaces everything built so far and ensures a trailing
                    // separator.
                    case "app_path":
                        logPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                        if (!logPath.EndsWith(@"\") && !logPath.EndsWith("/"))
                            logPath += @"\";
                        continue;
                    case "usr_path":
                        logPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        if (!logPath.EndsWith(@"\") && !logPath.EndsWith("/"))
                            logPath += @"\";
                        continue;
                    case "doc_path":
                        logPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        if (!logPath.EndsWith(@"\") && !logPath.EndsWith("/"))
                            logPath += @"\";
                        continue;
                    case "ini_path":
                        logPath = Path.GetDirectoryName(iniPath);
                        if (!logPath.EndsWith(@"\") && !logPath.EndsWith("/"))
                            logPath += @"\";
                        continue;
                    case "proc_name":
                    case "append_proc_name":  // to detected by makro earlier
                        String procName = Process.GetCurrentProcess().ProcessName;
                        procName = Path.GetFileNameWithoutExtension(procName);
                        logPath += procName;
                        continue;
                    case "proc_id":
                        String procId = Process.GetCurrentProcess().Id.ToString();
                        logPath += procId;
                        continue;
                    // Accepted but contributes nothing to the path.
                    case "proc_64":
                        continue;
                }
                // Quotes are removed. Literal tokens are joined with a space unless they start
                // with ".", so "ini_path proc_name .log" gives "<ini folder>\<process>.log".
                string token = str.Replace("\"", "");
                if (!token.StartsWith("."))
                    logPath += " ";
                logPath += token;
            }


            // The file name gets "net_" in front and the connector name appended. For example,
            // "App.log" with connector "Foo" becomes "net_App_Foo.log" in the same folder.
            string baseName = "net_" + Path.GetFileNameWithoutExtension(logPath) + "_" + connectorName;
            return Path.Combine(Path.GetDirectoryName(logPath), baseName + Path.GetExtension(logPath));
        }

        /// <summary>
        /// Reads the module information.
        /// </summary>
        /// <param name="module">The module name.</param>
        /// <returns>THe module info.</returns>
        public DNCLogModuleInfo ReadModuleInfo(string module)
        {
            // Entries are keyed name, name~2, name~3 and so on. The scan stops at the first
            // missing name, so a gap hides every later entry.
            DNCLogModuleInfo result = new DNCLogModuleInfo("", false, DNCLogLevel.LL_Trace);
            int index = 1;
            for (; ; )
            {
                string nameKey = "name";
                string stateKey = "state";
                string levelKey = "loglevel";
                if (index > 1)
                {
                    nameKey = nameKey + "~" + index;
                    stateKey = stateKey + "~" + index;
                    levelKey = levelKey + "~" + index;
                }
                string name = GetValue("", nameKey, "");
                if (name.Length == 0)
                    break;
                // Module names match case-insensitively, and the first matching entry wins.
                if (string.Compare(name, module, true) == 0)
                {
                    result.name = name;
                    // A missing state counts as inactive.
                    result.active = (string.Compare(GetValue("", stateKey, "inactive"), "active", true) == 0);
                    // A missing loglevel is "" and maps to LL_Trace.
                    result.logLevel = LogHelper.LogLevelFromString(GetValue("", levelKey, ""));
                    break;
                }
                index++;
            }

            return result;
        }

    }
    /// <summary>
    /// Simple messagebox for debugging.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MessageBoxTraceListener: TraceListener
    {
        /// <summary>
        /// Writes a message to the listener.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public override void Write(string message)
        {
            // Every write opens a modal box and blocks the writing thread until it is closed.
            System.Windows.Forms.MessageBox.Show(message, "Log");
        }

        /// <summary>
        /// When overridden in a derived class, writes a message and a line terminator to the listeners.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public override void WriteLine(string message)
        {
            System.Windows.Forms.MessageBox.Show(message, "Log");
        }
    }
}
