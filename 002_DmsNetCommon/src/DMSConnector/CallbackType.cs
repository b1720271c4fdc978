/*
 * Numbers the callback kinds a connector handles; the open, save, insert, extract and attach kinds
 * share their ItemId values.
 */
using System;
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [Guid("4156538E-D4FC-4CB8-AFB4-7CF4D656675B")]
    public enum CallbackType
    {
        CALLBACK_SEPARATOR = 0,
        CALLBACK_OPEN = 1,
        CALLBACK_SAVE = 2,
        CALLBACK_MENUITEM = 3,
        CALLBACK_INSERTFROM = 4,
        CALLBACK_EXTRACTTO = 5,
        CALLBACK_ATTACHFROM = 6,
    };
}
