using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DmsNetCommon;
using GoogleDrive.Core;

namespace GoogleDrive.Forms
{
    /// <summary>
    /// Property sheets for Dynamic Property Sheet (DSP) of Document Server.
    /// </summary>
    public class PropertySheet : Form
    {
        /// <summary>
        /// These flag values are Win32 window styles. CreateParams combines them so the form can be
        /// hosted inside another window.
        /// </summary>
        [System.Flags]
        public enum DS_STYLE : int
        {
            DS_CONTROL = 0x0400
        }

        [System.Flags]
        public enum WS_STYLE : int
        {
            WS_CHILD = 0x40000000
        }

        [System.Flags]
        public enum WS_EX_STYLE : int
        {
            WS_EX_CONTROLPARENT = 0x00010000
        }

        /// <summary>
        /// creparam.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base .CreateParams;
                // The base Style is replaced, not extended. WS_CHILD plus DS_CONTROL makes the
                // form act as an embedded child control, so the usual top-level caption and border
                // styles are dropped.
                cp.Style = (int) (WS_STYLE. WS_CHILD |(WS_STYLE) DS_STYLE.DS_CONTROL);
                // WS_EX_CONTROLPARENT lets Tab navigation from the host window move into this
                // sheet's controls.
                cp.ExStyle = (int) WS_EX_STYLE.WS_EX_CONTROLPARENT;
                return cp;
            }
        }

        /// <summary>
        /// CheckData.
        /// </summary>
        public void CheckData()
        { }

        /// <summary>
        /// UpdateData.
        /// </summary>
        public void UpdateData()
        {
            // Applying the sheet means saving. The account list and the sync-save flag are written
            // back as a whole.
            SaveSettings();
        }

        /// <summary>
        /// ShowHelp.
        /// </summary>
        public void ShowHelp()
        {
            throw new NotImplementedException("ShowHelp");
        }

        /// <summary>
        /// Watching Sheet maintenance management of.
        /// </summary>
        protected static Dictionary<IntPtr, PropertySheet> sheetList = new Dictionary<IntPtr, PropertySheet>();
        
        /// <summary>
        /// If you delete an account. Because it should automatically TokenFile is deleted, harbored temporarily, when the release, and delete the file.
        /// </summary>
        private List<string> RemovedAccounts { get; set; }
        
        /// <summary>
        /// PropertySheet Settings used by the
        /// </summary>
        private StoredSettings Settings = null;
        
        /// <summary>
        /// Connector.
        /// </summary>
        private Connector Connector = null;

        private System.ComponentModel.IContainer components = null;
        private Button buttonRemove;
        private Button buttonAdd;
        private Label labelHeader;
        private ListView listViewAccounts;
        private ColumnHeader columnHeaderEmail;
        private ColumnHeader columnHeaderAccountName;
        private CheckBox checkBoxSyncSave;

        /// <summary>
        /// DPS handle destroyed.
        /// </summary>
        /// <param name="e">The EventArgs.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ClearSheet();
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PropertySheet()
        {
            InitializeComponent();

            // Remove button is set to disable
            SetRemoveButtonState();

            // Set up of ListViewItem comparer to the ListView and
            listViewAccounts.ListViewItemSorter = new ListViewItemComparer(0);

            // Setting will use StoredSettings instance only.
            // Settings must use a singleton. Otherwise there will be an unexpected operation (user account duplication or lack of) at the time of HWND object is generated.
            Settings = new StoredSettings(true);

            // These are reserved to the account.
            RemovedAccounts = new List<string>();
        }

        /// <summary>
        /// DPS.
        /// </summary>
        public PropertySheet(Connector connector) : this()
        {
            // this.Handleガ作成実行される前のタイミング
            // for every Sheet.
            StoreSheet();

            // Setting information is loaded.
            LoadSettings();

            // Connector is the.
            this.Connector = connector;
        }

        /// <summary>
        /// Setting information from the DB will load.
        /// </summary>
        private void LoadSettings()
        {
            // Reload before reading the accounts, so the list shows what is stored now.
            Settings.Load();

            var accounts = Settings.GetAccounts();
            foreach (var account in accounts)
            {
                // It was set when the registration token information can be retrieved. If you can not add an account acquired from Settings.
                if (string.IsNullOrEmpty(GoogleApiWrapper.GetTokenFileName(account.ID)) == false)
                {
                    AddAccount(account.Email, account.DisplayName, account.ID);
                }
            }

            checkBoxSyncSave.Checked = Settings.IsSyncSave();
        }

        /// <summary>
        /// It will save the settings information in the DB.
        /// </summary>
        private void SaveSettings()
        {
            // Duplicates if the previous DPS editing, if there is you account info is once cleared.
            Settings.Load();
            // Stored accounts are cleared and rebuilt from the list. Rebuilding on top of the
            // previous state would duplicate accounts that are already stored.
            Settings.ClearAccounts();

            // Sets the list of accounts in the ListView The updated Settings
            foreach (ListViewItem item in listViewAccounts.Items)
            {
                // An item without a Tag is stored with an empty ID, because GetAccountLocalId
                // returns "".
                Settings.AddAccount(new ConnectorAccount()
                {
                    Email = GetAccountEmail(item),
                    DisplayName = GetAccountOwner(item),
                    ID = GetAccountLocalId(item)
                });
            }

            Settings.SetSyncSave(checkBoxSyncSave.Checked);

            // save
            Settings.Save();

            // Once the account has been removed, should the Connector instance is released.
            // AccountSet is originally event objects that corresponding to the account of solid.
            // If you leave as the account is deleted will be saved again, a big problem occurs.
            // So I'm also removing the token information that has been registered.
            // At this time, the release account of temporarily held from the Settings.accountsObj
            // If you remove the AccountSet and this status information, will be out of sync.
            foreach (string id in RemovedAccounts)
            {
                // remove token
                string path = GoogleApiWrapper.GetTokenFileName(id);
                // Token files are deleted only after Save succeeds. If Save throws, the removed
                // accounts keep their tokens. RemovedAccounts is never cleared, so the Exists
                // check lets a later save skip files that are already gone.
                if (string.IsNullOrEmpty(path) == false && System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
            }
        }

        /// <summary>
        /// It will add an account.
        /// </summary>
        /// <param name="email">The e-mail address.</param>
        /// <param name="owner">The displayed characters string in the list.</param>
        /// <param name="localUserId">The user unique ID provided by Google.</param>
        protected void AddAccount(string email, string owner, string localUserId)
        {
            ListViewItem item = new ListViewItem(owner);
            item.SubItems.Add(email);

            // With a null ID the Tag stays null, and GetAccountLocalId reads it back as "".
            if (localUserId != null)
            {
                item.Tag = localUserId;
            }

            listViewAccounts.Items.Add(item);
        }

        /// <summary>
        /// To remove the account.
        /// </summary>
        /// <param name="item">The ListViewItem set in the account information.</param>
        protected void RemoveAccount(ListViewItem item)
        {
            // Removal only drops the row and remembers its ID. The token file survives until the
            // next SaveSettings.
            listViewAccounts.Items.Remove(item);
            RemovedAccounts.Add(item.Tag as string);
        }

        /// <summary>
        /// To see if the account already exists.
        /// </summary>
        /// <param name="name">E-mail to be verified.</param>
        /// <returns>It returns true if the account already exists.</returns>
        protected bool AccountExist(string name)
        {
            foreach (ListViewItem item in listViewAccounts.Items)
            {
                // The e-mail match is exact and case-sensitive, so addresses that differ only in
                // case count as different accounts.
                if (GetAccountEmail(item) == name)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Obtains the user unique ID from ListViewItem. ListViewItem throughout treated transfer in the form because it is easier than the ListView.
        /// </summary>
        /// <param name="item">ListViewItem in question.</param>
        /// <returns>The user unique ID.</returns>
        protected string GetAccountLocalId(ListViewItem item)
        {
            // Returns "" when the item or its Tag is null, so callers never get null.
            if (item != null && item.SubItems != null && item.Tag != null)
            {
                return Convert.ToString(item.Tag);
            }

            return "";
        }

        /// <summary>
        /// Obtain the e-mail address from ListViewItem.
        /// </summary>
        /// <param name="item">ListViewItem in question.</param>
        /// <returns>E-mail address.</returns>
        protected string GetAccountEmail(ListViewItem item)
        {
            if (item != null && item.SubItems != null && item.SubItems.Count > 1 && item.SubItems[1] != null)
            {
                return item.SubItems[1].Text;
            }

            return "";
        }

        /// <summary>
        /// Get the character string to be displayed in the list of ListViewItem.
        /// </summary>
        /// <param name="item">ListViewItem in question.</param>
        /// <returns>Owner name.</returns>
        protected string GetAccountOwner(ListViewItem item)
        {
            if (item != null && item.SubItems != null && item.SubItems.Count > 0 && item.SubItems[0] != null)
            {
                return item.SubItems[0].Text;
            }

            return "";
        }

        /// <summary>
        /// For the maintenance management, set to be managed by source.
        /// </summary>
        protected void StoreSheet()
        {
            // Reading Handle creates the window handle if it does not exist yet, and CreateParams
            // is applied at that point. The handle is the key into the shared sheetList, which
            // holds every open sheet.
            if (sheetList.ContainsKey(this.Handle) == false)
            {
                sheetList.Add(this.Handle, this);
            }
        }

        /// <summary>
        /// Clear from the management directory.
        /// </summary>
        protected void ClearSheet()
        {
            if (sheetList.ContainsKey(this.Handle))
            {
                sheetList.Remove(this.Handle);
            }
        }

        /// <summary>
        /// Reference from the handle DPS instance.
        /// </summary>
        /// <param name="hwnd">Window handle.</param>
        /// <returns>It returns the Dynamic Property Sheet（DPS）instance. NULL if not found. </returns>
        public static PropertySheet GetSheet(IntPtr hwnd)
        {
            PropertySheet sheet = null;
            // TryGetValue leaves sheet null when the handle is not registered.
            sheetList.TryGetValue(hwnd, out sheet);

            return sheet;
        }

        /// <summary>
        /// Reference from the handle DPS instance.
        /// </summary>
        /// <param name="hwnd">Window handle.</param>
        /// <returns>It returns the Dynamic Property Sheet（DPS）instance. NULL if not found. </returns>
        public static PropertySheet GetSheet(int hWnd)
        {
            return GetSheet(new IntPtr(hWnd));
        }

        /// <summary>
        /// Asks the user to sign in and adds the authenticated account.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                using (GoogleApiWrapper wrapper = new GoogleApiWrapper())
                {
                    // Result blocks the UI thread until sign-in finishes. A failure inside the
                    // task surfaces as an AggregateException, which is why the catch below looks
                    // at InnerException.
                    UserInfo userInfo = wrapper.AskUserToAuthenticate(this).Result;
                    if (userInfo != null)
                    {
                        if (AccountExist(userInfo.Email) == false)
                        {
                            AddAccount(userInfo.Email, userInfo.OwnerName, userInfo.LocalUserId);
                        }
                        else
                        {
                            Notification.Message.ExistingAccount(this, this.Text);
                        }
                    }
                    else
                    {
                        // A null user is turned into an exception so it takes the same path as a
                        // failed sign-in. That path shows no message.
                        throw new Exception();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a refused grant is reported to the user. Every other failure while adding
                // is ignored, and the list is left unchanged.
                var coreException = ex.InnerException as GoogleDriveCoreException;
                if (coreException != null && coreException.Type == GoogleDriveCoreException.Types.NoGrantedAccess)
                {
                    Notification.Message.NoGrantedAccess(this);
                }
            }
        }

        /// <summary>
        /// Removes the selected accounts.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // MultiSelect is false, so at most one item is selected here.
            foreach (ListViewItem item in listViewAccounts.SelectedItems)
            {
                RemoveAccount(item);
            }
        }

        /// <summary>
        /// Spreads the column widths evenly over the list.
        /// </summary>
        private void PropertySheet_Resize(object sender, EventArgs e)
        {
            if (listViewAccounts != null && listViewAccounts.Columns.Count > 0)
            {
                // The width is split evenly with 2 pixels taken off each column. For example, a
                // 400-pixel list with 2 columns gives 198 per column. The Count check prevents
                // division by zero.
                int width = listViewAccounts.Width / listViewAccounts.Columns.Count - 2;
                foreach (ColumnHeader column in listViewAccounts.Columns)
                {
                    column.Width = width;
                }
            }
        }

        private void listViewAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetRemoveButtonState();
        }

        /// <summary>
        /// Enables the remove button when an account is selected and none of the selected accounts is locked.
        /// </summary>
        private void SetRemoveButtonState()
        {
            bool locked = false;
            // The constructor calls this before Connector is set. The list is empty then, so the
            // loop body never reaches Connector.
            foreach (ListViewItem item in listViewAccounts.SelectedItems)
            {
                if (item.Tag is string && this.Connector.IsAccountLocked(item.Tag as string))
                {
                    locked = true;
                }
            }

            // One locked account in the selection is enough to keep Remove disabled.
            buttonRemove.Enabled = listViewAccounts.SelectedItems.Count > 0 && !locked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySheet));
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.labelHeader = new System.Windows.Forms.Label();
            this.listViewAccounts = new System.Windows.Forms.ListView();
            this.columnHeaderAccountName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEmail = new System.Windows.Forms.ColumnHeader();
            this.checkBoxSyncSave = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // labelHeader
            // 
            resources.ApplyResources(this.labelHeader, "labelHeader");
            this.labelHeader.Name = "labelHeader";
            // 
            // listViewAccounts
            // 
            this.listViewAccounts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderAccountName,
            this.columnHeaderEmail});
            this.listViewAccounts.FullRowSelect = true;
            this.listViewAccounts.GridLines = true;
            this.listViewAccounts.HideSelection = false;
            resources.ApplyResources(this.listViewAccounts, "listViewAccounts");
            this.listViewAccounts.MultiSelect = false;
            this.listViewAccounts.Name = "listViewAccounts";
            this.listViewAccounts.UseCompatibleStateImageBehavior = false;
            this.listViewAccounts.View = System.Windows.Forms.View.Details;
            this.listViewAccounts.SelectedIndexChanged += new System.EventHandler(this.listViewAccounts_SelectedIndexChanged);
            // 
            // columnHeaderAccountName
            // 
            resources.ApplyResources(this.columnHeaderAccountName, "columnHeaderAccountName");
            // 
            // columnHeaderEmail
            // 
            resources.ApplyResources(this.columnHeaderEmail, "columnHeaderEmail");
            // 
            // checkBoxSyncSave
            // 
            resources.ApplyResources(this.checkBoxSyncSave, "checkBoxSyncSave");
            this.checkBoxSyncSave.Name = "checkBoxSyncSave";
            this.checkBoxSyncSave.UseVisualStyleBackColor = true;
            // 
            // PropertySheet
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.checkBoxSyncSave);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.listViewAccounts);
            this.Name = "PropertySheet";
            this.ShowIcon = false;
            this.Resize += new System.EventHandler(this.PropertySheet_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Dynamic Property Sheet(DPS) Comparer.
        /// </summary>
        private class ListViewItemComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            public ListViewItemComparer()
            {
                col = 0;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="column">Column of ListView. 0:AccountName 1:Email</param>
            public ListViewItemComparer(int column)
            {
                col = column;
            }

            /// <summary>
            /// Compare ListViewItem.
            /// </summary>
            /// <param name="x">Object to be compared.</param>
            /// <param name="y">Object to be compared.</param>
            /// <returns></returns>
            public int Compare(object x, object y)
            {
                int ret;

                // The sheet uses column 0, so rows sort by owner name as they are added.
                switch (col)
                {
                    case 0:
                        // String.Compare here is culture-sensitive and case-sensitive.
                        ret = String.Compare(((ListViewItem) x).SubItems[col].Text, ((ListViewItem) y).SubItems[col].Text);
                        return ret;

                    case 1:
                        DateTime dtx = (DateTime) ((ListViewItem)x).SubItems[col].Tag;
                        DateTime dty = (DateTime) ((ListViewItem)y).SubItems[col].Tag;
                        // Values of different DateTime Kind compare as equal.
                        if (dtx.Kind != dty.Kind)
                        {
                            return 0;
                        }
                        
                        if (dtx.Equals(dty))
                        {
                            return 0;
                        }
                        else if (dtx < dty)
                        {
                            return -1;
                        }
                        else
                        {
                            return 1;
                        }

                    case 2:
                        long alx = (long) ((ListViewItem)x).SubItems[col].Tag;
                        long aly = (long) ((ListViewItem)y).SubItems[col].Tag;
                        if (alx == aly)
                        {
                            return 0;
                        }
                        
                        long ans = (alx - aly);
                        if (ans >= 0)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }

                    // Any other column index falls back to comparing the displayed text.
                    default:
                        ret = String.Compare(((ListViewItem) x).SubItems[col].Text, ((ListViewItem) y).SubItems[col].Text);
                        return ret;
                }
            }

            private int col;
        }
    }
}
