using System;
using Intel.STC.Net;

namespace Intel.STC.Api
{
    /// <summary>
    /// The part this process plays, as the command line gives it. SingleCast is chosen by the
    /// caller only.
    /// </summary>
    public enum STCAppRole
    {
        UNKNOWN,
        CLIENT,
        SERVER,
        SingleCast
    }

    public enum STCState
    {
        UNKNOWN,
        DOWN,
        UP
    }

    /// <summary>
    /// How an invitation ended, as the API reports it.
    /// </summary>
    public enum InviteResponse
    {
        ACCEPTED,
        REJECTED,
        TIMEDOUT,
        NOTINSTALLED
    }

    public enum STCNeighborhoodUpdateType
    {
        ARRIVAL,
        UPDATE
    }

    public delegate void STCNeighborhoodDelegate(STCNeighborhood hood, STCSession session, STCNeighborhoodUpdateType type);
    public delegate void STCStateChangeDelegate(STCState state);
    public delegate void InviteReceivedDelegate(STCSession session);
    public delegate void InviteeRespondedDelegate(STCSession session, InviteResponse response);
    public delegate void CommunicationDelegate(STCSession session, NetStream stream, bool server);
    public delegate void DuplicateSessionDelegate(STCSession session);
    public delegate void InviteReceivedHandler(STCSession session, uint inviteHandle);
    public delegate void InviteeRespondedHandler(STCSession session, InviteResponse response);
    public delegate void CommunicationStartedHandler(STCSession session, NetStream stream);

    /// <summary>
    /// What STCMultiAppServer.GetRightApp hands out: an app that can be started, can answer an
    /// invitation, and is stopped and disposed when done.
    /// </summary>
    public interface STCApp
    {
        event InviteReceivedDelegate InviteReceived;
        event InviteeRespondedDelegate InviteeResponded;
        event CommunicationDelegate CommunicationStarted;

        STCSession Start();
        void RespondToInvite(bool response);
        void Stop();
        void Dispose();
    }

    /// <summary>
    /// The device a session runs on.
    /// </summary>
    public class STCDevice
    {
        public readonly Guid guid;

        public STCDevice(Guid guid)
        {
            this.guid = guid;
        }
    }

    /// <summary>
    /// One received invitation: the handle the service gave it and the inviting session.
    /// </summary>
    public class STCInvitation
    {
        public STCInvitation(uint inviteId, STCSession session)
        {
            InviteId = inviteId;
            Session = session;
        }

        public uint InviteId { get; private set; }
        public STCSession Session { get; private set; }
    }

    public static class Util
    {
        /// <summary>
        /// Two nulls are equal; a null and an array are not; arrays are equal byte for byte.
        /// </summary>
        public static bool CompareByteArray(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Guid.Empty for null or for text that is not a GUID.
        /// </summary>
        public static Guid CreateGuidSafe(string text)
        {
            Guid guid;
            if (text == null || !Guid.TryParse(text, out guid))
                return Guid.Empty;
            return guid;
        }
    }
}
