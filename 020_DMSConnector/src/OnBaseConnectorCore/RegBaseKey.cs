/*
 * Holds one settable string key; the auto-property accepts any value, including null.
 */
namespace OnBaseConnectorCore
{
    public class RegBaseKey
    {
        public string Key { get; set; }
    }
}
