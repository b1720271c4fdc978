// Stand-in for the retry library Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling:
// the Data and Configuration namespaces that Galtarix.Licensing names in its using directives.
namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling.Data
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling.Configuration
{
    internal static class NamespaceMarker
    {
    }
}
