using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SignDocRest8.Client;
using SignDocRest8.Model;

namespace SignDocRest8.Api
{
    public class ConfigurationApi : IConfigurationApi, SignDocRest8.Client.IApiAccessor
    {
        /// <summary>
        /// Builds a private configuration for this base path, so header or client changes made here
        /// are not seen by instances that use the shared default.
        /// </summary>
        public ConfigurationApi(String basePath)
        {
            this.Configuration = new SignDocRest8.Client.Configuration { BasePath = basePath };
            this.ExceptionFactory = SignDocRest8.Client.Configuration.DefaultExceptionFactory;
        }

        public ConfigurationApi()
        {
            // Shares the process-wide default configuration, so headers added through this
            // instance also reach every other instance built this way.
            this.Configuration = SignDocRest8.Client.Configuration.Default;
            this.ExceptionFactory = SignDocRest8.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Callers that pass nothing bind to the parameterless constructor, because C# prefers an
        /// overload without optional parameters. This overload is reached only with an explicit
        /// argument, null included, and null falls back to the shared default configuration.
        /// </summary>
        public ConfigurationApi(SignDocRest8.Client.Configuration configuration = null)
        {
            if (configuration == null)
                this.Configuration = SignDocRest8.Client.Configuration.Default;
            else
                this.Configuration = configuration;

            this.ExceptionFactory = SignDocRest8.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Until a constructor runs, this holds a factory that always returns null, so no response
        /// would ever be turned into an exception. All three constructors replace it with the
        /// default factory.
        /// </summary>
        private SignDocRest8.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        public String GetBasePath()
        {
            // Reads the URL from the client that actually sends requests, so it reflects any
            // client swapped in through Configuration.
            return this.Configuration.ApiClient.RestClient.BaseUrl.ToString();
        }

        [Obsolete("SetBasePath is deprecated, please do 'Configuration.ApiClient = new ApiClient(\"http://new-path\")' instead.")]
        public void SetBasePath(String basePath)
        {
            // do nothing
        }

        public SignDocRest8.Client.Configuration Configuration { get; set; }

        public SignDocRest8.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A combined delegate is refused because each call site acts on a single returned
                // exception. Every read of this property repeats the check, so a multicast value
                // fails at the first API call that reads it, not when it is assigned.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        [Obsolete("DefaultHeader is deprecated, please use Configuration.DefaultHeader instead.")]
        public IDictionary<String, String> DefaultHeader()
        {
            // Returns a read-only view over the live header dictionary, not a snapshot, so later
            // header additions show through it.
            return new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(this.Configuration.DefaultHeader);
        }

        [Obsolete("AddDefaultHeader is deprecated, please use Configuration.AddDefaultHeader instead.")]
        public void AddDefaultHeader(string key, string value)
        {
            // Writes into the shared configuration, so the header is sent by every API object that
            // uses the same Configuration.
            this.Configuration.AddDefaultHeader(key, value);
        }

        /// <summary>
        /// removes configuration entries from the specified account DELETE /configuration 
        /// </summary> 
        /// <value>config list to remove from account</value>
        /// <param name="body"></param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        public void DeleteConfigurationUsingDELETE2(List<RestConfigEntry> body, string accountid = null)
        {
             // Blocking wrapper that drops the status and headers. Failures still surface as
             // exceptions from the factory.
             DeleteConfigurationUsingDELETE2WithHttpInfo(body, accountid);
        }

        /// <summary>
        /// removes configuration entries from the specified account DELETE /configuration 
        /// </summary> 
        /// <value>config list to remove from account</value>
        /// <param name="body"></param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> DeleteConfigurationUsingDELETE2WithHttpInfo(List<RestConfigEntry> body, string accountid = null)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling ConfigurationApi->DeleteConfigurationUsingDELETE2");

            // Deleting and adding entries share this path; only the HTTP method tells them apart.
            var path_ = "/rest/v8/configuration";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            // Copies the default headers so the Accept header added for this call never leaks into
            // the shared defaults. If the defaults already hold an "Accept" key, the Add below
            // throws ArgumentException, because Dictionary.Add rejects duplicate keys.
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
                "application/xml", "application/json"            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            // A null selection leaves Accept unset rather than sending an empty header.
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter

            // http body (model or byte[]) parameter
            if (body != null && body.GetType() != typeof(byte[]))
            {
                // The entry list is serialized before sending; the Content-Type chosen above has
                // to match the format the serializer produces.
                postBody = this.Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                postBody = body; // byte array
            }

            // make the HTTP request
            IRestResponse response = (IRestResponse) this.Configuration.ApiClient.CallApi(path_, 
                Method.DELETE, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The operation name is passed so the factory can build its message; it must match
                // the server operation for errors to read correctly. A null result means the
                // response is accepted.
                Exception exception = ExceptionFactory("DeleteConfigurationUsingDELETE2", response);
                if (exception != null) throw exception;
            }

            // The header map is built with ToDictionary, which throws ArgumentException if the
            // response repeats a header name. Multiple values under one name are joined with
            // commas, for example "a,b". No body is read for this operation, so Data is always
            // null.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// removes configuration entries from the specified account DELETE /configuration 
        /// </summary> 
        /// <value>config list to remove from account</value>
        /// <param name="body"></param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task DeleteConfigurationUsingDELETE2Async(List<RestConfigEntry> body, string accountid = null)
        {
             // Awaits the full call so exceptions raised by the factory reach the caller of this
             // task.
             await DeleteConfigurationUsingDELETE2AsyncWithHttpInfo(body, accountid);
        }

        /// <summary>
        /// removes configuration entries from the specified account DELETE /configuration 
        /// </summary> 
        /// <value>config list to remove from account</value>
        /// <param name="body"></param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> DeleteConfigurationUsingDELETE2AsyncWithHttpInfo(List<RestConfigEntry> body, string accountid = null)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling ConfigurationApi->DeleteConfigurationUsingDELETE2");

            var path_ = "/rest/v8/configuration";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            // This is a per-call copy of the default headers, so concurrent calls on the same
            // instance do not share header state.
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
                "application/xml", "application/json"            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter

            // http body (model or byte[]) parameter
            if (body != null && body.GetType() != typeof(byte[]))
            {
                postBody = this.Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                postBody = body; // byte array
            }

            // make the HTTP request
            IRestResponse response = (IRestResponse) await this.Configuration.ApiClient.CallApiAsync(path_, 
                Method.DELETE, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The same operation name as in the blocking variant is used, so both paths yield
                // the same errors.
                Exception exception = ExceptionFactory("DeleteConfigurationUsingDELETE2", response);
                if (exception != null) throw exception;
            }

            // Duplicate response header names throw here as in the blocking variant, and Data is
            // always null.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// Exports configuration entries in a format (XML or Java Properties) which is suitable for exchanging. GET /configuration/export 
        /// </summary>
        ///
        /// <value>types of entries to retrieve (configmap, properties, panels, products, ...)</value>
        ///
        /// <param name="accountid">account id (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        /// <param name="_readonly">include read only configuration (optional)</param>
        /// <param name="plugin">include configuration from plugins (optional)</param>
        /// <param name="types">types of entries to retrieve (configmap, properties, panels, products, ...)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns></returns>
        public void ExportConfigurationUsingGET1(List<String> types, string accountid = null, bool? effective = null, bool? _readonly = null, bool? plugin = null)
        {
             // The exported content is not returned by this method; use the WithHttpInfo variant
             // for the status and headers.
             ExportConfigurationUsingGET1WithHttpInfo(types, accountid, effective, _readonly, plugin);
        }

        /// <summary>
        /// Exports configuration entries in a format (XML or Java Properties) which is suitable for exchanging. GET /configuration/export 
        /// </summary>
        ///
        /// <value>types of entries to retrieve (configmap, properties, panels, products, ...)</value>
        ///
        /// <param name="accountid">account id (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        /// <param name="_readonly">include read only configuration (optional)</param>
        /// <param name="plugin">include configuration from plugins (optional)</param>
        /// <param name="types">types of entries to retrieve (configmap, properties, panels, products, ...)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> ExportConfigurationUsingGET1WithHttpInfo(List<String> types, string accountid = null, bool? effective = null, bool? _readonly = null, bool? plugin = null)
        {
            // verify the required parameter 'types' is set
            if (types == null)
                throw new ApiException(400, "Missing required parameter 'types' when calling ConfigurationApi->ExportConfigurationUsingGET1");

            // The types list is required and checked above; the other filters are optional.
            var path_ = "/rest/v8/configuration/export";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
            };
            // An empty list is passed because a GET carries no body to describe.
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "*/*"            };
            // The server may answer in either export format, so any media type is accepted.
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            // Nullable flags are sent only when set, so an unset flag leaves the server default in
            // place rather than forcing false.
            if (effective != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "effective", effective)); // query parameter
            // "readonly" is a C# keyword, so the parameter is named _readonly while the wire name
            // stays "readonly".
            if (_readonly != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "readonly", _readonly)); // query parameter
            if (plugin != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "plugin", plugin)); // query parameter
            // Only the list goes out with the "multi" collection format; every scalar above uses
            // the empty format. An empty list passes the null check above and still reaches this
            // call.
            if (types != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("multi", "types", types)); // query parameter

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) this.Configuration.ApiClient.CallApi(path_, 
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("ExportConfigurationUsingGET1", response);
                if (exception != null) throw exception;
            }

            // The response body is not deserialized, so callers get the status and headers but
            // never the exported content through this API.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// Exports configuration entries in a format (XML or Java Properties) which is suitable for exchanging. GET /configuration/export 
        /// </summary>
        ///
        /// <value>types of entries to retrieve (configmap, properties, panels, products, ...)</value>
        ///
        /// <param name="accountid">account id (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        /// <param name="_readonly">include read only configuration (optional)</param>
        /// <param name="plugin">include configuration from plugins (optional)</param>
        /// <param name="types">types of entries to retrieve (configmap, properties, panels, products, ...)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ExportConfigurationUsingGET1Async(List<String> types, string accountid = null, bool? effective = null, bool? _readonly = null, bool? plugin = null)
        {
             // Awaits completion so the factory's exceptions propagate; the result is discarded.
             await ExportConfigurationUsingGET1AsyncWithHttpInfo(types, accountid, effective, _readonly, plugin);
        }

        /// <summary>
        /// Exports configuration entries in a format (XML or Java Properties) which is suitable for exchanging. GET /configuration/export 
        /// </summary>
        ///
        /// <value>types of entries to retrieve (configmap, properties, panels, products, ...)</value>
        ///
        /// <param name="accountid">account id (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        /// <param name="_readonly">include read only configuration (optional)</param>
        /// <param name="plugin">include configuration from plugins (optional)</param>
        /// <param name="types">types of entries to retrieve (configmap, properties, panels, products, ...)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> ExportConfigurationUsingGET1AsyncWithHttpInfo(List<String> types, string accountid = null, bool? effective = null, bool? _readonly = null, bool? plugin = null)
        {
            // verify the required parameter 'types' is set
            if (types == null)
                throw new ApiException(400, "Missing required parameter 'types' when calling ConfigurationApi->ExportConfigurationUsingGET1");

            var path_ = "/rest/v8/configuration/export";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "*/*"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            // Flags are added only when non-null, matching the blocking variant, so both paths
            // send identical queries.
            if (effective != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "effective", effective)); // query parameter
            if (_readonly != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "readonly", _readonly)); // query parameter
            if (plugin != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "plugin", plugin)); // query parameter
            // The "multi" format is kept in step with the blocking variant.
            if (types != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("multi", "types", types)); // query parameter

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await this.Configuration.ApiClient.CallApiAsync(path_, 
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("ExportConfigurationUsingGET1", response);
                if (exception != null) throw exception;
            }

            // Data is null here, so only the status and headers come back from the export.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// returns binary configuration GET /configuration/binary/{configid} 
        /// </summary>
        ///
        /// <value>binary configuration id</value>
        ///
        /// <param name="configid">binary configuration id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <param name="includeoriginalcontenttype">if <code>true</code> original content type will be included into the response entity (optional, default to false)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns></returns>
        public void GetBinaryConfigurationUsingGET1(string configid, string accountid = null, bool? effective = null, string locale = null, bool? includeoriginalcontenttype = null)
        {
             // The binary content is discarded by this wrapper; any failure still throws.
             GetBinaryConfigurationUsingGET1WithHttpInfo(configid, accountid, effective, locale, includeoriginalcontenttype);
        }

        /// <summary>
        /// returns binary configuration GET /configuration/binary/{configid} 
        /// </summary>
        ///
        /// <value>binary configuration id</value>
        ///
        /// <param name="configid">binary configuration id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <param name="includeoriginalcontenttype">if <code>true</code> original content type will be included into the response entity (optional, default to false)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> GetBinaryConfigurationUsingGET1WithHttpInfo(string configid, string accountid = null, bool? effective = null, string locale = null, bool? includeoriginalcontenttype = null)
        {
            // verify the required parameter 'configid' is set
            if (configid == null)
                throw new ApiException(400, "Missing required parameter 'configid' when calling ConfigurationApi->GetBinaryConfigurationUsingGET1");

            // The {configid} placeholder is filled from pathParams under the key "configid", so
            // the template and the key must be renamed together.
            var path_ = "/rest/v8/configuration/binary/{configid}";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
            };
            // This is a GET with no body, so no content types are offered.
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
            };
            // With an empty list, the selection may yield null, in which case no Accept header is
            // added and the server chooses the format.
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // This null test always passes, because a null configid is rejected above.
            if (configid != null) pathParams.Add("configid", this.Configuration.ApiClient.ParameterToString(configid)); // path parameter
            
            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            if (effective != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "effective", effective)); // query parameter
            if (locale != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "locale", locale)); // query parameter
            // The flag is sent only when set; leaving it null relies on the server default, which
            // the documentation gives as false.
            if (includeoriginalcontenttype != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "includeoriginalcontenttype", includeoriginalcontenttype)); // query parameter

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) this.Configuration.ApiClient.CallApi(path_, 
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetBinaryConfigurationUsingGET1", response);
                if (exception != null) throw exception;
            }

            // The binary payload is not deserialized; Data is always null, and only the status and
            // headers are returned.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// returns binary configuration GET /configuration/binary/{configid} 
        /// </summary>
        ///
        /// <value>binary configuration id</value>
        ///
        /// <param name="configid">binary configuration id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <param name="includeoriginalcontenttype">if <code>true</code> original content type will be included into the response entity (optional, default to false)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task GetBinaryConfigurationUsingGET1Async(string configid, string accountid = null, bool? effective = null, string locale = null, bool? includeoriginalcontenttype = null)
        {
             // Awaits the call only for its exceptions; the result is dropped.
             await GetBinaryConfigurationUsingGET1AsyncWithHttpInfo(configid, accountid, effective, locale, includeoriginalcontenttype);
        }

        /// <summary>
        /// returns binary configuration GET /configuration/binary/{configid} 
        /// </summary>
        ///
        /// <value>binary configuration id</value>
        ///
        /// <param name="configid">binary configuration id</param>
        /// <param name="accountid">account id (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        /// <param name="locale">locale (optional)</param>
        /// <param name="includeoriginalcontenttype">if <code>true</code> original content type will be included into the response entity (optional, default to false)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> GetBinaryConfigurationUsingGET1AsyncWithHttpInfo(string configid, string accountid = null, bool? effective = null, string locale = null, bool? includeoriginalcontenttype = null)
        {
            // verify the required parameter 'configid' is set
            if (configid == null)
                throw new ApiException(400, "Missing required parameter 'configid' when calling ConfigurationApi->GetBinaryConfigurationUsingGET1");

            var path_ = "/rest/v8/configuration/binary/{configid}";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // The path key matches the template placeholder, as in the blocking variant.
            if (configid != null) pathParams.Add("configid", this.Configuration.ApiClient.ParameterToString(configid)); // path parameter
            
            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            if (effective != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "effective", effective)); // query parameter
            if (locale != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "locale", locale)); // query parameter
            // The query parameters are identical to the blocking variant, so both paths hit the
            // same resource.
            if (includeoriginalcontenttype != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "includeoriginalcontenttype", includeoriginalcontenttype)); // query parameter

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await this.Configuration.ApiClient.CallApiAsync(path_, 
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetBinaryConfigurationUsingGET1", response);
                if (exception != null) throw exception;
            }

            // Data is null, so no binary content is returned here either.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// returns configuration descriptions GET /configuration/descriptions 
        /// </summary>
        ///
        /// <returns>RestConfigurationDescription</returns>

        public RestConfigurationDescription GetConfigurationDescriptionsUsingGET2(string accountid = null, string startswith = null, string endswith = null, string locale = null)
        {
             // Unwraps Data and discards the status and headers. If deserialization yields null,
             // null is returned without an exception.
             ApiResponse<RestConfigurationDescription> localVarResponse = GetConfigurationDescriptionsUsingGET2WithHttpInfo(accountid, startswith, endswith, locale);
             return localVarResponse.Data;
        }

        /// <summary>
        /// returns configuration descriptions GET /configuration/descriptions 
        /// </summary>
        ///
        /// <returns>ApiResponse of RestConfigurationDescription</returns>
        public ApiResponse< RestConfigurationDescription > GetConfigurationDescriptionsUsingGET2WithHttpInfo(string accountid = null, string startswith = null, string endswith = null, string locale = null)
        {

            // No parameter is required, so a call with all nulls asks for descriptions with no
            // filters.
            var path_ = "/rest/v8/configuration/descriptions";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            // XML is listed first; which entry is chosen depends on the client's selection rule.
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            // Here startswith and endswith are single strings in the empty format, unlike
            // GetConfigurationUsingGET2, where they are lists in the "multi" format.
            if (startswith != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "startswith", startswith)); // query parameter
            if (endswith != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "endswith", endswith)); // query parameter
            if (locale != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "locale", locale)); // query parameter

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) this.Configuration.ApiClient.CallApi(path_, 
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The factory runs before deserialization, so a rejected response never reaches
                // Deserialize.
                Exception exception = ExceptionFactory("GetConfigurationDescriptionsUsingGET2", response);
                if (exception != null) throw exception;
            }

            // The body is deserialized into RestConfigurationDescription; the cast assumes
            // Deserialize returns that type or null.
            return new ApiResponse<RestConfigurationDescription>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (RestConfigurationDescription) this.Configuration.ApiClient.Deserialize(response, typeof(RestConfigurationDescription)));            
        }
        /// <summary>
        /// returns configuration descriptions GET /configuration/descriptions 
        /// </summary>
        ///
        /// <returns>Task of RestConfigurationDescription</returns>
        public async System.Threading.Tasks.Task<RestConfigurationDescription> GetConfigurationDescriptionsUsingGET2Async(string accountid = null, string startswith = null, string endswith = null, string locale = null)
        {
             // Unwraps Data after awaiting; a null body yields null.
             ApiResponse<RestConfigurationDescription> localVarResponse = await GetConfigurationDescriptionsUsingGET2AsyncWithHttpInfo(accountid, startswith, endswith, locale);
             return localVarResponse.Data;

        }

        /// <summary>
        /// returns configuration descriptions GET /configuration/descriptions 
        /// </summary>
        ///
        /// <returns>Task of ApiResponse (RestConfigurationDescription)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<RestConfigurationDescription>> GetConfigurationDescriptionsUsingGET2AsyncWithHttpInfo(string accountid = null, string startswith = null, string endswith = null, string locale = null)
        {

            var path_ = "/rest/v8/configuration/descriptions";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            // The filter parameters match the blocking variant one for one.
            if (startswith != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "startswith", startswith)); // query parameter
            if (endswith != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "endswith", endswith)); // query parameter
            if (locale != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "locale", locale)); // query parameter

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await this.Configuration.ApiClient.CallApiAsync(path_, 
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The same operation name as the blocking variant keeps error messages consistent.
                Exception exception = ExceptionFactory("GetConfigurationDescriptionsUsingGET2", response);
                if (exception != null) throw exception;
            }

            // Deserialization happens only after the factory accepts the response.
            return new ApiResponse<RestConfigurationDescription>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (RestConfigurationDescription) this.Configuration.ApiClient.Deserialize(response, typeof(RestConfigurationDescription)));            
        }

        /// <summary>
        /// returns configuration entries GET /configuration 
        /// </summary>
        ///
        /// <param name="startswith">return entries starting with  (optional)</param>
        /// <param name="endswith">return entries ending with  (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        ///
        /// <returns>RestConfigEntry</returns>

        public RestConfigEntry GetConfigurationUsingGET2(string accountid = null, List<string> startswith = null, List<string> endswith = null, bool? effective = null, string locale = null)
        {
             // Returns only Data, which is a single RestConfigEntry and not a list.
             ApiResponse<RestConfigEntry> localVarResponse = GetConfigurationUsingGET2WithHttpInfo(accountid, startswith, endswith, effective, locale);
             return localVarResponse.Data;
        }

        /// <summary>
        /// returns configuration entries GET /configuration 
        /// </summary>
        ///
        /// <param name="startswith">return entries starting with  (optional)</param>
        /// <param name="endswith">return entries ending with  (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        ///
        /// <returns>ApiResponse of RestConfigEntry</returns>
        public ApiResponse< RestConfigEntry > GetConfigurationUsingGET2WithHttpInfo(string accountid = null, List<string> startswith = null, List<string> endswith = null, bool? effective = null, string locale = null)
        {

            // This shares the path with add and delete; GET selects the read operation.
            var path_ = "/rest/v8/configuration";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            // The prefix filters are lists in the "multi" format here, unlike the descriptions
            // call, which takes one string.
            if (startswith != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("multi", "startswith", startswith)); // query parameter
            if (endswith != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("multi", "endswith", endswith)); // query parameter
            // effective is sent only when set; the documentation marks it as requiring
            // administrator rights on the server.
            if (effective != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "effective", effective)); // query parameter
            if (locale != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "locale", locale)); // query parameter

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) this.Configuration.ApiClient.CallApi(path_, 
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The factory is consulted before the body is deserialized.
                Exception exception = ExceptionFactory("GetConfigurationUsingGET2", response);
                if (exception != null) throw exception;
            }

            // The body is deserialized as a single RestConfigEntry.
            return new ApiResponse<RestConfigEntry>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (RestConfigEntry) this.Configuration.ApiClient.Deserialize(response, typeof(RestConfigEntry)));            
        }
        /// <summary>
        /// returns configuration entries GET /configuration 
        /// </summary>
        ///
        /// <param name="startswith">return entries starting with  (optional)</param>
        /// <param name="endswith">return entries ending with  (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        ///
        /// <returns>Task of RestConfigEntry</returns>
        public async System.Threading.Tasks.Task<RestConfigEntry> GetConfigurationUsingGET2Async(string accountid = null, List<string> startswith = null, List<string> endswith = null, bool? effective = null, string locale = null)
        {
             // Unwraps Data after the await; a null body gives null.
             ApiResponse<RestConfigEntry> localVarResponse = await GetConfigurationUsingGET2AsyncWithHttpInfo(accountid, startswith, endswith, effective, locale);
             return localVarResponse.Data;

        }

        /// <summary>
        /// returns configuration entries GET /configuration 
        /// </summary>
        ///
        /// <param name="startswith">return entries starting with  (optional)</param>
        /// <param name="endswith">return entries ending with  (optional)</param>
        /// <param name="effective">if flag is set returns effective configuration including inherited entries (<font color=red>Required: Administrator</font>) (optional)</param>
        ///
        /// <returns>Task of ApiResponse (RestConfigEntry)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<RestConfigEntry>> GetConfigurationUsingGET2AsyncWithHttpInfo(string accountid = null, List<string> startswith = null, List<string> endswith = null, bool? effective = null, string locale = null)
        {

            var path_ = "/rest/v8/configuration";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            // The list filters use "multi" as in the blocking variant.
            if (startswith != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("multi", "startswith", startswith)); // query parameter
            if (endswith != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("multi", "endswith", endswith)); // query parameter
            if (effective != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "effective", effective)); // query parameter
            if (locale != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "locale", locale)); // query parameter

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await this.Configuration.ApiClient.CallApiAsync(path_, 
                Method.GET, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The operation name matches the blocking variant.
                Exception exception = ExceptionFactory("GetConfigurationUsingGET2", response);
                if (exception != null) throw exception;
            }

            // This deserializes to a single RestConfigEntry, as the blocking variant does.
            return new ApiResponse<RestConfigEntry>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                (RestConfigEntry) this.Configuration.ApiClient.Deserialize(response, typeof(RestConfigEntry)));            
        }

        /// <summary>
        /// Imports new set of configuration entries to the system. POST /configuration/import 
        /// </summary> 
        /// <value>XML or Java Properties file with configuration entries</value>
        /// <param name="file">XML or Java Properties file with configuration entries</param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        public void ImportConfigurationUsingPOST1(byte[] file, string accountid = null)
        {
             // Blocking import; the result is discarded, and errors surface as exceptions.
             ImportConfigurationUsingPOST1WithHttpInfo(file, accountid);
        }

        /// <summary>
        /// Imports new set of configuration entries to the system. POST /configuration/import 
        /// </summary> 
        /// <value>XML or Java Properties file with configuration entries</value>
        /// <param name="file">XML or Java Properties file with configuration entries</param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> ImportConfigurationUsingPOST1WithHttpInfo(byte[] file, string accountid = null)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'file' when calling ConfigurationApi->ImportConfigurationUsingPOST1");

            // The file is sent as a multipart part, not in the body, so postBody stays null.
            var path_ = "/rest/v8/configuration/import";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
                "multipart/form-data"            };
            // Multipart is the only content type offered, which the file part requires.
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            // The part name "file" is the form field the server reads; the file content is the
            // given bytes. An empty array passes the null check and is still sent.
            if (file != null) fileParams.Add("file", this.Configuration.ApiClient.ParameterToFile("file", file));

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) this.Configuration.ApiClient.CallApi(path_, 
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            // The cast turns the HttpStatusCode enum into its number, for example 200.
            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // Any exception the factory returns is thrown before the result is built.
                Exception exception = ExceptionFactory("ImportConfigurationUsingPOST1", response);
                if (exception != null) throw exception;
            }

            // Data is null; the import reports only through the status and headers.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// Imports new set of configuration entries to the system. POST /configuration/import 
        /// </summary> 
        /// <value>XML or Java Properties file with configuration entries</value>
        /// <param name="file">XML or Java Properties file with configuration entries</param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ImportConfigurationUsingPOST1Async(byte[] file, string accountid = null)
        {
             // Awaits the import so failures reach the caller.
             await ImportConfigurationUsingPOST1AsyncWithHttpInfo(file, accountid);
        }

        /// <summary>
        /// Imports new set of configuration entries to the system. POST /configuration/import 
        /// </summary> 
        /// <value>XML or Java Properties file with configuration entries</value>
        /// <param name="file">XML or Java Properties file with configuration entries</param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> ImportConfigurationUsingPOST1AsyncWithHttpInfo(byte[] file, string accountid = null)
        {
            // verify the required parameter 'file' is set
            if (file == null)
                throw new ApiException(400, "Missing required parameter 'file' when calling ConfigurationApi->ImportConfigurationUsingPOST1");

            var path_ = "/rest/v8/configuration/import";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
                "multipart/form-data"            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            // The form field name is "file", as in the blocking variant.
            if (file != null) fileParams.Add("file", this.Configuration.ApiClient.ParameterToFile("file", file));

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await this.Configuration.ApiClient.CallApiAsync(path_, 
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The operation name matches the blocking variant.
                Exception exception = ExceptionFactory("ImportConfigurationUsingPOST1", response);
                if (exception != null) throw exception;
            }

            // Data is null, as in the blocking variant.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// set binary configuration POST /configuration/binary/{configid} 
        /// </summary> 
        /// <value>binary configuration id</value>
        /// <param name="configid">binary configuration id</param> <param name="confdataBin">compressed binary configuration file</param> <param name="accountid">account id (optional)</param> <param name="locale">locale (optional)</param> <param name="confdataPassword">password (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        public void SetBinaryConfigurationUsingPOST1(byte[] confdataBin, string configid, string accountid = null, string locale = null, string confdataPassword = null)
        {
             // The bytes come first in the parameter list and configid second, unlike the GET
             // variant, where configid leads.
             SetBinaryConfigurationUsingPOST1WithHttpInfo(confdataBin, configid, accountid, locale, confdataPassword);
        }

        /// <summary>
        /// set binary configuration POST /configuration/binary/{configid} 
        /// </summary> 
        /// <value>binary configuration id</value>
        /// <param name="configid">binary configuration id</param> <param name="confdataBin">compressed binary configuration file</param> <param name="accountid">account id (optional)</param> <param name="locale">locale (optional)</param> <param name="confdataPassword">password (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> SetBinaryConfigurationUsingPOST1WithHttpInfo(byte[] confdataBin, string configid, string accountid = null, string locale = null, string confdataPassword = null)
        {
            // verify the required parameter 'confdataBin' is set
            if (confdataBin == null)
                throw new ApiException(400, "Missing required parameter 'confdataBin' when calling ConfigurationApi->SetBinaryConfigurationUsingPOST1");
            // verify the required parameter 'configid' is set
            if (configid == null)
                throw new ApiException(400, "Missing required parameter 'configid' when calling ConfigurationApi->SetBinaryConfigurationUsingPOST1");

            // This shares the path template with the binary GET; POST selects the upload.
            var path_ = "/rest/v8/configuration/binary/{configid}";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
                "multipart/form-data"            };
            // Multipart carries the binary as a file part.
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // This test always passes, since a null configid is rejected above.
            if (configid != null) pathParams.Add("configid", this.Configuration.ApiClient.ParameterToString(configid)); // path parameter
            
            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            if (locale != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "locale", locale)); // query parameter
            // The password maps to the wire name "confdata_password" and is sent only when given.
            if (confdataPassword != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "confdata_password", confdataPassword)); // query parameter
            // The part name "confdata_bin" is the field the server reads for the compressed file.
            if (confdataBin != null) fileParams.Add("confdata_bin", this.Configuration.ApiClient.ParameterToFile("confdata_bin", confdataBin));

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) this.Configuration.ApiClient.CallApi(path_, 
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory aborts before the result is built.
                Exception exception = ExceptionFactory("SetBinaryConfigurationUsingPOST1", response);
                if (exception != null) throw exception;
            }

            // Data is null; success is shown by the status alone.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// set binary configuration POST /configuration/binary/{configid} 
        /// </summary> 
        /// <value>binary configuration id</value>
        /// <param name="configid">binary configuration id</param> <param name="confdataBin">compressed binary configuration file</param> <param name="accountid">account id (optional)</param> <param name="locale">locale (optional)</param> <param name="confdataPassword">password (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SetBinaryConfigurationUsingPOST1Async(byte[] confdataBin, string configid, string accountid = null, string locale = null, string confdataPassword = null)
        {
             // Awaited so upload failures propagate.
             await SetBinaryConfigurationUsingPOST1AsyncWithHttpInfo(confdataBin, configid, accountid, locale, confdataPassword);
        }

        /// <summary>
        /// set binary configuration POST /configuration/binary/{configid} 
        /// </summary> 
        /// <value>binary configuration id</value>
        /// <param name="configid">binary configuration id</param> <param name="confdataBin">compressed binary configuration file</param> <param name="accountid">account id (optional)</param> <param name="locale">locale (optional)</param> <param name="confdataPassword">password (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> SetBinaryConfigurationUsingPOST1AsyncWithHttpInfo(byte[] confdataBin, string configid, string accountid = null, string locale = null, string confdataPassword = null)
        {
            // verify the required parameter 'confdataBin' is set
            if (confdataBin == null)
                throw new ApiException(400, "Missing required parameter 'confdataBin' when calling ConfigurationApi->SetBinaryConfigurationUsingPOST1");
            // verify the required parameter 'configid' is set
            if (configid == null)
                throw new ApiException(400, "Missing required parameter 'configid' when calling ConfigurationApi->SetBinaryConfigurationUsingPOST1");

            var path_ = "/rest/v8/configuration/binary/{configid}";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
                "multipart/form-data"            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // The path key matches the {configid} placeholder.
            if (configid != null) pathParams.Add("configid", this.Configuration.ApiClient.ParameterToString(configid)); // path parameter
            
            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter
            if (locale != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "locale", locale)); // query parameter
            // The wire names "confdata_password" and "confdata_bin" match the blocking variant.
            if (confdataPassword != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "confdata_password", confdataPassword)); // query parameter
            if (confdataBin != null) fileParams.Add("confdata_bin", this.Configuration.ApiClient.ParameterToFile("confdata_bin", confdataBin));

            // http body (model) parameter
            postBody = null;

            // make the HTTP request
            IRestResponse response = (IRestResponse) await this.Configuration.ApiClient.CallApiAsync(path_, 
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The operation name matches the blocking variant.
                Exception exception = ExceptionFactory("SetBinaryConfigurationUsingPOST1", response);
                if (exception != null) throw exception;
            }

            // Data is null, as in the blocking variant.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// appends configuration entries to the specified account, if account is not specified uses the current account POST /configuration 
        /// </summary> 
        /// <value>config list to merge with existing entries</value>
        /// <param name="body"></param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        public void SetConfigurationUsingPOST2(List<RestConfigEntry> body, string accountid = null)
        {
             // Merges the entries into the account; without accountid, the summary says the
             // current account is used.
             SetConfigurationUsingPOST2WithHttpInfo(body, accountid);
        }

        /// <summary>
        /// appends configuration entries to the specified account, if account is not specified uses the current account POST /configuration 
        /// </summary> 
        /// <value>config list to merge with existing entries</value>
        /// <param name="body"></param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> SetConfigurationUsingPOST2WithHttpInfo(List<RestConfigEntry> body, string accountid = null)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling ConfigurationApi->SetConfigurationUsingPOST2");

            // This is the same path as delete and read; POST selects the merge.
            var path_ = "/rest/v8/configuration";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
                "application/xml", "application/json"            };
            // The serialized body has to match the chosen Content-Type, or the server cannot parse
            // the entries.
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter

            // http body (model) parameter
            if (body != null && body.GetType() != typeof(byte[]))
            {
                // The entry list is serialized into the request body; an empty list passes the
                // null check and is still sent.
                postBody = this.Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                postBody = body; // byte array
            }

            // make the HTTP request
            IRestResponse response = (IRestResponse) this.Configuration.ApiClient.CallApi(path_, 
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The factory decides whether the response is an error before any result is built.
                Exception exception = ExceptionFactory("SetConfigurationUsingPOST2", response);
                if (exception != null) throw exception;
            }

            // Data is null; the merge reports through the status and headers.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

        /// <summary>
        /// appends configuration entries to the specified account, if account is not specified uses the current account POST /configuration 
        /// </summary> 
        /// <value>config list to merge with existing entries</value>
        /// <param name="body"></param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SetConfigurationUsingPOST2Async(List<RestConfigEntry> body, string accountid = null)
        {
             // Awaited so exceptions from the merge reach the caller.
             await SetConfigurationUsingPOST2AsyncWithHttpInfo(body, accountid);
        }

        /// <summary>
        /// appends configuration entries to the specified account, if account is not specified uses the current account POST /configuration 
        /// </summary> 
        /// <value>config list to merge with existing entries</value>
        /// <param name="body"></param> <param name="accountid">account id (optional)</param> <exception cref="SignDocRest8.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> SetConfigurationUsingPOST2AsyncWithHttpInfo(List<RestConfigEntry> body, string accountid = null)
        {
            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400, "Missing required parameter 'body' when calling ConfigurationApi->SetConfigurationUsingPOST2");

            var path_ = "/rest/v8/configuration";

            var pathParams = new Dictionary<String, String>();
            var queryParams = new List<KeyValuePair<String, String>>();
            var headerParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var formParams = new Dictionary<String, String>();
            var fileParams = new Dictionary<String, FileParameter>();
            Object postBody = null;

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] {
                "application/xml", "application/json"            };
            String httpContentType = this.Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] {
                "application/xml", "application/json"            };
            String httpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                headerParams.Add("Accept", httpHeaderAccept);

            // query params
            if (accountid != null) queryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "accountid", accountid)); // query parameter

            // http body (model) parameter
            if (body != null && body.GetType() != typeof(byte[]))
            {
                // Serialized the same way as the blocking variant.
                postBody = this.Configuration.ApiClient.Serialize(body); // http body (model) parameter
            }
            else
            {
                postBody = body; // byte array
            }

            // make the HTTP request
            IRestResponse response = (IRestResponse) await this.Configuration.ApiClient.CallApiAsync(path_, 
                Method.POST, queryParams, postBody, headerParams, formParams, fileParams,
                pathParams, httpContentType);

            int statusCode = (int) response.StatusCode;

            if (ExceptionFactory != null)
            {
                // The operation name matches the blocking variant.
                Exception exception = ExceptionFactory("SetConfigurationUsingPOST2", response);
                if (exception != null) throw exception;
            }

            // Data is null, as in the blocking variant.
            return new ApiResponse<Object>(statusCode,
                response.Headers.ToDictionary(x => x.Name, x => string.Join(",", x.Value)),
                null);            
        }

    }
}
