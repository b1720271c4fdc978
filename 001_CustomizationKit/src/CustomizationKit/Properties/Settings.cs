using System.Collections.Specialized;
using System.Configuration;

namespace CustomizationKit.Properties
{
    /// <summary>
    /// The user's settings that outlive a session: the recent packages and the chosen
    /// device-management packaging tool. Save writes them to the user's config file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        public StringCollection _recentFileList
        {
            get { return (StringCollection)this["_recentFileList"]; }
            set { this["_recentFileList"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string _intuneTool
        {
            get { return (string)this["_intuneTool"]; }
            set { this["_intuneTool"] = value; }
        }
    }
}
