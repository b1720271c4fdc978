using RestSharp;
using SignDocRest8.Client;
using SignDocRest8.Model;
using System;
using System.Collections.Generic;

namespace SignDocRest8.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISignersApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// addSignerToSigningPackage
        /// </summary>
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">Package ID</param>
        /// <returns>RestID</returns>
        RestID AddSignerToSigningPackageUsingPOST2 (RestSignerInput body, string packageid);

        /// <summary>
        /// addSignerToSigningPackage
        /// </summary>
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">Package ID</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> AddSignerToSigningPackageUsingPOST2WithHttpInfo (RestSignerInput body, string packageid);
        /// <summary>
        /// delegateSigningSession
        /// </summary>
        /// <param name="body">Signer Input</param>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer id</param>
        /// <returns>RestID</returns>
        RestID DelegateSigningSessionUsingPUT (RestSignerInput body, string packageid, string signerid);

        /// <summary>
        /// delegateSigningSession
        /// </summary>
        /// <param name="body">Signer Input</param>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer id</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> DelegateSigningSessionUsingPUTWithHttpInfo (RestSignerInput body, string packageid, string signerid);
        /// <summary>
        /// deleteEmail
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns></returns>
        void DeleteEmailUsingDELETE2 (string packageid, string signerid);

        /// <summary>
        /// deleteEmail
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteEmailUsingDELETE2WithHttpInfo (string packageid, string signerid);
        /// <summary>
        /// deleteSignerFromSigningPackage
        /// </summary>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <returns></returns>
        void DeleteSignerFromSigningPackageUsingDELETE2 (string packageid, string signerid);

        /// <summary>
        /// deleteSignerFromSigningPackage
        /// </summary>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteSignerFromSigningPackageUsingDELETE2WithHttpInfo (string packageid, string signerid);
        /// <summary>
        /// deleteTSPSignerInfo
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns></returns>
        void DeleteTSPSignerInfoUsingDELETE (string packageid, string signerid);

        /// <summary>
        /// deleteTSPSignerInfo
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteTSPSignerInfoUsingDELETEWithHttpInfo (string packageid, string signerid);
        /// <summary>
        /// getRemoteSigningPackageUrl
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>RestEntry</returns>
        RestEntry GetRemoteSigningPackageUrlUsingGET1 (string packageid, string signerid);

        /// <summary>
        /// getRemoteSigningPackageUrl
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>ApiResponse of RestEntry</returns>
        ApiResponse<RestEntry> GetRemoteSigningPackageUrlUsingGET1WithHttpInfo (string packageid, string signerid);
        /// <summary>
        /// getSigner
        /// </summary>
        /// <param name="email">Email address</param>
        /// <returns>RestSignerOutput</returns>
        RestSignerOutput GetSignerByEmailUsingGET2 (string email);

        /// <summary>
        /// getSigner
        /// </summary>
        /// <param name="email">Email address</param>
        /// <returns>ApiResponse of RestSignerOutput</returns>
        ApiResponse<RestSignerOutput> GetSignerByEmailUsingGET2WithHttpInfo (string email);
        /// <summary>
        /// getSignerList
        /// </summary>
        /// <param name="searchname">Search Name (optional)</param>
        /// <param name="searchemail">Search Email (optional)</param>
        /// <param name="limit">Limit (optional)</param>
        /// <param name="custom">Custom (optional)</param>
        /// <returns>RestSignerListEntry</returns>
        RestSignerListEntry GetSignerListUsingGET2 (string searchname = null, string searchemail = null, int? limit = null, string custom = null);

        /// <summary>
        /// getSignerList
        /// </summary>
        /// <param name="searchname">Search Name (optional)</param>
        /// <param name="searchemail">Search Email (optional)</param>
        /// <param name="limit">Limit (optional)</param>
        /// <param name="custom">Custom (optional)</param>
        /// <returns>ApiResponse of RestSignerListEntry</returns>
        ApiResponse<RestSignerListEntry> GetSignerListUsingGET2WithHttpInfo (string searchname = null, string searchemail = null, int? limit = null, string custom = null);
        /// <summary>
        /// getSigner
        /// </summary>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <param name="useIntId">useIntId (optional, default to false)</param>
        /// <returns>RestSignerOutput</returns>
        RestSignerOutput GetSignerUsingGET2 (string packageid, string signerid, bool? useIntId = null);

        /// <summary>
        /// getSigner
        /// </summary>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <param name="useIntId">useIntId (optional, default to false)</param>
        /// <returns>ApiResponse of RestSignerOutput</returns>
        ApiResponse<RestSignerOutput> GetSignerUsingGET2WithHttpInfo (string packageid, string signerid, bool? useIntId = null);
        /// <summary>
        /// getSigners
        /// </summary>
        /// <param name="searchname">Search Name (optional)</param>
        /// <param name="searchemail">Search Email (optional)</param>
        /// <param name="team">Team (optional)</param>
        /// <param name="resfield">Result Field (optional)</param>
        /// <param name="distinct">Distinct (optional)</param>
        /// <param name="allteams">All Teams (optional)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="limit">Limit (optional)</param>
        /// <returns>RestSignerListEntry</returns>
        RestSignerListEntry GetSignersUsingGET2 (string searchname = null, string searchemail = null, List<string> team = null, List<string> resfield = null, bool? distinct = null, bool? allteams = null, int? page = null, int? limit = null);

        /// <summary>
        /// getSigners
        /// </summary>
        /// <param name="searchname">Search Name (optional)</param>
        /// <param name="searchemail">Search Email (optional)</param>
        /// <param name="team">Team (optional)</param>
        /// <param name="resfield">Result Field (optional)</param>
        /// <param name="distinct">Distinct (optional)</param>
        /// <param name="allteams">All Teams (optional)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="limit">Limit (optional)</param>
        /// <returns>ApiResponse of RestSignerListEntry</returns>
        ApiResponse<RestSignerListEntry> GetSignersUsingGET2WithHttpInfo (string searchname = null, string searchemail = null, List<string> team = null, List<string> resfield = null, bool? distinct = null, bool? allteams = null, int? page = null, int? limit = null);
        /// <summary>
        /// getTspInfo
        /// </summary>
        /// <param name="locale">Preferred Locale (optional)</param>
        /// <returns>RestTSPInfo</returns>
        RestTSPInfo GetTspInfoUsingGET1 (string locale = null);

        /// <summary>
        /// getTspInfo
        /// </summary>
        /// <param name="locale">Preferred Locale (optional)</param>
        /// <returns>ApiResponse of RestTSPInfo</returns>
        ApiResponse<RestTSPInfo> GetTspInfoUsingGET1WithHttpInfo (string locale = null);
        /// <summary>
        /// processTspResponse
        /// </summary>
        /// <param name="result">Result</param>
        /// <param name="tspkey">TSP Key</param>
        /// <param name="did">Document ID</param>
        /// <param name="sid">Signer ID</param>
        /// <param name="curl">Close URL</param>
        /// <returns></returns>
        void ProcessTspResponseUsingGET1 (string result, string tspkey, string did, string sid, string curl);

        /// <summary>
        /// processTspResponse
        /// </summary>
        /// <param name="result">Result</param>
        /// <param name="tspkey">TSP Key</param>
        /// <param name="did">Document ID</param>
        /// <param name="sid">Signer ID</param>
        /// <param name="curl">Close URL</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> ProcessTspResponseUsingGET1WithHttpInfo (string result, string tspkey, string did, string sid, string curl);
        /// <summary>
        /// signersAuthentication
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="signtype">Signing Session Type</param>
        /// <param name="signerid">Signer ID (optional)</param>
        /// <param name="accesscode">Access Code (optional)</param>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>RestSigningAuthentication</returns>
        RestSigningAuthentication SignersAuthenticationUsingPOST2 (string token, string signtype, string signerid = null, string accesscode = null, string locale = null);

        /// <summary>
        /// signersAuthentication
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="signtype">Signing Session Type</param>
        /// <param name="signerid">Signer ID (optional)</param>
        /// <param name="accesscode">Access Code (optional)</param>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>ApiResponse of RestSigningAuthentication</returns>
        ApiResponse<RestSigningAuthentication> SignersAuthenticationUsingPOST2WithHttpInfo (string token, string signtype, string signerid = null, string accesscode = null, string locale = null);
        /// <summary>
        /// updateSignerInSigningPackage
        /// </summary>
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <returns>RestMsgList</returns>
        RestMsgList UpdateSignerInSigningPackageUsingPUT2 (RestSignerInput body, string packageid, string signerid);

        /// <summary>
        /// updateSignerInSigningPackage
        /// </summary>
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <returns>ApiResponse of RestMsgList</returns>
        ApiResponse<RestMsgList> UpdateSignerInSigningPackageUsingPUT2WithHttpInfo (RestSignerInput body, string packageid, string signerid);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// addSignerToSigningPackage
        /// </summary>
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">Package ID</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> AddSignerToSigningPackageUsingPOST2Async (RestSignerInput body, string packageid);

        /// <summary>
        /// addSignerToSigningPackage
        /// </summary>
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">Package ID</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> AddSignerToSigningPackageUsingPOST2AsyncWithHttpInfo (RestSignerInput body, string packageid);
        /// <summary>
        /// delegateSigningSession
        /// </summary>
        /// <param name="body">Signer Input</param>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer id</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> DelegateSigningSessionUsingPUTAsync (RestSignerInput body, string packageid, string signerid);

        /// <summary>
        /// delegateSigningSession
        /// </summary>
        /// <param name="body">Signer Input</param>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer id</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> DelegateSigningSessionUsingPUTAsyncWithHttpInfo (RestSignerInput body, string packageid, string signerid);
        /// <summary>
        /// deleteEmail
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteEmailUsingDELETE2Async (string packageid, string signerid);

        /// <summary>
        /// deleteEmail
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteEmailUsingDELETE2AsyncWithHttpInfo (string packageid, string signerid);
        /// <summary>
        /// deleteSignerFromSigningPackage
        /// </summary>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteSignerFromSigningPackageUsingDELETE2Async (string packageid, string signerid);

        /// <summary>
        /// deleteSignerFromSigningPackage
        /// </summary>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteSignerFromSigningPackageUsingDELETE2AsyncWithHttpInfo (string packageid, string signerid);
        /// <summary>
        /// deleteTSPSignerInfo
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteTSPSignerInfoUsingDELETEAsync (string packageid, string signerid);

        /// <summary>
        /// deleteTSPSignerInfo
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteTSPSignerInfoUsingDELETEAsyncWithHttpInfo (string packageid, string signerid);
        /// <summary>
        /// getRemoteSigningPackageUrl
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>Task of RestEntry</returns>
        System.Threading.Tasks.Task<RestEntry> GetRemoteSigningPackageUrlUsingGET1Async (string packageid, string signerid);

        /// <summary>
        /// getRemoteSigningPackageUrl
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="signerid">Signer ID</param>
        /// <returns>Task of ApiResponse (RestEntry)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestEntry>> GetRemoteSigningPackageUrlUsingGET1AsyncWithHttpInfo (string packageid, string signerid);
        /// <summary>
        /// getSigner
        /// </summary>
        /// <param name="email">Email address</param>
        /// <returns>Task of RestSignerOutput</returns>
        System.Threading.Tasks.Task<RestSignerOutput> GetSignerByEmailUsingGET2Async (string email);

        /// <summary>
        /// getSigner
        /// </summary>
        /// <param name="email">Email address</param>
        /// <returns>Task of ApiResponse (RestSignerOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSignerOutput>> GetSignerByEmailUsingGET2AsyncWithHttpInfo (string email);
        /// <summary>
        /// getSignerList
        /// </summary>
        /// <param name="searchname">Search Name (optional)</param>
        /// <param name="searchemail">Search Email (optional)</param>
        /// <param name="limit">Limit (optional)</param>
        /// <param name="custom">Custom (optional)</param>
        /// <returns>Task of RestSignerListEntry</returns>
        System.Threading.Tasks.Task<RestSignerListEntry> GetSignerListUsingGET2Async (string searchname = null, string searchemail = null, int? limit = null, string custom = null);

        /// <summary>
        /// getSignerList
        /// </summary>
        /// <param name="searchname">Search Name (optional)</param>
        /// <param name="searchemail">Search Email (optional)</param>
        /// <param name="limit">Limit (optional)</param>
        /// <param name="custom">Custom (optional)</param>
        /// <returns>Task of ApiResponse (RestSignerListEntry)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSignerListEntry>> GetSignerListUsingGET2AsyncWithHttpInfo (string searchname = null, string searchemail = null, int? limit = null, string custom = null);
        /// <summary>
        /// getSigner
        /// </summary>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <param name="useIntId">useIntId (optional, default to false)</param>
        /// <returns>Task of RestSignerOutput</returns>
        System.Threading.Tasks.Task<RestSignerOutput> GetSignerUsingGET2Async (string packageid, string signerid, bool? useIntId = null);

        /// <summary>
        /// getSigner
        /// </summary>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <param name="useIntId">useIntId (optional, default to false)</param>
        /// <returns>Task of ApiResponse (RestSignerOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSignerOutput>> GetSignerUsingGET2AsyncWithHttpInfo (string packageid, string signerid, bool? useIntId = null);
        /// <summary>
        /// getSigners
        /// </summary>
        /// <param name="searchname">Search Name (optional)</param>
        /// <param name="searchemail">Search Email (optional)</param>
        /// <param name="team">Team (optional)</param>
        /// <param name="resfield">Result Field (optional)</param>
        /// <param name="distinct">Distinct (optional)</param>
        /// <param name="allteams">All Teams (optional)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="limit">Limit (optional)</param>
        /// <returns>Task of RestSignerListEntry</returns>
        System.Threading.Tasks.Task<RestSignerListEntry> GetSignersUsingGET2Async (string searchname = null, string searchemail = null, List<string> team = null, List<string> resfield = null, bool? distinct = null, bool? allteams = null, int? page = null, int? limit = null);

        /// <summary>
        /// getSigners
        /// </summary>
        /// <param name="searchname">Search Name (optional)</param>
        /// <param name="searchemail">Search Email (optional)</param>
        /// <param name="team">Team (optional)</param>
        /// <param name="resfield">Result Field (optional)</param>
        /// <param name="distinct">Distinct (optional)</param>
        /// <param name="allteams">All Teams (optional)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="limit">Limit (optional)</param>
        /// <returns>Task of ApiResponse (RestSignerListEntry)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSignerListEntry>> GetSignersUsingGET2AsyncWithHttpInfo (string searchname = null, string searchemail = null, List<string> team = null, List<string> resfield = null, bool? distinct = null, bool? allteams = null, int? page = null, int? limit = null);
        /// <summary>
        /// getTspInfo
        /// </summary>
        /// <param name="locale">Preferred Locale (optional)</param>
        /// <returns>Task of RestTSPInfo</returns>
        System.Threading.Tasks.Task<RestTSPInfo> GetTspInfoUsingGET1Async (string locale = null);

        /// <summary>
        /// getTspInfo
        /// </summary>
        /// <param name="locale">Preferred Locale (optional)</param>
        /// <returns>Task of ApiResponse (RestTSPInfo)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestTSPInfo>> GetTspInfoUsingGET1AsyncWithHttpInfo (string locale = null);
        /// <summary>
        /// processTspResponse
        /// </summary>
        /// <param name="result">Result</param>
        /// <param name="tspkey">TSP Key</param>
        /// <param name="did">Document ID</param>
        /// <param name="sid">Signer ID</param>
        /// <param name="curl">Close URL</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ProcessTspResponseUsingGET1Async (string result, string tspkey, string did, string sid, string curl);

        /// <summary>
        /// processTspResponse
        /// </summary>
        /// <param name="result">Result</param>
        /// <param name="tspkey">TSP Key</param>
        /// <param name="did">Document ID</param>
        /// <param name="sid">Signer ID</param>
        /// <param name="curl">Close URL</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ProcessTspResponseUsingGET1AsyncWithHttpInfo (string result, string tspkey, string did, string sid, string curl);
        /// <summary>
        /// signersAuthentication
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="signtype">Signing Session Type</param>
        /// <param name="signerid">Signer ID (optional)</param>
        /// <param name="accesscode">Access Code (optional)</param>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>Task of RestSigningAuthentication</returns>
        System.Threading.Tasks.Task<RestSigningAuthentication> SignersAuthenticationUsingPOST2Async (string token, string signtype, string signerid = null, string accesscode = null, string locale = null);

        /// <summary>
        /// signersAuthentication
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="signtype">Signing Session Type</param>
        /// <param name="signerid">Signer ID (optional)</param>
        /// <param name="accesscode">Access Code (optional)</param>
        /// <param name="locale">Locale (optional)</param>
        /// <returns>Task of ApiResponse (RestSigningAuthentication)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSigningAuthentication>> SignersAuthenticationUsingPOST2AsyncWithHttpInfo (string token, string signtype, string signerid = null, string accesscode = null, string locale = null);
        /// <summary>
        /// updateSignerInSigningPackage
        /// </summary>
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <returns>Task of RestMsgList</returns>
        System.Threading.Tasks.Task<RestMsgList> UpdateSignerInSigningPackageUsingPUT2Async (RestSignerInput body, string packageid, string signerid);

        /// <summary>
        /// updateSignerInSigningPackage
        /// </summary>
        /// <param name="body">RestSignerInput</param>
        /// <param name="packageid">Package Claim Check</param>
        /// <param name="signerid">Signer email address</param>
        /// <returns>Task of ApiResponse (RestMsgList)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestMsgList>> UpdateSignerInSigningPackageUsingPUT2AsyncWithHttpInfo (RestSignerInput body, string packageid, string signerid);
        #endregion Asynchronous Operations
    }
}
