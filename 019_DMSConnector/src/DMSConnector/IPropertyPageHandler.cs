/*
 * COM interface, derived from IUnknown, for a settings property page; window handles travel as
 * int, and ConnectorWrapper implements it by forwarding to its inner connector.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DMSConnector;

namespace DMSConnector
{
	[ComImport]
	[Guid("0E5B91BB-5816-4843-9446-01B90F80837C"), TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPropertyPageHandler
	{
		int Create([In] int parenthWnd);

		void CheckData([In] int hWnd);

		void UpdateData([In] int hWnd);

		void ShowHelp([In] int hWnd);
	}
}
