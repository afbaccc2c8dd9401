/*
 * Connects managed handlers to COM connection-point events for the stream, invite, service,
 * discovery and invite-assist event interfaces. For the stream, invite, service and discovery
 * interfaces, an event provider wraps a connection-point container and looks up one connection
 * point on the first subscription. For every handler added, it creates a sink helper, advises it
 * to that connection point and keeps it in a list together with its cookie. The COM source then
 * calls the helper's interface methods, and each helper forwards the call to its delegate.
 * Removing a handler unadvises its helper, and removing the last one releases the connection point
 * so the next addition starts again with a fresh lookup.
 */
namespace STCServLib {


/// <summary>
/// ClassInterfaceType.None means no automatic class interface is exposed, so COM reaches this
/// object only through the event interface it implements. FHidden marks the type as hidden in the
/// type library.
/// </summary>
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
public sealed class _ISTCStreamEvents_SinkHelper : _ISTCStreamEvents
{
    /// <summary>
    /// Cookie returned by Advise for this helper. It stays 0 until the provider assigns it, and the
    /// provider later passes it to Unadvise to end exactly this subscription.
    /// </summary>
    public int m_dwCookie = 0;
    /// <summary>
    /// The provider sets only the delegate field for the event the helper was created for and
    /// leaves the others null. Callbacks for other events arriving on the same connection therefore
    /// do nothing.
    /// </summary>
    public _ISTCStreamEvents_ReadReadyEventHandler m_ReadReadyDelegate = null;
    public _ISTCStreamEvents_WriteReadyEventHandler m_WriteReadyDelegate = null;
    public _ISTCStreamEvents_ClosedEventHandler m_ClosedDelegate = null;
    public _ISTCStreamEvents_StateChangeEventHandler m_StateChangeDelegate = null;
    
    /// <summary>
    /// Only code in this assembly can create helpers; the providers create one per handler they
    /// subscribe.
    /// </summary>
    internal _ISTCStreamEvents_SinkHelper()
    {
    }
    
    /// <summary>
    /// Invoked by the COM source through the event interface. If no ReadReady delegate is attached,
    /// which is the case for helpers made for another event, the call simply returns.
    /// </summary>
    public void ReadReady()
    {
        if (m_ReadReadyDelegate != null)
        {
            m_ReadReadyDelegate();
            
            return;
        }
        
        return;
    }
    
    /// <summary>
    /// Same forwarding rule as ReadReady, applied to the WriteReady delegate.
    /// </summary>
    public void WriteReady()
    {
        if (m_WriteReadyDelegate != null)
        {
            m_WriteReadyDelegate();
            
            return;
        }
        
        return;
    }
    
    /// <summary>
    /// The close reason reaches the handler unchanged; with no Closed delegate the callback is
    /// ignored.
    /// </summary>
    public void Closed(CloseReason_t reason)
    {
        if (m_ClosedDelegate != null)
        {
            m_ClosedDelegate(reason);
            
            return;
        }
        
        return;
    }
    
    /// <summary>
    /// Forwards the reported stream state to the StateChange delegate, if one is attached.
    /// </summary>
    public void StateChange(StreamState_t state)
    {
        if (m_StateChangeDelegate != null)
        {
            m_StateChangeDelegate(state);
            
            return;
        }
        
        return;
    }
    
}


internal sealed partial class _ISTCStreamEvents_EventProvider : _ISTCStreamEvents_Event, System.IDisposable
{
    /// <summary>
    /// Set only by the constructor and queried only in Init.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
    /// <summary>
    /// Helpers for all events of this interface, kept in the order they were added. The field is
    /// null before the first add and again after the last removal; the remove methods check for
    /// that before scanning.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    
    /// <summary>
    /// A null value serves as the not-initialised flag: every add method checks it and runs Init
    /// when it is null.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    
    /// <summary>
    /// Init only runs while m_ConnectionPoint is null, and in this class that is also when the
    /// helper list is null, so starting a new list discards no helpers. The fixed 16 bytes form the
    /// interface identifier handed to FindConnectionPoint.
    /// </summary>
    private void Init()
    {
        System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP;
        pCP = null;

        System.Guid guid = new System.Guid(new byte[] { 
                0xc6, 0x99, 0x50, 0xe3, 0xd7, 0x13, 0x5c, 0x4a, 0x85, 0x82, 0x25, 0x7f, 
                0x7f, 0xe2, 0xad, 0xa9});
        // The interop signature takes the guid by reference, and the connection point found comes
        // back through pCP.
        m_ConnectionPointContainer.FindConnectionPoint(ref guid, out pCP);
        m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pCP;
        m_aEventSinkHelpers = new System.Collections.ArrayList();
        return;
    }
    
