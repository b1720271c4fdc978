using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Res = OnBaseAPI.Properties.Resources;

namespace OnBaseConnectorCore
{
    /// <summary>
    /// The connector's page in the host's settings: the OnBase server, data source and sign-in,
    /// kept under Connector.RegKey (the password protected for the user).
    /// </summary>
    public class SettingsPage : UserControl
    {
        private static readonly List<SettingsPage> pages = new List<SettingsPage>();

        private readonly TextBox serverUrl = new TextBox { Name = "serverUrl" };
        private readonly TextBox dataSource = new TextBox { Name = "dataSource" };
        private readonly TextBox userName = new TextBox { Name = "userName" };
        private readonly TextBox password = new TextBox { Name = "password", UseSystemPasswordChar = true };
        private readonly RadioButton ntAuth = new RadioButton { Name = "ntAuth", Text = Res.NTAuthentication, AutoSize = true };
        private readonly RadioButton onBaseAuth = new RadioButton { Name = "onBaseAuth", Text = Res.OnBaseAuthentication, AutoSize = true };

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        public SettingsPage()
        {
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            AddRow(table, Res.ServerUrl, serverUrl);
            AddRow(table, Res.DataSource, dataSource);
            AddRow(table, "", ntAuth);
            AddRow(table, "", onBaseAuth);
            AddRow(table, Res.Username, userName);
            AddRow(table, Res.Password, password);
            Controls.Add(table);
            Size = new Size(420, 200);
            onBaseAuth.CheckedChanged += (s, e) => userName.Enabled = password.Enabled = onBaseAuth.Checked;

            serverUrl.Text = Connector.GetSetting("ServerUrl");
            dataSource.Text = Connector.GetSetting("DataSource");
            userName.Text = Connector.GetSetting("UserName");
            password.Text = DmsNetCommon.Security.DataProtection.Unprotect(Connector.GetSetting("Secret")) ?? "";
            ntAuth.Checked = Connector.GetSetting("NTAuthentication") == "1";
            onBaseAuth.Checked = !ntAuth.Checked;
        }

        private static void AddRow(TableLayoutPanel table, string label, Control ctrl)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            ctrl.Dock = DockStyle.Fill;
            table.Controls.Add(ctrl);
        }

        /// <summary>
        /// Creates the page in the host's window (a managed window takes it as a child control)
        /// and gives its handle, the id of the later calls.
        /// </summary>
        public static int Create(IntPtr parent)
        {
            SettingsPage page = new SettingsPage();
            Control host = Control.FromHandle(parent);
            if (host != null)
                page.Parent = host;
            else
                SetParent(page.Handle, parent);
            pages.Add(page);
            page.Disposed += (s, e) => pages.Remove(page);
            return page.Handle.ToInt32();
        }

        /// <summary>
        /// The page with that handle, or the page in the host window with that handle.
        /// </summary>
        public static SettingsPage GetPage(int hWnd)
        {
            return pages.FirstOrDefault(p => p.Handle.ToInt32() == hWnd || (p.Parent != null && p.Parent.Handle.ToInt32() == hWnd));
        }

        /// <summary>
        /// A server URL is needed, and a user name unless NT authentication is chosen.
        /// </summary>
        public bool CheckData()
        {
            return serverUrl.Text.Trim().Length > 0 && (ntAuth.Checked || userName.Text.Trim().Length > 0);
        }

        public void UpdateData()
        {
            Connector.SetSetting("ServerUrl", serverUrl.Text.Trim());
            Connector.SetSetting("DataSource", dataSource.Text.Trim());
            Connector.SetSetting("UserName", userName.Text.Trim());
            Connector.SetSetting("Secret", DmsNetCommon.Security.DataProtection.Protect(password.Text));
            Connector.SetSetting("NTAuthentication", ntAuth.Checked ? "1" : "0");
        }
    }
}
