namespace GoogleDrive.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>The Google sign-in page.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://accounts.google.com/o/oauth2/v2/auth")]
        public string GoogleAuthUrl {
            get {
                return ((string)(this["GoogleAuthUrl"]));
            }
        }

        /// <summary>The Google token endpoint (code exchange and refresh).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.googleapis.com/oauth2/v4/token")]
        public string GoogleTokenUrl {
            get {
                return ((string)(this["GoogleTokenUrl"]));
            }
        }

        /// <summary>The Google userinfo endpoint.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.googleapis.com/oauth2/v3/userinfo")]
        public string GoogleUserInfoUrl {
            get {
                return ((string)(this["GoogleUserInfoUrl"]));
            }
        }

        /// <summary>The Google Drive v3 API base (uploads go to /upload/drive/v3/ on the same host).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.googleapis.com/drive/v3/")]
        public string GoogleDriveApiUrl {
            get {
                return ((string)(this["GoogleDriveApiUrl"]));
            }
        }
    }
}
