using System;
using TRIMSDK;



namespace HPTrim
{
   /// <summary>
   /// Every record operation is keyed by a DocId, and the lookups report failure in different ways.
   /// DocIdFromPathFail yields 0 when nothing matches, while DocIdFromPath and DocIdFromPath2 can
   /// yield DocNull. SaveDlg separates 0 for cancel from DocNull for error, so callers should test
   /// for both before using an id. The two SaveDlg overloads differ only in the type of their
   /// second parameter: a string title picks one, a DocId the other.
   /// </summary>
   public interface ILorreLor
   {
      /// <summary>
      /// Set the Owner of all dialogs. If not set to a valid value, all dialogs will be top-level TRIM app windows.
      /// </summary>
      IntPtr ParentWindow { get; set; }

      /// <summary>
      /// Init returns nothing, so a caller cannot tell from the call itself whether setup
      /// succeeded.
      /// </summary>
      void Init();

      /// <summary>
      /// ShutDown takes no DocIds, so it cannot name records left checked out through CheckOut or
      /// the Download and Upload flags. Release those with CheckIn or UndoCheckout.
      /// </summary>
      void ShutDown();

      /// <summary>
      /// Opens a TRIM style file selection dialog. On closing, returns the filePath of the document or null.
      /// Decompose this filepath to get the URI, Title, FileName or other information.
      /// Subsequently use Download(), or CheckOut() & UndoCheckout(), to set the file as required for your application to open for viewing/editing.
      /// </summary>
      /// <param name="multiselect"></param>
      /// true to allow more than one item to be selected.
      /// Also known as Multiselect mode [false]
      /// <returns>
      /// A collection of selected DocId objects or an array containing no items [selection cancelled].
      /// TRIM record selection can be single or multiple.
      /// </returns>
      DocId[] OpenDlg(
         bool multiselect );

      /// <summary>
      /// Copies or downloads a TRIM record content file to the specified path.
      /// Note in this function, the filePath is just the download path (which just sets the fullpath of the copied file). 
      /// The Title/FileName as defined by TRIM will be preserved [when extractin a file with more then one attachment use ExportDoc()].
      /// If the location provided by decomposing the filePath parameter from the function '{folder}/Title'.'{Extension}' does not exist on disk, it is crerate
      /// This downloaded file is not linked with the TRIM document in any way.
      /// </summary>
      /// <param name="docId"></param>
      /// <param name="filePath"></param>
      /// <param name="checkOut"></param>
      void Download(
         DocId docId,
         string filePath,
         bool checkOut );

      /// <summary>
      /// Copies or uploads a file [content] to a TRIM record overwriting any prior content.
      /// The file does not need to have the same file name as the document record content file but the file extension must be the same [same as the Title/FileName as defined by TRIM].
      /// The original Title/FileName as defined by TRIM will be preserved. 
      /// </summary>
      /// <param name="docId"></param>
      /// <param name="filePath"></param>
      /// <param name="checkIn"></param>
      void Upload(
         DocId docId,
         string filePath,
         bool checkIn );

      /// <summary>
      /// Opens a TRIM document select dialog, allowing the specification of an existing TRIM record, by passing in a special DocId or the name of type of document to register as a new TRIM record.
      /// On returning, the ID of the selected TRIM record is assigned to DocId.
      /// When creating a new TRIM document record, if a fileName is passed in as an argument, based on the file extension, the TRIM document dialog will automatically select the right type of TRIM document to create [i.e. RecordType]. Otherwise pass in String.Empty.
      /// If a value other than 0 is passed in, the user will be allowed to create new TRIM document only.
      /// If 0 is passed in, they may select or create a TRIM document.
      /// Note: To create an external record requires the TRIM document property window to be displayed because external files have no content file and don't use this method.
      /// </summary>
      /// <param name="docId">
      /// Special DocIds are also possible for this argument.
      /// NewDocId creates a new TRIM record, but does not automatically open the record as CurrentDoc like TRIM's CreateNewDialog() method,
      /// as TRIM cannot query for TRIM record information in the document select dialog without opening the record. A LoadDoc() call is required in this case.</param>
      /// <param name="fileName">The name of the file, telling what type of TRIM record to create with the Native SDK.
      /// If a fileName is passed in, based on the file extension, the TRIM document dialog will automatically select the right type of TRIM document to create [i.e. RecordType]. Otherwise pass in String.Empty.
      /// </param>
      /// <returns>
      /// The selected DocId. If no selection a DocId of 0 or existing DocId is returned [i.e. Cancelled].
      /// </returns>
      DocId SetDocumentDlg(
         DocId docId,
         string fileName );

