/*
 * Code-behind for a window that shows query results as a tree bound to a QueryResultsViewModel.
 * Tree selection is turned into the view model's SelectedDocument, SelectedFileType and
 * SelectedRevision, and then TreeSelectionChanged is called. Double clicks run OpenCommand. On
 * load the first item is selected and focused. The width of the splitter column Col1 is persisted
 * through Persistor on top of the window geometry that ViewBase stores.
 */
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace OnBaseAPI
{
    /// <summary>
    /// Interaction logic for QueryResultView.xaml
    /// </summary>
    public partial class QueryResultView : ViewBase
    {
        public static string ViewId { get { return "QueryResultView"; } }
        public override string UniqViewId { get { return ViewId; }}

        public QueryResultView()
        {
            this.Loaded += new RoutedEventHandler(QueryResultView_Loaded);
            InitializeComponent();
        }

        void QueryResultView_Loaded(object sender, RoutedEventArgs e)
        {
            if (TheTree.Items.Count > 0)
            {
                // ContainerFromItem returns null while the container has not been generated yet,
                // so the null check is what skips selection in that case.
                TreeViewItem tvi = TheTree.ItemContainerGenerator.ContainerFromItem(TheTree.Items [0]) as TreeViewItem;
                if (tvi != null)
                {
                     tvi.IsSelected = true;
                     tvi.Focus();
                }
            }
        }
        
        void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the second click of a double click runs OpenCommand. Single clicks pass through
            // to the normal tree selection.
            if (e.ClickCount == 2)
            {
                QueryResultsViewModel qrvm = this.DataContext as QueryResultsViewModel;
                if ((qrvm != null) && qrvm.OpenCommand.CanExecute(null))
                {
                    qrvm.OpenCommand.Execute(null);
                }
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            QueryResultsViewModel qrvm = this.DataContext as QueryResultsViewModel;
            if (qrvm != null)
            {
                object sI = e.NewValue;
                FlattenRevisionTreeItem fti = sI as FlattenRevisionTreeItem;
                // A FlattenRevisionTreeItem is a leaf that carries a file type and a revision id.
                // Find returns null when no revision's rvID matches RevId.
                if (fti != null)
                {
                    qrvm.SelectedDocument = fti.Parent.Document;
                    qrvm.SelectedFileType = fti.FileType;
                    qrvm.SelectedRevision = fti.Parent.Document.Revisions.Find(r => r.rvID == fti.RevId);
                    // Switching sI to the parent lets the DocumentTreeItem check below set
                    // SelectedDocument again from the parent instead of clearing it.
                    sI = fti.Parent;
                }
                else
                {
                    qrvm.SelectedFileType = null;
                    qrvm.SelectedRevision = null;
                }
                DocumentTreeItem dti = sI as DocumentTreeItem;
                if (dti != null)
                {
                    qrvm.SelectedDocument = dti.Document;
                }
                else
                {
                    // A node of neither kind clears the document, so all three selections end up
                    // null.
                    qrvm.SelectedDocument = null;
                }

                // Runs only after all three properties are updated, so the view model sees a
                // consistent selection.
                qrvm.TreeSelectionChanged();
            }
        }

        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
        }

        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up the tree, so OriginalSource is the item that actually expanded,
            // which may be a nested one.
            TreeViewItem item = (TreeViewItem)e.OriginalSource;
            if (item != null)
            {
                item.BringIntoView();
                // The item itself is scrolled into view first, then its visual children from last
                // to first, so the request for child 0 is made last.
                for (int i = VisualTreeHelper.GetChildrenCount(item) - 1; i >= 0; i--)
                {
                    ((FrameworkElement)VisualTreeHelper.GetChild(item, i)).BringIntoView();
                }
            }
        }

        protected override void InitViewState()
        {
            base.InitViewState();
            if (Persistor != null)
            {
                GridLengthConverter glc = new GridLengthConverter();
                try
                {
                    // The key is "QueryResultView.Col1", with the current width as the default. If
                    // the conversion throws, the empty catch leaves the width unchanged.
                    Col1.Width = (GridLength)glc.ConvertFromString(Persistor.GetString(UniqViewId + "." + Col1.Name, Col1.Width.ToString()));
                }
                catch
                {}
            }
        }

        protected override void StoreViewState()
        {
            base.StoreViewState();
            if (Persistor != null)
            {
                // With the no-documents message visible or during a reset pass, no width is
                // written, so the previously stored width stays.
                if ((NoDocsError.Visibility != Visibility.Visible) && (!ResetView))
                {
                    Persistor.SetString(UniqViewId + "." + Col1.Name, Col1.ActualWidth.ToString());
                }
            }
        }

        private void TreeView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                QueryResultsViewModel qrvm = this.DataContext as QueryResultsViewModel;
                // Unlike the TextBlock handler, this one also requires a selected revision before
                // opening.
                if ((qrvm != null) && (qrvm.SelectedRevision != null) && qrvm.OpenCommand.CanExecute(null))
                {
                    qrvm.OpenCommand.Execute(null);
                }
            }
        }
    }
}
