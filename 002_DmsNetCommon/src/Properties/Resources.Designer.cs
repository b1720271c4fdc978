namespace DmsNetCommon.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx (strings and the IconName icons), in the shape the
    /// resource designer writes.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("DmsNetCommon.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Button_Cancel { get { return ResourceManager.GetString("Button_Cancel", resourceCulture); } }
        internal static string ContentPicker_BtnOpen { get { return ResourceManager.GetString("ContentPicker_BtnOpen", resourceCulture); } }
        internal static string ContentPicker_BtnSave { get { return ResourceManager.GetString("ContentPicker_BtnSave", resourceCulture); } }
        internal static string ContentPicker_FilterAll { get { return ResourceManager.GetString("ContentPicker_FilterAll", resourceCulture); } }
        internal static string ContentPicker_FilterOther { get { return ResourceManager.GetString("ContentPicker_FilterOther", resourceCulture); } }
        internal static string ContentPicker_FilterPDF { get { return ResourceManager.GetString("ContentPicker_FilterPDF", resourceCulture); } }
        internal static string ContentPicker_Header_CheckedOutTo { get { return ResourceManager.GetString("ContentPicker_Header_CheckedOutTo", resourceCulture); } }
        internal static string ContentPicker_Header_DateModified { get { return ResourceManager.GetString("ContentPicker_Header_DateModified", resourceCulture); } }
        internal static string ContentPicker_Header_Name { get { return ResourceManager.GetString("ContentPicker_Header_Name", resourceCulture); } }
        internal static string ContentPicker_Header_Size { get { return ResourceManager.GetString("ContentPicker_Header_Size", resourceCulture); } }
        internal static string ContentPicker_LabelFileName { get { return ResourceManager.GetString("ContentPicker_LabelFileName", resourceCulture); } }
        internal static string ContentPicker_LabelFileType { get { return ResourceManager.GetString("ContentPicker_LabelFileType", resourceCulture); } }
        internal static string ContentPicker_MsgReplace { get { return ResourceManager.GetString("ContentPicker_MsgReplace", resourceCulture); } }
        internal static string ContentPicker_SelectAccountTooltip { get { return ResourceManager.GetString("ContentPicker_SelectAccountTooltip", resourceCulture); } }
        internal static string ContentPicker_TitleOpen { get { return ResourceManager.GetString("ContentPicker_TitleOpen", resourceCulture); } }
        internal static string ContentPicker_TitleSave { get { return ResourceManager.GetString("ContentPicker_TitleSave", resourceCulture); } }
        internal static string ContentPicker_WarningInvalidChar { get { return ResourceManager.GetString("ContentPicker_WarningInvalidChar", resourceCulture); } }
        internal static string ContentPicker_WarningNameEmpty { get { return ResourceManager.GetString("ContentPicker_WarningNameEmpty", resourceCulture); } }
        internal static string SIZE_BYTES { get { return ResourceManager.GetString("SIZE_BYTES", resourceCulture); } }
        internal static string SIZE_GB { get { return ResourceManager.GetString("SIZE_GB", resourceCulture); } }
        internal static string SIZE_KB { get { return ResourceManager.GetString("SIZE_KB", resourceCulture); } }
        internal static string SIZE_MB { get { return ResourceManager.GetString("SIZE_MB", resourceCulture); } }
        internal static string SIZE_TB { get { return ResourceManager.GetString("SIZE_TB", resourceCulture); } }
    }
}
