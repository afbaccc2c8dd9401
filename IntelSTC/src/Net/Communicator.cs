/*
 * Moves framed byte messages between this application and peer sessions, with one network stream
 * per session. Start creates an initiator, and also a responder when the role is unknown. When
 * either reports a started stream, OnCommStarted stores a bundle of session, stream and priority
 * send queue under the session GUID, then starts one receive thread and one send thread for it.
 * Send pushes data onto the queues of the sessions a predicate picks; the send thread frames and
 * writes that data, and the receive thread reads frames and raises MessageReceived. Either thread
 * ending, or a call to Disconnect, closes the stream and removes the bundle from _myStreams, the
 * shared state, which is guarded by locking it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Intel.STC.Utils;
#pragma warning disable 0169 
#pragma warning disable 0649 
namespace Intel.STC.Net
{
    public class Communicator
    {
        /// <summary>
        /// Keyed by session GUID. Every read or change locks this dictionary, because the
        /// per-session threads and outside callers touch it concurrently.
        /// </summary>
        private readonly Dictionary<Guid, streamBundle> _myStreams = new Dictionary<Guid, streamBundle>();
        private Api.STCInitiator _initiator;
        private Api.STCResponder _responder;
        private readonly Guid _gadgetGuid = Guid.Empty;

        /// <summary>
        /// Set by Disconnect(); receive loops check it after each message and stop.
        /// </summary>
        private bool _bShutDown = false;

        /// <summary>
        /// Wire header sent before each message. Pack = 1 makes it 5 bytes: a version byte, then
        /// the total frame length (header included) in network byte order. A 10-byte payload is
        /// sent with version 1 and length 15.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct header_t
        {
            public byte version;
            public int nLength;
        }

        public uint InviteTimeout
        {
            get
            {
                return _inviteTimeout;
            }

            set {
                _inviteTimeout = value;
            }
        }
        
        public event Action<Api.STCSession> InviteReceived;
        public event Action<Api.STCSession> CommStarted;

        public event Action<Api.STCSession, EntryActionType> CommFailed;

        public class MessageReceivedEventArgs : EventArgs
        {
            public byte[] data;
            public Api.STCSession qu;

            public MessageReceivedEventArgs(byte[] data, Api.STCSession qu)
            {
                this.data = data;
                this.qu = qu;
            }
        }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public class DisconnectEventArgs : EventArgs
        {
            public Guid qsGuid;

            public DisconnectEventArgs(Guid qsGuid)
            {
                this.qsGuid = qsGuid;
            }            
        }

        /// <summary>
        /// Maps each priority straight to a queue index across four levels, so send priorities must
        /// be 0 to 3, and index 0 is sent first.
        /// </summary>
        public class IntPriorityConverter : IPriorityConverter<int>
        {
            int IPriorityConverter<int>.Convert(int priority)
            {
                return priority;
            }

            int IPriorityConverter<int>.PriorityCount
            {
                get { return 4; }
            }
        }

        public event EventHandler<DisconnectEventArgs> SessionDisconnect;
        public event Action<Guid,bool> Suspend;

        private uint _inviteTimeout = 60000;

        /// <summary>
        /// The gadget GUID is passed to the initiator and the responder that Start creates.
        /// </summary>
        public Communicator(Guid gadgetGuid)
        {
            _gadgetGuid = gadgetGuid;
        }

        /// <summary>
        /// Stops and drops the initiator and the responder; session streams that are already open
        /// are closed only by Disconnect.
        /// </summary>
        public void UnregisterGadget()
        {
            if (_responder != null)
            {
                _responder.Stop();
                _responder = null;
            }
            if (_initiator != null)
            {
                _initiator.Stop();
                _initiator = null;
            }
        }

        /// <summary>
        /// Called by the initiator or the responder. A null stream means the connection failed and
        /// is reported through CommFailed as a disconnect. The bundle is a struct, so each thread
        /// gets a copy, but the stream and queue inside it are shared objects. Add throws if the
        /// session GUID is already present.
        /// </summary>
        private void OnCommStarted(Api.STCSession session, NetStream stream)
        {
            if (stream != null)
            {
                streamBundle myStream;
                myStream._stream = stream;
                myStream._stream.Suspend += this.OnStreamSuspend;
                myStream._sendQue = new ThreadPriorityQueue<object, Int32>(new IntPriorityConverter());
                myStream._qs = session;
                lock (_myStreams)
                {
                    _myStreams.Add(session.Guid, myStream);
                }
                StartThreads(myStream);
                if (CommStarted != null) CommStarted(session);
            }
            else
            {
                if (CommFailed != null) CommFailed(session, EntryActionType.Disconnect);
            }
        }

        /// <summary>
        /// Maps the suspending stream back to its session. When no stream matches, FirstOrDefault
        /// yields a default pair whose key is Guid.Empty, which is why that key is skipped.
        /// </summary>
        private void OnStreamSuspend(Object sender, bool bSuspend)
        {
            KeyValuePair<Guid, streamBundle> item;
            lock (_myStreams)
            {
                item = _myStreams.FirstOrDefault(u => u.Value._stream == (sender as NetStream));
            }
            if ((item.Key != Guid.Empty) && (Suspend != null))
                Suspend(item.Key, bSuspend);
        }
        
        /// <summary>
        /// Every invite is accepted, after subscribers have seen the session.
        /// </summary>
        private void inviteReceived(Api.STCSession session, uint inviteHandle)
        {
            if (InviteReceived != null)
                InviteReceived(session);
            _responder.RespondToInvite(inviteHandle, true);
        }

        /// <summary>
        /// An accepted invite raises nothing here. Any other answer becomes a CommFailed reason,
        /// and responses not listed are treated as a disconnect.
        /// </summary>
        private void inviteeResponded(Api.STCSession session, Api.InviteResponse response)
        {
            if (session == null)
                return;

            if (response == Api.InviteResponse.ACCEPTED)
                return;
            
            switch(response)
            {
                case Api.InviteResponse.REJECTED:
                    if (CommFailed != null) CommFailed(session, EntryActionType.RejectedInvite);
                    break;
                case Api.InviteResponse.TIMEDOUT:
                    if (CommFailed != null) CommFailed(session, EntryActionType.Timedout);
                    break;
                default:
                    if (CommFailed != null) CommFailed(session, EntryActionType.Disconnect);
                    break;
            }
        }

        /// <summary>
        /// The role comes from a fresh parse of the process's command line, not from clp; clp
        /// supplies only the session for the server case. A server connects straight to that
        /// session, and an unknown role also listens for invites through a responder. A client role
        /// gets only the initiator, for later Invite calls.
        /// </summary>
        public void Start(Api.CommandLineParams clp)
        {
            _initiator = new Api.STCInitiator(_gadgetGuid);
            _initiator.InviteTimeout = _inviteTimeout;
            _initiator.InviteeResponded += this.inviteeResponded;
            _initiator.CommunicationStarted += this.OnCommStarted;

            Api.STCAppRole role = Api.CommandLineParams.DetermineRole();

            if (role == Api.STCAppRole.SERVER)
            {
                _initiator.Start(clp.Session);
                // this is the signal to tell the user he can start using the precices channel.
                if (InviteReceived != null) InviteReceived(clp.Session);
            }
            else if (role == Api.STCAppRole.UNKNOWN)
            {
                _responder = new Api.STCResponder(_gadgetGuid, false);
                _responder.InviteReceived += this.inviteReceived;
                _responder.CommunicationStarted += this.OnCommStarted;
                _responder.Start();
            }
        }

        /// <summary>
        /// Start must have run first, since Start creates _initiator.
        /// </summary>
        public void Invite(Api.STCSession qs)
        {
            _initiator.Start(qs);
        }
        
        /// <summary>
        /// Every stream whose GUID satisfies the predicate gets the same object on its queue. An
        /// ISendComplete object gets one AddRef per such stream, and each send thread releases it
        /// once when it is dequeued. Byte arrays are framed and written; objects of any other type
        /// are dequeued and discarded.
        /// </summary>
        public void Send(object data, int priority, Func<Guid, bool> predicate)
        {
            lock (_myStreams)
            {
                // Data that no stream takes is complete at once.
                if (!_myStreams.Keys.Any(predicate) && data is ISendComplete)
                {
                    // AddRef followed by Release gives the object the same single Release it would
                    // get from a send thread.
                    var iCompleteIfDataNotSent = (ISendComplete)data;
                    iCompleteIfDataNotSent.AddRef();
                    iCompleteIfDataNotSent.Release();
                    return;
                }
                List<Guid> lstdead = new List<Guid>();
                foreach (var kvp in _myStreams)
                {
                    if (predicate(kvp.Key))
                    {
                        if (data is ISendComplete)
                        {
                            var isc = (ISendComplete) data;
                            isc.AddRef();
                        }
                        
                        kvp.Value._sendQue.push(data, priority);
                    }
                }
                foreach (var guid in lstdead)
                {
                    if (SessionDisconnect != null)
                        SessionDisconnect(this, new DisconnectEventArgs(guid));
                    Disconnect(guid);
                }
            }
        }

        /// <summary>
        /// Marks shutdown first so receive loops stop. It then disconnects a snapshot of the keys,
        /// because Disconnect(Guid) removes entries from the dictionary being iterated.
        /// </summary>
        public void Disconnect()
        {
            _bShutDown = true;
            List<Guid> qsList;
            lock (_myStreams)
            {
                qsList = _myStreams.Keys.ToList();
            }
            foreach (var qs in qsList)
            {
                Disconnect(qs);
            }
        }

        /// <summary>
        /// A GUID that is unknown or already removed is ignored, so the receive thread, the send
        /// thread and callers can all call this for the same session. Closing the stream ends a
        /// blocked read in the receive thread. signal wakes a send thread waiting on an empty
        /// queue; its popOrWait then returns null, which ends its loop.
        /// </summary>
        public void Disconnect(Guid guid)
        {
            streamBundle bundle;
            lock (_myStreams)
            {
                if (_myStreams.TryGetValue(guid, out bundle))
                {
                    bundle._stream.Close();
                    bundle._stream.Dispose();
                    bundle._sendQue.signal();
                    _myStreams.Remove(guid);
                }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct streamBundle
        {
            public Api.STCSession _qs;
            public NetStream _stream;
            public ThreadPriorityQueue<object, Int32> _sendQue;
        }

        /// <summary>
        /// Reads one frame per pass. The header is checked for size, for version 1 and for a length
        /// no smaller than the header. The payload is then read in chunks of at most 65536 bytes
        /// and gathered in a MemoryStream, and a length equal to the header size gives an empty
        /// payload. A bad header, a zero-byte read, a read error, a socket error or shutdown ends
        /// the loop, and the session is then reported disconnected and removed.
        /// </summary>
        private void ReceiveThread(object obj)
        {
            streamBundle bundle = (streamBundle)obj;
            bool fbail = false;
            do
            {
                try
                {
                    if (bundle._stream != null)
                    {
                        int bytesRead = 0;
                        header_t header = new header_t();
                        bytesRead = bundle._stream.Read(ref header);

                        if (bytesRead == Marshal.SizeOf(typeof(header_t)) && header.version == 1 &&
                            IPAddress.NetworkToHostOrder(header.nLength) >= Marshal.SizeOf(typeof(header_t)))
                        {
                            // For a length of 15, remaining is 10 and the buffer is 10 bytes;
                            // larger payloads reuse one 65536-byte buffer.
                            int remaining = IPAddress.NetworkToHostOrder(header.nLength) - Marshal.SizeOf(typeof(header_t));
                            byte[] b = new byte[Math.Min(remaining, 65536)];
                            MemoryStream received = new MemoryStream();
                            do
                            {
                                try
                                {
                                    // Never asks for more than remaining, so a read cannot run
                                    // into the next frame's header.
                                    bytesRead = bundle._stream.Read(b, Math.Min(remaining, b.Length));
                                }
                                catch
                                {
                                    bytesRead = 0;
                                }
                                if (bytesRead == 0)
                                {
                                    fbail = true;
                                    System.Console.WriteLine("Short read -- WTF");
                                }
                                else if (bytesRead <= remaining && bytesRead <= b.Length)
                                {
                                    received.Write(b, 0, bytesRead);
                                    remaining -= bytesRead;
                                }
                            } while (remaining > 0 && !fbail);

                            // MessageReceived runs on this receive thread, so a slow handler
                            // delays further reads for the session.
                            if ((!fbail))
                            {
                                byte[] ret = received.ToArray();
                                if (MessageReceived != null)
                                    MessageReceived(this, new MessageReceivedEventArgs(ret, bundle._qs));
                            }
                        }
                        else
                        {
                            System.Console.WriteLine("Invalid Header");
                            fbail = true;
                        }
                    }
                }
                catch (SocketException)
                {
                    fbail = true;
                    break;
                }
                // This is a normal condition when the socket is closed while reading
                catch (ObjectDisposedException)
                {
                    break;
                }                
            } while (!fbail && !_bShutDown);
            
            if (SessionDisconnect != null)
                SessionDisconnect(this, new DisconnectEventArgs(bundle._qs.Guid));
            Disconnect(bundle._qs.Guid);
        }

        /// <summary>
        /// Both threads are background threads, so open sessions do not keep the process alive.
        /// Each thread gets its own copy of the bundle struct.
        /// </summary>
        private void StartThreads(streamBundle sb)
        {
            ParameterizedThreadStart receiveStart = this.ReceiveThread;
            Thread rc = new Thread(receiveStart) {IsBackground = true, Name = "Receive"};
            rc.Start(sb);
        
            ParameterizedThreadStart sendStart = this.SendThread;
            Thread sendThread = new Thread(sendStart) {IsBackground = true, Name = "Send"};            
            sendThread.Start(sb);
        }

        /// <summary>
        /// Waits on the queue with no timeout. A null pop, from Disconnect's signal on an empty
        /// queue, ends the loop, and so does a failed write.
        /// </summary>
        private void SendThread(object param)
        {
            streamBundle sb = (streamBundle)param;
            bool fbail = false;
            bool failpass = false;
            while (!fbail && !failpass)
            {
                object o = sb._sendQue.popOrWait(-1);
                if (o == null)
                {
                    fbail = true;
                }
                else if (o is ISendComplete)
                {
                    var isc = (ISendComplete) o;
                    isc.Release();
                }
                else if (o is byte[])
                {
                    byte[] send_buffer = (byte[])o;
                    header_t header = new header_t();
                    header.version = 1;
                    // The length counts header plus payload and is converted to network byte
                    // order, which the receiver undoes with NetworkToHostOrder.
                    Int32 packetSize = send_buffer.Length + Marshal.SizeOf(typeof(header_t));
                    header.nLength = IPAddress.HostToNetworkOrder(packetSize);

                    //Copy header to byte *.
                    int header_size = Marshal.SizeOf(header);
                    byte[] headerBuffer = new byte[header_size];
                    // Copies the packed struct through unmanaged memory to get its 5 bytes in
                    // layout order.
                    IntPtr ptr = Marshal.AllocHGlobal(header_size);
                    Marshal.StructureToPtr(header, ptr, true);
                    Marshal.Copy(ptr, headerBuffer, 0, header_size);
                    Marshal.FreeHGlobal(ptr);

                    try
                    {
                        // Header and payload go out as two writes; any exception stops sending for
                        // this session.
                        sb._stream.Write(headerBuffer, header_size);
                        sb._stream.Write(send_buffer, send_buffer.Length);
                    }
                    catch
                    {
                        failpass = true;
                    }
                }
            }
            if (failpass)
            {
                object o;
                // What is queued now is released without waiting: only Disconnect would signal.
                while ((o = sb._sendQue.popOrWait(0)) != null)
                {
                    if (o is ISendComplete)
                    {
                        var isc = (ISendComplete)o;
                        isc.Release();
                    }
                }
            }
            // The receive thread reports the end of its session, a caller's Disconnect included;
            // this thread reports only a session still connected, which it ends itself.
            bool connected;
            lock (_myStreams)
            {
                connected = _myStreams.ContainsKey(sb._qs.Guid);
            }
            if (connected && SessionDisconnect != null)
                SessionDisconnect(this, new DisconnectEventArgs(sb._qs.Guid));
            Disconnect(sb._qs.Guid);
        }
    }
}
