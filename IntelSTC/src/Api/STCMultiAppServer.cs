using System;
using System.Collections.Generic;
using System.Threading;
using Intel.STC.App;
using Intel.STC.Net;

namespace Intel.STC.Api
{
  public class STCBaseApp
  {
    /// <summary>
    /// In milliseconds. The property comments give 4 minutes for an invite response and 1 minute
    /// for connecting.
    /// </summary>
    public const UInt32 INVITE_TIMEOUT = 240000;
    public const Int32 CONNECTION_TIMEOUT = 60000;
    readonly STCUser localUser = null;

    public STCBaseApp()
    {
      // Copied to every STCSingleApp that STCMultiAppServer starts.
      this.StopDuplicateGadgets = true;
      localUser = STCUser.GetLocalUser();
    }

    public STCUser LocalUser { get { return localUser; } }
    public Boolean StopDuplicateGadgets { get; set; }
  } // Base app

  /// <summary>
  /// This starts a singlecast server that allows one user to use the gadgets
  /// at a time.  If you request to connect to another gadget while one is already
  /// in progress, your connection will be queued until the other interaction is
  /// complete.
  /// 
  /// In general this server is what you would use to do peer-to-peer. So the transmit gadget
  /// would start this server and send invitations to other users.  You should use
  /// this as your general peering server if you are allowing users to pick which other users they want
  /// to invite. You probably don't want to use this for any sort of mass invitation.
  /// 
  /// NOTE:// if a gadget invites the same guid gadget this gadget can receive an unintentional invitation!!
  /// 
  /// It is best to create and destroy this object as necessary.  This object list needs to get as large as your potential package of neighbors.
  /// 
  /// If you want to select a subset to invite out of the neighborhood then
  /// use the STCNeighborhood class directly
  /// </summary>
  public class STCMultiAppServer : STCBaseApp, STCApp
  {
    /// <summary>
    /// The guid we are connecting with (this should match all of the calling gadgets)
    /// </summary>
    readonly Guid myGuid;

    /// <summary>
    /// Currently active communication that is trying to connect
    /// </summary>
    protected STCSession activeInviteSession = null;

    /// <summary>
    /// The current active app that is attempting to connect
    /// </summary>
    protected STCSingleApp activeInviteApp = null;

    /// <summary>
    /// Consistent static for communications handler
    /// </summary>
    readonly CommunicationDelegate communicationDelegate;
    /// <summary>
    /// Consistent static for invite received handler
    /// </summary>
    readonly InviteReceivedDelegate inviteReceivedDelegate;
    /// <summary>
    /// Consistent static for invitee resonded handler
    /// </summary>
    readonly InviteeRespondedDelegate inviteeRespondedDelegate;


    #region EVENTS
    /// <summary>
    /// Allows a user to control whether or not to accept this invitation
    /// </summary>
    InviteReceivedDelegate inviteReceived;
    /// <summary>
    /// Allows a user to control whether or not to accept this invitation
    /// </summary>
    public event InviteReceivedDelegate InviteReceived
    {
      add
      {
        InviteReceivedDelegate _Current, _New;
        do
        {
          _Current = this.inviteReceived;
          _New = (InviteReceivedDelegate)Delegate.Combine(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.inviteReceived, _New, _Current) != _Current);
      }
      remove
      {
        InviteReceivedDelegate _Current, _New;
        do
        {
          _Current = this.inviteReceived;
          _New = (InviteReceivedDelegate)Delegate.Remove(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.inviteReceived, _New, _Current) != _Current);
      }
    }

    /// <summary>
    /// Notifies when other users have responded to invite (this is passed to the active STCSingleApp instance)
    /// </summary>
    InviteeRespondedDelegate inviteeResponded;
    /// <summary>
    /// Notifies when other users have responded to invite (this is passed to the active STCSingleApp instance)
    /// </summary>
    public event InviteeRespondedDelegate InviteeResponded
    {
      add
      {
        InviteeRespondedDelegate _Current, _New;
        do
        {
          _Current = this.inviteeResponded;
          _New = (InviteeRespondedDelegate)Delegate.Combine(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.inviteeResponded, _New, _Current) != _Current);
      }
      remove
      {
        InviteeRespondedDelegate _Current, _New;
        do
        {
          _Current = this.inviteeResponded;
          _New = (InviteeRespondedDelegate)Delegate.Remove(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.inviteeResponded, _New, _Current) != _Current);
      }
    }

