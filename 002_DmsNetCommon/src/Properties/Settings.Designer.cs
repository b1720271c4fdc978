namespace DmsNetCommon.Properties
{
    /// <summary>
    /// User-scoped window placements, in the shape the settings designer writes.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double ContentPickerWindow_Width
        {
            get { return (double)this["ContentPickerWindow_Width"]; }
            set { this["ContentPickerWindow_Width"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double ContentPickerWindow_Height
        {
            get { return (double)this["ContentPickerWindow_Height"]; }
            set { this["ContentPickerWindow_Height"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double ContentPickerWindow_Left
        {
            get { return (double)this["ContentPickerWindow_Left"]; }
            set { this["ContentPickerWindow_Left"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double ContentPickerWindow_Top
        {
            get { return (double)this["ContentPickerWindow_Top"]; }
            set { this["ContentPickerWindow_Top"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int ContentPickerWindow_WindowState
        {
            get { return (int)this["ContentPickerWindow_WindowState"]; }
            set { this["ContentPickerWindow_WindowState"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0, 0")]
        public global::System.Drawing.Point DocumentProperties_Location
        {
            get { return (global::System.Drawing.Point)this["DocumentProperties_Location"]; }
            set { this["DocumentProperties_Location"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0, 0")]
        public global::System.Drawing.Size DocumentProperties_Size
        {
            get { return (global::System.Drawing.Size)this["DocumentProperties_Size"]; }
            set { this["DocumentProperties_Size"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0, 0")]
        public global::System.Drawing.Point GetUserAuthorizationForm_Location
        {
            get { return (global::System.Drawing.Point)this["GetUserAuthorizationForm_Location"]; }
            set { this["GetUserAuthorizationForm_Location"] = value; }
        }
    }
}
