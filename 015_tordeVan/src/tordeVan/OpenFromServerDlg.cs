/*
 * Builds a prompt that says which server document and version this is and what the latest version
 * is, then asks how to open it. The designer buttons close the dialog with Yes, No or Cancel.
 */
using System;
using System.Windows.Forms;

namespace tordeVan
{
    public partial class OpenFromServerDlg : Form
    {
        string DocName;
        string DocVersion;
        string DocLatestVersion;
        string ServerName;

        public OpenFromServerDlg(string serverName, string docName, string docVersion, string docLatestVersion)
        {
            ServerName = serverName;
            DocName = docName;
            DocVersion = docVersion;
            DocLatestVersion = docLatestVersion;

            // The document name, version and server fill placeholders 0, 1 and 2 of the resource
            // text.
            string strFromServer = String.Format(Properties.Resources.MsgDocIsFromDMS, docName, docVersion, serverName);

            string strLatestDocVersion = String.Format(Properties.Resources.MsgLatestDocVersion, docLatestVersion);

            string strOpenFromServer = Properties.Resources.MsgOpenFromServer;

            InitializeComponent();
            // The three messages appear on separate lines of the label.
            labelExplanation.Text = strFromServer + "\n\r" + strLatestDocVersion + "\n\r" + strOpenFromServer;
        }
    }
}
