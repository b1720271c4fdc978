using System;
using RestSharp;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// The sign-in and user operations that the SD library calls.
    /// </summary>
    public class UsersApi : ApiBase
    {
        public UsersApi(String basePath) : base(basePath) { }

        public UsersApi(Configuration configuration = null) : base(configuration) { }

        /// <summary>
        /// createAuthenticationToken POST /rest/v7/auth/token: the token comes back in the
        /// X-AUTH-TOKEN response header, its expiry in the body.
        /// </summary>
        /// <param name="validity">seconds the token stays valid (optional)</param>
        /// <param name="basicAuth">also accept basic authentication with the token (optional)</param>
        public ApiResponse<RestAuthentication> CreateAuthenticationTokenUsingPOST1WithHttpInfo(string username, string accountid, string password, int? validity = null, bool? basicAuth = null)
        {
            return Call<RestAuthentication>("CreateAuthenticationTokenUsingPOST1", Method.POST, "/rest/v7/auth/token",
                form: new { username, accountid, password, validity, basicAuth });
        }

        /// <summary>
        /// getCurrentUser GET /rest/v7/users/current
        /// </summary>
        public RestUserOutput GetCurrentUserUsingGET1()
        {
            return Call<RestUserOutput>("GetCurrentUserUsingGET1", Method.GET, "/rest/v7/users/current").Data;
        }
    }
}
