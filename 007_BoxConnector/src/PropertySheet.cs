/*
 * A WinForms form built as a child dialog control, so a host can embed it as a property page. A
 * static map from window handle to instance lets the host find the sheet through GetSheet. It
 * lists the Box connections from ConnectionManager and adds new ones through an authorization-code
 * flow. It also removes the selected connection, and UpdateData saves the sync-on-save setting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BoxConnector
{
  // -V3072
  public partial class PropertySheet : Form
  {
    private bool bLoading = false;
    /// <summary>
    /// Static, so it is shared by all sheets. An entry is added in the constructor and removed when
    /// the form's handle is destroyed.
    /// </summary>
    protected static Dictionary<IntPtr,PropertySheet> sheetList = new Dictionary<IntPtr, PropertySheet>();

    /// <summary>
    /// Win32 style bits, used only by CreateParams.
    /// </summary>
    [Flags]
    public enum WS_STYLE : int
    {
      WS_CHILD = 0x40000000,
    }

    [Flags]
    public enum WS_EX_STYLE : int
    {
      WS_EX_CONTROLPARENT = 0x10000,
    }

    [Flags]
    public enum DS_STYLE : int
    {
      DS_CONTROL = 0x400,
    }

    public void CheckData()
    {
    }

    public void UpdateData()
    {
      CheckData();

      // Settings are saved only when the checkbox differs from the stored value.
      if(Connector.theConnector.ApplySyncOnSave != checkBox_SyncSave.Checked) {
        Connector.theConnector.ApplySyncOnSave = checkBox_SyncSave.Checked;
        Connector.theConnector.SaveSettings();
      }
    }

    public void ShowHelp()
    {
    }

    protected override System.Windows.Forms.CreateParams CreateParams
    {
      get
      {
        System.Windows.Forms.CreateParams cp = base.CreateParams;
        // The base style is replaced, not combined, so the form is a borderless child window that
        // acts as a dialog control inside its parent.
        cp.Style = (int)(WS_STYLE.WS_CHILD | (WS_STYLE)DS_STYLE.DS_CONTROL);
        cp.ExStyle = (int)WS_EX_STYLE.WS_EX_CONTROLPARENT;
        return cp;
      }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      ClearSheet();
      base.OnHandleDestroyed(e);
    }

    protected void StoreSheet()
    {
      // Reading Handle in the constructor creates the window handle if it does not exist yet, so
      // the handle used as the key is a real one.
      if(!sheetList.ContainsKey(this.Handle))
        sheetList.Add(this.Handle, this);
    }
    protected void ClearSheet()
    {
      if(sheetList.ContainsKey(this.Handle))
        sheetList.Remove(this.Handle);
    }

    /// <summary>
    /// Returns null for a handle that has no registered sheet.
    /// </summary>
    public static PropertySheet GetSheet(IntPtr hwnd)
    {
      PropertySheet sheet = null;
      sheetList.TryGetValue(hwnd, out sheet);
      return sheet;
    }

    public static PropertySheet GetSheet(int hWnd)
    {
      return GetSheet(new IntPtr(hWnd));
    }

    public PropertySheet()
    {
      InitializeComponent();
      StoreSheet();

      checkBox_SyncSave.Checked = Connector.theConnector.ApplySyncOnSave;
      FillConnectionList();
      btnRemove.Enabled = false;
    }

    private void btnAdd_Click(object sender,EventArgs e)
    {
      Cursor = Cursors.WaitCursor;
      BoxConnection newConn = new BoxConnection();
      // If the returned code is null or empty, no connection is created.
      string authCode = UWeldaVor.Instance.GetAuthorizationCode(newConn.GetAuthenticationUri(), this);
      if(!string.IsNullOrEmpty(authCode)) {
        try {
          bool create_ok = ConnectionManager.Instance.CreateConnection(newConn, authCode);
          if(create_ok) {
            // After a successful create, the row added is for whatever connection
            // ConnectionManager reports as selected.
            IConnection connection = ConnectionManager.Instance.GetSelectedConnection();
            AddNewItemToList(connection.UserId, connection.UserName, connection.LogonEmail);
          }
        } catch(Exception ex) {
          // Errors are shown to the user, and the cursor is still reset below.
          UWeldaVor.Instance.DisplayMessage(ex.Message);
        }
      }
      Cursor = Cursors.Default;
    }
    private delegate void SafeCallDelegateStrStrStr(string id, string name, string email);
    private void AddNewItemToList(string id, string name, string email)
    {
      // On a worker thread the method calls itself on the list's UI thread with Invoke and waits
      // for it.
      if(listView1.InvokeRequired) {  // ->  -V3083
        SafeCallDelegateStrStrStr d = new SafeCallDelegateStrStrStr(AddNewItemToList);
        listView1.Invoke(d, new object[] { id,name,email });
      } else {
        ListViewItem item = new ListViewItem(name);
        item.SubItems.Add(email);
        item.Tag = id;
        listView1.Items.Add(item);
      }
    }

    private void btnRemove_Click(object sender,EventArgs e)
    {
      foreach(ListViewItem item in listView1.SelectedItems) {
        // The row's Tag holds the user id, which is used as the connection key.
        string key = (string)item.Tag;
        ConnectionManager.Instance.RemoveConnection(key);
        RemoveItemFromList(key);
      }
    }

    private delegate void SafeCallDelegateStr(string name);
    private void RemoveItemFromList(string key)
    {
      if(listView1.InvokeRequired) {  // -V3083
        SafeCallDelegateStr d = new SafeCallDelegateStr(RemoveItemFromList);
        listView1.Invoke(d, new object[] { key });
      } else {
        listView1.Items.RemoveAt(listView1.SelectedIndices[0]);
      }
    }

    private void FillConnectionList()
    {
      // Turns off the selection handler while rows are added with Selected already set.
      bLoading = true;
      try {
        string selectedId = ConnectionManager.Instance.GetSelectedConnectionId();
        IEnumerator<KeyValuePair<string,IConnection>> Enumerator = ConnectionManager.Instance.GetEnumerator();
        while(Enumerator.MoveNext()) {
          ListViewItem item = new ListViewItem(Enumerator.Current.Value.UserName);
          item.SubItems.Add(Enumerator.Current.Value.LogonEmail);
          item.Tag = Enumerator.Current.Value.UserId;
          // Marks the row whose user id equals the selected connection id.
          item.Selected = (selectedId.CompareTo(Enumerator.Current.Value.UserId) == 0);
          listView1.Items.Add(item);
        }
      } catch(Exception) {
      }
      bLoading = false;
      listView1.Select();
    }

    private void listView1_SelectedIndexChanged(object sender,EventArgs e)
    {
      if(bLoading) return;

      if(listView1.SelectedItems.Count > 0) {
        ListViewItem li = listView1.SelectedItems[0];
        string key = (string)li.Tag;
        // Remove is allowed only when no documents are open from that connection.
        btnRemove.Enabled = !Connector.theConnector.DocsAreOpenedFromConnection(key);
      } else {
        btnRemove.Enabled = false;
      }
    }
  }
}
