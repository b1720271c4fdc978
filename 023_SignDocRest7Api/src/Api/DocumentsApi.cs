using System;
using RestSharp;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// The document operation that the SD library calls.
    /// </summary>
    public class DocumentsApi : ApiBase
    {
        public DocumentsApi(String basePath) : base(basePath) { }

        public DocumentsApi(Configuration configuration = null) : base(configuration) { }

        /// <summary>
        /// getDocumentFromSigningPackage GET /rest/v7/packages/{packageid}/documents/{documentid}:
        /// the document with its fields, and its content as base64 unless skipContent.
        /// </summary>
        /// <param name="asNumImg">page images to add ("none" for none) (optional)</param>
        public RestDocumentOutput GetDocumentFromSigningPackageUsingGET1(string packageid, string documentid, bool? skipWatermark = null, bool? skipContent = null, string asNumImg = null)
        {
            return Call<RestDocumentOutput>("GetDocumentFromSigningPackageUsingGET1", Method.GET, "/rest/v7/packages/{packageid}/documents/{documentid}",
                query: new { skipWatermark, skipContent, asNumImg }, pathValues: new { packageid, documentid }).Data;
        }
    }
}
