namespace HPTrimConnectorCore.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx, in the shape the resource designer writes.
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
                    resourceMan = new global::System.Resources.ResourceManager("HPTrimConnectorCore.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string DialogTitle { get { return ResourceManager.GetString("DialogTitle", resourceCulture); } }
        internal static string ErrMsgDocIsCheckedOutP1 { get { return ResourceManager.GetString("ErrMsgDocIsCheckedOutP1", resourceCulture); } }
        internal static string ErrMsgViewAccessOnly { get { return ResourceManager.GetString("ErrMsgViewAccessOnly", resourceCulture); } }
        internal static string FinalizedPostfix { get { return ResourceManager.GetString("FinalizedPostfix", resourceCulture); } }
        internal static string MsgDocumentIsFinalizedP1 { get { return ResourceManager.GetString("MsgDocumentIsFinalizedP1", resourceCulture); } }
        internal static string OpenReadOnlyP1 { get { return ResourceManager.GetString("OpenReadOnlyP1", resourceCulture); } }
        internal static string ProgressOpening { get { return ResourceManager.GetString("ProgressOpening", resourceCulture); } }
        internal static string ProgressSaving { get { return ResourceManager.GetString("ProgressSaving", resourceCulture); } }
        internal static string ReadOnlyPostfix { get { return ResourceManager.GetString("ReadOnlyPostfix", resourceCulture); } }
        internal static string WarnMsgSaveBrowserOpened { get { return ResourceManager.GetString("WarnMsgSaveBrowserOpened", resourceCulture); } }
    }
}
