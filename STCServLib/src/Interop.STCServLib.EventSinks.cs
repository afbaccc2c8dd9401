/*
 * Connects COM connection-point events to .NET delegates for several event interfaces. Each event
 * provider wraps the source object as an IConnectionPointContainer and looks up the interface's
 * connection point on the first add. Every add then creates a new sink helper, advises it on that
 * connection point, stores the returned cookie and the caller's delegate in it, and keeps it in a
 * list. When the source raises an event, each advised helper's method runs and passes the
 * arguments to its delegate if one is set. A remove unadvises the first helper holding an equal
 * delegate and releases the connection point once the list is empty; adds and removes on one
 * provider all lock that provider, so list, cookies and connection point change together.
 */
namespace STCServLib
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    #region EventProvider
    // Defines a helper provider class for the 'ISTCInviteAssistEvents' event interface.
    internal sealed partial class _ISTCInviteAssistEvents_EventProvider
                : _ISTCInviteAssistEvents_Event, IDisposable
    {
        // Maintain a reference to the connection point container
        // that created the connection point.
        private IConnectionPointContainer m_ConnectionPointContainer;

        // A list of all the registered event sink helpers.
        private ArrayList m_aEventSinkHelpers;

        // The cached IConnectionPoint object used to manage event registrations.
        private IConnectionPoint m_ConnectionPoint;

        // Private function called to find the IConnectionPoint object.
        private void Init()
        {
            // Runs only from an add method, inside its lock, when no connection point is cached;
            // it creates the connection point and a new empty helper list together, and a remove
            // clears both together when the last handler goes.
            IConnectionPoint tmpConnectionPoint = null;
            // Interface id of the outgoing event interface whose connection point is requested;
            // FindConnectionPoint matches it against the interfaces the container exposes.
            Guid tmpIID = new Guid(0xecdfbfff, (ushort)0x5c46, (ushort)0x4be7, (byte)0x95, (byte)0x63, (byte)0x2c, (byte)0xdf, (byte)0x5f, (byte)0x4e, (byte)0x9d, (byte)0x4a);

            // Asks the source object for the connection point of that interface; the result is
            // cached in m_ConnectionPoint and reused by every later add and remove until the last
            // handler is removed.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = (IConnectionPoint)tmpConnectionPoint;
            // The list is created here rather than in the constructor, so a provider that fell to
            // zero handlers and dropped its list gets a fresh one on its next add.
            m_aEventSinkHelpers = new ArrayList();
        }

        // Events available for registration.

        // InviteReceived Event.
        public void add_InviteReceived(_ISTCInviteAssistEvents_InviteReceivedEventHandler Param_InviteReceivedDelegate)
        {
            // Locks the provider instance itself; every add and remove on this provider takes the
            // same lock, so a remove cannot release the connection point while an add is advising
            // on it.
            lock (this)
            {
                // A null connection point means either no handler was ever added or the last one
                // was removed; in both cases Init must run again before Advise can be called.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Each registration gets its own sink helper, even when the same delegate is added
                // twice: two adds of one delegate give two helpers, two cookies and two calls per
                // event, and need two removes.
                _ISTCInviteAssistEvents_SinkHelper tmp_InviteReceivedEventSinkHelper = new _ISTCInviteAssistEvents_SinkHelper();
                int dwCookie = 0;
                // Advise subscribes the helper to the whole event interface, so the source calls
                // it for every event of that interface, not only InviteReceived; its other
                // delegate fields stay null, which makes those calls do nothing.
                m_ConnectionPoint.Advise(tmp_InviteReceivedEventSinkHelper, out dwCookie);
                // The cookie is stored in the helper because Unadvise in the matching remove needs
                // exactly this value to detach this one helper.
                tmp_InviteReceivedEventSinkHelper.m_dwCookie = dwCookie;
                tmp_InviteReceivedEventSinkHelper.m_InviteReceivedDelegate = Param_InviteReceivedDelegate;
                // The helper is listed only after Advise has returned; if Advise throws, it is
                // never added and the remove methods never see it.
                m_aEventSinkHelpers.Add(tmp_InviteReceivedEventSinkHelper);
            }
        }

        /// <summary>
        /// Removes one registration: the first listed helper whose InviteReceived delegate equals
        /// the argument. Delegate Equals compares target and method, so a new delegate built from
        /// the same method and object matches one added earlier.
        /// </summary>
        public void remove_InviteReceived(_ISTCInviteAssistEvents_InviteReceivedEventHandler Param_InviteReceivedDelegate)
        {
            lock (this)
            {
                // A null list means nothing is registered (no add yet, or everything removed), so
                // the call does nothing; a delegate that was never added also passes through the
                // loop with no effect.
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    // The count is read before any removal; the loop breaks right after its single
                    // RemoveAt, so the shifted indices are never visited.
                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _ISTCInviteAssistEvents_SinkHelper tmp = (_ISTCInviteAssistEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Helpers for other events of this interface share the list, but their
                        // InviteReceived field is null and the null check skips them.
                        if ((tmp.m_InviteReceivedDelegate != null) && (tmp.m_InviteReceivedDelegate.Equals(Param_InviteReceivedDelegate)))
                        {
                            // The helper leaves the list before Unadvise; afterwards the only
                            // remaining reference to it is the one the connection point holds
                            // until Unadvise completes.
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Detaches just this helper from the connection point, using the
                            // cookie Advise returned in the add method; other helpers stay
                            // advised.
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // cnt == 1 means this was the only helper, so the list is now empty.
                            // Example: after two adds, the first remove sees cnt 2 and keeps the
                            // connection point; the second sees cnt 1 and clears everything.
                            if (cnt == 1)
                            {
                                // Releases the runtime wrapper's reference to the connection
                                // point; nulling both fields afterwards makes the next add call
                                // Init and look the connection point up again.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stops after one match, so duplicate registrations of the same
                            // delegate are removed one per call, in the order they were added.
                            break;
                        }
                    }
                }
            }
        }

        // StartGadget Event.
        public void add_StartGadget(_ISTCInviteAssistEvents_StartGadgetEventHandler Param_StartGadgetDelegate)
        {
            // Same steps as the InviteReceived add: take the lock, run Init lazily, then create
            // one new helper for this call.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISTCInviteAssistEvents_SinkHelper tmp_StartGadgetEventSinkHelper = new _ISTCInviteAssistEvents_SinkHelper();
                int dwCookie = 0;
                // This helper has only m_StartGadgetDelegate set; the source still calls its other
                // event methods, which do nothing because those delegates are null.
                m_ConnectionPoint.Advise(tmp_StartGadgetEventSinkHelper, out dwCookie);
                tmp_StartGadgetEventSinkHelper.m_dwCookie = dwCookie;
                tmp_StartGadgetEventSinkHelper.m_StartGadgetDelegate = Param_StartGadgetDelegate;
                // All events of this interface share one list and one connection point, so adding
                // a StartGadget handler after an InviteReceived handler reuses the connection
                // point found by the first add.
                m_aEventSinkHelpers.Add(tmp_StartGadgetEventSinkHelper);
            }
        }

        /// <summary>
        /// Follows the same scan as remove_InviteReceived but matches on the StartGadget delegate
        /// field.
        /// </summary>
        public void remove_StartGadget(_ISTCInviteAssistEvents_StartGadgetEventHandler Param_StartGadgetDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _ISTCInviteAssistEvents_SinkHelper tmp = (_ISTCInviteAssistEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((tmp.m_StartGadgetDelegate != null) && (tmp.m_StartGadgetDelegate.Equals(Param_StartGadgetDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // The count covers helpers of every event in this interface, so the
                            // connection point is released only when no handler of any event is
                            // left, not when the last StartGadget handler goes.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // MACToSessionChanged Event.
        public void add_MACToSessionChanged(_ISTCInviteAssistEvents_MACToSessionChangedEventHandler Param_MACToSessionChangedDelegate)
        {
            // Shares the lock with every other add and remove of this provider, so registrations
            // for different events are serialized too.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISTCInviteAssistEvents_SinkHelper tmp_MACToSessionChangedEventSinkHelper = new _ISTCInviteAssistEvents_SinkHelper();
                int dwCookie = 0;
                // Each Advise returns its own cookie; keeping it per helper lets one of several
                // handlers be removed without disturbing the others.
                m_ConnectionPoint.Advise(tmp_MACToSessionChangedEventSinkHelper, out dwCookie);
                tmp_MACToSessionChangedEventSinkHelper.m_dwCookie = dwCookie;
                tmp_MACToSessionChangedEventSinkHelper.m_MACToSessionChangedDelegate = Param_MACToSessionChangedDelegate;
                m_aEventSinkHelpers.Add(tmp_MACToSessionChangedEventSinkHelper);
            }
        }

        /// <summary>
        /// Matches on m_MACToSessionChangedDelegate; helpers added through the other add methods
        /// have this field null and never match.
        /// </summary>
        public void remove_MACToSessionChanged(_ISTCInviteAssistEvents_MACToSessionChangedEventHandler Param_MACToSessionChangedDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _ISTCInviteAssistEvents_SinkHelper tmp = (_ISTCInviteAssistEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((tmp.m_MACToSessionChangedDelegate != null) && (tmp.m_MACToSessionChangedDelegate.Equals(Param_MACToSessionChangedDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // Example: with one MACToSessionChanged and one ConnectionComplete
                            // handler, removing either sees cnt 2 and keeps the connection point
                            // for the other.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // ConnectionComplete Event.
        public void add_ConnectionComplete(_ISTCInviteAssistEvents_ConnectionCompleteEventHandler Param_ConnectionCompleteDelegate)
        {
            // Lazy lookup again: constructing a provider never touches the connection point, so
            // the source is not advised until some handler is added.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISTCInviteAssistEvents_SinkHelper tmp_ConnectionCompleteEventSinkHelper = new _ISTCInviteAssistEvents_SinkHelper();
                int dwCookie = 0;
                // If the connection point rejects the sink, Advise throws before the delegate or
                // cookie is stored and the list is unchanged.
                m_ConnectionPoint.Advise(tmp_ConnectionCompleteEventSinkHelper, out dwCookie);
                tmp_ConnectionCompleteEventSinkHelper.m_dwCookie = dwCookie;
                tmp_ConnectionCompleteEventSinkHelper.m_ConnectionCompleteDelegate = Param_ConnectionCompleteDelegate;
                m_aEventSinkHelpers.Add(tmp_ConnectionCompleteEventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose ConnectionComplete delegate equals the argument; the
        /// loop, unadvise and release steps are the same as for the other events.
        /// </summary>
        public void remove_ConnectionComplete(_ISTCInviteAssistEvents_ConnectionCompleteEventHandler Param_ConnectionCompleteDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _ISTCInviteAssistEvents_SinkHelper tmp = (_ISTCInviteAssistEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((tmp.m_ConnectionCompleteDelegate != null) && (tmp.m_ConnectionCompleteDelegate.Equals(Param_ConnectionCompleteDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                // With the connection point null again, the next add of any event
                                // of this interface goes through Init.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // IsSingletonPresent Event.
        public void add_IsSingletonPresent(_ISTCInviteAssistEvents_IsSingletonPresentEventHandler Param_IsSingletonPresentDelegate)
        {
            // Takes the provider lock before reading m_ConnectionPoint, so two first adds cannot
            // both run Init.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISTCInviteAssistEvents_SinkHelper tmp_IsSingletonPresentEventSinkHelper = new _ISTCInviteAssistEvents_SinkHelper();
                int dwCookie = 0;
                // Registers the helper on the connection point; the source can call it as soon as
                // this returns, which happens under the lock but before the delegate is stored on
                // the next line.
                m_ConnectionPoint.Advise(tmp_IsSingletonPresentEventSinkHelper, out dwCookie);
                tmp_IsSingletonPresentEventSinkHelper.m_dwCookie = dwCookie;
                tmp_IsSingletonPresentEventSinkHelper.m_IsSingletonPresentDelegate = Param_IsSingletonPresentDelegate;
                m_aEventSinkHelpers.Add(tmp_IsSingletonPresentEventSinkHelper);
            }
        }

        /// <summary>
        /// Removes one IsSingletonPresent registration; a call with a delegate that was already
        /// removed finds no match and leaves state unchanged.
        /// </summary>
        public void remove_IsSingletonPresent(_ISTCInviteAssistEvents_IsSingletonPresentEventHandler Param_IsSingletonPresentDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _ISTCInviteAssistEvents_SinkHelper tmp = (_ISTCInviteAssistEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((tmp.m_IsSingletonPresentDelegate != null) && (tmp.m_IsSingletonPresentDelegate.Equals(Param_IsSingletonPresentDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            if (cnt == 1)
                            {
                                // Last handler of the interface removed: the connection point is
                                // released and both cached fields reset to their never-initialized
                                // state.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // Constructor.
        public _ISTCInviteAssistEvents_EventProvider(System.Object RCWofConnectionPointHere)
        {
            // Casts the given runtime callable wrapper to IConnectionPointContainer; an object
            // that lacks that interface fails here with InvalidCastException rather than on the
            // first add. No connection point is looked up yet.
            m_ConnectionPointContainer = (IConnectionPointContainer)RCWofConnectionPointHere;
        }

        // Dispose.
        public void Dispose()
        {
            // Calls the class's Finalize method directly, then tells the garbage collector not to
            // run the finalizer for this instance later.
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
    #endregion EventProvider

    #region EventSinkHelper
    // Defines a COM visible class that is used to sink and deflect
    // the event interface 'ISTCStreamQoSEvents'.
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ISTCStreamQoSEvents_SinkHelper : _ISTCStreamQoSEvents
    {
        // Storage for the user's delegate, and the Connection Point
        // cookie so that they can remove their event sink later.
        public _ISTCStreamQoSEvents_QualityExceptionEventHandler m_QualityExceptionDelegate;

        /// <summary>
        /// Set by the provider from the Advise result right after construction; the provider's
        /// remove passes it to Unadvise to detach this helper.
        /// </summary>
        public int m_dwCookie;

        // Define the signatures of the methods that will be called by the
		// event interface; these are called by Interop code for the connection
		// point and must be public.

    // QualityException
    public void QualityException(StreamQoSException_t qosType, object Entity)
    {
            // Called by the event source through the connection point; with no delegate stored the
            // event is dropped, otherwise both arguments are passed on as received.
            if (m_QualityExceptionDelegate != null)
                m_QualityExceptionDelegate(qosType, Entity);
        }
        // Constructor to initialize the state of this instance.
        internal _ISTCStreamQoSEvents_SinkHelper()
        {
            // Cookie and delegate start empty; the provider's add fills in both after Advise
            // succeeds.
            this.m_dwCookie = 0;
            m_QualityExceptionDelegate = null;
        }
    }
    #endregion EventSinkHelper

    #region ConnectionPointCookie
    internal sealed partial class _ISTCStreamQoSEvents_EventProvider
                : _ISTCStreamQoSEvents_Event, IDisposable
    {
        // Maintain a reference to the connection point container
        // that created the connection point.
        private IConnectionPointContainer m_ConnectionPointContainer;

        // A list of all the registered event sink helpers.
        private ArrayList m_aEventSinkHelpers;

        // The cached IConnectionPoint object used to manage event registrations.
        private IConnectionPoint m_ConnectionPoint;

        // Private function called to find the IConnectionPoint object.
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // Interface id of the QoS event interface; only a connection point for this id is
            // requested from the container.
            Guid tmpIID = new Guid(0x46718aef, (ushort)0xf518, (ushort)0x4956, (byte)0xad, (byte)0x9e, (byte)0xe4, (byte)0xc8, (byte)0x9e, (byte)0xab, (byte)0x09, (byte)0x8d);

            // Runs only when m_ConnectionPoint is null, inside the add's lock; the connection
            // point is then cached for all later adds of this provider.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = (IConnectionPoint)tmpConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        // Events available for registration.

        // QualityException Event.
        public void add_QualityException(_ISTCStreamQoSEvents_QualityExceptionEventHandler Param_QualityExceptionDelegate)
        {
            // Same locking and lazy-initialization steps as the other providers; this interface
            // has a single event, so every helper in the list carries a QualityException delegate.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISTCStreamQoSEvents_SinkHelper tmp_QualityExceptionEventSinkHelper = new _ISTCStreamQoSEvents_SinkHelper();
                int dwCookie = 0;
                // Registers the new helper on the connection point and receives the cookie that
                // the matching remove will need.
                m_ConnectionPoint.Advise(tmp_QualityExceptionEventSinkHelper, out dwCookie);
                tmp_QualityExceptionEventSinkHelper.m_dwCookie = dwCookie;
                tmp_QualityExceptionEventSinkHelper.m_QualityExceptionDelegate = Param_QualityExceptionDelegate;
                // List order is registration order, which decides which of several equal delegates
                // the next remove detaches.
                m_aEventSinkHelpers.Add(tmp_QualityExceptionEventSinkHelper);
            }
        }

        /// <summary>
        /// Detaches the first helper whose QualityException delegate equals the argument; does
        /// nothing when nothing is registered or no helper matches.
        /// </summary>
        public void remove_QualityException(_ISTCStreamQoSEvents_QualityExceptionEventHandler Param_QualityExceptionDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _ISTCStreamQoSEvents_SinkHelper tmp = (_ISTCStreamQoSEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Delegate Equals compares target and method, so removing with a newly
                        // built delegate for the same method and object still finds the
                        // registration.
                        if ((tmp.m_QualityExceptionDelegate != null) && (tmp.m_QualityExceptionDelegate.Equals(Param_QualityExceptionDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // The count was read before RemoveAt; a value of 1 means the list just
                            // became empty.
                            if (cnt == 1)
                            {
                                // Releases the connection point; the next add runs Init again and
                                // finds it anew.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // Constructor.
        public _ISTCStreamQoSEvents_EventProvider(System.Object RCWofConnectionPointHere)
        {
            // Only stores the container; the connection point is looked up on the first add, not
            // here.
            m_ConnectionPointContainer = (IConnectionPointContainer)RCWofConnectionPointHere;
        }

        // Dispose.
        public void Dispose()
        {
            // Calls Finalize directly, then suppresses the finalizer for this instance.
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
    #endregion EventProvider

    #region EventSinkHelper
    // Defines a COM visible class that is used to sink and deflect
    // the event interface '_IServiceMonitorEvents'.
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IServiceMonitorEvents_SinkHelper : _IServiceMonitorEvents
    {
        // Storage for the user's delegate, and the Connection Point
        // cookie so that they can remove their event sink later.
        public _IServiceMonitorEvents_PropertyUpdatedEventHandler m_PropertyUpdatedDelegate;

        /// <summary>
        /// An add method sets only one of the three delegate fields; the other two stay null, so
        /// this helper ignores the events it was not registered for.
        /// </summary>
        public _IServiceMonitorEvents_EntityUpdatedEventHandler m_EntityUpdatedDelegate;

        public _IServiceMonitorEvents_ConsoleOutputEventHandler m_ConsoleOutputDelegate;

        /// <summary>
        /// Cookie from Advise, written by the provider after construction and read back by its
        /// remove method for Unadvise.
        /// </summary>
        public int m_dwCookie;

        // Define the signatures of the methods that will be called by the
		// event interface; these are called by Interop code for the connection
		// point and must be public.

    // PropertyUpdated
    public void PropertyUpdated(uint uServices, ServiceEntity pEntity, string bstrName, object vData)
    {
            // Called by the source for every PropertyUpdated event on each advised helper; only
            // helpers registered for this event forward it.
            if (m_PropertyUpdatedDelegate != null)
                m_PropertyUpdatedDelegate(uServices, pEntity, bstrName, vData);

        }

    // EntityUpdated
    public void EntityUpdated(uint uServices, ServiceEntity pEntity, ServiceEntity pSource, ServiceAction_t actType)
    {
            // Forwards EntityUpdated with its four arguments in the order received; helpers
            // registered for other events have a null delegate and skip it.
            if (m_EntityUpdatedDelegate != null)
                m_EntityUpdatedDelegate(uServices, pEntity, pSource, actType);

        }

    // ConsoleOutput
    public void ConsoleOutput(string bstrClassName, int ulPort, string bstrMessage)
    {
            // Forwards ConsoleOutput unchanged; a helper without this delegate does nothing.
            if (m_ConsoleOutputDelegate != null)
                m_ConsoleOutputDelegate(bstrClassName, ulPort, bstrMessage);

        }
        // Constructor to initialize the state of this instance.
        internal _IServiceMonitorEvents_SinkHelper()
        {
            // All three delegates and the cookie start empty until the provider fills in exactly
            // one delegate and the cookie.
            this.m_dwCookie = 0;
            m_PropertyUpdatedDelegate = null;
            m_EntityUpdatedDelegate = null;
            m_ConsoleOutputDelegate = null;
        }
    }
    #endregion EventSinkHelper

    #region ConnectionPointCookie
    internal sealed partial class _IServiceMonitorEvents_EventProvider
                : _IServiceMonitorEvents_Event, IDisposable
    {
        // Maintain a reference to the connection point container
        // that created the connection point.
        private IConnectionPointContainer m_ConnectionPointContainer;

        // A list of all the registered event sink helpers.
        private ArrayList m_aEventSinkHelpers;

        // The cached IConnectionPoint object used to manage event registrations.
        private IConnectionPoint m_ConnectionPoint;

        // Private function called to find the IConnectionPoint object.
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // Interface id of the service monitor event interface requested from the container.
            Guid tmpIID = new Guid(0x0f15c3fb, (ushort)0xd307, (ushort)0x4b72, (byte)0x85, (byte)0x85, (byte)0xfb, (byte)0x4a, (byte)0xda, (byte)0x1b, (byte)0x40, (byte)0x27);

            // Finds the connection point for that interface; the same cached connection point
            // serves PropertyUpdated, EntityUpdated and ConsoleOutput handlers.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = (IConnectionPoint)tmpConnectionPoint;
            // A new list for the helpers of all three events; it exists exactly as long as the
            // cached connection point.
            m_aEventSinkHelpers = new ArrayList();
        }

        // Events available for registration.

        // PropertyUpdated Event.
        public void add_PropertyUpdated(_IServiceMonitorEvents_PropertyUpdatedEventHandler Param_PropertyUpdatedDelegate)
        {
            // Lock, lazy Init and one new helper per call, as for the other providers.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IServiceMonitorEvents_SinkHelper tmp_PropertyUpdatedEventSinkHelper = new _IServiceMonitorEvents_SinkHelper();
                int dwCookie = 0;
                // The helper is advised for the whole interface; only its PropertyUpdated delegate
                // is set below, so only that event reaches the caller.
                m_ConnectionPoint.Advise(tmp_PropertyUpdatedEventSinkHelper, out dwCookie);
                tmp_PropertyUpdatedEventSinkHelper.m_dwCookie = dwCookie;
                tmp_PropertyUpdatedEventSinkHelper.m_PropertyUpdatedDelegate = Param_PropertyUpdatedDelegate;
                m_aEventSinkHelpers.Add(tmp_PropertyUpdatedEventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose PropertyUpdated delegate equals the argument.
        /// </summary>
        public void remove_PropertyUpdated(_IServiceMonitorEvents_PropertyUpdatedEventHandler Param_PropertyUpdatedDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _IServiceMonitorEvents_SinkHelper tmp = (_IServiceMonitorEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Helpers for EntityUpdated and ConsoleOutput share this list; their
                        // PropertyUpdated field is null and the check skips them.
                        if ((tmp.m_PropertyUpdatedDelegate != null) && (tmp.m_PropertyUpdatedDelegate.Equals(Param_PropertyUpdatedDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // Uses the count across all three events, so releasing happens only
                            // when no handler of any of them is left.
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // EntityUpdated Event.
        public void add_EntityUpdated(_IServiceMonitorEvents_EntityUpdatedEventHandler Param_EntityUpdatedDelegate)
        {
            // Takes the same provider lock as the PropertyUpdated and ConsoleOutput methods.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IServiceMonitorEvents_SinkHelper tmp_EntityUpdatedEventSinkHelper = new _IServiceMonitorEvents_SinkHelper();
                int dwCookie = 0;
                // Each Advise here returns a new cookie, kept in the helper for the matching
                // remove.
                m_ConnectionPoint.Advise(tmp_EntityUpdatedEventSinkHelper, out dwCookie);
                tmp_EntityUpdatedEventSinkHelper.m_dwCookie = dwCookie;
                tmp_EntityUpdatedEventSinkHelper.m_EntityUpdatedDelegate = Param_EntityUpdatedDelegate;
                m_aEventSinkHelpers.Add(tmp_EntityUpdatedEventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose EntityUpdated delegate equals the argument; no match or
        /// an empty provider leaves state as it is.
        /// </summary>
        public void remove_EntityUpdated(_IServiceMonitorEvents_EntityUpdatedEventHandler Param_EntityUpdatedDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _IServiceMonitorEvents_SinkHelper tmp = (_IServiceMonitorEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((tmp.m_EntityUpdatedDelegate != null) && (tmp.m_EntityUpdatedDelegate.Equals(Param_EntityUpdatedDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            if (cnt == 1)
                            {
                                // Last helper gone: release the connection point and clear both
                                // fields so the next add starts over with Init.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // ConsoleOutput Event.
        public void add_ConsoleOutput(_IServiceMonitorEvents_ConsoleOutputEventHandler Param_ConsoleOutputDelegate)
        {
            // Same steps as the other adds: lock, lazy Init, one helper per call.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IServiceMonitorEvents_SinkHelper tmp_ConsoleOutputEventSinkHelper = new _IServiceMonitorEvents_SinkHelper();
                int dwCookie = 0;
                m_ConnectionPoint.Advise(tmp_ConsoleOutputEventSinkHelper, out dwCookie);
                tmp_ConsoleOutputEventSinkHelper.m_dwCookie = dwCookie;
                // Only the ConsoleOutput delegate is set, so this helper ignores PropertyUpdated
                // and EntityUpdated calls from the source.
                tmp_ConsoleOutputEventSinkHelper.m_ConsoleOutputDelegate = Param_ConsoleOutputDelegate;
                m_aEventSinkHelpers.Add(tmp_ConsoleOutputEventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose ConsoleOutput delegate equals the argument.
        /// </summary>
        public void remove_ConsoleOutput(_IServiceMonitorEvents_ConsoleOutputEventHandler Param_ConsoleOutputDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _IServiceMonitorEvents_SinkHelper tmp = (_IServiceMonitorEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((tmp.m_ConsoleOutputDelegate != null) && (tmp.m_ConsoleOutputDelegate.Equals(Param_ConsoleOutputDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // Detaches only this helper; handlers for other events of the
                            // interface stay advised.
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            if (cnt == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // Constructor.
        public _IServiceMonitorEvents_EventProvider(System.Object RCWofConnectionPointHere)
        {
            // Casting the wrapper to IConnectionPointContainer fails here with
            // InvalidCastException if the object lacks that interface; the lookup of the
            // connection point waits for the first add.
            m_ConnectionPointContainer = (IConnectionPointContainer)RCWofConnectionPointHere;
        }

        // Dispose.
        public void Dispose()
        {
            // Calls Finalize directly and then suppresses the finalizer for this instance.
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
    #endregion EventProvider

    #region EventSinkHelper
    // Defines a COM visible class that is used to sink and deflect
    // the event interface 'ISTCRegistrarEvents'.
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ISTCRegistrarEvents_SinkHelper : _ISTCRegistrarEvents
    {
        // Storage for the user's delegate, and the Connection Point
        // cookie so that they can remove their event sink later.
        public _ISTCRegistrarEvents_ManifestReceivedEventHandler m_ManifestReceivedDelegate;

        /// <summary>
        /// Set by the provider from Advise; its remove passes it to Unadvise.
        /// </summary>
        public int m_dwCookie;

        // Define the signatures of the methods that will be called by the
		// event interface; these are called by Interop code for the connection
		// point and must be public.

    // ManifestReceived
    public void ManifestReceived(string strDeviceID, string strManifest, string bstrRegisterJSONData)
    {
            // Passes the device id, manifest and JSON strings on as received; with no delegate
            // stored the event is ignored.
            if (m_ManifestReceivedDelegate != null)
                m_ManifestReceivedDelegate(strDeviceID, strManifest, bstrRegisterJSONData);
        }
        // Constructor to initialize the state of this instance.
        internal _ISTCRegistrarEvents_SinkHelper()
        {
            // Starts with no cookie and no delegate until the provider's add sets them.
            this.m_dwCookie = 0;
            m_ManifestReceivedDelegate = null;
        }
    }
    #endregion EventSinkHelper

    #region ConnectionPointCookie
    internal sealed partial class _ISTCRegistrarEvents_EventProvider
                : _ISTCRegistrarEvents_Event, IDisposable
    {
        // Maintain a reference to the connection point container
        // that created the connection point.
        private IConnectionPointContainer m_ConnectionPointContainer;

        // A list of all the registered event sink helpers.
        private ArrayList m_aEventSinkHelpers;

        // The cached IConnectionPoint object used to manage event registrations.
        private IConnectionPoint m_ConnectionPoint;

        // Private function called to find the IConnectionPoint object.
        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // Interface id of the registrar event interface requested from the container.
            Guid tmpIID = new Guid(0x5676c7ed, (ushort)0x7226, (ushort)0x47ca, (byte)0x97, (byte)0x91, (byte)0x6a, (byte)0x35, (byte)0xdc, (byte)0x50, (byte)0x2d, (byte)0xa0);

            // Looks up the registrar connection point once; it is reused until the last
            // ManifestReceived handler is removed.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = (IConnectionPoint)tmpConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        // Events available for registration.

        // ManifestReceived Event.
        public void add_ManifestReceived(_ISTCRegistrarEvents_ManifestReceivedEventHandler Param_ManifestReceivedDelegate)
        {
            // Serializes this add with the matching remove through the provider lock.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ISTCRegistrarEvents_SinkHelper tmp_ManifestReceivedEventSinkHelper = new _ISTCRegistrarEvents_SinkHelper();
                int dwCookie = 0;
                // Advises the new helper and receives its cookie; each add produces a separate
                // helper and cookie, even for an equal delegate.
                m_ConnectionPoint.Advise(tmp_ManifestReceivedEventSinkHelper, out dwCookie);
                tmp_ManifestReceivedEventSinkHelper.m_dwCookie = dwCookie;
                tmp_ManifestReceivedEventSinkHelper.m_ManifestReceivedDelegate = Param_ManifestReceivedDelegate;
                m_aEventSinkHelpers.Add(tmp_ManifestReceivedEventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose ManifestReceived delegate equals the argument; one call
        /// removes one registration.
        /// </summary>
        public void remove_ManifestReceived(_ISTCRegistrarEvents_ManifestReceivedEventHandler Param_ManifestReceivedDelegate)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int i, cnt;

                    cnt = m_aEventSinkHelpers.Count;
                    for (i = 0; i < cnt; i++)
                    {
                        _ISTCRegistrarEvents_SinkHelper tmp = (_ISTCRegistrarEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if ((tmp.m_ManifestReceivedDelegate != null) && (tmp.m_ManifestReceivedDelegate.Equals(Param_ManifestReceivedDelegate)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
                            // With a single event in this interface, cnt == 1 means the last
                            // ManifestReceived handler was just removed.
                            if (cnt == 1)
                            {
                                // Releases the connection point; the next add calls Init again.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // Constructor.
        public _ISTCRegistrarEvents_EventProvider(System.Object RCWofConnectionPointHere)
        {
            // Stores the container only; nothing is advised until a handler is added.
            m_ConnectionPointContainer = (IConnectionPointContainer)RCWofConnectionPointHere;
        }

        // Dispose.
        public void Dispose()
        {
            // Calls Finalize directly and then suppresses the finalizer for this instance.
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
    #endregion EventProvider

    #region EventSinkHelper
    // Defines a COM visible class that is used to sink and deflect
    // the event interface 'ISTCAuthenticationEvents'.
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ISTCAuthenticationEvents_SinkHelper : _ISTCAuthenticationEvents
    {
        // Storage for the user's delegate, and the Connection Point
        // cookie so that they can remove their event sink later.
        public _ISTCAuthenticationEvents_PairingRequestedEventHandler m_PairingRequestedDelegate;

        /// <summary>
        /// Like the first delegate field, set by at most one registration; the others stay null on
        /// that helper.
        /// </summary>
        public _ISTCAuthenticationEvents_PairingRequestCompleteEventHandler m_PairingRequestCompleteDelegate;

        public _ISTCAuthenticationEvents_ExAuthenticationStateNotifyEventHandler m_ExAuthenticationStateNotifyDelegate;

        public _ISTCAuthenticationEvents_IsSingletonPresentEventHandler m_IsSingletonPresentDelegate;

        /// <summary>
        /// Cookie from Advise that identifies this helper on the connection point for Unadvise.
        /// </summary>
        public int m_dwCookie;

        // Define the signatures of the methods that will be called by the
		// event interface; these are called by Interop code for the connection
		// point and must be public.

    // PairingRequested
    public void PairingRequested(uint uServices, string bstrRemoteDeviceName, string bstrRemoteDeviceEUID, System.Array psaBinaryData, string bstrPairingEntityName, int uiIndex, string bstrPairingPassword, object vData)
    {
            // Forwards all eight arguments in the order received, including the System.Array and
            // the object argument; without a delegate the event is ignored.
            if (m_PairingRequestedDelegate != null)
                m_PairingRequestedDelegate(uServices, bstrRemoteDeviceName, bstrRemoteDeviceEUID, psaBinaryData, bstrPairingEntityName, uiIndex, bstrPairingPassword, vData);

        }

    // PairingRequestComplete
    public void PairingRequestComplete(uint uServices, string bstrRemoteDeviceName, string bstrRemoteDeviceEUID, PairingResult_t result, object vData)
    {
            // Forwards the pairing result with the device name, device id and extra data; null
            // delegate means no call.
            if (m_PairingRequestCompleteDelegate != null)
                m_PairingRequestCompleteDelegate(uServices, bstrRemoteDeviceName, bstrRemoteDeviceEUID, result, vData);

        }

    // ExAuthenticationStateNotify
    public void ExAuthenticationStateNotify(ExAuthenticationState_t state, string bstrJSONData, object vData)
    {
            // Forwards the state, JSON string and extra data as received.
            if (m_ExAuthenticationStateNotifyDelegate != null)
                m_ExAuthenticationStateNotifyDelegate(state, bstrJSONData, vData);

        }

    // IsSingletonPresent
    public void IsSingletonPresent()
    {
            // Takes no arguments; the delegate is called only to signal that the event fired.
            if (m_IsSingletonPresentDelegate != null)
                m_IsSingletonPresentDelegate();

        }
        // Constructor to initialize the state of this instance.
        internal _ISTCAuthenticationEvents_SinkHelper()
        {
            // Cookie and all four delegates start empty; a registration sets the cookie and
            // exactly one delegate.
            this.m_dwCookie = 0;
            m_PairingRequestedDelegate = null;
            m_PairingRequestCompleteDelegate = null;
            m_ExAuthenticationStateNotifyDelegate = null;
            m_IsSingletonPresentDelegate = null;
        }
    }
    #endregion EventSinkHelper
}
