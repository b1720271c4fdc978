/*
 * Embedded COM interop enum of reasons a document is closed; ConnectorWrapper.DocClose passes it
 * on as int 0 or 1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DMSConnector;

namespace DMSConnector
{
	[Guid("679727AD-4DAC-42E0-8F96-4975B61F008B"), TypeIdentifier("E1001BDB-3037-4CFD-A86B-21E29D151335", "DMSConnector.CloseReason")]
	public enum CloseReason
	{
		CLOSE_NORMAL,
		CLOSE_CANNOTOPEN
	}
}
