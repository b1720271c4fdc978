using RestSharp;
using SignDocRest8.Client;
using SignDocRest8.Model;

namespace SignDocRest8.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISystemApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// getAccountStatus
        /// </summary>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>RestEntityStatus</returns>
        RestEntityStatus GetAccountStatusUsingGET1 (string locale = null);

        /// <summary>
        /// getAccountStatus
        /// </summary>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>ApiResponse of RestEntityStatus</returns>
        ApiResponse<RestEntityStatus> GetAccountStatusUsingGET1WithHttpInfo (string locale = null);
        /// <summary>
        /// getGlobalLicenseInfo
        /// </summary>
        /// <returns>RestAccountLicenseOutput</returns>
        RestAccountLicenseOutput GetGlobalLicenseInfoUsingGET2 ();

        /// <summary>
        /// getGlobalLicenseInfo
        /// </summary>
        /// <returns>ApiResponse of RestAccountLicenseOutput</returns>
        ApiResponse<RestAccountLicenseOutput> GetGlobalLicenseInfoUsingGET2WithHttpInfo ();
        /// <summary>
        /// getLanguageTagDisplayName
        /// </summary>
        /// <param name="languageTag">Language tag</param>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>RestLocaleInfo</returns>
        RestLocaleInfo GetLanguageTagDisplayNameUsingGET1 (string languageTag, string locale = null);

        /// <summary>
        /// getLanguageTagDisplayName
        /// </summary>
        /// <param name="languageTag">Language tag</param>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>ApiResponse of RestLocaleInfo</returns>
        ApiResponse<RestLocaleInfo> GetLanguageTagDisplayNameUsingGET1WithHttpInfo (string languageTag, string locale = null);
        /// <summary>
        /// getModulesVersionSecure
        /// </summary>
        /// <returns>RestModulesVersion</returns>
        RestModulesVersion GetModulesVersionSecureUsingGET ();

        /// <summary>
        /// getModulesVersionSecure
        /// </summary>
        /// <returns>ApiResponse of RestModulesVersion</returns>
        ApiResponse<RestModulesVersion> GetModulesVersionSecureUsingGETWithHttpInfo ();
        /// <summary>
        /// getModulesVersion
        /// </summary>
        /// <returns>RestModulesVersion</returns>
        RestModulesVersion GetModulesVersionUsingGET2 ();

        /// <summary>
        /// getModulesVersion
        /// </summary>
        /// <returns>ApiResponse of RestModulesVersion</returns>
        ApiResponse<RestModulesVersion> GetModulesVersionUsingGET2WithHttpInfo ();
        /// <summary>
        /// getRestAPIVersion
        /// </summary>
        /// <returns>RestID</returns>
        RestID GetRestAPIVersionUsingGET ();

        /// <summary>
        /// getRestAPIVersion
        /// </summary>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> GetRestAPIVersionUsingGETWithHttpInfo ();
        /// <summary>
        /// importLicense
        /// </summary>
        /// <param name="body">License (optional)</param>
        /// <returns>RestAccountLicenseOutput</returns>
        RestAccountLicenseOutput ImportLicenseUsingPOST8 (RestAccountLicenseInput body = null);

        /// <summary>
        /// importLicense
        /// </summary>
        /// <param name="body">License (optional)</param>
        /// <returns>ApiResponse of RestAccountLicenseOutput</returns>
        ApiResponse<RestAccountLicenseOutput> ImportLicenseUsingPOST8WithHttpInfo (RestAccountLicenseInput body = null);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// getAccountStatus
        /// </summary>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>Task of RestEntityStatus</returns>
        System.Threading.Tasks.Task<RestEntityStatus> GetAccountStatusUsingGET1Async (string locale = null);

        /// <summary>
        /// getAccountStatus
        /// </summary>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>Task of ApiResponse (RestEntityStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestEntityStatus>> GetAccountStatusUsingGET1AsyncWithHttpInfo (string locale = null);
        /// <summary>
        /// getGlobalLicenseInfo
        /// </summary>
        /// <returns>Task of RestAccountLicenseOutput</returns>
        System.Threading.Tasks.Task<RestAccountLicenseOutput> GetGlobalLicenseInfoUsingGET2Async ();

        /// <summary>
        /// getGlobalLicenseInfo
        /// </summary>
        /// <returns>Task of ApiResponse (RestAccountLicenseOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestAccountLicenseOutput>> GetGlobalLicenseInfoUsingGET2AsyncWithHttpInfo ();
        /// <summary>
        /// getLanguageTagDisplayName
        /// </summary>
        /// <param name="languageTag">Language tag</param>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>Task of RestLocaleInfo</returns>
        System.Threading.Tasks.Task<RestLocaleInfo> GetLanguageTagDisplayNameUsingGET1Async (string languageTag, string locale = null);

        /// <summary>
        /// getLanguageTagDisplayName
        /// </summary>
        /// <param name="languageTag">Language tag</param>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>Task of ApiResponse (RestLocaleInfo)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestLocaleInfo>> GetLanguageTagDisplayNameUsingGET1AsyncWithHttpInfo (string languageTag, string locale = null);
        /// <summary>
        /// getModulesVersionSecure
        /// </summary>
        /// <returns>Task of RestModulesVersion</returns>
        System.Threading.Tasks.Task<RestModulesVersion> GetModulesVersionSecureUsingGETAsync ();

        /// <summary>
        /// getModulesVersionSecure
        /// </summary>
        /// <returns>Task of ApiResponse (RestModulesVersion)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestModulesVersion>> GetModulesVersionSecureUsingGETAsyncWithHttpInfo ();
        /// <summary>
        /// getModulesVersion
        /// </summary>
        /// <returns>Task of RestModulesVersion</returns>
        System.Threading.Tasks.Task<RestModulesVersion> GetModulesVersionUsingGET2Async ();

        /// <summary>
        /// getModulesVersion
        /// </summary>
        /// <returns>Task of ApiResponse (RestModulesVersion)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestModulesVersion>> GetModulesVersionUsingGET2AsyncWithHttpInfo ();
        /// <summary>
        /// getRestAPIVersion
        /// </summary>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> GetRestAPIVersionUsingGETAsync ();

        /// <summary>
        /// getRestAPIVersion
        /// </summary>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> GetRestAPIVersionUsingGETAsyncWithHttpInfo ();
        /// <summary>
        /// importLicense
        /// </summary>
        /// <param name="body">License (optional)</param>
        /// <returns>Task of RestAccountLicenseOutput</returns>
        System.Threading.Tasks.Task<RestAccountLicenseOutput> ImportLicenseUsingPOST8Async (RestAccountLicenseInput body = null);

        /// <summary>
        /// importLicense
        /// </summary>
        /// <param name="body">License (optional)</param>
        /// <returns>Task of ApiResponse (RestAccountLicenseOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestAccountLicenseOutput>> ImportLicenseUsingPOST8AsyncWithHttpInfo (RestAccountLicenseInput body = null);
        #endregion Asynchronous Operations
    }
}