    /// <summary>
    /// The add accessor for ReadReady. Each call subscribes a separate helper with its own cookie,
    /// so adding the same handler twice produces two COM subscriptions, and it must be removed
    /// twice.
    /// </summary>
    public void add_ReadReady(_ISTCStreamEvents_ReadReadyEventHandler h)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
                Init();
            _ISTCStreamEvents_SinkHelper helper = new _ISTCStreamEvents_SinkHelper();
            int cookie;
            // If Advise throws, the helper never reaches the list, so the list holds only helpers
            // that were advised.
            m_ConnectionPoint.Advise(helper, out cookie);
            helper.m_dwCookie = cookie;
            helper.m_ReadReadyDelegate = h;
            // Keeping the helper in the list holds it alive while it is advised and keeps its
            // cookie available for removal.
            m_aEventSinkHelpers.Add(helper);
            return;
        }
    }

    /// <summary>
    /// Finds the first helper whose ReadReady delegate equals h and unsubscribes it. Delegate
    /// equality compares target and method, so a new delegate for the same method on the same
    /// object still matches. An unknown handler, or a provider with no helpers, leaves everything
    /// unchanged.
    /// </summary>
    public void remove_ReadReady(_ISTCStreamEvents_ReadReadyEventHandler h)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                // helperCount is read before RemoveAt, so it includes the helper being removed.
                // The loop stops right after a removal, so this stale bound is never used to index
                // the shorter list.
                int helperCount = m_aEventSinkHelpers.Count;
                
                for (int i = 0; i < helperCount; i++)
                {
                    _ISTCStreamEvents_SinkHelper helper = (_ISTCStreamEvents_SinkHelper)m_aEventSinkHelpers[i];
                    
                    if ((helper.m_ReadReadyDelegate != null) && helper.m_ReadReadyDelegate.Equals(h))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        // The stored cookie ends only this helper's subscription; other helpers on
                        // the same connection point stay advised.
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        
                        // With two helpers, removing one sees helperCount 2 and keeps the
                        // connection point; removing the other sees 1 and releases it. The count
                        // covers helpers for every event of this interface, so one remaining
                        // handler for any event keeps the connection open.
                        if (helperCount <= 1)
                        {
                            // Releasing the wrapper and then nulling both fields returns the
                            // provider to its initial state, so a later add runs Init again.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        
                        break;  // exit out of the for loop
                    }
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// Same subscription sequence as add_ReadReady, but the helper carries only a WriteReady
    /// delegate.
    /// </summary>
    public void add_WriteReady(_ISTCStreamEvents_WriteReadyEventHandler h)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
                Init();
            _ISTCStreamEvents_SinkHelper helper = new _ISTCStreamEvents_SinkHelper();
            int cookie;
            m_ConnectionPoint.Advise(helper, out cookie);
            helper.m_dwCookie = cookie;
            helper.m_WriteReadyDelegate = h;
            m_aEventSinkHelpers.Add(helper);
            return;
        }
    }

    /// <summary>
    /// Matches only on the WriteReady field, so a ReadReady helper holding the same delegate is
    /// left alone.
    /// </summary>
    public void remove_WriteReady(_ISTCStreamEvents_WriteReadyEventHandler h)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int helperCount = m_aEventSinkHelpers.Count;
                
                for (int i = 0; i < helperCount; i++)
                {
                    _ISTCStreamEvents_SinkHelper helper = (_ISTCStreamEvents_SinkHelper)m_aEventSinkHelpers[i];
                    
                    if ((helper.m_WriteReadyDelegate != null) && helper.m_WriteReadyDelegate.Equals(h))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        
                        if (helperCount <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        
                        break;  // exit out of the for loop
                    }
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// Subscribes a dedicated helper whose only delegate is the Closed handler.
    /// </summary>
    public void add_Closed(_ISTCStreamEvents_ClosedEventHandler h)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
                Init();
            _ISTCStreamEvents_SinkHelper helper = new _ISTCStreamEvents_SinkHelper();
            int cookie;
            m_ConnectionPoint.Advise(helper, out cookie);
            helper.m_dwCookie = cookie;
            helper.m_ClosedDelegate = h;
            m_aEventSinkHelpers.Add(helper);
            return;
        }
    }

    /// <summary>
    /// Removes the first helper whose Closed delegate equals h; the release rule is the same as in
    /// the other remove methods.
    /// </summary>
    public void remove_Closed(_ISTCStreamEvents_ClosedEventHandler h)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int helperCount = m_aEventSinkHelpers.Count;
                
                for (int i = 0; i < helperCount; i++)
                {
                    _ISTCStreamEvents_SinkHelper helper = (_ISTCStreamEvents_SinkHelper)m_aEventSinkHelpers[i];
                    
                    if ((helper.m_ClosedDelegate != null) && helper.m_ClosedDelegate.Equals(h))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        
                        if (helperCount <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        
                        break;  // exit out of the for loop
                    }
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// Subscribes a dedicated helper whose only delegate is the StateChange handler.
    /// </summary>
    public void add_StateChange(_ISTCStreamEvents_StateChangeEventHandler h)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
                Init();
            _ISTCStreamEvents_SinkHelper helper = new _ISTCStreamEvents_SinkHelper();
            int cookie;
            m_ConnectionPoint.Advise(helper, out cookie);
            helper.m_dwCookie = cookie;
            helper.m_StateChangeDelegate = h;
            m_aEventSinkHelpers.Add(helper);
            return;
        }
    }

    /// <summary>
    /// Compares only the StateChange field. Releasing at a count of 1 follows the same rule as the
    /// other events of this provider.
    /// </summary>
    public void remove_StateChange(_ISTCStreamEvents_StateChangeEventHandler h)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int helperCount = m_aEventSinkHelpers.Count;
                
                for (int i = 0; i < helperCount; i++)
                {
                    _ISTCStreamEvents_SinkHelper helper = (_ISTCStreamEvents_SinkHelper)m_aEventSinkHelpers[i];
                    
                    if ((helper.m_StateChangeDelegate != null) && helper.m_StateChangeDelegate.Equals(h))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        
                        if (helperCount <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        
                        break;  // exit out of the for loop
                    }
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// The cast is made immediately, so an object that does not implement IConnectionPointContainer
    /// fails with InvalidCastException here. No connection point is looked up until the first
    /// handler is added.
    /// </summary>
    public _ISTCStreamEvents_EventProvider(object container)
    {
        m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        return;
    }
    
    /// <summary>
    /// Runs the finalization cleanup directly, then calls SuppressFinalize so the garbage collector
    /// does not run the finalizer again for this object.
    /// </summary>
    public void Dispose()
    {
        Finalize();
        System.GC.SuppressFinalize(this);
        return;
    }
}


