using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using STCServLib;

namespace Intel.STC.Net
{
    public enum EntryActionType
    {
        Disconnect,
        RejectedInvite,
        Timedout
    }

    /// <summary>
    /// Data that wants to know when it has been sent: Communicator calls AddRef once per stream it
    /// is queued on and Release once per send, or at once when no open stream takes it.
    /// </summary>
    public interface ISendComplete
    {
        void AddRef();
        void Release();
    }

    /// <summary>
    /// The bytes of one accepted invitation. The service's stream is put in socket mode and read
    /// and written through the local socket it opens; a closed socket surfaces as SocketException
    /// or ObjectDisposedException.
    /// </summary>
    public class NetStream : IDisposable
    {
        private STCStream _stream;
        private readonly Socket _socket;

        /// <summary>
        /// Raised with true when the transport is suspended and false when it resumes.
        /// </summary>
        public event Action<object, bool> Suspend;

        public NetStream(STCStream stream)
        {
            _stream = stream;
            _stream.StateChange += this.OnStateChange;
            _stream.SetOperationMode(StreamMode_t.SocketMode);
            ushort port = _stream.OpenSocket();
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socket.Connect(new IPEndPoint(IPAddress.Loopback, port));
        }

        private void OnStateChange(StreamState_t state)
        {
            Action<object, bool> handler = Suspend;
            if (handler == null)
                return;
            if (state == StreamState_t.TransportSuspended)
                handler(this, true);
            else if (state == StreamState_t.TransportResumed)
                handler(this, false);
        }

        /// <summary>
        /// Fills a struct from exactly its marshalled size. Returns the bytes read, fewer than the
        /// size only when the socket closed first.
        /// </summary>
        public int Read<T>(ref T value) where T : struct
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(T))];
            int total = 0;
            while (total < buffer.Length)
            {
                int read = _socket.Receive(buffer, total, buffer.Length - total, SocketFlags.None);
                if (read == 0)
                    return total;
                total += read;
            }
            GCHandle pinned = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                value = (T)Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                pinned.Free();
            }
            return total;
        }

        /// <summary>
        /// Reads up to count bytes; 0 means the peer closed the stream.
        /// </summary>
        public int Read(byte[] buffer, int count)
        {
            return _socket.Receive(buffer, 0, count, SocketFlags.None);
        }

        public void Write(byte[] buffer, int count)
        {
            int sent = 0;
            while (sent < count)
            {
                sent += _socket.Send(buffer, sent, count - sent, SocketFlags.None);
            }
        }

        /// <summary>
        /// Closes the socket and the service's stream. Later calls do nothing.
        /// </summary>
        public void Close()
        {
            STCStream stream;
            lock (this)
            {
                stream = _stream;
                _stream = null;
            }
            if (stream == null)
                return;
            _socket.Close();
            try
            {
                stream.StateChange -= this.OnStateChange;
                stream.CloseSocket();
                stream.Close(true);
                Marshal.ReleaseComObject(stream);
            }
            catch { }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
