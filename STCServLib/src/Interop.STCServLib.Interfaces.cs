/*
 * Declares the COM types a managed caller uses to reach the service's invite, registrar, stream
 * quality and gadget objects. The ComImport interfaces fix the vtable layout and DispIds of each
 * object's methods. The coclass interfaces join a default interface with an event interface, and
 * through CoClass they let new on the interface create the matching class. The two classes declare
 * every member extern, so the runtime carries each call to the COM object, and adding a handler to
 * one of their events connects it to the source interface named in ComSourceInterfaces.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{
    /// <summary>
    /// Dual interface of the invite coclass. The members and DispIds are the ones STCInviteClass
    /// declares, in the same vtable order.
    /// </summary>
    [TypeLibType(4288)]
    [Guid("FCC90188-A6AF-41B3-BFF5-B1C143F65D04")]
    [ComImport]
    public interface ISTCInvite
    {
        /// <summary>
        /// Member order here is the vtable order, so inserting or reordering members breaks calls
        /// on the native object; each string goes out as a BSTR and the two counts as unsigned
        /// 32-bit values.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint InviteUser([MarshalAs(UnmanagedType.BStr)][In] string userSessionGuid, [MarshalAs(UnmanagedType.BStr)][In] string appGuid, [MarshalAs(UnmanagedType.BStr)][In] string protocolGuid, [In] uint protocolRev, [In] uint timeoutMS);
        /// <summary>
        /// UnmanagedType.Struct sends userSessionGuids as a VARIANT, so the caller passes whatever
        /// boxed value or array the native side expects in that slot rather than a typed list.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint InviteMultipleUsers([In][MarshalAs(UnmanagedType.Struct)] object userSessionGuids, [In] CallbackAction_t callbackAction, [MarshalAs(UnmanagedType.BStr)][In] string appGuid, [MarshalAs(UnmanagedType.BStr)][In] string protocolGuid, [In] uint protocolRev, [In] uint timeoutMS);
        /// <summary>
        /// Takes the same kind of uint handle as CancelInvite, and the result comes back as an
        /// InviteStatus_t value.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        InviteStatus_t GetInviteStatus([In] uint inviteHandle);
        /// <summary>
        /// Because the member returns void, a failure reaches managed code only as an exception
        /// raised from the failing HRESULT.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CancelInvite([In] uint inviteHandle);
        /// <summary>
        /// Takes no handle, so it applies to the invite object as a whole rather than to one
        /// invitation.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNonce([MarshalAs(UnmanagedType.BStr)][In] string nonce);
    }

    /// <summary>
    /// The stream quality coclass adds no members, so its default interface has none either.
    /// </summary>
    [TypeLibType(4288)]
    [Guid("704FF415-A9C5-4E99-919F-E09FE6465FD8")]
    [ComImport]
    public interface ISTCStreamQoS
    {
    }

    /// <summary>
    /// Hands out the manifest a remote gadget has installed, found by its device or by its
    /// session. An empty result means no manifest is known.
    /// </summary>
    [TypeLibType(4288)]
    [Guid("EA8ED9A4-E247-4837-90A6-3BC81BBAFC02")]
    [ComImport]
    public interface ISTCRegistrar
    {
        /// <summary>
        /// The BSTR result becomes a managed string, and the device and gadget GUIDs travel as
        /// text, not as Guid values.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetRemoteManifestByDevice([MarshalAs(UnmanagedType.BStr)][In] string deviceGUID, [MarshalAs(UnmanagedType.BStr)][In] string gadgetGUID);
        /// <summary>
        /// Does the same lookup keyed by session instead of device; the two DispIds must stay 1 and
        /// 2 for late-bound callers.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetRemoteManifestBySession([MarshalAs(UnmanagedType.BStr)][In] string sessionGUID, [MarshalAs(UnmanagedType.BStr)][In] string gadgetGUID);
    }

    /// <summary>
    /// A gadget's link to the service: registering an application GUID makes its invitations
    /// arrive on _ISTCGadgetEvents. Cloud authorization answers come back on the same events.
    /// </summary>
    [TypeLibType(4288)]
    [Guid("41BFFB45-0A6E-4BBE-896D-7B3244D198C5")]
    [ComImport]
    public interface ISTCGadget
    {
        /// <summary>
        /// Both arguments are [In] only, so nothing the service changes in them flows back to the
        /// caller.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Register([MarshalAs(UnmanagedType.BStr)][In] string appGuid, [In] InviteRules_t rules);
        /// <summary>
        /// The second argument is a VARIANT and may be null.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unregister([MarshalAs(UnmanagedType.BStr)][In] string appGuid, [In][MarshalAs(UnmanagedType.Struct)] object reserved);
        /// <summary>
        /// Like the other void members, a failing HRESULT from the native side surfaces here as an
        /// exception.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RespondToInvite([In] uint inviteHandle, [In] InviteResponse_t response);
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CheckCloudAuthorization([MarshalAs(UnmanagedType.BStr)][In] string appGuid);
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CancelCloudRegistration([MarshalAs(UnmanagedType.BStr)][In] string appGuid);
    }

    /// <summary>
    /// Coclass interfaces: each carries the IID of its default interface and names the class that
    /// new creates. They add no members of their own.
    /// </summary>
    [ComImport, Guid("9DB7A928-725D-4B29-929E-EE1A9AF5DB48"), CoClass(typeof(STCSessionsClass))]
    public interface STCSessions : ISTCSessions, _ISTCDiscoveryEvents_Event
    {
    }

    /// <summary>
    /// Declaring both ISTCService and its _Event interface lets code holding an STCService call
    /// methods and subscribe to events without casting.
    /// </summary>
    [ComImport, Guid("616E1D87-75DA-418C-B4CF-462988391639"), CoClass(typeof(STCServiceClass))]
    public interface STCService : ISTCService, _ISTCServiceEvents_Event
    {
    }

    /// <summary>
    /// Because of the CoClass attribute, new STCInvite() creates an STCInviteClass; the Guid here
    /// is the default interface's IID, not the class's CLSID.
    /// </summary>
    [ComImport, Guid("FCC90188-A6AF-41B3-BFF5-B1C143F65D04"), CoClass(typeof(STCInviteClass))]
    public interface STCInvite : ISTCInvite, _ISTCInviteEvents_Event
    {
    }

    [ComImport, Guid("E1B0B42A-4656-4EAC-9F6C-21069BDC1078"), CoClass(typeof(STCInviteAssistantClass))]
    public interface STCInviteAssistant : ISTCInviteAssistant, _ISTCInviteAssistEvents_Event
    {
    }

    [ComImport, Guid("E23CF9CB-C83A-44CA-B8EC-AFFF0BC0DA6B"), CoClass(typeof(STCStreamClass))]
    public interface STCStream : ISTCStream, _ISTCStreamEvents_Event
    {
    }

    [ComImport, Guid("704FF415-A9C5-4E99-919F-E09FE6465FD8"), CoClass(typeof(STCStreamQoSClass))]
    public interface STCStreamQoS : ISTCStreamQoS, _ISTCStreamQoSEvents_Event
    {
    }

    [ComImport, Guid("48BED1DC-7F1A-4B76-A553-6E274542AD40"), CoClass(typeof(STCWiFiDirectInteropClass))]
    public interface STCWiFiDirectInterop : ISTCWiFiDirectInterop, _ISTCWiFiDirectInteropEvents_Event
    {
    }

    /// <summary>
    /// ServiceEntity lists no event interface, so it exposes methods only; the same holds for
    /// STCDebugDump below.
    /// </summary>
    [ComImport, Guid("50CD8D5F-804C-4ECB-8524-569BA3CDAAA0"), CoClass(typeof(ServiceEntityClass))]
    public interface ServiceEntity : IServiceEntity
    {
    }

    [ComImport, Guid("8016A3E6-D9C5-4A60-BEFC-08CC653CCC9F"), CoClass(typeof(ServiceMonitorClass))]
    public interface ServiceMonitor : IServiceMonitor, _IServiceMonitorEvents_Event
    {
    }

    [ComImport, Guid("7A8BA51A-F846-4683-B59F-F1275629015C"), CoClass(typeof(STCDebugDumpClass))]
    public interface STCDebugDump : ISTCDebugDump
    {
    }

    [ComImport, Guid("EA8ED9A4-E247-4837-90A6-3BC81BBAFC02"), CoClass(typeof(STCRegistrarClass))]
    public interface STCRegistrar : ISTCRegistrar, _ISTCRegistrarEvents_Event
    {
    }

    [ComImport, Guid("41BFFB45-0A6E-4BBE-896D-7B3244D198C5"), CoClass(typeof(STCGadgetClass))]
    public interface STCGadget : ISTCGadget, _ISTCGadgetEvents_Event
    {
    }

    /// <summary>
    /// Registrar coclass. Its manifests are fetched on request; ManifestReceived reports the ones
    /// the service learns of by itself.
    /// </summary>
    [ComImport, Guid("3891F4C0-4C94-42D0-988F-80DD67923BFD"), ComSourceInterfaces("STCServLib._ISTCRegistrarEvents\0\0"), TypeLibType((short) 2), ClassInterface((short) 0)]
    public class STCRegistrarClass : ISTCRegistrar, STCRegistrar, _ISTCRegistrarEvents_Event
    {
        /// <summary>
        /// extern with InternalCall means there is no managed body: the runtime forwards the call
        /// to the wrapped COM object, so the signature and marshalling must match ISTCRegistrar
        /// exactly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetRemoteManifestByDevice([MarshalAs(UnmanagedType.BStr), In] string deviceGUID, [MarshalAs(UnmanagedType.BStr), In] string gadgetGUID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetRemoteManifestBySession([MarshalAs(UnmanagedType.BStr), In] string sessionGUID, [MarshalAs(UnmanagedType.BStr), In] string gadgetGUID);
        /// <summary>
        /// Adding a handler makes the runtime connect it to the _ISTCRegistrarEvents source named
        /// in ComSourceInterfaces, whose string is a null-separated list ending in two nulls.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCRegistrarEvents_ManifestReceivedEventHandler ManifestReceived;
    }

    /// <summary>
    /// Gadget coclass. One instance serves one registered application GUID.
    /// </summary>
    [ComImport, Guid("623E1691-3155-4626-A0A6-0A89AD56D4CB"), ComSourceInterfaces("STCServLib._ISTCGadgetEvents\0\0"), TypeLibType((short) 2), ClassInterface((short) 0)]
    public class STCGadgetClass : ISTCGadget, STCGadget, _ISTCGadgetEvents_Event
    {
        /// <summary>
        /// Each member here repeats the ISTCGadget declaration with the same DispId; a mismatch
        /// would send late-bound calls to the wrong method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void Register([MarshalAs(UnmanagedType.BStr), In] string appGuid, [In] InviteRules_t rules);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void Unregister([MarshalAs(UnmanagedType.BStr), In] string appGuid, [MarshalAs(UnmanagedType.Struct), In] object reserved);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void RespondToInvite([In] uint inviteHandle, [In] InviteResponse_t response);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern void CheckCloudAuthorization([MarshalAs(UnmanagedType.BStr), In] string appGuid);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern void CancelCloudRegistration([MarshalAs(UnmanagedType.BStr), In] string appGuid);
        /// <summary>
        /// All four events belong to the one source interface, _ISTCGadgetEvents, listed in
        /// ComSourceInterfaces.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCGadgetEvents_HandleInvitationRequestEventHandler HandleInvitationRequest;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCGadgetEvents_InviteCompleteEventHandler InviteComplete;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCGadgetEvents_InviteStatusChangeEventHandler InviteStatusChange;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCGadgetEvents_CloudAuthorizationStatusEventEventHandler CloudAuthorizationStatusEvent;
    }
}
