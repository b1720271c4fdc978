/*
 * Exposes the connector's menu definitions and resolves resource names to localized strings and
 * bitmaps from the project's Resources. The names listed in each menu definition are the keys that
 * GetString and GetBitmap look up.
 */
using System.Drawing;
using DmsNetCommon;
using DMSConnector;
using HPTrimConnectorCore.Properties;

namespace HPTrimConnectorCore
{
	public class HPTResourceLoader : IResourceLoader
	{
		/// <summary>
		/// Each entry pairs an item id and callback type with resource keys for its label, tooltip
		/// and images.
		/// </summary>
		public static MenuItemDefinition[] menuDefinitions =
			new MenuItemDefinition[]{
        new MenuItemDefinition(ItemId.MNU_OPEN, "MenuOpen", "MenuOpenTooltip", true, CallbackType.CALLBACK_OPEN, "hp_open_32_100", "hp_open_32_150", "hp_open_32_200", "hp_open_16_100", "hp_open_16_150", "hp_open_16_200", enabledWithoutDoc: true),
				new MenuItemDefinition(ItemId.MNU_SAVE, "MenuSave", "MenuSaveTooltip", true, CallbackType.CALLBACK_SAVE, "hp_save_32_100", "hp_save_32_150", "hp_save_32_200", "hp_save_16_100", "hp_save_16_150", "hp_save_16_200", false),
				new MenuItemDefinition(ItemId.MNU_PROPERTIES, "MenuDocProps", "MenuDocPropsTooltip", true, CallbackType.CALLBACK_MENUITEM, "hp_properties_32_100", "hp_properties_32_150", "hp_properties_32_200", "hp_properties_16_100", "hp_properties_16_150", "hp_properties_16_200", false),
			};

		/// <summary>
		/// A null or empty name gives an empty string; an unknown name gives whatever
		/// ResourceManager returns for it, which is null.
		/// </summary>
		public string GetString(string resName)
		{
			if (!string.IsNullOrEmpty(resName))
			{
				return Resources.ResourceManager.GetString(resName);
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// A null or empty name, or a resource that is not a Bitmap, yields null through the as
		/// cast.
		/// </summary>
		public Bitmap GetBitmap(string resName)
		{
			if (string.IsNullOrEmpty(resName))
			{
				return null;
			}
			else
			{
				return Resources.ResourceManager.GetObject(resName) as Bitmap;
			}
		}
	}
}
