using ExtensibilityExample.Helpers;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    /// <summary>
    /// Turns each save-as result reported by the COM dialog into readable text and hands it to
    /// EventAreaDataChanged listeners.
    /// </summary>
    public class DocumentSaveDialogEventsSubscriber
    {
        #region Private Fields
        private object comObject;
        private const string EVENT_SEPARATOR = "----------------------------------------------------------------------------";
        #endregion

        #region Constructors

        /// <summary>
        /// Will subscribe to passed ISaveDialogEvents events
        /// </summary>
        /// <param name="comObject">Interface reffering ISaveDialogEvents</param>
        public DocumentSaveDialogEventsSubscriber(object comObject)
        {
            this.comObject = comObject;
            //SaveAs events
            (comObject as dynamic).SaveAsResultEvent += new System.
            Action<object, NetDocuments.Client.COM.Interfaces.ISaveEventArg>(SaveAsResultEvent);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Will be called when SaveAsResult event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="arg">Information about save as process</param>
        private void SaveAsResultEvent(object sender, NetDocuments.Client.COM.Interfaces.ISaveEventArg arg)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("NdSaveAsResultEvent");
            // The raw result is cast to ExtensibilityResult so the enum name is printed rather
            // than its number.
            sb.AppendLine(string.Format("Result - {0}", (NetDocuments.Client.COM.ExtensibilityResult)arg.Result));
            sb.AppendLine(string.Format("OriginalFileName - {0}", arg.OriginalFileName));
            sb.AppendLine(string.Format("SavedFileName - {0}", arg.SavedFileName));
            sb.AppendLine(arg.DocumentInfo.InfoToString());
            // The separator ends each block, so consecutive events stay apart when appended to one
            // text area.
            sb.AppendLine(EVENT_SEPARATOR);
            RaiseEventAreaDataChanged(sb.ToString());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Raise EventAreaDataChanged event
        /// </summary>
        private void RaiseEventAreaDataChanged(string data)
        {
            // Without subscribers the text is dropped; checking for null avoids invoking a null
            // delegate.
            if (EventAreaDataChanged != null)
            {
                EventAreaDataChanged(data);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Will be raised when event area data will be changed
        /// </summary>
        public event System.Action<string> EventAreaDataChanged;

        #endregion
    }
}
