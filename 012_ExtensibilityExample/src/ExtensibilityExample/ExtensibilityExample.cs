using System;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

using NetDocuments.Client.COM;
using NetDocuments.Client.COM.Interfaces;

using ExtensibilityExample.Helpers;

namespace ExtensibilityExample
{
    namespace ExtensibilityImplementation
    {
        /// <summary>
        /// Class receives and handles events from the document dialog engine
        /// </summary>
        public class DocumentOpenDialogEventsSubscriber
        {
            /// <summary>
            /// COM object
            /// </summary>
            private object comObject;
            /// <summary>
            /// Event area events delimiter text
            /// </summary>
            private const string EVENT_SEPARATOR = "----------------------------------------------------------------------------";

            /// <summary>
            /// Public events that may be attached to for data display in event area
            /// </summary>
            public event Action<string> EventAreaDataChanged;

            /// <summary>
            /// Raises EventAreaDataChanged event
            /// </summary>
            /// <param name="data">Event data</param>
            private void RaiseEventAreaDataChanged(string data)
            {
                // Check if delegates are set
                if (EventAreaDataChanged != null)
                {
                    // Runs on whichever thread raises the COM event; subscribers that touch
                    // controls must marshal to the UI thread themselves.
                    EventAreaDataChanged(data);
                }
            }

            /// <summary>
            /// Constructor - initializes events subscribers
            /// </summary>
            public DocumentOpenDialogEventsSubscriber(object comObject)
            {
                // Events are attached through dynamic so they bind by name on the COM object at
                // run time; binding fails there, not at compile time, if an event is absent.
                this.comObject = comObject;
                ((dynamic)comObject).OpenResultEvent += new Action<object, IProcessDocumentEventArg>(OpenResultEvent);
                ((dynamic)comObject).SelectResultEvent += new Action<object, ISelectEventArg>(SelectResultEvent);
            }

            /// <summary>
            /// Handles open document result event
            /// </summary>
            /// <param name="sender">Event sender</param>
            /// <param name="arg">Open result event arguments</param>
            private void OpenResultEvent(object sender, IProcessDocumentEventArg arg)
            {
                // Each entry is built whole and raised once, so subscribers receive a complete
                // block per event.
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("NdOpenResultEvent");
                // The raw result is cast to ExtensibilityResult so the text shows the enum name,
                // or the number when it has no matching name.
                sb.AppendLine(String.Format("Result - {0}", (ExtensibilityResult)arg.Result));
                sb.AppendLine(String.Format("FilePath - {0}", arg.FilePath));
                // DocumentInfo is dereferenced directly, so an event without document info throws
                // inside this handler.
                sb.AppendLine(arg.DocumentInfo.InfoToString());
                // The separator ends each entry so successive events stay apart in the event area.
                sb.AppendLine(EVENT_SEPARATOR);

                RaiseEventAreaDataChanged(sb.ToString());
            }

            /// <summary>
            /// Handles select result event
            /// </summary>
            /// <param name="sender">Event sender</param>
            /// <param name="arg">Select result event arguments</param>
            private void SelectResultEvent(object sender, ISelectEventArg arg)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("SelectResultEvent");
                sb.AppendLine(String.Format("Result - {0}", (ExtensibilityResult)arg.Result));
                // The collection is formatted as one text block through the helper extension.
                sb.AppendLine(String.Format("SelectedDocuments - {0}", arg.SelectedDocuments.InfoCollectionToString()));
                sb.AppendLine(EVENT_SEPARATOR);
                
                RaiseEventAreaDataChanged(sb.ToString());
            }

        }

        /// <summary>
        /// Class sends commands to the document dialog engine
        /// </summary>
        public class DocumentOpenDialogMethodsExcecutor
        {
            private IDocumentOpenDialog documentOpenDialog;
            private object comObject;

            /// <summary>
            /// Error message title for message box displayed in case of extensibility method error
            /// </summary>
            private const string EXTENSIBILITY_ERROR_MESSAGE_TITLE = "Extensibility error";

            /// <summary>
            /// Constructor - initializes member variables
            /// </summary>
            public DocumentOpenDialogMethodsExcecutor(object documentOpenCom)
            {
                comObject = documentOpenCom;
                // The COM object is cast through dynamic so the runtime binder resolves the
                // interface cast on the COM object; the raw object is kept as well for attaching
                // events.
                this.documentOpenDialog = (IDocumentOpenDialog)(dynamic)documentOpenCom;

                ((dynamic)comObject).SelectResultEvent += new Action<object, ISelectEventArg>(SelectResultEvent);
            }

            /// <summary>
            /// Execute extensibility method
            /// </summary>
            /// <param name="executeAction">Action to be executed</param>
            private void ExecuteExtensibilityMethod(Action executeAction)
            {
                try
                { 
                    // Every dialog call runs through here, so any exception becomes an error
                    // message box and never reaches the caller; callers cannot tell from the
                    // return whether the request was sent.
                    executeAction.Invoke();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, EXTENSIBILITY_ERROR_MESSAGE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (selectReadyEvent != null) selectReadyEvent.Set();
                }
            }

