/*
 * Edits the component list under /Configuration/Components of a setup configuration XML file whose
 * path is fixed at construction. Each public call loads the file, adds or removes Component
 * elements marked CKExtension, and saves the file back. Every exception is swallowed, so callers
 * get no sign of failure. GetComponentType and IsCKExtensionComponent read attributes and fall
 * back to Undefined or false when an attribute is missing.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace obraVan
{
    class SetupConfigXml
    {
        /// <summary>
        /// The component kinds. Undefined stands for a missing or unrecognized Type attribute.
        /// </summary>
        public enum CustomKitExtensions
        {
            Prereq,
            Main,
            Hotfix,
            Undefined
        }

        #region Private Variables

        private const string Node_ComponentFull = "/Configuration/Components";
        private const string Node_Component = "Component";
        private const string Node_Component_Type = "Type";
        private const string Node_Component_Type_Prereq = "Prerequisite";
        private const string Node_Component_Type_Main = "Main";
        private const string Node_Component_Type_Hotfix = "Hotfix";
        private const string Node_Component_Source = "Source";
        private const string Node_Component_WaitForExit = "WaitForExit";
        private const string Node_Component_DisplayName = "DisplayName";
        private const string Node_Component_CommandLine = "CommandLine";
        private const string Node_Component_CommandLineSilent = "CommandLineSilent";
        private const string Node_Component_CKExtension = "CKExtension";
        private string ConfigFile = "";

        #endregion

        #region CONSTRUCTOR

        public SetupConfigXml(string configFile)
        {
            ConfigFile = configFile;
        }

        #endregion

        public void DeleteCustomKitExtensionsComponent(CustomKitExtensions extension)
        {
            bool Updated = false;

            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.Load(ConfigFile);

                // Matches are gathered first and removed afterwards, since removing children while
                // enumerating ChildNodes would disturb the enumeration.
                List<XmlNode> targets = new List<XmlNode>();
                
                XmlNode comps = xmlDoc.DocumentElement.SelectSingleNode(Node_ComponentFull);
                foreach (XmlNode comp in comps.ChildNodes)
                {
                    // With Undefined, the Type attribute is not consulted, so CKExtension
                    // components of any type are removed.
                    if (extension == CustomKitExtensions.Undefined ||
                        GetComponentType(comp) == CustomKitExtensions.Hotfix ||
                        GetComponentType(comp) == CustomKitExtensions.Prereq)
                        // target the nodes that has CKExtension=true
                        if (IsCKExtensionComponent(comp))
                            targets.Add(comp);
                }

                foreach (XmlNode target in targets)
                {
                    comps.RemoveChild(target);
                    Updated = true;
                }

                // The file is rewritten only when at least one node was removed.
                if (Updated)
                    xmlDoc.Save(ConfigFile);
            }
            catch { }
        }

        /// <summary>
        /// Builds one Component element with seven attributes and appends it at the end of the
        /// list. Type is Prerequisite for Prereq and Hotfix otherwise, and cmdLine fills both
        /// CommandLine and CommandLineSilent.
        /// </summary>
        public void AddCustomKitExtensionsComponent(CustomKitExtensions extension, string source, string display, string cmdLine, bool wait)
        {
            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.Load(ConfigFile);

                XmlNode comps = xmlDoc.DocumentElement.SelectSingleNode(Node_ComponentFull);

                XmlNode comp = xmlDoc.CreateNode(System.Xml.XmlNodeType.Element, Node_Component, "");

                // If any attribute fails, the method returns before AppendChild and Save, so the
                // file on disk stays unchanged.
                if(!CreateAttribute(ref xmlDoc, ref comp, Node_Component_Type, extension == CustomKitExtensions.Prereq ? Node_Component_Type_Prereq : Node_Component_Type_Hotfix))
                    return;
                if(!CreateAttribute(ref xmlDoc, ref comp, Node_Component_Source, source))
                    return;
                if(!CreateAttribute(ref xmlDoc, ref comp, Node_Component_WaitForExit, wait ? "True" : "False"))
                    return;
                if(!CreateAttribute(ref xmlDoc, ref comp, Node_Component_DisplayName, display))
                    return;
                if(!CreateAttribute(ref xmlDoc, ref comp, Node_Component_CommandLine, cmdLine))
                    return;
                if(!CreateAttribute(ref xmlDoc, ref comp, Node_Component_CommandLineSilent, cmdLine))
                    return;
                if(!CreateAttribute(ref xmlDoc, ref comp, Node_Component_CKExtension, "True"))
                    return;

                comps.AppendChild(comp);
                xmlDoc.Save(ConfigFile);
            }
            catch { }
        }

        /// <summary>
        /// Returns false instead of throwing when the attribute cannot be created or appended; the
        /// ref parameters are not reassigned.
        /// </summary>
        private bool CreateAttribute(ref XmlDocument xmlDoc, ref XmlNode node, string name, string value)
        {
            try
            {
                XmlAttribute attr = xmlDoc.CreateAttribute(name);
                attr.Value = value;
                node.Attributes.Append(attr);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches the Type attribute case-sensitively. A missing attribute makes the indexer
        /// return null; the resulting exception yields Undefined, as do an unknown value and a node
        /// without attributes.
        /// </summary>
        private CustomKitExtensions GetComponentType(XmlNode nodeComponent)
        {
            try
            {
                switch (nodeComponent.Attributes[Node_Component_Type].Value)
                {
                    case Node_Component_Type_Prereq:
                        return CustomKitExtensions.Prereq;

                    case Node_Component_Type_Main:
                        return CustomKitExtensions.Main;

                    case Node_Component_Type_Hotfix:
                        return CustomKitExtensions.Hotfix;
                }
            }
            catch { }

            // not matched
            return CustomKitExtensions.Undefined;
        }

        /// <summary>
        /// Accepts "true" in any letter case. A missing attribute throws inside the try and counts
        /// as false.
        /// </summary>
        private bool IsCKExtensionComponent(XmlNode nodeComponent)
        {
            try
            {
                if (string.Compare(nodeComponent.Attributes[Node_Component_CKExtension].Value, "true", true) == 0)
                    return true;
            }
            catch { }

            return false;
        }
    }
}
