/*
 * Supplies the Google Drive menu's strings from the project's resource table and declares its
 * three menu items. GetString looks names up in Properties.Resources, and GetBitmap supplies no
 * images. menuDefinitions lists, for Open, Save and DocProps, the resource names used for text and
 * icons, along with each item's callback type.
 */
using DmsNetCommon;
using DMSConnector;
using GoogleDrive.Properties;
using System.Drawing;
using System.Text;

namespace GoogleDrive.Menu
{
    public class GDriveResourceLoader : IResourceLoader
    {
        public string GetString(string resName)
        {
            // Null or empty names return string.Empty straight away, without reaching the
            // ResourceManager.
            if (!string.IsNullOrEmpty(resName))
            {
                // ResourceManager.GetString returns null, not an empty string, when the name is
                // missing from the resources.
                return Properties.Resources.ResourceManager.GetString(resName);
            }

            return string.Empty;
        }

        public Bitmap GetBitmap(string resName)
        {
            // Always null whatever resName is: this loader provides no bitmaps.
            return null;
        }

        // Strings will be localized by corresponding resource data files.
        internal static readonly MenuItemDefinition[] menuDefinitions =
        {
           new MenuItemDefinition(
               ItemId.Open,
               "MenuOpen",
               "MenuOpenTooltip",
               true,
               CallbackType.CALLBACK_OPEN,
               "gd_open_32_100",
               "gd_open_32_150",
               "gd_open_32_200",
               "gd_open_16_100",
               "gd_open_16_150",
               "gd_open_16_200",
               true
               ),
            new MenuItemDefinition(
               ItemId.Save,
               "MenuSave",
               "MenuSaveTooltip",
               true,
               CallbackType.CALLBACK_SAVE,
               "gd_save_32_100",
               "gd_save_32_150",
               "gd_save_32_200",
               "gd_save_16_100",
               "gd_save_16_150",
               "gd_save_16_200",
               false
               ),
             new MenuItemDefinition(
               ItemId.DocProps,
               "MenuDocProps",
               "MenuDocPropsTooltip",
               true,
               CallbackType.CALLBACK_MENUITEM,
               "gd_options_32_100",
               "gd_options_32_150",
               "gd_options_32_200",
               "gd_options_16_100",
               "gd_options_16_150",
               "gd_options_16_200",
               false
               ),

        };
    }
}
