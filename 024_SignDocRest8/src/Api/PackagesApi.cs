using System;
using System.Collections.Generic;
using RestSharp;
using SignDocRest8.Client;
using SignDocRest8.Model;

namespace SignDocRest8.Api
{
    /// <summary>
    /// The package operations that the SD library calls.
    /// </summary>
    public class PackagesApi : ApiBase
    {
        public PackagesApi(String basePath) : base(basePath) { }

        public PackagesApi(Configuration configuration = null) : base(configuration) { }

        /// <summary>
        /// createPackage POST /rest/v8/packages: creates the package, from the template templateId
        /// when one is given; the answer holds its id and the server's messages.
        /// </summary>
        /// <param name="isDraft">the package is a draft, kept unsent (optional)</param>
        public RestID CreatePackageUsingPOST2(RestSigningPackageInput body, string templateId = null, bool? isDraft = null)
        {
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling PackagesApi->CreatePackageUsingPOST2");
            return Call<RestID>("CreatePackageUsingPOST2", Method.POST, "/rest/v8/packages", body, new { templateId, isDraft }).Data;
        }

        /// <summary>
        /// deletePackage DELETE /rest/v8/packages/{packageid}
        /// </summary>
        public void DeletePackageUsingDELETE2(string packageid)
        {
            Call<Object>("DeletePackageUsingDELETE2", Method.DELETE, "/rest/v8/packages/{packageid}", pathValues: new { packageid });
        }

        /// <summary>
        /// getPackageList GET /rest/v8/packages: the packages of the user, of one type if given
        /// (TEST or TEMPLATE).
        /// </summary>
        public List<RestSigningPackageOutput> GetPackageListUsingGET2(string type = null)
        {
            return Call<List<RestSigningPackageOutput>>("GetPackageListUsingGET2", Method.GET, "/rest/v8/packages", query: new { type }).Data;
        }

        /// <summary>
        /// getPackage GET /rest/v8/packages/{packageid}
        /// </summary>
        public RestSigningPackageOutput GetPackageUsingGET2(string packageid)
        {
            return Call<RestSigningPackageOutput>("GetPackageUsingGET2", Method.GET, "/rest/v8/packages/{packageid}", pathValues: new { packageid }).Data;
        }
    }
}
