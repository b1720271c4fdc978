using System;
using System.Threading.Tasks;
using RestSharp;
using SignDocRest8.Client;
using SignDocRest8.Model;

namespace SignDocRest8.Api
{
    /// <summary>
    /// The document operation that the SD library and Extensions call.
    /// </summary>
    public interface IDocumentsApi : IApiAccessor
    {
        RestDocumentOutput GetDocumentFromSigningPackageUsingGET2(string packageid, string documentid, bool? skipWatermark = null, string asNumImg = null, bool? skipContent = null,
            bool? ForcePdf = null, bool? ConvertHighlightAnnotationsToPolygonAnnotations = null);
    }

    public class DocumentsApi : ApiBase, IDocumentsApi
    {
        public DocumentsApi(String basePath) : base(basePath) { }

        public DocumentsApi(Configuration configuration = null) : base(configuration) { }

        /// <summary>
        /// getDocumentFromSigningPackage GET /rest/v8/packages/{packageid}/documents/{documentid}:
        /// the document with its fields, and its content as base64 unless skipContent.
        /// </summary>
        /// <param name="asNumImg">page images to add ("none" for none) (optional)</param>
        /// <param name="ForcePdf">content as PDF whatever the stored format (optional)</param>
        public RestDocumentOutput GetDocumentFromSigningPackageUsingGET2(string packageid, string documentid, bool? skipWatermark = null, string asNumImg = null, bool? skipContent = null,
            bool? ForcePdf = null, bool? ConvertHighlightAnnotationsToPolygonAnnotations = null)
        {
            return Call<RestDocumentOutput>("GetDocumentFromSigningPackageUsingGET2", Method.GET, "/rest/v8/packages/{packageid}/documents/{documentid}",
                query: new { skipWatermark, asNumImg, skipContent, forcePdf = ForcePdf, convertHighlightAnnotationsToPolygonAnnotations = ConvertHighlightAnnotationsToPolygonAnnotations },
                pathValues: new { packageid, documentid }).Data;
        }
    }
}
