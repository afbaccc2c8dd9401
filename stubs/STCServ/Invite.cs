// STCServ stand-in (not the service): invitations sent to another session over loopback.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using STCServLib;

namespace STCServ
{
    /// <summary>
    /// The inviting side of the line protocol: it sends "INVITE session app" and reads ACCEPT,
    /// REJECT or NOTINSTALLED; after ACCEPT it sends STREAM and the connection carries the
    /// stream's bytes. On its own timeout it sends TIMEOUT, on CancelInvite CANCEL.
    /// </summary>
    public class Invite : STCInvite
    {
        private readonly Dictionary<uint, Outgoing> pending = new Dictionary<uint, Outgoing>();

        public event _ISTCInviteEvents_InviteCompleteEventHandler InviteComplete;

        public uint InviteUser(string userSessionGuid, string appGuid, string protocolGuid, uint protocolRev, uint timeoutMS)
        {
            Outgoing outgoing = new Outgoing { Handle = StandIn.NextHandle(), Session = userSessionGuid, App = appGuid, TimeoutMS = timeoutMS };
            lock (pending)
                pending.Add(outgoing.Handle, outgoing);
            new Thread(() => Run(outgoing)) { IsBackground = true }.Start();
            return outgoing.Handle;
        }

        public void CancelInvite(uint inviteHandle)
        {
            Outgoing outgoing;
            lock (pending)
                pending.TryGetValue(inviteHandle, out outgoing);
            if (outgoing != null)
                outgoing.Cancel();
        }

        /// <summary>
        /// The stand-in does not check invitations against a nonce.
        /// </summary>
        public void SetNonce(string nonce)
        {
        }

        public uint InviteMultipleUsers(object userSessionGuids, CallbackAction_t callbackAction, string appGuid, string protocolGuid, uint protocolRev, uint timeoutMS)
        {
            throw new NotImplementedException();
        }

        public InviteStatus_t GetInviteStatus(uint inviteHandle)
        {
            throw new NotImplementedException();
        }

        private void Run(Outgoing outgoing)
        {
            InviteStatus_t status = InviteStatus_t.FailedRemoteConnection;
            Stream stream = null;
            try
            {
                XElement record = StandIn.Record(outgoing.Session);
                if (record != null)
                {
                    outgoing.Connect((int)record.Attribute("Port"));
                    StandIn.WriteLine(outgoing.Socket, "INVITE " + StandIn.LocalSession + " " + outgoing.App);
                    if (!outgoing.Socket.Poll((int)Math.Min(outgoing.TimeoutMS * 1000L, int.MaxValue), SelectMode.SelectRead))
                    {
                        StandIn.WriteLine(outgoing.Socket, "TIMEOUT");
                        status = InviteStatus_t.InviteTimedOut;
                    }
                    else
                    {
                        switch (StandIn.ReadLine(outgoing.Socket))
                        {
                            case "ACCEPT":
                                StandIn.WriteLine(outgoing.Socket, "STREAM");
                                stream = new Stream(outgoing.Socket);
                                status = InviteStatus_t.InviteAccepted;
                                break;
                            case "REJECT":
                                status = InviteStatus_t.InviteRejected;
                                break;
                            case "NOTINSTALLED":
                                status = InviteStatus_t.RemoteGadgetNotInstalled;
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            if (outgoing.Cancelled)
                status = InviteStatus_t.InviteCancelled;
            if (stream == null && outgoing.Socket != null)
                outgoing.Socket.Close();

            lock (pending)
                pending.Remove(outgoing.Handle);
            StandIn.Call(() => InviteComplete?.Invoke(outgoing.Handle, status, outgoing.Session, stream));
        }

        private class Outgoing
        {
            public uint Handle;
            public string Session;
            public string App;
            public uint TimeoutMS;
            public Socket Socket;
            public bool Cancelled;

            public void Connect(int port)
            {
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                lock (this)
                {
                    if (Cancelled)
                        return;
                    Socket = socket;
                }
                socket.Connect(new IPEndPoint(IPAddress.Loopback, port));
            }

            public void Cancel()
            {
                lock (this)
                {
                    Cancelled = true;
                    if (Socket == null)
                        return;
                }
                try
                {
                    StandIn.WriteLine(Socket, "CANCEL");
                }
                catch (Exception)
                {
                }
                Socket.Close();
            }
        }
    }
}
