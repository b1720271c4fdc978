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
        /// The relation (And/Or) picker of a search keyword.
        /// </summary>
        public RelationView()
        {
            InitializeComponent();
        }
    }
}
