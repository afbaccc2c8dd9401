/*
 * Runs one peer session at a time over the STCServLib COM gadget and invite objects, turning their
 * callbacks into .NET events. Start registers a gadget for incoming invites and, when a session is
 * given, also sends one outgoing invite. Later COM callbacks move the shared state
 * (activeInvitation, remoteUser, amServer) and raise InviteReceived, InviteeResponded and
 * CommunicationStarted. A named mutex per session, kept in syncMutexes, blocks duplicate sessions
 * and raises DuplicateSession. Shared fields are guarded by lock(this); any failed COM call
 * disposes the whole instance.
 */
using System.Runtime.InteropServices; // for marshaling
using System;
using System.Collections.Generic;
using STCServLib;

namespace Intel.STC.Api
{
    public class STCSingleApp : STCBaseApp, STCApp
    {
        /// <summary>
        /// Only the constructor assigns this here; CurrentSTCState and deviceChangeHandler report
        /// it.
        /// </summary>
        private STCState qState;

        /// <summary>
        /// comGadget receives and answers incoming invites; comInvite exists only while this side
        /// has an outgoing invite; both are null once released.
        /// </summary>
        private STCServLib.STCGadget comGadget;
        private STCInvite comInvite;

        private Guid myGuid;

        /// <summary>
        /// Keyed by this app's guid string followed by the session guid string.
        /// </summary>
        private readonly Dictionary<string, STCAppMutex> syncMutexes = new Dictionary<string, STCAppMutex>();
        private STCUser remoteUser = null;
        /// <summary>
        /// The single invitation being handled, incoming or outgoing; while it is set, a further
        /// incoming invite is auto-rejected.
        /// </summary>
        private STCInvitation activeInvitation = null;

        /// <summary>
        /// Set only when Start sends an invite; it makes every later incoming invite be rejected
        /// and is passed to CommunicationStarted handlers.
        /// </summary>
        private bool amServer = false;
        private bool disposed = false;

        new private void outputDebug(string str)
        {
            STCLogging.DebugLog("[STCApi]: " + str);
        }

        public event InviteReceivedDelegate InviteReceived;
        public event InviteeRespondedDelegate InviteeResponded;
        public event CommunicationDelegate CommunicationStarted;
        public event DuplicateSessionDelegate DuplicateSession;
        public event STCStateChangeDelegate STCStateChange;



        #region COM callbacks
        private void inviteReceivedCallback(uint inviteHandle, string remoteSessionGuid,
            string remoteAppGuid, string localAppGuid, string protocolGuid, uint protocolRev, string instanceID)
        {
            lock (this)
            {
                // Callbacks can arrive after Dispose; they do nothing then.
                if (disposed) return;
            }

            STCSession newSession = new STCSession(new Guid(remoteSessionGuid));
            STCInvitation newInvite = new STCInvitation(inviteHandle, newSession);

            // A session whose mutex is not obtained is dropped without a reply; DuplicateSession
            // has already fired inside checkMutex.
            if (checkMutex(newSession) == false) return;

            bool autoReject = false;
			InviteReceivedDelegate handlePrompt = null;

            lock (this)
            {
                // Claiming the slot and copying the handler under one lock means only the first of
                // two concurrent invites gets the prompt.
                if (activeInvitation == null)
                {
                    activeInvitation = newInvite;
                    handlePrompt = InviteReceived;
                }
                else
                {
                    autoReject = true;
                }
            }

            // The outgoing-invite check comes first, so a sending instance rejects even when the
            // slot was free.
            if (amServer == true)
            {
                outputDebug(" auto-rejecting because we have an invite out");
                // On failure particleResponse has already disposed this instance, so nothing more
                // is done.
                if (particleResponse(inviteHandle, InviteResponse_t.RejectInvitation) == false) return;
            }
            else if (autoReject == true)
            {
                outputDebug(" auto-rejecting because we have another invitation");
                if (particleResponse(inviteHandle, InviteResponse_t.RejectInvitation) == false) return;
            }
            else
            {
                // With no handler, RespondToInvite accepts at once, using the activeInvitation set
                // just above.
                if (handlePrompt == null)
                {
                    outputDebug(" auto-accepting because particle does not have invite handler");
                    remoteUser = newSession.User;
                    RespondToInvite(true);
                    return;
                }

                outputDebug(" prompting particle for response");

                remoteUser = newSession.User;

                // The handler is expected to call RespondToInvite later; until then, or until
                // completion, activeInvitation stays set and blocks other invites.
                handlePrompt(newSession);
            }
        }

