/*
 * Wraps two COM objects, a service (qserv) and a sessions object (qs), behind one lazily created
 * shared instance. Before most queries, checkCom probes the sessions connection and recreates it
 * if the probe fails, then runs checkSTCSession. pollState maps the raw service state to UP, DOWN
 * or UNKNOWN. The two COM callbacks re-poll that state and raise StateChangeEvent only when it
 * differs from lastState. Other members turn session GUIDs into user or device GUIDs and fetch
 * session records as XML, returning Guid.Empty or null instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using STCServLib;

namespace Intel.STC.Api
{
    internal partial class STCServer
    {
        /// <summary>
        /// Filter mask passed to GetSessionRecord by the single-argument UserXml overload.
        /// </summary>
        private const UInt32 defaultFilterMask = 0x0000033F;
        private STCService qserv = null;
        private STCSessions qs = null;
        internal event STCStateChangeDelegate StateChangeEvent = null;
        /// <summary>
        /// Last state sent to subscribers. The callbacks compare against it so an unchanged state
        /// raises no event.
        /// </summary>
        private STCState lastState = STCState.UNKNOWN;
        private static STCServer _inst = null;

        private STCServer()
        {
            // Construction tries to connect right away, and ignores the result, so later calls
            // must handle a missing connection themselves.
            checkCom();
        }

        /// <summary>
        /// This function is a wrapper for the INTEL STC ISTCService Interface Function: SetLocalUserExtendedProperty
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public bool SetExtendedProperty(string propertyName, object property)
        {
            // The result is true only when qserv exists and the COM call returns without throwing.
            bool retval = false;
            try
            {
                if (null != qserv)
                {
                    qserv.SetLocalUserExtendedProperty(propertyName, property);
                    retval = true;
                }
            }
            catch (Exception x)
            {
                System.Console.WriteLine("ERROR: SetExtendedProperty failed to set property '" + propertyName + "'. " + x);
            }
            return retval;
        }

        /// <summary>
        /// This function is a wrapper for the INTEL STC ISTCService Interface Function: GetLocalUserExtendedProperty
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public object GetExtendedProperty(string propertyName)
        {
            object p = null;
            try
            {
                // No null check here: if qserv is null, the exception is caught and logged below,
                // and null is returned.
                p = qserv.GetLocalUserExtendedProperty(propertyName);
            }
            catch (Exception x)
            {
                System.Console.WriteLine("ERROR: GetExtendedProperty failed to get property '" + propertyName + "'. " + x);
            }
            return p;
        }

        private void shutdownCom()
        {
            if (null != qserv)
            {
                // Any failure while releasing is swallowed so that the second object is still
                // released.
                try { Marshal.ReleaseComObject(qserv); }
                catch { }
            }
            if (null != qs)
            {
                try { Marshal.ReleaseComObject(qs); }
                catch { }
            }
        }

        // -----------------------------
        private bool checkSTCUser()
        {
            bool success = false;
            // But first, is the socket still alive?
            if (null != qs)
            {
                try
                {
                    // this might throw an exception, if the socket isn't alive
                    qs.SetSessionUpdateFilter(true, 0, "");
                    success = true;
                }
                catch
                {
                    // must tear down the whole thing, if it's broken
                    qs = null;
                }
            }

            // If we don't have a connection at this point, try to set it up now.
            if (null == qs)
            {
                try
                {
                    // Reached both on first use and after a failed probe. On success, success is
                    // true even though the new object has not been probed.
                    qs = new STCSessionsClass();
                    success = true;
                }
                catch (Exception)
                {
                    // don't even report this to the trace file, because it is too verbose!
                    success = false;
                }
            }
            return success;
        }

        private bool checkCom()
        {
            // The && short-circuits, so checkSTCSession runs only when the sessions object is
            // usable.
            return checkSTCUser() && checkSTCSession();
        }

        private void qsStateChanged(ServiceState_t priorState, ServiceState_t newState)
        {
            // The state is polled outside the lock, so COM calls do not hold it. Only the
            // compare-and-push step is serialized.
            STCState state = pollState();
            lock (this)
            {
                if (lastState != state)
                {
                    // pushNewState takes the same lock again. This is allowed because a monitor
                    // can be re-entered by the thread that holds it.
                    pushNewState(state);
                }
            }
        }

        private void qsNotify(EventType_t eventType, LevelType_t level, string name, string attributes)
        {
            STCState state = pollState();
            lock (this)
            {
                if (lastState != state)
                {
                    pushNewState(state);
                }
            }
        }

        private void pushNewState(STCState state)
        {
            STCStateChangeDelegate stateEvent;
            lock (this)
            {
                // The delegate is copied before the null check so the check and the call use the
                // same subscriber list.
                stateEvent = this.StateChangeEvent;
                if (null != stateEvent)
                {
                    // Handlers run inside the lock and before lastState is updated. A handler that
                    // polls lastState still sees the old value.
                    stateEvent(state);
                }
                lastState = state;
            }
        }

        private STCState pollState()
        {
            // initialize the communications
            if (!checkCom())
            {
                // If no connection can be made, the state is reported as DOWN rather than UNKNOWN.
                return STCState.DOWN;
            }

            // query state local service
            try
            {
                // Both Unavailable and UnableToIdentifyUser map to DOWN below. Callers only ever see
                // UP when the service reports Available.
                ServiceState_t rawServiceState = qserv.state;
                switch (rawServiceState)
                {
                    case ServiceState_t.Unavailable:
                        return STCState.DOWN; // this is pretty much the same as down
                    case ServiceState_t.UnableToIdentifyUser:
                        return STCState.DOWN; // this is pretty much the same as down
                    case ServiceState_t.Available:
                        return STCState.UP;
                    default:
                        // Any other state value, such as one added later to the enum, is reported
                        // as UNKNOWN.
                        return STCState.UNKNOWN;
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Leave, no more STC! No more!
                shutdownCom();
            }

            return STCState.UNKNOWN;
        }

        // -----------------------------
        private Guid ConvertSession(Guid sessionGuid, IdentifierType_t convertType)
        {
            if (null == qserv) return Guid.Empty;
            Guid ret = Guid.Empty;
            try
            {
                string retbuf;
                // The session GUID goes to COM in its default hyphenated string form. The
                // converted ID comes back as a string and is parsed by Util.CreateGuidSafe.
                qserv.ConvertSessionID(sessionGuid.ToString(), convertType, out retbuf);
                ret = Util.CreateGuidSafe(retbuf);
            }
            catch { }
            return ret;
        }

        internal Guid UserForSession(Guid sessionGuid)
        {
            return ConvertSession(sessionGuid, IdentifierType_t.UserIDType);
        }

        internal Guid DeviceForSession(Guid sessionGuid)
        {
            return ConvertSession(sessionGuid, IdentifierType_t.DeviceIDType);
        }

        internal string UserXml(Guid userGuid)
        {
            return UserXml(userGuid, defaultFilterMask);
        }

        internal string UserXml(Guid userGuid, UInt32 filterMask)
        {
            // The connection result is ignored. If qs is still null, the call below throws, the
            // exception is caught, and null is returned.
            checkCom();
            string retBuffer = null;
            try
            {
                qs.GetSessionRecord(userGuid.ToString(), filterMask, out retBuffer, null);
                return retBuffer;
            }
            catch { }
            return retBuffer;
        }

        // ----------------------------------

        internal Guid LocalUserSession
        {
            get
            {
                Guid sessionGuid = Guid.Empty;
                try
                {
                    if (null != qserv)
                    {
                        string sessionGuidString = qserv.LocalSessionGUID;
                        // A null or malformed string makes the Guid constructor throw. The
                        // exception is caught, so the property yields Guid.Empty.
                        sessionGuid = new Guid(sessionGuidString);
                    }
                }
                catch { }
                return sessionGuid;
            }
        }

        internal static STCServer Instance
        {
            get
            {
                // The check and the assignment are not locked, so the first access also pays the
                // cost of connecting.
                if (null == _inst)
                {
                    _inst = new STCServer();
                }
                return _inst;
            }
        }
    }

}
