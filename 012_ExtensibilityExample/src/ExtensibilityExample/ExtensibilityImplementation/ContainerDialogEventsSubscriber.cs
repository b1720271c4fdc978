/*
 * Turns result events fired by a COM container dialog into readable text blocks. The constructor
 * attaches two handlers to the dialog object through dynamic binding. Each handler writes its
 * event argument fields one per line, ends the block with a separator, and passes the text to any
 * subscribers of EventAreaDataChanged.
 */
using NetDocuments.Client.COM;
using NetDocuments.Client.COM.Interfaces;

using System;
using System.Text;


namespace ExtensibilityExample.ExtensibilityImplementation
{
    //Example of container dialog event subscriber implementation.
    //Container dialog fires events of IContainerEvents coclass.
    public class ContainerDialogEventsSubscriber
    {
        //Object container dialog
        private object comObject;
        private const string EVENT_SEPARATOR = "----------------------------------------------------------------------------";

        /// <summary>
        /// Handlers are attached here, so events are caught only after construction, and nothing in
        /// this class detaches them again.
        /// </summary>
        public ContainerDialogEventsSubscriber(object comObject)
        {
            this.comObject = comObject;

            //IContainerEvents - event subscriber coclass
            ((dynamic)comObject).ContainerSelectionResultEvent += new Action<object, IContainerSelectionResultEventArg>(ContainerSelectionResultEvent);
            ((dynamic)comObject).AddFavoriteWorkspaceResultEvent += new Action<object, IAddFavoriteWorkspaceResultEventArg>(AddFavoriteWorkspaceResultEvent);
        }

        /// <summary>
        /// Carries one complete multi-line block per dialog event, already ending with the
        /// separator line.
        /// </summary>
        public event Action<string> EventAreaDataChanged;

        private void RaiseEventAreaDataChanged(string data)
        {
            // Because of this null check, an event that arrives before anyone subscribes is still
            // formatted and then dropped.
            if (EventAreaDataChanged != null)
            {
                EventAreaDataChanged(data);
            }
        }

        private void ContainerSelectionResultEvent(object sender, IContainerSelectionResultEventArg arg)
        {
            var eventResultStr = new StringBuilder();
            eventResultStr.AppendLine("ContainerSelectionResultEvent");
            // The raw result is cast to ExtensibilityResult so the enum member name is printed
            // rather than a bare number.
            eventResultStr.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            eventResultStr.AppendLine(string.Format("CabinetId - {0}", arg.CabinetId));
            eventResultStr.AppendLine(string.Format("ContainerId - {0}", arg.ContainerId));
            eventResultStr.AppendLine(string.Format("ContainerPath - {0}", arg.ContainerPath));
            eventResultStr.AppendLine(string.Format("ProfileAttributes - {0}", arg.ProfileAttributes));            
            // Closing every block with the separator keeps consecutive events apart when the
            // blocks are shown one after another.
            eventResultStr.AppendLine(EVENT_SEPARATOR);
            RaiseEventAreaDataChanged(eventResultStr.ToString());
        }

        /// <summary>
        /// Uses the same layout as the container selection handler, but with workspace fields.
        /// </summary>
        private void AddFavoriteWorkspaceResultEvent(object sender, IAddFavoriteWorkspaceResultEventArg arg)
        {
            var eventResultStr = new StringBuilder();
            eventResultStr.AppendLine("AddFavoriteWorkspaceResultEvent");
            eventResultStr.AppendLine(string.Format("Result - {0}", (ExtensibilityResult)arg.Result));
            eventResultStr.AppendLine(string.Format("WorkspaceId - {0}", arg.WorkspaceId));
            eventResultStr.AppendLine(string.Format("Attributes - {0}", arg.Attributes));
            eventResultStr.AppendLine(EVENT_SEPARATOR);
            RaiseEventAreaDataChanged(eventResultStr.ToString());
        }
    }
}
