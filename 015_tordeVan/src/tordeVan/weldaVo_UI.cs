/*
 * Handles the connector's user interaction through modal dialogs and message boxes parented to
 * Owner, and every message box shows Connector.connectorName as its caption. The pickers take
 * their server list from server_collection.get_picker_list and return profiles wrapped in
 * PickedProfile, or null when the user cancels or no server is connected. Message texts come from
 * the Resources strings in the resources' culture, formatted with up to two parameters. The last
 * confirmed save option is remembered across ShowSaveAsOptions calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using weldaVo.IWInterfaces;
using weldaVo.Work.Tools.Host;

namespace tordeVan
{
    /// <summary>
    /// The connector's dialogs: the weldaVo Work pickers, sign-in, the save options, the latest
    /// version question and the messages, each owned by the host's window.
    /// </summary>
    public class weldaVo_UI : IweldaVo_UI
    {
        /// <summary>
        /// Starts as a new version and changes only when the save options dialog closes with OK.
        /// </summary>
        private SAVEASOPTION last_sao_ = SAVEASOPTION.SA_NEWVERSION;

        /// <summary>
        /// The host's main window.
        /// </summary>
        public IWin32Window Owner { get; set; }

        /// <summary>
        /// Connect performs the session's sign-in. On failure, the message gets the server URL as
        /// its first parameter and the session's last error as its second.
        /// </summary>
        public DialogResult try_connect(IWHostSession2 session)
        {
            if (session.Connect())
            {
                return DialogResult.OK;
            }
            ShowLocalizedMessage("MsgConnectFailed", session.Url, session.LastError, MessageBoxIcon.Error);
            return DialogResult.Cancel;
        }

        public List<PickedProfile> PickFiles(server_collection servers, bool bMultiSelect, bool bUsePDFFilter, bool bForNewVersion, out bool is_readonly)
        {
            // is_readonly is always false in this method.
            is_readonly = false;
            IWPickerServerList list = servers.get_picker_list();
            // A null server list, meaning no connected server, gives no picker and a null result.
            IWFilePicker picker = list == null ? null : WPickerFactory.CreateFilePicker(list);
            if (picker == null || picker.ShowModal() != DialogResult.OK || picker.SelectedDocuments == null)
            {
                return null;
            }
            // Without multi-select, only the first selected document is kept; with it,
            // Take(int.MaxValue) keeps all of them.
            return picker.SelectedDocuments.Take(bMultiSelect ? int.MaxValue : 1).Select(d => new PickedProfile(d.ProfileAsJson)).ToList();
        }

        /// <summary>
        /// Item2 is the id of the folder the new profile was made in.
        /// </summary>
        public Tuple<PickedProfile, string> PickNewProfile(server_collection servers, string name, string filter, string location_of_save)
        {
            IWPickerServerList list = servers.get_picker_list();
            IWNewProfilePicker picker = list == null ? null : WPickerFactory.CreateNewProfilePicker(list);
            if (picker == null)
            {
                return null;
            }
            // The start location is set before ShowModal so the picker opens there.
            picker.StartingLocation = location_of_save;
            if (picker.ShowModal() != DialogResult.OK || picker.NewDocument == null)
            {
                return null;
            }
            // When the picker has no SaveLocation, Item2 is null.
            return new Tuple<PickedProfile, string>(new PickedProfile(picker.NewDocument.ProfileAsJson), picker.SaveLocation?.ID);
        }

        public PickedProfile PickNewVersion(server_collection servers, string host, string docid, string filter)
        {
            // The host is looked up case-insensitively. An unknown host, or a server that isn't an
            // IWServer, gives null without showing a dialog.
            var server = servers.get_server(host) as IWServer;
            if (server == null)
            {
                return null;
            }
            // This picker works on that one server's session rather than on the picker list, so
            // the server need not be connected or be the default.
            IWNewVersionPicker picker = WPickerFactory.CreateNewVersionPicker(server.Session);
            picker.OriginalDocumentID = docid;
            if (picker.ShowModal() != DialogResult.OK || picker.NewVersionDocument == null)
            {
                return null;
            }
            return new PickedProfile(picker.NewVersionDocument.ProfileAsJson);
        }

        /// <summary>
        /// Offers the choice made last time again.
        /// </summary>
        public DialogResult ShowSaveAsOptions(string docInfo, bool bCanReplaceOriginal, bool bCanCreateNewVersion, out SAVEASOPTION sao)
        {
            using (var dlg = new SaveAsOptionsDlg(docInfo, bCanReplaceOriginal, bCanCreateNewVersion, last_sao_))
            {
                // The chosen option is read back even on Cancel, but only an OK result makes it
                // the preselected option next time.
                DialogResult rc = dlg.ShowDialog(Owner);
                sao = dlg.SaveAsOption;
                if (rc == DialogResult.OK)
                {
                    last_sao_ = sao;
                }
                return rc;
            }
        }

        public DialogResult AskCheckOut()
        {
            return AskMessage("MsgAskCheckOut", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
        }

        public DialogResult AskOpenReadOnly(string doctitle, string reason)
        {
            // The resource text takes the document title as {0} and the reason as {1}.
            return MessageBox.Show(Owner, string.Format(Properties.Resources.MsgAskOpenReadOnly, doctitle, reason), Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public DialogResult AskCheckIn()
        {
            return AskMessage("MsgAskCheckIn", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Yes: the latest version, No: the version in hand, Cancel: neither.
        /// </summary>
        public DialogResult AskOpenFromServer(string serverName, string docName, string docVersion, string docLatestVersion)
        {
            using (var dlg = new OpenFromServerDlg(serverName, docName, docVersion, docLatestVersion))
            {
                return dlg.ShowDialog(Owner);
            }
        }

        public DialogResult AskImportOfficeServers()
        {
            return AskMessage("MsgAskImportOfficeServers", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
        }

        public DialogResult AskMessage(string resID, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            // The text is looked up under Properties.Resources.Culture, the same culture the typed
            // resource properties use.
            return MessageBox.Show(Owner, Properties.Resources.ResourceManager.GetString(resID, Properties.Resources.Culture), Caption, buttons, icon);
        }

        public void ShowLocalizedMessage(string resID, MessageBoxIcon icon = MessageBoxIcon.Warning)
        {
            // Shows a single OK button and discards the result.
            AskMessage(resID, icon, MessageBoxButtons.OK);
        }

        public void ShowLocalizedMessage(string resID, string param, MessageBoxIcon icon = MessageBoxIcon.Warning)
        {
            // Passes null as the second parameter, so a resource text using only {0} is filled
            // from param.
            ShowLocalizedMessage(resID, param, null, icon);
        }

        public void ShowLocalizedMessage(string resID, string param1, string param2, MessageBoxIcon icon = MessageBoxIcon.Warning)
        {
            // Both parameters go to string.Format. For example, MsgConnectFailed receives the
            // server URL as {0} and the session's error as {1}.
            string text = string.Format(Properties.Resources.ResourceManager.GetString(resID, Properties.Resources.Culture), param1, param2);
            MessageBox.Show(Owner, text, Caption, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// The web client's properties page of the document, signed in by the token cookie.
        /// </summary>
        public void ShowDocProperties(string server_url, string docid, string token)
        {
            // No file names the web client's address of a document's properties: this path is a guess.
            string uri = string.Format("{0}/link/d/{1}/properties", server_url.TrimEnd('/'), Uri.EscapeDataString(docid));
            // The dialog receives the server URL and the token along with the page address. The
            // docid is escaped as one path segment, so "12 3" becomes "12%203".
            using (var dlg = new DocPropertiesDlg(Properties.Resources.MenuDocPropsTooltip, server_url, uri, token))
            {
                dlg.ShowDialog(Owner);
            }
        }

        /// <summary>
        /// Asks for a server address and whether to sign in with OAuth2 and keep the sign-in in the
        /// session cache. Null when cancelled.
        /// </summary>
        public Tuple<string, bool, bool> get_new_connection(string defurl, bool oauth2_default_value, bool use_cache_default_value, Func<string, bool> support_oauth2)
        {
            // The form is built in code at a fixed client size of 400 by 130. The AcceptButton and
            // CancelButton set below make Enter and Esc close it with OK and Cancel.
            using (var dlg = new Form { Name = "NewConnection", Text = Properties.Resources.NewConnectionTitle, FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(400, 130) })
            {
                var url = new TextBox { Name = "server_url", Text = defurl, Location = new Point(12, 30), Width = 376 };
                var oauth2 = new CheckBox { Name = "use_oauth2", Text = Properties.Resources.NewConnectionOAuth2, Checked = oauth2_default_value, Location = new Point(12, 58), AutoSize = true };
                var cache = new CheckBox { Name = "use_cache", Text = Properties.Resources.NewConnectionCache, Checked = use_cache_default_value, Location = new Point(12, 78), AutoSize = true };
                var ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 100) };
                var cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(313, 100) };
                dlg.Controls.AddRange(new Control[] { new Label { Text = Properties.Resources.NewConnectionUrl, Location = new Point(12, 10), AutoSize = true }, url, oauth2, cache, ok, cancel });
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                // A blank or whitespace-only address counts as cancelled, even after OK.
                if (dlg.ShowDialog(Owner) != DialogResult.OK || string.IsNullOrWhiteSpace(url.Text))
                {
                    return null;
                }
                // Spaces are trimmed first and trailing slashes second, so " server/api/ " becomes
                // "server/api".
                string server = url.Text.Trim().TrimEnd('/');
                // OAuth2 is returned only when the box is checked and support_oauth2 accepts the
                // trimmed address.
                return new Tuple<string, bool, bool>(server, oauth2.Checked && support_oauth2(server), cache.Checked);
            }
        }

        public void show_property_dialog(Connector con, server_collection st, server_handler sh, bool standalone)
        {
            using (var sheet = new PropertySheet(con, st, sh, this, standalone))
            {
                sheet.ShowDialog(Owner);
                // UpdateData is called after the dialog closes but before the sheet is disposed,
                // with the sheet's window handle converted to Int32.
                sheet.UpdateData(sheet.Handle.ToInt32());
            }
        }

        private static string Caption
        {
            get { return Connector.connectorName; }
        }
    }
}
