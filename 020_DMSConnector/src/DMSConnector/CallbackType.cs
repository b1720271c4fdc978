/*
 * Defines fixed numeric callback kinds: separator, open, save, menu item, insert, extract and
 * attach.
 */
namespace DMSConnector
{
    public enum CallbackType
    {
        CALLBACK_SEPARATOR = 0,
        CALLBACK_OPEN = 1,
        CALLBACK_SAVE = 2,
        CALLBACK_MENUITEM = 3,
        CALLBACK_INSERTFROM = 4,
        CALLBACK_EXTRACTTO = 5,
        CALLBACK_ATTACHFROM = 6
    }
}
