/*
 * Embedded COM interop enum naming menu callback kinds; ConnectorWrapper casts raw ints to it, so
 * member order fixes each value, 0 through 6.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DMSConnector;

namespace DMSConnector
{
	[Guid("4156538E-D4FC-4CB8-AFB4-7CF4D656675B"), TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.CallbackType")]
	public enum CallbackType
	{
		CALLBACK_SEPARATOR,
		CALLBACK_OPEN,
		CALLBACK_SAVE,
		CALLBACK_MENUITEM,
		CALLBACK_INSERTFROM,
		CALLBACK_EXTRACTTO,
		CALLBACK_ATTACHFROM
	}
}
