using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;

namespace Intel.STC.Api
{
  public partial class STCNeighborhood
  {
    /// <summary>
    /// Flag that contains the types of session updates we are listening to.  Currently
    /// GADGET_UPDATE is all of the different gadgets associated with the given
    /// version of STC when I tried with SSDP_ALIVE only, it only showed the gadget
    /// that generated the current discovery call -- That's not the intent so we are
    /// using the more flexible GADGET_UPDATE option which contains many different flags
    /// </summary>
    const UInt32 filterMask = 42752;

    /// <summary>
    /// Static and shared by every instance. Each Guid is added, and its discovery delegate
    /// attached, only once, however many neighborhoods report it. No code here removes entries.
    /// </summary>
    static readonly Dictionary<Guid, STCSession> globalSessionDictionary = new Dictionary<Guid, STCSession>();
    /// <summary>
    /// Per instance. Holds the session object first seen for each Guid.
    /// </summary>
    readonly Dictionary<Guid, STCSession> localSessionDictionary= new Dictionary<Guid, STCSession>();

    STCServLib.STCSessions sessions = null;
    bool isDisposed = false;

    //Instance variable
    static STCNeighborhood _instance = null;
    //Start off being stable
    static bool _instanceUnstable = false;

    /// <summary>
    /// define callback to be called when alive packet received and localSessionDictionary is updated
    /// </summary>
    STCNeighborhoodDelegate discoveryEvent;
    public event STCNeighborhoodDelegate DiscoveryEvent
    {
      add
      {
        STCNeighborhoodDelegate _Current, _New;
        do
        {
          _Current = this.discoveryEvent;
          _New = (STCNeighborhoodDelegate)Delegate.Combine(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.discoveryEvent, _New, _Current) != _Current);
      }
      remove
      {
        STCNeighborhoodDelegate _Current, _New;
        do
        {
          _Current = this.discoveryEvent;
          _New = (STCNeighborhoodDelegate)Delegate.Remove(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.discoveryEvent, _New, _Current) != _Current);
      }
    }

    public STCNeighborhood() { }

    /// <summary>
    /// Dispose is idempotent, so running it from the finalizer after an explicit Dispose does
    /// nothing more.
    /// </summary>
    ~STCNeighborhood()
    {
      Dispose();
    }

    /// <summary>
    /// This starts the Discovery Neighborhood
    /// </summary>
    public void Start()
    {
      try
      {
        // Any failure leaves sessions null, which makes FindUsers a no-op. The handler's
        // sessionUpdated reaches this object through weakNeighborhood, so once the neighborhood is
        // collected its updates are dropped.
        sessions = new STCServLib.STCSessionsClass();
        sessions.SetSessionUpdateFilter(true, filterMask, "");
        new DiscoveryHandler(this, sessions);
      }
      catch
      {
        sessions = null;
      }
    }

    /// <summary>
    /// Called VERY FREQUENTLY whenever a STCSession receives any update from the discovery engine
    /// </summary>
    private void sessionUpdated(string userGuid, string xml)
    {
      // Updates whose XML does not parse are ignored.
      STCSession tempSession = STCSession.Parse(xml);
      if (tempSession == null)
      {
        return;
      }

      lock (globalSessionDictionary)
      {
        if (!globalSessionDictionary.Keys.Contains(tempSession.Guid)) //if this GUID doesn't exist already
        {
          tempSession.AddDiscoveryDelegate(); //Add the STC internal delegate that listens for alive, used for heartbeat mechanism
          globalSessionDictionary.Add(tempSession.Guid, tempSession); //Add session to global session dictionary
        }
      }
      lock (localSessionDictionary)
      {
        if (localSessionDictionary.Keys.Contains(tempSession.Guid))  //if user exists already in dictionary
        {
          // A known Guid raises UPDATE with the freshly parsed session, even if it has expired.
          // The stored object is not replaced. Handlers run while the dictionary lock is held, so
          // FindUser on another thread waits for them.
          if (this.discoveryEvent != null)
            discoveryEvent(this, tempSession, STCNeighborhoodUpdateType.UPDATE);
          return;
        }
        else
        {
          // An expired session that was never seen raises nothing and is not stored.
          if (tempSession.Expired) // but guid is not in dictionary
            return;
          //otherwise new user has appeared
          Console.WriteLine(string.Format("User Added {0}", tempSession.Guid.ToString("B")));
          localSessionDictionary.Add(tempSession.Guid, tempSession);

          if (this.discoveryEvent != null)
            discoveryEvent(this, tempSession, STCNeighborhoodUpdateType.ARRIVAL);
        }
      }
    } // END sessionUpdated

    /// <summary>
    /// Check for a secific session in localSessionDictionary.  Null if not present.
    /// </summary>
    /// <param name="sessionGuid"></param>
    /// <returns></returns>
    public STCSession FindUser(Guid sessionGuid)
    {
      lock (localSessionDictionary)
      {
        if (localSessionDictionary.Keys.Contains(sessionGuid))
        {
          return localSessionDictionary[sessionGuid];
        }
      }
      return null;
    }

    /// <summary>
    /// Initiates current session discovery process, which returns with a list of session updates
    /// </summary>
    public void FindUsers()
    {
      if (sessions != null)
      {
        try
        { sessions.RefreshSessions(); }
        catch
        {
          // A failed refresh marks the singleton unstable, so Instance replaces it.
          lock (typeof(STCNeighborhood))
          {
            _instanceUnstable = true;
          }
        }
      }
    }

    /// <summary>
    /// Provides access to singleton, set internal instance to null if it's unstable or hasn't been created yet
    /// </summary>
    public static STCNeighborhood Instance
    {
      get
      {
        bool reset = false;
        lock (typeof(STCNeighborhood))
        {
          if (_instance == null || _instanceUnstable)
          {
            // An unstable instance is dropped, and a new one is created in its place. Start and
            // FindUsers run outside the type lock, so another caller can get the instance before
            // discovery has started.
            if (_instanceUnstable)
            {
              _instance = null;
              _instanceUnstable = false;
            }
            if (_instance == null)
            {
              _instance = new STCNeighborhood();
              reset = true;
            }
          }
        }
        if (reset)
        {
          try
          {
            _instance.Start();
            _instance.FindUsers();
          }
          catch { } // swallow exceptions during initialization.  User must check for connectivity
        }
        return _instance;
      }
    }

    public void Dispose()
    {
      lock (this)
      {
        if (isDisposed)
        {
          return;
        }
        else
        {
          isDisposed = true;
        }
      }
      // The COM object is released once. Entries in both dictionaries are kept.
      try
      {
        if (sessions != null)
          Marshal.ReleaseComObject(sessions);
        sessions = null;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Discovery Handler needs some way of calling back to this
    /// object
    /// </summary>
    partial class DiscoveryHandler
    {
      public System.WeakReference weakNeighborhood;

      void sessionUpdated(string userGuid, string xml)
      {
        STCNeighborhood neighborhood = weakNeighborhood.Target as STCNeighborhood;
        if (neighborhood != null)
        {
          neighborhood.sessionUpdated(userGuid, xml);
        }
      }
    } // END DiscoveryHandler
  }
}
