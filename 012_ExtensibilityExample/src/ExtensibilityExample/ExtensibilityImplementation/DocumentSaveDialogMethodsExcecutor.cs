/*
 * Wraps a COM save-dialog object, forwarding requests to it and offering a wait-for-result form of
 * SaveAs. The constructor views the object as IDocumentSaveDialog for calls and subscribes to its
 * SaveTargetSelectedEvent and SaveAsResultEvent through dynamic. SyncSaveAs stores a document id
 * and content path in fields, sends the request, waits on a ManualResetEvent that
 * SaveAsResultEvent signals after storing the result, then clears the fields and returns that
 * result. SaveTargetSelectedEvent reads those fields to decide which file to copy to the chosen
 * destination, and it calls a native plug-in export when copying the content file raises an
 * IOException. Request errors are shown in a message box, while copy-handler errors are only
 * logged.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Threading;
using NetDocuments.Client.COM.Interfaces;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    public class DocumentSaveDialogMethodsExcecutor
    {
        #region Const

        /// <summary>
        /// Caption of the message box that ExecuteExtensibilityMethod shows when a request throws.
        /// </summary>
        private const string EXTENSIBILITY_ERROR_MESSAGE_TITLE = "Extensibility error";

        #endregion

        #region Private Fields

        private IDocumentSaveDialog documentSaveDialog;
        private object comObject;
        /// <summary>
        /// Set only for the length of SyncSaveAs. When null or empty, SaveTargetSelectedEvent
        /// copies the dialog's source file instead.
        /// </summary>
        private string contentFilePath;
        /// <summary>
        /// Also set only during SyncSaveAs. The native fallback in SaveTargetSelectedEvent runs
        /// only when this is non-empty.
        /// </summary>
        private string docId;

        /// <summary>
        /// Written by every SaveAsResultEvent, including events that arrive outside SyncSaveAs, so
        /// it can hold a result from an earlier save until SyncSaveAs resets it.
        /// </summary>
        private ISaveEventArg saveResult;
        /// <summary>
        /// Non-null only while SyncSaveAs is waiting. A result event that arrives at any other time
        /// stores its argument but signals nothing.
        /// </summary>
        private ManualResetEvent saveAsEvent;

        #endregion

        /// <summary>
        /// Native export in a plug-in library at a relative path, passed Unicode strings. Its int
        /// return value is only logged.
        /// </summary>
        [DllImport(@"../../Plug-ins/DMSConnector.zxt", 
            EntryPoint = "Exp_DMSConnector_Save_For_DocPrepare", 
            CharSet = CharSet.Unicode)]
        private static extern int Exp_DMSConnector_Save_For_DocPrepare(
            string connector, 
            string docId);

        #region Constructors

        /// <summary>
        /// Will attach event's handlers to ISaveDialog object's events
        /// </summary>
        /// <param name="documentSaveCom">Interface reffering to the ISaveDialogEvents object</param>
        public DocumentSaveDialogMethodsExcecutor(object documentSaveCom)
        {
            // The cast goes through dynamic so the runtime object's interfaces decide it. An
            // object without IDocumentSaveDialog makes the constructor throw before any event is
            // subscribed.
            documentSaveDialog = (IDocumentSaveDialog)(documentSaveCom as dynamic);
            comObject = documentSaveCom;
            (comObject as dynamic).SaveTargetSelectedEvent += new Action<object, ISaveTargetSelectedEventArg>(
                SaveTargetSelectedEvent);
            (comObject as dynamic).SaveAsResultEvent += new Action<object, ISaveEventArg>(SaveAsResultEvent);
        }

        #endregion

        #region Private Methods

        private void SaveTargetSelectedEvent(object sender, ISaveTargetSelectedEventArg arg)
        {
            try
            {
                if (!String.IsNullOrEmpty(contentFilePath))
                {
                    try
                    {
                        // The overwrite flag is true, so a file already at the destination is
                        // replaced by the content file.
                        File.Copy(contentFilePath, arg.DestinationFileName, true);
                    }
                    catch(IOException ex)
                    {
                        // Only an IOException leads to the native fallback. Any other copy failure
                        // goes to the outer catch and is just logged.
                        ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Warning, 
                            ElveRex.NetDocs.LogID,
                            "SaveTargetSelectedEvent() exception: {0} : {1}", 
                            ex.GetType(),
                            ex.Message ?? "<null>");

                        //
                        // invoke the plugin-side method
                        //
                        try
                        {

                            if (!String.IsNullOrEmpty(docId))
                            {
                                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Information,
                                    ElveRex.NetDocs.LogID,
                                    $"docId: {docId}");

                                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Information,
                                    ElveRex.NetDocs.LogID,
                                    "calling Exp_DMSConnector_Save_For_DocPrepare()...");

                                // When a main dispatcher is available, Invoke runs the native call
                                // synchronously on that dispatcher's thread, so ret is set before
                                // it is logged. Without a dispatcher, the call runs on the thread
                                // that raised the event.
                                Dispatcher mainDispatcher = ElveRex.NetDocs.MainDispatcher;
                                int ret = -100;

                                if(mainDispatcher != null)
                                {
                                    // Through Invoke(Delegate, object[]): Mono's WindowsBase has no Invoke(Action).
                                    mainDispatcher.Invoke((Action)(() => 
                                    {
                                        ret = Exp_DMSConnector_Save_For_DocPrepare("NetDocuments", docId);
                                    }), new object[0]);
                                }
                                else
                                {
                                    ret = Exp_DMSConnector_Save_For_DocPrepare("NetDocuments", docId);
                                }

                                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Information,
                                    ElveRex.NetDocs.LogID,
                                    "Exp_DMSConnector_Save_For_DocPrepare() result: " + ret);
                            }
                            else
                            {
                                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Information,
                                    ElveRex.NetDocs.LogID,
                                    "docId is null");
                            }
                        }
                        catch(Exception ex2)
                        {
                            ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Error, 
                                ElveRex.NetDocs.LogID,
                                "Exp_DMSConnector_Save_For_DocPrepare() exception: {0} : {1}", 
                                ex2.GetType(),
                                ex2.Message ?? "<null>");
                        }

                           
                    }
                }
                else
                {
                    // With no content path set, the dialog's own source file is copied to the
                    // destination it picked, overwriting any existing file.
                    File.Copy(arg.SourceFileName, arg.DestinationFileName, true);
                }

                
            }
            catch(Exception ex)
            {
                // Swallows every remaining exception, so no failure in this handler propagates
                // back to the COM object that raised the event.
                ElveRex.NetDocs.Log.TraceData(System.Diagnostics.TraceEventType.Error,  
                    ElveRex.NetDocs.LogID,
                    "SaveTargetSelectedEvent() exception: {0} : {1}",
                    ex.GetType(),
                    ex.Message ?? "<null>");
            }
        }

        /// <summary>
        /// Executes the action and displays message box with error information
        /// </summary>
        /// <param name="executeAction">Action to execute</param>
        private void ExecuteExtensibilityMethod(Action executeAction)
        {
            try
            {
                // Exceptions from the request are turned into an error message box here. Callers
                // therefore never see them, and SyncSaveAs goes on to wait even when SaveAs
                // failed.
                executeAction();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                    EXTENSIBILITY_ERROR_MESSAGE_TITLE,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void SaveAsResultEvent(object sender, ISaveEventArg e)
        {
            // The result is stored before Set so that SyncSaveAs, once released, returns this
            // argument.
            this.saveResult = e;
            if (saveAsEvent != null)
            {
                saveAsEvent.Set();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Send message to dms for set authorization context
        /// </summary>
        public void SendSetAuthorizationContext(IAuthorizationContext context)
        {
            ExecuteExtensibilityMethod(() => documentSaveDialog.SetAuthorizationContext(context));
        }

        /// <summary>
        /// Send message to dms for launch save
        /// </summary>
        public void SendSaveAsRequest(
            string fullFilePath,
            string supportedExtensions,
            string selectedExtension,
            string initialNavigationPath,
            string cabinetId,
            IProfileAttributesCollection attributes,
            string documentName,
            bool checkin,
            bool makeOfficial,
            string descr,
            Int32? parentWindowHandle,
            bool showBrowseLocal)
        {
            // The two extra true arguments are fixed here and cannot be changed by callers of this
            // method.
            ExecuteExtensibilityMethod(
                () =>
                    documentSaveDialog.SaveAs(fullFilePath, supportedExtensions, selectedExtension,
                        initialNavigationPath,
                        cabinetId, attributes, documentName, checkin, makeOfficial, descr, parentWindowHandle, true,
                        showBrowseLocal, true));
        }
        /// <summary>
        /// Send message to dms for launch save
        /// </summary>
        /// <returns>Result of the save as process</returns>
        public ISaveEventArg SyncSaveAs(
            string _docId,
            string content,
            string fullFilePath,
            string supportedExtensions,
            string selectedExtension,
            string initialNavigationPath,
            string cabinetId,
            IProfileAttributesCollection attributes,
            string documentName,
            bool checkin,
            bool makeOfficial,
            string descr,
            Int32? parentWindowHandle,
            bool showBrowseLocal)
        {
            // Cleared first so that a result left over from an earlier event is not returned for
            // this save.
            saveResult = null;
            // Created before the request is sent, so a result event raised while SaveAs is still
            // running can signal it.
            saveAsEvent = new ManualResetEvent(false);
            // Must be set before SendSaveAsRequest, because SaveTargetSelectedEvent reads it
            // during the save. For example, a non-empty content path makes the handler copy that
            // file rather than the source file.
            contentFilePath = content;
            docId = _docId;

            SendSaveAsRequest(fullFilePath, supportedExtensions, selectedExtension, initialNavigationPath, cabinetId, attributes, documentName, checkin, makeOfficial, descr, parentWindowHandle, showBrowseLocal);
            ExtensibilityExample.Helpers.Waiter.Wait(saveAsEvent);
            // Cleared after the wait so that later result events only store their argument.
            // Resetting docId and contentFilePath makes later target selections fall back to
            // copying the source file.
            saveAsEvent = null;
            docId = null;
            contentFilePath = null;
            return saveResult;
        }

        #endregion
    }
}
