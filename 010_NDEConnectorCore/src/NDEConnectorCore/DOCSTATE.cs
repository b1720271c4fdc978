/*
 * Bit flags for document state; DEFAULT, 0, means no flag.
 */
using System;

namespace NDEConnectorCore
{
    [Flags]
    public enum DOCSTATE
    {
        DEFAULT = 0,
        FROMDMS = 1,
        MODIFIED = 2,
        CLOSED = 4,
        CHECKEDIN = 8,
        DONT_CHECKIN = 16
    }
}
