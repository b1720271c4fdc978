/*
 * Selection options shared through COM interop; the numeric values 0 to 2 must match the imported
 * type definition.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace DMSConnector
{
    [Guid("44F0ABD7-A58F-4845-A216-6F7AE88A9E98"), TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.SelectType")]
    public enum SelectType
    {
        SELECT_DEFAULT = 0,
        SELECT_SINGLE_FILE = 1,
        SELECT_NO_CONVERT = 2
    }
}
