/*
 * Exposes the REST v8 system endpoints for status, license read and import, language display
 * names, module versions and API version, each as four members. The plain sync and async members
 * call their WithHttpInfo twin and return only its Data, dropping status and headers. Only the
 * WithHttpInfo members build a request: they hand the inherited Call or CallAsync an operation
 * name, an HTTP method, a path template and, where needed, query values, path values or a body.
 * The class holds no state of its own, and both constructors only pass their argument on to
 * ApiBase.
 */
using System;
using System.Threading.Tasks;
using RestSharp;
using SignDocRest8.Client;
using SignDocRest8.Model;

namespace SignDocRest8.Api
{
    /// <summary>
    /// The system operations of ISystemApi, each sync and async, with and without the HTTP info.
    /// </summary>
    public class SystemApi : ApiBase, ISystemApi
    {
        public SystemApi(String basePath) : base(basePath) { }

        public SystemApi(Configuration configuration = null) : base(configuration) { }

        /// <summary>
        /// Reads Data off the synchronous response, so a caller that needs the status code or
        /// headers must use the WithHttpInfo form instead.
        /// </summary>
        public RestEntityStatus GetAccountStatusUsingGET1(string locale = null) => GetAccountStatusUsingGET1WithHttpInfo(locale).Data;

        /// <summary>
        /// The member name locale in the anonymous object is spelled like the API's query
        /// parameter, as in every call here. The operation name string is the same one the async
        /// form passes.
        /// </summary>
        public ApiResponse<RestEntityStatus> GetAccountStatusUsingGET1WithHttpInfo(string locale = null) => Call<RestEntityStatus>("GetAccountStatusUsingGET1", Method.GET, "/rest/v8/system/status", query: new { locale });

        /// <summary>
        /// Awaits the WithHttpInfo task before reading Data, so an exception from the call is
        /// rethrown at this await and no result is returned.
        /// </summary>
        public async Task<RestEntityStatus> GetAccountStatusUsingGET1Async(string locale = null) => (await GetAccountStatusUsingGET1AsyncWithHttpInfo(locale)).Data;

        /// <summary>
        /// Hands back the task from CallAsync unawaited; only the plain async form adds an await to
        /// unwrap Data.
        /// </summary>
        public Task<ApiResponse<RestEntityStatus>> GetAccountStatusUsingGET1AsyncWithHttpInfo(string locale = null) => CallAsync<RestEntityStatus>("GetAccountStatusUsingGET1", Method.GET, "/rest/v8/system/status", query: new { locale });

        public RestAccountLicenseOutput GetGlobalLicenseInfoUsingGET2() => GetGlobalLicenseInfoUsingGET2WithHttpInfo().Data;

        /// <summary>
        /// Needs no query, path values or body, so the request is built from the name, GET and the
        /// path alone.
        /// </summary>
        public ApiResponse<RestAccountLicenseOutput> GetGlobalLicenseInfoUsingGET2WithHttpInfo() => Call<RestAccountLicenseOutput>("GetGlobalLicenseInfoUsingGET2", Method.GET, "/rest/v8/system/license");

        public async Task<RestAccountLicenseOutput> GetGlobalLicenseInfoUsingGET2Async() => (await GetGlobalLicenseInfoUsingGET2AsyncWithHttpInfo()).Data;

        public Task<ApiResponse<RestAccountLicenseOutput>> GetGlobalLicenseInfoUsingGET2AsyncWithHttpInfo() => CallAsync<RestAccountLicenseOutput>("GetGlobalLicenseInfoUsingGET2", Method.GET, "/rest/v8/system/license");

        public RestLocaleInfo GetLanguageTagDisplayNameUsingGET1(string languageTag, string locale = null) => GetLanguageTagDisplayNameUsingGET1WithHttpInfo(languageTag, locale).Data;

        /// <summary>
        /// languageTag fills the {languageTag} placeholder of the path through pathValues, while
        /// locale goes with the query. For example, languageTag de and locale en give the path
        /// /rest/v8/system/languages/de, with locale en in the query.
        /// </summary>
        public ApiResponse<RestLocaleInfo> GetLanguageTagDisplayNameUsingGET1WithHttpInfo(string languageTag, string locale = null) => Call<RestLocaleInfo>("GetLanguageTagDisplayNameUsingGET1", Method.GET, "/rest/v8/system/languages/{languageTag}", query: new { locale }, pathValues: new { languageTag });

