using System;
using Intel.STC.Utils;

namespace Intel.STC.Api
{
  public partial class STCInitiator
  {
    /// <summary>
    /// Invites the session for this gadget. The handle is recorded under the dictionary lock, so
    /// a response arriving at once still finds its session.
    /// </summary>
    void Invite(STCSession session)
    {
      // The lock order is this, then _outstandingInvitations, as in releaseInviteResources.
      lock (this)
      {
        if (comInvite == null)
        {
          comInvite = new STCServLib.STCInviteClass();
          comInvite.InviteComplete += inviteeRespondedCallback;
          comInvite.SetNonce(STCNonce.Value);
        }
        lock (this._outstandingInvitations)
        {
          UInt32 inviteId = comInvite.InviteUser(session.Guid.ToString(), myGuid.ToString(), null, 0, inviteTimeout);
          this._outstandingInvitations.Add(inviteId, session);
        }
      }
    }
  }
}
