using System;

namespace OnBaseAPI
{
    /// <summary>
    /// The search dialog's criteria, kept between searches, and its Result.
    /// </summary>
    public class DocRetrieveModel
    {
        public DocumentTypeGroup DocumentTypeGroup { get; set; }
        public DocumentType DocumentType { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public KeywordRecordList KeywordRecords { get; set; }
        public DocRevFt Result { get; set; }
    }

    /// <summary>
    /// The picked document, revision and file type; all null when nothing was picked.
    /// </summary>
    public class DocRevFt
    {
        public Document SelectedDocument { get; set; }
        public Revision SelectedRevision { get; set; }
        public FileType SelecedFileType { get; set; }
    }
}
