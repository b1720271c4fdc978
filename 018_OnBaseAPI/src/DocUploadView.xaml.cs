/*
 * Code-behind for the document upload view: it loads the XAML layout and reports the fixed
 * identifier "DocUploadView" through both ViewId and UniqViewId.
 */
using System.Windows;
using System.Windows.Controls;

namespace OnBaseAPI
{    
    /// <summary>
    /// Interaction logic for DocUploadView.xaml
    /// </summary>
    public partial class DocUploadView : ViewBase
    {
        public static string ViewId { get { return "DocUploadView"; } }
        public override string UniqViewId { get { return ViewId; } }

        public DocUploadView()
        {
            InitializeComponent();
        }
    }
}
