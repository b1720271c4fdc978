/*
 * Builds and shows the connector's message boxes from localized resource texts. Every public
 * method in Message and Question goes through the private Show, which picks an owned or an
 * ownerless box, while FileLine and Fields append file details to the text. Message methods show
 * an OK box and return nothing. Question methods show Yes/No/Cancel and hand the DialogResult back
 * to the caller. Most boxes use Caption, the connector name, unless a method passes its own title.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DmsNetCommon;
using Google.Apis.Drive.v3.Data;
using GoogleDrive.Properties;

namespace GoogleDrive.Forms
{
    /// <summary>
    /// The connector's message boxes: Message only informs, Question returns the user's answer.
    /// Texts are the Notification_* resources.
    /// </summary>
    public static class Notification
    {
        /// <summary>
        /// Uses the live connector's name when a Connector exists, and falls back to the static
        /// connectorName before one has been created.
        /// </summary>
        private static string Caption
        {
            get { return Connector.theConnector != null ? Connector.theConnector.ConnectorName : Connector.connectorName; }
        }

        /// <summary>
        /// A parent without a window (the host passed no handle) gives a box without owner.
        /// </summary>
        private static DialogResult Show(IWin32Window parent, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // A window whose Handle is IntPtr.Zero is handled like no parent at all, so the box is
            // never owned by an empty handle.
            return parent != null && parent.Handle != System.IntPtr.Zero
                ? MUI_MessageBox.Show(parent, text, caption, buttons, icon)
                : MUI_MessageBox.Show(text, caption, buttons, icon);
        }

        private static string FileLine(string fileName)
        {
            // A null or empty name adds nothing. Otherwise the name goes on a new line through the
            // Notification_FileName format, which fills its placeholder with the name.
            return string.IsNullOrEmpty(fileName) ? string.Empty : "\n" + string.Format(Resources.Notification_FileName, fileName);
        }

        private static string Fields(string fileName, IList<User> owners)
        {
            // The file name always follows two line breaks, even when it is empty, so the details
            // stand apart from the message body.
            string text = "\n\n" + Resources.Notification_NoRight_FieldFileName + ": " + fileName;
            if (owners != null && owners.Count > 0)
            {
                // Each owner shows by email address, or by display name when the email is null.
                // Owners with emails e1 and e2 give "e1, e2". A null or empty list leaves out the
                // owners line.
                text += "\n" + Resources.Notification_NoRight_FieldOwners + ": " + string.Join(", ", owners.Select(o => o.EmailAddress ?? o.DisplayName));
            }
            return text;
        }

        public static class Message
        {
            public static void DownloadError(IWin32Window parent, string fileName)
            {
                Show(parent, Resources.Notification_DownloadError + FileLine(fileName), Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            public static void UploadError(IWin32Window parent, string fileName)
            {
                Show(parent, Resources.Notification_UploadError + FileLine(fileName), Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            public static void CantSaveToOpenedDoc(IWin32Window parent, string fileName)
            {
                Show(parent, Resources.Notification_CantSaveToOpenedDoc + FileLine(fileName), Resources.Notification_CantSaveToOpenedDoc_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            public static void NoGrantedAccess(IWin32Window parent)
            {
                Show(parent, Resources.Notification_NoGrantedAccess_Message, Resources.Notification_AuthFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            /// <summary>
            /// incorrectTime picks the IncorrectTime text instead of the general failure text; both
            /// share the same title.
            /// </summary>
            public static void AuthenticationFailed(IWin32Window parent, bool incorrectTime)
            {
                Show(parent, incorrectTime ? Resources.Notification_AuthFailed_IncorrectTime : Resources.Notification_AuthFailed_Message,
                    Resources.Notification_AuthFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            public static void ExistingAccount(IWin32Window parent, string title)
            {
                Show(parent, Resources.Notification_ExistingAccount, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            /// <summary>
            /// The body is followed by the file field and, when there are owners, the owners field
            /// from Fields.
            /// </summary>
            public static void NoDownloadRight(IWin32Window parent, string fileName, IList<User> owners)
            {
                Show(parent, Resources.Notification_NoDownloadRight_Message + Fields(fileName, owners), Resources.Notification_NoDownloadRight_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            public static void NoModifyRightFolder(IWin32Window parent, string fileName, IList<User> owners, bool? shared, IList<ContentRestriction> restrictions)
            {
                NoModifyRight(parent, Resources.Notification_NoModifyRightFolder_Message, fileName, owners, shared, restrictions);
            }

            public static void NoModifyRightFile(IWin32Window parent, string fileName, IList<User> owners, bool? shared, IList<ContentRestriction> restrictions)
            {
                NoModifyRight(parent, Resources.Notification_NoModifyRightFile_Message, fileName, owners, shared, restrictions);
            }

            private static void NoModifyRight(IWin32Window parent, string format, string fileName, IList<User> owners, bool? shared, IList<ContentRestriction> restrictions)
            {
                // A read-only restriction (a locked item) is named before sharing.
                string reason = restrictions != null && restrictions.Any(r => r.ReadOnly__ == true) ? Resources.Notification_NoModifyRight_ReasonLocked
                    : shared == true ? Resources.Notification_NoModifyRight_ReasonShared : string.Empty;
                // format must hold a {0} placeholder for the reason. When no restriction is
                // read-only and shared isn't true, {0} gets an empty string. The file and owner
                // fields follow.
                Show(parent, string.Format(format, reason) + Fields(fileName, owners), Resources.Notification_NoModifyRight_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            /// <summary>
            /// The caption is the connectorName argument rather than Caption, and the format
            /// receives it as {0}.
            /// </summary>
            public static void OriginalFile_NotFound(IWin32Window parent, string connectorName, string fileName, string location)
            {
                Show(parent, string.Format(Resources.Notification_OriginalFile_NotFound, connectorName) + FileLine(fileName), connectorName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            public static void OriginalFile_LocationChanged(IWin32Window parent, string connectorName, string fileName, string newLocation)
            {
                // newLocation fills the {1} placeholder, after the connector name in {0}.
                Show(parent, string.Format(Resources.Notification_OriginalFile_LocationChanged, connectorName, newLocation) + FileLine(fileName), connectorName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public static class Question
        {
            /// <summary>
            /// The caller acts on Yes, No or Cancel; the file line is added only when fileName is
            /// non-empty.
            /// </summary>
            public static DialogResult OverwriteExistingFile(IWin32Window parent, string fileName)
            {
                return Show(parent, Resources.Notification_OverwriteExistingDocument_Message + FileLine(fileName), Resources.Notification_OverwriteExistingDocument_Title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }

            public static DialogResult OverwriteModifiedFile(IWin32Window parent, string fileName)
            {
                // Unlike OverwriteExistingFile, the file name goes into the message through its
                // format placeholder, not on a separate line.
                return Show(parent, string.Format(Resources.Notification_OverwriteModifiedDocument_Message, fileName), Resources.Notification_OverwriteModifiedDocument_Title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }
        }
    }
}
