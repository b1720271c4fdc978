/*
 * Lists the callback kinds for COM interop; the values 0 to 6 must stay as they are to match the
 * imported type definition shared across the boundary.
 */
namespace DMSConnector
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [Guid("4156538E-D4FC-4CB8-AFB4-7CF4D656675B"), TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.CallbackType")]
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
