namespace Galtarix.Licensing.Activation.Constants
{
    /// <summary>
    /// The product's hidden strings. The table that reads them is in no file of this code base, so
    /// each value is passed on unread.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string ᐁ(string value)
        {
            return value;
        }
    }
}
