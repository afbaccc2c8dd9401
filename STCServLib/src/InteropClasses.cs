/*
 * Bridges COM connection-point events to .NET delegates for three event interfaces, and declares
 * value enumerations and the IObjectSafety interface. Each event provider wraps an object that
 * must be an IConnectionPointContainer. The first handler added looks up one connection point by a
 * fixed interface ID. Every handler then gets its own sink helper, which is advised separately and
 * kept in a shared list together with its cookie. Sink helpers receive the COM callbacks and pass
 * each one to the delegate held for it, skipping null delegates. Removing the last listed sink
 * unadvises it, releases the connection point and clears the list, so a later add starts over; all
 * add and remove calls on one provider lock that provider.
 */
#pragma warning disable 1591

namespace STCServLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _ISTCAuthenticationEvents_EventProvider : _ISTCAuthenticationEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor and kept for the provider's lifetime; Init queries it again
        /// each time the connection point has been released.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per added handler, across all four events, in the order they were added.
        /// It is null before the first add and again after the last removal, and it is always
        /// created and cleared together with m_ConnectionPoint, so add code can append to it
        /// whenever m_ConnectionPoint is non-null.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means no subscription is active; the add methods treat that as the signal to call
        /// Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Looks up the connection point for the event interface whose ID is built from the 16
        /// bytes below, then starts an empty sink list. It is only called from add methods, under
        /// the lock, when m_ConnectionPoint is null. If FindConnectionPoint fails, the interop
        /// layer throws before the field is assigned, so the provider stays unsubscribed and the
        /// next add tries again.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmp = null;
            // The Guid(byte[]) constructor requires exactly 16 bytes and reads the first three
            // groups in little-endian order.
            System.Guid tmp_guid = new System.Guid(new byte[] { 0xA3, 0xB8, 0x5A, 0x28, 0xEA, 0xB7, 0x31, 0x4B, 0x8A, 0xF7, 0xCA, 0x53, 0x62, 0x0D, 0x93, 0x5F });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out tmp);
            m_ConnectionPoint = (IConnectionPoint)tmp;
            // By the invariant on m_aEventSinkHelpers, the list is already null when this runs, so
            // no live sinks are discarded.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Subscribes one handler by advising a fresh sink helper on the shared connection point.
        /// Adding the same handler twice creates two sinks with two cookies, so it is called twice
        /// per event until it has been removed twice.
        /// </summary>
        public void add_PairingRequested(_ISTCAuthenticationEvents_PairingRequestedEventHandler handler)
        {
            // Locking the provider makes the lazy Init, the Advise and the list append one step
            // with respect to other add and remove calls on this instance.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCAuthenticationEvents_SinkHelper tmp_EventSinkHelper = new _ISTCAuthenticationEvents_SinkHelper();
                int tmp_cookie;
                // The returned cookie is what Unadvise needs later. If Advise throws, nothing is
                // added to the list, though Init may already have run.
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                // This delegate slot is what remove_PairingRequested matches on to find the helper
                // again.
                tmp_EventSinkHelper.m_PairingRequestedDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Unsubscribes the first sink whose PairingRequested delegate equals handler; delegate
        /// equality compares target and method, so a new delegate made from the same method and
        /// object still matches. A handler that was never added, or a call with nothing subscribed,
        /// does nothing.
        /// </summary>
        public void remove_PairingRequested(_ISTCAuthenticationEvents_PairingRequestedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                // Read before RemoveAt, so it still counts the sink being removed.
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCAuthenticationEvents_SinkHelper tmp_EventSinkHelper = (_ISTCAuthenticationEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_PairingRequestedDelegate != null) && (tmp_EventSinkHelper.m_PairingRequestedDelegate.Equals(handler)))
                    {
                        // RemoveAt shifts later entries down; that does not disturb the loop
                        // because it exits right after.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        // Example: with two listed sinks, tmp_count is 2, so removing one keeps
                        // the connection point for the other. With one sink, tmp_count is 1 and
                        // the subscription is torn down below.
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        // Releases this provider's reference on the connection point. Nulling both
                        // fields afterwards restores the never-subscribed state, so the next add
                        // calls Init again.
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same path as add_PairingRequested, but the handler goes into the helper's
        /// PairingRequestComplete slot, the only slot remove_PairingRequestComplete checks.
        /// </summary>
        public void add_PairingRequestComplete(_ISTCAuthenticationEvents_PairingRequestCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }

                _ISTCAuthenticationEvents_SinkHelper tmp_EventSinkHelper = new _ISTCAuthenticationEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_PairingRequestCompleteDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Checks only the PairingRequestComplete slot, so handlers added through the other add
        /// methods are never removed here.
        /// </summary>
        public void remove_PairingRequestComplete(_ISTCAuthenticationEvents_PairingRequestCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCAuthenticationEvents_SinkHelper tmp_EventSinkHelper = (_ISTCAuthenticationEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_PairingRequestCompleteDelegate != null) && (tmp_EventSinkHelper.m_PairingRequestCompleteDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        // The list is shared by all four events, so a sink for another event still
                        // counts here. Example: one PairingRequested sink and one
                        // PairingRequestComplete sink give tmp_count 2, and the connection point
                        // is kept.
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription path, storing the handler in the ExAuthenticationStateNotify slot of
        /// its own helper.
        /// </summary>
        public void add_ExAuthenticationStateNotify(_ISTCAuthenticationEvents_ExAuthenticationStateNotifyEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCAuthenticationEvents_SinkHelper tmp_EventSinkHelper = new _ISTCAuthenticationEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_ExAuthenticationStateNotifyDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Removes at most one matching sink per call and releases the connection point only when
        /// that sink was the last one listed.
        /// </summary>
        public void remove_ExAuthenticationStateNotify(_ISTCAuthenticationEvents_ExAuthenticationStateNotifyEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCAuthenticationEvents_SinkHelper tmp_EventSinkHelper = (_ISTCAuthenticationEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_ExAuthenticationStateNotifyDelegate != null) && (tmp_EventSinkHelper.m_ExAuthenticationStateNotifyDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription path, storing the handler in the IsSingletonPresent slot.
        /// </summary>
        public void add_IsSingletonPresent(_ISTCAuthenticationEvents_IsSingletonPresentEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCAuthenticationEvents_SinkHelper tmp_EventSinkHelper = new _ISTCAuthenticationEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_IsSingletonPresentDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Matches on the IsSingletonPresent slot; an unknown handler or an empty provider leaves
        /// all state unchanged.
        /// </summary>
        public void remove_IsSingletonPresent(_ISTCAuthenticationEvents_IsSingletonPresentEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCAuthenticationEvents_SinkHelper tmp_EventSinkHelper = (_ISTCAuthenticationEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_IsSingletonPresentDelegate != null) && (tmp_EventSinkHelper.m_IsSingletonPresentDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when container is not an IConnectionPointContainer.
        /// No connection point is looked up here; that waits for the first add.
        /// </summary>
        public _ISTCAuthenticationEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Runs the class's Finalize method directly, then GC.SuppressFinalize tells the runtime
        /// not to call the finalizer again for this object.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// FHidden hides the class from type-library browsers, and ClassInterfaceType.None means no
    /// class interface is generated, so COM reaches it only through _ISTCGadgetEvents.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ISTCGadgetEvents_SinkHelper : _ISTCGadgetEvents
    {
        /// <summary>
        /// One delegate slot per callback method below; the gadget provider fills exactly one slot
        /// on each helper it creates.
        /// </summary>
        public _ISTCGadgetEvents_HandleInvitationRequestEventHandler m_HandleInvitationRequestDelegate;
        public _ISTCGadgetEvents_InviteCompleteEventHandler m_InviteCompleteDelegate;
        public _ISTCGadgetEvents_InviteStatusChangeEventHandler m_InviteStatusChangeDelegate;
        public _ISTCGadgetEvents_CloudAuthorizationStatusEventEventHandler m_CloudAuthorizationStatusEventDelegate;
        /// <summary>
        /// Cookie from IConnectionPoint.Advise, kept so the provider can Unadvise exactly this
        /// sink.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Called by the COM source; passes every argument on unchanged. When this slot is null the
        /// call does nothing, which is how helpers advised for other gadget events ignore it.
        /// </summary>
        public void HandleInvitationRequest(uint Serial, string PeerEmail, string PeerDeviceGuid, string SubsystemFilterGuid, string SubsystemFilterGuidType, uint AuxGuidMask, string InviteData)
        {
            if (m_HandleInvitationRequestDelegate != null)
            {
                m_HandleInvitationRequestDelegate(Serial, PeerEmail, PeerDeviceGuid, SubsystemFilterGuid, SubsystemFilterGuidType, AuxGuidMask, InviteData);
            }
        }

        /// <summary>
        /// Passes the stream object through unchanged to the InviteComplete delegate, if one is
        /// set.
        /// </summary>
        public void InviteComplete(uint LocalSerial, InviteStatus_t ConnectResult, string InviteeEmail, STCStream Stream)
        {
            if (m_InviteCompleteDelegate != null)
            {
                m_InviteCompleteDelegate(LocalSerial, ConnectResult, InviteeEmail, Stream);
            }
        }

        /// <summary>
        /// Forwards the serial and status only when the InviteStatusChange slot is set.
        /// </summary>
        public void InviteStatusChange(uint LocalSerial, InviteStatus_t CurrentStatus)
        {
            if (m_InviteStatusChangeDelegate != null)
            {
                m_InviteStatusChangeDelegate(LocalSerial, CurrentStatus);
            }
        }

        /// <summary>
        /// Forwards the email and reason only when the CloudAuthorizationStatusEvent slot is set.
        /// </summary>
        public void CloudAuthorizationStatusEvent(string Email, STCCloudAuthorizationReason_t Reason)
        {
            if (m_CloudAuthorizationStatusEventDelegate != null)
            {
                m_CloudAuthorizationStatusEventDelegate(Email, Reason);
            }
        }

        /// <summary>
        /// Internal, so only this assembly creates helpers; the assignments restate the defaults
        /// the fields already have.
        /// </summary>
        internal _ISTCGadgetEvents_SinkHelper()
        {
            //Initialized to default values
            m_dwCookie = 0;
            m_HandleInvitationRequestDelegate = null;
            m_InviteCompleteDelegate = null;
            m_InviteStatusChangeDelegate = null;
            m_CloudAuthorizationStatusEventDelegate = null;
        }
    }

    internal sealed partial class _ISTCGadgetEvents_EventProvider : _ISTCGadgetEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Held from construction on; needed each time Init runs after a full teardown.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Shared by all four gadget events; null exactly when m_ConnectionPoint is null.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Same lazy lookup as the authentication provider, for the gadget event interface ID built
        /// from the bytes below; a failing lookup throws and leaves the provider unsubscribed.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmp = null;
            System.Guid tmp_guid = new System.Guid(new byte[] { 0xD4, 0xF5, 0xD8, 0x7D, 0xD2, 0x38, 0x7B, 0x49, 0xA3, 0xA3, 0x1B, 0x38, 0x2A, 0xAA, 0xEC, 0x21 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out tmp);
            m_ConnectionPoint = (IConnectionPoint)tmp;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Advises a new helper whose only filled slot is HandleInvitationRequest, and records it
        /// with its cookie under the lock.
        /// </summary>
        public void add_HandleInvitationRequest(_ISTCGadgetEvents_HandleInvitationRequestEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCGadgetEvents_SinkHelper tmp_EventSinkHelper = new _ISTCGadgetEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_HandleInvitationRequestDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose HandleInvitationRequest slot equals handler, unadvising
        /// it by its cookie.
        /// </summary>
        public void remove_HandleInvitationRequest(_ISTCGadgetEvents_HandleInvitationRequestEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCGadgetEvents_SinkHelper tmp_EventSinkHelper = (_ISTCGadgetEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_HandleInvitationRequestDelegate != null) && (tmp_EventSinkHelper.m_HandleInvitationRequestDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        // Example: helpers for HandleInvitationRequest and InviteComplete give
                        // tmp_count 2, so the connection point stays open for InviteComplete.
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        // Reached only when the removed helper was the last one listed; afterwards
                        // the next add runs Init again.
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same path, filling the InviteComplete slot; each call adds one more advised sink.
        /// </summary>
        public void add_InviteComplete(_ISTCGadgetEvents_InviteCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCGadgetEvents_SinkHelper tmp_EventSinkHelper = new _ISTCGadgetEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_InviteCompleteDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Matches on the InviteComplete slot only; nothing happens if no helper matches.
        /// </summary>
        public void remove_InviteComplete(_ISTCGadgetEvents_InviteCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCGadgetEvents_SinkHelper tmp_EventSinkHelper = (_ISTCGadgetEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_InviteCompleteDelegate != null) && (tmp_EventSinkHelper.m_InviteCompleteDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same path, filling the InviteStatusChange slot.
        /// </summary>
        public void add_InviteStatusChange(_ISTCGadgetEvents_InviteStatusChangeEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCGadgetEvents_SinkHelper tmp_EventSinkHelper = new _ISTCGadgetEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_InviteStatusChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Matches on the InviteStatusChange slot and removes at most one helper per call.
        /// </summary>
        public void remove_InviteStatusChange(_ISTCGadgetEvents_InviteStatusChangeEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCGadgetEvents_SinkHelper tmp_EventSinkHelper = (_ISTCGadgetEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_InviteStatusChangeDelegate != null) && (tmp_EventSinkHelper.m_InviteStatusChangeDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same path, filling the CloudAuthorizationStatusEvent slot.
        /// </summary>
        public void add_CloudAuthorizationStatusEvent(_ISTCGadgetEvents_CloudAuthorizationStatusEventEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCGadgetEvents_SinkHelper tmp_EventSinkHelper = new _ISTCGadgetEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_CloudAuthorizationStatusEventDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Matches on the CloudAuthorizationStatusEvent slot; an empty or torn-down provider
        /// returns at the null check.
        /// </summary>
        public void remove_CloudAuthorizationStatusEvent(_ISTCGadgetEvents_CloudAuthorizationStatusEventEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCGadgetEvents_SinkHelper tmp_EventSinkHelper = (_ISTCGadgetEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_CloudAuthorizationStatusEventDelegate != null) && (tmp_EventSinkHelper.m_CloudAuthorizationStatusEventDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Throws InvalidCastException unless container implements IConnectionPointContainer; no
        /// subscription is made yet.
        /// </summary>
        public _ISTCGadgetEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Calls Finalize directly and then suppresses the runtime's own finalizer call.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Same COM visibility as the gadget helper: hidden from type libraries, exposed only through
    /// _ISTCWiFiDirectInteropEvents.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ISTCWiFiDirectInteropEvents_SinkHelper : _ISTCWiFiDirectInteropEvents
    {
        /// <summary>
        /// Two slots matching the two callbacks; the provider sets one of them per helper.
        /// </summary>
        public _ISTCWiFiDirectInteropEvents_ConnectionRetentionChangedEventHandler m_ConnectionRetentionChangedDelegate;
        public _ISTCWiFiDirectInteropEvents_QueryConnectionProcessingCompleteEventHandler m_QueryConnectionProcessingCompleteDelegate;
        /// <summary>
        /// Advise cookie used by the provider to Unadvise this helper.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Forwards the serial and retention status only when the ConnectionRetentionChanged slot
        /// is set.
        /// </summary>
        public void ConnectionRetentionChanged(uint LocalSerial, ConnectionRetentionStatus_t RetentionStatus)
        {
            if (m_ConnectionRetentionChangedDelegate != null)
            {
                m_ConnectionRetentionChangedDelegate(LocalSerial, RetentionStatus);
            }
        }

        /// <summary>
        /// Forwards the processing result only when the QueryConnectionProcessingComplete slot is
        /// set.
        /// </summary>
        public void QueryConnectionProcessingComplete(uint LocalSerial, ConnectionProcessingResult_t ProcessingResult)
        {
            if (m_QueryConnectionProcessingCompleteDelegate != null)
            {
                m_QueryConnectionProcessingCompleteDelegate(LocalSerial, ProcessingResult);
            }
        }

        /// <summary>
        /// Internal constructor; the assignments match the field defaults.
        /// </summary>
        internal _ISTCWiFiDirectInteropEvents_SinkHelper()
        {
            //Initialized to default values
            m_dwCookie = 0;
            m_ConnectionRetentionChangedDelegate = null;
            m_QueryConnectionProcessingCompleteDelegate = null;
        }
    }

    internal sealed partial class _ISTCWiFiDirectInteropEvents_EventProvider : _ISTCWiFiDirectInteropEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Kept for repeated Init calls after teardown.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Shared by both events of this interface; null exactly when m_ConnectionPoint is null.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Looks up the connection point for the ID built from the bytes below and starts an empty
        /// list; called only under the lock when nothing is subscribed.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmp = null;
            System.Guid tmp_guid = new System.Guid(new byte[] { 0x76, 0xBB, 0xF2, 0x00, 0x3E, 0x60, 0x8D, 0x44, 0x8F, 0xDC, 0xD0, 0x9A, 0xC5, 0xDD, 0x99, 0x60 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out tmp);
            m_ConnectionPoint = (IConnectionPoint)tmp;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Advises a new helper carrying only the ConnectionRetentionChanged delegate and records
        /// it with its cookie.
        /// </summary>
        public void add_ConnectionRetentionChanged(_ISTCWiFiDirectInteropEvents_ConnectionRetentionChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCWiFiDirectInteropEvents_SinkHelper tmp_EventSinkHelper = new _ISTCWiFiDirectInteropEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_ConnectionRetentionChangedDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose ConnectionRetentionChanged slot equals handler.
        /// </summary>
        public void remove_ConnectionRetentionChanged(_ISTCWiFiDirectInteropEvents_ConnectionRetentionChangedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCWiFiDirectInteropEvents_SinkHelper tmp_EventSinkHelper = (_ISTCWiFiDirectInteropEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_ConnectionRetentionChangedDelegate != null) && (tmp_EventSinkHelper.m_ConnectionRetentionChangedDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        // With only two events here, a remaining QueryConnectionProcessingComplete
                        // helper is enough to keep the connection point open.
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same path, filling the QueryConnectionProcessingComplete slot.
        /// </summary>
        public void add_QueryConnectionProcessingComplete(_ISTCWiFiDirectInteropEvents_QueryConnectionProcessingCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _ISTCWiFiDirectInteropEvents_SinkHelper tmp_EventSinkHelper = new _ISTCWiFiDirectInteropEvents_SinkHelper();
                int tmp_cookie;
                m_ConnectionPoint.Advise(tmp_EventSinkHelper, out tmp_cookie);
                tmp_EventSinkHelper.m_dwCookie = tmp_cookie;
                tmp_EventSinkHelper.m_QueryConnectionProcessingCompleteDelegate = handler;
                this.m_aEventSinkHelpers.Add(tmp_EventSinkHelper);
            }
        }

        /// <summary>
        /// Matches on the QueryConnectionProcessingComplete slot and tears down the subscription
        /// only when its helper was the last one.
        /// </summary>
        public void remove_QueryConnectionProcessingComplete(_ISTCWiFiDirectInteropEvents_QueryConnectionProcessingCompleteEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int tmp_count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < tmp_count; index++)
                {
                    _ISTCWiFiDirectInteropEvents_SinkHelper tmp_EventSinkHelper = (_ISTCWiFiDirectInteropEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((tmp_EventSinkHelper.m_QueryConnectionProcessingCompleteDelegate != null) && (tmp_EventSinkHelper.m_QueryConnectionProcessingCompleteDelegate.Equals(handler)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(tmp_EventSinkHelper.m_dwCookie);
                        if (tmp_count > 1)
                        {
                            break;
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The cast throws if container is not an IConnectionPointContainer; lookup waits for the
        /// first add.
        /// </summary>
        public _ISTCWiFiDirectInteropEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Calls Finalize directly, then GC.SuppressFinalize prevents a second finalizer run.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}

namespace STCServLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    #region Enumerations

    /// <summary>
    /// The numbers are explicit so the values match the integers exchanged with the COM component;
    /// renumbering would change what each value means there.
    /// </summary>
    public enum CallbackAction_t
    {
        ForAnyInvitee = 0,
        ForAllInvitees = 0x1
    }

    public enum CloseReason_t
    {
        ClosedGracefully = 0,
        ClosedAbandoned = 0x1
    }

    public enum ConnectTimeoutAction_t
    {
        ProceedNormally = 0,
        TakeNoAction = 0x1
    }

    /// <summary>
    /// Arrives in QueryConnectionProcessingComplete as a number, so these values must keep their
    /// integers.
    /// </summary>
    public enum ConnectionProcessingResult_t
    {
        NotInterested = 0,
        Accepted = 0x1,
        Rejected = 0x2,
        ExpectedAndIgnored = 0x3,
        TimedOutNotSeen = 0x4,
        TimedOutWithoutDecision = 0x5
    }

    /// <summary>
    /// Delivered through ConnectionRetentionChanged; the integers identify the status on the COM
    /// side.
    /// </summary>
    public enum ConnectionRetentionStatus_t
    {
        RetentionRequestPending = 0,
        ConnectionRetained = 0x1,
        RequestAbandoned = 0x2,
        RequestAbandonedLostConnection = 0x3
    }

    public enum EventType_t
    {
        EnterState = 0,
        LeaveState = 0x1,
        SingleEvent = 0x2
    }

    /// <summary>
    /// Values carry explicit integers like the other enumerations, so their order and numbers must
    /// stay fixed.
    /// </summary>
    public enum ExAuthenticationState_t
    {
        ExAuthNoOp = 0,
        ExAuthExtendedParms = 0x1,
        ExAuthUserCloudAuthRequiredNow = 0x2,
        ExAuthUserCloudReauthRequiredNow = 0x3,
        ExtAuthGadgetRegisteredToInvisibleUser = 0x4
    }

    public enum ExtendedConnectionResult_t
    {
        ConnectionSuccessful = 0,
        FailedNoSubsystems = 0x1,
        FailedNoRoutes = 0x2
    }

    public enum FilterGuidType_t
    {
        FilterUndefined = 0,
        FilterEveryone = 0x1,
        FilterApplicationGuid = 0x2,
        FilterApplicationClass = 0x3,
        FilterUserGuid = 0x4
    }

    public enum GadgetStartResponse_t
    {
        GadgetStarted = 0,
        GadgetNotFound = 0x1,
        GadgetStartTimedOut = 0x2
    }

    #endregion

    #region Interfaces

    /// <summary>
    /// The IID is the standard one for IObjectSafety; with ComImport and an IUnknown-only layout,
    /// the two methods' declaration order defines their vtable slots and must not change.
    /// </summary>
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// Reports, for interface riid, which safety option bits the object supports and which are
        /// currently enabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);
        /// <summary>
        /// Changes only the option bits selected by dwOptionSetMask, setting them to the matching
        /// bits of dwEnabledOptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }

    #endregion
}
