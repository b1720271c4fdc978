/*
 * Declares a COM interface, imported by its GUID, for a property page that is driven through
 * window handles.
 */
using System.Runtime.InteropServices;

namespace DMSConnector
{
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0E5B91BB-5816-4843-9446-01B90F80837C")]
    public interface IPropertyPageHandler
    {
        /// <summary>
        /// COM calls reach these members by their declared order, so reordering them breaks calls.
        /// </summary>
        int Create([In]int parenthWnd);
        void CheckData([In] int hWnd);
        void UpdateData([In] int hWnd);
        void ShowHelp([In] int hWnd);
    }
}
