/*
 * Interop enum for how a document is open: OPEN_NONE is 0, read-write 1, read-only 2.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [Guid("9AED632E-E22C-4C60-A727-702A6B815AC0")]
    [TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.OpenMode")]
    public enum OpenMode
    {
        OPEN_NONE,
        OPEN_READWRITE,
        OPEN_READONLY
    }
}
