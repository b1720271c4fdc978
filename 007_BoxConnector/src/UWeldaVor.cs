/*
 * Provides the connector's dialogs through one shared instance. These are Box sign-in through a
 * native embedded-browser window that yields an authorization code, content pickers for documents
 * or destination folders, message boxes built from resource strings, the document properties
 * window, and a modal progress window that runs work on a background thread. Pickers read accounts
 * and folder contents through ConnectionManager delegates, and two of them store the chosen
 * account as the selected one. Pickers and the properties window restore their saved placement
 * before showing and save it afterwards, whatever the user chose.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Specialized;
using DmsNetCommon;
using DmsNetCommon.GenericTypes;
using DmsNetCommon.Forms;
using Galtarix.PowerPDF.globals;


namespace BoxConnector
{
  public class UWeldaVor : IBox_UI
  {
    protected TraceSource_decorated Log = null;
    protected System.Globalization.CultureInfo CultInfo = null;

    /// <summary>
    /// Native export from cef_dialog.dll that takes UTF-16 strings with the stdcall convention and
    /// returns a pointer to a UTF-16 string; GetAuthorizationCode reads it with
    /// Marshal.PtrToStringUni, which turns a null pointer into null.
    /// </summary>
    [DllImport("cef_dialog.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr GetAuthenticationResultFromCEFDialog(string reg_root, string reg_value, string loginUrl, string redirectUrl, IntPtr parent, uint default_width, uint default_height);

    private static readonly UWeldaVor instance = new UWeldaVor();
    static UWeldaVor() {}
    private UWeldaVor() {}

    public static UWeldaVor Instance
    {
      get
      {
        return instance;
      }
    }

    public void Init(TraceSource_decorated log)
    {
      Log = log;
    }

    public System.Globalization.CultureInfo culture_info
    {
      set
      {
        CultInfo = value;
      }
    }


    /// <summary>
    /// Returns the code value from the URI the sign-in window ends on. It returns an empty string
    /// when the embedded browser is not loaded, the window returns nothing, or that URI has no code
    /// parameter.
    /// </summary>
    public string GetAuthorizationCode(string auth_code_uri, IWin32Window owner)
    {
      string sAuthCode = string.Empty;

      if (BoxConnector.Connector.theConnector.CEFLoaded())
      {


        string redirectUrl = string.Empty;
        // new Uri throws UriFormatException for a relative or malformed auth_code_uri, and owner
        // must not be null because its Handle parents the window.
        Uri url = new Uri(auth_code_uri);
        // ParseQueryString URL-decodes values, so redirectUrl reaches the dialog decoded; it stays
        // empty when the authorization URI has no redirect_uri.
        NameValueCollection queryParams = HttpUtility.ParseQueryString(url.Query);
        if (queryParams.Count > 0 && queryParams["redirect_uri"] != null)
        {
          redirectUrl = queryParams["redirect_uri"];
        }

        // The connector name and globals.regKey_login_dlg_size go to the reg_root and reg_value
        // parameters, and both default sizes are passed as zero.
        string resultUri = Marshal.PtrToStringUni(GetAuthenticationResultFromCEFDialog(Connector.theConnector.ConnectorName, globals.regKey_login_dlg_size, auth_code_uri, redirectUrl, owner.Handle, 0, 0));
        if (!string.IsNullOrEmpty(resultUri))
        {
          // The code is cut from the raw text without decoding. For ...?code=abc&state=xyz the
          // index points at code=, and skipping its five characters gives abc up to the ampersand;
          // with no later ampersand, the rest of the string is taken.
          int start_indx = resultUri.IndexOf("code=");
          if (start_indx > -1)
          {
            int end_indx = resultUri.IndexOf("&", start_indx);
            if (end_indx > -1)
              sAuthCode = resultUri.Substring(start_indx + 5, end_indx - start_indx - 5);
            else
              sAuthCode = resultUri.Substring(start_indx + 5);
          }
        }
      }
      return sAuthCode;
    }


    /// <summary>
    /// Returns the items picked on OK, or an empty list when the picker is closed any other way.
    /// </summary>
    public List<DMSItem> PickDocuments(bool bMultiSelect, ref PathItemCollection CurrentPath)
    {
      List<DMSItem> items = null;

      // The picker opens on the selected connection at CurrentPath with the file icon, a false
      // flag and no item name; the two delegates let it list accounts and load folder contents
      // through ConnectionManager.
      ContentPickerForm picker = new ContentPickerForm(Connector.theConnector.ConnectorName, DmsNetCommon.IconHelper.IconName.file_16x16, false, ConnectionManager.Instance.GetSelectedConnectionId(), ref CurrentPath, ""
          , new Func<List<ConnectionItem>>(ConnectionManager.Instance.GetConnections), new Func<String, String, Dictionary<string, DMSItem>>(ConnectionManager.Instance.GetFolderContent));
      if (picker != null)
      {
        picker.AllowMultiSelect = bMultiSelect;

        System.Drawing.Point savePoint = Properties.Settings.Default.ContentPicker_Location;
        System.Drawing.Size ssaveSize = Properties.Settings.Default.ContentPicker_Size;

        // A saved size of 0,0 is the settings default and means no placement was stored yet, so
        // the form keeps its own size and position; the location is applied only together with a
        // stored size.
        if (!ssaveSize.IsEmpty)
        {
          picker.Size = ssaveSize;
          picker.Location = savePoint;
        }

        DialogResult res = picker.ShowDialog(Connector.theConnector.GetParentWindow());

        // Placement is saved after every close, OK or not, so the next picker opens where this one
        // was left.
        Properties.Settings.Default.ContentPicker_Location = picker.Location;
        Properties.Settings.Default.ContentPicker_Size = picker.Size;
        Properties.Settings.Default.Save();

        // The account chosen in the picker is the one used, and stays the selected one.
        if (res == DialogResult.OK)
        {
          items = picker.SelectedItems;
          ConnectionManager.Instance.SelectConnection(picker.CurrentConnection);
          ConnectionManager.Instance.SaveConnections();
        }
        else
          items = new List<DMSItem>();
      }
      return items;
    }


    /// <summary>
    /// Returns the single folder item picked on OK, or null otherwise; itemName is passed to the
    /// picker.
    /// </summary>
    public DMSItem PickNewDestination(string itemName, ref PathItemCollection CurrentPath)
    {
      DMSItem item = null;

      ContentPickerForm picker = new ContentPickerForm(Connector.theConnector.ConnectorName, DmsNetCommon.IconHelper.IconName.folder_16x16, true, ConnectionManager.Instance.GetSelectedConnectionId(), ref CurrentPath, itemName
          , new Func<List<ConnectionItem>>(ConnectionManager.Instance.GetConnections), new Func<String, String, Dictionary<string, DMSItem>>(ConnectionManager.Instance.GetFolderContent));
      if (picker != null)
      {
        picker.AllowMultiSelect = false;

        System.Drawing.Point savePoint = Properties.Settings.Default.ContentPicker_Location;
        System.Drawing.Size ssaveSize = Properties.Settings.Default.ContentPicker_Size;

        if (!ssaveSize.IsEmpty)
        {
          picker.Size = ssaveSize;
          picker.Location = savePoint;
        }

        DialogResult res = picker.ShowDialog(Connector.theConnector.GetParentWindow());

        Properties.Settings.Default.ContentPicker_Location = picker.Location;
        Properties.Settings.Default.ContentPicker_Size = picker.Size;
        Properties.Settings.Default.Save();

        // OK is taken to mean at least one item is selected; multi-select is off, so only the
        // first item is used. The account chosen in the picker stays the selected one.
        if (res == DialogResult.OK)
        {
          item = picker.SelectedItems[0];
          ConnectionManager.Instance.SelectConnection(picker.CurrentConnection);
          ConnectionManager.Instance.SaveConnections();
        }
      }
      return item;
    }

    /// <summary>
    /// Unlike PickNewDestination, this forces the picker onto connectionId and names the current
    /// document. It returns null unless OK, and on OK it leaves the selected connection and saved
    /// connections unchanged.
    /// </summary>
    public DMSItem PickNewVersionDestination(string connectionId, string itemName, ref PathItemCollection CurrentPath)
    {
      DMSItem item = null;

      ContentPickerForm picker = new ContentPickerForm(Connector.theConnector.ConnectorName, DmsNetCommon.IconHelper.IconName.folder_16x16, true, ConnectionManager.Instance.GetSelectedConnectionId(), ref CurrentPath, itemName
          , new Func<List<ConnectionItem>>(ConnectionManager.Instance.GetConnections), new Func<String, String, Dictionary<string, DMSItem>>(ConnectionManager.Instance.GetFolderContent));
      if (picker != null)
      {
        picker.AllowMultiSelect = false;
        picker.CurrentConnection = connectionId;
        picker.CurrentDocName = itemName;

        System.Drawing.Point savePoint = Properties.Settings.Default.ContentPicker_Location;
        System.Drawing.Size ssaveSize = Properties.Settings.Default.ContentPicker_Size;

        if (!ssaveSize.IsEmpty)
        {
          picker.Size = ssaveSize;
          picker.Location = savePoint;
        }

        DialogResult res = picker.ShowDialog(Connector.theConnector.GetParentWindow());

        Properties.Settings.Default.ContentPicker_Location = picker.Location;
        Properties.Settings.Default.ContentPicker_Size = picker.Size;
        Properties.Settings.Default.Save();

        if (res == DialogResult.OK)
          item = picker.SelectedItems[0];
      }
      return item;
    }
    

    /// <summary>
    /// Asks whether to open the document read-only and returns true on OK. With a user name, the
    /// locked message comes first, formatted with the document name as {0} and the user as {1},
    /// then the confirmation on its own line; a null or empty name shows only the confirmation.
    /// </summary>
    public bool DoOpenAsReadOnly(string docName, string userName)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string temp = "";
      bool bUserNameAvailable = !String.IsNullOrEmpty(userName);
      if (bUserNameAvailable)
      {
        string fmt_lock_str = Properties.Resources.ResourceManager.GetString("MsgDocIsLocked");
        temp = String.Format(fmt_lock_str, docName, userName);
      }

      string CONFIRM_OPENREADONLY_RES = Properties.Resources.ResourceManager.GetString("MsgConfirmOpenAsReadOnly");
      var mbres = MessageBox.Show(Connector.theConnector.GetParentWindow(),
                                  bUserNameAvailable ? temp + "\n" + CONFIRM_OPENREADONLY_RES : CONFIRM_OPENREADONLY_RES,
                                  caption, MessageBoxButtons.OKCancel);

      return (mbres == DialogResult.OK);
    }

    /// <summary>
    /// Formats MsgDocCanBeEdited with the document name as {0}, shows it above the read-write
    /// confirmation, and returns true on OK.
    /// </summary>
    public bool DoEnableReadWrite(string docName)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string fmt_lock_str = Properties.Resources.ResourceManager.GetString("MsgDocCanBeEdited");
      string temp = String.Format(fmt_lock_str, docName);

      string CONFIRM_READWRITE_RES = Properties.Resources.ResourceManager.GetString("MsgConfirmEnableReadWrite");
      var mbres = MessageBox.Show(Connector.theConnector.GetParentWindow(), temp + "\n" + CONFIRM_READWRITE_RES, caption, MessageBoxButtons.OKCancel);

      return (mbres == DialogResult.OK);
    }

    /// <summary>
    /// Returns the raw Yes, No or Cancel result so the caller can tell the three answers apart.
    /// </summary>
    public DialogResult DoUpdateOriginalDoc()
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string CONFIRM_UPDATEORIGDOC_RES = Properties.Resources.ResourceManager.GetString("MsgConfirmUpdateOriginalDoc");

      return MessageBox.Show(Connector.theConnector.GetParentWindow(), CONFIRM_UPDATEORIGDOC_RES, caption, MessageBoxButtons.YesNoCancel);
    }

    /// <summary>
    /// Shows MsgDocWasModified with the document name as {0}; returns true only on OK.
    /// </summary>
    public bool DoUpdateModifiedDoc(string docName)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string fmt_lock_str = Properties.Resources.ResourceManager.GetString("MsgDocWasModified");
      string temp = String.Format(fmt_lock_str, docName);

      var mbres = MessageBox.Show(Connector.theConnector.GetParentWindow(), temp, caption, MessageBoxButtons.OKCancel);

      return (mbres == DialogResult.OK);
    }

    /// <summary>
    /// msgResId is a resource key. ResourceManager.GetString returns null for an unknown key, and
    /// String.Format then throws ArgumentNullException, so the key must exist; the same holds for
    /// DisplayFormattedWarning2 and DisplayFormattedError.
    /// </summary>
    public void DisplayFormattedWarning(string msgResId, string docName)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string fmt_lock_str = Properties.Resources.ResourceManager.GetString(msgResId);
      string temp = String.Format(fmt_lock_str, docName);

      MessageBox.Show(Connector.theConnector.GetParentWindow(), temp, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Joins the two resource texts on separate lines; an unknown key gives null, which
    /// concatenation treats as an empty string.
    /// </summary>
    public void DisplayWarnings(string msgResId1, string msgResId2)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string msg1 = Properties.Resources.ResourceManager.GetString(msgResId1);
      string msg2 = Properties.Resources.ResourceManager.GetString(msgResId2);

      MessageBox.Show(Connector.theConnector.GetParentWindow(), msg1+"\n"+msg2, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Formats the resource text with docName as {0} and param as {1}.
    /// </summary>
    public void DisplayFormattedWarning2(string msgResId, string docName, string param)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string fmt_str = Properties.Resources.ResourceManager.GetString(msgResId);
      string temp = String.Format(fmt_str, docName, param);

      MessageBox.Show(Connector.theConnector.GetParentWindow(), temp, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    public void DisplayError(string msgResId)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string msg = Properties.Resources.ResourceManager.GetString(msgResId);

      MessageBox.Show(Connector.theConnector.GetParentWindow(), msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Unlike the other display methods, msg is shown as given rather than looked up as a resource
    /// key, and it carries a warning icon.
    /// </summary>
    public void DisplayMessage(string msg)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");

      MessageBox.Show(Connector.theConnector.GetParentWindow(), msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// msgReason fills {0} of the resource text.
    /// </summary>
    public void DisplayFormattedError(string msgResId, string msgReason)
    {
      string caption = Properties.Resources.ResourceManager.GetString("DialogTitle");
      string temp_str = Properties.Resources.ResourceManager.GetString(msgResId);
      string msg = String.Format(temp_str, msgReason);

      MessageBox.Show(Connector.theConnector.GetParentWindow(), msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Moves the entries whose keys equal the localized Prop_Description and Prop_Name texts out of
    /// the list and into the form's own Description and FileName fields. Only the first match of
    /// each is moved, and the caller's list is changed in place.
    /// </summary>
    public void ShowDocProperties(List<KeyValuePair<string, string>> properties)
    {
      string desc_key = Properties.Resources.ResourceManager.GetString("Prop_Description");
      string description = string.Empty;
      string name_key = Properties.Resources.ResourceManager.GetString("Prop_Name");
      string filename = string.Empty;

      // Keys are compared with string.Equals, which is ordinal and case-sensitive. For example, if
      // Prop_Name were Name, the list [(Name, a.pdf), (Size, 10)] would give filename a.pdf and
      // leave [(Size, 10)].
      int index = properties.FindIndex(x => x.Key.Equals(desc_key));
      if (index != -1)
      {
        description = properties[index].Value.ToString();
        properties.RemoveAt(index);
      }
      index = properties.FindIndex(x => x.Key.Equals(name_key));
      if (index != -1)
      {
        filename = properties[index].Value.ToString();
        properties.RemoveAt(index);
      }

      DocPropertiesForm form = new DocPropertiesForm(DmsNetCommon.IconHelper.IconName.props_48x48)
      {
        LayoutType = DocPropertiesForm.LayoutTypes.ScrollablePanel,
        Properties = properties,
        FileName = filename,
        Description = description
      };

      System.Drawing.Point savePoint = Properties.Settings.Default.DocProperties_Location;
      System.Drawing.Size ssaveSize = Properties.Settings.Default.DocProperties_Size;

      if (!ssaveSize.IsEmpty)
      {
        form.Size = ssaveSize;
        form.Location = savePoint;
      }

      form.ShowDialog(Connector.theConnector.GetParentWindow());

      Properties.Settings.Default.DocProperties_Location = form.Location;
      Properties.Settings.Default.DocProperties_Size = form.Size;
      Properties.Settings.Default.Save();

    }

    /// <summary>
    /// Shows a modal progress window, runs doWork on a BackgroundWorker while the window is open,
    /// and returns the worker's result. It returns null when doWork is null, sets no result or
    /// throws.
    /// </summary>
    public object RunLongProcess(string title, string labelText, DoWorkEventHandler doWork, object doWorkParameter, EventHandler doCancelled = null, RunWorkerCompletedEventHandler doCompleted = null, bool indeterminate = true)
    {
      WindowWrapper parentWnd = Connector.theConnector.GetParentWindow();
      var progressWindow = new ProgressWindow(parentWnd.Handle, title, labelText, indeterminate);
      bool bWorkStarted = false;
      object workResult = null;

      // Raised on the UI thread that runs the dialog loop. Closing the window ends ShowDialog, and
      // workResult is read after that. If doWork threw, e.Result is not read and workResult stays
      // null; doCompleted still receives the error in e.Error.
      RunWorkerCompletedEventHandler workerCompleted = (sender, e) =>
      {
        if (progressWindow != null)
          progressWindow.Close();

        if (e.Error == null)
          workResult = e.Result;

        if (doCompleted != null)
          doCompleted(sender, e);
      };

      // Activated fires each time the window regains focus, so bWorkStarted lets the worker start
      // only once. Starting on the first activation means the window is already showing when
      // completion closes it.
      EventHandler activated = (sender, e) =>
      {
        if (!bWorkStarted)
        {
          bWorkStarted = true;
          var worker = new BackgroundWorker();
          if (doWork != null)
            worker.DoWork += doWork;
          worker.RunWorkerCompleted += workerCompleted;
          worker.RunWorkerAsync(doWorkParameter);
        }
      };

      // Handlers are attached before ShowDialog because that call blocks until the window closes.
      // doCancelled is only wired to the window's Cancelled event; this method itself never
      // cancels the worker.
      progressWindow.Activated += activated;
      if (doCancelled != null)
        progressWindow.Cancelled += doCancelled;

      // A ProgressData parameter gets the window's UpdateProgress, which gives doWork a way to
      // report progress to the window.
      if (doWorkParameter is ProgressData)
      {
        (doWorkParameter as ProgressData).UpdateProgress = progressWindow.UpdateProgress;
      }

      progressWindow.ShowDialog();

      return workResult;
    }
  } // class UWeldaVor
} // namespace BoxConnector
