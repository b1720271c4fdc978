using SignDocRest8.Client;

namespace SignDocRest8.Api
{
    /// <summary>
    /// The configuration operations; ConfigurationApi holds them and no code calls them through
    /// this interface.
    /// </summary>
    public interface IConfigurationApi : IApiAccessor
    {
    }
}