    /// <summary>
    /// Receives notification when communications are started (this is routed through the active STCSingleApp instance)
    /// </summary>
    CommunicationDelegate communicationStarted;
    /// <summary>
    /// Receives notification when communications are started (this is routed through the active STCSingleApp instance)
    /// </summary>
    public event CommunicationDelegate CommunicationStarted
    {
      add
      {
        CommunicationDelegate _Current, _New;
        do
        {
          _Current = this.communicationStarted;
          _New = (CommunicationDelegate)Delegate.Combine(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.communicationStarted, _New, _Current) != _Current);
      }
      remove
      {
        CommunicationDelegate _Current, _New;
        do
        {
          _Current = this.communicationStarted;
          _New = (CommunicationDelegate)Delegate.Remove(_Current, value);
        }
        while (Interlocked.CompareExchange(ref this.communicationStarted, _New, _Current) != _Current);
      }
    }

    #endregion

    #region STATIC METHODS

    /// <summary>
    /// Static method to create a server for the invite
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static STCApp GetRightApp(Guid guid)
    {
      STCAppRole role = CommandLineParams.DetermineRole();
      return GetRightApp(guid, role);
    }

    public static STCApp GetRightApp(Guid guid, STCAppRole role)
    {
      STCApp app = null;
      // Only an explicit SingleCast role gets an STCSingleApp, and it accepts many invitations.
      // Every other role yields a multi-app server.
      if (role == STCAppRole.SingleCast)
      {
        STCSingleApp singleApp = new STCSingleApp(guid);
        app = singleApp;
        singleApp.Rules = STCServLib.InviteRules_t.AcceptMany;
      }
      else
      {
        app = new STCMultiAppServer(guid); // multicast is the default
      }
      return app;
    }
    #endregion



    /// <summary>
    /// Queue of invitations waiting to be processed
    /// </summary>
    protected Queue<STCSession> inviteList = new Queue<STCSession>();

    /// <summary>
    /// Dictionary of session to singleapp
    /// </summary>
    protected Dictionary<STCSession, STCSingleApp> sessionDict = new Dictionary<STCSession, STCSingleApp>();

    /// <summary>
    /// Create a server for transmitting files.  Only creates the module but does not start the service.  This server
    /// is the right choice if data is meant to be streamed between gadget pairs.
    /// </summary>
    /// <param name="gadgetGuid"></param>
    public STCMultiAppServer(Guid gadgetGuid)
    {
      myGuid = gadgetGuid;
      // create the delegates so they stay persistent
      communicationDelegate = new CommunicationDelegate(communicationCallback);
      inviteReceivedDelegate = new InviteReceivedDelegate(inviteReceivedCallback);
      inviteeRespondedDelegate = new InviteeRespondedDelegate(inviteeRespondedCallback);
      // Only InviteTimeout is passed on to each STCSingleApp.
      ConnectionTimeout = CONNECTION_TIMEOUT;
      InviteTimeout = INVITE_TIMEOUT;
    }

    public void Stop()
    {

    }

    /// <summary>
    /// Send an invitation to the wider neighborhood or promts the user
    /// </summary>
    /// <returns></returns>
    public STCSession Start()
    {
      return Start(true, null);
    }


    /// <summary>
    /// A null session is taken from the command line. If allowedToInvite is false, nothing is
    /// invited, even for a supplied session. Returns the queued session, or null.
    /// </summary>
    public STCSession Start(Boolean allowedToInvite, STCSession session)
    {
      if (session == null)
      {
        CommandLineParams cl = new CommandLineParams();
        session = cl.Session;
      }

      // double check that we really should send
      if (!allowedToInvite)
      {
        session = null;
      }

      if (session != null)
      {
        Invite(session);
      }

      return session;
    }

    /// <summary>
    /// Invite a uset to create a connection
    /// </summary>
    /// <param name="session"></param>
    public bool Invite(STCSession session)
    {
      // Returns true once the session is queued, even when it must wait behind the active invite.
      if (session == null)
      {
        return false;
      }

      lock (this)
      {
        inviteList.Enqueue(session);
      }
      pollInviteDispatch();

      return true;
    }

