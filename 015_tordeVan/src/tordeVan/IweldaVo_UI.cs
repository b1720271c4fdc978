/*
 * Declares document-state flags, save-as choices and cookie-state values, plus the contract a
 * user-interface layer implements: picking files and profiles from a server collection, asking
 * questions answered by a DialogResult, showing messages by resource id, and editing connection
 * and property settings.
 */
using weldaVo.Work.Tools.Host;
using System;
using System.Windows.Forms;

namespace tordeVan
{
    /// <summary>
    /// MODIFIED is the union of SELECTED and OPENED (value 3), so a test for either single flag
    /// also succeeds on a modified state.
    /// </summary>
    [Flags]
    public enum DOCSTATE
    {
        DEFAULT = 0,
        SELECTED = 1,
        OPENED = 2,
        MODIFIED = SELECTED | OPENED
    }

    /// <summary>
    /// Same three choices as SaveasMode in the same order, so their integer values line up as 0, 1
    /// and 2.
    /// </summary>
    public enum SAVEASOPTION
    {
        SA_NEWVERSION,
        SA_NEWDOCUMENT,
        SA_REPLACEORIGINAL
    }

    public enum SaveasMode
    {
        NEWVERSION,
        NEWDOCUMENT,
        REPLACEORIGINAL
    }

    public interface IweldaVo_UI
    {
        System.Windows.Forms.DialogResult try_connect(IWHostSession2 session);
        /// <summary>
        /// is_readonly is an out value, so every implementation must assign it before returning,
        /// even when the list is empty.
        /// </summary>
        System.Collections.Generic.List<PickedProfile> PickFiles(server_collection servers, bool bMultiSelect, bool bUsePDFFilter, bool bForNewVersion, out bool is_readonly);
        System.Tuple<PickedProfile, string>  PickNewProfile(server_collection servers, string name, string filter, string location_of_save);
        PickedProfile PickNewVersion(server_collection servers, string host, string docid, string filter);
        /// <summary>
        /// sao is an out value and must be assigned on every return path, including when the dialog
        /// is cancelled.
        /// </summary>
        System.Windows.Forms.DialogResult ShowSaveAsOptions(string docInfo, bool bCanReplaceOriginal, bool bCanCreateNewVersion, out SAVEASOPTION sao);
        System.Windows.Forms.DialogResult AskCheckOut();
        System.Windows.Forms.DialogResult AskOpenReadOnly(string doctitle, string reason);
        System.Windows.Forms.DialogResult AskCheckIn();
        System.Windows.Forms.DialogResult AskOpenFromServer(string serverName, string docName, string docVersion, string docLatestVersion);
        System.Windows.Forms.DialogResult AskImportOfficeServers();
        System.Windows.Forms.DialogResult AskMessage(string resID, MessageBoxIcon icon, MessageBoxButtons buttons);
        /// <summary>
        /// A call with one extra string binds to the second overload, and a call with two binds to
        /// the third, since the icon always comes last.
        /// </summary>
        void ShowLocalizedMessage(string resID, MessageBoxIcon icon = MessageBoxIcon.Warning);
        void ShowLocalizedMessage(string resID, string param, MessageBoxIcon icon = MessageBoxIcon.Warning);
        void ShowLocalizedMessage(string resID, string param1, string param2, MessageBoxIcon icon = MessageBoxIcon.Warning);
        void ShowDocProperties(string server_url, string docid, string token);
        System.Tuple<string, bool, bool> get_new_connection(string defurl, bool oauth2_default_value, bool use_cache_default_value, Func<string, bool> support_oauth2);
        void show_property_dialog(Connector con, global::tordeVan.server_collection st, server_handler sh, bool standalone);
    }

    /// <summary>
    /// COOKIE_STATE_MAX shares the value 5 with COOKIE_STATE_REJECT, so converting 5 back to a name
    /// may yield either.
    /// </summary>
    internal enum InternetCookieState
    {
        COOKIE_STATE_UNKNOWN = 0,
        COOKIE_STATE_ACCEPT = 1,
        COOKIE_STATE_PROMPT = 2,
        COOKIE_STATE_LEASH = 3,
        COOKIE_STATE_DOWNGRADE = 4,
        COOKIE_STATE_REJECT = 5,
        COOKIE_STATE_MAX = 5
    }
}