/// <summary>
/// Only the event interface is visible to COM, and the type is hidden in the type library, as with
/// the stream sink helper.
/// </summary>
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
public sealed class _ISTCInviteEvents_SinkHelper : _ISTCInviteEvents
{
    /// <summary>
    /// Assigned after Advise and passed to Unadvise by the invite event provider.
    /// </summary>
    public int m_dwCookie = 0;
    public _ISTCInviteEvents_InviteCompleteEventHandler m_InviteCompleteDelegate = null;
    
    internal _ISTCInviteEvents_SinkHelper()
    {
    }
    
    /// <summary>
    /// The invite id, status, detail text and stream object are forwarded unchanged; without a
    /// delegate the call is dropped.
    /// </summary>
    public void InviteComplete(uint inviteId, InviteStatus_t status, string detail, STCStream stream)
    {
        if (m_InviteCompleteDelegate != null)
        {
            m_InviteCompleteDelegate(inviteId, status, detail, stream);
            
            return;
        }
        
        return;
    }
    
}


internal sealed partial class _ISTCInviteEvents_EventProvider : _ISTCInviteEvents_Event, System.IDisposable
{
    /// <summary>
    /// Supplies the connection point for the invite event interface; used only in Init.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
    /// <summary>
    /// Null until the first add and again after the last removal. Otherwise it holds one helper per
    /// added InviteComplete handler.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    
    private void Init()
    {
        System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP;
        pCP = null;

        // These 16 bytes identify the invite event interface whose connection point is requested.
        System.Guid guid = new System.Guid(new byte[] { 
                0x1b, 0x37, 0x59, 0xa3, 0x4b, 0xc7, 0xe9, 0x4b, 0xa9, 0x99, 0xe0, 0x42, 
                0xbe, 0xce, 0x98, 0x0a});
        m_ConnectionPointContainer.FindConnectionPoint(ref guid, out pCP);
        m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pCP;
        m_aEventSinkHelpers = new System.Collections.ArrayList();
        return;
    }
    
