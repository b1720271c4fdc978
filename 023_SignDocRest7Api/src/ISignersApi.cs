using System.Collections.Generic;
using System.Threading.Tasks;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// Every signer operation comes in four forms that must stay in step. There is a plain call
    /// returning the model, a WithHttpInfo call returning ApiResponse of that model, and an Async
    /// and AsyncWithHttpInfo pair returning the same results in a Task. Adding, removing or
    /// reordering a parameter on one form means doing the same on the other three, or callers that
    /// switch between sync and async will no longer line up.
    /// </summary>
    public interface ISignersApi : IApiAccessor
    {
        /// <summary>
        /// Adds a new signer to the signing package
        /// </summary>        
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">signing package ID</param>
        /// Thrown when fails to make API call
        /// <returns>RestID</returns>
        RestID AddSignerToSigningPackageUsingPOST1(RestSignerInput body, string packageid);
            

        /// <summary>
        /// Adds a new signer to the signing package
        /// <see cref="AddSignerToSigningPackageUsingPOST1"/>
        /// </summary>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse< RestID > AddSignerToSigningPackageUsingPOST1WithHttpInfo(RestSignerInput body, string packageid);
        /// <summary>
        /// Removes the email from the signer
        /// </summary>        
        /// <param name="packageid">signing package ID</param>
        /// <param name="signerid">id of the signer</param>
        /// Thrown when fails to make API call
        void DeleteEmailUsingDELETE1(string packageid, string signerid);
            

        /// <summary>
        /// Removes the email from the signer
        /// <see cref="DeleteEmailUsingDELETE1"/>
        /// </summary>
        /// <returns>ApiResponse of object</returns>
        ApiResponse<object> DeleteEmailUsingDELETE1WithHttpInfo(string packageid, string signerid);
        /// <summary>
        /// Removes the signer from a signing package
        /// </summary>        
        /// <param name="packageid">signing package ID</param>
        /// <param name="signerid">signer ID</param>
        /// Thrown when fails to make API call
        void DeleteSignerFromSigningPackageUsingDELETE1(string packageid, string signerid);
            

        /// <summary>
        /// Removes the signer from a signing package
        /// <see cref="DeleteSignerFromSigningPackageUsingDELETE1"/>
        /// </summary>
        /// <returns>ApiResponse of object</returns>
        ApiResponse<object> DeleteSignerFromSigningPackageUsingDELETE1WithHttpInfo(string packageid, string signerid);
        /// <summary>
        /// Retrieves the remote signing package url
        /// </summary>        
        /// <param name="packageid">signing package ID</param>
        /// <param name="signerid">signer ID</param>
        /// Thrown when fails to make API call
        /// <returns>RestEntry</returns>
        RestEntry GetRemoteSigningPackageUrlUsingGET(string packageid, string signerid);
            

        /// <summary>
        /// Retrieves the remote signing package url
        /// <see cref="GetRemoteSigningPackageUrlUsingGET"/>
        /// </summary>
        /// <returns>ApiResponse of RestEntry</returns>
        ApiResponse< RestEntry > GetRemoteSigningPackageUrlUsingGETWithHttpInfo(string packageid, string signerid);
        /// <summary>
        /// Locates and returns a single signer by email
        /// </summary>        
        /// <param name="email">signer email</param>
        /// Thrown when fails to make API call
        /// <returns>RestSignerOutput</returns>
        RestSignerOutput GetSignerByEmailUsingGET1(string email);
            

        /// <summary>
        /// Locates and returns a single signer by email
        /// <see cref="GetSignerByEmailUsingGET1"/>
        /// </summary>
        /// <returns>ApiResponse of RestSignerOutput</returns>
        ApiResponse< RestSignerOutput > GetSignerByEmailUsingGET1WithHttpInfo(string email);
        /// <summary>
        /// Retrieves the directory of signers
        /// </summary>        
        /// <param name="searchname">search name (optional)</param>
        /// <param name="searchemail">search email (optional)</param>
        /// <param name="limit">result takes (optional, default to 20)</param>
        /// <param name="custom">custom search query for profiles (optional)</param>
        /// Thrown when fails to make API call
        /// <returns>RestSignerListEntry</returns>
        RestSignerListEntry GetSignerListUsingGET1(string searchname = null, string searchemail = null, int? limit = null, string custom = null);
            

        /// <summary>
        /// Retrieves the directory of signers
        /// <see cref="GetSignerListUsingGET1"/>
        /// </summary>
        /// <returns>ApiResponse of RestSignerListEntry</returns>
        ApiResponse< RestSignerListEntry > GetSignerListUsingGET1WithHttpInfo(string searchname = null, string searchemail = null, int? limit = null, string custom = null);
        /// <summary>
        /// Gets the signer information from the specified signer package
        /// </summary>        
        /// <param name="packageid">signing package ID</param>
        /// <param name="signerid">signer ID</param>
        /// <param name="useIntId">use internal numeric signer id (optional)</param>
        /// Thrown when fails to make API call
        /// <returns>RestSignerOutput</returns>
        RestSignerOutput GetSignerUsingGET1(string packageid, string signerid, bool? useIntId = null);
            

        /// <summary>
        /// Gets the signer information from the specified signer package
        /// <see cref="GetSignerUsingGET1"/>
        /// </summary>
        /// <returns>ApiResponse of RestSignerOutput</returns>
        ApiResponse< RestSignerOutput > GetSignerUsingGET1WithHttpInfo(string packageid, string signerid, bool? useIntId = null);
        /// <summary>
        /// Displays the directory of signers
        /// </summary>        
        /// <param name="searchname">search name (optional)</param>
        /// <param name="searchemail">search email (optional)</param>
        /// <param name="team">team (optional)</param>
        /// <param name="resfield">resfield (optional)</param>
        /// <param name="distinct">distinct (optional, default to false)</param>
        /// <param name="allteams">allteams (optional)</param>
        /// <param name="page">page (optional, default to 1)</param>
        /// <param name="limit">result takes (optional, default to 20)</param>
        /// Thrown when fails to make API call
        /// <returns>RestSignerListEntry</returns>
        RestSignerListEntry GetSignersUsingGET1(string searchname = null, string searchemail = null, List<string> team = null, List<string> resfield = null, bool? distinct = null, bool? allteams = null, int? page = null, int? limit = null);
            

        /// <summary>
        /// Displays the directory of signers
        /// <see cref="GetSignersUsingGET1"/>
        /// </summary>
        /// <returns>ApiResponse of RestSignerListEntry</returns>
        ApiResponse< RestSignerListEntry > GetSignersUsingGET1WithHttpInfo(string searchname = null, string searchemail = null, List<string> team = null, List<string> resfield = null, bool? distinct = null, bool? allteams = null, int? page = null, int? limit = null);
        /// <summary>
        /// Gets tsp information
        /// </summary>        
        /// <param name="locale">administrator&#39;s locale (optional)</param>
        /// Thrown when fails to make API call
        /// <returns>RestTSPInfo</returns>
        RestTSPInfo GetTspInfoUsingGET(string locale = null);
            

        /// <summary>
        /// Gets tsp information
        /// <see cref="GetTspInfoUsingGET"/>
        /// </summary>
        /// <returns>ApiResponse of RestTSPInfo</returns>
        ApiResponse< RestTSPInfo > GetTspInfoUsingGETWithHttpInfo(string locale = null);
        /// <summary>
        /// Handles the SSO response
        /// </summary>        
        /// <param name="result">result</param>
        /// <param name="tspkey">tspkey</param>
        /// <param name="did">document id</param>
        /// <param name="curl">called url</param>
        /// Thrown when fails to make API call
        void ProcessTspResponseUsingGET(string result, string tspkey, string did, string curl);
            

        /// <summary>
        /// Handles the SSO response
        /// <see cref="ProcessTspResponseUsingGET"/>
        /// </summary>
        /// <returns>ApiResponse of object</returns>
        ApiResponse<object> ProcessTspResponseUsingGETWithHttpInfo(string result, string tspkey, string did, string curl);
        /// <summary>
        /// Authenticates a signer bound to either account userid, email or signing package and returns a temporary signing token
        /// </summary>        
        /// <param name="token">signing token</param>
        /// <param name="signtype">Signing type</param>
        /// <param name="signerid">id of the signer (optional)</param>
        /// <param name="accesscode">json payload with accesscode (optional)</param>
        /// <param name="locale">locale for error messages (optional)</param>
        /// Thrown when fails to make API call
        /// <returns>RestSigningAuthentication</returns>
        RestSigningAuthentication SignersAuthenticationUsingPOST1(string token, string signtype, string signerid = null, string accesscode = null, string locale = null);
            

        /// <summary>
        /// Authenticates a signer bound to either account userid, email or signing package and returns a temporary signing token
        /// <see cref="SignersAuthenticationUsingPOST1"/>
        /// </summary>
        /// <returns>ApiResponse of RestSigningAuthentication</returns>
        ApiResponse< RestSigningAuthentication > SignersAuthenticationUsingPOST1WithHttpInfo(string token, string signtype, string signerid = null, string accesscode = null, string locale = null);
        /// <summary>
        /// Updates the existing signer in a signing package
        /// </summary>        
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">signing package ID</param>
        /// <param name="signerid">signer ID</param>
        /// Thrown when fails to make API call
        /// <returns>RestMsgList</returns>
        RestMsgList UpdateSignerInSigningPackageUsingPUT1(RestSignerInput body, string packageid, string signerid);
            

        /// <summary>
        /// Updates the existing signer in a signing package
        /// <see cref="UpdateSignerInSigningPackageUsingPUT1"/>
        /// </summary>
        /// <returns>ApiResponse of RestMsgList</returns>
        ApiResponse< RestMsgList > UpdateSignerInSigningPackageUsingPUT1WithHttpInfo(RestSignerInput body, string packageid, string signerid);
        /// <summary>
        /// Adds a new signer to the signing package
        /// <see cref="AddSignerToSigningPackageUsingPOST1"/>
        /// </summary>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> AddSignerToSigningPackageUsingPOST1Async(RestSignerInput body, string packageid);

        /// <summary>
        /// Adds a new signer to the signing package
        /// <see cref="AddSignerToSigningPackageUsingPOST1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> AddSignerToSigningPackageUsingPOST1AsyncWithHttpInfo(RestSignerInput body, string packageid);
        /// <summary>
        /// Removes the email from the signer
        /// <see cref="DeleteEmailUsingDELETE1"/>
        /// </summary>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteEmailUsingDELETE1Async(string packageid, string signerid);

        /// <summary>
        /// Removes the email from the signer
        /// <see cref="DeleteEmailUsingDELETE1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> DeleteEmailUsingDELETE1AsyncWithHttpInfo(string packageid, string signerid);
        /// <summary>
        /// Removes the signer from a signing package
        /// <see cref="DeleteSignerFromSigningPackageUsingDELETE1"/>
        /// </summary>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteSignerFromSigningPackageUsingDELETE1Async(string packageid, string signerid);

        /// <summary>
        /// Removes the signer from a signing package
        /// <see cref="DeleteSignerFromSigningPackageUsingDELETE1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> DeleteSignerFromSigningPackageUsingDELETE1AsyncWithHttpInfo(string packageid, string signerid);
        /// <summary>
        /// Retrieves the remote signing package url
        /// <see cref="GetRemoteSigningPackageUrlUsingGET"/>
        /// </summary>
        /// <returns>Task of RestEntry</returns>
        System.Threading.Tasks.Task<RestEntry> GetRemoteSigningPackageUrlUsingGETAsync(string packageid, string signerid);

        /// <summary>
        /// Retrieves the remote signing package url
        /// <see cref="GetRemoteSigningPackageUrlUsingGETWithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestEntry)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestEntry>> GetRemoteSigningPackageUrlUsingGETAsyncWithHttpInfo(string packageid, string signerid);
        /// <summary>
        /// Locates and returns a single signer by email
        /// <see cref="GetSignerByEmailUsingGET1"/>
        /// </summary>
        /// <returns>Task of RestSignerOutput</returns>
        System.Threading.Tasks.Task<RestSignerOutput> GetSignerByEmailUsingGET1Async(string email);

        /// <summary>
        /// Locates and returns a single signer by email
        /// <see cref="GetSignerByEmailUsingGET1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestSignerOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSignerOutput>> GetSignerByEmailUsingGET1AsyncWithHttpInfo(string email);
        /// <summary>
        /// Retrieves the directory of signers
        /// <see cref="GetSignerListUsingGET1"/>
        /// </summary>
        /// <returns>Task of RestSignerListEntry</returns>
        System.Threading.Tasks.Task<RestSignerListEntry> GetSignerListUsingGET1Async(string searchname = null, string searchemail = null, int? limit = null, string custom = null);

        /// <summary>
        /// Retrieves the directory of signers
        /// <see cref="GetSignerListUsingGET1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestSignerListEntry)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSignerListEntry>> GetSignerListUsingGET1AsyncWithHttpInfo(string searchname = null, string searchemail = null, int? limit = null, string custom = null);
        /// <summary>
        /// Gets the signer information from the specified signer package
        /// <see cref="GetSignerUsingGET1"/>
        /// </summary>
        /// <returns>Task of RestSignerOutput</returns>
        System.Threading.Tasks.Task<RestSignerOutput> GetSignerUsingGET1Async(string packageid, string signerid, bool? useIntId = null);

        /// <summary>
        /// Gets the signer information from the specified signer package
        /// <see cref="GetSignerUsingGET1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestSignerOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSignerOutput>> GetSignerUsingGET1AsyncWithHttpInfo(string packageid, string signerid, bool? useIntId = null);
        /// <summary>
        /// Displays the directory of signers
        /// <see cref="GetSignersUsingGET1"/>
        /// </summary>
        /// <returns>Task of RestSignerListEntry</returns>
        System.Threading.Tasks.Task<RestSignerListEntry> GetSignersUsingGET1Async(string searchname = null, string searchemail = null, List<string> team = null, List<string> resfield = null, bool? distinct = null, bool? allteams = null, int? page = null, int? limit = null);

        /// <summary>
        /// Displays the directory of signers
        /// <see cref="GetSignersUsingGET1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestSignerListEntry)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSignerListEntry>> GetSignersUsingGET1AsyncWithHttpInfo(string searchname = null, string searchemail = null, List<string> team = null, List<string> resfield = null, bool? distinct = null, bool? allteams = null, int? page = null, int? limit = null);
        /// <summary>
        /// Gets tsp information
        /// <see cref="GetTspInfoUsingGET"/>
        /// </summary>
        /// <returns>Task of RestTSPInfo</returns>
        System.Threading.Tasks.Task<RestTSPInfo> GetTspInfoUsingGETAsync(string locale = null);

        /// <summary>
        /// Gets tsp information
        /// <see cref="GetTspInfoUsingGETWithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestTSPInfo)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestTSPInfo>> GetTspInfoUsingGETAsyncWithHttpInfo(string locale = null);
        /// <summary>
        /// Handles the SSO response
        /// <see cref="ProcessTspResponseUsingGET"/>
        /// </summary>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ProcessTspResponseUsingGETAsync(string result, string tspkey, string did, string curl);

        /// <summary>
        /// Handles the SSO response
        /// <see cref="ProcessTspResponseUsingGETWithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> ProcessTspResponseUsingGETAsyncWithHttpInfo(string result, string tspkey, string did, string curl);
        /// <summary>
        /// Authenticates a signer bound to either account userid, email or signing package and returns a temporary signing token
        /// <see cref="SignersAuthenticationUsingPOST1"/>
        /// </summary>
        /// <returns>Task of RestSigningAuthentication</returns>
        System.Threading.Tasks.Task<RestSigningAuthentication> SignersAuthenticationUsingPOST1Async(string token, string signtype, string signerid = null, string accesscode = null, string locale = null);

        /// <summary>
        /// Authenticates a signer bound to either account userid, email or signing package and returns a temporary signing token
        /// <see cref="SignersAuthenticationUsingPOST1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestSigningAuthentication)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSigningAuthentication>> SignersAuthenticationUsingPOST1AsyncWithHttpInfo(string token, string signtype, string signerid = null, string accesscode = null, string locale = null);
        /// <summary>
        /// Updates the existing signer in a signing package
        /// <see cref="UpdateSignerInSigningPackageUsingPUT1"/>
        /// </summary>
        /// <returns>Task of RestMsgList</returns>
        System.Threading.Tasks.Task<RestMsgList> UpdateSignerInSigningPackageUsingPUT1Async(RestSignerInput body, string packageid, string signerid);

        /// <summary>
        /// Updates the existing signer in a signing package
        /// <see cref="UpdateSignerInSigningPackageUsingPUT1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestMsgList)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestMsgList>> UpdateSignerInSigningPackageUsingPUT1AsyncWithHttpInfo(RestSignerInput body, string packageid, string signerid);
    }
}
