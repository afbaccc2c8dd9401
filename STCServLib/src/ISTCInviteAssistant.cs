/*
 * Declares a COM interface for answering invites and gadget starts, and for setting the local
 * user's name, avatar and UI locale. Calls go to the native object through vtable slots in
 * declaration order. Invite methods are keyed by a uint handle passed in by the caller, and the
 * last three methods take a remoteMAC string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{
	/// <summary>
	/// 4288 sets the dual, nonextensible and dispatchable type flags, so callers may bind either
	/// through the vtable or by DispId.
	/// </summary>
	[TypeLibType(4288)]
	[ComImport]
	[Guid("E1B0B42A-4656-4EAC-9F6C-21069BDC1078")]
	public interface ISTCInviteAssistant
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void RespondToInvite([In] uint inviteHandle, [In] InviteResponse_t response);
		/// <summary>
		/// The result arrives as a VARIANT converted to a .NET object, so callers must cast it
		/// according to the property they asked for.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object QueryInviteProperty([In] uint inviteHandle, [In] InviteProperty_t property, [MarshalAs(UnmanagedType.BStr)][In] string localeID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetLocalUserName([In] UserNameType_t nameType);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		void AssignLocalUserName([In] UserNameType_t nameType, [MarshalAs(UnmanagedType.BStr)][In] string UserName);
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AssignLocalAvatar([MarshalAs(UnmanagedType.Struct)][In] object avatarBitmap);
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AssignUILocale([MarshalAs(UnmanagedType.BStr)][In] string uiLocale);
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void RespondToGadgetStart([In] uint inviteHandle, [In] GadgetStartResponse_t response);
		/// <summary>
		/// The return value is marshaled from a SAFEARRAY, and its element type is set by the
		/// native side.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		Array GetMACToSessionMapping([MarshalAs(UnmanagedType.BStr)][In] string remoteMAC);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		void SubscribeForMACToSessionChanged([MarshalAs(UnmanagedType.BStr)][In] string remoteMAC);
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UnsubscribeFromMACToSessionChanged([MarshalAs(UnmanagedType.BStr)][In] string remoteMAC);
	}
}
