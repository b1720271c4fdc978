/*
 * Wraps a COM extensibility object so a WinForms caller can send save, check-in, check-out,
 * download, import, profile-edit and local-document-info requests to it. Every request runs
 * through one of two ExecuteExtensibilityMethod overloads, which show any exception in an error
 * message box instead of letting it escape. Save, check-in, check-out and download also have Sync
 * variants. Each one clears its own result field, creates a fresh unsignaled ManualResetEvent,
 * sends the request and hands the event to Waiter.Wait. It then reads the field that the matching
 * result handler, subscribed in the constructor, fills before signalling. Each of these four
 * operations has its own result field and event, so they share no state with each other.
 */
using System;
using System.Windows.Forms;
using ExtensibilityExample.Helpers;
using NetDocuments.Client.COM.Interfaces;
using NetDocuments.Client.COM.Models;

namespace ExtensibilityExample.ExtensibilityImplementation
{
    public class ExtensibilityServiceMethodsExecutor
    {
        private const string EXTENSIBILITY_ERROR_MESSAGE_TITLE = "Extensibility error";

        /// <summary>
        /// Holds the same COM object as comObject, typed for the request calls; comObject is the
        /// untyped reference.
        /// </summary>
        private IExtensibilityService extensibilityService;
        private object comObject;

        private ISaveEventArg saveResult;
        private System.Threading.ManualResetEvent saveEvent;

        private ICheckInEventArg checkInResult;
        private System.Threading.ManualResetEvent checkInEvent;

        private IProcessDocumentEventArg checkOutResult;
        private System.Threading.ManualResetEvent checkOutEvent;

        private IDownloadEventArg downloadResult;
        private System.Threading.ManualResetEvent downloadEvent;

        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IExtensibilityService. The event subscriptions go through the dynamic argument, so they
        /// are bound at run time.
        /// </summary>
        public ExtensibilityServiceMethodsExecutor(dynamic comObject)
        {
            this.extensibilityService = (IExtensibilityService)comObject;
            this.comObject = comObject;

            comObject.SaveResultEvent += new Action<object, ISaveEventArg>(this.SaveResultEvent);
            comObject.CheckInResultEvent += new Action<object, ICheckInEventArg>(this.CheckInResultEvent);
            comObject.CheckOutResultEvent += new Action<object, IProcessDocumentEventArg>(this.CheckOutResultEvent);
            comObject.DownloadResultEvent += new Action<object, IDownloadEventArg>(this.DownloadResultEvent);
        }