            /// <summary>
            /// Send set authorization settings request
            /// </summary>
            /// <param name="context">Authorization settings for the dialog</param>
            public void SendSetAuthorizationContext(IAuthorizationContext context)
            {
                // Errors from the engine are reported by message box rather than thrown.
                ExecuteExtensibilityMethod(() => documentOpenDialog.SetAuthorizationContext(context));
            }

            /// <summary>
            /// Send open menu request
            /// </summary>
            /// <param name="navigationPath">Cabinet:Workspace path used for initial displaying</param>
            /// <param name="fileTypes">Input parameter that contains file types string. 
            ///                         Must be in MS file filter format (for example: “ Microsoft Office Files | *.doc;*.xls”).</param>
            /// <param name="showBrowseLocal">If true displays "Browse local" option</param>
            /// <param name="allowMultiSelection">If true allow to select more then one item in open menu</param>
            /// <param name="parentWindowHandle">Index of the parent window above which the dialog window will be displayed</param>
            public void SendOpenRequest(string navigationPath, string fileTypes, bool showBrowseLocal, bool allowMultiSelection, int? parentWindowHandle)
            {
                // The two trailing flags are passed as true and false to every open request and
                // are not exposed to callers.
                ExecuteExtensibilityMethod(() => documentOpenDialog.Open(navigationPath, fileTypes, showBrowseLocal, allowMultiSelection, parentWindowHandle, true, false));
            }

            /// <summary>
            /// Send select menu request
            /// </summary>
            /// <param name="dialogTitle">Displayed dialog window title</param>
            /// <param name="selectButtonCaption">Select button caption</param>
            /// <param name="fileTypes">Input parameter that contains file types string. 
            ///                         Must be in MS file filter format (for example: “ Microsoft Office Files | *.doc;*.xls”).</param>
            /// <param name="supportMultiSelection">If true allow to select more then one item in open menu</param>
            /// <param name="parentWindowHandle">Index of the parent window above which the dialog window will be displayed</param>
            public void SendSelectRequest(string dialogTitle, string selectButtonCaption, string fileTypes, bool supportMultiSelection, int? parentWindowHandle)
            {
                // Uses the same fixed trailing flags as the open request.
                ExecuteExtensibilityMethod(() => documentOpenDialog.Select(dialogTitle, selectButtonCaption, fileTypes, supportMultiSelection, parentWindowHandle, true, false));
            }

            private ManualResetEvent selectReadyEvent;
            private ISelectEventArg selectRes;
            
            /// <summary>
            /// Handles select result event in synch mode
            /// </summary>
            /// <param name="sender">Event sender</param>
            /// <param name="arg">Select result event arguments</param>
            private void SelectResultEvent(object sender, ISelectEventArg arg)
            {
                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Verbose, ElveRex.NetDocs.LogID, "SelectResultEvent in");

                // Stored before the event is set, so SyncSelect reads this argument as soon as the
                // wait is released.
                selectRes = arg;

                // Kept only for the trace line below.
                ExtensibilityResult tmpRes = arg.Result.Result();

                // Null whenever no SyncSelect call is waiting; the asynchronous SendSelectRequest
                // path reaches here with nothing to signal.
                if (selectReadyEvent != null) selectReadyEvent.Set();

                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Verbose, ElveRex.NetDocs.LogID, "SelectResultEvent out, result: " + tmpRes.ToString());
            }


            /// <summary>
            /// Send select menu request in synch mode
            /// </summary>
            /// <param name="dialogTitle">Displayed dialog window title</param>
            /// <param name="selectButtonCaption">Select button caption</param>
            /// <param name="fileTypes">Input parameter that contains file types string. 
            ///                         Must be in MS file filter format (for example: “ Microsoft Office Files | *.doc;*.xls”).</param>
            /// <param name="supportMultiSelection">If true allow to select more then one item in open menu</param>
            /// <param name="parentWindowHandle">Index of the parent window above which the dialog window will be displayed</param>
            public void SyncSelect(string dialogTitle, string selectButtonCaption, string fileTypes, bool supportMultiSelection, int? parentWindowHandle, out ISelectEventArg result)
            {
                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Verbose, ElveRex.NetDocs.LogID, "SyncSelect in");

                // Cleared first so a result left from an earlier select is never returned; if the
                // wait ends without the handler running, result comes back null.
                selectRes = null;
                // A fresh unsignaled event is created before the request is sent, so a result
                // raised while the dialog is still being opened can already find it and set it
                // rather than being lost.
                selectReadyEvent = new ManualResetEvent(false);
                SendSelectRequest(dialogTitle, selectButtonCaption, fileTypes, supportMultiSelection, parentWindowHandle);
                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Verbose, ElveRex.NetDocs.LogID, "SendSelectRequest called");
                // Blocks until SelectResultEvent sets selectReadyEvent; if the dialog never raises
                // the event, this call does not return, and if Select throws, the error box is
                // shown and the wait is released with a null result.
                Waiter.Wait(selectReadyEvent);
                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Verbose, ElveRex.NetDocs.LogID, "WaitAndSleep returned");
                result = selectRes;
                // Dropped after the wait so later select results raised outside SyncSelect only
                // store selectRes and signal nothing.
                selectReadyEvent = null;

                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Verbose, ElveRex.NetDocs.LogID, "SyncSelect out");
            }
        }
    }
}
