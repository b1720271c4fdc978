using System.Threading.Tasks;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// Each system operation comes as a plain call, a WithHttpInfo call returning ApiResponse, and
    /// matching Async and AsyncWithHttpInfo forms returning Task. A change to one signature has to
    /// be repeated in the other three, and the see cref links in the async forms follow the plain
    /// and WithHttpInfo names.
    /// </summary>
    public interface ISystemApi : IApiAccessor
    {
        /// <summary>
        /// Retrieves the currently installed license information
        /// </summary>        
        /// Thrown when fails to make API call
        /// <returns>RestAccountLicenseOutput</returns>
        RestAccountLicenseOutput GetGlobalLicenseInfoUsingGET1();
            

        /// <summary>
        /// Retrieves the currently installed license information
        /// <see cref="GetGlobalLicenseInfoUsingGET1"/>
        /// </summary>
        /// <returns>ApiResponse of RestAccountLicenseOutput</returns>
        ApiResponse< RestAccountLicenseOutput > GetGlobalLicenseInfoUsingGET1WithHttpInfo();
        /// <summary>
        /// Retrieves the display name of a language tag
        /// </summary>        
        /// <param name="languageTag">Language tag, e.g. &#39;en-us&#39;</param>
        /// <param name="locale">Locale to provide to display name. e.g. &#39;en-GB&#39; (optional)</param>
        /// Thrown when fails to make API call
        /// <returns>RestLocaleInfo</returns>
        RestLocaleInfo GetLanguageTagDisplayNameUsingGET(string languageTag, string locale = null);
            

        /// <summary>
        /// Retrieves the display name of a language tag
        /// <see cref="GetLanguageTagDisplayNameUsingGET"/>
        /// </summary>
        /// <returns>ApiResponse of RestLocaleInfo</returns>
        ApiResponse< RestLocaleInfo > GetLanguageTagDisplayNameUsingGETWithHttpInfo(string languageTag, string locale = null);
        /// <summary>
        /// Retrieves the plugin module versions
        /// </summary>        
        /// Thrown when fails to make API call
        /// <returns>RestModulesVersion</returns>
        RestModulesVersion GetModulesVersionUsingGET1();
            

        /// <summary>
        /// Retrieves the plugin module versions
        /// <see cref="GetModulesVersionUsingGET1"/>
        /// </summary>
        /// <returns>ApiResponse of RestModulesVersion</returns>
        ApiResponse< RestModulesVersion > GetModulesVersionUsingGET1WithHttpInfo();
        /// <summary>
        /// Gets the collection of time zones
        /// </summary>        
        /// Thrown when fails to make API call
        /// <returns>RestTimeZone</returns>
        RestTimeZone GetTimezonesUsingGET1();
            

        /// <summary>
        /// Gets the collection of time zones
        /// <see cref="GetTimezonesUsingGET1"/>
        /// </summary>
        /// <returns>ApiResponse of RestTimeZone</returns>
        ApiResponse< RestTimeZone > GetTimezonesUsingGET1WithHttpInfo();
        /// <summary>
        /// Imports the license information
        /// </summary>        
        /// <param name="body">Optional when using HSM, otherwise RestAccountLicenseInput with encoded/encrypted license contents (optional)</param>
        /// Thrown when fails to make API call
        /// <returns>RestAccountLicenseOutput</returns>
        RestAccountLicenseOutput ImportLicenseUsingPOST5(RestAccountLicenseInput body = null);
            

        /// <summary>
        /// Imports the license information
        /// <see cref="ImportLicenseUsingPOST5"/>
        /// </summary>
        /// <returns>ApiResponse of RestAccountLicenseOutput</returns>
        ApiResponse< RestAccountLicenseOutput > ImportLicenseUsingPOST5WithHttpInfo(RestAccountLicenseInput body = null);
        /// <summary>
        /// Retrieves the currently installed license information
        /// <see cref="GetGlobalLicenseInfoUsingGET1"/>
        /// </summary>
        /// <returns>Task of RestAccountLicenseOutput</returns>
        System.Threading.Tasks.Task<RestAccountLicenseOutput> GetGlobalLicenseInfoUsingGET1Async();

        /// <summary>
        /// Retrieves the currently installed license information
        /// <see cref="GetGlobalLicenseInfoUsingGET1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestAccountLicenseOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestAccountLicenseOutput>> GetGlobalLicenseInfoUsingGET1AsyncWithHttpInfo();
        /// <summary>
        /// Retrieves the display name of a language tag
        /// <see cref="GetLanguageTagDisplayNameUsingGET"/>
        /// </summary>
        /// <returns>Task of RestLocaleInfo</returns>
        System.Threading.Tasks.Task<RestLocaleInfo> GetLanguageTagDisplayNameUsingGETAsync(string languageTag, string locale = null);

        /// <summary>
        /// Retrieves the display name of a language tag
        /// <see cref="GetLanguageTagDisplayNameUsingGETWithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestLocaleInfo)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestLocaleInfo>> GetLanguageTagDisplayNameUsingGETAsyncWithHttpInfo(string languageTag, string locale = null);
        /// <summary>
        /// Retrieves the plugin module versions
        /// <see cref="GetModulesVersionUsingGET1"/>
        /// </summary>
        /// <returns>Task of RestModulesVersion</returns>
        System.Threading.Tasks.Task<RestModulesVersion> GetModulesVersionUsingGET1Async();

        /// <summary>
        /// Retrieves the plugin module versions
        /// <see cref="GetModulesVersionUsingGET1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestModulesVersion)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestModulesVersion>> GetModulesVersionUsingGET1AsyncWithHttpInfo();
        /// <summary>
        /// Gets the collection of time zones
        /// <see cref="GetTimezonesUsingGET1"/>
        /// </summary>
        /// <returns>Task of RestTimeZone</returns>
        System.Threading.Tasks.Task<RestTimeZone> GetTimezonesUsingGET1Async();

        /// <summary>
        /// Gets the collection of time zones
        /// <see cref="GetTimezonesUsingGET1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestTimeZone)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestTimeZone>> GetTimezonesUsingGET1AsyncWithHttpInfo();
        /// <summary>
        /// Imports the license information
        /// <see cref="ImportLicenseUsingPOST5"/>
        /// </summary>
        /// <returns>Task of RestAccountLicenseOutput</returns>
        System.Threading.Tasks.Task<RestAccountLicenseOutput> ImportLicenseUsingPOST5Async(RestAccountLicenseInput body = null);

        /// <summary>
        /// Imports the license information
        /// <see cref="ImportLicenseUsingPOST5WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestAccountLicenseOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestAccountLicenseOutput>> ImportLicenseUsingPOST5AsyncWithHttpInfo(RestAccountLicenseInput body = null);
    }
}
