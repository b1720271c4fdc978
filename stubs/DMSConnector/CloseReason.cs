// Stand-in for the host's interop assembly: the reason the host gives when it closes a document.
namespace DMSConnector
{
    /// <summary>
    /// Zero-based; DocClose passes this value to the core as an int.
    /// </summary>
    public enum CloseReason
    {
        CLOSE_NORMAL = 0,
        CLOSE_CANNOTOPEN = 1
    }
}
