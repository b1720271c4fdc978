using System;
using RestSharp;
using SignDocRest8.Client;
using SignDocRest8.Model;

namespace SignDocRest8.Api
{
    /// <summary>
    /// The sign-in and user operations that the SD library calls.
    /// </summary>
    public class UsersApi : ApiBase
    {
        public UsersApi(String basePath) : base(basePath) { }

        public UsersApi(Configuration configuration = null) : base(configuration) { }

        /// <summary>
        /// createAuthenticationToken POST /rest/v8/auth/token: the token comes back in the
        /// X-AUTH-TOKEN response header, its expiry in the body.
        /// </summary>
        /// <param name="validity">seconds the token stays valid (optional)</param>
        /// <param name="basicAuth">also accept basic authentication with the token (optional)</param>
        public ApiResponse<RestAuthentication> CreateAuthenticationTokenUsingPOST2WithHttpInfo(string username, string accountid, string password, int? validity = null, bool? basicAuth = null)
        {
            return Call<RestAuthentication>("CreateAuthenticationTokenUsingPOST2", Method.POST, "/rest/v8/auth/token",
                form: new { username, accountid, password, validity, basicAuth });
        }

        /// <summary>
        /// getCurrentUser GET /rest/v8/users/current
        /// </summary>
        public RestUserOutput GetCurrentUserUsingGET2()
        {
            return Call<RestUserOutput>("GetCurrentUserUsingGET2", Method.GET, "/rest/v8/users/current").Data;
        }
    }
}
