/*
 * Declares two enums, each tagged with a fixed GUID for COM interop, naming document open modes
 * and file selection behaviours.
 */
namespace DMSConnector
{
    [System.Runtime.InteropServices.GuidAttribute("9AED632E-E22C-4C60-A727-702A6B815AC0")]
    public enum OpenMode
    {
        OPEN_NONE,
        OPEN_READWRITE,
        OPEN_READONLY
    }

    [System.Runtime.InteropServices.GuidAttribute("44F0ABD7-A58F-4845-A216-6F7AE88A9E98")]
    public enum SelectType
    {
        SELECT_DEFAULT,
        SELECT_SINGLE_FILE,
        SELECT_NO_CONVERT
    }
};
