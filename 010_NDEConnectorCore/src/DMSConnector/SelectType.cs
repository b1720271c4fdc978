/*
 * Interop enum of selection options, numbered 0 to 2 in declaration order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [Guid("44F0ABD7-A58F-4845-A216-6F7AE88A9E98")]
    [TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.SelectType")]
    public enum SelectType
    {
        SELECT_DEFAULT,
        SELECT_SINGLE_FILE,
        SELECT_NO_CONVERT
    }
}
