using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BrowserAuth
{
    /// <summary>
    /// Signs in through the user's default web browser: the sign-in URL opens there, and the
    /// answer (code, state, scope) comes back as the query of the redirect to a listener on the
    /// loopback address (RedirectUri). A small modeless window waits meanwhile and lets the user cancel.
    /// </summary>
    public class DefaultBrowserAuthentication
    {
        private readonly IWin32Window _owner;

        public string RedirectUri { get; }

        public DefaultBrowserAuthentication(IWin32Window owner)
        {
            _owner = owner;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            RedirectUri = "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// Returns the redirect's query; it is empty when the user cancels. The task is complete
        /// when returned, so a caller on the UI thread may wait for it.
        /// </summary>
        public Task<NameValueCollection> Authentication(string url)
        {
            var result = new NameValueCollection();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(RedirectUri);
                listener.Start();
                Task<HttpListenerContext> pending = listener.GetContextAsync();

                string separator = url.EndsWith("&") || url.EndsWith("?") ? "" : (url.Contains("?") ? "&" : "?");
                string signInUrl = url + separator + "redirect_uri=" + Uri.EscapeDataString(RedirectUri);
                try
                {
                    Process.Start(signInUrl);
                }
                catch (System.ComponentModel.Win32Exception) when (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    // Mono opens no URL by itself there: the desktop's opener starts the browser.
                    Process.Start("xdg-open", "\"" + signInUrl + "\"");
                }

                // The window waits beside the caller's, which stays responsive: it closes when the
                // redirect arrives, or when the user cancels.
                using (var wait = new WaitForm())
                {
                    if (_owner != null && _owner.Handle != IntPtr.Zero) wait.Show(_owner); else wait.Show();
                    while (wait.Visible && !pending.IsCompleted)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                }

                if (pending.Status == TaskStatus.RanToCompletion)
                {
                    HttpListenerContext ctx = pending.Result;
                    result = ctx.Request.QueryString;
                    byte[] page = Encoding.UTF8.GetBytes("<html><body>The sign-in is complete. You can close this window.</body></html>");
                    ctx.Response.ContentType = "text/html; charset=UTF-8";
                    ctx.Response.ContentLength64 = page.Length;
                    ctx.Response.OutputStream.Write(page, 0, page.Length);
                    ctx.Response.Close();
                }
                listener.Stop();
            }
            return Task.FromResult(result);
        }

        private class WaitForm : Form
        {
            public WaitForm()
            {
                Name = "BrowserAuthWaitForm";
                Text = "Sign in";
                ClientSize = new Size(420, 110);
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterScreen;
                ShowInTaskbar = false;
                MinimizeBox = MaximizeBox = false;
                var label = new Label { Text = "Sign in with your web browser. This window closes when the sign-in is done.", Location = new Point(12, 12), Size = new Size(396, 40) };
                var cancel = new Button { Text = "Cancel", Location = new Point(320, 70), Size = new Size(88, 28) };
                cancel.Click += (s, e) => Close();
                Controls.Add(label);
                Controls.Add(cancel);
            }
        }
    }
}
