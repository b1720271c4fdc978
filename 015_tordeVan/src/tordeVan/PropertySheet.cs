/*
 * Shows the configured servers in a list with connection state, user and credential-cache columns,
 * and lets the user add a server, remove one or connect to one by activating its row. Each
 * instance registers itself in a static table keyed by its window handle, so code holding only a
 * handle can get the sheet back through GetSheet; the entry is dropped when the handle is
 * destroyed. Unless built as standalone, the window gets only the child style and no border, so it
 * can sit inside another window. Two checkbox settings are loaded from the registry on
 * construction and written back by UpdateData, which also disposes the server collection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace tordeVan
{
    public partial class PropertySheet : Form
    {
        /// <summary>
        /// Win32 window style bits; WS_CHILD marks a window that lives inside a parent window.
        /// </summary>
        [Flags]
        public enum WS_STYLE
        {
            WS_CHILD = 0x40000000
        }

        public PropertySheet(Connector con, server_collection st, server_handler sh, IweldaVo_UI ui, bool standalone = false)
        {
            // Must be set before InitializeComponent and StoreSheet: reading Handle in StoreSheet
            // creates the window, and CreateParams reads this flag at that moment.
            standalone_ = standalone;
            InitializeComponent();

            StoreSheet();

            st_ = st;
            // The collection is initialized before refresh_server_table enumerates it.
            st_.init();
            sh_ = sh;
            ui_ = ui;

            connector_ = con;

            refresh_server_table();

            // Both options read as false when no registry value exists yet.
            tordeVan.PropertySheet.RegSet rs = new tordeVan.PropertySheet.RegSet();
            docid_in_title.Checked = rs.DocId;
            sync_save.Checked = rs.SyncSave;

            if (standalone_)
            {
                docid_in_title.Visible = false;
                sync_save.Visible = false;
                // The hidden checkboxes free space at the bottom, so the form is shortened by 50
                // pixels.
                this.Height -= 50; // adjust the height
            }
            else
            {
                this.FormBorderStyle = FormBorderStyle.None;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (!standalone_)
                {
                    // Assigns rather than adds WS_CHILD, so every other style bit from the base,
                    // such as caption and border, is dropped for embedded sheets.
                    cp.Style = (int)WS_STYLE.WS_CHILD;
                }
                return cp;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Runs while the handle is still valid, so the entry keyed by it can still be found
            // and removed.
            ClearSheet();
            base.OnHandleDestroyed(e);
        }

        protected void StoreSheet()
        {
            // Reading Handle forces the window to be created if it does not exist yet.
            if (!sheetList.ContainsKey(this.Handle))
            {
                sheetList.Add(this.Handle, this);
            }
        }

        protected void ClearSheet()
        {
            if (sheetList.ContainsKey(this.Handle))
            {
                sheetList.Remove(this.Handle);
            }
        }

        public static PropertySheet GetSheet(IntPtr hwnd)
        {
            PropertySheet dlg = null;
            // Returns null when no sheet is registered under the handle.
            sheetList.TryGetValue(hwnd, out dlg);
            return dlg;
        }

        public static PropertySheet GetSheet(int hWnd)
        {
            // Overload for callers that pass the handle as an int.
            return GetSheet((IntPtr)hWnd);
        }

        public class RegSet : DmsNetCommon.RegistrySettings
        {
            /// <summary>
            /// Settings live under a registry location derived from the Connector's prog id, so
            /// every sheet shares them.
            /// </summary>
            public RegSet() : base(Connector.GetProgId(typeof(Connector)))
            { }

            public bool DocId
            {
                get { return Convert.ToBoolean(RegistryHome().GetValue(nameDocId, false)); }
                set { RegistryHome().SetValue(nameDocId, value); }
            }

            private string nameDocId = "DocId";

            public bool SyncSave
            {
                get { return Convert.ToBoolean(RegistryHome().GetValue(nameSyncSave, false)); }
                set { RegistryHome().SetValue(nameSyncSave, value); }
            }

            private string nameSyncSave = "SyncSave";
        }

        /// <summary>
        /// Static, so one table is shared by all sheets in the process.
        /// </summary>
        protected static Dictionary<IntPtr, PropertySheet> sheetList = new Dictionary<IntPtr, PropertySheet>();

        public void CheckData()
        {
        }

        public void UpdateData(int hWnd)
        {
            CheckData();

            // DocID in title
            PropertySheet.RegSet rs = new PropertySheet.RegSet();
            // Persists the checkbox states; the server collection is disposed right after, so this
            // should be the sheet's last use of st_.
            rs.DocId = docid_in_title.Checked;
            rs.SyncSave = sync_save.Checked;

            st_.Dispose();
        }

        public void ShowHelp()
        {
        }

        private Connector connector_;
        private server_collection st_;
        private server_handler sh_;
        private IweldaVo_UI ui_;
        protected bool standalone_;

        private void btnAddServer_Click(object sender, EventArgs e)
        {
            try
            {
                // Item1 is the session; Item2 and Item3 are passed through to add_session. A null
                // tuple or null session means nothing is added.
                Tuple<weldaVo.Work.Tools.Host.IWHostSession2, bool, bool> rc = sh_.create_session(ui_, null);
                if (rc != null && rc.Item1 != null)
                {
                    st_.add_session(ui_, sh_, rc.Item1, rc.Item2, rc.Item3, false);
                    // The newly added server's domain becomes the default before the table is
                    // rebuilt.
                    st_.set_default_server(rc.Item1.Domain);
                    refresh_server_table();
                    st_.set_changed(true);
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves the list and the collection as they were.
                ex.ToString();
                // nothing to do currently
            }
        }

        private void btnRemoveServer_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedIndices.Count > 0)
            {
                int selected_index = listView1.SelectedIndices[0];

                ListViewItem lvi = listView1.SelectedItems[0];

                CServer server = st_.get_server(lvi.Text);

                // If no server matches the row text, the row stays in the list.
                if (server != null)
                {
                    st_.delete_server(server.Host);
                    // remove it
                    listView1.Items.Remove(lvi);
                }

                // Keeps a neighbour selected: with 3 rows and index 2 removed, 2 rows remain, so
                // index 1 is selected; removing the only row gives -1 and nothing is selected.
                if (selected_index >= listView1.Items.Count)
                {
                    --selected_index;
                }

                if (selected_index >= 0)
                {
                    listView1.Items[selected_index].Selected = true;
                }

                listView1.Focus();

                // Marked changed even when the lookup found no server.
                st_.set_changed(true);
            }
        }

        private void PropertySheet_Load(object sender, EventArgs e)
        {
            // Brings the sheet to the front and gives it focus once loaded.
            this.Activate();
        }

        private void refresh_server_table()
        {
            // Rebuilt from scratch on every call, one row per entry in st_, with hosts shown
            // lower-cased.
            listView1.Items.Clear();

            foreach (var kvp in st_)
            {
                ListViewItem lvi = listView1.Items.Add(kvp.Value.Host.ToLower());
                // Name matches the text so the row can be found by key.
                lvi.Name = lvi.Text;

                // Example: Version "5" gives "V5 (apis: ...)", while an empty version gives just
                // "apis: ...".
                string tooltiptext = String.IsNullOrEmpty(kvp.Value.Version) ? "apis: " + kvp.Value.get_supported_api_versions() : "V" + kvp.Value.Version + " (apis: " + kvp.Value.get_supported_api_versions() + ")";
                lvi.ToolTipText = tooltiptext;

                CServer server = st_.get_server(kvp.Value.Host);

                if (server != null)
                {
                    // Indexes match il_connected: 0 is the disconnected image, 1 the connected
                    // one.
                    lvi.StateImageIndex = server.Connected ? 1 : 0;

                    // Subitems are added only when the server lookup succeeds; the user column
                    // stays blank while disconnected.
                    lvi.SubItems.Add(server.Connected ? server.Handler.get_username(server) : "");

                    lvi.SubItems.Add(server.Use_CredCache == true ? tordeVan.Properties.Resources.MsgYes : tordeVan.Properties.Resources.MsgNo);
                }
            }

        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Removal needs exactly one selected row.
            bool value = listView1.SelectedItems.Count == 1;

            // A server cannot be removed while documents from it are open
            if(value == true)
            {
                CServer server = st_.get_server(listView1.SelectedItems[0].Text);

                if(server != null)
                {
                    // The host is lower-cased for the open-documents check; if no server matches
                    // the row, the button stays enabled.
                    value = !connector_.HasOpenedDocumentsFromServer(server.Host.ToLower());
                }
            }
            btnRemoveServer.Enabled = value;
        }

        private void listView1__ItemActivate(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                var lvi = listView1.SelectedItems[0];

                CServer server = st_.get_server(lvi.Text);

                // The state before the attempt decides below whether the row changed.
                bool was_connected = server.Connected;

                if (!was_connected)
                {
                    // Attempt to connect to the server
                    try
                    {
                        // make_connection may return a different server object, which is used from
                        // here on.
                        server = sh_.make_connection(st_, server);
                    }
                    catch
                    {
                        // Need to force update in case the credentials were invalid
                    }
                }

                bool connected = server.Connected;

                if (was_connected != connected)
                {
                    if (connected)
                    {
                        // A server that has just connected becomes the default.
                        st_.set_default_server(server.Host);

                        lvi.SubItems.Add(server.Handler.get_username(server));
                        lvi.StateImageIndex = 1;
                    }
                    else
                    {
                        lvi.SubItems.Remove(lvi.SubItems[0]);
                        lvi.StateImageIndex = 0;
                    }
                }

                // The whole table is rebuilt, replacing the row edits above with fresh values.
                refresh_server_table();

                // Stays disabled until the selection changes again and SelectedIndexChanged
                // recomputes it.
                btnRemoveServer.Enabled = false;
            }
        }

        private void listView1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any character key on a single selected row acts like activating it, so it can start
            // a connection attempt.
            if (listView1.SelectedItems.Count != 1) return;

            listView1__ItemActivate(sender, e);
        }

        public PropertySheet()
        {
            // Here standalone_ keeps its default of false, so the border is always removed; this
            // constructor does not register the sheet in sheetList and leaves the server fields
            // unset.
            InitializeComponent();

            if (!standalone_)
            {
                this.FormBorderStyle = FormBorderStyle.None;
            }
        }
    }
}
