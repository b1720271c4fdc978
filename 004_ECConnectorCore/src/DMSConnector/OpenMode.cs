/*
 * Names how a document is opened for COM interop: not at all, read-write, or read-only.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace DMSConnector
{
    [Guid("9AED632E-E22C-4C60-A727-702A6B815AC0"), TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.OpenMode")]
    public enum OpenMode
    {
        OPEN_NONE = 0,
        OPEN_READWRITE = 1,
        OPEN_READONLY = 2
    }
}
