// STCServ stand-in (not the service): the stream of an accepted invitation, in socket mode only.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using STCServLib;

namespace STCServ
{
    /// <summary>
    /// Holds the connection to the peer. OpenSocket gives a loopback port; what the gadget writes
    /// there reaches the peer's port, and back. When either end closes, both do.
    /// </summary>
    public class Stream : STCStream
    {
        private readonly Socket peer;
        private TcpListener listener;
        private Socket local;

        public event _ISTCStreamEvents_ReadReadyEventHandler ReadReady;
        public event _ISTCStreamEvents_WriteReadyEventHandler WriteReady;
        public event _ISTCStreamEvents_ClosedEventHandler Closed;
        public event _ISTCStreamEvents_StateChangeEventHandler StateChange;

        public Stream(Socket peer)
        {
            this.peer = peer;
        }

        public uint SetOperationMode(StreamMode_t mode)
        {
            if (mode != StreamMode_t.SocketMode)
                throw new NotImplementedException();
            return 0;
        }

        public ushort OpenSocket()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(Relay) { IsBackground = true }.Start();
            return (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public uint CloseSocket()
        {
            if (listener != null)
                listener.Stop();
            if (local != null)
                local.Close();
            return 0;
        }

        public void Close(bool graceful)
        {
            CloseSocket();
            peer.Close();
        }

        private void Relay()
        {
            try
            {
                local = listener.AcceptSocket();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                listener.Stop();
            }
            new Thread(() => Pump(peer, local)) { IsBackground = true }.Start();
            Pump(local, peer);
        }

        private void Pump(Socket from, Socket to)
        {
            byte[] buffer = new byte[65536];
            try
            {
                int read;
                while ((read = from.Receive(buffer)) > 0)
                    to.Send(buffer, read, SocketFlags.None);
            }
            catch (Exception)
            {
            }
            Close(true);
        }

        public object Read(uint size)
        {
            throw new NotImplementedException();
        }

        public void Write(object buffer, out uint bytesWritten)
        {
            throw new NotImplementedException();
        }

        public void GetStreamController(ref Guid riid, out object ppvOut)
        {
            throw new NotImplementedException();
        }

        public object GetRemoteInstanceID()
        {
            throw new NotImplementedException();
        }
    }
}
