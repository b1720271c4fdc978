/*
 * Names the icons available to connectors.
 */
using System.Resources;

namespace DmsNetCommon.IconHelper
{
    #region enums

    public enum IconName
    {
        Box_16,
        Box_32,
        GoogleDrive_16,
        GoogleDrive_32, IconName_GDrive_16 = GoogleDrive_16,
        /// <summary>
        /// Without this, numbering would follow the alias at 3 and collide with GoogleDrive_32.
        /// </summary>
        file_16x16 = GoogleDrive_32 + 1,
        folder_16x16,
        props_48x48
    }
    #endregion
}
