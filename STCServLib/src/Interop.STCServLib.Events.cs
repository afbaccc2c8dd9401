/*
 * Declares the COM event plumbing of the service library in three layers. Outgoing dispinterfaces
 * are called by the service by DispId. Each event has a delegate with the same parameters.
 * Event-source interfaces pair each dispinterface with a provider through ComEventInterface, so
 * managed code subscribes with += and the provider routes each COM call to the subscribed
 * delegates. Handlers elsewhere fit these shapes:
 * STCCloudAuthorizationMessage.cloudAuthorizationStatus takes (string,
 * STCCloudAuthorizationReason_t), and NetStream.OnStateChange is subscribed to StateChange.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{
    #region Event interfaces

    /// <summary>
    /// Outgoing dispinterfaces. The service calls them by DispId, and the IIDs are the ones the
    /// providers' Init methods pass to FindConnectionPoint.
    /// </summary>
    [ComImport, Guid("EBCA8908-9EF5-40F3-A71B-22D78532CCAC"), InterfaceType((short)2), TypeLibType((short)4096)]
    public interface _ISTCDiscoveryEvents
    {
        /// <summary>
        /// InterfaceType 2 is InterfaceIsIDispatch and TypeLibType 4096 is FDispatchable, so calls
        /// arrive through IDispatch.Invoke and are matched by DispId, not by vtable order. Changing
        /// a DispId breaks the match; reordering methods does not. InternalCall only marks the body
        /// as supplied by the runtime.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void SessionUpdate([In, MarshalAs(UnmanagedType.BStr)] string sessionId, [In, MarshalAs(UnmanagedType.BStr)] string details);
    }

    /// <summary>
    /// InterfaceIsIDispatch, as in the discovery interface, so each member below is bound by its
    /// DispId.
    /// </summary>
    [ComImport, Guid("ECDFBFFF-5C46-4BE7-9563-2CDF5F4E9D4A"), InterfaceType((short)2), TypeLibType((short)4096)]
    public interface _ISTCInviteAssistEvents
    {
        /// <summary>
        /// The uint handle is the same kind of value STCInvitation keeps as InviteId next to the
        /// inviting session.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void InviteReceived([In, MarshalAs(UnmanagedType.BStr)] string sender, [In, MarshalAs(UnmanagedType.BStr)] string sessionId, [In] uint inviteId);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void StartGadget([In, MarshalAs(UnmanagedType.BStr)] string gadgetId, [In, MarshalAs(UnmanagedType.BStr)] string sessionId, [In, MarshalAs(UnmanagedType.BStr)] string arguments, [In] uint inviteId);
        /// <summary>
        /// An [In] Array parameter with no MarshalAs is marshalled as a SAFEARRAY, and its element
        /// type is not fixed by this declaration.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void MACToSessionChanged([In, MarshalAs(UnmanagedType.BStr)] string macAddress, [In] Array sessions);
        /// <summary>
        /// MarshalAs Struct on an object parameter means a VARIANT, so context can arrive as any
        /// boxed COM type, or null for an empty VARIANT.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void ConnectionComplete([In, MarshalAs(UnmanagedType.BStr)] string sessionId, [In, MarshalAs(UnmanagedType.BStr)] string peer, [In, MarshalAs(UnmanagedType.BStr)] string address, [In] ExtendedConnectionResult_t result, [In, MarshalAs(UnmanagedType.Struct)] object context, [In] uint inviteId);
        /// <summary>
        /// Takes no arguments. The same name sits at DispId 4 in the authentication interface,
        /// because DispIds are numbered per interface.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void IsSingletonPresent();
    }

    [ComImport, Guid("0F15C3FB-D307-4B72-8585-FB4ADA1B4027"), InterfaceType((short)2), TypeLibType((short)4096)]
    public interface _IServiceMonitorEvents
    {
        /// <summary>
        /// ServiceEntity arrives as a COM interface pointer, and vData is a VARIANT whose type
        /// depends on the property named by bstrName.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void PropertyUpdated([In] uint uServices, [In, MarshalAs(UnmanagedType.Interface)] ServiceEntity pEntity, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.Struct)] object vData);
        /// <summary>
        /// pEntity is the entity that changed and pSource is a second entity pointer. actType is a
        /// ServiceAction_t value.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void EntityUpdated([In] uint uServices, [In, MarshalAs(UnmanagedType.Interface)] ServiceEntity pEntity, [In, MarshalAs(UnmanagedType.Interface)] ServiceEntity pSource, [In] ServiceAction_t actType);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void ConsoleOutput([In, MarshalAs(UnmanagedType.BStr)] string bstrClassName, [In] int ulPort, [In, MarshalAs(UnmanagedType.BStr)] string bstrMessage);
    }

    [ComImport, Guid("5676C7ED-7226-47CA-9791-6A35DC502DA0"), InterfaceType((short)2), TypeLibType((short)4096)]
    public interface _ISTCRegistrarEvents
    {
        /// <summary>
        /// All three values come as BSTRs; the manifest and the JSON data are plain text to the
        /// marshaller and are not parsed here.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void ManifestReceived([In, MarshalAs(UnmanagedType.BStr)] string strDeviceID, [In, MarshalAs(UnmanagedType.BStr)] string strManifest, [In, MarshalAs(UnmanagedType.BStr)] string bstrRegisterJSONData);
    }

    [ComImport, Guid("285AB8A3-B7EA-4B31-8AF7-CA53620D935F"), InterfaceType((short)2), TypeLibType((short)4096)]
    public interface _ISTCAuthenticationEvents
    {
        /// <summary>
        /// psaBinaryData is a SAFEARRAY, and vData is a VARIANT, as in the monitor events.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void PairingRequested([In] uint uServices, [In, MarshalAs(UnmanagedType.BStr)] string bstrRemoteDeviceName, [In, MarshalAs(UnmanagedType.BStr)] string bstrRemoteDeviceEUID, [In] Array psaBinaryData, [In, MarshalAs(UnmanagedType.BStr)] string bstrPairingEntityName, [In] int uiIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrPairingPassword, [In, MarshalAs(UnmanagedType.Struct)] object vData);
        /// <summary>
        /// The outcome arrives as a PairingResult_t value, together with the remote device's name
        /// and EUID.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void PairingRequestComplete([In] uint uServices, [In, MarshalAs(UnmanagedType.BStr)] string bstrRemoteDeviceName, [In, MarshalAs(UnmanagedType.BStr)] string bstrRemoteDeviceEUID, [In] PairingResult_t result, [In, MarshalAs(UnmanagedType.Struct)] object vData);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void ExAuthenticationStateNotify([In] ExAuthenticationState_t state, [In, MarshalAs(UnmanagedType.BStr)] string bstrJSONData, [In, MarshalAs(UnmanagedType.Struct)] object vData);
        /// <summary>
        /// Same no-argument signal as in the invite-assist interface, at this interface's own
        /// DispId.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void IsSingletonPresent();
    }

    [ComImport, Guid("7DD8F5D4-38D2-497B-A3A3-1B382AAAEC21"), InterfaceType((short)2), TypeLibType((short)4096)]
    public interface _ISTCGadgetEvents
    {
        /// <summary>
        /// Serial identifies the incoming request; the filter and InviteData values are plain
        /// BSTRs.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void HandleInvitationRequest([In] uint Serial, [In, MarshalAs(UnmanagedType.BStr)] string PeerEmail, [In, MarshalAs(UnmanagedType.BStr)] string PeerDeviceGuid, [In, MarshalAs(UnmanagedType.BStr)] string SubsystemFilterGuid, [In, MarshalAs(UnmanagedType.BStr)] string SubsystemFilterGuidType, [In] uint AuxGuidMask, [In, MarshalAs(UnmanagedType.BStr)] string InviteData);
        /// <summary>
        /// The local serial matches a completion to the request made on this side. The stream
        /// arrives as an interface pointer, which is the kind NetStream wraps.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void InviteComplete([In] uint LocalSerial, [In] InviteStatus_t ConnectResult, [In, MarshalAs(UnmanagedType.BStr)] string InviteeEmail, [In, MarshalAs(UnmanagedType.Interface)] STCStream Stream);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void InviteStatusChange([In] uint LocalSerial, [In] InviteStatus_t CurrentStatus);
        /// <summary>
        /// STCCloudAuthorizationMessage.cloudAuthorizationStatus stores these two values and then
        /// decides by Reason which owner callback to run.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void CloudAuthorizationStatusEvent([In, MarshalAs(UnmanagedType.BStr)] string Email, [In] STCCloudAuthorizationReason_t Reason);
    }

    #endregion

    #region Event handler delegates

    /// <summary>
    /// ComVisible(false) keeps the delegates out of any exported type library. Their MarshalAs
    /// attributes copy the matching dispinterface methods, so the provider can pass arguments
    /// through unchanged.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISTCDiscoveryEvents_SessionUpdateEventHandler([In, MarshalAs(UnmanagedType.BStr)] string sessionId, [In, MarshalAs(UnmanagedType.BStr)] string details);

    /// <summary>
    /// The third argument here is a remote session GUID as text, while the gadget InviteComplete
    /// passes an invitee email in that position. Handlers of the two events are not interchangeable
    /// by meaning, only by shape.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISTCInviteEvents_InviteCompleteEventHandler([In] uint inviteHandle, [In] InviteStatus_t status, [In, MarshalAs(UnmanagedType.BStr)] string remoteSessionGUID, [In, MarshalAs(UnmanagedType.Interface)] STCStream stream);

    /// <summary>
    /// stateXML is passed as an unparsed BSTR, and the type and level values are enums.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISTCServiceEvents_NotifyEventHandler([In] EventType_t type, [In] LevelType_t level, [In, MarshalAs(UnmanagedType.BStr)] string subsystemIdentifier, [In, MarshalAs(UnmanagedType.BStr)] string stateXML);

    [ComVisible(false)]
    public delegate void _ISTCInviteAssistEvents_InviteReceivedEventHandler([In, MarshalAs(UnmanagedType.BStr)] string sender, [In, MarshalAs(UnmanagedType.BStr)] string sessionId, [In] uint inviteId);

    [ComVisible(false)]
    public delegate void _ISTCInviteAssistEvents_StartGadgetEventHandler([In, MarshalAs(UnmanagedType.BStr)] string gadgetId, [In, MarshalAs(UnmanagedType.BStr)] string sessionId, [In, MarshalAs(UnmanagedType.BStr)] string arguments, [In] uint inviteId);

    [ComVisible(false)]
    public delegate void _ISTCInviteAssistEvents_MACToSessionChangedEventHandler([In, MarshalAs(UnmanagedType.BStr)] string macAddress, [In] Array sessions);

    [ComVisible(false)]
    public delegate void _ISTCInviteAssistEvents_ConnectionCompleteEventHandler([In, MarshalAs(UnmanagedType.BStr)] string sessionId, [In, MarshalAs(UnmanagedType.BStr)] string peer, [In, MarshalAs(UnmanagedType.BStr)] string address, [In] ExtendedConnectionResult_t result, [In, MarshalAs(UnmanagedType.Struct)] object context, [In] uint inviteId);

    /// <summary>
    /// parameters is a VARIANT whose contents depend on exceptionType.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISTCStreamQoSEvents_QualityExceptionEventHandler([In] StreamQoSException_t exceptionType, [In, MarshalAs(UnmanagedType.Struct)] object parameters);

    [ComVisible(false)]
    public delegate void _IServiceMonitorEvents_PropertyUpdatedEventHandler([In] uint uServices, [In, MarshalAs(UnmanagedType.Interface)] ServiceEntity pEntity, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.Struct)] object vData);

    [ComVisible(false)]
    public delegate void _IServiceMonitorEvents_EntityUpdatedEventHandler([In] uint uServices, [In, MarshalAs(UnmanagedType.Interface)] ServiceEntity pEntity, [In, MarshalAs(UnmanagedType.Interface)] ServiceEntity pSource, [In] ServiceAction_t actType);

    [ComVisible(false)]
    public delegate void _IServiceMonitorEvents_ConsoleOutputEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrClassName, [In] int ulPort, [In, MarshalAs(UnmanagedType.BStr)] string bstrMessage);

    [ComVisible(false)]
    public delegate void _ISTCRegistrarEvents_ManifestReceivedEventHandler([In, MarshalAs(UnmanagedType.BStr)] string strDeviceID, [In, MarshalAs(UnmanagedType.BStr)] string strManifest, [In, MarshalAs(UnmanagedType.BStr)] string bstrRegisterJSONData);

    [ComVisible(false)]
    public delegate void _ISTCAuthenticationEvents_PairingRequestedEventHandler([In] uint uServices, [In, MarshalAs(UnmanagedType.BStr)] string bstrRemoteDeviceName, [In, MarshalAs(UnmanagedType.BStr)] string bstrRemoteDeviceEUID, [In] Array psaBinaryData, [In, MarshalAs(UnmanagedType.BStr)] string bstrPairingEntityName, [In] int uiIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrPairingPassword, [In, MarshalAs(UnmanagedType.Struct)] object vData);

    [ComVisible(false)]
    public delegate void _ISTCAuthenticationEvents_PairingRequestCompleteEventHandler([In] uint uServices, [In, MarshalAs(UnmanagedType.BStr)] string bstrRemoteDeviceName, [In, MarshalAs(UnmanagedType.BStr)] string bstrRemoteDeviceEUID, [In] PairingResult_t result, [In, MarshalAs(UnmanagedType.Struct)] object vData);

    [ComVisible(false)]
    public delegate void _ISTCAuthenticationEvents_ExAuthenticationStateNotifyEventHandler([In] ExAuthenticationState_t state, [In, MarshalAs(UnmanagedType.BStr)] string bstrJSONData, [In, MarshalAs(UnmanagedType.Struct)] object vData);

    [ComVisible(false)]
    public delegate void _ISTCGadgetEvents_HandleInvitationRequestEventHandler([In] uint Serial, [In, MarshalAs(UnmanagedType.BStr)] string PeerEmail, [In, MarshalAs(UnmanagedType.BStr)] string PeerDeviceGuid, [In, MarshalAs(UnmanagedType.BStr)] string SubsystemFilterGuid, [In, MarshalAs(UnmanagedType.BStr)] string SubsystemFilterGuidType, [In] uint AuxGuidMask, [In, MarshalAs(UnmanagedType.BStr)] string InviteData);

    /// <summary>
    /// Same parameter shape as the invite-interface handler, which is why one method could fit
    /// either delegate type.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISTCGadgetEvents_InviteCompleteEventHandler([In] uint LocalSerial, [In] InviteStatus_t ConnectResult, [In, MarshalAs(UnmanagedType.BStr)] string InviteeEmail, [In, MarshalAs(UnmanagedType.Interface)] STCStream Stream);

    /// <summary>
    /// The event is itself named CloudAuthorizationStatusEvent, so the generated delegate name ends
    /// in EventEventHandler.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ISTCGadgetEvents_CloudAuthorizationStatusEventEventHandler([In, MarshalAs(UnmanagedType.BStr)] string Email, [In] STCCloudAuthorizationReason_t Reason);

    #endregion

    #region Event source interfaces

    /// <summary>
    /// The managed face of each event interface. The Windows runtime routes these events through
    /// the named provider; the Guid lets other runtimes ask the object itself for the interface.
    /// </summary>
    [ComEventInterface(typeof(_ISTCStreamEvents), typeof(_ISTCStreamEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("173A1D00-A9EB-42FF-A5F5-2F1C03737879")]
    public interface _ISTCStreamEvents_Event
    {
        /// <summary>
        /// TypeLibType 16 is FHidden, which hides these source interfaces from type-library
        /// browsers.
        /// </summary>
        event _ISTCStreamEvents_ReadReadyEventHandler ReadReady;
        event _ISTCStreamEvents_WriteReadyEventHandler WriteReady;
        event _ISTCStreamEvents_ClosedEventHandler Closed;
        /// <summary>
        /// NetStream attaches OnStateChange in its constructor and removes it in Close before
        /// releasing the COM object, so the removal runs while the object can still be called.
        /// </summary>
        event _ISTCStreamEvents_StateChangeEventHandler StateChange;
    }

    [ComEventInterface(typeof(_ISTCInviteEvents), typeof(_ISTCInviteEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("3B04164A-0D05-47A0-9AC5-B4EC7B42BC62")]
    public interface _ISTCInviteEvents_Event
    {
        /// <summary>
        /// STCInitiator.Invite adds its handler only when it first builds comInvite. Adding it on
        /// every call would make each completion run the handler once for every invitation sent.
        /// </summary>
        event _ISTCInviteEvents_InviteCompleteEventHandler InviteComplete;
    }

    [ComEventInterface(typeof(_ISTCServiceEvents), typeof(_ISTCServiceEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("9AFCE447-C915-4568-AD8B-790F5DE226DA")]
    public interface _ISTCServiceEvents_Event
    {
        /// <summary>
        /// STCServer.checkSTCSession attaches its handlers only to a freshly built service object,
        /// so each rebuild subscribes once to the new instance.
        /// </summary>
        event _ISTCServiceEvents_StateChangedEventHandler StateChanged;
        event _ISTCServiceEvents_NotifyEventHandler Notify;
    }

    [ComEventInterface(typeof(_ISTCDiscoveryEvents), typeof(_ISTCDiscoveryEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("8656B64A-445A-4F11-B298-767B5133455E")]
    public interface _ISTCDiscoveryEvents_Event
    {
        /// <summary>
        /// A DiscoveryHandler subscribes once in its constructor, and each update then passes the
        /// session id and details as strings.
        /// </summary>
        event _ISTCDiscoveryEvents_SessionUpdateEventHandler SessionUpdate;
    }

    [ComEventInterface(typeof(_ISTCInviteAssistEvents), typeof(_ISTCInviteAssistEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("198C2CD1-F42B-4CF0-8605-70B3527666F6")]
    public interface _ISTCInviteAssistEvents_Event
    {
        /// <summary>
        /// The invite-assist source carries five events; DispIds 1 through 5 above give their order
        /// on the COM side.
        /// </summary>
        event _ISTCInviteAssistEvents_InviteReceivedEventHandler InviteReceived;
        event _ISTCInviteAssistEvents_StartGadgetEventHandler StartGadget;
        event _ISTCInviteAssistEvents_MACToSessionChangedEventHandler MACToSessionChanged;
        event _ISTCInviteAssistEvents_ConnectionCompleteEventHandler ConnectionComplete;
        event _ISTCInviteAssistEvents_IsSingletonPresentEventHandler IsSingletonPresent;
    }

    [ComEventInterface(typeof(_ISTCStreamQoSEvents), typeof(_ISTCStreamQoSEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("D07F3D9C-2674-4C3B-94EF-406477FFC06F")]
    public interface _ISTCStreamQoSEvents_Event
    {
        /// <summary>
        /// One event reports stream quality exceptions, with its details in a VARIANT.
        /// </summary>
        event _ISTCStreamQoSEvents_QualityExceptionEventHandler QualityException;
    }

    [ComEventInterface(typeof(_IServiceMonitorEvents), typeof(_IServiceMonitorEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("C748153F-5B2A-4C21-896D-49FFF9315D5A")]
    public interface _IServiceMonitorEvents_Event
    {
        /// <summary>
        /// The monitor source has three events, matching DispIds 1 to 3 of _IServiceMonitorEvents.
        /// </summary>
        event _IServiceMonitorEvents_PropertyUpdatedEventHandler PropertyUpdated;
        event _IServiceMonitorEvents_EntityUpdatedEventHandler EntityUpdated;
        event _IServiceMonitorEvents_ConsoleOutputEventHandler ConsoleOutput;
    }

    [ComEventInterface(typeof(_ISTCRegistrarEvents), typeof(_ISTCRegistrarEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("5DDEF9A0-D7F6-4D29-A7BD-7E5D62165E54")]
    public interface _ISTCRegistrarEvents_Event
    {
        /// <summary>
        /// A single event carries each received manifest to its subscribers.
        /// </summary>
        event _ISTCRegistrarEvents_ManifestReceivedEventHandler ManifestReceived;
    }

    [ComEventInterface(typeof(_ISTCAuthenticationEvents), typeof(_ISTCAuthenticationEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("164790C9-4760-4C7D-996B-D2E6BF69D99D")]
    public interface _ISTCAuthenticationEvents_Event
    {
        event _ISTCAuthenticationEvents_PairingRequestedEventHandler PairingRequested;
        event _ISTCAuthenticationEvents_PairingRequestCompleteEventHandler PairingRequestComplete;
        event _ISTCAuthenticationEvents_ExAuthenticationStateNotifyEventHandler ExAuthenticationStateNotify;
        /// <summary>
        /// Same event name as in the invite-assist source but a different delegate type, so a
        /// handler is bound to one source.
        /// </summary>
        event _ISTCAuthenticationEvents_IsSingletonPresentEventHandler IsSingletonPresent;
    }

    [ComEventInterface(typeof(_ISTCGadgetEvents), typeof(_ISTCGadgetEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("23924924-D56E-4D75-8CDA-4E437F158173")]
    public interface _ISTCGadgetEvents_Event
    {
        /// <summary>
        /// Both STCCloudAuthorizationMessage and the gadget-based invitation code subscribe through
        /// this interface's events.
        /// </summary>
        event _ISTCGadgetEvents_HandleInvitationRequestEventHandler HandleInvitationRequest;
        event _ISTCGadgetEvents_InviteCompleteEventHandler InviteComplete;
        event _ISTCGadgetEvents_InviteStatusChangeEventHandler InviteStatusChange;
        /// <summary>
        /// Only raised once a gadget exists; STCCloudAuthorizationMessage creates it on first use
        /// and subscribes then, before it sends any request.
        /// </summary>
        event _ISTCGadgetEvents_CloudAuthorizationStatusEventEventHandler CloudAuthorizationStatusEvent;
    }

    [ComEventInterface(typeof(_ISTCWiFiDirectInteropEvents), typeof(_ISTCWiFiDirectInteropEvents_EventProvider)), TypeLibType((short)16), ComVisible(false), Guid("75BB6765-BDB0-4398-BBC8-E41EED78183D")]
    public interface _ISTCWiFiDirectInteropEvents_Event
    {
        /// <summary>
        /// The two events of the Wi-Fi Direct interop source, with delegate types named after them.
        /// </summary>
        event _ISTCWiFiDirectInteropEvents_ConnectionRetentionChangedEventHandler ConnectionRetentionChanged;
        event _ISTCWiFiDirectInteropEvents_QueryConnectionProcessingCompleteEventHandler QueryConnectionProcessingComplete;
    }

    #endregion
}
