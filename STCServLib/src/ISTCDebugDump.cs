/*
 * Declares a COM interface for diagnostic dumps. The runtime forwards each call to the native
 * object, and declaration order fixes each method's vtable slot, so the members must not be
 * reordered.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{
	[Guid("7A8BA51A-F846-4683-B59F-F1275629015C")]
	[TypeLibType(4288)]
	[ComImport]
	public interface ISTCDebugDump
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DumpRemoteSessions([MarshalAs(UnmanagedType.BStr)] out string dumpXML);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		void DumpSessionRouter([MarshalAs(UnmanagedType.BStr)] out string dumpXML);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		void DumpDevices([MarshalAs(UnmanagedType.BStr)] out string dumpXML);

		/// <summary>
		/// Unlike the other three methods, this one takes a section name as input before filling
		/// dumpXML.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		void DumpSection([MarshalAs(UnmanagedType.BStr)][In] string section, [MarshalAs(UnmanagedType.BStr)] out string dumpXML);
	}
}
