using System;
using System.Collections.Generic;
using RestSharp;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// The package operations that the SD library calls through the interface.
    /// </summary>
    public interface IPackagesApi : IApiAccessor
    {
        RestID CreatePackageUsingPOST1(RestSigningPackageInput body, string templateId = null, bool? autoPlace = null, bool? autoFillMissingValues = null);

        void DeletePackageUsingDELETE1(string packageid);
    }

    public class PackagesApi : ApiBase, IPackagesApi
    {
        public PackagesApi(String basePath) : base(basePath) { }

        public PackagesApi(Configuration configuration = null) : base(configuration) { }

        /// <summary>
        /// createPackage POST /rest/v7/packages: creates the package, from the template templateId
        /// when one is given; the answer holds its id and the server's messages.
        /// </summary>
        public RestID CreatePackageUsingPOST1(RestSigningPackageInput body, string templateId = null, bool? autoPlace = null, bool? autoFillMissingValues = null)
        {
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling PackagesApi->CreatePackageUsingPOST1");
            return Call<RestID>("CreatePackageUsingPOST1", Method.POST, "/rest/v7/packages", body,
                new { templateId, autoPlace, autoFillMissingValues }).Data;
        }

        /// <summary>
        /// deletePackage DELETE /rest/v7/packages/{packageid}
        /// </summary>
        public void DeletePackageUsingDELETE1(string packageid)
        {
            Call<Object>("DeletePackageUsingDELETE1", Method.DELETE, "/rest/v7/packages/{packageid}", pathValues: new { packageid });
        }

        /// <summary>
        /// getPackageList GET /rest/v7/packages: the packages of the user, of one type if given
        /// (PACKAGE or TEMPLATE).
        /// </summary>
        public List<RestSigningPackageOutput> GetPackageListUsingGET1(string type = null)
        {
            return Call<List<RestSigningPackageOutput>>("GetPackageListUsingGET1", Method.GET, "/rest/v7/packages", query: new { type }).Data;
        }

        /// <summary>
        /// getPackage GET /rest/v7/packages/{packageid}
        /// </summary>
        public RestSigningPackageOutput GetPackageUsingGET1(string packageid, bool? includeAuditTrail = null, bool? includeFields = null)
        {
            return Call<RestSigningPackageOutput>("GetPackageUsingGET1", Method.GET, "/rest/v7/packages/{packageid}",
                query: new { includeAuditTrail, includeFields }, pathValues: new { packageid }).Data;
        }
    }
}