        /// <summary>
        /// Any exception from the action is caught and shown with its message under the fixed
        /// title, and nothing is rethrown, so callers cannot tell from this method that a request
        /// failed.
        /// </summary>
        private void ExecuteExtensibilityMethod(Action executeAction)
        {
            try
            {
                executeAction();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, EXTENSIBILITY_ERROR_MESSAGE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// On failure this returns default(T) after the message box, which is null for reference
        /// types such as IDocumentInfo.
        /// </summary>
        private T ExecuteExtensibilityMethod<T>(Func<T> executeAction)
        {
            try
            {
                return executeAction();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, EXTENSIBILITY_ERROR_MESSAGE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return default(T);
        }

        public void SendSetAuthorizationContext(IAuthorizationContext context)
        {
            this.ExecuteExtensibilityMethod(() => { this.extensibilityService.SetAuthorizationContext(context); });
        }

        public void SendSaveRequest(string fileName, bool addToRecents)
        {
            this.ExecuteExtensibilityMethod(() => { this.extensibilityService.Save(fileName, addToRecents, true); });
        }

        /// <summary>
        /// If Save throws, the error is shown and the wait on saveEvent still follows; a result
        /// arriving afterwards is returned only if the handler fires and sets the event.
        /// </summary>
        public ISaveEventArg SyncSave(string filePath, bool addToRecent = false)
        {
            this.saveResult = null;
            this.saveEvent = new System.Threading.ManualResetEvent(false);

            this.SendSaveRequest(filePath, addToRecent);

            Waiter.Wait(this.saveEvent);
            return this.saveResult;
        }

        /// <summary>
        /// The result is stored before Set, so a caller released by the event reads this argument.
        /// The null check covers a result event that arrives before any SyncSave has created
        /// saveEvent, for example after a bare SendSaveRequest; the result is still stored then.
        /// </summary>
        void SaveResultEvent(object arg1, ISaveEventArg arg2)
        {
            this.saveResult = arg2;


            if (this.saveEvent != null)
            {
                this.saveEvent.Set();
            }
        }

        public void SendCheckinRequest(string filePath)
        {
            this.ExecuteExtensibilityMethod(() => { this.extensibilityService.Checkin(filePath); });
        }

        /// <summary>
        /// The result comes back through the out parameter, which is set to null first so it has a
        /// value even on early exit paths.
        /// </summary>
        public void SyncCheckIn(string filePath, out ICheckInEventArg checkInResult)
        {
            checkInResult = null;
            this.checkInResult = null;
            // The result field is cleared and the wait handle replaced, so a result from an
            // earlier check-in is never returned.
            this.checkInEvent = new System.Threading.ManualResetEvent(false);

            this.SendCheckinRequest(filePath);

            Waiter.Wait(this.checkInEvent);
            checkInResult = this.checkInResult;
        }

        /// <summary>
        /// Same pattern as SaveResultEvent: the field is written before the event is signalled so
        /// SyncCheckIn sees the new value.
        /// </summary>
        private void CheckInResultEvent(object arg1, ICheckInEventArg arg2)
        {
            this.checkInResult = arg2;
            if (this.checkInEvent != null)
            {
                this.checkInEvent.Set();
            }
        }

        public void SendCheckoutRequest(string id, int? version, bool addToRecents)
        {
            this.ExecuteExtensibilityMethod(() => { this.extensibilityService.Checkout(id, version, addToRecents); });
        }

        /// <summary>
        /// The version is nullable and is passed through to Checkout unchanged, as in
        /// SendCheckoutRequest.
        /// </summary>
        public void SyncCheckOut(string id, int? version, bool addToRecents, out IProcessDocumentEventArg result)
        {
            result = null;
            this.checkOutResult = null;
            // As with check-in, the previous check-out result field is cleared before the
            // request is sent.
            this.checkOutEvent = new System.Threading.ManualResetEvent(false);

            this.SendCheckoutRequest(id, version, addToRecents);

            Waiter.Wait(this.checkOutEvent);
            result = this.checkOutResult;
        }

        /// <summary>
        /// Stores the check-out result, then releases any SyncCheckOut that is waiting on
        /// checkOutEvent.
        /// </summary>
        void CheckOutResultEvent(object sender, IProcessDocumentEventArg arg)
        {
            this.checkOutResult = arg;
            if (this.checkOutEvent != null)
            {
                this.checkOutEvent.Set();
            }
        }

        /// <summary>
        /// Returns null when GetLocalDocumentInfo throws, because the generic executor falls back
        /// to default(T).
        /// </summary>
        public IDocumentInfo GetLocalDocumentInfoRequest(string fullFileName)
        {
            return this.ExecuteExtensibilityMethod(() => { return this.extensibilityService.GetLocalDocumentInfo(fullFileName); });
        }

        public void SendDownloadRequest(string localFolderPath, string docId, int? version, bool addToRecents)
        {
            this.ExecuteExtensibilityMethod(() => { this.extensibilityService.Download(localFolderPath, docId, version, addToRecents); });
        }

        /// <summary>
        /// Follows the same clear, create, send, wait and read order as SyncSave, with the
        /// download-specific field and event.
        /// </summary>
        public IDownloadEventArg SyncDownload(string localFolderPath, string docId, int? version, bool addToRecents)
        {
            this.downloadResult = null;
            this.downloadEvent = new System.Threading.ManualResetEvent(false);

            this.SendDownloadRequest(localFolderPath, docId, version, addToRecents);

            Waiter.Wait(this.downloadEvent);
            return downloadResult;
        }

        /// <summary>
        /// Stores the download result and signals downloadEvent if a SyncDownload has created it.
        /// </summary>
        private void DownloadResultEvent(object sender, IDownloadEventArg arg)
        {
            this.downloadResult = arg;
            if (this.downloadEvent != null)
            {
                this.downloadEvent.Set();
            }
        }

        /// <summary>
        /// Builds a collection holding exactly one ImportDocumentRequest, whose fields are copied
        /// directly from the parameters, because Import takes a collection.
        /// </summary>
        public void SendImportRequest(string fullFilePath, string cabinetId, string containerId, string documentName, string documentId, int? documentVersion, bool createNewVersion, bool makeOfficial, IProfileAttributesCollection profileAttributes, bool checkout, bool addToRecents)
        {
            var requests = new ImportDocumentsRequestCollection();

            var request = new ImportDocumentRequest
            {
                LocalDocumentPath = fullFilePath,
                CabinetId = cabinetId,
                ContainerId = containerId,
                DocumentName = documentName,
                DocumentId = documentId,
                DocumentVersion = documentVersion,
                CreateNewVersion = createNewVersion,
                MakeOfficial = makeOfficial,
                ProfileAttributes = profileAttributes,
                Checkout = checkout,
                AddToRecents = addToRecents
            };

            requests.Add(request);

            // Import is called only after the single request has been added, and any failure is
            // reported through the message box.
            this.ExecuteExtensibilityMethod(() => this.extensibilityService.Import(requests));
        }

        public void SendEditProfile(string docID, IProfileAttributesCollection attributes)
        {
            this.ExecuteExtensibilityMethod(() => this.extensibilityService.EditProfile(docID, attributes));
        }
    }
}
