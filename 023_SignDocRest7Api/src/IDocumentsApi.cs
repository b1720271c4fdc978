using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocumentsApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// add document
        /// </summary>
        /// <param name="body">document</param>
        /// <param name="packageid">package id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="autoprep">autoprep (optional)</param>
        /// <returns>RestDocumentListEntry</returns>
        RestDocumentListEntry AddDocumentToSigningPackageUsingPOST1(RestDocumentInput body, string packageid, float? resolution = null, bool? autoprep = null);

        /// <summary>
        /// add document
        /// </summary>
        /// <param name="body">document</param>
        /// <param name="packageid">package id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="autoprep">autoprep (optional)</param>
        /// <returns>ApiResponse of RestDocumentListEntry</returns>
        ApiResponse<RestDocumentListEntry> AddDocumentToSigningPackageUsingPOST1WithHttpInfo(RestDocumentInput body, string packageid, float? resolution = null, bool? autoprep = null);
        /// <summary>
        /// add supplemental document
        /// </summary>
        /// <param name="id">supplemental document file id</param>
        /// <param name="filename">file name</param>
        /// <param name="content">document content file(s)</param>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="instanceid">document type instance id</param>
        /// <returns>RestSupplementalDocumentInfo</returns>
        RestSupplementalDocumentInfo AddSupplementalDocumentUsingPOST1(string id, string filename, byte[] content, string packageid, string signerid, string instanceid);

        /// <summary>
        /// add supplemental document
        /// </summary>
        /// <param name="id">supplemental document file id</param>
        /// <param name="filename">file name</param>
        /// <param name="content">document content file(s)</param>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="instanceid">document type instance id</param>
        /// <returns>ApiResponse of RestSupplementalDocumentInfo</returns>
        ApiResponse<RestSupplementalDocumentInfo> AddSupplementalDocumentUsingPOST1WithHttpInfo(string id, string filename, byte[] content, string packageid, string signerid, string instanceid);
        /// <summary>
        /// create a document type to be used when packaging
        /// </summary>
        /// <param name="body">rest docTypeInput</param>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <returns>RestID</returns>
        RestID CreateDocumentTypeInstanceForSignerUsingPOST1(string packageid, string signerid, RestDocumentTypeInstanceInput body = null);

        /// <summary>
        /// create a document type to be used when packaging
        /// </summary>
        /// <param name="body">rest docTypeInput</param>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> CreateDocumentTypeInstanceForSignerUsingPOST1WithHttpInfo(string packageid, string signerid, RestDocumentTypeInstanceInput body = null);
        /// <summary>
        /// Create document type.
        /// </summary>
        /// <param name="body">rest docType</param>
        /// <param name="accountid">account id (optional)</param>
        /// <returns>RestID</returns>
        RestID CreateDocumentTypeUsingPOST1(RestDocumentType body, string accountid = null);

        /// <summary>
        /// Create document type.
        /// </summary>
        /// <param name="body">rest docType</param>
        /// <param name="accountid">account id (optional)</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> CreateDocumentTypeUsingPOST1WithHttpInfo(RestDocumentType body, string accountid = null);
        /// <summary>
        /// remove document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <returns></returns>
        void DeleteDocumentInSigningPackageUsingDELETE1(string packageid, string documentid);

        /// <summary>
        /// remove document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteDocumentInSigningPackageUsingDELETE1WithHttpInfo(string packageid, string documentid);
        /// <summary>
        /// Delete document type by id, if present.
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <returns></returns>
        void DeleteDocumentTypeInstanceUsingDELETE1(string packageid, string signerid, string doctypeinstid);

        /// <summary>
        /// Delete document type by id, if present.
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteDocumentTypeInstanceUsingDELETE1WithHttpInfo(string packageid, string signerid, string doctypeinstid);
        /// <summary>
        /// Delete document type by id, if present.
        /// </summary>
        /// <param name="doctypeid">document type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns></returns>
        void DeleteDocumentTypeUsingDELETE1(string doctypeid, string accountid = null, string locale = null);

        /// <summary>
        /// Delete document type by id, if present.
        /// </summary>
        /// <param name="doctypeid">document type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteDocumentTypeUsingDELETE1WithHttpInfo(string doctypeid, string accountid = null, string locale = null);
        /// <summary>
        /// remove supplemental document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="instanceid">document instance id</param>
        /// <param name="docid">Supplemental Document id</param>
        /// <returns></returns>
        void DeleteSupplementalDocumentUsingDELETE1(string packageid, string signerid, string instanceid, string docid);

        /// <summary>
        /// remove supplemental document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="instanceid">document instance id</param>
        /// <param name="docid">Supplemental Document id</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteSupplementalDocumentUsingDELETE1WithHttpInfo(string packageid, string signerid, string instanceid, string docid);
        /// <summary>
        /// download all documents in a signing package as one zip file
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns></returns>
        void DownloadAllDocumentsAsZipUsingGET1(string packageid, string filename = null);

        /// <summary>
        /// download all documents in a signing package as one zip file
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DownloadAllDocumentsAsZipUsingGET1WithHttpInfo(string packageid, string filename = null);
        /// <summary>
        /// download document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns></returns>
        void DownloadDocumentContentUsingGET1(string packageid, string documentid, string dispositionType = null, string filename = null);

        /// <summary>
        /// download document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DownloadDocumentContentUsingGET1WithHttpInfo(string packageid, string documentid, string dispositionType = null, string filename = null);
        /// <summary>
        /// download final document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns></returns>
        void DownloadFinalDocumentUsingGET1(string packageid, string dispositionType = null, string filename = null);

        /// <summary>
        /// download final document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DownloadFinalDocumentUsingGET1WithHttpInfo(string packageid, string dispositionType = null, string filename = null);
        /// <summary>
        /// download supplemental document binary contents
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstanceid">documents type instance id</param>
        /// <param name="supplementaldocid">Supplemental Document id</param>
        /// <param name="dispositiontype">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>List&lt;byte[]&gt;</returns>
        List<byte[]> DownloadSupplementalDocumentContentUsingGET1(string packageid, string signerid, string doctypeinstanceid, string supplementaldocid, string dispositiontype = null, string filename = null);

        /// <summary>
        /// download supplemental document binary contents
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstanceid">documents type instance id</param>
        /// <param name="supplementaldocid">Supplemental Document id</param>
        /// <param name="dispositiontype">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>ApiResponse of List&lt;byte[]&gt;</returns>
        ApiResponse<List<byte[]>> DownloadSupplementalDocumentContentUsingGET1WithHttpInfo(string packageid, string signerid, string doctypeinstanceid, string supplementaldocid, string dispositiontype = null, string filename = null);
        /// <summary>
        /// find text in a specified document
        /// </summary>
        /// <param name="packageid">packageId</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="searchtext">search text (optional)</param>
        /// <param name="naturalOrder">sort by natural order (optional)</param>
        /// <returns>RestFindTextResult</returns>
        RestFindTextResult FindTextInDocumentUsingGET(string packageid, string documentid, float? resolution = null, string searchtext = null, bool? naturalOrder = null);

        /// <summary>
        /// find text in a specified document
        /// </summary>
        /// <param name="packageid">packageId</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="searchtext">search text (optional)</param>
        /// <param name="naturalOrder">sort by natural order (optional)</param>
        /// <returns>ApiResponse of RestFindTextResult</returns>
        ApiResponse<RestFindTextResult> FindTextInDocumentUsingGETWithHttpInfo(string packageid, string documentid, float? resolution = null, string searchtext = null, bool? naturalOrder = null);
        /// <summary>
        /// get document based on id
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="fields">fields (optional)</param>
        /// <param name="pages">pages (optional)</param>
        /// <param name="content">retrieve content (base http64data). (optional)</param>
        /// <param name="thumbnail">retrieve thumbnail. (optional)</param>
        /// <param name="useIntId">use Int id (optional)</param>
        /// <returns>RestDocumentOutput</returns>
        RestDocumentOutput GetDocumentFromSigningPackageUsingGET1(string packageid, string documentid, float? resolution = null, string fields = null, string pages = null, bool? content = null, bool? thumbnail = null, bool? useIntId = null);

        /// <summary>
        /// get document based on id
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="fields">fields (optional)</param>
        /// <param name="pages">pages (optional)</param>
        /// <param name="content">retrieve content (base http64data). (optional)</param>
        /// <param name="thumbnail">retrieve thumbnail. (optional)</param>
        /// <param name="useIntId">use Int id (optional)</param>
        /// <returns>ApiResponse of RestDocumentOutput</returns>
        ApiResponse<RestDocumentOutput> GetDocumentFromSigningPackageUsingGET1WithHttpInfo(string packageid, string documentid, float? resolution = null, string fields = null, string pages = null, bool? content = null, bool? thumbnail = null, bool? useIntId = null);
        /// <summary>
        /// get document page image
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="pageno">page number</param>
        /// <param name="format">image format (optional)</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="left">left (optional)</param>
        /// <param name="right">right (optional)</param>
        /// <param name="bottom">bottom (optional)</param>
        /// <param name="top">top (optional)</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns></returns>
        void GetDocumentPageImageUsingGET(string packageid, string documentid, string pageno, string format = null, float? resolution = null, double? left = null, double? right = null, double? bottom = null, double? top = null, string dispositionType = null, string filename = null);

        /// <summary>
        /// get document page image
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="pageno">page number</param>
        /// <param name="format">image format (optional)</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="left">left (optional)</param>
        /// <param name="right">right (optional)</param>
        /// <param name="bottom">bottom (optional)</param>
        /// <param name="top">top (optional)</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> GetDocumentPageImageUsingGETWithHttpInfo(string packageid, string documentid, string pageno, string format = null, float? resolution = null, double? left = null, double? right = null, double? bottom = null, double? top = null, string dispositionType = null, string filename = null);
        /// <summary>
        /// Get document type by id, if present.
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <param name="effective">effective (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>RestDocumentTypeInstanceOutput</returns>
        RestDocumentTypeInstanceOutput GetDocumentTypeInstanceUsingGET1(string packageid, string signerid, string doctypeinstid, bool? effective = null, string locale = null);

        /// <summary>
        /// Get document type by id, if present.
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <param name="effective">effective (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>ApiResponse of RestDocumentTypeInstanceOutput</returns>
        ApiResponse<RestDocumentTypeInstanceOutput> GetDocumentTypeInstanceUsingGET1WithHttpInfo(string packageid, string signerid, string doctypeinstid, bool? effective = null, string locale = null);
        /// <summary>
        /// find all instances that are part of the specified package and signer
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="effective">effective (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>List&lt;RestDocumentTypeInstanceOutput&gt;</returns>
        List<RestDocumentTypeInstanceOutput> GetDocumentTypeInstancesUsingGET1(string packageid, string signerid, bool? effective = null, string locale = null);

        /// <summary>
        /// find all instances that are part of the specified package and signer
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="effective">effective (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>ApiResponse of List&lt;RestDocumentTypeInstanceOutput&gt;</returns>
        ApiResponse<List<RestDocumentTypeInstanceOutput>> GetDocumentTypeInstancesUsingGET1WithHttpInfo(string packageid, string signerid, bool? effective = null, string locale = null);
        /// <summary>
        /// Get document type by id, if present.
        /// </summary>
        /// <param name="doctypeid">document type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>RestDocumentType</returns>
        RestDocumentType GetDocumentTypeUsingGET1(string doctypeid, string accountid = null, string locale = null);

        /// <summary>
        /// Get document type by id, if present.
        /// </summary>
        /// <param name="doctypeid">document type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>ApiResponse of RestDocumentType</returns>
        ApiResponse<RestDocumentType> GetDocumentTypeUsingGET1WithHttpInfo(string doctypeid, string accountid = null, string locale = null);
        /// <summary>
        /// Find documents by optional criteria, or all.
        /// </summary>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>List&lt;RestDocumentType&gt;</returns>
        List<RestDocumentType> GetDocumentTypesUsingGET1(string accountid = null, string locale = null);

        /// <summary>
        /// Find documents by optional criteria, or all.
        /// </summary>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>ApiResponse of List&lt;RestDocumentType&gt;</returns>
        ApiResponse<List<RestDocumentType>> GetDocumentTypesUsingGET1WithHttpInfo(string accountid = null, string locale = null);
        /// <summary>
        /// update document type
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <param name="body">rest docTypeInput (optional)</param>
        /// <returns>RestID</returns>
        RestID UpdateDocumentTypeInstanceUsingPUT1(string packageid, string signerid, string doctypeinstid, RestDocumentTypeInstanceInput body = null);

        /// <summary>
        /// update document type
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <param name="body">rest docTypeInput (optional)</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> UpdateDocumentTypeInstanceUsingPUT1WithHttpInfo(string packageid, string signerid, string doctypeinstid, RestDocumentTypeInstanceInput body = null);
        /// <summary>
        /// Update document type.
        /// </summary>
        /// <param name="body">rest docType</param>
        /// <param name="doctypeid">doc type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <returns>RestID</returns>
        RestID UpdateDocumentTypeUsingPUT1(RestDocumentType body, string doctypeid, string accountid = null);

        /// <summary>
        /// Update document type.
        /// </summary>
        /// <param name="body">rest docType</param>
        /// <param name="doctypeid">doc type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> UpdateDocumentTypeUsingPUT1WithHttpInfo(RestDocumentType body, string doctypeid, string accountid = null);
        /// <summary>
        /// update document
        /// </summary>
        /// <param name="body">document</param>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <returns></returns>
        void UpdateDocumentUsingPUT1(RestDocumentInput body, string packageid, string documentid, float? resolution = null);

        /// <summary>
        /// update document
        /// </summary>
        /// <param name="body">document</param>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> UpdateDocumentUsingPUT1WithHttpInfo(RestDocumentInput body, string packageid, string documentid, float? resolution = null);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// add document
        /// </summary>
        /// <param name="body">document</param>
        /// <param name="packageid">package id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="autoprep">autoprep (optional)</param>
        /// <returns>Task of RestDocumentListEntry</returns>
        System.Threading.Tasks.Task<RestDocumentListEntry> AddDocumentToSigningPackageUsingPOST1Async(RestDocumentInput body, string packageid, float? resolution = null, bool? autoprep = null);

        /// <summary>
        /// add document
        /// </summary>
        /// <param name="body">document</param>
        /// <param name="packageid">package id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="autoprep">autoprep (optional)</param>
        /// <returns>Task of ApiResponse (RestDocumentListEntry)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestDocumentListEntry>> AddDocumentToSigningPackageUsingPOST1AsyncWithHttpInfo(RestDocumentInput body, string packageid, float? resolution = null, bool? autoprep = null);
        /// <summary>
        /// add supplemental document
        /// </summary>
        /// <param name="id">supplemental document file id</param>
        /// <param name="filename">file name</param>
        /// <param name="content">document content file(s)</param>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="instanceid">document type instance id</param>
        /// <returns>Task of RestSupplementalDocumentInfo</returns>
        System.Threading.Tasks.Task<RestSupplementalDocumentInfo> AddSupplementalDocumentUsingPOST1Async(string id, string filename, byte[] content, string packageid, string signerid, string instanceid);

        /// <summary>
        /// add supplemental document
        /// </summary>
        /// <param name="id">supplemental document file id</param>
        /// <param name="filename">file name</param>
        /// <param name="content">document content file(s)</param>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="instanceid">document type instance id</param>
        /// <returns>Task of ApiResponse (RestSupplementalDocumentInfo)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestSupplementalDocumentInfo>> AddSupplementalDocumentUsingPOST1AsyncWithHttpInfo(string id, string filename, byte[] content, string packageid, string signerid, string instanceid);
        /// <summary>
        /// create a document type to be used when packaging
        /// </summary>
        /// <param name="body">rest docTypeInput</param>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> CreateDocumentTypeInstanceForSignerUsingPOST1Async(string packageid, string signerid, RestDocumentTypeInstanceInput body = null);

        /// <summary>
        /// create a document type to be used when packaging
        /// </summary>
        /// <param name="body">rest docTypeInput</param>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> CreateDocumentTypeInstanceForSignerUsingPOST1AsyncWithHttpInfo(string packageid, string signerid, RestDocumentTypeInstanceInput body = null);
        /// <summary>
        /// Create document type.
        /// </summary>
        /// <param name="body">rest docType</param>
        /// <param name="accountid">account id (optional)</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> CreateDocumentTypeUsingPOST1Async(RestDocumentType body, string accountid = null);

        /// <summary>
        /// Create document type.
        /// </summary>
        /// <param name="body">rest docType</param>
        /// <param name="accountid">account id (optional)</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> CreateDocumentTypeUsingPOST1AsyncWithHttpInfo(RestDocumentType body, string accountid = null);
        /// <summary>
        /// remove document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task DeleteDocumentInSigningPackageUsingDELETE1Async(string packageid, string documentid);

        /// <summary>
        /// remove document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteDocumentInSigningPackageUsingDELETE1AsyncWithHttpInfo(string packageid, string documentid);
        /// <summary>
        /// Delete document type by id, if present.
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task DeleteDocumentTypeInstanceUsingDELETE1Async(string packageid, string signerid, string doctypeinstid);

        /// <summary>
        /// Delete document type by id, if present.
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteDocumentTypeInstanceUsingDELETE1AsyncWithHttpInfo(string packageid, string signerid, string doctypeinstid);
        /// <summary>
        /// Delete document type by id, if present.
        /// </summary>
        /// <param name="doctypeid">document type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task DeleteDocumentTypeUsingDELETE1Async(string doctypeid, string accountid = null, string locale = null);

        /// <summary>
        /// Delete document type by id, if present.
        /// </summary>
        /// <param name="doctypeid">document type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteDocumentTypeUsingDELETE1AsyncWithHttpInfo(string doctypeid, string accountid = null, string locale = null);
        /// <summary>
        /// remove supplemental document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="instanceid">document instance id</param>
        /// <param name="docid">Supplemental Document id</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task DeleteSupplementalDocumentUsingDELETE1Async(string packageid, string signerid, string instanceid, string docid);

        /// <summary>
        /// remove supplemental document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="instanceid">document instance id</param>
        /// <param name="docid">Supplemental Document id</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteSupplementalDocumentUsingDELETE1AsyncWithHttpInfo(string packageid, string signerid, string instanceid, string docid);
        /// <summary>
        /// download all documents in a signing package as one zip file
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task DownloadAllDocumentsAsZipUsingGET1Async(string packageid, string filename = null);

        /// <summary>
        /// download all documents in a signing package as one zip file
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DownloadAllDocumentsAsZipUsingGET1AsyncWithHttpInfo(string packageid, string filename = null);
        /// <summary>
        /// download document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task DownloadDocumentContentUsingGET1Async(string packageid, string documentid, string dispositionType = null, string filename = null);

        /// <summary>
        /// download document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DownloadDocumentContentUsingGET1AsyncWithHttpInfo(string packageid, string documentid, string dispositionType = null, string filename = null);
        /// <summary>
        /// download final document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task DownloadFinalDocumentUsingGET1Async(string packageid, string dispositionType = null, string filename = null);

        /// <summary>
        /// download final document
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DownloadFinalDocumentUsingGET1AsyncWithHttpInfo(string packageid, string dispositionType = null, string filename = null);
        /// <summary>
        /// download supplemental document binary contents
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstanceid">documents type instance id</param>
        /// <param name="supplementaldocid">Supplemental Document id</param>
        /// <param name="dispositiontype">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task of List&lt;byte[]&gt;</returns>
        System.Threading.Tasks.Task<List<byte[]>> DownloadSupplementalDocumentContentUsingGET1Async(string packageid, string signerid, string doctypeinstanceid, string supplementaldocid, string dispositiontype = null, string filename = null);

        /// <summary>
        /// download supplemental document binary contents
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstanceid">documents type instance id</param>
        /// <param name="supplementaldocid">Supplemental Document id</param>
        /// <param name="dispositiontype">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;byte[]&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<byte[]>>> DownloadSupplementalDocumentContentUsingGET1AsyncWithHttpInfo(string packageid, string signerid, string doctypeinstanceid, string supplementaldocid, string dispositiontype = null, string filename = null);
        /// <summary>
        /// find text in a specified document
        /// </summary>
        /// <param name="packageid">packageId</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="searchtext">search text (optional)</param>
        /// <param name="naturalOrder">sort by natural order (optional)</param>
        /// <returns>Task of RestFindTextResult</returns>
        System.Threading.Tasks.Task<RestFindTextResult> FindTextInDocumentUsingGETAsync(string packageid, string documentid, float? resolution = null, string searchtext = null, bool? naturalOrder = null);

        /// <summary>
        /// find text in a specified document
        /// </summary>
        /// <param name="packageid">packageId</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="searchtext">search text (optional)</param>
        /// <param name="naturalOrder">sort by natural order (optional)</param>
        /// <returns>Task of ApiResponse (RestFindTextResult)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestFindTextResult>> FindTextInDocumentUsingGETAsyncWithHttpInfo(string packageid, string documentid, float? resolution = null, string searchtext = null, bool? naturalOrder = null);
        /// <summary>
        /// get document based on id
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="fields">fields (optional)</param>
        /// <param name="pages">pages (optional)</param>
        /// <param name="content">retrieve content (base http64data). (optional)</param>
        /// <param name="thumbnail">retrieve thumbnail. (optional)</param>
        /// <param name="useIntId">use Int id (optional)</param>
        /// <returns>Task of RestDocumentOutput</returns>
        System.Threading.Tasks.Task<RestDocumentOutput> GetDocumentFromSigningPackageUsingGET1Async(string packageid, string documentid, float? resolution = null, string fields = null, string pages = null, bool? content = null, bool? thumbnail = null, bool? useIntId = null);

        /// <summary>
        /// get document based on id
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="fields">fields (optional)</param>
        /// <param name="pages">pages (optional)</param>
        /// <param name="content">retrieve content (base http64data). (optional)</param>
        /// <param name="thumbnail">retrieve thumbnail. (optional)</param>
        /// <param name="useIntId">use Int id (optional)</param>
        /// <returns>Task of ApiResponse (RestDocumentOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestDocumentOutput>> GetDocumentFromSigningPackageUsingGET1AsyncWithHttpInfo(string packageid, string documentid, float? resolution = null, string fields = null, string pages = null, bool? content = null, bool? thumbnail = null, bool? useIntId = null);
        /// <summary>
        /// get document page image
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="pageno">page number</param>
        /// <param name="format">image format (optional)</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="left">left (optional)</param>
        /// <param name="right">right (optional)</param>
        /// <param name="bottom">bottom (optional)</param>
        /// <param name="top">top (optional)</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task GetDocumentPageImageUsingGETAsync(string packageid, string documentid, string pageno, string format = null, float? resolution = null, double? left = null, double? right = null, double? bottom = null, double? top = null, string dispositionType = null, string filename = null);

        /// <summary>
        /// get document page image
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="pageno">page number</param>
        /// <param name="format">image format (optional)</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <param name="left">left (optional)</param>
        /// <param name="right">right (optional)</param>
        /// <param name="bottom">bottom (optional)</param>
        /// <param name="top">top (optional)</param>
        /// <param name="dispositionType">disposition type (optional)</param>
        /// <param name="filename">file name (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> GetDocumentPageImageUsingGETAsyncWithHttpInfo(string packageid, string documentid, string pageno, string format = null, float? resolution = null, double? left = null, double? right = null, double? bottom = null, double? top = null, string dispositionType = null, string filename = null);
        /// <summary>
        /// Get document type by id, if present.
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <param name="effective">effective (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of RestDocumentTypeInstanceOutput</returns>
        System.Threading.Tasks.Task<RestDocumentTypeInstanceOutput> GetDocumentTypeInstanceUsingGET1Async(string packageid, string signerid, string doctypeinstid, bool? effective = null, string locale = null);

        /// <summary>
        /// Get document type by id, if present.
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <param name="effective">effective (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of ApiResponse (RestDocumentTypeInstanceOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestDocumentTypeInstanceOutput>> GetDocumentTypeInstanceUsingGET1AsyncWithHttpInfo(string packageid, string signerid, string doctypeinstid, bool? effective = null, string locale = null);
        /// <summary>
        /// find all instances that are part of the specified package and signer
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="effective">effective (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of List&lt;RestDocumentTypeInstanceOutput&gt;</returns>
        System.Threading.Tasks.Task<List<RestDocumentTypeInstanceOutput>> GetDocumentTypeInstancesUsingGET1Async(string packageid, string signerid, bool? effective = null, string locale = null);

        /// <summary>
        /// find all instances that are part of the specified package and signer
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="effective">effective (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;RestDocumentTypeInstanceOutput&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<RestDocumentTypeInstanceOutput>>> GetDocumentTypeInstancesUsingGET1AsyncWithHttpInfo(string packageid, string signerid, bool? effective = null, string locale = null);
        /// <summary>
        /// Get document type by id, if present.
        /// </summary>
        /// <param name="doctypeid">document type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of RestDocumentType</returns>
        System.Threading.Tasks.Task<RestDocumentType> GetDocumentTypeUsingGET1Async(string doctypeid, string accountid = null, string locale = null);

        /// <summary>
        /// Get document type by id, if present.
        /// </summary>
        /// <param name="doctypeid">document type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of ApiResponse (RestDocumentType)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestDocumentType>> GetDocumentTypeUsingGET1AsyncWithHttpInfo(string doctypeid, string accountid = null, string locale = null);
        /// <summary>
        /// Find documents by optional criteria, or all.
        /// </summary>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of List&lt;RestDocumentType&gt;</returns>
        System.Threading.Tasks.Task<List<RestDocumentType>> GetDocumentTypesUsingGET1Async(string accountid = null, string locale = null);

        /// <summary>
        /// Find documents by optional criteria, or all.
        /// </summary>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;RestDocumentType&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<RestDocumentType>>> GetDocumentTypesUsingGET1AsyncWithHttpInfo(string accountid = null, string locale = null);
        /// <summary>
        /// update document type
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <param name="body">rest docTypeInput (optional)</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> UpdateDocumentTypeInstanceUsingPUT1Async(string packageid, string signerid, string doctypeinstid, RestDocumentTypeInstanceInput body = null);

        /// <summary>
        /// update document type
        /// </summary>
        /// <param name="packageid">package id</param>
        /// <param name="signerid">signer id</param>
        /// <param name="doctypeinstid">document type instance id</param>
        /// <param name="body">rest docTypeInput (optional)</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> UpdateDocumentTypeInstanceUsingPUT1AsyncWithHttpInfo(string packageid, string signerid, string doctypeinstid, RestDocumentTypeInstanceInput body = null);
        /// <summary>
        /// Update document type.
        /// </summary>
        /// <param name="body">rest docType</param>
        /// <param name="doctypeid">doc type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> UpdateDocumentTypeUsingPUT1Async(RestDocumentType body, string doctypeid, string accountid = null);

        /// <summary>
        /// Update document type.
        /// </summary>
        /// <param name="body">rest docType</param>
        /// <param name="doctypeid">doc type id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> UpdateDocumentTypeUsingPUT1AsyncWithHttpInfo(RestDocumentType body, string doctypeid, string accountid = null);
        /// <summary>
        /// update document
        /// </summary>
        /// <param name="body">document</param>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task UpdateDocumentUsingPUT1Async(RestDocumentInput body, string packageid, string documentid, float? resolution = null);

        /// <summary>
        /// update document
        /// </summary>
        /// <param name="body">document</param>
        /// <param name="packageid">package id</param>
        /// <param name="documentid">document id</param>
        /// <param name="resolution">resolution (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> UpdateDocumentUsingPUT1AsyncWithHttpInfo(RestDocumentInput body, string packageid, string documentid, float? resolution = null);
        #endregion Asynchronous Operations
    }
}
