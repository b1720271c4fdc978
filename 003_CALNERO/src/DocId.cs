using System;

namespace CALNERO
{
    /// <summary>
    /// Identifies one Enterprise Connect document: the SDK's item id, the plugin's own numeric id
    /// and its version (0: the latest).
    /// </summary>
    public class DocId
    {
        public string ItemID;
        public int PluginItemID;
        public int PluginVersionID;
    }
}