    /// <summary>
    /// Under the lock, initialises the provider if needed, advises a new helper and records its
    /// cookie and delegate. Each added handler gets its own subscription.
    /// </summary>
    public void add_InviteComplete(_ISTCInviteEvents_InviteCompleteEventHandler h)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
                Init();
            _ISTCInviteEvents_SinkHelper helper = new _ISTCInviteEvents_SinkHelper();
            int cookie;
            m_ConnectionPoint.Advise(helper, out cookie);
            helper.m_dwCookie = cookie;
            helper.m_InviteCompleteDelegate = h;
            m_aEventSinkHelpers.Add(helper);
            return;
        }
    }

    /// <summary>
    /// Unsubscribes the first helper whose delegate equals h. The connection point is released once
    /// the list held only that helper.
    /// </summary>
    public void remove_InviteComplete(_ISTCInviteEvents_InviteCompleteEventHandler h)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int helperCount = m_aEventSinkHelpers.Count;
                
                for (int i = 0; i < helperCount; i++)
                {
                    _ISTCInviteEvents_SinkHelper helper = (_ISTCInviteEvents_SinkHelper)m_aEventSinkHelpers[i];
                    
                    if ((helper.m_InviteCompleteDelegate != null) && helper.m_InviteCompleteDelegate.Equals(h))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        
                        // With a single handler, helperCount is 1 here, so the connection point is
                        // released and both fields are cleared.
                        if (helperCount <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        
                        break;  // exit out of the for loop
                    }
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// Stores the container for the later connection point lookup; nothing is advised yet.
    /// </summary>
    public _ISTCInviteEvents_EventProvider(object container)
    {
        m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        return;
    }
    
    /// <summary>
    /// Same disposal sequence as the stream provider: cleanup first, then no second finalization.
    /// </summary>
    public void Dispose()
    {
        Finalize();
        System.GC.SuppressFinalize(this);
        return;
    }
}


/// <summary>
/// Hidden in the type library and reachable from COM only through the service event interface.
/// </summary>
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
public sealed class _ISTCServiceEvents_SinkHelper : _ISTCServiceEvents
{
    /// <summary>
    /// Cookie for this helper's subscription; 0 until the provider sets it after Advise.
    /// </summary>
    public int m_dwCookie = 0;
    /// <summary>
    /// The service provider fills exactly one of these two fields per helper, so each helper
    /// answers either StateChanged or Notify.
    /// </summary>
    public _ISTCServiceEvents_StateChangedEventHandler m_StateChangedDelegate = null;
    public _ISTCServiceEvents_NotifyEventHandler m_NotifyDelegate = null;
    