    /// <summary>
    /// Start an instance of STCSingleApp if one is not already running
    /// </summary>
    protected void pollInviteDispatch()
    {
      Boolean startApp = false;
      lock (this)
      {
        // Only one invite is active at a time. activeInviteSession is claimed under the lock, so a
        // concurrent call cannot dequeue a second session while one is in progress.
        if (activeInviteSession == null && inviteList.Count > 0)
        {
          activeInviteSession = inviteList.Dequeue();
          startApp = true;
        }
      }

      if (startApp)
      {
        // we started a new connection
        activeInviteApp = new STCSingleApp(myGuid);

        // Settings and handlers are attached before Start so the app uses them and its callbacks
        // reach this server.
        activeInviteApp.StopDuplicateGadgets = this.StopDuplicateGadgets;
        activeInviteApp.InviteTimeout = InviteTimeout;
        activeInviteApp.CommunicationStarted += communicationDelegate;
        activeInviteApp.InviteeResponded += inviteeRespondedDelegate;
        activeInviteApp.InviteReceived += inviteReceivedDelegate;

        // A session dispatched before has a finished app in sessionDict, already disposed; the new
        // app takes its place. The lock keeps Dispose from enumerating the dictionary meanwhile.
        lock (this)
        {
          sessionDict[activeInviteSession] = activeInviteApp;
        }

        activeInviteApp.Start(true, activeInviteSession);
      }
    }

    /// <summary>
    /// Pass along invitee responded callback
    /// </summary>
    /// <param name="session"></param>
    /// <param name="response"></param>
    protected void inviteeRespondedCallback(STCSession session, InviteResponse response)
    {
      InviteeRespondedDelegate handler = inviteeResponded;
      if (handler != null)
      {
        handler(session, response);
      }

      // Rejected, timed-out and not-installed responses all end the current app and move on to the
      // next queued invite. An accepted invite waits for communicationCallback instead.
      if (response != InviteResponse.ACCEPTED)
      {
        // we were rejected, need to stop and start the next invitation
        finishCurrentApp();
        pollInviteDispatch();
      }
    }

    /// <summary>
    /// Pass along communication callback to customer AND start the next invite
    /// </summary>
    /// <param name="session"></param>
    /// <param name="stream"></param>
    /// <param name="server"></param>
    protected void communicationCallback(STCSession session, NetStream stream, bool server)
    {
      CommunicationDelegate handler = communicationStarted;
      if (handler != null)
      {
        handler(session, stream, server);
      }

      // we read our files or finished our comms, single app kills itself
      finishCurrentApp();
      pollInviteDispatch();

    }

    /// <summary>
    /// Release our resources after a communication invitation is done
    /// </summary>
    protected void finishCurrentApp()
    {
      // Requires an active app. Handlers are removed before Dispose so the disposed app cannot
      // call back into this server.
      lock (this)
      {
        activeInviteApp.CommunicationStarted -= communicationDelegate;
        activeInviteApp.InviteeResponded -= inviteeRespondedDelegate;
        activeInviteApp.InviteReceived -= inviteReceivedDelegate;
        activeInviteApp.Dispose();

        activeInviteSession = null;
        activeInviteApp = null;
      }
    }

    /// <summary>
    /// Since this is a server just reject all invitations
    /// </summary>
    /// <param name="session"></param>
    protected void inviteReceivedCallback(STCSession session)
    {
      // Every invitation reaching the active app is declined. This relies on an app being active
      // when the callback fires.
      activeInviteApp.RespondToInvite(false);
    }

    /// <summary>
    /// Close and release all invitations
    /// </summary>
    public void Dispose()
    {
      // Clearing the queue stops further dispatch. Every session's latest app is in sessionDict,
      // including the active one, and is disposed here; an earlier one was disposed when it
      // finished.
      lock (this)
      {
        if (activeInviteSession != null)
        {
          activeInviteApp.Dispose();
          activeInviteSession = null;
          activeInviteApp = null;
        }

        foreach (STCSingleApp app in sessionDict.Values)
        {
          app.Dispose();
        }

        inviteList.Clear();
      }
    }

    /// <summary>
    /// Since this is the SERVER it does not receive invitations.
    /// </summary>
    /// <param name="response"></param>
    public void RespondToInvite(Boolean response)
    {
      // Always throws, because this server only sends invitations.
      throw new Exception("STCMultiAppServer does not receive invitations");
    }

    /// <summary>
    /// Get the remote user for a given STCSession
    /// </summary>
    /// <param name="session"></param>
    /// <returns></returns>
    public STCUser RemoteUser(STCSession session)
    {
      STCSingleApp app;
      // An unknown session gives null rather than an exception.
      if (!sessionDict.TryGetValue(session, out app) || app == null)
      {
        return null;
      }
      return app.RemoteUser(session);
    }

    #region PROPERTIES
    //how long STC waits for a user to respond to an invitation.  Default is 4 minutes
    public UInt32 InviteTimeout { get; set; }

    //how long STC waits for one or more STCstreams to be created.  Default 1 minute
    public UInt32 ConnectionTimeout { get; set; }
    #endregion
  }
}
