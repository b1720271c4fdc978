/*
 * Holds the relative resource paths of the REST API. The {0} and {1} placeholders are filled with
 * string.Format and the result is appended after the customer segment of the session's REST
 * address.
 */
namespace tordeVan
{
    /// <summary>
    /// The endpoint layout of the weldaVo Work REST API v2, below a customer's end point
    /// (".../api/v2/customers/{customer}/"): {0} is the library, {1} the document or folder id.
    /// </summary>
    public class schema_v2 : ischema
    {
        public string me { get { return "users/me"; } }
        public string doc { get { return "libraries/{0}/documents/{1}"; } }
        public string folder { get { return "libraries/{0}/folders/{1}"; } }
        /// <summary>
        /// The composite paths are built by appending to doc, so they take the same two
        /// placeholders. For example, string.Format(doc_download, "LIB", "123") gives
        /// "libraries/LIB/documents/123/download".
        /// </summary>
        public string doc_checkout { get { return doc + "/checkout"; } }
        public string doc_operations { get { return "libraries/{0}/documents/operations"; } }
        public string doc_lock { get { return doc + "/lock"; } }
        public string doc_versions { get { return doc + "/versions"; } }
        public string doc_latest_version { get { return doc + "/versions/latest"; } }
        public string doc_download { get { return doc + "/download"; } }
        public string doc_file { get { return doc + "/file"; } }
        public string doc_security { get { return doc + "/security"; } }
        public string doc_path { get { return doc + "/path"; } }
        public string doc_context { get { return doc + "/context"; } }
        public string doc_set_related { get { return doc + "/related-documents"; } }
        public string folder_operations { get { return "libraries/{0}/folders/operations"; } }
        public string folder_security { get { return folder + "/security"; } }
        public string folder_doc { get { return folder + "/documents"; } }
        public string system_config { get { return "config"; } }
        public string system_types { get { return "libraries/{0}/types"; } }
        /// <summary>
        /// Here {1} is the limit value, not a document or folder id.
        /// </summary>
        public string system_types_with_limit { get { return "libraries/{0}/types?limit={1}"; } }
    }
}
