// The platform namespace that TenantLicenseData names; it holds nothing that this library calls.
namespace Galtarix.Platform
{
}
