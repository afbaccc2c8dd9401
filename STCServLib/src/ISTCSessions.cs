/*
 * Declares the COM interface for refreshing sessions, filtering session updates, reading session
 * records as XML, and getting or setting per-session user access. Calls are bound by vtable order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{
	[TypeLibType(4288)]
	[Guid("9DB7A928-725D-4B29-929E-EE1A9AF5DB48")]
	[ComImport]
	public interface ISTCSessions
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RefreshSessions();
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetSessionUpdateFilter([In] bool includeProperty, [In] uint filterMask, [In][MarshalAs(UnmanagedType.BStr)] string extendedPropertyName);
		/// <summary>
		/// extendedPropertyList may be omitted from C#. filterMask is a plain uint here, not the
		/// UpdateFilter_t enum.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetSessionRecord([In][MarshalAs(UnmanagedType.BStr)] string sessionGUID, [In] uint filterMask, [MarshalAs(UnmanagedType.BStr)] out string sessionRecordXML, [Optional][In][MarshalAs(UnmanagedType.Struct)] object extendedPropertyList);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		UserAccess_t GetUserAccess([MarshalAs(UnmanagedType.BStr)][In] string remoteSessionGUID);
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetUserAccess([MarshalAs(UnmanagedType.BStr)][In] string remoteSessionGUID, [In] bool setMask,[In] UserAccess_t userAccessMask);
		/// <summary>
		/// Declared last, so it takes the final vtable slot. Its argument is the interface's only
		/// use of UpdateFilter_t.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Dummy([In] UpdateFilter_t reserved);
	}
}
