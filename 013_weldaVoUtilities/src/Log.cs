/*
 * Wraps one log4net logger, Worklog, behind static methods and adds an optional second logger,
 * CloudWorklog, for cloud traces. The static constructor stamps process details into the log4net
 * global context, picks a configuration file, loads it with a file watch and fetches both loggers.
 * A ConfigurationChanged handler then keeps cached level flags in step with reloaded settings.
 * Debug and Trace lines are prefixed with the calling type and method, found from the stack, and
 * with an indent kept per thread by Indentation, so paired TraceEnter and TraceExit calls show
 * nesting. setLogger and setCloudLogger let a caller swap either logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using weldaVo.Utilities;
using log4net;
using log4net.Config;

namespace weldaVo.Utilities
{
    public static class Log
    {
        #region local constants
        /// <summary>
        /// Relative to the local application data folder; a LogConfig.xml found there takes
        /// precedence over every other location.
        /// </summary>
        private const string DOWNLOADED_CONFIGURATION_FOLDER = @"weldaVo\Work\Configs";
        private const string LOG_CONFIGURATION_FILE = "LogConfig.xml";
        #endregion

        #region local attributes
        private static ILog log;
        /// <summary>
        /// Null when no CloudWorklog logger is defined; CloudTrace then writes a warning to the
        /// main log instead.
        /// </summary>
        private static ILog cloudLog;
        #endregion

        /// <summary>
        /// Tracks trace nesting for each thread as a stack of stack depths, keyed by managed thread
        /// id. Push and Pop compare the depth passed in with the top of the stack. Whenever the
        /// sequence does not match, the whole entry for the thread is dropped, so its indentation
        /// goes back to zero.
        /// </summary>
        public class Indentation
        {
            #region local constants
            private const int INDENT_WHITE_SPACES = 3;
            #endregion

            #region properties
            /// <summary>
            /// This is a plain Dictionary, so every access below takes a lock on it to keep threads
            /// that trace at the same time from corrupting it.
            /// </summary>
            private Dictionary<int, Stack<int>> Cache { get; set; }
            public Indentation()
            {
                Cache = new Dictionary<int, Stack<int>>();
            }
            #endregion

            #region private method

            private int GetCallingThreadId()
            {
                return Thread.CurrentThread.ManagedThreadId;
            }

            #endregion

            #region public method
            /// <summary>
            /// Called after an Enter line is written. Example: a first Push(10) on a thread stores
            /// [10], and Push(12) from a deeper call gives [10,12]. A Push whose depth is not above
            /// the top, such as Push(10) again from a sibling method, removes the thread's entry,
            /// so the next Push starts a fresh stack.
            /// </summary>
            public void Push(int callerFrameCount)
            {
                lock (Cache)
                try
                {
                    var tid = GetCallingThreadId();
                    if (Cache.ContainsKey(tid))
                    {
                        var stackItem = Cache[tid];
                        //if this is mulitple method calls at same level; then remove
                        if (stackItem.Peek() >= callerFrameCount)
                            Cache.Remove(tid);
                        else
                            stackItem.Push(callerFrameCount);
                    }
                    else
                    {
                        Cache.Add(tid, new Stack<int>(new[] { callerFrameCount }));
                    }
                }
                catch { }
            }

            /// <summary>
            /// A depth equal to the top pops it, or removes the entry when it is the only one left.
            /// Any other depth also removes the whole entry. A thread with no entry is left alone.
            /// </summary>
            public void Pop(int callerFrameCount)
            {
                lock (Cache)
                try
                {
                    var tid = GetCallingThreadId();
                    if (Cache.ContainsKey(tid))
                    {
                        var stackItem = Cache[tid];
                        //if this is mulitple method calls at same level; then remove
                        if (stackItem.Peek() != callerFrameCount)
                            Cache.Remove(tid);
                        else
                        {
                            //if last thread count then remove
                            if (stackItem.Count == 1)
                                Cache.Remove(tid);
                            else
                                stackItem.Pop();
                        }
                    }
                }
                catch { }
            }

            /// <summary>
            /// Three spaces per stacked depth for the calling thread, or an empty string when the
            /// thread has no entry; with [10,12] stacked this gives six spaces.
            /// </summary>
            public string Indent
            {
                get
                {
                    string str = "";

                    lock (Cache)
                    try
                    {
                        var tid = GetCallingThreadId();
                        if (Cache.ContainsKey(tid))
                        { str = new string(' ', Cache[tid].Count * INDENT_WHITE_SPACES); }
                    }
                    catch { }

                    return str;
                }
            }
            #endregion
        }

        #region new methods for thread safety 
        private static Indentation LogIndentation { get; set; }
        /// <summary>
        /// These flags are copies of the logger's level checks. setAttributes takes them at start,
        /// on setLogger and after each configuration reload, so reading them makes no call into
        /// log4net.
        /// </summary>
        private static bool _isDebugEnabled = false;
        public static bool IsDebugEnabled
        {
            get
            {
                return _isDebugEnabled;
            }
        }
        private static bool _isErrorEnabled = false;
        public static bool IsErrorEnabled
        {
            get
            {
                return _isErrorEnabled;
            }
        }
        private static bool _isFatalEnabled = false;
        public static bool IsFatalEnabled
        {
            get
            {
                return _isFatalEnabled;
            }
        }
        private static bool _isWarnEnabled = false;
        public static bool IsWarnEnabled
        {
            get
            {
                return _isWarnEnabled;
            }
        }
        private static bool _isInfoEnabled = false;
        public static bool IsInfoEnabled
        {
            get
            {
                return _isInfoEnabled;
            }
        }
        #endregion

        #region static constructor
        static Log()
        {
            WCustomBinding.Execute();

            string exeName = "";
            string procId = "";
            string procFileVer = "";
            string assemblyFileVer = "";

            string configPath = null;

            // Process and assembly details are best effort. A failure leaves the empty defaults,
            // and a failure before the path is built leaves configPath null.
            try
            {
                using (Process process = Process.GetCurrentProcess())
                {
                    if (process != null)
                    {
                        exeName = process.ProcessName;
                        procId = process.Id.ToString();
                        try
                        {
                            procFileVer = process.MainModule?
                                .FileVersionInfo?.FileVersion;
                        }
                        catch { }
                    }
                }

                Assembly assembly = Assembly.GetExecutingAssembly();
                // The leading dot makes ExeName read as name.version when a version is found; on
                // failure ExeName is just the process name.
                try { assemblyFileVer = "." + assembly.GetFileVersion(); }
                catch { }
                configPath = Path.Combine(assembly.GetDirectoryName(), LOG_CONFIGURATION_FILE);
            }
            catch { }

            // key names used in xml file
            log4net.GlobalContext.Properties["ExeName"] = exeName + assemblyFileVer;
            log4net.GlobalContext.Properties["ProcId"] = procId;
            log4net.GlobalContext.Properties["ProcFileVer"] = procFileVer;

            // The configuration is chosen in this order: the downloaded copy under local
            // application data, then the one in SysWorkFolder.ConfigureFolder, and otherwise the
            // file beside the executing assembly.
            string downloadConfigPath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DOWNLOADED_CONFIGURATION_FOLDER, LOG_CONFIGURATION_FILE);
            if (File.Exists(downloadConfigPath))
            {
                configPath = downloadConfigPath;
            }
            else
            {
                string culConfigPath = Path.Combine(SysWorkFolder.ConfigureFolder, LOG_CONFIGURATION_FILE);
                if (File.Exists(culConfigPath))
                {
                    configPath = culConfigPath;
                }
            }

            // ConfigureAndWatch reloads the file when it changes on disk. The reload raises the
            // repository's ConfigurationChanged event, which OnConfigurationChanged handles.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(configPath));

            LogFileManager.CleanupOldLogFiles();

            log = LogManager.GetLogger("Worklog");

            // LogManager.Exists returns null rather than creating a logger when CloudWorklog is
            // not defined in the configuration, which leaves cloud tracing disabled.
            try { cloudLog = LogManager.Exists("CloudWorklog"); }
            catch { cloudLog = null; }

            LogIndentation = new Indentation();
            setAttributes();
            addEventListener();
        }
        #endregion

        #region listening update of log
        /// <summary>
        /// Replaces the main logger, reloads the cached flags and subscribes to the new logger's
        /// repository, so later reloads refresh the flags again.
        /// </summary>
        public static void setLogger(ILog logger)
        {
            log = logger;
            setAttributes();
            addEventListener();
        }

        /// <summary>
        /// Only swaps the cloud target; passing null makes CloudTrace fall back to its warning on
        /// the main log.
        /// </summary>
        public static void setCloudLogger(ILog logger)
        {
            cloudLog = logger;
        }
        private static void addEventListener()
        {
            // The cast holds for loggers from LogManager, which wrap an ILogger that knows its
            // repository; an ILog without that wrapper makes this cast throw.
            log4net.Repository.ILoggerRepository logRepository = ((log4net.Core.ILoggerWrapper)log).Logger.Repository;

            // Removing the handler before adding it keeps a single subscription when setLogger is
            // called again with a logger from the same repository.
            logRepository.ConfigurationChanged -= new log4net.Repository.LoggerRepositoryConfigurationChangedEventHandler(OnConfigurationChanged);
            logRepository.ConfigurationChanged += new log4net.Repository.LoggerRepositoryConfigurationChangedEventHandler(OnConfigurationChanged);
        }

        /// <summary>
        /// Writes the reload notice at Info under the new configuration, then refreshes the cached
        /// flags.
        /// </summary>
        public static void OnConfigurationChanged(object sender, EventArgs e)
        {
            log.Info("Logging Configuration was changed");
            setAttributes();
        }

        private static void setAttributes()
        {
            _isDebugEnabled = log.IsDebugEnabled;
            _isErrorEnabled = log.IsErrorEnabled;
            _isFatalEnabled = log.IsFatalEnabled;
            _isWarnEnabled = log.IsWarnEnabled;
            _isInfoEnabled = log.IsInfoEnabled;
        }
        #endregion

        #region Debug
        /// <summary>
        /// callerStackFramePlus skips extra frames when this is reached through a wrapper, so the
        /// name logged is the wrapper's caller; with 0 it is the method that called Debug. Nothing
        /// is built or logged unless debug is enabled.
        /// </summary>
        public static void Debug(string message, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                var callerName = GetCallerName(callerStackFramePlus, out var frameCount);
                DebugLog(LogIndentation.Indent + "> " + callerName + " : " + message);
            }
        }

        /// <summary>
        /// A null object is ignored.
        /// </summary>
        public static void Debug(object obj, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled && obj != null)
            {
                var callerName = GetCallerName(callerStackFramePlus, out var frameCount);
                DebugLog(LogIndentation.Indent + "> " + callerName + " : " + obj.ToString());
            }
        }
        public static void Debug(string message, Exception exception, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                var callerName = GetCallerName(callerStackFramePlus, out var frameCount);
                DebugLog(LogIndentation.Indent + "> " + callerName + " : " + message, exception);
            }
        }
        #endregion

        #region Trace
        /// <summary>
        /// The Enter line is written at the current indent, and the depth is pushed afterwards, so
        /// lines logged inside the traced method appear one level deeper. Only a matching TraceExit
        /// pops that depth again.
        /// </summary>
        public static void TraceEnter(int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                // frameCount comes from the full stack and not from the offset, so TraceEnter and
                // TraceExit called from the same method give the same depth, which Pop needs to
                // match them.
                var callerName = GetCallerName(callerStackFramePlus, out var frameCount);
                DebugLog(LogIndentation.Indent + "Enter -> " + callerName);
                LogIndentation.Push(frameCount);
            }
        }

        public static void TraceEnter(string message, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                var callerName = GetCallerName(callerStackFramePlus, out var frameCount);
                DebugLog(LogIndentation.Indent + "Enter -> + " + callerName + " : " + message);
                LogIndentation.Push(frameCount);
            }
        }

        public static void TraceExit(int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                var callerName = GetCallerName(callerStackFramePlus, out var frameCount);
                // Pop runs before the write, so the Exit line uses the same indent as its Enter
                // line.
                LogIndentation.Pop(frameCount);
                DebugLog(LogIndentation.Indent + "Exit <- " + callerName);
            }
        }

        public static void TraceExit(string message, int callerStackFramePlus = 0)
        {
            if (IsDebugEnabled)
            {
                var callerName = GetCallerName(callerStackFramePlus, out var frameCount);
                LogIndentation.Pop(frameCount);
                DebugLog(LogIndentation.Indent + "Exit <- " + callerName + " : " + message);
            }
        }
        #endregion

        #region DebugLog for new, no thread unsafe
        private static void DebugLog(string message)
        {
            log.Debug(message);
        }

        private static void DebugLog(string message, Exception ex)
        {
            log.Debug(message, ex);
        }

        /// <summary>
        /// frames[0] is this method and frames[1] the public Log method, so index 2 plus the offset
        /// is the caller. Example: a call from Foo.Bar through TraceEnter with offset 0 reads
        /// frames[2] and returns "Foo.Bar". When the stack is too short, or anything throws,
        /// "Unknown caller" is returned.
        /// </summary>
        private static string GetCallerName(int callerStackFramePlus, out int frameCount)
        {
            var callingMethod = "Unknown caller";
            frameCount = 0;
            try
            {
                var trace2 = new StackTrace(true);
                var frames = trace2.GetFrames();
                frameCount = trace2.FrameCount - 1;
                if (trace2.FrameCount > 2 + callerStackFramePlus)
                {
                    var frame = frames[2 + callerStackFramePlus];
                    callingMethod = frame.GetMethod().DeclaringType.Name + "." + frame.GetMethod().Name;
                }
            }
            catch { }

            return callingMethod;
        }
        #endregion

        #region Error
        /// <summary>
        /// The per-thread indent, and its lock, is only fetched when the cached level flag is on;
        /// log4net still decides on its own whether the line is written. Fatal, Info and Warn below
        /// follow the same pattern.
        /// </summary>
        public static void Error(string message)
        {
            string header = string.Empty;
            if (_isErrorEnabled)
            {
                header = LogIndentation.Indent;
            }
            log.Error(header + message);
        }

        public static void Error(string message, Exception exception)
        {
            string header = string.Empty;
            if (_isErrorEnabled)
            {
                header = LogIndentation.Indent;
            }
            log.Error(header + message, exception);
        }
        #endregion

        #region Fatal
        public static void Fatal(string message)
        {
            string header = string.Empty;
            if (_isFatalEnabled)
            {
                header = LogIndentation.Indent;
            }
            log.Fatal(header + message);
        }

        public static void Fatal(string message, Exception exception)
        {
            string header = string.Empty;
            if (_isFatalEnabled)
            {
                header = LogIndentation.Indent;
            }
            log.Fatal(header + message, exception);
        }
        #endregion

        #region Info
        public static void Info(string message)
        {
            string header = string.Empty;
            if (_isInfoEnabled)
            {
                header = LogIndentation.Indent;
            }
            log.Info(header + message);
        }

        public static void Info(string message, Exception exception)
        {
            string header = string.Empty;
            if (_isInfoEnabled)
            {
                header = LogIndentation.Indent;
            }
            log.Info(header + message, exception);
        }
        #endregion

        #region Warn
        public static void Warn(string message)
        {
            string header = string.Empty;
            if (_isWarnEnabled)
            {
                header = LogIndentation.Indent;
            }
            log.Warn(header + message);
        }

        public static void Warn(string message, Exception exception)
        {
            string header = string.Empty;
            if (_isWarnEnabled)
            {
                header = LogIndentation.Indent;
            }
            log.Warn(header + message, exception);
        }
        #endregion

        #region others
        /// <summary>
        /// Closes the log4net appenders through LogManager.Shutdown and ignores any error, so
        /// callers never get an exception from it.
        /// </summary>
        public static void Shutdown()
        {
            try
            {
                LogManager.Shutdown();
            }
            catch { /* no-op */ }
        }
        #endregion

        #region Publish
        /// <summary>
        /// Locking on the main logger object makes concurrent publications run one at a time. The
        /// Debug case adds one to the offset because this method is an extra frame between the
        /// caller and Debug, so the name logged is that of this method's caller. Values not listed
        /// are ignored, and any exception is swallowed.
        /// </summary>
        public static void PublishException(ExceptionType logType, Exception exception, object message, int callerStackFramePlus = 0)
        {
            try
            {
                lock (log)
                {
                    switch (logType)
                    {
                        case ExceptionType.Fatal:
                            Fatal(message?.ToString(), exception);
                            break;
                        case ExceptionType.Errors:
                            Error(message?.ToString(), exception);
                            break;
                        case ExceptionType.Warnings:
                            Warn(message?.ToString(), exception);
                            break;
                        case ExceptionType.Information:
                            Info(message?.ToString(), exception);
                            break;
                        case ExceptionType.Debug:
                            Debug(message?.ToString(), exception, callerStackFramePlus + 1);
                            break;
                    }
                }
            }
            catch { /* no-op */ }
        }
        #endregion

        /// <summary>
        /// When a cloud logger exists, the message goes to it and is mirrored to the main log at
        /// the same level with a [Cloud] prefix. Levels other than the four handled write nothing.
        /// Without a cloud logger, only a Warn line on the main log is written, carrying the
        /// intended level.
        /// </summary>
        internal static void CloudTrace(log4net.Core.Level level, string message)
        {
            if (cloudLog == null)
            {
                log.Warn($"cloud logging is disabled - (original cloud trace) [{level}] {message}");
            }
            else
            {
                if (level == log4net.Core.Level.Fatal)
                {
                    cloudLog.Fatal(message);
                    log.Fatal("[Cloud] " + message);
                }
                else if (level == log4net.Core.Level.Error)
                {
                    cloudLog.Error(message);
                    log.Error("[Cloud] " + message);
                }
                else if (level == log4net.Core.Level.Warn)
                {
                    cloudLog.Warn(message);
                    log.Warn("[Cloud] " + message);
                }
                else if (level == log4net.Core.Level.Info)
                {
                    cloudLog.Info(message);
                    log.Info("[Cloud] " + message);
                }
            }
        }

        /// <summary>
        /// Routes the message the same way as the overload above, and passes the exception to every
        /// logger call, the fallback warning included.
        /// </summary>
        internal static void CloudTrace(log4net.Core.Level level, string message, Exception exception)
        {
            if (cloudLog == null)
            {
                log.Warn($"[Cloud] cloud logging is disabled - (original cloud trace) [{level}] {message}", exception);
            }
            else
            {
                if (level == log4net.Core.Level.Fatal)
                {
                    cloudLog.Fatal(message, exception);
                    log.Fatal("[Cloud] " + message, exception);
                }
                else if (level == log4net.Core.Level.Error)
                {
                    cloudLog.Error(message, exception);
                    log.Error("[Cloud] " + message, exception);
                }
                else if (level == log4net.Core.Level.Warn)
                {
                    cloudLog.Warn(message, exception);
                    log.Warn("[Cloud] " + message, exception);
                }
                else if (level == log4net.Core.Level.Info)
                {
                    cloudLog.Info(message, exception);
                    log.Info("[Cloud] " + message, exception);
                }
            }
        }
    }
}
