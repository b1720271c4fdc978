/*
 * Holds the state of a document upload dialog and the data it writes back. DocUploadModel carries
 * the chosen group, type, date, file type, keywords and a conflict model. DocUploadViewModel
 * copies that model into bindable selections on construction. It rebuilds the type list when the
 * group changes, and the keyword view and file type when the type changes. Upload looks for
 * existing documents of the selected type with the entered keywords; if any match, a conflict
 * dialog must be confirmed before the selections are stored back into the model and the view is
 * closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OnBaseAPI
{
    public class DocUploadModel
    {
        public DocumentTypeGroup DocumentTypeGroup { get; set; }
        public DocumentType DocumentType { get; set; }
        public DateTime? Date { get; set; }
        public FileType FileType { get; set; }
        /// <summary>
        /// When not null, SelectFileType always uses this value and ignores both the document
        /// type's default and SetDefaultFileTypeForDocumentType.
        /// </summary>
        public FileType FileTypeByFile { get; set; }

        // can DocUpload change the document?
        public bool IsDocumentReadOnly { get; set; }

        public KeywordRecordList KeywordRecords { get; set; }
        
        public Document Document { get; set; }

        public DocUploadConflictModel ConflictModel { get; set; }

        /// <summary>
        /// With a null document the returned model keeps only the empty conflict model made by the
        /// constructor. FileType and FileTypeByFile are never filled from the document, so the
        /// caller must set FileTypeByFile if the file type should be fixed.
        /// </summary>
        public static DocUploadModel FromDocument(Document doc, bool isReadOnly)
        {
            var model = new DocUploadModel();
            if (doc != null)
            {
                model.DocumentTypeGroup = doc.DocumentType.DocumentTypeGroup;
                model.DocumentType = doc.DocumentType;
                model.Date = doc.DateStored;
                model.Document = doc;
                model.KeywordRecords = doc.KeywordRecordsFull;

                // build a conflict model from the document
                model.ConflictModel = new DocUploadConflictModel(doc, doc.DocumentType, null, isReadOnly);
            }

            return model;
        }

        /// <summary>
        /// Gives every model a conflict model with no document, type or file type, so StoreToModel
        /// and Upload can write ConflictModel fields without a null check.
        /// </summary>
        public DocUploadModel()
        {
            ConflictModel = new DocUploadConflictModel(null, null, null, false);
        }

    }
    
    public class DocUploadViewModel : ViewModelBase
    {
        private DocumentTypeGroup selectedGroup;
        private DocumentType selectedType;
        private DateTime? selectedDate;
        private FileType selectedFileType;
        private ICommand clearKeywordsCommand;
        private ICommand clearAllCommand;
        /// <summary>
        /// Kept as DelegateCommand rather than ICommand so the setters can call
        /// RaiseCanExecuteChanged on it.
        /// </summary>
        private DelegateCommand uploadCommand;
        private EditableKeywordGenerator keyGen;
        private FileTypeList fileTypes;
        private KeywordBox Keywords;
        private OnBaseApi onBase;
        private DocumentTypeList documentTypeList;
        private string comment;
        private bool hasValidationErrors;

        public DocUploadModel Model { get; private set; }

        // all available document type groups
        public DocumentTypeGroupList Groups { get; set; }

        // all available doc types
        public DocumentTypeList Types { get; set; }
        
        /// <summary>
        /// Read only by SelectFileType. It can only be set after the constructor finishes, so the
        /// SelectFileType calls made during construction always see false.
        /// </summary>
        public bool SetDefaultFileTypeForDocumentType { get; set; }

        public FileTypeList FileTypes
        {
            get { return fileTypes; }
            set
            {
                if (value != fileTypes)
                {
                    fileTypes = value;
                    RaisePropertyChangedEvent("FileTypes");
                }
            }
        }

        /// <summary>
        /// Each change re-evaluates UploadCommand, since upload needs a file type.
        /// </summary>
        public FileType SelectedFileType
        {
            get { return selectedFileType; }
            set
            {
                if (value != selectedFileType)
                {
                    selectedFileType = value;
                    RaisePropertyChangedEvent("SelectedFileType");
                    UploadCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public DocumentTypeList DocumentTypeList
        {
            get { return documentTypeList; }
            set
            {
                if (value != documentTypeList)
                {
                    documentTypeList = value;
                    RaisePropertyChangedEvent("DocumentTypeList");
                }
            }
        }

        /// <summary>
        /// Builds a new list from Types, keeping entries whose group ID equals the given group's
        /// ID. For example, group ID 7 with Types from groups 7, 3 and 7 gives a list of two. A
        /// null group gives an empty list rather than null, so bound controls clear.
        /// </summary>
        private void SetDocumentTypeList(DocumentTypeGroup group)
        {
            DocumentTypeList dtl = new DocumentTypeList();
            if (group != null)
            {
                foreach (var dt in Types)
                {
                    if (dt.DocumentTypeGroup.ID == group.ID)
                    {
                        dtl.Add(dt);
                    }
                }
            }
            DocumentTypeList = dtl;
        }

        /// <summary>
        /// The selected date the document was stored.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return selectedDate; }
            set
            {
                if (value != selectedDate)
                {
                    selectedDate = value;
                    RaisePropertyChangedEvent("SelectedDate");
                }
            }
        }
    
        /// <summary>
        /// The selected document type group.
        /// </summary>
        public DocumentTypeGroup SelectedGroup
        {
            get
            {
                return selectedGroup;
            }
            set
            {
                // Change notification for the group is raised before the type list is rebuilt; the
                // current SelectedType is left as it is.
                if (value != selectedGroup)
                {
                    selectedGroup = value;
                    RaisePropertyChangedEvent("SelectedGroup");

                    SetDocumentTypeList(selectedGroup);
                }
            }
        }

        /// <summary>
        /// The selected document type.
        /// </summary>
        public DocumentType SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                // OnSelectedTypeChanged runs before the SelectedType notification, so the keyword
                // view, file type and comment are already updated when listeners react.
                if (value != selectedType)
                {
                    selectedType = value;
                    OnSelectedTypeChanged();
                    RaisePropertyChangedEvent("SelectedType");
                    UploadCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The comment for this document.
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }
            // Unlike the other setters, this raises a notification even when the value is
            // unchanged.
            set { comment = value; RaisePropertyChangedEvent("Comment"); }
        }

        public ContentControl KeywordsView { get; set; }

        public ICommand ClearKeywordsCommand
        {
            get
            {
                if (clearKeywordsCommand == null)
                {
                    clearKeywordsCommand = new DelegateCommand(ClearKeywords);
                }
                return clearKeywordsCommand;
            }
        }

        public ICommand ClearAllCommand
        {
            get
            {
                if (clearAllCommand == null)
                {
                    clearAllCommand = new DelegateCommand(ClearAll);
                }
                return clearAllCommand;
            }
        }

        public DelegateCommand UploadCommand
        {
            get
            {
                // Created on first use, which can happen inside setters that run during
                // construction, so it always exists before the first RaiseCanExecuteChanged call.
                if (uploadCommand == null)
                {
                    uploadCommand = new DelegateCommand(Upload, UploadCommandCanExecute);
                }
                return uploadCommand;
            }
        }

        public bool HasValidationErrors
        {
            get
            {
                return hasValidationErrors;
            }
            set
            {
                // Fed by KeywordBoxPropertyChanged; every assignment re-evaluates Upload, even
                // when the value is the same.
                hasValidationErrors = value;
                RaisePropertyChangedEvent("HasValidationErrors");
                UploadCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Order matters here. The keyword box and KeywordsView must exist before any SelectedType
        /// change, because OnSelectedTypeChanged writes KeywordsView.Content. Types must be loaded
        /// before SelectedGroup is set, because SetDocumentTypeList walks it. Model must be
        /// assigned before SelectedType, because SelectFileType reads Model.FileTypeByFile.
        /// </summary>
        public DocUploadViewModel(OnBaseApi _onBase, DocUploadModel model)
            : base()
        {
            onBase = _onBase;            
            SelectedDate = DateTime.Now;
            keyGen = new EditableKeywordGenerator();
            Keywords = new KeywordBox(keyGen, new KeywordValueTableGenerator(onBase));
            keyGen.Keywords = Keywords;
            KeywordsView = new ContentControl();

            Keywords.PropertyChanged += KeywordBoxPropertyChanged;

            if (onBase != null)
            {
                Groups = onBase.DocumentTypeGroups;
                Types = onBase.DocumentTypes;
                FileTypes = onBase.FileTypes;
                // default values
                SelectedGroup = Groups.FirstOrDefault();
              
            }
            else
            {
                // A null API is rejected before any model values are applied.
                throw new ArgumentException("OnBase can't be null.");
            }           


            Model = model;

            // Model values replace the defaults above. A model with no group sets SelectedGroup to
            // null, which leaves DocumentTypeList empty. A null model date falls back to the
            // current time.
            SelectedGroup = Model.DocumentTypeGroup;
            SelectedType = Model.DocumentType;
            SelectedDate = Model.Date != null ? Model.Date.Value : DateTime.Now;
            // Runs after SelectedType, so the model's keyword records replace the empty keyword
            // view that the type change built.
            KeywordsView.Content = Keywords.ViewFromKeywordList(Model.KeywordRecords);
            
            // Called here because the SelectedType setter skips OnSelectedTypeChanged when the
            // model's type equals the current one, such as null matching the initial null.
            SelectFileType(SelectedType);

            // Repeats the comment rule from OnSelectedTypeChanged for the same reason as the
            // SelectFileType call above.
            if (SelectedType != null && !SelectedType.EnableComments)
            {
                Comment = String.Empty;
            }

        }

        /// <summary>
        /// Checks for validation errors in the keyword box.
        /// </summary>
        private void KeywordBoxPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only HasValidationErrors is forwarded; other keyword box changes are ignored here.
            if (e.PropertyName == "HasValidationErrors")
            {
                HasValidationErrors = Keywords.HasValidationErrors;
            }
        }
        /// <summary>
        /// Updates document model from whatever changes were made within the view.
        /// </summary>
        private void StoreToModel()
        {
            // Called on a confirmed upload and from ViewClosing, so closing the view without
            // uploading also writes the selections back. Model.FileTypeByFile is never changed
            // here.
            Model.DocumentTypeGroup = SelectedGroup;
            Model.DocumentType = SelectedType;
            Model.Date = SelectedDate;
            Model.FileType = SelectedFileType;
            Model.ConflictModel.Comment = Comment;
            Model.KeywordRecords = Keywords.GetKeywordRecords(SelectedType, true, true, false);
        }

        /// <summary>
        /// Runs on each type change. It rebuilds the keyword inputs for the new type and reapplies
        /// the file type rule. It clears the comment only when the new type disables comments; a
        /// null type leaves the comment as it is.
        /// </summary>
        private void OnSelectedTypeChanged()
        {
            SetKeywordsView(SelectedType);
            SelectFileType(SelectedType);
            if (SelectedType != null && !SelectedType.EnableComments)
            {
                Comment = String.Empty;
            }  
        }

        private void SetKeywordsView(DocumentType documentType)
        {            
            KeywordsView.Content = Keywords.SetKeywordsView(documentType);
        }
        
        /// <summary>
        /// Example: with FileTypeByFile null, the flag true and a type whose DefaultFileTypeID is
        /// found in onBase.FileTypes, that file type is selected. With the flag false, the
        /// selection becomes null and Upload stays disabled until a file type is chosen.
        /// </summary>
        private void SelectFileType(DocumentType documentType)
        {
            if (Model.FileTypeByFile != null)
            {
                SelectedFileType = Model.FileTypeByFile;
            }
            else
            {
                if (SetDefaultFileTypeForDocumentType == true)
                {
                    if (documentType != null)
                    {
                        SelectedFileType = onBase.FileTypes.Find(documentType.DefaultFileTypeID);
                    }
                    else
                    {
                        SelectedFileType = null;
                    }
                }
                else
                {
                    SelectedFileType = null;
                }
            }
        }

        /// <summary>
        /// Resets keyword entries by rebuilding the keyword view for the current type; param is
        /// ignored.
        /// </summary>
        private void ClearKeywords(object param)
        {
            SetKeywordsView(SelectedType);
        }

        private bool UploadCommandCanExecute(object param)
        {
            // Upload is enabled only when the keyword box reports no validation errors and both a
            // type and a file type are selected.
            return !HasValidationErrors && SelectedType != null && SelectedFileType != null ? true : false;
        }

        /// <summary>
        /// Setting null first makes the group setter fire even when the first group is already
        /// selected, so the type list is rebuilt. With no groups, both assignments leave null.
        /// Type, file type and keywords are not reset here.
        /// </summary>
        private void ClearAll(object param)
        {
            SelectedGroup = null;
            SelectedGroup = Groups.FirstOrDefault();
            SelectedDate = null;
        }

        /// <summary>
        /// A null query result ends the upload without any message. With zero matches the conflict
        /// dialog is skipped and okPressed stays true. With one or more matches, only a true dialog
        /// result goes on; false or null leaves the view open and the model unchanged.
        /// </summary>
        private void Upload(object param)
        {
            var queryResult = QueryDocuments(param);
            bool? okPressed = true;            

            // cancel if query failed for some reason
            if (queryResult == null)
            {
                return;
            }

            if (queryResult.Count > 0)
            {
                var view = new DocUploadConflictView();
                view.Persistor = onBase.Persistor;
                // The shared ConflictModel gets the view's current file type, type and comment, so
                // the dialog starts from these selections and edits the same object.
                Model.ConflictModel.FileType = SelectedFileType;
                DocUploadConflictModel model = Model.ConflictModel;
                model.DocumentType = SelectedType;
                model.Comment = Comment;
                DocUploadConflictViewModel vm = new DocUploadConflictViewModel(model, queryResult, onBase.PreviewGenerator);
                okPressed = ShowDialog(vm, view);
                
            }

            if ((okPressed != null) && (okPressed.Value == true))
            {
                
                if (queryResult.Count > 0)
                {
                    // The comment edited in the dialog is copied back first, because StoreToModel
                    // writes Comment into the conflict model again.
                    Comment = Model.ConflictModel.Comment;
                }
                StoreToModel();

                // If CloseView is unset, the model is still updated but the view stays open.
                if (CloseView != null)
                {
                    CloseView();
                }
            }
        }

        /// <summary>
        /// Searches for existing documents of the selected type. Keyword records become constraints
        /// only when the keyword box returns a non-empty list; otherwise the query is limited by
        /// type alone. param is unused.
        /// </summary>
        private DocumentList QueryDocuments(object param)
        {
            DocumentQueryConstraints constraints = new DocumentQueryConstraints();
            
            // select doctype
            constraints.AddDocumentType(SelectedType);

            KeywordRecordList klist = Keywords.GetKeywordRecords(SelectedType);

            if (klist != null && klist.Count > 0)
            {
                constraints.AddKeywordRecordList(klist);
            }

            DocumentList docList = onBase.QueryDocuments(constraints, null);

            return docList;

        }

        /// <summary>
        /// Stores the selections whenever the view closes, whether or not Upload ran.
        /// </summary>
        protected override void ViewClosing(object param)
        {
            StoreToModel();
        }
    }
}
