/*
 * Interop enum of two close reasons, numbered 0 and 1 in declaration order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [Guid("679727AD-4DAC-42E0-8F96-4975B61F008B")]
    [TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.CloseReason")]
    public enum CloseReason
    {
        CLOSE_NORMAL,
        CLOSE_CANNOTOPEN
    }
}