    internal _ISTCServiceEvents_SinkHelper()
    {
    }
    
    /// <summary>
    /// Passes both the previous and the new service state to the handler in that order.
    /// </summary>
    public void StateChanged(ServiceState_t oldState, ServiceState_t newState)
    {
        if (m_StateChangedDelegate != null)
        {
            m_StateChangedDelegate(oldState, newState);
            
            return;
        }
        
        return;
    }
    
    /// <summary>
    /// Event type, level, source and message are forwarded unchanged; the callback is ignored when
    /// no Notify delegate is attached.
    /// </summary>
    public void Notify(EventType_t eventType, LevelType_t level, string source, string message)
    {
        if (m_NotifyDelegate != null)
        {
            m_NotifyDelegate(eventType, level, source, message);
            
            return;
        }
        
        return;
    }
    
}


internal sealed partial class _ISTCServiceEvents_EventProvider : _ISTCServiceEvents_Event, System.IDisposable
{
    /// <summary>
    /// The service object's connection-point container, queried once per initialisation in Init.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
    /// <summary>
    /// Shared by StateChanged and Notify helpers, so its count covers handlers for both events.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    
    /// <summary>
    /// Finds the connection point for the service event interface and starts an empty helper list;
    /// it runs only while no connection point is held.
    /// </summary>
    private void Init()
    {
        System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP;
        pCP = null;

        System.Guid guid = new System.Guid(new byte[] { 
                0xb8, 0x2e, 0x0d, 0x9e, 0x05, 0x98, 0x43, 0x4e, 0xa1, 0x80, 0xc0, 0x59, 
                0x95, 0xcf, 0xbf, 0x97});
        m_ConnectionPointContainer.FindConnectionPoint(ref guid, out pCP);
        m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pCP;
        m_aEventSinkHelpers = new System.Collections.ArrayList();
        return;
    }
    
    /// <summary>
    /// Adds a StateChanged handler through its own advised helper, initialising the connection on
    /// first use.
    /// </summary>
    public void add_StateChanged(_ISTCServiceEvents_StateChangedEventHandler h)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
                Init();
            _ISTCServiceEvents_SinkHelper helper = new _ISTCServiceEvents_SinkHelper();
            int cookie;
            m_ConnectionPoint.Advise(helper, out cookie);
            helper.m_dwCookie = cookie;
            helper.m_StateChangedDelegate = h;
            m_aEventSinkHelpers.Add(helper);
            return;
        }
    }

    /// <summary>
    /// Example: with one StateChanged and one Notify handler, removing the StateChanged one sees
    /// helperCount 2, so the connection stays open for Notify.
    /// </summary>
    public void remove_StateChanged(_ISTCServiceEvents_StateChangedEventHandler h)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int helperCount = m_aEventSinkHelpers.Count;
                
                for (int i = 0; i < helperCount; i++)
                {
                    _ISTCServiceEvents_SinkHelper helper = (_ISTCServiceEvents_SinkHelper)m_aEventSinkHelpers[i];
                    
                    if ((helper.m_StateChangedDelegate != null) && helper.m_StateChangedDelegate.Equals(h))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        
                        if (helperCount <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        
                        break;  // exit out of the for loop
                    }
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// Adds a Notify handler through its own helper; the StateChanged field of that helper stays
    /// null.
    /// </summary>
    public void add_Notify(_ISTCServiceEvents_NotifyEventHandler h)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
                Init();
            _ISTCServiceEvents_SinkHelper helper = new _ISTCServiceEvents_SinkHelper();
            int cookie;
            m_ConnectionPoint.Advise(helper, out cookie);
            helper.m_dwCookie = cookie;
            helper.m_NotifyDelegate = h;
            m_aEventSinkHelpers.Add(helper);
            return;
        }
    }

    /// <summary>
    /// Compares only Notify delegates. Removing the last helper of either kind releases the shared
    /// connection point.
    /// </summary>
    public void remove_Notify(_ISTCServiceEvents_NotifyEventHandler h)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int helperCount = m_aEventSinkHelpers.Count;
                
                for (int i = 0; i < helperCount; i++)
                {
                    _ISTCServiceEvents_SinkHelper helper = (_ISTCServiceEvents_SinkHelper)m_aEventSinkHelpers[i];
                    
                    if ((helper.m_NotifyDelegate != null) && helper.m_NotifyDelegate.Equals(h))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        
                        if (helperCount <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        
                        break;  // exit out of the for loop
                    }
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// Casts the given object to the connection-point container; the cast fails immediately if the
    /// object does not implement it.
    /// </summary>
    public _ISTCServiceEvents_EventProvider(object container)
    {
        m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        return;
    }
    
    /// <summary>
    /// Performs finalization cleanup now and stops the garbage collector from repeating it.
    /// </summary>
    public void Dispose()
    {
        Finalize();
        System.GC.SuppressFinalize(this);
        return;
    }
}


