/*
 * Interop enum of callback kinds with explicit values 0 to 6. The Guid and TypeIdentifier
 * attributes let it match the same type across assemblies.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [Guid("4156538E-D4FC-4CB8-AFB4-7CF4D656675B")]
    [TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.CallbackType")]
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
