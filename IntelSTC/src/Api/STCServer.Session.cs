using System;
using STCServLib;

namespace Intel.STC.Api
{
    internal partial class STCServer
    {
        private bool checkSTCSession()
        {
            bool success = false;
            // As in checkSTCUser: reading the state tells whether the service object still
            // answers, and a dead one is dropped and built again below.
            if (null != qserv)
            {
                try
                {
                    ServiceState_t state = qserv.state;
                    success = true;
                }
                catch
                {
                    qserv = null;
                }
            }

            if (null == qserv)
            {
                try
                {
                    qserv = new STCServiceClass();
                    qserv.StateChanged += qsStateChanged;
                    qserv.Notify += qsNotify;
                    success = true;
                }
                catch (Exception)
                {
                    qserv = null;
                    success = false;
                }
            }
            return success;
        }
    }
}
