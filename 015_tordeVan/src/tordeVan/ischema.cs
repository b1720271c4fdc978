/*
 * Declares a contract of twenty get-only string properties, grouped by prefix into document,
 * folder and system entries plus one named me, so that callers read each value through the
 * interface and any implementation can supply a different set.
 */
namespace tordeVan
{
    public interface ischema
    {
        string me { get; }
        string doc { get; }
        string folder { get; }
        string doc_checkout { get; }
        string doc_operations { get; }
        string doc_lock { get; }
        string doc_versions { get; }
        string doc_latest_version { get; }
        string doc_download { get; }
        string doc_file { get; }
        string doc_security { get; }
        string doc_path { get; }
        string doc_context { get; }
        string doc_set_related { get; }
        string folder_operations { get; }
        string folder_security { get; }
        string folder_doc { get; }
        string system_config { get; }
        string system_types { get; }
        string system_types_with_limit { get; }
    }
}