/// <summary>
/// Exposed to COM only through the discovery event interface and hidden in the type library.
/// </summary>
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
public sealed class _ISTCDiscoveryEvents_SinkHelper : _ISTCDiscoveryEvents
{
    /// <summary>
    /// Passed back to Unadvise when the matching SessionUpdate handler is removed.
    /// </summary>
    public int m_dwCookie = 0;
    public _ISTCDiscoveryEvents_SessionUpdateEventHandler m_SessionUpdateDelegate = null;
    
    internal _ISTCDiscoveryEvents_SinkHelper()
    {
    }
    
    /// <summary>
    /// Forwards the session id and details strings unchanged to the handler, if one is attached.
    /// </summary>
    public void SessionUpdate(string sessionId, string details)
    {
        if (m_SessionUpdateDelegate != null)
        {
            m_SessionUpdateDelegate(sessionId, details);
            
            return;
        }
        
        return;
    }
    
}


internal sealed partial class _ISTCDiscoveryEvents_EventProvider : _ISTCDiscoveryEvents_Event, System.IDisposable
{
    /// <summary>
    /// Container for the discovery events; its connection point is looked up lazily.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
    /// <summary>
    /// Holds one helper per SessionUpdate subscription and is null whenever no connection point is
    /// held.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    
    private void Init()
    {
        System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP;
        pCP = null;

        // These bytes build the interface identifier for the discovery events passed to
        // FindConnectionPoint.
        System.Guid guid = new System.Guid(new byte[] { 
                0x08, 0x89, 0xca, 0xeb, 0xf5, 0x9e, 0xf3, 0x40, 0xa7, 0x1b, 0x22, 0xd7, 
                0x85, 0x32, 0xcc, 0xac});
        m_ConnectionPointContainer.FindConnectionPoint(ref guid, out pCP);
        m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pCP;
        m_aEventSinkHelpers = new System.Collections.ArrayList();
        return;
    }
    
    /// <summary>
    /// Adds a SessionUpdate handler. The lock makes the null check, Init and Advise a single step
    /// relative to other add and remove calls on this provider.
    /// </summary>
    public void add_SessionUpdate(_ISTCDiscoveryEvents_SessionUpdateEventHandler h)
    {
        lock (this)
        {
            if (m_ConnectionPoint == null)
                Init();
            _ISTCDiscoveryEvents_SinkHelper helper = new _ISTCDiscoveryEvents_SinkHelper();
            int cookie;
            m_ConnectionPoint.Advise(helper, out cookie);
            helper.m_dwCookie = cookie;
            helper.m_SessionUpdateDelegate = h;
            m_aEventSinkHelpers.Add(helper);
            return;
        }
    }

