/*
 * Embedded COM interop enum choosing how DocSelectFiles picks files, valued 0 to 2 in declaration
 * order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DMSConnector;

namespace DMSConnector
{
	[Guid("44F0ABD7-A58F-4845-A216-6F7AE88A9E98"), TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.SelectType")]
	public enum SelectType
	{
		SELECT_DEFAULT,
		SELECT_SINGLE_FILE,
		SELECT_NO_CONVERT
	}
}
