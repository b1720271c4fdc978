using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Diagnostics;


namespace obraVan.Logging
{
	internal static class Log
	{
        /// <summary>
        /// Sets the tag written on each line. INFO is also the fallback in LogLevel.
        /// </summary>
        enum LOGLEVEL { INFO, WARNING, ERROR };

        /// <summary>
        /// One lock for all writers and for Clean, so appends never interleave with each other or
        /// run while the file is being deleted.
        /// </summary>
        static readonly object _loglocker = new object();

		//
        //	the used log file
        static readonly string LogFileName = Path.Combine(Path.GetTempPath(), string.Format("{0}.log", Assembly.GetExecutingAssembly().GetName().Name));

		//
		//	returns log types as string representation
		//		ERROR		-E-
		//		INFO		-I-
		//		WARNING		-W-
        static private string LogLevel(LOGLEVEL level)
        {
            switch (level)
            {
                case LOGLEVEL.ERROR: return "-E-";
                case LOGLEVEL.WARNING: return "-W-";
            }

            return "-I-";
        }

		//--------------------------------------------------------------------------------
		/// <summary>
		/// Create information log entry.
		/// </summary>
		//--------------------------------------------------------------------------------
		public static void WriteInfo(string format, params object[] args)
        {
            WriteLine(LOGLEVEL.INFO, string.Format(format, args));
        }
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Create error log entry.
		/// </summary>
		//--------------------------------------------------------------------------------
		public static void WriteError(Exception ex)
        {
            // Line breaks are replaced with spaces so each entry stays on one log line. A null
            // Source is written as an empty string.
            WriteError("Exception source: '{0}'. Exception message: '{1}'. Inner Exception: '{2}'",
                (ex.Source ?? "").Replace("\r", " ").Replace("\n", " "),
                ex.Message.Replace("\r", " ").Replace("\n", " "),
                ex.InnerException == null ? "" : ex.InnerException.Message.Replace("\r", " ").Replace("\n", " "));
        }
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Create error log entry.
		/// </summary>
		//--------------------------------------------------------------------------------
		public static void WriteError(string format, params object[] args)
        {
            WriteLine(LOGLEVEL.ERROR, string.Format(format, args));
        }
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Create warning log entry.
		/// </summary>
		//--------------------------------------------------------------------------------
		public static void WriteWarning(string format, params object[] args)
        {
            WriteLine(LOGLEVEL.WARNING, string.Format(format, args));
        }
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Write log to file and to debug output.
		/// </summary>
		//--------------------------------------------------------------------------------
		static void WriteLine(LOGLEVEL level, string message)
        {
            // Ensure only one thread can write to log file
            lock (_loglocker)
            {
                try
                {
                    // The thread id is padded to 10 characters so entries from different threads
                    // line up in columns.
                    int tid = Thread.CurrentThread.ManagedThreadId;

                    // The file is opened and closed for each entry, so nothing is held open
                    // between writes and Clean can delete it.
                    using (StreamWriter w = File.AppendText(LogFileName))
                    {
                        // Uses a 12-hour "hh" clock with no AM/PM marker, so morning and afternoon
                        // times look the same.
                        string logEntry = string.Format("{0}> {1} {2}: {3} {4}", string.Format("{0}", tid).PadRight(10), DateTime.Now.ToShortDateString(), DateTime.Now.ToString("hh:mm:ss.fff"), LogLevel(level), message);
                        w.WriteLine(logEntry);
                        w.Flush();

                        // Sent to trace output as well, so the entry is visible in a debugger even
                        // if the file cannot be written.
                        Trace.WriteLine(logEntry);
                    }
                }
                catch
                {
                }
            }
        }
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Delete log file.
		/// </summary>
		//--------------------------------------------------------------------------------
		public static void Clean()
        {
			//
			//	is exclusive, holds the thread here
            lock (_loglocker)
            {
                // Takes the same lock as WriteLine, so a delete cannot happen partway through an
                // append.
                if (File.Exists(LogFileName))
                {
                    File.Delete(LogFileName);
                }
            }
        }
	}
}
