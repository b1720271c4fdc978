using System;
using RestSharp;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// The system operations that the SD library calls.
    /// </summary>
    public class SystemApi : ApiBase
    {
        public SystemApi(String basePath) : base(basePath) { }

        public SystemApi(Configuration configuration = null) : base(configuration) { }

        /// <summary>
        /// getModulesVersion GET /rest/v7/system/version (no authentication needed)
        /// </summary>
        public RestModulesVersion GetModulesVersionUsingGET1()
        {
            return Call<RestModulesVersion>("GetModulesVersionUsingGET1", Method.GET, "/rest/v7/system/version").Data;
        }
    }
}
