/*
 * Imports an existing COM interface derived from IUnknown, so the order of its methods fixes the
 * vtable slots and must match the native definition.
 */
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [ComImportAttribute()]
    [GuidAttribute("0E5B91BB-5816-4843-9446-01B90F80837C")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyPageHandler
    {
        int Create([In] int parenthWnd);
        void CheckData([In] int hWnd);
        void UpdateData([In] int hWnd);
        void ShowHelp([In]int hWnd);
    }
}
