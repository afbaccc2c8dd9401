/*
 * Declares managed wrappers for four COM coclasses so .NET code can create them and call their
 * methods through COM interop. Every method is extern with InternalCall, so it has no managed
 * body: the runtime forwards each call to the COM object and marshals arguments by their MarshalAs
 * attributes, with strings as BSTR and object as VARIANT. The DispId on a method fixes its
 * dispatch member number, and ComSourceInterfaces names the event interface whose callbacks the
 * class surfaces as .NET events. Three of the classes also implement IObjectSafety.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{
    [ComImport, Guid("9F7C8608-2D5D-4430-AFB7-6E6033E97BF3"), ComSourceInterfaces("STCServLib._ISTCInviteAssistEvents\0\0"), TypeLibType((short) 2), ClassInterface((short) 0)]
    public partial class STCInviteAssistantClass : ISTCInviteAssistant, STCInviteAssistant, _ISTCInviteAssistEvents_Event
    {
        /// <summary>
        /// ClassInterface((short) 0) is ClassInterfaceType.None, so no class interface is
        /// generated, and TypeLibType((short) 2) is TypeLibTypeFlags.FCanCreate; the trailing \0\0
        /// in ComSourceInterfaces ends its null-delimited list of interface names. A failing
        /// HRESULT from any call here reaches the caller as a COMException, because no method sets
        /// PreserveSig.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RespondToInvite([In] uint inviteHandle, [In] InviteResponse_t response);
        /// <summary>
        /// The result comes back as a VARIANT unpacked into object, so callers must test its
        /// runtime type before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object QueryInviteProperty([In] uint inviteHandle, [In] InviteProperty_t property, [MarshalAs(UnmanagedType.BStr), In] string localeID);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetLocalUserName([In] UserNameType_t nameType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void AssignLocalUserName([In] UserNameType_t nameType, [MarshalAs(UnmanagedType.BStr), In] string UserName);
        /// <summary>
        /// The bitmap travels as a VARIANT, so any object that marshals to a VARIANT compiles here;
        /// the COM side decides which contents it accepts.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AssignLocalAvatar([MarshalAs(UnmanagedType.Struct), In] object avatarBitmap);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AssignUILocale([MarshalAs(UnmanagedType.BStr), In] string uiLocale);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern void RespondToGadgetStart([In] uint inviteHandle, [In] GadgetStartResponse_t response);
        /// <summary>
        /// The return is a SAFEARRAY surfaced as System.Array, whose element type is set by the COM
        /// side, not by this signature.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern Array GetMACToSessionMapping([MarshalAs(UnmanagedType.BStr), In] string remoteMAC);
        /// <summary>
        /// Takes the same remoteMAC string as GetMACToSessionMapping, and
        /// UnsubscribeFromMACToSessionChanged below takes it too, so one string value keys all
        /// three calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        public virtual extern void SubscribeForMACToSessionChanged([MarshalAs(UnmanagedType.BStr), In] string remoteMAC);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern void UnsubscribeFromMACToSessionChanged([MarshalAs(UnmanagedType.BStr), In] string remoteMAC);
    }

    [ComImport, Guid("94434C82-087A-4AC7-A713-3C4577EB63B9"), ComSourceInterfaces("STCServLib._ISTCInviteEvents\0\0"), TypeLibType((short) 2), ClassInterface((short) 0)]
    public partial class STCInviteClass : ISTCInvite, STCInvite, _ISTCInviteEvents_Event, IObjectSafety
    {
        /// <summary>
        /// timeoutMS is unsigned, so it ranges from 0 to 4294967295 milliseconds; the uint result
        /// has the same type as the handle that GetInviteStatus and CancelInvite take.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern uint InviteUser([MarshalAs(UnmanagedType.BStr), In] string userSessionGuid, [MarshalAs(UnmanagedType.BStr), In] string appGuid, [MarshalAs(UnmanagedType.BStr), In] string protocolGuid, [In] uint protocolRev, [In] uint timeoutMS);
        /// <summary>
        /// userSessionGuids is passed as a VARIANT, so a managed string[] arrives as a SAFEARRAY of
        /// BSTR.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern uint InviteMultipleUsers([In, MarshalAs(UnmanagedType.Struct)] object userSessionGuids, [In] CallbackAction_t callbackAction, [MarshalAs(UnmanagedType.BStr), In] string appGuid, [MarshalAs(UnmanagedType.BStr), In] string protocolGuid, [In] uint protocolRev, [In] uint timeoutMS);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern InviteStatus_t GetInviteStatus([In] uint inviteHandle);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void CancelInvite([In] uint inviteHandle);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetNonce([MarshalAs(UnmanagedType.BStr), In] string nonce);
        /// <summary>
        /// IObjectSafety methods carry no DispId because that interface derives from IUnknown and
        /// is called through its vtable, not through IDispatch. riid goes by reference as a pointer
        /// to the interface GUID, and the two out values come back as option bit masks.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);
        /// <summary>
        /// dwOptionSetMask picks which option bits to change and dwEnabledOptions gives their new
        /// values, so a bit that is clear in the mask keeps its current setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }

    [ComImport, Guid("1F8E0547-3976-4AAF-B459-6D663C643C9A"), ComSourceInterfaces("STCServLib._ISTCServiceEvents\0\0"), TypeLibType((short) 2), ClassInterface((short) 0)]
    public partial class STCServiceClass : ISTCService, STCService, _ISTCServiceEvents_Event, IObjectSafety
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void SetLocalUserState([In] LocalUserState_t state, [MarshalAs(UnmanagedType.BStr), In] string filterGuid, [In] FilterGuidType_t guidType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void SetLocalUserExtendedProperty([MarshalAs(UnmanagedType.BStr), In] string PropertyName, [MarshalAs(UnmanagedType.Struct), In] object propertyValue);
        /// <summary>
        /// The converted ID is returned only through the out BSTR; the method itself returns
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void ConvertSessionID([MarshalAs(UnmanagedType.BStr), In] string sessionID, [In] IdentifierType_t type, [MarshalAs(UnmanagedType.BStr), Out] out string otherID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetLocalUserExtendedProperty([MarshalAs(UnmanagedType.BStr), In] string PropertyName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        public virtual extern LocalUserState_t GetLocalUserState();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetSubsystemList();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern void QuerySubsystemState([MarshalAs(UnmanagedType.BStr), In] string subsystemID, [MarshalAs(UnmanagedType.BStr), Out] out string stateXML, [MarshalAs(UnmanagedType.Struct), Optional, In] object @params);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }

    [ComSourceInterfaces("STCServLib._ISTCDiscoveryEvents\0\0"), Guid("A700D9B8-A732-4999-ADAA-8ED408AB8792"), ClassInterface((short) 0), TypeLibType((short) 2), ComImport]
    public partial class STCSessionsClass : ISTCSessions, STCSessions, _ISTCDiscoveryEvents_Event, IObjectSafety
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void RefreshSessions();
        /// <summary>
        /// In COM interop a bool parameter marshals by default as VARIANT_BOOL, so includeProperty
        /// crosses as a 16-bit value, with -1 standing for true.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetSessionUpdateFilter([In] bool includeProperty, [In] uint filterMask, [MarshalAs(UnmanagedType.BStr), In] string extendedPropertyName);
        /// <summary>
        /// As with QuerySubsystemState, the record arrives through an out BSTR, and
        /// extendedPropertyList may be omitted, in which case Type.Missing is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void GetSessionRecord([MarshalAs(UnmanagedType.BStr), In] string sessionGUID, [In] uint filterMask, [MarshalAs(UnmanagedType.BStr), Out] out string sessionRecordXML, [MarshalAs(UnmanagedType.Struct), Optional, In] object extendedPropertyList);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern UserAccess_t GetUserAccess([MarshalAs(UnmanagedType.BStr), In] string remoteSessionGUID);
        /// <summary>
        /// setMask is a bool that marshals as VARIANT_BOOL, like includeProperty, while
        /// userAccessMask is passed as the UserAccess_t enum value.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetUserAccess([MarshalAs(UnmanagedType.BStr), In] string remoteSessionGUID, [In] bool setMask, [In] UserAccess_t userAccessMask);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Dummy([In] UpdateFilter_t reserved);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }
}
