/*
 * Resolves strings and bitmaps by name from the assembly's Resources. Its static constructor fills
 * menuDefinitions with two entries, Open and Save. Each entry gives an item id, string resource
 * names for label and tooltip, a callback type, six image resource names and two flags. The image
 * names are later resolved through GetBitmap and the label names through GetString.
 */
using System.Drawing;
using DmsNetCommon;
using DMSConnector;
using NDEConnectorCore.Properties;

namespace NDEConnectorCore
{
    public partial class NdResourceLoader : IResourceLoader
    {
        public string GetString(string resName)
        {
            // Null or empty names return string.Empty. An unknown name returns ResourceManager's
            // null.
            if (!string.IsNullOrEmpty(resName))
            {
                return Resources.ResourceManager.GetString(resName);
            }

            return string.Empty;
        }

        public Bitmap GetBitmap(string resName)
        {
            if (string.IsNullOrEmpty(resName))
            {
                return null;
            }

            // The as cast gives null both for a missing resource and for one that is not a Bitmap.
            return Resources.ResourceManager.GetObject(resName) as Bitmap;
        }

        static NdResourceLoader()
        {
            menuDefinitions = new[]
            {
                new MenuItemDefinition(
                    ItemId.OPEN, "MenuOpen", "MenuOpenTooltip", true, CallbackType.CALLBACK_OPEN,
                    "netdocuments_open_32_100", "netdocuments_open_32_150", "netdocuments_open_32_200",
                    "netdocuments_open_16_100", "netdocuments_open_16_150", "netdocuments_open_16_200", true),
                new MenuItemDefinition(
                    ItemId.SAVE, "MenuSave", "MenuSaveTooltip", true, CallbackType.CALLBACK_SAVE,
                    "netdocuments_save_32_100", "netdocuments_save_32_150", "netdocuments_save_32_200",
                    "netdocuments_save_16_100", "netdocuments_save_16_150", "netdocuments_save_16_200", false)
            };
        }
    }
}
