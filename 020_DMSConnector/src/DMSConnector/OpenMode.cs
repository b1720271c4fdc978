/*
 * Lists open modes, none, read-write or read-only, with explicit fixed numbers.
 */
namespace DMSConnector
{
    public enum OpenMode
    {
        OPEN_NONE = 0, 
        OPEN_READWRITE = 1,
        OPEN_READONLY = 2
    }
}