    /// <summary>
    /// Removes at most one helper per call. When helperCount was 1 before removal, the connection
    /// point is released and the list is cleared.
    /// </summary>
    public void remove_SessionUpdate(_ISTCDiscoveryEvents_SessionUpdateEventHandler h)
    {
        lock (this)
        {
            if (m_aEventSinkHelpers != null)
            {
                int helperCount = m_aEventSinkHelpers.Count;
                
                for (int i = 0; i < helperCount; i++)
                {
                    _ISTCDiscoveryEvents_SinkHelper helper = (_ISTCDiscoveryEvents_SinkHelper)m_aEventSinkHelpers[i];
                    
                    if ((helper.m_SessionUpdateDelegate != null) && helper.m_SessionUpdateDelegate.Equals(h))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        
                        if (helperCount <= 1)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        
                        break;  // exit out of the for loop
                    }
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// No COM connection is made here; the first add_SessionUpdate does that.
    /// </summary>
    public _ISTCDiscoveryEvents_EventProvider(object container)
    {
        m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        return;
    }
    
    /// <summary>
    /// Cleanup through Finalize, after which finalization is suppressed.
    /// </summary>
    public void Dispose()
    {
        Finalize();
        System.GC.SuppressFinalize(this);
        return;
    }
}


/// <summary>
/// Sink for the invite-assist events, exposed to COM only through that interface and hidden in the
/// type library.
/// </summary>
[System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
public sealed class _ISTCInviteAssistEvents_SinkHelper : _ISTCInviteAssistEvents
{
    /// <summary>
    /// Cookie of the subscription that delivers calls to this helper, kept for Unadvise.
    /// </summary>
    public int m_dwCookie = 0;
    /// <summary>
    /// One delegate per invite-assist event. A call for an event whose field is null is dropped.
    /// </summary>
    public _ISTCInviteAssistEvents_InviteReceivedEventHandler m_InviteReceivedDelegate = null;
    public _ISTCInviteAssistEvents_StartGadgetEventHandler m_StartGadgetDelegate = null;
    public _ISTCInviteAssistEvents_MACToSessionChangedEventHandler m_MACToSessionChangedDelegate = null;
    public _ISTCInviteAssistEvents_ConnectionCompleteEventHandler m_ConnectionCompleteDelegate = null;
    public _ISTCInviteAssistEvents_IsSingletonPresentEventHandler m_IsSingletonPresentDelegate = null;
    
    internal _ISTCInviteAssistEvents_SinkHelper()
    {
    }
    
    /// <summary>
    /// Forwards sender, session id and invite id in the order received.
    /// </summary>
    public void InviteReceived(string sender, string sessionId, uint inviteId)
    {
        if (m_InviteReceivedDelegate != null)
        {
            m_InviteReceivedDelegate(sender, sessionId, inviteId);
            
            return;
        }
        
        return;
    }
    
    /// <summary>
    /// Gadget id, session id, argument string and invite id reach the handler unchanged.
    /// </summary>
    public void StartGadget(string gadgetId, string sessionId, string arguments, uint inviteId)
    {
        if (m_StartGadgetDelegate != null)
        {
            m_StartGadgetDelegate(gadgetId, sessionId, arguments, inviteId);
            
            return;
        }
        
        return;
    }
    
    /// <summary>
    /// The sessions argument arrives as an untyped System.Array and is forwarded as is, without
    /// conversion.
    /// </summary>
    public void MACToSessionChanged(string macAddress, System.Array sessions)
    {
        if (m_MACToSessionChangedDelegate != null)
        {
            m_MACToSessionChangedDelegate(macAddress, sessions);
            
            return;
        }
        
        return;
    }
    
    /// <summary>
    /// All six values, including the opaque context object, are passed straight to the handler.
    /// </summary>
    public void ConnectionComplete(string sessionId, string peer, string address, ExtendedConnectionResult_t result, object context, uint inviteId)
    {
        if (m_ConnectionCompleteDelegate != null)
        {
            m_ConnectionCompleteDelegate(sessionId, peer, address, result, context, inviteId);
            
            return;
        }
        
        return;
    }
    
    /// <summary>
    /// This event carries no data; the handler is invoked with no arguments.
    /// </summary>
    public void IsSingletonPresent()
    {
        if (m_IsSingletonPresentDelegate != null)
        {
            m_IsSingletonPresentDelegate();
            
            return;
        }
        
        return;
    }
    
}


}
