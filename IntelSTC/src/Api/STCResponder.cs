using System;
using System.Collections.Generic;
using STCServLib;
using Intel.STC.App;
using Intel.STC.Net;
using Intel.STC.Cloud;

namespace Intel.STC.Api
{
 /// <summary>
  /// Provides a mechanism for a particle to listen for incoming
  /// requests for communication.
  /// </summary>
    public class STCResponder
    {
        /// <summary>
        /// Delegate that declares the signature  called when a cloud
        /// authorization request is received.
        /// </summary>
        public delegate void CloudAuthorizationRequiredHandler(STCCloudAuthorizationMessage message);

        /// <summary>
        /// Event raised when cloud authorization information is available
        /// </summary>
        public event CloudAuthorizationRequiredHandler CloudAuthorizationRequired;

        /// <summary>
        /// Delegate that declares the signature for caller of a cloud
        /// application authorization request.
        /// </summary>
        public delegate void ApplicationRegistrationRequiredHandler(STCCloudAuthorizationMessage message);

        /// <summary>
        /// Event raised when cloud application authorization information is needed.
        /// </summary>
        public event ApplicationRegistrationRequiredHandler ApplicationRegistrationRequired;

        /// <summary>
        /// Invokes the CloudAuthorizationRequired event.
        /// </summary>
        /// <param name="message">Cloud Authentication settings.</param>
        /// <returns>True if the event was called, false otherwise</returns>
        public bool CallCloudAuthorizationRequired(STCCloudAuthorizationMessage message)
        {
            CloudAuthorizationRequiredHandler handlers = CloudAuthorizationRequired;
            if (null != handlers)
            {
                // BeginInvoke runs each handler on a thread-pool thread; it takes a single target,
                // so every subscribed handler is queued on its own. True means the calls were
                // queued, not that the handlers have run or succeeded.
                foreach (CloudAuthorizationRequiredHandler handler in handlers.GetInvocationList())
                    handler.BeginInvoke(message, null, null);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Invokes the ApplicationRegistrationRequired event.
        /// </summary>
        /// <param name="message">Cloud Authentication settings.</param>
        /// <returns>True if the event was called, false otherwise</returns>
        public bool CallApplicationRegistrationRequired(STCCloudAuthorizationMessage message)
        {
            ApplicationRegistrationRequiredHandler handlers = ApplicationRegistrationRequired;
            if (null != handlers)
            {
                foreach (ApplicationRegistrationRequiredHandler handler in handlers.GetInvocationList())
                    handler.BeginInvoke(message, null, null);
                return true;
            }
            else return false;
        }


        STCApplicationId StcAppGuid;
        STCCloudAuthorizationMessage CloudAuthoriztionMessage ;
        /// <summary>
        /// The core COM object in the local node.
        /// </summary>
        private STCServLib.STCGadget comGadget = null;

        /// <summary>
        /// A unique identifier of this runtime which is allowed to respond
        /// to invitation on behalf of particle. 
        /// </summary>
        private Guid myGuid;

        /// <summary>
        /// Remembers if we've called Dispose or not.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The event raised when a remote particle requests communication.
        /// </summary>
        public event InviteReceivedHandler InviteReceived;

        /// <summary>
        /// The event raised when communication is ready to start.
        /// </summary>
        public event CommunicationStartedHandler CommunicationStarted;

        /// <summary>
        /// The object representing the cloud service on this node.
        /// </summary>
        private STCCloudAuthorizationMessage CloudAuthorizationMessage;

        /// <summary>
        /// Checks the state of the current cloud authorization.
        /// </summary>
        public void StartCloudAuthorization()
        {
            // The message object is created once and reused by both Start and Cancel.
            if (CloudAuthorizationMessage == null && StcAppGuid != null)
            {
                CloudAuthorizationMessage = new STCCloudAuthorizationMessage(this, StcAppGuid);
            }
            if (null != CloudAuthorizationMessage)
            {
                CloudAuthorizationMessage.CheckStateOfCurrentAuthorization();
            }
        }

        /// <summary>
        /// Cancels an ongoing cloud registration.
        /// </summary>
        public void CancelCloudAuthorization()
        {
            if (CloudAuthorizationMessage == null && StcAppGuid != null)
            {
                CloudAuthorizationMessage = new STCCloudAuthorizationMessage(this, StcAppGuid);
            }
            if (null != CloudAuthorizationMessage)
            {
                CloudAuthorizationMessage.CancelCloudRegistration();
            }
        }

        /// <summary>
        /// All debugging output for the API goes here.
        /// </summary>
        /// <param name="str">The message to log.</param>
        private static void outputDebug(string str)
        {
            STCLogging.DebugLog("[STCApi]: " + str);
        }

        /// <summary>
        /// Keeps track of the invite handles and sends back responses to the right place.
        /// </summary>
        private readonly Dictionary<uint, STCSession> _activeInvites = new Dictionary<uint, STCSession>();

        /// <summary>
        /// Constuctor that identifies application the caller represents.
        /// </summary>
        /// <param name="guid">GUID by which the application is represented.</param>
        /// <param name="bMultiple">True if multiple invitation/communication sessions should
        /// be allowed, otherwise false.</param>
        [Obsolete("To support application cloud registration STCResponder(STCApplicationId appGuid, bool bMultiple) must be used.")]
        public STCResponder(Guid guid, bool bMultiple)
        {

            myGuid = guid;
            // The field initializer sets AcceptOne first, and this assignment then overrides it.
            _rules = bMultiple ? InviteRules_t.AcceptMany : InviteRules_t.AcceptOne;
            outputDebug("started " + guid.ToString());
        }

        /// <summary>
        /// The invite policy for this STC session.
        /// Default is InviteRules_t.AcceptOne.
        /// </summary>
        private readonly InviteRules_t _rules = InviteRules_t.AcceptOne;

        /// <summary>
        /// Constuctor that identifies application the caller represents.
        /// </summary>
        /// <param name="appGuid">Guid that identifies the application.</param>
        public STCResponder(STCApplicationId appGuid)
            : this(appGuid, false)
        {
        }

        /// <summary>
        /// Constuctor that identifies application the caller represents.
        /// </summary>
        /// <param name="appGuid">Guid that identifies the application.</param>
        /// <param name="bMultiple">True if multiple Responder's sessions should
        /// be allowed, otherwise false.</param>
        public STCResponder(STCApplicationId appGuid, bool bMultiple)
        {
 
            _rules = bMultiple ? InviteRules_t.AcceptMany : InviteRules_t.AcceptOne;

            if (null != appGuid)
            {
                // StcAppGuid is set only here. After the obsolete constructor or a null appGuid,
                // both cloud authorization methods do nothing.
                StcAppGuid = appGuid;
                if (!String.IsNullOrEmpty(appGuid.AppTypeId))
                {
                    // new Guid throws FormatException if AppTypeId is not a GUID string. When
                    // appGuid is null or AppTypeId is empty, myGuid keeps default(Guid).
                    myGuid = new Guid(appGuid.AppTypeId);
                }
            }
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~STCResponder()
        {
            // The finalizer also releases, even if Dispose ran first. That is harmless because
            // comGadget is nulled after the first release.
            releaseGadgetResources();
        }

        /// <summary>
        /// Registers with the local service for invitations to this application.
        /// </summary>
        public void Start()
        {
            lock (this)
            {
                comGadget = new STCServLib.STCGadgetClass();
                comGadget.HandleInvitationRequest += inviteReceivedCallback;
                comGadget.InviteComplete += inviteCompleteCallback;
                comGadget.Register(myGuid.ToString(), _rules);
            }
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        public void Stop()
        {
            // Stop does not set disposed, so callbacks keep being processed and responses keep
            // being attempted. Dispose is what makes them be ignored.
            releaseGadgetResources();
        }

        /// <summary>
        /// Called when particle is finished with STCResponder and wants to release resources.
        /// </summary>
        public void Dispose()
        {
            // The flag is tested and set under the lock, so only the first Dispose call goes on to
            // release. Release takes the same lock again.
            lock (this)
            {
                if (disposed) return;
                disposed = true;
            }

            releaseGadgetResources();
        }

        /// <summary>
        /// Destroys the core COM object and releases all associated resources.
        /// </summary>
        private void releaseGadgetResources()
        {
            lock (this)
            {
                outputDebug(" releasing COM objects");

                if (comGadget != null)
                {
                    try
                    {
                        // Unregister and ReleaseComObject sit in separate try blocks, so a failing
                        // Unregister still lets the reference be released.
                        comGadget.Unregister(myGuid.ToString(), null);
                    }
                    catch { }
                    try
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(comGadget);
                    }
                    catch { }
                    // Nulling the field makes repeated calls from Stop, Dispose, the finalizer and
                    // the completion path into no-ops.
                    comGadget = null;
                }
            }
        }

        /// <summary>
        /// Response to an invitation by a remote node. When called,
        /// the user is asked to accept or reject, and therefore this
        /// callback must adhere to the rule of <b>not</b> making
        /// any call that is "dialog box unfriendly." In other words,
        /// no SendMessage'ing, no waiting for synchronous methods,
        /// etc. This concept is key to understanding asynchronous
        /// user interfaces, but it's very easy to forget this rule.
        /// </summary>
        /// <param name="inviteHandle">A unique identifier for this invitation.</param>
        /// <param name="remoteSessionGuid">The GUID that uniquely names
        /// remote the particle that started the communication.</param>
        /// <param name="remoteAppGuid">The GUID that names the remote particle.</param>
        /// <param name="localAppGuid"> The GUID that names the local particle.</param>
        /// <param name="protocolGuid">The protocol GUID request by the remote particle.</param>
        /// <param name="protocolRev">The protocol's version number request by the remote particle.</param>
        private void inviteReceivedCallback(uint inviteHandle,
                                            string remoteSessionGuid, string remoteAppGuid, string localAppGuid,
                                            string protocolGuid, uint protocolRev, string instanceID)
        {
            lock (this)
            {
                // we may get several of these but ignore if we are shutting down
                if (disposed) return;
            }

            // new Guid throws FormatException if the remote string is not a GUID. This happens
            // before any handler is called, so the invitation gets no response.
            STCSession openSession = new STCSession(new Guid(remoteSessionGuid));           
                                                           
            if (null == InviteReceived)
            {
                // we do not have a handler registered, so auto-respond yes.
                outputDebug(" auto-accepting because particle does not have invite handler");
                // An auto-accepted invitation is stored as well, so its completion finds its
                // session and raises CommunicationStarted.
                lock (_activeInvites)
                {
                    _activeInvites.Add(inviteHandle, openSession);
                }
                RespondToInvite(inviteHandle, true);
                return;
            }

            // save the handle of the invitation so we can respond later
            lock (_activeInvites)
            {
                // Add throws ArgumentException if the handle is already pending, and then
                // InviteReceived is not raised. The entry is removed in inviteCompleteCallback.
                _activeInvites.Add(inviteHandle, openSession);
            }

            // call particle back to ask them what to do about the
            // invitation.
            outputDebug(" prompting particle for response");
            // This is raised outside any lock, so the handler may call RespondToInvite at once or
            // later from another thread.
            InviteReceived( openSession, inviteHandle );
        }

        /// <summary>
        /// Response to the invitation completion by a remote node. When called,
        /// this means that the requesting node has either successfully connect,
        /// or has not.
        /// </summary>
        /// <param name="inviteId">A unique identifier for this invitation.</param>
        /// <param name="status">An identifier for how the invitation turned out.</param>
        /// <param name="sessionGuid"> The GUID that names the session created.</param>
        /// <param name="stream">Arbitary data that can be sent across streams in the communications session.</param>
        private void inviteCompleteCallback(uint inviteId, InviteStatus_t status,
                                            string sessionGuid, STCStream stream)
        {
            outputDebug( " invite complete " + inviteId + " " + status.ToString());
            // convert return codes
            InviteResponse response = InviteResponse.REJECTED;
            // Any status other than accepted or timed out, including ones added later, maps to
            // REJECTED.
            switch (status)
            {
                case InviteStatus_t.InviteAccepted:
                    response = InviteResponse.ACCEPTED;
                    break;
                case InviteStatus_t.InviteTimedOut:
                    response = InviteResponse.TIMEDOUT;
                    break;
            }

            // The status mapping and the log line run before this check, so they happen even after
            // Dispose.
            lock (this)
            {
                // we may get several of these but ignore if we are shutting down
                if (disposed) return;
            }

            if (null != CommunicationStarted)
            {
                lock (_activeInvites)
                {
                    STCSession session = null;
                    if (( _activeInvites.TryGetValue(inviteId, out session) ))
                    {
                        // Only an accepted invitation gets a stream. Rejected, timed-out and every
                        // other status reach the handler with a null stream, so handlers must
                        // check for null.
                        if (InviteResponse.ACCEPTED == response)
                            CommunicationStarted(session, new NetStream(stream));
                        else
                            CommunicationStarted(session, null );

                        _activeInvites.Remove(inviteId);
                    }
                }
            }
            else
            {
                lock (_activeInvites)
                {
                    _activeInvites.Remove(inviteId);
                }
            }

            // for particle that uses a single main window receiver,
            // it's much simpler for us just to always shutdown right now.
            if (_rules == InviteRules_t.AcceptOne)
            {
                // With AcceptOne the COM object is released after the first completed invitation,
                // whatever its status. Invitations that arrive later cannot be answered, because
                // sendResponse finds comGadget null.
                releaseGadgetResources();
            }
        }

        /// <summary>
        /// Called when particle has made a decision on an invitation.
        /// </summary>
        /// <param name="inviteHandle">The handle from the original application notification.</param>
        /// <param name="response"> True if accepting, false if rejecting.</param>
        public void RespondToInvite(uint inviteHandle, bool response)
        {
            lock (this)
            {
                // we may get several of these but ignore if we are shutting down
                if (disposed) return;
            }

            if (response)
                outputDebug(" accepting invitation");
            else
                outputDebug(" rejecting invitation");

            sendResponse(inviteHandle, response ? InviteResponse_t.AcceptInvitation : InviteResponse_t.RejectInvitation);
        }

        /// <summary>
        /// Sends the response to the invitation associated with the given handle.
        /// </summary>
        /// <param name="inviteId">The Id (from the original application notification) of the
        /// invitation to respond to.</param>
        /// <param name="response">The type of response being sent.</param>
        private bool sendResponse(uint inviteId, InviteResponse_t response)
        {
            try
            {
                // comGadget is null after Stop, after an AcceptOne completion or after release, so
                // this call can throw. The catch-all then disposes the whole responder, and every
                // later callback and response is ignored. RespondToInvite discards the false
                // result.
                comGadget.RespondToInvite(inviteId, response);
            }
            catch
            {
                // If we get error return result, release resources.
                Dispose();
                return false;  // This can happen when responding too late.
            }
            return true;
        }
    }
}
