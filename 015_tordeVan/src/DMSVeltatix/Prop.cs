/*
 * Defines a name/value pair laid out sequentially with 4-byte packing, each string marshalled as a
 * COM BSTR.
 */
using System.Runtime.InteropServices;

namespace DMSVeltatix
{
	[System.Runtime.InteropServices.GuidAttribute("891E76E3-3430-455D-B33A-14007CC3137E")]
	[StructLayout(LayoutKind.Sequential, Pack=4)]
	public struct Prop
	{
		[MarshalAs(UnmanagedType.BStr)]
		public string name;
		[MarshalAs(UnmanagedType.BStr)]
		public string value;
	}
}
