/*
 * Code-behind for the multiselect keyword editor, which points its validator at the bound
 * KeywordView, or at null, each time the DataContext changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace OnBaseAPI
{
    /// <summary>
    /// Interaction logic for KeywordMultiselectView.xaml
    /// </summary>
    public partial class KeywordMultiselectView : KeywordViewBase
    {
        public KeywordMultiselectView()
        {
            this.DataContextChanged += KeywordMultiselectView_DataContextChanged;
            InitializeComponent();
        }

        void KeywordMultiselectView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.validator.Keyword = this.DataContext as KeywordView;
        }
    }
}
