using System;
using System.Text;
using NetDocuments.Client.COM;
using NetDocuments.Client.COM.Interfaces;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    /// <summary>
    /// Class explicitly describing EditProfile dialog events subscription inside this library.
    /// For simplicity, standard .Net event mechanism is used here.
    /// </summary>
    public class EditProfileDialogEventsSubscriber
    {
        /// <summary>
        /// Holds the COM object the event handler is attached to, so the subscription lives as long
        /// as this subscriber.
        /// </summary>
        private object comObject;
        private const string EVENT_SEPARATOR = "----------------------------------------------------------------------------";

        public EditProfileDialogEventsSubscriber(object comObject)
        {
            this.comObject = comObject;
			// Subscribing to the IEditProfileDialog events for the further receiption. NetDocuments DMS Client Application will send EditProfile dialog events to the appropriate methods in this library.
            ((dynamic)comObject).EditProfileResultEvent += new Action<object, IEditProfileEventArg>(EditProfileResultEvent);
        }

        /// <summary>
        /// Event for event receiption layer responsible for VisualStudio GUI update 
        /// </summary>
        public event Action< string> EventAreaDataChanged;

        private void RaiseEventAreaDataChanged(string data)
        {
            // With no UI listener attached the formatted text is dropped rather than raising a
            // null delegate.
            if (EventAreaDataChanged != null)
            {
                EventAreaDataChanged(data);
            }
        }
        
		/// <summary>
        /// Receiption method of EditProfile dialog's done operation event
        /// </summary>
        private void EditProfileResultEvent(object sender, IEditProfileEventArg arg)
        {
            // Produces one text block per event: a title line, result, document id, attributes,
            // then the separator so blocks stay apart in the event area.
            var builder = new StringBuilder();
            builder.AppendLine("EditProfileResultEvent");
            builder.AppendLine(string.Format("Result - {0}", arg.Result));
            builder.AppendLine(string.Format("DocumentId - {0}", arg.DocumentId));
            // Attributes are written through their string conversion, so a collection object may
            // show only its type name.
            builder.AppendLine(string.Format("Attributes - {0}", arg.ProfileAttributes));
            builder.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(builder.ToString());
        }
    }
}
