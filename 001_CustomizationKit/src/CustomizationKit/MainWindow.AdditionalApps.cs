using System.Collections.Generic;
using System.IO;
using System.Windows;
using CustomizationKit.Code;
using obraVan;

namespace CustomizationKit
{
    /// <summary>
    /// The programs that the published media runs before (prerequisites) and after (hotfixes) the
    /// installation: copied into the media and listed in its setup.xml.
    /// </summary>
    public partial class MainWindow : Window
    {
        private void ClearAdditionalApps()
        {
            panelExtraApps.userControlAdditionalItems_Before.ClearAll();
            panelExtraApps.userControlAdditionalItems_After.ClearAll();
        }

        /// <summary>
        /// Replaces the components that the kit added to setup.xml before with the current lists.
        /// Media without setup.xml has no launcher to run them, so it gets nothing.
        /// </summary>
        private void Save_AdditionalApps(string mediaRoot)
        {
            string setupXml = Path.Combine(mediaRoot, "setup.xml");
            if (!File.Exists(setupXml))
            {
                return;
            }

            SetupConfigXml config = new SetupConfigXml(setupXml);
            config.DeleteCustomKitExtensionsComponent(SetupConfigXml.CustomKitExtensions.Undefined);
            Save_AdditionalApps(config, mediaRoot, SetupConfigXml.CustomKitExtensions.Prereq, panelExtraApps.GetLaunchBeforeApps());
            Save_AdditionalApps(config, mediaRoot, SetupConfigXml.CustomKitExtensions.Hotfix, panelExtraApps.GetLaunchAfterApps());
        }

        /// <summary>
        /// A packaged program brings its whole folder along; otherwise only its file is copied.
        /// </summary>
        private void Save_AdditionalApps(SetupConfigXml config, string mediaRoot, SetupConfigXml.CustomKitExtensions extension, List<AdditionalExecutable> apps)
        {
            foreach (AdditionalExecutable app in apps)
            {
                string mediaFolder = StringTool.CleanPath(app.MediaFolder.Replace(WindowEditAdditionalApp.MEDIA_NAME, ""));
                string targetFolder = Path.Combine(mediaRoot, mediaFolder);
                if (app.Package)
                {
                    PathTool.DirectoryCopy(app.SourceFolder, targetFolder, true);
                }
                else
                {
                    PathTool.Copy(app.Source, Path.Combine(targetFolder, app.SourceFileName));
                }

                config.AddCustomKitExtensionsComponent(extension, mediaFolder + app.SourceFileName, app.SourceFileName, app.CommandLine, app.Wait);
            }
        }
    }
}
