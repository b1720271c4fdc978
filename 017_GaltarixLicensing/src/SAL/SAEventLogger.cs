using System;
using System.Diagnostics;

namespace Galtarix.SAL.Common
{
    /// <summary>
    /// Writes licensing messages to the Windows application event log.
    /// </summary>
    internal static class SAEventLogger
    {
        private const string EventSource = "Galtarix Licensing";

        public static void WriteToEventLog(string message, EventLogEntryType type)
        {
            try
            {
                EventLog.WriteEntry(EventSource, message, type);
            }
            catch (Exception)
            {
                // Without the right to write the event log the message stays in the trace only.
            }
        }
    }
}
