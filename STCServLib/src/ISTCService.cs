/*
 * Declares the COM interface for the local user's state and extended properties, session
 * identifier conversion and subsystem queries. Calls run through vtable slots in declaration
 * order, so DispId numbers do not match slot positions. The two properties declared last hold
 * DispIds 1 and 2.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{
	[TypeLibType(4288)]
	[Guid("616E1D87-75DA-418C-B4CF-462988391639")]
	[ComImport]
	public interface ISTCService
	{
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetLocalUserState([In] LocalUserState_t state, [MarshalAs(UnmanagedType.BStr)][In] string filterGuid, [In] FilterGuidType_t guidType);

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetLocalUserExtendedProperty([MarshalAs(UnmanagedType.BStr)][In] string PropertyName, [In][MarshalAs(UnmanagedType.Struct)] object propertyValue);
		/// <summary>
		/// otherID receives a string that the native side derives from sessionID and type,
		/// marshaled from a BSTR.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ConvertSessionID([MarshalAs(UnmanagedType.BStr)][In] string sessionID, [In] IdentifierType_t type, [MarshalAs(UnmanagedType.BStr)] out string otherID);
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetLocalUserExtendedProperty([MarshalAs(UnmanagedType.BStr)][In] string PropertyName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		LocalUserState_t GetLocalUserState();
		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetSubsystemList();
		/// <summary>
		/// params is optional, and when it is omitted from C# a missing-value VARIANT is passed in
		/// its place.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void QuerySubsystemState([In][MarshalAs(UnmanagedType.BStr)] string subsystemID,[MarshalAs(UnmanagedType.BStr)] out string stateXML, 
			[Optional][In][MarshalAs(UnmanagedType.Struct)] object @params);
		/// <summary>
		/// Appended after the existing members so no vtable slot moves; DispIds 1 and 2 were free.
		/// </summary>
		[DispId(1)]
		ServiceState_t state { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		/// <summary>
		/// This property has only a getter, and the marshaler converts the native BSTR into a
		/// string.
		/// </summary>
		[DispId(2)]
		string LocalSessionGUID { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }
	}
}