      /// <summary>
      /// Helper function to ensure a TRIM record will be of type Finalising when its SetDocument method is called.
      /// This function adds the FlagFinalizing value, and if no 'Finalised By' value or 'Finalised On' are set, 
      /// will also set these two property values, and call Verify().
      /// Adding the FlagFinalizing value invokes TRIM's record finalisation process and hence an already TOW/Records' Manager finalised record cannot have it's document saved/replaced.
      /// Such an record has already met the TRIMdefined finalisation rules.
      /// </summary>
      /// <param name="fileName">The name of the file, telling what type of TRIM record to create with the Native SDK.
      /// If a fileName is passed in, based on the file extension, the TRIM document dialog will automatically select the right type of TRIM document to create [i.e. RecordType]. Otherwise pass in String.Empty.                  
      /// </param>
      /// <param name="title">If a title is set, then save the document record using this title instead.</param>
      /// <returns>The new DocId if saved, 0 if cancelled or DocId.DocNull if an error happened.</returns>
      DocId SaveDlg(
         string fileName,
         string title );

      /// <summary>
      /// This helper function supports the SaveDlg function by being responsible for checking in/undoing checkout
      /// after the user's choice on reserving has been resolved, and to switch the current record back to the doc argument,
      /// if required. If there is nothing for this function to do, it just exits.
      /// </summary>
      /// <param name="doc">The DocId that the SaveDlg was called on. If the original user selection 'reserved' the document record
      /// SaveDlg will call this function if there was a problem saving the document content file, or to leave the record checked out.
      /// This method will also go back to the original record if filePath was pointing to the same document record.</param>
      /// <param name="initialFileName">The path to the file that is currently reserved because of the user's original document record selection.</param>        
      void SaveDlg( string initialFileName, DocId doc );

      /// <summary>
      /// Returns nothing, so the caller learns neither whether the dialog was cancelled nor whether
      /// any property changed. Read values such as GetTitle again afterwards if they are held
      /// elsewhere.
      /// </summary>
      void ShowDocProperties(
         DocId docId );

      /// <summary>
      /// Returns the TRIM Title for the argument.
      /// </summary>
      string GetTitle(
         DocId docId );

      /// <summary>
      /// Returns the TRIM FileName for the argument.
      /// </summary>
      string GetFileName(
         DocId docId );

      /// <summary>
      /// The SaveDlg notes say a finalised record cannot have its document saved or replaced. Check
      /// this before calling Upload, AddVersion or UpdateLastRevision on a record.
      /// </summary>
      bool IsFinalized(
         DocId docId );

      /// <summary>
      /// Retrieves a DocId for the passed in filePath using the best means possible
      /// in this order: TxRN, FileName as Title then full filename as per BTree Key.
      /// As each method is sequentially tried, a failure is noted internally 
      /// if the document record does not exist.
      /// If a match cannot be found, default to the following logic 
      /// and try and locate a unknown [product] path [IW, HPE etc]
      /// by the last known location of the path in the last sequential failure,
      /// re-issue this logic and if still nothing found, check
      /// if the last folder in the list we are meant to find contains a "." 
      /// i.e. could be a document, then return DocNull
      /// </summary>
      DocId DocIdFromPath(
         string filePath );

