/*
 * Supports a dialog shown when an upload conflicts with existing documents. DocUploadConflictModel
 * carries the incoming document, document type, file type and read-only flag in, and the chosen
 * StorageAction, target document and comment back out. The view model lists candidate documents,
 * shows read-only keywords and an asynchronous paged preview for the selected one, and enables
 * each storage action from the target's type settings, user permissions and the incoming file
 * type. Store writes the choice into the model and closes the view; the preview generator is
 * cleaned up when the view closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Drawing;
using Hyland.Types;

namespace OnBaseAPI
{
    public class DocUploadConflictModel
    {
        /// <summary>
        /// Only image or PDF file types can be appended; a null FileType is never appendable.
        /// </summary>
        public bool IsAppendable
        {
            get
            {
                return FileType != null && (FileType.IsImage || FileType.IsPdf);
            }
        }

        public DocumentType DocumentType { get; set; }
        public FileType FileType   { get; set; }
        public Document Document   { get; set; }
        public bool IsReadOnly     { get; set; }

        public StorageAction Action { get; set; }
        public Document TargetDocument { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Action starts as New, which is the outcome unless Store sets another action.
        /// </summary>
        public DocUploadConflictModel (Document doc, DocumentType docType, FileType ft, bool isReadOnly)
        {
            Action = StorageAction.New;
            Document = doc;
            DocumentType = docType;
            FileType = ft;
            IsReadOnly = isReadOnly;
        }
    }

    public class PreviewDocument
    {
        public Document Document { get; private set; }
        public PreviewDocument(Document doc)
        {
            Document = doc;
        }
    }

    public class PreviewDocumentList : System.Collections.Generic.List<PreviewDocument>
    {
        public PreviewDocumentList() : base()
        {
        }
    }

    public class DocUploadConflictViewModel : ViewModelBase
    {
        public DocumentList DocumentList { get; private set; }
        ICommand storageCommand;

        Document selectedDocument;
        ICommand setPageCommand;
        ImageSource previewImage;
        int pageNum;
        int pageCount;
        string failedPreview;
        KeywordBox keywordsBox;
        ReadOnlyKeywordViewGenerator keywordViewGen;
        IPreviewGenerator previewGenerator;

        public ContentControl KeywordsView { get; set; }

        public ImageSource PreviewImage
        {
            get { return previewImage; }
            set
            {
                previewImage = value;
                RaisePropertyChangedEvent("PreviewImage");
            }
        }

        public int PageNum
        {
            get { return pageNum; }
            set
            {
                // Values outside 0..pageCount are ignored, so PageCount must be set before PageNum
                // when a new page count arrives.
                if (pageNum != value && value >= 0 && value <= pageCount)
                {
                    pageNum = value;
                    RaisePropertyChangedEvent("PageNum");
                    RaisePropertyChangedEvent("IsPrevPage");
                    RaisePropertyChangedEvent("IsNextPage");
                }
            }
        }

        public int PageCount
        {
            get { return pageCount; }
            set
            {
                pageCount = value;
                RaisePropertyChangedEvent("PageCount");
                RaisePropertyChangedEvent("IsPrevPage");
                RaisePropertyChangedEvent("IsNextPage");
            }
        }
        /// <summary>
        /// PageNum is 1-based, and 0 means no page is shown yet, which leaves IsPrevPage false.
        /// </summary>
        public bool IsPrevPage { get { return pageNum > 1; } }
        public bool IsNextPage { get { return pageNum < pageCount; } }

        public string FailedPreview
        {
            get { return failedPreview; }
            set
            {
                failedPreview = value;
                RaisePropertyChangedEvent("FailedPreview");
            }
        }

        public DocUploadConflictModel Model { get; set; }
        public string Comment { get; set; }

        object lockObject = new object();

        /// <summary>
        /// Action is reset to New even if the model already held another action. Comment is copied
        /// so edits stay local until Store writes it back.
        /// </summary>
        public DocUploadConflictViewModel(DocUploadConflictModel model, DocumentList docList, IPreviewGenerator previewGen)
        {
            previewGenerator = previewGen;
            keywordViewGen = new ReadOnlyKeywordViewGenerator();
            keywordsBox = new KeywordBox(keywordViewGen, null);
            KeywordsView = new ContentControl();

            Model = model;
            Model.Action = StorageAction.New;
            DocumentList = docList;
            Comment = Model.Comment;
        }

        public Document SelectedDocument
        {
            get { return selectedDocument; }
            set
            {
                if (value != selectedDocument)
                {
                    selectedDocument = value;
                    // The keyword view and preview are refreshed before any notification, and then
                    // every action flag that depends on the selected document is re-raised.
                    OnSelectedDocumentChanged();
                    RaisePropertyChangedEvent("SelectedDocument");
                    RaisePropertyChangedEvent("IsRevisable");
                    RaisePropertyChangedEvent("IsOverwritable");
                    RaisePropertyChangedEvent("IsRenditionable");
                    RaisePropertyChangedEvent("IsRevisableAppendable");
                    RaisePropertyChangedEvent("IsAppendable");
                }
            }
        }

        private void OnSelectedDocumentChanged()
        {
            if (SelectedDocument != null)
            {
                KeywordsView.Content = keywordsBox.ViewFromKeywordList(SelectedDocument.KeywordRecordsFull);
            }
            else
            {
                KeywordsView.Content = null;
            }
            SetPreview(SelectedDocument);
        }

        private void SetPreview(Document doc)
        {
            if (doc == null)
            {
                PreviewImage = null;
                return;
            }
            if (previewGenerator != null)
            {
                PreviewImage = null;
                // PageNum is set before PageCount, while PageCount still holds its old value, and
                // 0 always passes the range check. The first page is then requested at zero-based
                // index 0.
                PageNum = 0;
                PageCount = 0;
                FailedPreview = "";
                // Passes the current thread's dispatcher along with the callback to the
                // asynchronous page request.
                previewGenerator.GetPageImageAsync(doc, 0, SetImageSourceCallback, System.Windows.Threading.Dispatcher.CurrentDispatcher);
            }
        }

        /// <summary>
        /// Results for a document that is no longer selected are discarded. The page index is
        /// zero-based: page 0 of a 5-page document gives PageCount 5, and PageCount is set first so
        /// the setter accepts PageNum 1.
        /// </summary>
        void SetImageSourceCallback(Document doc, ImageSource img, string fileExt, int page, int pageCount)
        {
            if (SelectedDocument == doc)
            {
                PreviewImage = img;
                if (PreviewImage == null)
                {
                    FailedPreview = Properties.Resources.NoPreviewAvailable;
                }
                PageCount = pageCount;
                PageNum = page + 1;
            }
        }

        //#######################################################
        //##### ICommand 
        //#######################################################

        public ICommand SetPageCommand
        {
            get
            {
                if (setPageCommand == null)
                {
                    setPageCommand = new DelegateCommand(SetPageNum);
                }
                return setPageCommand;
            }
        }

        /// <summary>
        /// The command parameter is a signed page offset. With PageNum 3, PageCount 5 and parameter
        /// "1", pg is 4 and zero-based index 3 is requested. PageNum itself changes only when the
        /// callback arrives. A parameter that does not parse gives offset 0 and reloads the current
        /// page.
        /// </summary>
        private void SetPageNum(object param)
        {
            int delta = 0;
            Int32.TryParse(param.ToString(), out delta);
            int pg = PageNum + delta;
            if (pg > 0 && pg <= PageCount)
            {
                PreviewImage = null;
                FailedPreview = "";
                previewGenerator.GetPageImageAsync(SelectedDocument, pg - 1, SetImageSourceCallback, System.Windows.Threading.Dispatcher.CurrentDispatcher);
            }
        }

        /// <summary>
        /// Takes an absolute 1-based page, skips the page already shown, and requests the
        /// zero-based index page - 1.
        /// </summary>
        public void SetPageNumDirect(int page)
        {
            if (page > 0 && page <= PageCount && page != PageNum)
            {
                PreviewImage = null;
                FailedPreview = "";
                previewGenerator.GetPageImageAsync(SelectedDocument, page - 1, SetImageSourceCallback, System.Windows.Threading.Dispatcher.CurrentDispatcher);
            }
        }

        /// <summary>
        /// True when the incoming document is read-only and the selected candidate is that same
        /// document by ID. In that case every storage action flag below is false.
        /// </summary>
        private bool CheckReadOnlyInput()
        {
            if (Model != null && Model.IsReadOnly && Model.Document != null && SelectedDocument != null && Model.Document.ID == SelectedDocument.ID)
            {
                return true;
            }
            return false;
        }

        public bool IsRevisable
        {
            get
            {
                if (CheckReadOnlyInput())
                {
                    return false;
                }
                // Requires a revisable type, revision permission, and a last revision that already
                // holds the incoming file type.
                return Model != null && SelectedDocument != null && SelectedDocument.DocumentType.Revisable && SelectedDocument.DocumentType.UserPermissions.canCreateRevision && SelectedDocument.LastRevisionHasFileType(Model.FileType.ID);
            }
        }

        public bool IsOverwritable
        {
            get
            {
                if (CheckReadOnlyInput())
                {
                    return false;
                }
                // Only for types that are neither revisable nor renditionable, whose last revision
                // holds the incoming file type as its only file type.
                return Model != null && SelectedDocument != null && !SelectedDocument.DocumentType.Revisable && !SelectedDocument.DocumentType.Renditionable && SelectedDocument.LastRevisionHasFileType(Model.FileType.ID) && SelectedDocument.LatestRevisionFileTypeIDs.Count == 1;
            }
        }

        public bool IsRenditionable
        {
            get
            {
                if (CheckReadOnlyInput())
                {
                    return false;
                }
                // Requires a renditionable type, revision permission, and a last revision that
                // does not yet hold the incoming file type.
                return Model != null && SelectedDocument != null && SelectedDocument.DocumentType.Renditionable && SelectedDocument.DocumentType.UserPermissions.canCreateRevision && !SelectedDocument.LastRevisionHasFileType(Model.FileType.ID);
            }
        }

        public bool IsRevisableAppendable
        {
            get
            {
                if (CheckReadOnlyInput())
                {
                    return false;
                }
                // Same conditions as IsRevisable, plus an image or PDF incoming file.
                return IsRevisable && Model != null && Model.IsAppendable;
            }
        }

        public bool IsAppendable
        {
            get
            {
                if (CheckReadOnlyInput())
                {
                    return false;
                }
                // Same conditions as IsOverwritable, plus an image or PDF incoming file.
                return IsOverwritable && Model != null && Model.IsAppendable;
            }
        }

        public bool CanCreateNewDocument
        {
            get
            {
                // Depends only on the incoming document type's permission; the read-only check
                // does not apply here.
                return Model != null && Model.DocumentType.UserPermissions.canCreateDocument;
            }
        }

        public ICommand StorageCommand
        {
            get
            {
                if (storageCommand == null)
                {
                    storageCommand = new DelegateCommand(Store);
                }
                return storageCommand;
            }
        }

        //#######################################################
        //##### methods 
        //#######################################################

        private void Store(object param)
        {
            // The command parameter must name a StorageAction member, or Enum.Parse throws. A
            // non-empty comment is kept without asking for New and Revision, and for AddPage or
            // AppendRevision when the incoming file is a PDF. Every other action with a comment
            // asks the user first: OK clears the comment and stores, and anything else leaves the
            // dialog open.
            StorageAction action = (StorageAction)Enum.Parse(typeof(StorageAction), param.ToString());
            if ((!string.IsNullOrEmpty(Comment)) && (action != StorageAction.New) && (action != StorageAction.Revision))
            {
                if (!( Model.FileType.IsPdf && ((action == StorageAction.AddPage) || (action == StorageAction.AppendRevision))))
                {
                    MessageBoxRequestArgs args = new MessageBoxRequestArgs
                    {
                        Message = Properties.Resources.WarningCommentNotValid,
                        Caption = Properties.Resources.DocUploadConflictDlg,
                        Buttons = MessageBoxButton.OKCancel,
                        Image = MessageBoxImage.Exclamation,
                        Result = MessageBoxResult.None
                    };
                    // args.Result is read right after this call, so the handler has to fill it in
                    // before returning; if it stays None, the store is abandoned.
                    RequestMessageBox(args);
                    if (args.Result == MessageBoxResult.OK)
                    {
                        Comment = "";
                    }
                    else
                    {
                        return;
                    }
                }
            }
            Model.Action = action;
            Model.TargetDocument = SelectedDocument;
            Model.Comment = Comment;

            CloseView?.Invoke();
        }

        /// <summary>
        /// Releases the preview generator's resources when the dialog closes.
        /// </summary>
        protected override void ViewClosing(object param)
        {
            if (previewGenerator != null)
            {
                previewGenerator.Cleanup();
            }
        }
    }
}
