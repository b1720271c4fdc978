namespace tordeVan.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>Where the document properties window was last closed.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point DocPropertiesLocation {
            get {
                return ((global::System.Drawing.Point)(this["DocPropertiesLocation"]));
            }
            set {
                this["DocPropertiesLocation"] = value;
            }
        }

        /// <summary>The document properties window's last normal size.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("470, 549")]
        public global::System.Drawing.Size DocPropertiesSize {
            get {
                return ((global::System.Drawing.Size)(this["DocPropertiesSize"]));
            }
            set {
                this["DocPropertiesSize"] = value;
            }
        }
    }
}
