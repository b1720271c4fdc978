/*
 * Writes trace output to the log file that LogHelper names for the source. Each entry carries
 * LogId as its event id, which is 0 unless the three-argument constructor is used.
 */
using DmsNetCommon;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

namespace GoogleDrive.Tracer
{
    public class TraceSourceDecorated : TraceSource_decorated
    {
        private int LogId { get; set; }

        /// <summary>
        /// Wraps the process-wide Trace.AutoFlush, so setting it affects every trace listener, not
        /// just this source. The constructor turns it on.
        /// </summary>
        public bool AutoFlush {
			get { return Trace.AutoFlush; }
			set { Trace.AutoFlush = value; }
		}

        public TraceSourceDecorated(string name, SourceLevels level) : base(name, level) {
            AutoFlush = true;
            string logfile = LogHelper.LogFile(name, null);

            if (!string.IsNullOrEmpty(logfile)) {
                Listeners.Add(new TextWriterTraceListener(logfile));
            }
        }

        public TraceSourceDecorated(string name, SourceLevels level, int logId) : this(name, level) {
            LogId = logId;
        }

        public void TraceData(TraceEventType eventType, object data, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) {
            base.TraceData(eventType, LogId, data);
        }

        /// <summary>
        /// Joins data and each list item with ", ", writing null items as "null". Example: data "x"
        /// with [1, null] gives "x, 1, null".
        /// </summary>
        public void TraceData(TraceEventType eventType, object data, object[] datalist, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) {
            StringBuilder sb = new StringBuilder();
            sb.Append(Convert.ToString(data));

            if (datalist != null) {
                foreach (object item in datalist) {
                    if (sb.Length > 0) sb.Append(", ");
                    sb.Append(item == null ? "null" : Convert.ToString(item));
                }
            }

            base.TraceData(eventType, LogId, (object)sb.ToString());
        }

        /// <summary>
        /// The message is written through TraceData, not TraceEvent, using the same LogId.
        /// </summary>
        public void TraceEvent(TraceEventType eventType, string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) {
            base.TraceData(eventType, LogId, (object)message);
        }
    }
}
