using System;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Intel.STC.App;
using Intel.STC.Net;
using Intel.STC.Cloud;

namespace Intel.STC.Api
{
  public partial class STCInitiator
  {
    /// <summary>
    /// Guarded by lock(this). Once true, Start and inviteeRespondedCallback return at once, and a
    /// second Dispose does nothing.
    /// </summary>
    private bool disposed = false;
    /// <summary>
    /// Default for InviteTimeout. The field initializer sets it, and the Guid constructor sets it
    /// again.
    /// </summary>
    private const UInt32 INVITE_TIMEOUT = 60000;

    public delegate void CloudAuthorizationRequiredHandler(STCCloudAuthorizationMessage message);
    public delegate void ApplicationRegistrationRequiredHandler(STCCloudAuthorizationMessage message);

    STCCloudAuthorizationMessage CloudAuthorizationMessage = null;
    STCApplicationId StcAppGuid = null;
    Guid myGuid;

    ApplicationRegistrationRequiredHandler applicationRegistrationRequired;

    /// <summary>
    /// Lock-free add and remove. Combine and Remove build a new delegate, and CompareExchange
    /// stores it only if no other thread has changed the field since it was read. Otherwise the
    /// loop retries with the newer value. The other events in these files use the same pattern.
    /// </summary>
    public event ApplicationRegistrationRequiredHandler ApplicationRegistrationRequired
    {
      add
      {
        ApplicationRegistrationRequiredHandler _Current, _New;
        do
        {
          _Current = this.applicationRegistrationRequired;
          _New = (ApplicationRegistrationRequiredHandler)Delegate.Combine(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.applicationRegistrationRequired, _New, _Current) != _Current);
      }
      remove
      {
        ApplicationRegistrationRequiredHandler _Current, _New;
        do
        {
          _Current = this.applicationRegistrationRequired;
          _New = (ApplicationRegistrationRequiredHandler)Delegate.Remove(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.applicationRegistrationRequired, _New, _Current) != _Current);
      }
    } // Application Registration Required

    CloudAuthorizationRequiredHandler cloudAuthorizationRequired;

    public event CloudAuthorizationRequiredHandler CloudAuthorizationRequired
    {
      add
      {
        CloudAuthorizationRequiredHandler _Current, _New;
        do
        {
          _Current = this.cloudAuthorizationRequired;
          _New = (CloudAuthorizationRequiredHandler)Delegate.Combine(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.cloudAuthorizationRequired, _New, _Current) != _Current);
      }
      remove
      {
        CloudAuthorizationRequiredHandler _Current, _New;
        do
        {
          _Current = this.cloudAuthorizationRequired;
          _New = (CloudAuthorizationRequiredHandler)Delegate.Remove(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.cloudAuthorizationRequired, _New, _Current) != _Current);
      }
    } // Cloud Authorization Required

    /// <summary>
    /// Consolidate call preference for ApplicableRegistrationRequired and CloudAuthorizationRequired
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    public bool CallCloudAuthorizationRequired(STCCloudAuthorizationMessage message)
    {
      // Handlers run asynchronously through BeginInvoke, so this returns before they finish. False
      // means nobody is subscribed, and the caller has to handle authorization another way.
      // BeginInvoke takes a single target, so each subscribed handler is queued on its own.
      CloudAuthorizationRequiredHandler handlers = cloudAuthorizationRequired;
      if (handlers != null)
      {
        foreach (CloudAuthorizationRequiredHandler handler in handlers.GetInvocationList())
          handler.BeginInvoke(message, null, null);
        return true;
      }
      return false;
    }

    public bool CallApplicationRegistrationRequired(STCCloudAuthorizationMessage message)
    {
      ApplicationRegistrationRequiredHandler handlers = applicationRegistrationRequired;
      if (handlers != null)
      {
        foreach (ApplicationRegistrationRequiredHandler handler in handlers.GetInvocationList())
          handler.BeginInvoke(message, null, null);
        return true;
      }
      return false;
    }

    STCServLib.STCInvite comInvite = null;

