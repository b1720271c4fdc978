using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.IO;

namespace DmsNetCommon
{
    /// <summary>
    /// We decorated the TraceSource for layout purposes (date/time, compiler stuff).
    /// </summary>
    public class TraceSource_decorated : TraceSource
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="TraceSource_decorated"/> class.
        /// </summary>
        /// <param name="name">A name used to identify the source. Typically, this is the name of the application, without the extension, that owns the trace source; for example, for an application named MyApp.exe, this parameter would be "MyApp".</param>
        public TraceSource_decorated(string name) : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceSource_decorated"/> class.
        /// </summary>
        /// <param name="name">A name used to identify the source. Typically, this is the name of the application, without the extension, that owns the trace source; for example, for an application named MyApp.exe, this parameter would be "MyApp".</param>
        /// <param name="level">The default source level to use if the application configuration file doesn't contain a source element for the name value. This typically has to be a value of the SourceLevels enumeration. However, because the SourceLevels enumeration has the Flags attribute, you can create a bitwise combination of any of its member values.  Typically the application is the Addin itself, so we need a map from config to the log levels - see DNLLogging.cs for reference.</param>   
        public TraceSource_decorated(string name, SourceLevels level) : base(name, level)
        {
        }

        /// <summary>
        /// Traces the data.
        /// </summary>
        /// <param name="eventType">The event type.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="data">The data.</param>
        /// <param name="file">The file.</param>
        /// <param name="member">The member.</param>
        /// <param name="line">The line.</param>
        public new void TraceData(TraceEventType eventType, int id, object[] data, 
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            base.TraceData(eventType, id, DateTime.Now + " " + Path.GetFileName(file) + "(" + line + ") " + (data == null ? "" : string.Join(", ", data)));
        }

        /// <summary>
        /// Traces the data.
        /// </summary>
        /// <param name="eventType">The event type.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="data">The data.</param>
        /// <param name="file">The file.</param>
        /// <param name="member">The member.</param>
        /// <param name="line">The line.</param>
        public new void TraceData(TraceEventType eventType, int id, object data,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // These members hide the base ones with new. A call through a TraceSource-typed
            // reference gets no prefix.
            base.TraceData(eventType, id, DateTime.Now + " " + Path.GetFileName(file) + "(" + line + ") " + data);
        }

        /// <summary>
        /// Traces the data.
        /// </summary>
        /// <param name="eventType">The event type.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="message">The message.</param>
        /// <param name="file">The file.</param>
        /// <param name="member">The member.</param>
        /// <param name="line">The line.</param>
        public void TraceEvent(TraceEventType eventType, int id, string message,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // Routed through TraceData, so listeners receive it as data, not as a formatted event.
            base.TraceData(eventType, id, DateTime.Now + " " + Path.GetFileName(file) + "(" + line + ") " + message);
        }

        /// <summary>
        /// Traces the information.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="file">The file.</param>
        /// <param name="member">The member.</param>
        /// <param name="line">The line.</param>
        public new void TraceInformation(string message,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // The caller file and line are filled in by the compiler at the call site, for example
            // "Main.cs(42) ".
            base.TraceInformation(DateTime.Now + " " + Path.GetFileName(file) + "(" + line + ") " + message);
        }

        /// <summary>
        /// Traces the transfer.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="message">The message.</param>
        /// <param name="relatedActivityId">The related activity identifier.</param>
        /// <param name="file">The file.</param>
        /// <param name="member">The member.</param>
        /// <param name="line">The line.</param>
        public new void TraceTransfer(int id, string message, Guid relatedActivityId, 
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            // The prefix goes into the message, and the activity id is passed through unchanged.
            base.TraceTransfer(id, DateTime.Now + " " + Path.GetFileName(file) + "(" + line + ") " + message, relatedActivityId);
        }
    }
}
