namespace tordeVan.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("tordeVan.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string MenuOpen {
            get {
                return ResourceManager.GetString("MenuOpen", resourceCulture);
            }
        }

        internal static string MenuOpenTooltip {
            get {
                return ResourceManager.GetString("MenuOpenTooltip", resourceCulture);
            }
        }

        internal static string MenuSave {
            get {
                return ResourceManager.GetString("MenuSave", resourceCulture);
            }
        }

        internal static string MenuSaveTooltip {
            get {
                return ResourceManager.GetString("MenuSaveTooltip", resourceCulture);
            }
        }

        internal static string MenuDocProps {
            get {
                return ResourceManager.GetString("MenuDocProps", resourceCulture);
            }
        }

        internal static string MenuDocPropsTooltip {
            get {
                return ResourceManager.GetString("MenuDocPropsTooltip", resourceCulture);
            }
        }

        internal static string MsgDocIsFromDMS {
            get {
                return ResourceManager.GetString("MsgDocIsFromDMS", resourceCulture);
            }
        }

        internal static string MsgLatestDocVersion {
            get {
                return ResourceManager.GetString("MsgLatestDocVersion", resourceCulture);
            }
        }

        internal static string MsgOpenFromServer {
            get {
                return ResourceManager.GetString("MsgOpenFromServer", resourceCulture);
            }
        }

        internal static string MsgYes {
            get {
                return ResourceManager.GetString("MsgYes", resourceCulture);
            }
        }

        internal static string MsgNo {
            get {
                return ResourceManager.GetString("MsgNo", resourceCulture);
            }
        }

        internal static string ReadOnlyPostfix {
            get {
                return ResourceManager.GetString("ReadOnlyPostfix", resourceCulture);
            }
        }

        internal static string MsgConnectFailed {
            get {
                return ResourceManager.GetString("MsgConnectFailed", resourceCulture);
            }
        }

        internal static string MsgNoServer {
            get {
                return ResourceManager.GetString("MsgNoServer", resourceCulture);
            }
        }

        internal static string MsgDownloadFailed {
            get {
                return ResourceManager.GetString("MsgDownloadFailed", resourceCulture);
            }
        }

        internal static string MsgUploadFailed {
            get {
                return ResourceManager.GetString("MsgUploadFailed", resourceCulture);
            }
        }

        internal static string MsgAskCheckOut {
            get {
                return ResourceManager.GetString("MsgAskCheckOut", resourceCulture);
            }
        }

        internal static string MsgAskCheckIn {
            get {
                return ResourceManager.GetString("MsgAskCheckIn", resourceCulture);
            }
        }

        internal static string MsgAskOpenReadOnly {
            get {
                return ResourceManager.GetString("MsgAskOpenReadOnly", resourceCulture);
            }
        }

        internal static string MsgAskImportOfficeServers {
            get {
                return ResourceManager.GetString("MsgAskImportOfficeServers", resourceCulture);
            }
        }

        internal static string NewConnectionTitle {
            get {
                return ResourceManager.GetString("NewConnectionTitle", resourceCulture);
            }
        }

        internal static string NewConnectionUrl {
            get {
                return ResourceManager.GetString("NewConnectionUrl", resourceCulture);
            }
        }

        internal static string NewConnectionOAuth2 {
            get {
                return ResourceManager.GetString("NewConnectionOAuth2", resourceCulture);
            }
        }

        internal static string NewConnectionCache {
            get {
                return ResourceManager.GetString("NewConnectionCache", resourceCulture);
            }
        }
    }
}