        /// <summary>
        /// Completion of an incoming invite: InviteAccepted maps to ACCEPTED, InviteTimedOut to
        /// TIMEDOUT, any other status keeps REJECTED.
        /// </summary>
        private void inviteCompleteCallback(uint inviteId, InviteStatus_t status, string sessionGuid, STCStream stream)
        {
            outputDebug(" invite compelte " + inviteId + " " + status.ToString());

            lock (this)
            {
                if (disposed) return;
            }

            InviteResponse response = InviteResponse.REJECTED;

            switch (status)
            {
                case InviteStatus_t.InviteAccepted:
                    response = InviteResponse.ACCEPTED;
                    break;

                case InviteStatus_t.InviteTimedOut:
                    response = InviteResponse.TIMEDOUT;
                    break;
            }

            if (status != InviteStatus_t.InviteAccepted)
            {
                // Any non-accepted completion forgets the remote user, so RemoteUser then returns
                // null.
                remoteUser = null;
            }

            CommunicationDelegate commDelegate = CommunicationStarted;

            // The completed invitation is let go here, so the next invite is taken. Only the active
            // invitation's completion counts; one this side rejected was let go by RespondToInvite,
            // and an auto-rejected one was never active.
            STCInvitation completed;
            lock (this)
            {
                completed = activeInvitation;
                if (completed != null && completed.InviteId == inviteId)
                    activeInvitation = null;
                else
                    completed = null;
            }

            // CommunicationStarted fires on the active invitation's completion; a null stream tells
            // the handler the invite was not accepted.
            if (commDelegate != null && completed != null)
            {
                if (response == InviteResponse.ACCEPTED)
                {
                    // The raw COM stream is wrapped in a NetStream before it reaches the handler.
                    commDelegate(completed.Session, new Intel.STC.Net.NetStream(stream), amServer);
                }
                else
                {
                    commDelegate(completed.Session, null, amServer);
                }
            }

            // Under AcceptOne the gadget is released after the first completed invite, so no
            // more invites are taken.
            if (Rules == InviteRules_t.AcceptOne)
            {
                releaseGadgetResources();
            }
        }

        /// <summary>
        /// Reply to an invite sent from this side. InviteRejected and unlisted statuses keep the
        /// default REJECTED.
        /// </summary>
        private void inviteeRespondedCallback(uint inviteId, InviteStatus_t status, string sessionGuid, STCStream stream)
        {
            // Unlike incoming completions, this mapping also has NOTINSTALLED for a peer without
            // the gadget.
            outputDebug(" invitee responded " + inviteId + " " + status.ToString());

            lock (this)
            {
                if (disposed) return;
            }

            InviteResponse response = InviteResponse.REJECTED;

            switch (status)
            {
                case InviteStatus_t.InviteAccepted:
                    response = InviteResponse.ACCEPTED;
                    break;

                case InviteStatus_t.InviteTimedOut:
                    response = InviteResponse.TIMEDOUT;
                    break;

                case InviteStatus_t.RemoteGadgetNotInstalled:
                    response = InviteResponse.NOTINSTALLED;
                    break;

                case InviteStatus_t.InviteRejected:
                    break;
            }

            if (status != InviteStatus_t.InviteAccepted)
            {
                remoteUser = null;
            }

            // The outgoing side gets two events: InviteeResponded with every result, then
            // CommunicationStarted only on acceptance.
            InviteeRespondedDelegate acceptDelegate = InviteeResponded;

            if (acceptDelegate != null)
            {
                acceptDelegate(activeInvitation.Session, response);
            }

            CommunicationDelegate commDelegate = CommunicationStarted;

            if ((response == InviteResponse.ACCEPTED) && (commDelegate != null))
            {
                commDelegate(activeInvitation.Session, new Intel.STC.Net.NetStream(stream), amServer);
            }

            // After any reply both COM objects are torn down, so this instance neither sends nor
            // takes further invites.
            releaseInviteResources();
            releaseGadgetResources();
        }
        #endregion COM callbacks