        public async Task<RestLocaleInfo> GetLanguageTagDisplayNameUsingGET1Async(string languageTag, string locale = null) => (await GetLanguageTagDisplayNameUsingGET1AsyncWithHttpInfo(languageTag, locale)).Data;

        public Task<ApiResponse<RestLocaleInfo>> GetLanguageTagDisplayNameUsingGET1AsyncWithHttpInfo(string languageTag, string locale = null) => CallAsync<RestLocaleInfo>("GetLanguageTagDisplayNameUsingGET1", Method.GET, "/rest/v8/system/languages/{languageTag}", query: new { locale }, pathValues: new { languageTag });

        public RestModulesVersion GetModulesVersionSecureUsingGET() => GetModulesVersionSecureUsingGETWithHttpInfo().Data;

        /// <summary>
        /// Returns the same RestModulesVersion shape as the plain /version call, so only the path
        /// and the operation name tell the two apart.
        /// </summary>
        public ApiResponse<RestModulesVersion> GetModulesVersionSecureUsingGETWithHttpInfo() => Call<RestModulesVersion>("GetModulesVersionSecureUsingGET", Method.GET, "/rest/v8/system/version/secure");

        public async Task<RestModulesVersion> GetModulesVersionSecureUsingGETAsync() => (await GetModulesVersionSecureUsingGETAsyncWithHttpInfo()).Data;

        public Task<ApiResponse<RestModulesVersion>> GetModulesVersionSecureUsingGETAsyncWithHttpInfo() => CallAsync<RestModulesVersion>("GetModulesVersionSecureUsingGET", Method.GET, "/rest/v8/system/version/secure");

        public RestModulesVersion GetModulesVersionUsingGET2() => GetModulesVersionUsingGET2WithHttpInfo().Data;

        public ApiResponse<RestModulesVersion> GetModulesVersionUsingGET2WithHttpInfo() => Call<RestModulesVersion>("GetModulesVersionUsingGET2", Method.GET, "/rest/v8/system/version");

        public async Task<RestModulesVersion> GetModulesVersionUsingGET2Async() => (await GetModulesVersionUsingGET2AsyncWithHttpInfo()).Data;

        public Task<ApiResponse<RestModulesVersion>> GetModulesVersionUsingGET2AsyncWithHttpInfo() => CallAsync<RestModulesVersion>("GetModulesVersionUsingGET2", Method.GET, "/rest/v8/system/version");

        public RestID GetRestAPIVersionUsingGET() => GetRestAPIVersionUsingGETWithHttpInfo().Data;

        /// <summary>
        /// The API version arrives in RestID, the same shape that create calls answer with, which
        /// holds an Id and the server's Messages.
        /// </summary>
        public ApiResponse<RestID> GetRestAPIVersionUsingGETWithHttpInfo() => Call<RestID>("GetRestAPIVersionUsingGET", Method.GET, "/rest/v8/system/apiversion");

        public async Task<RestID> GetRestAPIVersionUsingGETAsync() => (await GetRestAPIVersionUsingGETAsyncWithHttpInfo()).Data;

        public Task<ApiResponse<RestID>> GetRestAPIVersionUsingGETAsyncWithHttpInfo() => CallAsync<RestID>("GetRestAPIVersionUsingGET", Method.GET, "/rest/v8/system/apiversion");

        public RestAccountLicenseOutput ImportLicenseUsingPOST8(RestAccountLicenseInput body = null) => ImportLicenseUsingPOST8WithHttpInfo(body).Data;

        /// <summary>
        /// Posts to the same path that GetGlobalLicenseInfoUsingGET2 reads with GET, so the method
        /// alone picks import over read; body defaults to null and is passed on as it is.
        /// </summary>
        public ApiResponse<RestAccountLicenseOutput> ImportLicenseUsingPOST8WithHttpInfo(RestAccountLicenseInput body = null) => Call<RestAccountLicenseOutput>("ImportLicenseUsingPOST8", Method.POST, "/rest/v8/system/license", body: body);

        public async Task<RestAccountLicenseOutput> ImportLicenseUsingPOST8Async(RestAccountLicenseInput body = null) => (await ImportLicenseUsingPOST8AsyncWithHttpInfo(body)).Data;

        public Task<ApiResponse<RestAccountLicenseOutput>> ImportLicenseUsingPOST8AsyncWithHttpInfo(RestAccountLicenseInput body = null) => CallAsync<RestAccountLicenseOutput>("ImportLicenseUsingPOST8", Method.POST, "/rest/v8/system/license", body: body);
    }
}
