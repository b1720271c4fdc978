/*
 * Runs an OAuth2 authorization page inside an embedded browser and captures the result from the
 * redirect. The constructor parses the authorization URL and reads its redirect_uri query
 * parameter. Load restores the saved window position and starts navigation. Each Navigated event
 * compares the current host with the redirect host; once they match, it stores the query, copies
 * the "code" parameter into AuthCode and sets DialogResult, which ends a modal ShowDialog. The
 * window position is saved to user settings when the form closes.
 */
using DmsNetCommon.IconHelper;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DmsNetCommon.Forms
{
    public sealed partial class GetUserAuthorizationForm : Form
    {
        private Uri oauth2URI { get; set; }
        private Uri redirectURI { get; set; }
        public string AuthCode { get; private set; }
        public string ResponseQuery { get; private set; }

        public GetUserAuthorizationForm(IconName iconName, string oauth2_uri)
        {
            InitializeComponent();

            #region set icon
            string s = Enum.GetName(typeof(IconName), iconName);
            // The icon resource is looked up by the enum member's name, so each IconName member
            // needs a resource with the same name.
            Icon = (System.Drawing.Icon)DmsNetCommon.Properties.Resources.ResourceManager.GetObject(s);
            #endregion

            oauth2URI = new Uri(oauth2_uri);

            var query = System.Web.HttpUtility.ParseQueryString(oauth2URI.Query);
            // Without a redirect_uri parameter, redirectURI stays null and the Navigated handler
            // never sets DialogResult.
            if (query.Count > 0 && query["redirect_uri"] != null)
            {
                redirectURI = new Uri(query["redirect_uri"]);
            }

            AuthCode = string.Empty;
            ResponseQuery = string.Empty;
        }

        private void GetUserAuthorizationForm_Load(object sender, EventArgs e)
        {
            // Point.IsEmpty is true for (0,0), so a position saved at the screen origin counts as
            // no saved position.
            if (!DmsNetCommon.Properties.Settings.Default.GetUserAuthorizationForm_Location.IsEmpty)
            {
                Location = DmsNetCommon.Properties.Settings.Default.GetUserAuthorizationForm_Location;
            }

            webBrowser1.ScriptErrorsSuppressed = false;
            webBrowser1.Navigate(oauth2URI);
        }

        private void WebBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Text = webBrowser1.DocumentTitle;

            // Only the host is compared, so any page on the redirect host ends the dialog,
            // whatever its path.
            if ((webBrowser1.Url != null) && (redirectURI != null) && webBrowser1.Url.Host.Equals(redirectURI.Host))
            {
                ResponseQuery = webBrowser1.Url.Query;

                var code = System.Web.HttpUtility.ParseQueryString(webBrowser1.Url.Query);
                if (code != null && code.Count > 0 && code["code"] != null)
                {
                    AuthCode = code["code"];
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        private void WebBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            ((WebBrowser)sender).Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);

            string scriptBlockReference = "document.body.style.overflow ='hidden'";
            ((WebBrowser)sender).Document.InvokeScript("execScript", new Object[] { scriptBlockReference, "JavaScript" });
        }

        private void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // Ignore the error by setting Handled to True  
            e.Handled = true;
        }

        private void GetUserAuthorizationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DmsNetCommon.Properties.Settings.Default.GetUserAuthorizationForm_Location = Location;
            DmsNetCommon.Properties.Settings.Default.Save();
        }
    }
}