        #region STCApi methods
        /// <summary>
        /// Invites the session named on the command line, if there is one.
        /// </summary>
        public STCSession Start()
        {
            return Start(true, null);
        }

        /// <summary>
        /// A null session is taken from the command line, and none is invited unless
        /// allowedToInvite. The app always registers for incoming invites. Returns the invited
        /// session, or null.
        /// </summary>
        public STCSession Start(bool allowedToInvite, STCSession session)
        {
            if (session == null)
            {
                CommandLineParams cl = new CommandLineParams();
                session = cl.Session;
            }

            if (!allowedToInvite)
            {
                session = null;
            }

            lock (this)
            {
                // Rules is read only here at registration, so it must be set before Start to take
                // effect.
                comGadget = new STCServLib.STCGadgetClass();
                comGadget.HandleInvitationRequest += inviteReceivedCallback;
                comGadget.InviteComplete += inviteCompleteCallback;
                comGadget.Register(myGuid.ToString(), Rules);
            }

            // A session failing checkMutex is not invited, though it is still returned.
            if (session != null && checkMutex(session))
            {
                lock (this)
                {
                    comInvite = new STCInviteClass();
                    comInvite.InviteComplete += inviteeRespondedCallback;
                    amServer = true;
                    // particleInvite does not hand back the service's handle.
                    activeInvitation = new STCInvitation(0, session);
                }
                // A failed send has disposed the instance; null tells the caller no session
                // started.
                if (particleInvite(session.Guid.ToString(), inviteTimeout) == false) return null;
            }

            return session;
        }

        /// <summary>
        /// Answers the current activeInvitation. Accepting leaves it set until
        /// inviteCompleteCallback clears it; rejecting clears it here, after the reply has been
        /// sent.
        /// </summary>
        public void RespondToInvite(bool response)
        {
            lock (this)
            {
                if (disposed) return;
            }

            if (response == true)
            {
                outputDebug(" accepting invitation");

                // On failure the instance is already disposed by particleResponse.
                if (particleResponse(activeInvitation.InviteId, InviteResponse_t.AcceptInvitation) == false) return;
            }
            else
            {
                outputDebug(" rejecting invitation");

                remoteUser = null;

                if (particleResponse(activeInvitation.InviteId, InviteResponse_t.RejectInvitation) == false) return;

                lock (this)
                {
                    activeInvitation = null;
                }
            }
        }

        /// <summary>
        /// Unlike Dispose, this keeps the disposed flag and the mutexes, so Start can build new COM
        /// objects again.
        /// </summary>
        public void Stop()
        {
            releaseInviteResources();
            releaseGadgetResources();
        }

        public void Dispose()
        {
            lock (this)
            {
                // The flag is set under the lock so a second Dispose, or one raised from a failed
                // COM call, returns at once.
                if (disposed) return;
                disposed = true;
            }

            releaseInviteResources();
            releaseGadgetResources();

            // The mutexes are released only here, not in Stop or the finalizer, so a stopped
            // instance still blocks duplicate sessions.
            lock (this)
            {
                foreach (STCAppMutex syncMutex in syncMutexes.Values)
                {
                    syncMutex.releaseMutex();
                }
                syncMutexes.Clear();
            }
        }

        // Called by Garbage Collector
        ~STCSingleApp()
        {
            // Only the COM objects are released here; held mutexes are not.
            releaseInviteResources();
            releaseGadgetResources();
        }
        #endregion STCApi methods


        public uint InviteTimeout
        {
            // The new value is used by invites sent after it is set.
            get { return inviteTimeout; }
            set { inviteTimeout = value; }
        }

        /// <summary>
        /// The constructor overwrites this initial value with INVITE_TIMEOUT.
        /// </summary>
        private uint inviteTimeout = 240000;


