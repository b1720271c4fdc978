/*
 * Declares three processor type values.
 */
namespace obraVan.Installer
{
    public enum PROCESSOR_TYPE
    {
        /// <summary>
        /// Value zero, so an unset PROCESSOR_TYPE defaults to UNKNOWN.
        /// </summary>
        UNKNOWN,
        x32,
        x64
    }
}
