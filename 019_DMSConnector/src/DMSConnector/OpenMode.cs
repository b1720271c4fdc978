/*
 * Embedded COM interop enum of document open modes, valued 0 to 2 in declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DMSConnector;

namespace DMSConnector
{
	[Guid("9AED632E-E22C-4C60-A727-702A6B815AC0"), TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.OpenMode")]
	public enum OpenMode
	{
		OPEN_NONE,
		OPEN_READWRITE,
		OPEN_READONLY
	}
}
