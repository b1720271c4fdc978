/*
 * Log sends a message either to the configuration's own handler or to trace output plus the event
 * log, with the shorter overloads passing through to the three-argument one. LogToKdb and
 * WriteLogFile append timestamped lines to a text file: LogToKdb writes only when KDB logging is
 * on, and places LicLog.txt next to the KDB log file.
 */
using System;
using System.Diagnostics;
using System.IO;
using Galtarix.SAL.Common;

namespace Galtarix.Licensing
{
    internal class Logger
    {
        public enum LogType
        {
            Debug = 0,
            Info,
            Warning,
            Error
        }

        /// <summary>
        /// Logs at Error level, using the exception's own message as the text.
        /// </summary>
        public static void Log(Exception ex)
        {
            Log(LogType.Error, ex, ex.Message);
        }

        public static void Log(LogType loglevel, string msg)
        {
            Log(loglevel, null, msg);
        }

        public static void Log(LogType logType, Exception ex, string msg)
        {
            IServerConfiguration loggingHandler = ConfigurationHolder.GetConfiguration();

            // When IsTotalAgility is set, the handler gets the level, exception and message
            // unchanged, and nothing is traced or written to the event log here.
            if (loggingHandler.IsTotalAgility)
            {
                loggingHandler.Log(logType, ex, msg);
                return;
            }

            // Adds the exception's string form to the text; with a null exception C# concatenation
            // adds nothing, so msg stays as given.
            msg = msg + ex;

            switch (logType)
            {
                case LogType.Info:
                    Trace.TraceInformation(msg);
                    SAEventLogger.WriteToEventLog(msg, EventLogEntryType.Information);
                    break;
                case LogType.Warning:
                    Trace.TraceWarning(msg);
                    SAEventLogger.WriteToEventLog(msg, EventLogEntryType.Warning);
                    break;
                case LogType.Error:
                    Trace.TraceError(msg);
                    SAEventLogger.WriteToEventLog(msg, EventLogEntryType.Error);
                    break;
                // Debug entries skip Trace and are written to the event log as Information.
                case LogType.Debug:
                    SAEventLogger.WriteToEventLog(msg, EventLogEntryType.Information);
                    break;
            }
        }

        public static void LogToKdb(string logMessage, string filename = "C:\\LicLog.txt")
        {
            // Write the message to the KDB log file as will if it was in KDB mode also
            using (SAKdbLog fileLog = new SAKdbLog())
            {
                if (SAKdbLog.Enabled && !string.IsNullOrEmpty(SAKdbLog.FileName))
                {
                    string location = Path.GetDirectoryName(SAKdbLog.FileName);

                    // GetDirectoryName returns null or empty for a root or bare file name, and
                    // then nothing is written.
                    if (!string.IsNullOrEmpty(location))
                    {
                        string path = Path.Combine(location, "LicLog.txt");

                        if (!string.IsNullOrEmpty(path))
                        {
                            WriteLogFile(logMessage, path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs a message to the specified text file.
        /// </summary>
        /// <param name="logMessage">The message to log.</param>
        /// <param name="filename">The file to log the message to.</param>
        public static string WriteLogFile(string logMessage, string filename = "C:\\LicLog.txt")
        {
            string message = $"{DateTime.Now} {logMessage}";

            // Any write failure, such as a missing folder or denied access, is swallowed, so
            // callers never see an exception from the file write.
            try
            {
                using (StreamWriter w = File.AppendText(filename))
                {
                    w.WriteLine(message);
                }
            }
            catch (Exception)
            {
                // Default is to do nothing.
            }

            // The formatted line is returned even if the write failed.
            return message;
        }
    }
}
