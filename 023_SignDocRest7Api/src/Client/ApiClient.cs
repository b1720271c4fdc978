using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;

// The client layer of the REST clients: the same file builds SignDocRest7.Client and, linked with
// SIGNDOCREST8 defined, SignDocRest8.Client.
#if SIGNDOCREST8
namespace SignDocRest8.Client
#else
namespace SignDocRest7.Client
#endif
{
    /// <summary>
    /// What every API class shares: its configuration, base path and exception factory.
    /// </summary>
    public interface IApiAccessor
    {
        Configuration Configuration { get; set; }

        String GetBasePath();

        ExceptionFactory ExceptionFactory { get; set; }
    }

    /// <summary>
    /// Turns a response into the exception to throw, or null when the response is accepted.
    /// </summary>
    public delegate Exception ExceptionFactory(string methodName, IRestResponse response);

    public class ApiResponse<T>
    {
        public int StatusCode { get; private set; }

        public IDictionary<string, string> Headers { get; private set; }

        public T Data { get; private set; }

        public ApiResponse(int statusCode, IDictionary<string, string> headers, T data)
        {
            this.StatusCode = statusCode;
            this.Headers = headers;
            this.Data = data;
        }
    }

    public class ApiException : Exception
    {
        /// <summary>
        /// The HTTP status code, or 0 when no answer came.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// The body the server answered with (or the transport error message).
        /// </summary>
        public string ErrorContent { get; private set; }

        public ApiException(int errorCode, string message, string errorContent = null) : base(message)
        {
            this.ErrorCode = errorCode;
            this.ErrorContent = errorContent;
        }
    }

    public class Configuration
    {
        /// <summary>
        /// The configuration that API objects built without one share.
        /// </summary>
        public static Configuration Default { get; set; } = new Configuration();

        /// <summary>
        /// An HTTP status of 400 or more, or no answer at all, becomes an ApiException.
        /// </summary>
        public static readonly ExceptionFactory DefaultExceptionFactory = (methodName, response) =>
        {
            int status = (int)response.StatusCode;
            if (status >= 400)
                return new ApiException(status, string.Format("Error calling {0}: {1}", methodName, response.Content), response.Content);
            if (status == 0)
                return new ApiException(status, string.Format("Error calling {0}: {1}", methodName, response.ErrorMessage), response.ErrorMessage);
            return null;
        };

        private string _basePath = "http://localhost";

        public Configuration()
        {
            ApiClient = new ApiClient(_basePath);
        }

        public ApiClient ApiClient { get; set; }

        /// <summary>
        /// Setting it makes a new ApiClient for that URL; a value that is no URL throws.
        /// </summary>
        public string BasePath
        {
            get { return _basePath; }
            set
            {
                ApiClient = new ApiClient(value);
                _basePath = value;
            }
        }

        public IDictionary<string, string> DefaultHeader { get; set; } = new Dictionary<string, string>();

        public void AddDefaultHeader(string key, string value)
        {
            DefaultHeader[key] = value;
        }

        public string Username { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// Sends the requests that the API classes build, through RestSharp, and converts JSON.
    /// </summary>
    public class ApiClient
    {
        public RestClient RestClient { get; set; }

        public ApiClient(string basePath)
        {
            RestClient = new RestClient(basePath);
        }

        private RestRequest PrepareRequest(string path, Method method, List<KeyValuePair<string, string>> queryParams, object postBody,
            Dictionary<string, string> headerParams, Dictionary<string, string> formParams, Dictionary<string, FileParameter> fileParams,
            Dictionary<string, string> pathParams, string contentType)
        {
            var request = new RestRequest(path, method);
            foreach (var param in pathParams)
                request.AddUrlSegment(param.Key, param.Value);
            foreach (var param in headerParams)
                request.AddHeader(param.Key, param.Value);
            foreach (var param in queryParams)
                request.AddQueryParameter(param.Key, param.Value);
            foreach (var param in formParams)
                request.AddParameter(param.Key, param.Value);
            foreach (var param in fileParams)
                request.AddFile(param.Value.Name, param.Value.Writer, param.Value.FileName, param.Value.ContentLength, param.Value.ContentType);
            if (postBody != null)
                request.AddParameter(contentType, postBody, ParameterType.RequestBody);
            return request;
        }

        public object CallApi(string path, Method method, List<KeyValuePair<string, string>> queryParams, object postBody,
            Dictionary<string, string> headerParams, Dictionary<string, string> formParams, Dictionary<string, FileParameter> fileParams,
            Dictionary<string, string> pathParams, string contentType)
        {
            return RestClient.Execute(PrepareRequest(path, method, queryParams, postBody, headerParams, formParams, fileParams, pathParams, contentType));
        }

        public async Task<object> CallApiAsync(string path, Method method, List<KeyValuePair<string, string>> queryParams, object postBody,
            Dictionary<string, string> headerParams, Dictionary<string, string> formParams, Dictionary<string, FileParameter> fileParams,
            Dictionary<string, string> pathParams, string contentType)
        {
            return await RestClient.ExecuteAsync(PrepareRequest(path, method, queryParams, postBody, headerParams, formParams, fileParams, pathParams, contentType), default(System.Threading.CancellationToken));
        }

        public object Deserialize(IRestResponse response, Type type)
        {
            if (type == typeof(string))
                return response.Content;
            return JsonConvert.DeserializeObject(response.Content, type);
        }

        public string Serialize(object obj)
        {
            return obj != null ? JsonConvert.SerializeObject(obj) : null;
        }

        /// <summary>
        /// Dates as ISO 8601, lists joined by commas, anything else by Convert.ToString.
        /// </summary>
        public string ParameterToString(object obj)
        {
            if (obj is DateTime date)
                return date.ToString("o");
            if (obj is IEnumerable list && !(obj is string))
                return string.Join(",", list.Cast<object>());
            return Convert.ToString(obj);
        }

        /// <summary>
        /// "multi" sends one pair for each item of a list, every other format a single pair.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ParameterToKeyValuePairs(string collectionFormat, string name, object value)
        {
            if (collectionFormat == "multi" && value is IEnumerable list && !(value is string))
                return list.Cast<object>().Select(item => new KeyValuePair<string, string>(name, ParameterToString(item))).ToList();
            return new[] { new KeyValuePair<string, string>(name, ParameterToString(value)) };
        }

        public FileParameter ParameterToFile(string name, byte[] data)
        {
            return FileParameter.Create(name, data, name);
        }

        public string SelectHeaderContentType(string[] contentTypes)
        {
            if (contentTypes.Length == 0 || contentTypes.Contains("application/json", StringComparer.OrdinalIgnoreCase))
                return "application/json";
            return contentTypes[0];
        }

        public string SelectHeaderAccept(string[] accepts)
        {
            if (accepts.Length == 0)
                return null;
            if (accepts.Contains("application/json", StringComparer.OrdinalIgnoreCase))
                return "application/json";
            return string.Join(",", accepts);
        }
    }
}
