/*
 * Holds a process-wide configuration override: once SetConfiguration stores one, GetConfiguration
 * returns it; otherwise each call builds a new TotalAgilityConfiguration, and IsSet tells the two
 * cases apart.
 */
namespace Galtarix.Licensing
{
    internal class ConfigurationHolder
    {
        private static IServerConfiguration _agilityInformation;

        public static IServerConfiguration GetConfiguration()
        {
            if (_agilityInformation != null)
                return _agilityInformation;

            return new TotalAgilityConfiguration();
        }

        public static void SetConfiguration(IServerConfiguration agilityInformation)
        {
            _agilityInformation = agilityInformation;
        }

        public static bool IsSet()
        {
            return _agilityInformation != null;
        }
    }
}