    #region EVENTS
    InviteeRespondedHandler inviteeResponded;		//notifies when other users have responded to invite
    public event InviteeRespondedHandler InviteeResponded
    {
      add
      {
        InviteeRespondedHandler _Current, _New;
        do
        {
          _Current = this.inviteeResponded;
          _New = (InviteeRespondedHandler)Delegate.Combine(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.inviteeResponded, _New, _Current) != _Current);
      }
      remove
      {
        InviteeRespondedHandler _Current, _New;
        do
        {
          _Current = this.inviteeResponded;
          _New = (InviteeRespondedHandler)Delegate.Remove(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.inviteeResponded, _New, _Current) != _Current);
      }
    }
    #endregion

    #region EVENTS
    //callback event
    CommunicationStartedHandler communicationStarted;
    public event CommunicationStartedHandler CommunicationStarted
    {
      add
      {
        CommunicationStartedHandler _Current, _New;
        do
        {
          _Current = this.communicationStarted;
          _New = (CommunicationStartedHandler)Delegate.Combine(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.communicationStarted, _New, _Current) != _Current);
      }
      remove
      {
        CommunicationStartedHandler _Current, _New;
        do
        {
          _Current = this.communicationStarted;
          _New = (CommunicationStartedHandler)Delegate.Remove(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.communicationStarted, _New, _Current) != _Current);
      }
    }
    #endregion

    static void outputDebug(string str)
    {
      STCLogging.DebugLog("[STCApi]: " + str);
    }

    /// <summary>
    /// Used to keep track of which invitations are outstanding
    /// </summary>
    readonly Dictionary<UInt32, STCSession> _outstandingInvitations = new Dictionary<UInt32, STCSession>();

    public uint InviteTimeout { get { return inviteTimeout; } set { inviteTimeout = value; } }
    UInt32 inviteTimeout = INVITE_TIMEOUT;

    public STCInitiator(Guid guid)
    {
      myGuid = guid;
      inviteTimeout = INVITE_TIMEOUT;
      outputDebug("started " + guid.ToString());
    }
    /// <summary>
    /// Set the appGuid if one has been supplied (through the transmit gadget)
    /// </summary>
    /// <param name="appGuid"></param>
    public STCInitiator(STCApplicationId appGuid)
    {
      if (appGuid != null)
      {
        StcAppGuid = appGuid;
        if (!string.IsNullOrEmpty(appGuid.AppTypeId))
        {
          myGuid = new Guid(appGuid.AppTypeId);
        }
      }
    }
    ~STCInitiator()
    {
      releaseInviteResources();
    }

    /// <summary>
    /// Create and start a STCCloudAuthorize 
    /// </summary>
    public void StartCloudAuthorization()
    {
      // The message is created on first use and then reused, so later calls only recheck the
      // current authorization state.
      if (CloudAuthorizationMessage == null && StcAppGuid != null)
      {
        CloudAuthorizationMessage = new STCCloudAuthorizationMessage(this, StcAppGuid);
      }
      if (CloudAuthorizationMessage != null)
      {
        CloudAuthorizationMessage.CheckStateOfCurrentAuthorization();
      }
    }

    /// <summary>
    /// Assume typcial invitation fails because Authorization is invalid, so authorize
    /// </summary>
    public void RestartCloudAuthorization()
    {
      StartCloudAuthorization();
    }

    /// <summary>
    /// Cancel an in progress cloud authorization
    /// </summary>
    public void CancelCloudAuthorization()
    {
      // Creating the message here lets a cancel reach it even if authorization was never started
      // through this object.
      if (CloudAuthorizationMessage == null && StcAppGuid != null)
      {
        CloudAuthorizationMessage = new STCCloudAuthorizationMessage(this, StcAppGuid);
      }
      if (CloudAuthorizationMessage != null)
      {
        CloudAuthorizationMessage.CancelCloudRegistration();
      }
    }


    /// <summary>
    /// Sends an invitation to another gadget, if session is not null
    /// </summary>
    /// <param name="session"></param>
    public void Start(STCSession session)
    {
      // Checked under the same lock Dispose uses. A disposed initiator or a null session sends
      // nothing.
      lock (this)
      {
        if (disposed)
          return;
      }
      if (session != null)
      {
        Invite(session);
      }
    }
    /// <summary>
    /// Returns the session object sent, or null if no session object
    /// </summary>
    /// <returns></returns>
    public STCSession Start()
    {
      STCSession session=null;
      // The session is taken only when the process was launched in the server role. Otherwise null
      // is returned and nothing is sent.
      CommandLineParams cl = new CommandLineParams();
      if (cl.IsServer)
      {
        session = cl.Session;
      }
      Start(session);
      cl.Release();
      return session;
    }
    /// <summary>
    /// Stop an outstanding invitation, if present
    /// </summary>
    public void Stop()
    {
      // Unlike Dispose, this leaves disposed false, so Start can send again later.
      releaseInviteResources();
    }
    public void Dispose()
    {
      lock (this)
      {
        if (disposed)
          return;
        disposed = true;
      }
      releaseInviteResources();
    }

