/*
 * Declares the configuration contract: reading configuration entries and their descriptions,
 * setting and deleting entries given as lists, exporting and importing configuration, and reading
 * or writing binary configuration items identified by a configid. Each of the eight operations has
 * a blocking form, a blocking WithHttpInfo form returning ApiResponse, and Task-returning
 * counterparts with the same parameters and defaults. Operations returning void expose their
 * response only through ApiResponse<Object> in the WithHttpInfo forms. Every operation takes an
 * optional accountid as well.
 */
using System;
using System.Collections.Generic;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// Like the accounts contract, it extends IApiAccessor, so an implementer must provide those
    /// members as well.
    /// </summary>
    public interface IConfigurationApi : IApiAccessor
    {
        /// <summary>
        /// The entry list is required and precedes the optional accountid, mirroring
        /// SetConfigurationUsingPOST1, which takes the same list type.
        /// </summary>
        void DeleteConfigurationUsingDELETE1(List<RestConfigEntry> body, string accountid = null);
        ApiResponse<Object> DeleteConfigurationUsingDELETE1WithHttpInfo(List<RestConfigEntry> body, string accountid = null);
        /// <summary>
        /// types is required; the leading underscore in _readonly is needed because readonly is a
        /// C# keyword. The plain form returns nothing.
        /// </summary>
        void ExportConfigurationUsingGET(List<string> types, string accountid = null, bool? effective = null, bool? _readonly = null, bool? plugin = null);
        ApiResponse<Object> ExportConfigurationUsingGETWithHttpInfo(List<string> types, string accountid = null, bool? effective = null, bool? _readonly = null, bool? plugin = null);
        /// <summary>
        /// configid is the required key; the same key is what SetBinaryConfigurationUsingPOST takes
        /// for writing.
        /// </summary>
        void GetBinaryConfigurationUsingGET(string configid, string accountid = null, bool? effective = null, string locale = null);
        ApiResponse<Object> GetBinaryConfigurationUsingGETWithHttpInfo(string configid, string accountid = null, bool? effective = null, string locale = null);
        /// <summary>
        /// startswith and endswith are single strings here, whereas GetConfigurationUsingGET1
        /// accepts lists for the same names.
        /// </summary>
        RestConfigurationDescription GetConfigurationDescriptionsUsingGET1(string accountid = null, string startswith = null, string endswith = null, string locale = null);
        ApiResponse<RestConfigurationDescription> GetConfigurationDescriptionsUsingGET1WithHttpInfo(string accountid = null, string startswith = null, string endswith = null, string locale = null);
        /// <summary>
        /// Returns one RestConfigEntry even though the filters are lists, while set and delete take
        /// lists of entries.
        /// </summary>
        RestConfigEntry GetConfigurationUsingGET1(string accountid = null, List<string> startswith = null, List<string> endswith = null, bool? effective = null, string locale = null);
        ApiResponse<RestConfigEntry> GetConfigurationUsingGET1WithHttpInfo(string accountid = null, List<string> startswith = null, List<string> endswith = null, bool? effective = null, string locale = null);
        /// <summary>
        /// The file arrives as a byte array and is required; accountid stays optional.
        /// </summary>
        void ImportConfigurationUsingPOST(byte[] file, string accountid = null);
        ApiResponse<Object> ImportConfigurationUsingPOSTWithHttpInfo(byte[] file, string accountid = null);
        /// <summary>
        /// Both the byte array and configid are required, and the bytes come first, so positional
        /// calls must keep that order.
        /// </summary>
        void SetBinaryConfigurationUsingPOST(byte[] confdataBin, string configid, string accountid = null, string locale = null);
        ApiResponse<Object> SetBinaryConfigurationUsingPOSTWithHttpInfo(byte[] confdataBin, string configid, string accountid = null, string locale = null);
        void SetConfigurationUsingPOST1(List<RestConfigEntry> body, string accountid = null);
        ApiResponse<Object> SetConfigurationUsingPOST1WithHttpInfo(List<RestConfigEntry> body, string accountid = null);
        /// <summary>
        /// Task forms follow, each matching its blocking counterpart's parameters and defaults;
        /// void operations become a plain Task.
        /// </summary>
        System.Threading.Tasks.Task DeleteConfigurationUsingDELETE1Async(List<RestConfigEntry> body, string accountid = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteConfigurationUsingDELETE1AsyncWithHttpInfo(List<RestConfigEntry> body, string accountid = null);
        System.Threading.Tasks.Task ExportConfigurationUsingGETAsync(List<string> types, string accountid = null, bool? effective = null, bool? _readonly = null, bool? plugin = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> ExportConfigurationUsingGETAsyncWithHttpInfo(List<string> types, string accountid = null, bool? effective = null, bool? _readonly = null, bool? plugin = null);
        System.Threading.Tasks.Task GetBinaryConfigurationUsingGETAsync(string configid, string accountid = null, bool? effective = null, string locale = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> GetBinaryConfigurationUsingGETAsyncWithHttpInfo(string configid, string accountid = null, bool? effective = null, string locale = null);
        System.Threading.Tasks.Task<RestConfigurationDescription> GetConfigurationDescriptionsUsingGET1Async(string accountid = null, string startswith = null, string endswith = null, string locale = null);
        System.Threading.Tasks.Task<ApiResponse<RestConfigurationDescription>> GetConfigurationDescriptionsUsingGET1AsyncWithHttpInfo(string accountid = null, string startswith = null, string endswith = null, string locale = null);
        System.Threading.Tasks.Task<RestConfigEntry> GetConfigurationUsingGET1Async(string accountid = null, List<string> startswith = null, List<string> endswith = null, bool? effective = null, string locale = null);
        System.Threading.Tasks.Task<ApiResponse<RestConfigEntry>> GetConfigurationUsingGET1AsyncWithHttpInfo(string accountid = null, List<string> startswith = null, List<string> endswith = null, bool? effective = null, string locale = null);
        System.Threading.Tasks.Task ImportConfigurationUsingPOSTAsync(byte[] file, string accountid = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> ImportConfigurationUsingPOSTAsyncWithHttpInfo(byte[] file, string accountid = null);
        System.Threading.Tasks.Task SetBinaryConfigurationUsingPOSTAsync(byte[] confdataBin, string configid, string accountid = null, string locale = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> SetBinaryConfigurationUsingPOSTAsyncWithHttpInfo(byte[] confdataBin, string configid, string accountid = null, string locale = null);
        System.Threading.Tasks.Task SetConfigurationUsingPOST1Async(List<RestConfigEntry> body, string accountid = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> SetConfigurationUsingPOST1AsyncWithHttpInfo(List<RestConfigEntry> body, string accountid = null);
    }
}
