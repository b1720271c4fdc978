using System.Windows;
using System.Windows.Controls;

namespace OnBaseAPI
{
    /// <summary>
    /// Interaction logic for RelationView.xaml
    /// </summary>
    public partial class RelationView : UserControl
    {
        /// <summary>
        /// Empty view that only loads its XAML.
        /// </summary>
        public RelationView()
        {
            InitializeComponent();
        }
    }
}
