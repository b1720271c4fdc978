/*
 * Code-behind for the date keyword editor. It keeps the validator pointed at the bound
 * KeywordView, and it normalizes and re-validates the value when the input box loses focus.
 */
using System.Windows;
using System.Windows.Controls;

namespace OnBaseAPI
{
    /// <summary>
    /// Interaction logic for KeywordDateView.xaml
    /// </summary>
    public partial class KeywordDateView : KeywordViewBase
    {
        public KeywordDateView()
        {
            this.DataContextChanged += KeywordDateView_DataContextChanged;
            InitializeComponent();
        }

        void KeywordDateView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becomes null when the DataContext is not a KeywordView.
            this.validator.Keyword = this.DataContext as KeywordView;
        }

        private void box_LostFocus(object sender, RoutedEventArgs e)
        {
            KeywordView kv = this.DataContext as KeywordView;
            if (kv == null)
                return;
            kv.NormalizeValue();
        }
    }
}
