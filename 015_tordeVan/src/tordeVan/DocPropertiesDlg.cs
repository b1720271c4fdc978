/*
 * Shows a document's properties page from a server inside an embedded WebView2 browser, in a
 * dialog whose position and size persist across sessions. The constructor starts the browser's
 * asynchronous setup, which sends an auth cookie and loads the page. Load restores the saved
 * bounds and pulls the window back onto the screen, and FormClosing saves the bounds again.
 * Resizing keeps the browser filling the client area.
 */
using Galtarix.PowerPDF.globals;
using Microsoft.Web.WebView2.Core;
using System;
using System.Windows.Forms;

namespace tordeVan
{
    public partial class DocPropertiesDlg : Form
    {
        /// <summary>
        /// Kept so that Load can set the page again if the browser core is already ready by then.
        /// </summary>
        private Uri dialogURI { get; set; }

        public DocPropertiesDlg(string title, string server_url, string uriString, string token)
        {
            InitializeComponent();
            Resize += new EventHandler(Form_Resize);
            // Not awaited, so setup carries on after the constructor returns, and dialogURI is
            // assigned while it is still running.
            InitializeAsync(server_url, uriString, token);
            dialogURI = new Uri(uriString);
            Text = title;
        }

        // Resize the WebView when the form's size changes.
        private void Form_Resize(Object sender, EventArgs e)
        {
            // Size(Point) turns the negative designer offset (-7,-3) into a size, so subtracting
            // it grows the browser: a 454x510 client area gives 461x513, covering the right and
            // bottom edges.
            webView21.Size = ClientSize - new System.Drawing.Size(webView21.Location);
        }

        private async void InitializeAsync(string server_url, string uriString, string token)
        {
            // The browser profile lives in the app data folder.
            var env = await CoreWebView2Environment.CreateAsync(null, globals.appdata_folder);
            await webView21.EnsureCoreWebView2Async(env);

            // On every new document, the page posts its own URL back to the host.
            await webView21.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync("window.chrome.webview.postMessage(window.document.URL);");
            var serverUri = new Uri(server_url);
            // The cookie is scoped to the server's host and the root path, and it is added before
            // Source is set so the first request carries the token.
            var tokenCookie = webView21.CoreWebView2.CookieManager.CreateCookie("X-Auth-Token", token, serverUri.Host, "/");
            webView21.CoreWebView2.CookieManager.AddOrUpdateCookie(tokenCookie);
            webView21.Source = new Uri(uriString, UriKind.Absolute);
        }

        private void DocPropertiesDlg_Load(object sender, EventArgs e)
        {
            // Replaces the title passed to the constructor.
            Text = Properties.Resources.MenuDocPropsTooltip;
            Location = Properties.Settings.Default.DocPropertiesLocation;
            Size = Properties.Settings.Default.DocPropertiesSize;

            // This is the working area of the screen holding most of the saved bounds.
            var boundWorkingArea = Screen.GetWorkingArea(DesktopBounds);

            // window isn't fully inside the working area
            if (!boundWorkingArea.Contains(DesktopBounds))
            {
                // horizontally out of bounds
                if (DesktopBounds.Left < boundWorkingArea.Left)
                {
                    // move it inside the left side
                    var tempLeft = Left + (boundWorkingArea.Left - DesktopBounds.Left);
                    Left = tempLeft;
                    Width = DesktopBounds.Width;
                }
                else if (DesktopBounds.Right > boundWorkingArea.Right)
                {
                    // move it inside the right side
                    var tempLeft = Left - Math.Min(DesktopBounds.Right - boundWorkingArea.Right, DesktopBounds.Left - boundWorkingArea.Left);
                    // The Min caps the shift at the gap to the working area's left edge. For an
                    // area 0–1920 and a window with Left 1800 and Width 400, the overhang is 280
                    // and the gap 1800, so Left becomes 1520.
                    Left = tempLeft;
                    Width = DesktopBounds.Width;
                }

                // vertically out of bounds
                if (DesktopBounds.Bottom > boundWorkingArea.Bottom)
                {
                    // move it inside the bottom side
                    var tempTop = Top - Math.Min(DesktopBounds.Bottom - boundWorkingArea.Bottom, DesktopBounds.Top - boundWorkingArea.Top);
                    Top = tempTop;
                    Height = DesktopBounds.Height;
                }
                else if (DesktopBounds.Top < boundWorkingArea.Top)
                {
                    // move it inside the top side
                    var tempTop = Top + (boundWorkingArea.Top - DesktopBounds.Top);
                    Top = tempTop;
                    Height = DesktopBounds.Height;
                }

                // width larger than working area
                if (Size.Width > boundWorkingArea.Width)
                {
                    // This runs after the moves, so a window wider than the screen ends up at its
                    // left edge and is cut to fit.
                    var tempSize = new System.Drawing.Size(boundWorkingArea.Width, Size.Height);
                    Size = tempSize;
                }
                // height larger than working area
                if (Height > boundWorkingArea.Height)
                {
                    var tempSize = new System.Drawing.Size(Size.Width, boundWorkingArea.Height);
                    Size = tempSize;
                }
            }

            // This is only non-null if the asynchronous setup has already finished.
            if (webView21.CoreWebView2 != null)
            {
                webView21.Source = dialogURI;
            }
        }

        private void DocPropertiesDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            Properties.Settings.Default.DocPropertiesLocation = Location;
            if (WindowState == System.Windows.Forms.FormWindowState.Normal)
            {
                Properties.Settings.Default.DocPropertiesSize = Size;
            }
            else
            {
                // When maximised or minimised, this stores the normal-state size so the next open
                // is not restored at full screen.
                Properties.Settings.Default.DocPropertiesSize = RestoreBounds.Size;
            }
            Properties.Settings.Default.Save();
        }
    }
}
