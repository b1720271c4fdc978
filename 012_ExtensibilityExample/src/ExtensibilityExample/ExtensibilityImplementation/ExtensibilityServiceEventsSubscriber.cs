/*
 * Turns the document events raised by a late-bound COM object into readable text records and hands
 * them to whoever listens on EventAreaDataChanged. The constructor attaches one private handler to
 * each event through dynamic dispatch. Each handler starts its record with the event name and
 * prints the numeric Result as ExtensibilityResult. It then adds that event's own fields and ends
 * with the separator line. PushEvent sends caller-supplied text down the same path, so every entry
 * in the listener's log is delimited the same way.
 */
extern alias NDExtensibility;
using NDExtensibility::NetDocuments.Client.COM.Interfaces;
using System;
using System.Text;
using ExtensibilityExample.Helpers;
using NetDocuments.Client.COM;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    public class ExtensibilityServiceEventsSubscriber
    {
        /// <summary>
        /// Keeps the event source that was passed to the constructor.
        /// </summary>
        private Object comObject = null;
        /// <summary>
        /// Appended after every record, including PushEvent text, so consecutive entries stay
        /// visually separated in the listener's output.
        /// </summary>
        private const string EVENT_SEPARATOR = "----------------------------------------------------------------------------";

        /// <summary>
        /// Subscribers receive finished records in which every line already ends with a newline
        /// from AppendLine, so the text can be appended directly.
        /// </summary>
        public event Action<string> EventAreaDataChanged;

        /// <summary>
        /// Because the parameter is dynamic, each += is bound at run time. If the object lacks one
        /// of these events, the binder throws at that line and the constructor fails, while the
        /// subscriptions made before it stay attached.
        /// </summary>
        public ExtensibilityServiceEventsSubscriber(dynamic comObject)
        {
            this.comObject = comObject;

            // Subsctibing events
            comObject.SaveResultEvent += new Action<Object, ISaveEventArg>(SaveResultEvent);
            comObject.CheckInResultEvent += new Action<Object, ICheckInEventArg>(CheckInResultEvent);
            comObject.CheckOutResultEvent += new Action<Object, IProcessDocumentEventArg>(CheckOutResultEvent);
            comObject.DownloadResultEvent += new Action<Object, IDownloadEventArg>(DownloadResultEvent);
            comObject.DocumentImportedEvent += new Action<Object, IDocumentImportedEventArg>(DocumentImportedEvent);
            comObject.DocumentsImportFinishedEvent += new Action<Object, IDocumentsImportFinishedEventArg>(DocumentsImportFinishedEvent);
            comObject.EditProfileResultEvent += new Action<Object, IEditProfileEventArg>(EditProfileResultEvent);
        }

        /// <summary>
        /// The null check keeps records produced while nobody listens from throwing
        /// NullReferenceException; such records are simply dropped.
        /// </summary>
        private void RaiseEventAreaDataChanged(string data)
        {
            if (EventAreaDataChanged != null)
                EventAreaDataChanged(data);
        }

        /// <summary>
        /// Example: PushEvent("Connected") raises "Connected", a newline, the separator and another
        /// newline.
        /// </summary>
        public void PushEvent(string data)
        {
            StringBuilder dataStringBuilder = new StringBuilder();
            dataStringBuilder.AppendLine(data);
            dataStringBuilder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(dataStringBuilder.ToString());
        }

        private void SaveResultEvent(Object sender, ISaveEventArg arg)
        {
            StringBuilder dataStringBuilder = new StringBuilder();
            dataStringBuilder.AppendLine("NdSaveResultEvent");
            // Casting to ExtensibilityResult prints the enum member's name instead of the number;
            // a value with no matching member prints as its number.
            dataStringBuilder.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            dataStringBuilder.AppendLine(string.Format("OriginalFileName - {0}", arg.OriginalFileName));
            dataStringBuilder.AppendLine(string.Format("SavedFileName - {0}", arg.SavedFileName));
            // The document details come from the InfoToString helper and are added with a single
            // AppendLine, so they are followed by their own newline.
            dataStringBuilder.AppendLine(arg.DocumentInfo.InfoToString());
            dataStringBuilder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(dataStringBuilder.ToString());
        }

        private void CheckInResultEvent(Object sender, ICheckInEventArg arg)
        {
            StringBuilder dataStringBuilder = new StringBuilder();
            dataStringBuilder.AppendLine("NdCheckInResultEvent");
            // Check-in reports only the result, with no file or document details.
            dataStringBuilder.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            dataStringBuilder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(dataStringBuilder.ToString());
        }

        private void CheckOutResultEvent(Object sender, IProcessDocumentEventArg arg)
        {
            StringBuilder dataStringBuilder = new StringBuilder();
            dataStringBuilder.AppendLine("NdCheckOutResultEvent");
            dataStringBuilder.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            dataStringBuilder.AppendLine(string.Format("FilePath - {0}", arg.FilePath));
            dataStringBuilder.AppendLine(arg.DocumentInfo.InfoToString());
            dataStringBuilder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(dataStringBuilder.ToString());
        }

        private void DownloadResultEvent(Object sender, IDownloadEventArg arg)
        {
            StringBuilder dataStringBuilder = new StringBuilder();
            dataStringBuilder.AppendLine("DownloadResultEvent");
            dataStringBuilder.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            dataStringBuilder.AppendLine(string.Format("FilePath - {0}", arg.FilePath));
            dataStringBuilder.AppendLine(arg.DocumentInfo.InfoToString());
            dataStringBuilder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(dataStringBuilder.ToString());
        }

        private void DocumentImportedEvent(Object sender, IDocumentImportedEventArg arg)
        {
            StringBuilder dataStringBuilder = new StringBuilder();
            dataStringBuilder.AppendLine("DocumentImportedEvent");
            dataStringBuilder.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            dataStringBuilder.AppendLine(string.Format("LocalFileName - {0}", arg.LocalFileName));
            // The explicit ToString call means a null ImportRequest throws NullReferenceException
            // here, and then no record is raised for this event.
            dataStringBuilder.AppendLine(string.Format("ImportRequest - {0}", arg.ImportRequest.ToString()));
            dataStringBuilder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(dataStringBuilder.ToString());
        }

        private void DocumentsImportFinishedEvent(Object sender, IDocumentsImportFinishedEventArg arg)
        {
            StringBuilder dataStringBuilder = new StringBuilder();
            dataStringBuilder.AppendLine("DocumentsImportFinishedEvent");
            dataStringBuilder.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            // ImportResult is passed straight to string.Format, so a null value prints as empty
            // text instead of throwing.
            dataStringBuilder.AppendLine(string.Format("ImportRequests - {0}", arg.ImportResult));
            dataStringBuilder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(dataStringBuilder.ToString());
        }


        private void EditProfileResultEvent(Object sender, IEditProfileEventArg arg)
        {
            StringBuilder dataStringBuilder = new StringBuilder();
            dataStringBuilder.AppendLine("EditProfileResultEvent");
            dataStringBuilder.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            dataStringBuilder.AppendLine(string.Format("DocumentId - {0}", arg.DocumentId));
            // The attributes object is printed through string.Format, so the output depends on its
            // ToString, and a null prints as empty.
            dataStringBuilder.AppendLine(string.Format("Attributes - {0}", arg.ProfileAttributes));
            dataStringBuilder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(dataStringBuilder.ToString());
        }

    }
}
