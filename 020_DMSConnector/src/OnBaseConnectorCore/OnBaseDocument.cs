using DMSConnector;
using OnBaseAPI;

namespace OnBaseConnectorCore
{
    /// <summary>
    /// A document the host works with: the OnBase document, the revision and file type picked,
    /// its local copy and open mode, and the upload choices of the last DocPrepareSave.
    /// </summary>
    public class OnBaseDocument
    {
        public string UniqueId { get; set; }
        public Document Document { get; set; }
        public Revision Revision { get; set; }
        public FileType FileType { get; set; }
        public string Title { get; set; }
        public string LocalFileName { get; set; }
        public OpenMode OpenMode { get; set; }
        public bool CheckedOut { get; set; }
        public DocUploadModel UploadModel { get; set; }
    }
}
