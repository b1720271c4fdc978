/*
 * Gives the host's menu its item definitions and turns resource names into localized strings and
 * bitmaps from the generated resource class.
 */
using System.Drawing;
using DmsNetCommon;
using DMSConnector;
using ECConnectorCore.Properties;

namespace ECConnectorCore
{
	public class ECResourceLoader : IResourceLoader
	{
		/// <summary>
		/// Three items. Open and Save each carry six icon resource names and are on the toolbar.
		/// The document-properties item has no icons and is not on the toolbar. The final flag is
		/// set only for Open.
		/// </summary>
		internal static MenuItemDefinition[] menuDefinitions =
			new MenuItemDefinition[]{
				new MenuItemDefinition(ItemId.OPEN, "MenuOpen", "MenuOpenTooltip", true, CallbackType.CALLBACK_OPEN, "ec_open_32_100", "ec_open_32_150", "ec_open_32_200", "ec_open_16_100", "ec_open_16_150", "ec_open_16_200", true),
				new MenuItemDefinition(ItemId.SAVE, "MenuSave", "MenuSaveTooltip", true, CallbackType.CALLBACK_SAVE, "ec_save_32_100", "ec_save_32_150", "ec_save_32_200", "ec_save_16_100", "ec_save_16_150", "ec_save_16_200", false),
				new MenuItemDefinition(ItemId.DOCPROPS, "MenuDocProps", "MenuDocPropsTooltip", false, CallbackType.CALLBACK_MENUITEM, "", "", "", "", "", "", false),
			};

		public string GetString(string resName)
		{
			// A null or empty name skips the lookup and gives an empty string. An unknown name
			// gives whatever ResourceManager returns for it, which is null.
			return string.IsNullOrEmpty(resName) ? string.Empty : Resources.ResourceManager.GetString(resName);
		}

		public Bitmap GetBitmap(string resName)
		{
			// Gives null for an empty name and for a resource that is missing or not a Bitmap,
			// since the as cast yields null.
			return string.IsNullOrEmpty(resName) ? null : Resources.ResourceManager.GetObject(resName) as Bitmap;
		}
	}
}
