#pragma warning disable 0465

using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace STCServLib
{
    #region Event providers

    /// <summary>
    /// What every provider's Dispose does: unadvise each listed helper by its cookie, then release
    /// the connection point, so the next add starts over with Init.
    /// </summary>
    internal static class EventProviderRelease
    {
        /// <summary>
        /// Takes both fields by ref, so clearing them here clears the provider's own fields. The
        /// cookie delegate lets one helper serve every provider: their sink helper types differ,
        /// but each keeps its advise cookie in m_dwCookie.
        /// </summary>
        internal static void Release(ref IConnectionPoint connectionPoint, ref ArrayList helpers, Func<object, int> cookie)
        {
            // A null connection point means nothing was advised or Release already ran, so a
            // second Dispose returns here and leaves the helper list as it is.
            if (connectionPoint == null)
                return;
            // Any exception from Unadvise or ReleaseComObject is swallowed, so Dispose does not
            // throw; the fields are cleared below either way.
            try
            {
                // Each listed helper is unadvised by its own cookie: for example, a list of three
                // helpers gives three Unadvise calls, each with that helper's cookie, on the same
                // connection point.
                foreach (object helper in helpers)
                    connectionPoint.Unadvise(cookie(helper));
                // ReleaseComObject lowers the wrapper's reference count on the native connection
                // point, and the object is not used again after this.
                Marshal.ReleaseComObject(connectionPoint);
            }
            catch (Exception) { }
            // Cleared outside the try, so a failed release still leaves both fields null for the
            // provider.
            connectionPoint = null;
            // A null helper list goes with the null connection point, the state Release itself
            // checks for first.
            helpers = null;
        }
    }

    internal sealed partial class _ISTCStreamEvents_EventProvider
    {
        /// <summary>
        /// Explicit implementation makes the event visible only through _ISTCStreamEvents_Event,
        /// and each subscription or removal is passed unchanged to add_ReadReady or
        /// remove_ReadReady.
        /// </summary>
        event _ISTCStreamEvents_ReadReadyEventHandler _ISTCStreamEvents_Event.ReadReady
        {
            add { add_ReadReady(value); }
            remove { remove_ReadReady(value); }
        }

        event _ISTCStreamEvents_WriteReadyEventHandler _ISTCStreamEvents_Event.WriteReady
        {
            add { add_WriteReady(value); }
            remove { remove_WriteReady(value); }
        }

        /// <summary>
        /// Closed forwards the same way as the other stream events; the provider keeps no handler
        /// list of its own in this declaration.
        /// </summary>
        event _ISTCStreamEvents_ClosedEventHandler _ISTCStreamEvents_Event.Closed
        {
            add { add_Closed(value); }
            remove { remove_Closed(value); }
        }

        /// <summary>
        /// StateChange is the last of the four stream events this provider forwards.
        /// </summary>
        event _ISTCStreamEvents_StateChangeEventHandler _ISTCStreamEvents_Event.StateChange
        {
            add { add_StateChange(value); }
            remove { remove_StateChange(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            // Locking the provider means two threads disposing at once run Release one after the
            // other, and the second finds the connection point null and does nothing.
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCStreamEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCInviteEvents_EventProvider
    {
        /// <summary>
        /// The invite provider has a single event, so only one accessor pair forwards here.
        /// </summary>
        event _ISTCInviteEvents_InviteCompleteEventHandler _ISTCInviteEvents_Event.InviteComplete
        {
            add { add_InviteComplete(value); }
            remove { remove_InviteComplete(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            // The lambda casts each listed helper to this provider's sink helper type to read its
            // cookie; Release calls it once per helper.
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCInviteEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCServiceEvents_EventProvider
    {
        /// <summary>
        /// StateChanged and Notify both forward to the service provider, which holds one connection
        /// point for the whole _ISTCServiceEvents source.
        /// </summary>
        event _ISTCServiceEvents_StateChangedEventHandler _ISTCServiceEvents_Event.StateChanged
        {
            add { add_StateChanged(value); }
            remove { remove_StateChanged(value); }
        }

        event _ISTCServiceEvents_NotifyEventHandler _ISTCServiceEvents_Event.Notify
        {
            add { add_Notify(value); }
            remove { remove_Notify(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            // Performs the same release as the other providers, under this provider's own lock.
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCServiceEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCDiscoveryEvents_EventProvider
    {
        /// <summary>
        /// This is the one event STCSessions exposes through _ISTCDiscoveryEvents_Event.
        /// </summary>
        event _ISTCDiscoveryEvents_SessionUpdateEventHandler _ISTCDiscoveryEvents_Event.SessionUpdate
        {
            add { add_SessionUpdate(value); }
            remove { remove_SessionUpdate(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCDiscoveryEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCAuthenticationEvents_EventProvider
    {
        /// <summary>
        /// The four authentication events share one connection point and one helper list, so
        /// disposing this provider detaches all of them together.
        /// </summary>
        event _ISTCAuthenticationEvents_PairingRequestedEventHandler _ISTCAuthenticationEvents_Event.PairingRequested
        {
            add { add_PairingRequested(value); }
            remove { remove_PairingRequested(value); }
        }

        event _ISTCAuthenticationEvents_PairingRequestCompleteEventHandler _ISTCAuthenticationEvents_Event.PairingRequestComplete
        {
            add { add_PairingRequestComplete(value); }
            remove { remove_PairingRequestComplete(value); }
        }

        event _ISTCAuthenticationEvents_ExAuthenticationStateNotifyEventHandler _ISTCAuthenticationEvents_Event.ExAuthenticationStateNotify
        {
            add { add_ExAuthenticationStateNotify(value); }
            remove { remove_ExAuthenticationStateNotify(value); }
        }

        /// <summary>
        /// IsSingletonPresent is declared on both the authentication and the invite-assist sources,
        /// and each provider forwards its own copy independently.
        /// </summary>
        event _ISTCAuthenticationEvents_IsSingletonPresentEventHandler _ISTCAuthenticationEvents_Event.IsSingletonPresent
        {
            add { add_IsSingletonPresent(value); }
            remove { remove_IsSingletonPresent(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCAuthenticationEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCGadgetEvents_EventProvider
    {
        /// <summary>
        /// The gadget source has four events, all forwarded the same way to this provider's add_
        /// and remove_ methods.
        /// </summary>
        event _ISTCGadgetEvents_HandleInvitationRequestEventHandler _ISTCGadgetEvents_Event.HandleInvitationRequest
        {
            add { add_HandleInvitationRequest(value); }
            remove { remove_HandleInvitationRequest(value); }
        }

        event _ISTCGadgetEvents_InviteCompleteEventHandler _ISTCGadgetEvents_Event.InviteComplete
        {
            add { add_InviteComplete(value); }
            remove { remove_InviteComplete(value); }
        }

        event _ISTCGadgetEvents_InviteStatusChangeEventHandler _ISTCGadgetEvents_Event.InviteStatusChange
        {
            add { add_InviteStatusChange(value); }
            remove { remove_InviteStatusChange(value); }
        }

        event _ISTCGadgetEvents_CloudAuthorizationStatusEventEventHandler _ISTCGadgetEvents_Event.CloudAuthorizationStatusEvent
        {
            add { add_CloudAuthorizationStatusEvent(value); }
            remove { remove_CloudAuthorizationStatusEvent(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            // Disposing detaches all four gadget events at once, since they share the one
            // connection point.
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCGadgetEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCWiFiDirectInteropEvents_EventProvider
    {
        /// <summary>
        /// Both Wi-Fi Direct events forward unchanged; the accessors never inspect the arguments
        /// their handler types carry.
        /// </summary>
        event _ISTCWiFiDirectInteropEvents_ConnectionRetentionChangedEventHandler _ISTCWiFiDirectInteropEvents_Event.ConnectionRetentionChanged
        {
            add { add_ConnectionRetentionChanged(value); }
            remove { remove_ConnectionRetentionChanged(value); }
        }

        event _ISTCWiFiDirectInteropEvents_QueryConnectionProcessingCompleteEventHandler _ISTCWiFiDirectInteropEvents_Event.QueryConnectionProcessingComplete
        {
            add { add_QueryConnectionProcessingComplete(value); }
            remove { remove_QueryConnectionProcessingComplete(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCWiFiDirectInteropEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCInviteAssistEvents_EventProvider
    {
        /// <summary>
        /// Five events from the invite-assist source forward here, each to an add_ or remove_
        /// method of the same name.
        /// </summary>
        event _ISTCInviteAssistEvents_InviteReceivedEventHandler _ISTCInviteAssistEvents_Event.InviteReceived
        {
            add { add_InviteReceived(value); }
            remove { remove_InviteReceived(value); }
        }

        event _ISTCInviteAssistEvents_StartGadgetEventHandler _ISTCInviteAssistEvents_Event.StartGadget
        {
            add { add_StartGadget(value); }
            remove { remove_StartGadget(value); }
        }

        event _ISTCInviteAssistEvents_MACToSessionChangedEventHandler _ISTCInviteAssistEvents_Event.MACToSessionChanged
        {
            add { add_MACToSessionChanged(value); }
            remove { remove_MACToSessionChanged(value); }
        }

        event _ISTCInviteAssistEvents_ConnectionCompleteEventHandler _ISTCInviteAssistEvents_Event.ConnectionComplete
        {
            add { add_ConnectionComplete(value); }
            remove { remove_ConnectionComplete(value); }
        }

        event _ISTCInviteAssistEvents_IsSingletonPresentEventHandler _ISTCInviteAssistEvents_Event.IsSingletonPresent
        {
            add { add_IsSingletonPresent(value); }
            remove { remove_IsSingletonPresent(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCInviteAssistEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCStreamQoSEvents_EventProvider
    {
        /// <summary>
        /// QualityException is the only way the stream quality object reports anything, since
        /// ISTCStreamQoS declares no members.
        /// </summary>
        event _ISTCStreamQoSEvents_QualityExceptionEventHandler _ISTCStreamQoSEvents_Event.QualityException
        {
            add { add_QualityException(value); }
            remove { remove_QualityException(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCStreamQoSEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _IServiceMonitorEvents_EventProvider
    {
        /// <summary>
        /// PropertyUpdated, EntityUpdated and ConsoleOutput all forward to the service monitor
        /// provider and are detached together on Dispose.
        /// </summary>
        event _IServiceMonitorEvents_PropertyUpdatedEventHandler _IServiceMonitorEvents_Event.PropertyUpdated
        {
            add { add_PropertyUpdated(value); }
            remove { remove_PropertyUpdated(value); }
        }

        event _IServiceMonitorEvents_EntityUpdatedEventHandler _IServiceMonitorEvents_Event.EntityUpdated
        {
            add { add_EntityUpdated(value); }
            remove { remove_EntityUpdated(value); }
        }

        event _IServiceMonitorEvents_ConsoleOutputEventHandler _IServiceMonitorEvents_Event.ConsoleOutput
        {
            add { add_ConsoleOutput(value); }
            remove { remove_ConsoleOutput(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_IServiceMonitorEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    internal sealed partial class _ISTCRegistrarEvents_EventProvider
    {
        /// <summary>
        /// ManifestReceived is the registrar's only event, and it forwards like the others.
        /// </summary>
        event _ISTCRegistrarEvents_ManifestReceivedEventHandler _ISTCRegistrarEvents_Event.ManifestReceived
        {
            add { add_ManifestReceived(value); }
            remove { remove_ManifestReceived(value); }
        }

        /// <summary>
        /// Called by Dispose in place of the finalizer.
        /// </summary>
        void Finalize()
        {
            // As in every provider above, only the lock and the cast to this provider's sink
            // helper type differ from a plain Release call.
            lock (this)
                EventProviderRelease.Release(ref m_ConnectionPoint, ref m_aEventSinkHelpers, helper => ((_ISTCRegistrarEvents_SinkHelper)helper).m_dwCookie);
        }
    }

    #endregion

    #region Coclass events

    /// <summary>
    /// The coclasses' events are runtime-implemented like their other members: the runtime connects
    /// the handler to the COM object's event source.
    /// </summary>
    public partial class STCStreamClass
    {
        /// <summary>
        /// Each of the four stream events takes its own delegate type, so a handler for ReadReady
        /// cannot be attached to WriteReady.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCStreamEvents_ReadReadyEventHandler ReadReady;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCStreamEvents_WriteReadyEventHandler WriteReady;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCStreamEvents_ClosedEventHandler Closed;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCStreamEvents_StateChangeEventHandler StateChange;
    }

    public partial class STCStreamQoSClass
    {
        /// <summary>
        /// The QoS class has this one event and no methods.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCStreamQoSEvents_QualityExceptionEventHandler QualityException;
    }

    public partial class STCWiFiDirectInteropClass
    {
        /// <summary>
        /// Declares two Wi-Fi Direct events, each with its own delegate type.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCWiFiDirectInteropEvents_ConnectionRetentionChangedEventHandler ConnectionRetentionChanged;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCWiFiDirectInteropEvents_QueryConnectionProcessingCompleteEventHandler QueryConnectionProcessingComplete;
    }

    public partial class ServiceMonitorClass
    {
        /// <summary>
        /// The monitor's three events mirror the three that the monitor's event provider forwards.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _IServiceMonitorEvents_PropertyUpdatedEventHandler PropertyUpdated;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _IServiceMonitorEvents_EntityUpdatedEventHandler EntityUpdated;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _IServiceMonitorEvents_ConsoleOutputEventHandler ConsoleOutput;
    }

    public partial class STCInviteAssistantClass
    {
        /// <summary>
        /// All five invite-assist events are declared here, matching the five accessor pairs of
        /// _ISTCInviteAssistEvents_EventProvider.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCInviteAssistEvents_InviteReceivedEventHandler InviteReceived;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCInviteAssistEvents_StartGadgetEventHandler StartGadget;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCInviteAssistEvents_MACToSessionChangedEventHandler MACToSessionChanged;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCInviteAssistEvents_ConnectionCompleteEventHandler ConnectionComplete;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCInviteAssistEvents_IsSingletonPresentEventHandler IsSingletonPresent;
    }

    public partial class STCInviteClass
    {
        /// <summary>
        /// InviteComplete here uses the invite source's delegate, not the gadget source's delegate
        /// of the same event name.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCInviteEvents_InviteCompleteEventHandler InviteComplete;
    }

    public partial class STCServiceClass
    {
        /// <summary>
        /// Read-only, with only a getter, which carries the same DispId 1 as the property so
        /// late-bound reads resolve to it.
        /// </summary>
        [DispId(1)]
        public virtual extern ServiceState_t state { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        /// <summary>
        /// The getter's BSTR result is turned into a managed string, and DispId 2 sits on both the
        /// property and the getter.
        /// </summary>
        [DispId(2)]
        public virtual extern string LocalSessionGUID { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)][return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// StateChanged and Notify are the two events of the service source, the same two that
        /// _ISTCServiceEvents_EventProvider forwards.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCServiceEvents_StateChangedEventHandler StateChanged;
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCServiceEvents_NotifyEventHandler Notify;
    }

    public partial class STCSessionsClass
    {
        /// <summary>
        /// SessionUpdate is the sessions class's only event, and it comes from the discovery
        /// source.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern event _ISTCDiscoveryEvents_SessionUpdateEventHandler SessionUpdate;
    }

    #endregion
}
