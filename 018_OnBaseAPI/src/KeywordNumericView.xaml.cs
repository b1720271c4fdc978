/*
 * Code-behind for the numeric keyword editor, which points its validator at the bound KeywordView,
 * or at null, each time the DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace OnBaseAPI
{
    /// <summary>
    /// Interaction logic for KeywordNumericView.xaml
    /// </summary>
    public partial class KeywordNumericView : KeywordViewBase
    {
        public KeywordNumericView()
        {
            this.DataContextChanged += KeywordNumericView_DataContextChanged;
            InitializeComponent();
        }

        void KeywordNumericView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.validator.Keyword = this.DataContext as KeywordView;
        }
    }
}
