/*
 * Lists selection options, default, single file or no convert, with fixed numbers.
 */
namespace DMSConnector
{
    public enum SelectType
    {
        SELECT_DEFAULT = 0,
        SELECT_SINGLE_FILE = 1,
        SELECT_NO_CONVERT = 2
    }

}
