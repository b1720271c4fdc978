/*
 * Code-behind for the upload conflict dialog. On load it selects the first entry of docs and shows
 * the related-document notice. It pushes page numbers typed in a text box to
 * DocUploadConflictViewModel and reverts input it cannot accept. It also saves and restores the
 * width of Col1 and the height of Row1 through Persistor, under keys made of the view ID and the
 * element name.
 */
using System;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OnBaseAPI
{
    /// <summary>
    /// Interaction logic for DocUploadConflictView.xaml
    /// </summary>
    public partial class DocUploadConflictView : ViewBase
    {
        /// <summary>
        /// Static ID of this view; it also serves as the prefix of every persisted layout key.
        /// </summary>
        public static string ViewId { get { return "DocUploadConflictView"; } }

        public override string UniqViewId { get { return ViewId; } } 

        public DocUploadConflictView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            if (docs != null && docs.HasItems)
            {
                docs.SelectedItem = docs.Items[0];
            }
            alertBox.Text = Properties.Resources.RelatedDocumentNotification;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            DocUploadConflictViewModel vm = DataContext as DocUploadConflictViewModel;
            if (vm != null && tb != null)
            {
                int page = -1;
                // All returns true for empty text. TryParse then fails and sets page to 0,
                // SetPageNumDirect ignores 0, and the box is left empty. A digit string too long
                // for Int32 likewise ends with page 0 and no revert.
                if (tb.Text.All(x => char.IsDigit(x)))
                {
                    Int32.TryParse(tb.Text, out page);
                    vm.SetPageNumDirect(page);
                }
                // Non-digit input keeps page at -1. Input above PageCount, for example 9 when
                // PageCount is 5, is reverted to the current PageNum.
                if (page < 0 || page > vm.PageCount)
                {
                    // Replacing Text moves the caret, so its old index is restored afterwards.
                    int idx = tb.CaretIndex;
                    tb.Text = vm.PageNum.ToString();
                    tb.CaretIndex = idx;
                }
            }

        }

        protected override void InitViewState()
        {
            base.InitViewState();
            if (Persistor != null)
            {
                GridLengthConverter GridLengthConverter = new GridLengthConverter();
                try
                {
                    // Skipped when ResetView is set. The current size serves as the default
                    // string, and any conversion failure is swallowed, leaving the XAML sizes in
                    // place.
                    if (!ResetView)
                    {
                        Col1.Width = (GridLength)GridLengthConverter.ConvertFromString(Persistor.GetString(UniqViewId + "." + Col1.Name, Col1.Width.ToString()));
                        Row1.Height = (GridLength)GridLengthConverter.ConvertFromString(Persistor.GetString(UniqViewId + "." + Row1.Name, Row1.Height.ToString()));
                    }
                }
                catch
                {
                }
            }
        }

        protected override void StoreViewState()
        {
            base.StoreViewState();
            if (Persistor != null)
            {
                // Stores actual pixel sizes, so a star-sized column or row is restored as a fixed
                // pixel size next time.
                Persistor.SetString(UniqViewId + "." + Col1.Name, Col1.ActualWidth.ToString());
                Persistor.SetString(UniqViewId + "." + Row1.Name, Row1.ActualHeight.ToString());
            }
        }

    }
}
