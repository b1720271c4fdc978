/*
 * Sign-in dialog form whose controls and layout all come from InitializeComponent.
 */
using System.Windows.Forms;

namespace GoogleDrive.Forms
{
    public partial class AuthInfoPanel : Form
    {
        public AuthInfoPanel()
        {
            InitializeComponent();
        }
    }
}