        public InviteRules_t Rules { get; set; }

        public STCSingleApp(Guid guid)
        {
            myGuid = guid;

            qState = STCState.UNKNOWN;
            inviteTimeout = INVITE_TIMEOUT;
            // AcceptOne makes inviteCompleteCallback release the gadget after the first completed
            // invite.
            Rules = InviteRules_t.AcceptOne;

            outputDebug("started " + guid.ToString());
        }

        //================
        // user functions
        //================

        public STCUser RemoteUser(STCSession session)
        {
            // The session argument is not used; the one remote user of this single-session
            // instance is returned.
            return remoteUser;
        }

        //=================
        // gadget objects
        //=================

        private void releaseGadgetResources()
        {
            // Unregister and release failures are swallowed and the field is nulled, so repeated
            // calls from Stop, Dispose and the finalizer are harmless.
            lock (this)
            {
                outputDebug(" releasing COM objects");

                if (comGadget != null)
                {
                    try { comGadget.Unregister(myGuid.ToString(), null); } catch { };
                    try { Marshal.ReleaseComObject(comGadget); } catch { };
                    comGadget = null;
                }
            }
        }

        private void releaseInviteResources()
        {
            lock (this)
            {
                outputDebug(" releasing COM objects");

                if (comInvite != null)
                {
                    try
                    {
                        // A still-pending outgoing invite is cancelled before the invite object is
                        // released.
                        if (activeInvitation != null)
                        {
                            comInvite.CancelInvite(activeInvitation.InviteId);
                            activeInvitation = null;
                        }
                    }
                    catch { };
                    try { Marshal.ReleaseComObject(comInvite); }
                    catch { };
                    comInvite = null;
                }
            }
        }

        //========================================
        // existing particle oddity: return bool
        //========================================

        private bool particleInvite(string guid, uint timeout)
        {
            // Any COM exception disposes the instance and returns false; callers then return
            // without touching COM again.
            try
            {
                // The session guid is the target and this app's guid identifies the gadget to
                // start.
                comInvite.InviteUser(guid, myGuid.ToString(), null, 0, timeout);
            }
            catch { Dispose(); return false; }

            return true;
        }

        private bool particleResponse(uint inviteId, InviteResponse_t response)
        {
            try
            {
                // The same failure rule applies to answers sent through the gadget.
                comGadget.RespondToInvite(inviteId, response);
            }
            catch { Dispose(); return false; }

            return true;
        }

        //==================
        // driver services
        //==================

        // updateDeviceState
        protected void updateDeviceState()
        {
        }

        public STCState CurrentSTCState
        {
            get { return qState; }
        }

        protected bool checkMutex(STCSession session)
        {
            // With StopDuplicateGadgets off, every session passes.
            if (StopDuplicateGadgets == true)
            {
                // For example app guid A and session guid S give the key "AS"; the same pair
                // always maps to the same mutex.
                string mtxStr = myGuid.ToString() + session.Guid.ToString();

                // Each session gets its own mutex, made on its first check and kept until Dispose.
                STCAppMutex syncMutex;
                lock (this)
                {
                    // A cached mutex is reused, so checking a session again gives its first result
                    // instead of trying again.
                    if (!syncMutexes.TryGetValue(mtxStr, out syncMutex))
                    {
                        syncMutex = new STCAppMutex(mtxStr);
                        syncMutexes.Add(mtxStr, syncMutex);
                    }
                }

                // Not getting the mutex means the session is treated as a duplicate: the handler
                // is told and the caller drops the session.
                if (syncMutex.GotMutex == false)
                {
                    DuplicateSessionDelegate dupDelegate = DuplicateSession;

                    if (dupDelegate != null)
                    {
                        dupDelegate(session);
                    }

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Refreshes the device state, then hands qState to any STCStateChange handler.
        /// </summary>
        protected void deviceChangeHandler(int change)
        {
            updateDeviceState();

            STCStateChangeDelegate devDelegate = STCStateChange;

            if (devDelegate != null)
            {
                devDelegate(qState);
            }
        }

    }
}
