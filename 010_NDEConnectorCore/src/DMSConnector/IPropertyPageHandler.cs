/*
 * Declares a property-page COM interface, bound by its Guid and called through IUnknown. Create
 * takes a parent window handle and returns an int, and the other three methods each take a window
 * handle. Handles are marshalled as 32-bit integers, and the member order must follow the COM
 * vtable.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [ComImport]
    [Guid("0E5B91BB-5816-4843-9446-01B90F80837C")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyPageHandler
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I4)]
        int Create([MarshalAs(UnmanagedType.I4), In] int parenthWnd);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void CheckData([MarshalAs(UnmanagedType.I4), In] int hWnd);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void UpdateData([MarshalAs(UnmanagedType.I4), In] int hWnd);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ShowHelp([MarshalAs(UnmanagedType.I4), In] int hWnd);
    }
}
