/*
 * Gives the shared DmsNetCommon host the menu entries and localized strings for this connector.
 * The static table defines three entries: open, save-as and document properties. Each entry names
 * a label and a tooltip resource, a callback type and six image resource names at sizes 32 and 16.
 * The label and tooltip names are resource keys that GetString looks up in the project's
 * resources.
 */
using System;

namespace BoxConnector
{
  // -V3072
  public class IMResourceLoader : DmsNetCommon.IResourceLoader
  {
    /// <summary>
    /// Internal and static, so one table is shared by every loader instance. Only the open entry
    /// uses CALLBACK_OPEN and true as its last argument; save-as uses CALLBACK_SAVE, and properties
    /// uses the generic CALLBACK_MENUITEM.
    /// </summary>
    internal static readonly DmsNetCommon.MenuItemDefinition[] menuDefinitions = new DmsNetCommon.MenuItemDefinition[] {
      new DmsNetCommon.MenuItemDefinition(DmsNetCommon.ItemId.OPEN,
                                          "MenuOpen",
                                          "MenuOpenTooltip",
                                          true,
                                          DMSConnector.CallbackType.CALLBACK_OPEN,
                                          "box_open_32_100",
                                          "box_open_32_150",
                                          "box_open_32_200",
                                          "box_open_16_100",
                                          "box_open_16_150",
                                          "box_open_16_200",
                                          true),
      new DmsNetCommon.MenuItemDefinition(DmsNetCommon.ItemId.SAVEAS,
                                          "MenuSave",
                                          "MenuSaveTooltip",
                                          true,
                                          DMSConnector.CallbackType.CALLBACK_SAVE,
                                          "box_save_32_100",
                                          "box_save_32_150",
                                          "box_save_32_200",
                                          "box_save_16_100",
                                          "box_save_16_150",
                                          "box_save_16_200",
                                          false),
      new DmsNetCommon.MenuItemDefinition(DmsNetCommon.ItemId.DOCPROPS,
                                          "MenuDocProps",
                                          "MenuDocPropsTooltip",
                                          true,
                                          DMSConnector.CallbackType.CALLBACK_MENUITEM,
                                          "box_properties_32_100",
                                          "box_properties_32_150",
                                          "box_properties_32_200",
                                          "box_properties_16_100",
                                          "box_properties_16_150",
                                          "box_properties_16_200",
                                          false),
      };

    /// <summary>
    /// A null or empty key returns String.Empty without a lookup. Otherwise
    /// ResourceManager.GetString is used, which returns null when no resource has that key.
    /// </summary>
    public string GetString(string resName)
    {
      if(!string.IsNullOrEmpty(resName)) {
        return BoxConnector.Properties.Resources.ResourceManager.GetString(resName);
      } else {
        return String.Empty;
      }
    }

    public System.Drawing.Bitmap GetBitmap(string resName)
    {
      if(string.IsNullOrEmpty(resName))
        return null;
      return null;
    }
  }
}
