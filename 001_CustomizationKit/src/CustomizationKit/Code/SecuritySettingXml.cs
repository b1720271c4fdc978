/*
 * Reads and writes per-language signature reason lists kept as XML, one SecuritySettings.xml per
 * language subfolder under the root folder given to the constructor. Subfolder names are mapped to
 * language IDs through LanguageTool, and folders it cannot map (ID -1) are skipped. LoadReasons
 * walks the subfolders and calls LoadReason on each file, while WriteReasons maps each language ID
 * back to a folder name and lets WriteReason rebuild that file from scratch. Both sides use the
 * Reason element path under SecuritySettings/Signatures/Reasons with a Name attribute, so a
 * written file reads back to the same names in the same order.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

using obraVan;

namespace CustomizationKit.Code
{
    class SecuritySettingXml
    {
        #region Constant
        public const string DefaultFolderName = "DefaultSecuritySettings";
        public const string DefaultXmlFileName = "SecuritySettings.xml";

        /// <summary>
        /// [CommonAppDataFolder] is a Windows Installer property, resolved at install time to the
        /// machine-wide application data folder.
        /// </summary>
        public const string DefaultInstallerDestinationFolderPro = @"[CommonAppDataFolder]Galtarix\PDF\PowerPDF\Preferences";
        public const string DefaultInstallerDestinationFolderReader = @"[CommonAppDataFolder]Galtarix\PDFReader\PowerPDF\Preferences";

        const string reasonRootNodePath = "/SecuritySettings/Signatures/Reasons";
        /// <summary>
        /// Absolute XPath, evaluated by LoadReason from the document element; it matches only when
        /// the root element is SecuritySettings.
        /// </summary>
        const string reasonNodePath = "/SecuritySettings/Signatures/Reasons/Reason";
        #endregion


        #region Property
        private string XmlFolderPath
        {
            get;
            set;
        }
        #endregion Property

        #region Construction
        public SecuritySettingXml(string xmlFolderPath)
        {
            this.XmlFolderPath = xmlFolderPath;
        }
        #endregion Construction

        #region Public

        /// <summary>
        /// Lists display names for the subfolders LanguageTool maps to a language ID, skipping
        /// unmapped folders and empty display names. Unlike LoadReasons it does not need the XML
        /// file to exist, so a language can be listed that has no reasons to load.
        /// Directory.GetDirectories throws if the root folder is missing.
        /// </summary>
        public List<string> AvailableLanguages()
        {
            List<string> languages = new List<string>();

            string[] folders = Directory.GetDirectories(XmlFolderPath);
            LanguageTool langTool = new LanguageTool();

            foreach (var folder in folders)
            {
                // Passes only the folder name, as LoadReasons does.
                int langID = langTool.GetLanguageID(System.IO.Path.GetFileName(folder), LanguageTool.DictionaryType.ZEONFOLDER);
                if (langID != -1)
                {
                    // Get folder's display name
                    string name = langTool.GetDisplayName(langID);
                    if (name != "")
                    {
                        languages.Add(name);
                    }
                }
            }

            return languages;
        }

        #region Read
        /// <summary>
        /// A missing file, malformed XML or any other failure returns the reasons gathered so far
        /// instead of throwing. Reason elements without a Name attribute are skipped, so a Reason
        /// with Name="Approved" followed by a bare Reason yields one entry.
        /// </summary>
        public List<Reason> LoadReason(string fileName)
        {
            List<Reason> reasons = new List<Reason>();

            try
            {
                XmlDocument document = new XmlDocument();
                if (!File.Exists(fileName))
                {
                    return reasons;
                }

                document.Load(fileName);

                XmlNodeList foundNode = document.DocumentElement.SelectNodes(reasonNodePath);
                foreach (XmlNode node in foundNode)
                {
                    if (node.Attributes[reasonAttributeName] != null)
                    {
                        reasons.Add(new Reason(node.Attributes[reasonAttributeName].Value));
                    }
                }
            }
            catch
            {
                return reasons;
            }

            return reasons;
        }

        public List<ReasonLanguage> LoadReasons()
        {
            List<ReasonLanguage> reasons = new List<ReasonLanguage>();

            string[] folders = Directory.GetDirectories(XmlFolderPath);
            LanguageTool langTool = new LanguageTool();

            foreach (var folder in folders)
            {
                string fileName = System.IO.Path.Combine(folder, DefaultXmlFileName);
                string folderName = System.IO.Path.GetFileName(folder);

                if (File.Exists(fileName))
                {
                    // The language ID is looked up only for folders that actually contain the
                    // settings file.
                    int langID = langTool.GetLanguageID(folderName, LanguageTool.DictionaryType.ZEONFOLDER);
                    if (langID != -1)
                    {
                        List<Reason> lReasons = LoadReason(fileName);
                        reasons.Add(new ReasonLanguage(langID, lReasons));
                    }
                }
            }
            return reasons;
        }
        #endregion Read

        #region Write
        const string reasonNodeName = "Reason";
        const string reasonAttributeName = "Name";

        /// <summary>
        /// Deletes any existing file and creates an empty one before building the document in
        /// memory; Save then writes over it, so earlier reasons are replaced, not merged. The
        /// folder is not created here, so File.Create throws if the language folder doesn't exist.
        /// </summary>
        public void WriteReason(string FileName, List<Reason> reasons)
        {
            XmlDocument document = new XmlDocument();

            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }
            File.Create(FileName).Close();

            XmlDeclaration docNode = document.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlElement root = document.DocumentElement;
            // The document has no root yet, so DocumentElement is null and InsertBefore with a
            // null reference node appends; the declaration therefore ends up ahead of the
            // SecuritySettings element appended next.
            document.InsertBefore(docNode, root);

            XmlElement element1 = document.CreateElement(string.Empty, "SecuritySettings", string.Empty);
            document.AppendChild(element1);

            XmlElement element2 = document.CreateElement(string.Empty, "Signatures", string.Empty);
            element1.AppendChild(element2);

            XmlElement element3 = document.CreateElement(string.Empty, "Reasons", string.Empty);
            element2.AppendChild(element3);

            foreach (Reason reason in reasons)
            {
                XmlNode node = document.CreateElement(reasonNodeName);
                XmlAttribute attr = document.CreateAttribute(reasonAttributeName);
                attr.Value = reason.ReasonName;
                // Each name is stored as an attribute value, so XmlDocument escapes characters
                // such as & and quotes when it saves.
                node.Attributes.Append(attr); 

                element3.AppendChild(node);
            }
            document.Save(FileName);
        }

        public void WriteReasons(List<ReasonLanguage> allreasons)
        {
            LanguageTool langTool = new LanguageTool();
            foreach (var reason in allreasons)
            {
                // Inverse of the folder-to-ID mapping used when reading, giving
                // root\folder\SecuritySettings.xml for each language; languages absent from
                // allreasons keep their existing files.
                string torravanFolder = langTool.GetTorravanFolderName(reason.LanguageID);
                string fileName = System.IO.Path.Combine(XmlFolderPath, torravanFolder, DefaultXmlFileName);
                WriteReason(fileName, reason.Reasons);
            }
        }

        #endregion Write
        #endregion Public
    }
}
