using System;
using STCServLib;
using Intel.STC.Api;
using Intel.STC.App;

namespace Intel.STC.Cloud
{
    /// <summary>
    /// Where an application's cloud authorization stands. The local service is asked through a
    /// COM gadget for the application; its answer is kept here and handed to the owner, which
    /// raises its ApplicationRegistrationRequired or CloudAuthorizationRequired event.
    /// </summary>
    public class STCCloudAuthorizationMessage
    {
        private readonly STCApplicationId appId;
        private readonly Func<STCCloudAuthorizationMessage, bool> callApplicationRegistrationRequired;
        private readonly Func<STCCloudAuthorizationMessage, bool> callCloudAuthorizationRequired;
        private STCServLib.STCGadget comGadget = null;

        public STCCloudAuthorizationMessage(STCInitiator owner, STCApplicationId appId)
            : this(appId, owner.CallApplicationRegistrationRequired, owner.CallCloudAuthorizationRequired)
        {
        }

        public STCCloudAuthorizationMessage(STCResponder owner, STCApplicationId appId)
            : this(appId, owner.CallApplicationRegistrationRequired, owner.CallCloudAuthorizationRequired)
        {
        }

        private STCCloudAuthorizationMessage(STCApplicationId appId,
            Func<STCCloudAuthorizationMessage, bool> callApplicationRegistrationRequired,
            Func<STCCloudAuthorizationMessage, bool> callCloudAuthorizationRequired)
        {
            this.appId = appId;
            this.callApplicationRegistrationRequired = callApplicationRegistrationRequired;
            this.callCloudAuthorizationRequired = callCloudAuthorizationRequired;
        }

        /// <summary>
        /// The service's last answer.
        /// </summary>
        public STCCloudAuthorizationReason_t Reason { get; private set; }

        /// <summary>
        /// The account the last answer is about.
        /// </summary>
        public string Email { get; private set; }

        /// <summary>
        /// Asks the service for the current state; the answer arrives on the gadget's
        /// CloudAuthorizationStatusEvent.
        /// </summary>
        public void CheckStateOfCurrentAuthorization()
        {
            GetGadget().CheckCloudAuthorization(appId.AppTypeId);
        }

        public void CancelCloudRegistration()
        {
            GetGadget().CancelCloudRegistration(appId.AppTypeId);
        }

        private STCServLib.STCGadget GetGadget()
        {
            lock (this)
            {
                if (comGadget == null)
                {
                    comGadget = new STCGadgetClass();
                    comGadget.CloudAuthorizationStatusEvent += cloudAuthorizationStatus;
                }
                return comGadget;
            }
        }

        private void cloudAuthorizationStatus(string email, STCCloudAuthorizationReason_t reason)
        {
            Email = email;
            Reason = reason;
            switch (reason)
            {
                case STCCloudAuthorizationReason_t.StcApplicationRegistrationRequired:
                    // consolidate call preference: without an application registration handler the
                    // cloud authorization handler gets it
                    if (!callApplicationRegistrationRequired(this))
                        callCloudAuthorizationRequired(this);
                    break;
                case STCCloudAuthorizationReason_t.StcProgressExistingCloudAuthorization:
                case STCCloudAuthorizationReason_t.StcProgressUserRegistration:
                case STCCloudAuthorizationReason_t.StcProgressDeviceRegistration:
                case STCCloudAuthorizationReason_t.StcProgressApplicationRegistration:
                case STCCloudAuthorizationReason_t.StcProgressCreateSessionCertificate:
                case STCCloudAuthorizationReason_t.StcProgressAuthorizationCompleted:
                case STCCloudAuthorizationReason_t.StcProgressApplicationRegistrationCompleted:
                    break;
                default:
                    callCloudAuthorizationRequired(this);
                    break;
            }
        }
    }
}
