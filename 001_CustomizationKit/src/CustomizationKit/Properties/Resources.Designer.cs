using System.Globalization;
using System.Resources;

namespace CustomizationKit.Properties
{
    /// <summary>
    /// The program's strings, read from Resources.resx for the current UI culture.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("CustomizationKit.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string StringMoreThenOneAppInstalled => ResourceManager.GetString("StringMoreThenOneAppInstalled", Culture);
        public static string String_AdditionalAppDlg_IsAllTheFiles => ResourceManager.GetString("String_AdditionalAppDlg_IsAllTheFiles", Culture);
        public static string String_AdditionalApps_MediaRoot => ResourceManager.GetString("String_AdditionalApps_MediaRoot", Culture);
        public static string String_AdditionalApps_MediaSubFolder => ResourceManager.GetString("String_AdditionalApps_MediaSubFolder", Culture);
        public static string String_AdditionalApps_MediaSubFolder_After => ResourceManager.GetString("String_AdditionalApps_MediaSubFolder_After", Culture);
        public static string String_AdditionalApps_MediaSubFolder_Before => ResourceManager.GetString("String_AdditionalApps_MediaSubFolder_Before", Culture);
        public static string String_AdditionalItem_MediaRoot => ResourceManager.GetString("String_AdditionalItem_MediaRoot", Culture);
        public static string String_AdditionalItem_NewApp => ResourceManager.GetString("String_AdditionalItem_NewApp", Culture);
        public static string String_AdditionalItem_NewApp_Description => ResourceManager.GetString("String_AdditionalItem_NewApp_Description", Culture);
        public static string String_AdditionalItem_NewFile => ResourceManager.GetString("String_AdditionalItem_NewFile", Culture);
        public static string String_AdditionalItem_NewFile_Description => ResourceManager.GetString("String_AdditionalItem_NewFile_Description", Culture);
        public static string String_ApplyTransform_MainDescription => ResourceManager.GetString("String_ApplyTransform_MainDescription", Culture);
        public static string String_Control_AddExtraApp => ResourceManager.GetString("String_Control_AddExtraApp", Culture);
        public static string String_Control_AppOptions => ResourceManager.GetString("String_Control_AppOptions", Culture);
        public static string String_Control_Application_Integration => ResourceManager.GetString("String_Control_Application_Integration", Culture);
        public static string String_Control_ApplyTransform => ResourceManager.GetString("String_Control_ApplyTransform", Culture);
        public static string String_Control_CollectSettingsWizard => ResourceManager.GetString("String_Control_CollectSettingsWizard", Culture);
        public static string String_Control_CollectSettingsWizard_MainDescription => ResourceManager.GetString("String_Control_CollectSettingsWizard_MainDescription", Culture);
        public static string String_Control_Connectors => ResourceManager.GetString("String_Control_Connectors", Culture);
        public static string String_Control_Document_Processing => ResourceManager.GetString("String_Control_Document_Processing", Culture);
        public static string String_Control_General => ResourceManager.GetString("String_Control_General", Culture);
        public static string String_Control_Languages => ResourceManager.GetString("String_Control_Languages", Culture);
        public static string String_Control_Licensing => ResourceManager.GetString("String_Control_Licensing", Culture);
        public static string String_Control_OpenAI => ResourceManager.GetString("String_Control_OpenAI", Culture);
        public static string String_Control_Personalization => ResourceManager.GetString("String_Control_Personalization", Culture);
        public static string String_Control_SettingImport => ResourceManager.GetString("String_Control_SettingImport", Culture);
        public static string String_Control_UpgradeBehaviour => ResourceManager.GetString("String_Control_UpgradeBehaviour", Culture);
        public static string String_Control_Welcome => ResourceManager.GetString("String_Control_Welcome", Culture);
        public static string String_Control_Wizard_ApplyTransformSuccess => ResourceManager.GetString("String_Control_Wizard_ApplyTransformSuccess", Culture);
        public static string String_Control_Wizard_BasePackage => ResourceManager.GetString("String_Control_Wizard_BasePackage", Culture);
        public static string String_Control_Wizard_CollectSettingSuccess => ResourceManager.GetString("String_Control_Wizard_CollectSettingSuccess", Culture);
        public static string String_Control_Wizard_SelectedSettings => ResourceManager.GetString("String_Control_Wizard_SelectedSettings", Culture);
        public static string String_Control_Wizard_TargetPackage => ResourceManager.GetString("String_Control_Wizard_TargetPackage", Culture);
        public static string String_Control_Wizard_TransformFile => ResourceManager.GetString("String_Control_Wizard_TransformFile", Culture);
        public static string String_Copied_Hint => ResourceManager.GetString("String_Copied_Hint", Culture);
        public static string String_Error_CreateTransform_NotSaveSome => ResourceManager.GetString("String_Error_CreateTransform_NotSaveSome", Culture);
        public static string String_Error_FailedToCollectSettings => ResourceManager.GetString("String_Error_FailedToCollectSettings", Culture);
        public static string String_Error_FailedToPublish => ResourceManager.GetString("String_Error_FailedToPublish", Culture);
        public static string String_Error_FailedToSavePackage => ResourceManager.GetString("String_Error_FailedToSavePackage", Culture);
        public static string String_Error_FileNotExist => ResourceManager.GetString("String_Error_FileNotExist", Culture);
        public static string String_Error_Invalid_BasePackage => ResourceManager.GetString("String_Error_Invalid_BasePackage", Culture);
        public static string String_Error_Invalid_Directory => ResourceManager.GetString("String_Error_Invalid_Directory", Culture);
        public static string String_Error_Invalid_TargetFile => ResourceManager.GetString("String_Error_Invalid_TargetFile", Culture);
        public static string String_Error_Invalid_TransformFile => ResourceManager.GetString("String_Error_Invalid_TransformFile", Culture);
        public static string String_Error_NoLicInfoEntered => ResourceManager.GetString("String_Error_NoLicInfoEntered", Culture);
        public static string String_Error_NoLicInfoEntered_ReasonMinimalUI => ResourceManager.GetString("String_Error_NoLicInfoEntered_ReasonMinimalUI", Culture);
        public static string String_Error_NoSNEntered => ResourceManager.GetString("String_Error_NoSNEntered", Culture);
        public static string String_Error_NoSNEntered_ReasonMinimalUI => ResourceManager.GetString("String_Error_NoSNEntered_ReasonMinimalUI", Culture);
        public static string String_Error_NotSupported => ResourceManager.GetString("String_Error_NotSupported", Culture);
        public static string String_Error_OpenFailed => ResourceManager.GetString("String_Error_OpenFailed", Culture);
        public static string String_Error_OpenedPackageModified => ResourceManager.GetString("String_Error_OpenedPackageModified", Culture);
        public static string String_Error_PublishSource => ResourceManager.GetString("String_Error_PublishSource", Culture);
        public static string String_Error_TargetDeleted => ResourceManager.GetString("String_Error_TargetDeleted", Culture);
        public static string String_Error_TransformCreate => ResourceManager.GetString("String_Error_TransformCreate", Culture);
        public static string String_Error_TransformLoad => ResourceManager.GetString("String_Error_TransformLoad", Culture);
        public static string String_FileOpenMsi => ResourceManager.GetString("String_FileOpenMsi", Culture);
        public static string String_FileOpenMst => ResourceManager.GetString("String_FileOpenMst", Culture);
        public static string String_General_MinimalUI => ResourceManager.GetString("String_General_MinimalUI", Culture);
        public static string String_Guide_RelativeName => ResourceManager.GetString("String_Guide_RelativeName", Culture);
        public static string String_Language_Display_Ara => ResourceManager.GetString("String_Language_Display_Ara", Culture);
        public static string String_Language_Display_Bra => ResourceManager.GetString("String_Language_Display_Bra", Culture);
        public static string String_Language_Display_Chs => ResourceManager.GetString("String_Language_Display_Chs", Culture);
        public static string String_Language_Display_Cht => ResourceManager.GetString("String_Language_Display_Cht", Culture);
        public static string String_Language_Display_Czh => ResourceManager.GetString("String_Language_Display_Czh", Culture);
        public static string String_Language_Display_Dan => ResourceManager.GetString("String_Language_Display_Dan", Culture);
        public static string String_Language_Display_Dut => ResourceManager.GetString("String_Language_Display_Dut", Culture);
        public static string String_Language_Display_Eng => ResourceManager.GetString("String_Language_Display_Eng", Culture);
        public static string String_Language_Display_Fin => ResourceManager.GetString("String_Language_Display_Fin", Culture);
        public static string String_Language_Display_Fre => ResourceManager.GetString("String_Language_Display_Fre", Culture);
        public static string String_Language_Display_Ger => ResourceManager.GetString("String_Language_Display_Ger", Culture);
        public static string String_Language_Display_Hun => ResourceManager.GetString("String_Language_Display_Hun", Culture);
        public static string String_Language_Display_Ita => ResourceManager.GetString("String_Language_Display_Ita", Culture);
        public static string String_Language_Display_Jpn => ResourceManager.GetString("String_Language_Display_Jpn", Culture);
        public static string String_Language_Display_Kor => ResourceManager.GetString("String_Language_Display_Kor", Culture);
        public static string String_Language_Display_Nor => ResourceManager.GetString("String_Language_Display_Nor", Culture);
        public static string String_Language_Display_Pol => ResourceManager.GetString("String_Language_Display_Pol", Culture);
        public static string String_Language_Display_Rus => ResourceManager.GetString("String_Language_Display_Rus", Culture);
        public static string String_Language_Display_Spa => ResourceManager.GetString("String_Language_Display_Spa", Culture);
        public static string String_Language_Display_Swe => ResourceManager.GetString("String_Language_Display_Swe", Culture);
        public static string String_Language_Display_Tur => ResourceManager.GetString("String_Language_Display_Tur", Culture);
        public static string String_Languages_Install => ResourceManager.GetString("String_Languages_Install", Culture);
        public static string String_Languages_OS => ResourceManager.GetString("String_Languages_OS", Culture);
        public static string String_Msg_PublishSuccess => ResourceManager.GetString("String_Msg_PublishSuccess", Culture);
        public static string String_NoPermission_Message => ResourceManager.GetString("String_NoPermission_Message", Culture);
        public static string String_NoPermission_Title => ResourceManager.GetString("String_NoPermission_Title", Culture);
        public static string String_OpenWindow_OpenPdfTitle => ResourceManager.GetString("String_OpenWindow_OpenPdfTitle", Culture);
        public static string String_OverwriteQuestion => ResourceManager.GetString("String_OverwriteQuestion", Culture);
        public static string String_Personalization_DestinationFolder => ResourceManager.GetString("String_Personalization_DestinationFolder", Culture);
        public static string String_ProductName => ResourceManager.GetString("String_ProductName", Culture);
        public static string String_ProductNamePPDF => ResourceManager.GetString("String_ProductNamePPDF", Culture);
        public static string String_ProductNamePPDFReader => ResourceManager.GetString("String_ProductNamePPDFReader", Culture);
        public static string String_ProductVersion => ResourceManager.GetString("String_ProductVersion", Culture);
        public static string String_ProductVersionRes => ResourceManager.GetString("String_ProductVersionRes", Culture);
        public static string String_Reasons_EditReasons => ResourceManager.GetString("String_Reasons_EditReasons", Culture);
        public static string String_Reasons_ReasonName => ResourceManager.GetString("String_Reasons_ReasonName", Culture);
        public static string String_RecentFile_Pin => ResourceManager.GetString("String_RecentFile_Pin", Culture);
        public static string String_RecentFile_UnPin => ResourceManager.GetString("String_RecentFile_UnPin", Culture);
        public static string String_ResetPackageQuestion => ResourceManager.GetString("String_ResetPackageQuestion", Culture);
        public static string String_SavePackageSelect_OpenedInfo => ResourceManager.GetString("String_SavePackageSelect_OpenedInfo", Culture);
        public static string String_SelectBasePackage => ResourceManager.GetString("String_SelectBasePackage", Culture);
        public static string String_SelectTargetPackage => ResourceManager.GetString("String_SelectTargetPackage", Culture);
        public static string String_SelectTransformPackage => ResourceManager.GetString("String_SelectTransformPackage", Culture);
        public static string String_Select_Folder => ResourceManager.GetString("String_Select_Folder", Culture);
        public static string String_UseDefaultValue => ResourceManager.GetString("String_UseDefaultValue", Culture);
        public static string String_Wizard_IsExit => ResourceManager.GetString("String_Wizard_IsExit", Culture);
    }
}
