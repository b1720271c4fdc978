using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RestSharp;
#if SIGNDOCREST8
using SignDocRest8.Client;

namespace SignDocRest8.Api
#else
using SignDocRest7.Client;

namespace SignDocRest7.Api
#endif
{
    /// <summary>
    /// What the API classes of this client share: the accessor members and one request path, the
    /// steps each operation takes (default headers, JSON Accept and Content-Type, query, path and
    /// form parameters, the exception factory, the response headers and the JSON body). The same
    /// file builds both client versions.
    /// </summary>
    public abstract class ApiBase : IApiAccessor
    {
        /// <summary>
        /// A private configuration for this base path.
        /// </summary>
        protected ApiBase(String basePath)
        {
            this.Configuration = new Configuration { BasePath = basePath };
            this.ExceptionFactory = Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Null falls back to the shared default configuration.
        /// </summary>
        protected ApiBase(Configuration configuration = null)
        {
            this.Configuration = configuration ?? Configuration.Default;
            this.ExceptionFactory = Configuration.DefaultExceptionFactory;
        }

        public Configuration Configuration { get; set; }

        public ExceptionFactory ExceptionFactory { get; set; }

        public String GetBasePath()
        {
            return this.Configuration.ApiClient.RestClient.BaseUrl.ToString();
        }

        /// <summary>
        /// The public properties of an anonymous object as name/value pairs, null values left out.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> Pairs(object values)
        {
            if (values == null)
                return Enumerable.Empty<KeyValuePair<string, object>>();
            return values.GetType().GetProperties()
                .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(values)))
                .Where(p => p.Value != null);
        }

        private (List<KeyValuePair<String, String>> query, Object body, Dictionary<String, String> headers, Dictionary<String, String> form,
            Dictionary<String, String> path, String contentType) Prepare(object body, object query, object pathValues, object form)
        {
            var client = this.Configuration.ApiClient;
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            String httpHeaderAccept = client.SelectHeaderAccept(new[] { "application/json" });
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);
            var queryParams = new List<KeyValuePair<String, String>>();
            foreach (var p in Pairs(query))
                queryParams.AddRange(client.ParameterToKeyValuePairs("multi", p.Key, p.Value));
            var formParams = Pairs(form).ToDictionary(p => p.Key, p => client.ParameterToString(p.Value));
            String httpContentType = client.SelectHeaderContentType(formParams.Count > 0
                ? new[] { "application/x-www-form-urlencoded" } : new[] { "application/json" });
            return (queryParams, client.Serialize(body), headerParams, formParams,
                Pairs(pathValues).ToDictionary(p => p.Key, p => client.ParameterToString(p.Value)), httpContentType);
        }

        private ApiResponse<T> Finish<T>(string operation, IRestResponse response)
        {
            Exception exception = ExceptionFactory?.Invoke(operation, response);
            if (exception != null) throw exception;
            return new ApiResponse<T>((int)response.StatusCode,
                response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(h => h.Value))),
                typeof(T) == typeof(Object) ? default(T) : (T)this.Configuration.ApiClient.Deserialize(response, typeof(T)));
        }

        /// <summary>
        /// Sends one operation and answers its status, headers and body as T (Object: no body).
        /// </summary>
        protected ApiResponse<T> Call<T>(string operation, Method method, string path, object body = null, object query = null, object pathValues = null, object form = null)
        {
            var r = Prepare(body, query, pathValues, form);
            var response = (IRestResponse)this.Configuration.ApiClient.CallApi(path, method, r.query, r.body, r.headers, r.form,
                new Dictionary<String, FileParameter>(), r.path, r.contentType);
            return Finish<T>(operation, response);
        }

        protected async Task<ApiResponse<T>> CallAsync<T>(string operation, Method method, string path, object body = null, object query = null, object pathValues = null, object form = null)
        {
            var r = Prepare(body, query, pathValues, form);
            var response = (IRestResponse)await this.Configuration.ApiClient.CallApiAsync(path, method, r.query, r.body, r.headers, r.form,
                new Dictionary<String, FileParameter>(), r.path, r.contentType);
            return Finish<T>(operation, response);
        }
    }
}
