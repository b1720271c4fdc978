/*
 * Turns profile selection results raised by a COM dialog object into readable text and republishes
 * that text through EventAreaDataChanged. The constructor subscribes the handler, and each
 * incoming event is formatted as a multi-line block ending with a separator line.
 */
using DmsNetCommon;
using NetDocuments.Client.COM;
using NetDocuments.Client.COM.Interfaces;
using System;
using System.Text;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    public class ProfileAttributesDialogEventsSubscriber
    {
        private object comObject;

        private const string EVENT_SEPARATOR = "----------------------------------------------------------------------------";

        public event Action<string> EventAreaDataChanged;

        public ProfileAttributesDialogEventsSubscriber(dynamic comObject)
        {
            this.comObject = comObject;

            comObject.ProfileSelectionResultEvent += new Action<object, IProfileSelectionEventArg>(ProfileSelectionResultEvent);
        }
        private void RaiseEventAreaDataChanged(string data)
        {
            // With no subscribers attached, the text is simply dropped.
            EventAreaDataChanged?.Invoke(data);
        }

        private void ProfileSelectionResultEvent(object sender, IProfileSelectionEventArg arg)
        {
            var log = new StringBuilder();

            log.AppendLine("ProfileSelectionResultEvent");
            // Result is cast to ExtensibilityResult only for display; a value outside that enum
            // prints as its number.
            log.AppendLine($"Result - {(ExtensibilityResult)arg.Result}");
            log.AppendLine($"Attributes - {arg.ProfileAttributes}");

            log.AppendLine(EVENT_SEPARATOR);

            RaiseEventAreaDataChanged(log.ToString());
        }
    }

}