      /// <summary>
      /// This is a general helper function for finding the DocId given any file path.
      /// It extracts the Numerical ID from the input file name if in the TxRN form as a first option.
      /// Or looks for the FileName as it will match the Title.
      /// Or lastly, it looks the record up by the server file number.
      /// Note: At most only one TRIM lookup is done.
      /// If Numerical does not exist, it will try and find the file as passed in by tail match as actually in
      /// the TRIM records store.
      /// Only returns a valid ID, or 0 if not found.
      /// Errors if file is checked out.
      /// </summary>
      DocId DocIdFromPathFail(
         string filePath );

      /// <summary>
      /// Returns the DocId of the document record that is the bonafide TRIM document file for the passed-in filePath.
      /// A bonafide TRIM document file is one that has the title as part of the FileName, is the current TRIM revision
      /// and is also the current TRIM DocID for the document with  this title.
      /// Title matches are preferred over search strings that match titles, as titles may have wild cards in them.
      /// Will return DocNull in the event of file lock contention.
      /// </summary>
      DocId DocIdFromPath2(
         string filePath );

      /// <summary>
      /// Creates and adds the content file as a new revision to the TRIM record.
      /// </summary>
      /// <param name="docId"></param>
      /// <param name="contentFile">The full path of the file to be added as a new revision to the TRIM record.
      /// The file specified will be used as the new revision. THE FILE WILL BE DELETED FROM ITS LOCATION BY THE TRIM DRIVER during processing.
      /// Revision must have the same extension as the original attachment [as per the Title/FileName as defined by TRIM].</param>
      /// <returns>The DocId of the new revisioned TRIM record.</returns>
      DocId AddVersion(
         DocId docId,
         string contentFile );

      /// <summary>
      /// This method updates the document record content file [the last revision only, the latest version] with the file provided,
      /// but does not create a new TRIM revision [i.e. no history is written], it just overwrites the last 
      /// revision with contents of the filePath passed in. Title & FileName as defined wil be retained.
      /// </summary>
      /// <param name="docId"></param>
      /// <param name="contentFile">The full path of the file whose contents will be added to the TRIM record overwriting the last revision.
      /// The file specified will be used as the new revision.</param>
      void UpdateLastRevision(
         DocId docId,
         string contentFile );

      /// <summary>
      /// Bonafide TRIM only API to Check-out a TRIM document record to someone other than the current user function.
      /// Checks out the document record to the nominated user, without downloading the source document to the users local cache.
      /// This request performs the same function as a request from the WPF UI from an administrator, physically checking-out the
      /// source document file to the specified user.
      /// Returns false if the record could not be checked out, which may be that is already checked out.
      /// </summary>
      bool CheckOut(
         DocId docId );

      /// <summary>
      /// Checks-in/releases a TRIM document record.
      /// </summary>
      void CheckIn(
         DocId docId );

      /// <summary>
      /// Releases a TRIM document record status back to the nominated user and restores the original content file to the source document file.
      /// </summary>
      void UndoCheckout(
         DocId docId );

      /// <summary>
      /// Typed as object rather than a TRIMSDK type, so callers must cast it or test its runtime
      /// type. GetReserverName gives the reserver as a plain string instead.
      /// </summary>
      object GetReserver(
         DocId docId );

      /// <summary>
      /// Also typed as object. It takes a DocId even though it names the current user, so a record
      /// id has to be supplied to call it.
      /// </summary>
      object GetCurrentUser(
         DocId docId );

      /// <summary>
      /// A document is electronic if its extension is associated in the product config.
      /// </summary>
      bool IsElectronic(
         DocId docId );

      /// <summary>
      /// Declared apart from IsElectronic, and nothing in this interface makes one imply the other,
      /// so test each where both matter.
      /// </summary>
      bool IsPdf(
         DocId docId );

      /// <summary>
      /// Returns true if access to reserve/checkout the record.
      /// </summary>
      bool CanWrite(
         DocId docId );

      /// <summary>
      /// Returns true if the the user can only view the document content file.
      /// </summary>
      bool CanView(
         DocId docId );

      /// <summary>
      /// Returns the name of the user who has reserved the record.
      /// </summary>
      string GetReserverName(
         DocId docId );

   }
}
