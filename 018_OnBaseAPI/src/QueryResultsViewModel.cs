using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace OnBaseAPI
{
    /// <summary>
    /// A found document in the result tree; its children are its revisions, one row per file type.
    /// </summary>
    public class DocumentTreeItem
    {
        public Document Document { get; private set; }
        public List<FlattenRevisionTreeItem> Children { get; private set; }

        public DocumentTreeItem(Document doc)
        {
            Document = doc;
            Children = new List<FlattenRevisionTreeItem>();
            foreach (Revision rev in doc.Revisions)
            {
                foreach (FileType ft in rev.ftList)
                {
                    Children.Add(new FlattenRevisionTreeItem(this, rev.rvID, ft));
                }
            }
        }

        public string Name { get { return Document.Name; } }
    }

    /// <summary>
    /// One revision of a document with one of its file types.
    /// </summary>
    public class FlattenRevisionTreeItem
    {
        public DocumentTreeItem Parent { get; private set; }
        public long RevId { get; private set; }
        public FileType FileType { get; private set; }

        public FlattenRevisionTreeItem(DocumentTreeItem parent, long revId, FileType ft)
        {
            Parent = parent;
            RevId = revId;
            FileType = ft;
        }

        public string Name { get { return Properties.Resources.Version + " " + RevId + " - " + FileType; } }
    }

    /// <summary>
    /// Query result dialog: the view writes the tree selection here, and Open closes the dialog
    /// once a revision and file type are picked.
    /// </summary>
    public class QueryResultsViewModel : ViewModelBase
    {
        private DelegateCommand openCommand;

        public List<DocumentTreeItem> Documents { get; private set; }
        public bool HasNoDocuments { get { return Documents.Count == 0; } }

        public Document SelectedDocument { get; set; }
        public Revision SelectedRevision { get; set; }
        public FileType SelectedFileType { get; set; }

        public QueryResultsViewModel(DocumentList docs)
        {
            Documents = docs.Select(d => new DocumentTreeItem(d)).ToList();
        }

        public DelegateCommand OpenCommand
        {
            get
            {
                if (openCommand == null)
                {
                    openCommand = new DelegateCommand(p => CloseView?.Invoke(), p => SelectedRevision != null && SelectedFileType != null);
                }
                return openCommand;
            }
        }

        public void TreeSelectionChanged()
        {
            OpenCommand.RaiseCanExecuteChanged();
        }
    }
}