    /// <summary>
    /// Properly release local COM resources as necessary to tear down outstanding communications.
    /// </summary>
    void releaseInviteResources()
    {
      // The lock order is this, then _outstandingInvitations. The callback never holds the
      // dictionary lock while taking this.
      lock (this)
      {
        outputDebug(" releasing COM objects");

        if (comInvite != null)
        {
          try
          {
            //cancel any invites that haven't been resolved yet
            List<UInt32> outstandingInvites;

            lock (this._outstandingInvitations)
            {
              // The ids are copied so the COM cancel calls run without holding the dictionary lock
              // or enumerating a changing collection.
              outstandingInvites = new List<uint>(this._outstandingInvitations.Keys);
            }

            foreach (UInt32 inviteId in outstandingInvites)
            {
              comInvite.CancelInvite(inviteId);
            }
            // Cleared only after every cancel returns. An exception from CancelInvite goes to the
            // empty catch and leaves the entries in place.
            lock (this._outstandingInvitations)
            {
              this._outstandingInvitations.Clear();
            }
          }
          catch { }

          try
          {
            // The field is nulled afterwards, so later calls from Stop, Dispose, the finalizer or
            // the last response skip this block.
            Marshal.ReleaseComObject(comInvite);
          }
          catch { }
          comInvite = null;
        }
      }
    }

    /// <summary>
    /// Once someone has responded from the LAN to invite/reject, fire off our callbacks
    /// </summary>
    /// <param name="inviteId"></param>
    /// <param name="status"></param>
    /// <param name="sessionGuid"></param>
    /// <param name="stream"></param>
    void inviteeRespondedCallback(UInt32 inviteId, STCServLib.InviteStatus_t status, string sessionGuid, STCServLib.STCStream stream)
    {
      outputDebug(" invitee responded " + inviteId + " " + status.ToString());
      // Stays null when the id is not tracked, and handlers then receive a null session.
      STCSession session=null;

      lock (this)
      {
        if (disposed)
          return;
      }
      // check to see if we have a session associated with this invitation
      lock (this._outstandingInvitations)
      {
        if (this._outstandingInvitations.TryGetValue(inviteId, out session))
        {
          this._outstandingInvitations.Remove(inviteId);
        }
      }

      //Map InviteStatus_t to gadget inviteResponse
      InviteResponse iGStatus = InviteResponse.REJECTED;
      // Any status other than the three below is reported as REJECTED.
      switch (status)
      {
        case STCServLib.InviteStatus_t.InviteAccepted:
          iGStatus = InviteResponse.ACCEPTED;
          break;
        case STCServLib.InviteStatus_t.InviteTimedOut:
          iGStatus = InviteResponse.TIMEDOUT;
          break;
        case STCServLib.InviteStatus_t.RemoteGadgetNotInstalled:
          iGStatus = InviteResponse.NOTINSTALLED;
          break;
      }
      // Handlers run synchronously on the thread that delivered the COM callback. Each event is
      // read once, so a handler removed meanwhile cannot leave a null to be invoked.
      InviteeRespondedHandler responded = inviteeResponded;
      if (responded != null) responded.Invoke(session, iGStatus);

      if (iGStatus == InviteResponse.ACCEPTED)
      {
        //non-blocking callback
        CommunicationStartedHandler started = communicationStarted;
        if (started != null) started.Invoke(session, new NetStream(stream));
      }

      bool done;
      // if we are waiting for no invitations then kill the API module

      lock (this._outstandingInvitations)
      {
        // Once no invitation is outstanding, the COM invite is released. An untracked id arriving
        // while the dictionary is empty also triggers this.
        done = this._outstandingInvitations.Count == 0;
      }

      if (done)
      {
        releaseInviteResources();
      }
    }
  }
}
