// STCServ stand-in (not the service): gadgets registered for invitations, and the invitations they receive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using STCServLib;

namespace STCServ
{
    public class Gadget : STCGadget
    {
        /// <summary>
        /// Registrations of this process in order: an invitation goes to the first gadget
        /// registered for its application.
        /// </summary>
        private static readonly List<KeyValuePair<Guid, Gadget>> registered = new List<KeyValuePair<Guid, Gadget>>();
        private static readonly Dictionary<uint, Incoming> incoming = new Dictionary<uint, Incoming>();

        public event _ISTCGadgetEvents_HandleInvitationRequestEventHandler HandleInvitationRequest;
        public event _ISTCGadgetEvents_InviteCompleteEventHandler InviteComplete;
        public event _ISTCGadgetEvents_InviteStatusChangeEventHandler InviteStatusChange;
        public event _ISTCGadgetEvents_CloudAuthorizationStatusEventEventHandler CloudAuthorizationStatusEvent;

        public void Register(string appGuid, InviteRules_t rules)
        {
            lock (registered)
                registered.Add(new KeyValuePair<Guid, Gadget>(new Guid(appGuid), this));
        }

        public void Unregister(string appGuid, object reserved)
        {
            Guid app = new Guid(appGuid);
            lock (registered)
                registered.RemoveAll(entry => entry.Key == app && entry.Value == this);
        }

        /// <summary>
        /// Throws for a handle that is unknown or already answered, timed out or cancelled.
        /// </summary>
        public void RespondToInvite(uint inviteHandle, InviteResponse_t response)
        {
            Incoming invitation;
            lock (incoming)
            {
                if (!incoming.TryGetValue(inviteHandle, out invitation))
                    throw new ArgumentException("no pending invitation " + inviteHandle);
                incoming.Remove(inviteHandle);
            }
            invitation.Rejected = response != InviteResponse_t.AcceptInvitation;
            StandIn.WriteLine(invitation.Socket, invitation.Rejected ? "REJECT" : "ACCEPT");
        }

        /// <summary>
        /// Cloud sign-in is not rebuilt: the answer is always that the user must authenticate.
        /// </summary>
        public void CheckCloudAuthorization(string appGuid)
        {
            StandIn.Raise(() => CloudAuthorizationStatusEvent?.Invoke("", STCCloudAuthorizationReason_t.StcUserAuthenticationRequired));
        }

        /// <summary>
        /// No registration is ever in progress, so there is nothing to cancel.
        /// </summary>
        public void CancelCloudRegistration(string appGuid)
        {
        }

        /// <summary>
        /// The invited side of one connection (see Invite): asks the registered gadget, then reports
        /// how the invitation ended.
        /// </summary>
        internal static void Receive(Socket socket)
        {
            try
            {
                string[] request = (StandIn.ReadLine(socket) ?? "").Split(' ');
                if (request.Length != 3 || request[0] != "INVITE")
                {
                    socket.Close();
                    return;
                }
                string session = request[1];
                string app = request[2];
                Gadget gadget;
                lock (registered)
                    gadget = registered.Where(entry => entry.Key == new Guid(app)).Select(entry => entry.Value).FirstOrDefault();
                if (gadget == null)
                {
                    StandIn.WriteLine(socket, "NOTINSTALLED");
                    socket.Close();
                    return;
                }

                Incoming invitation = new Incoming { Handle = StandIn.NextHandle(), Socket = socket };
                lock (incoming)
                    incoming.Add(invitation.Handle, invitation);
                StandIn.Raise(() => gadget.HandleInvitationRequest?.Invoke(invitation.Handle, session, app, app, "", 0, ""));

                string line = null;
                try
                {
                    line = StandIn.ReadLine(socket);
                }
                catch (Exception)
                {
                }
                lock (incoming)
                    incoming.Remove(invitation.Handle);

                InviteStatus_t status = invitation.Rejected ? InviteStatus_t.InviteRejected : InviteStatus_t.InviteCancelled;
                Stream stream = null;
                if (line == "STREAM")
                {
                    status = InviteStatus_t.InviteAccepted;
                    stream = new Stream(socket);
                }
                else
                {
                    if (line == "TIMEOUT")
                        status = InviteStatus_t.InviteTimedOut;
                    socket.Close();
                }
                StandIn.Call(() => gadget.InviteComplete?.Invoke(invitation.Handle, status, session, stream));
            }
            catch (Exception)
            {
                socket.Close();
            }
        }

        private class Incoming
        {
            public uint Handle;
            public Socket Socket;
            public bool Rejected;
        }
    }
}
