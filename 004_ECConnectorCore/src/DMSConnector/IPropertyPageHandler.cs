/*
 * Declares the COM interface through which a host drives a property page, passing window handles
 * as plain ints.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ECConnectorCore;

namespace DMSConnector
{
    [Guid("0E5B91BB-5816-4843-9446-01B90F80837C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier()]
    [ComImport()]
    public interface IPropertyPageHandler
    {
        

        /// <summary>
        /// Create returns its HRESULT directly instead of having failures turned into exceptions.
        /// </summary>
        [PreserveSig]
        int /*HRESULT*/ Create([In] int /*HWND*/ parenthWnd);

        void CheckData([In] int /*HWND*/ hWnd);
        void UpdateData([In] int /*HWND*/ hWnd);
        void ShowHelp([In] int /*HWND*/ hWnd);
    }
}
