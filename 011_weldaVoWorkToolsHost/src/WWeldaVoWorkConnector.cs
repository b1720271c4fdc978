/*
 * Launches work commands on documents through iwl links. Each public method names a command verb,
 * then parses or builds a link for the document and starts it with that verb appended.
 * CreateInstance first checks that the iwl protocol handler and its command library are installed
 * and returns null otherwise, so callers get no connector at all instead of one whose launches
 * cannot run.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using weldaVo.IWInterfaces;
using weldaVo.iwObjects;
using weldaVo.Utilities;

namespace weldaVo.Work.Tools.Host
{
    [ComDefaultInterface(typeof(IWWeldaVoWorkConnector))]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("WTools.Host.WWeldaVoWorkConnector")]
    [Guid("8C111B8A-9814-48D0-8ECC-19AE481841AC")]
    public class WWeldaVoWorkConnector : IWWeldaVoWorkConnector
    {
        protected IWHostSession2 Session
        {
            get;
            set;
        }

        public WWeldaVoWorkConnector(IWHostSession2 session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            Session = session;
        }

        public void OpenDocumentFromLink(string link)
        {
            LaunchWorkCommand(link.Trim(), "WShellFileOpenCmd");
        }

        public void OpenDocumentProtectedFromLink(string link)
        {
            LaunchWorkCommand(link.Trim(), "WProtectedFileOpenCmd");
        }

        public void OpenDocumentReadonlyFromLink(string link)
        {
            LaunchWorkCommand(link.Trim(), "WFileOpenReadonlyCmd");
        }

        /// <summary>
        /// The file is first resolved to a document profile; see LaunchWorkCommandFromFile.
        /// </summary>
        public void SavenSyncFromFile(string fileName)
        {
            LaunchWorkCommandFromFile(fileName.Trim(), "WFileSavenSyncCmd");
        }

        private static bool IsIWLHandlerInstalled()
        {
            var subKeyPath = "iwl\\shell\\open\\command";
            var handlerPath = string.Empty;
            // Reads the default value of the iwl open command under the classes root; a missing
            // key leaves handlerPath empty.
            using (IfIWorkRegistryKey keyOpenCmd = IWorkRegistry.ClassesRoot.Invoke().OpenSubKey(subKeyPath, false))
            {
                if (keyOpenCmd != null)
                {
                    handlerPath = keyOpenCmd.GetValue("", "") as string;
                }
            }

            if (string.IsNullOrWhiteSpace(handlerPath))  // not registered (never installed or installation incomplete)
            {
                return false;
            }

            //  the handler path has format: "<full path>\Tool\iwlhandler.exe" %1 -iwc %2
            var match = Regex.Match(handlerPath, "\"(.+)\" ");
            // The quoted first token is the executable. For "C:\A\Tool\iwlhandler.exe" %1 -iwc %2
            // the group is C:\A\Tool\iwlhandler.exe. An unquoted command does not match and counts
            // as not installed.
            if(!match.Success)
            {
                return false;
            }
            var handlerPath2 = match.Groups[1].ToString();  // get rid of the quotes and the cmd line args
            if (!IWorkFile.Exists.Invoke(handlerPath2))
            {
                return false;
            }

            // The library must sit beside the handler, for example C:\A\Tool\iwcommands.dll for
            // the path above.
            var iwcommandsPath2 = Path.Combine(Path.GetDirectoryName(handlerPath2), "iwcommands.dll");
            if (!IWorkFile.Exists.Invoke(iwcommandsPath2))  // this file is required for command exec.
            {
                return false;
            }

            return true;
        }

        private void LaunchWorkCommand(string link, string cmd)
        {
            if (string.IsNullOrEmpty(link))
            {
                throw new ArgumentNullException("link");
            }

            var iwl = IWLink.FromIWL(link);
            // An iwl string that FromIWL cannot parse yields null, and the chain then launches
            // nothing without raising an error.
            iwl?.AppendVerb(cmd)?.Start();
        }

        private void LaunchWorkCommandFromFile(string fileName, string cmd)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // A file with no matching document profile throws ArgumentNullException naming wDoc.
            var wDoc = Com.weldaVo.iwCommandUtilities.WDocProfileManager.GetWDocumentFromPath(fileName);
            if (wDoc == null)
            {
                throw new ArgumentNullException("wDoc");
            }

            // A stored iwl link is preferred; only when it is empty is one built from the document
            // profile.
            if (!string.IsNullOrEmpty(wDoc.IWL))
            {
                LaunchWorkCommand(wDoc.IWL, cmd);
            }
            else
            {
                var iwl = IWLink.FromDocument(wDoc);
                iwl?.AppendVerb(cmd)?.Start();
            }
        }

        public static Func<IWHostSession2, IWWeldaVoWorkConnector> CreateInstance = session =>
        {
            // The registry and file checks run on every call, so installing the handler later
            // takes effect without a restart.
            return IsIWLHandlerInstalled() ? new WWeldaVoWorkConnector(session) : null;
        };
    }
}
