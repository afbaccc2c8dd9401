// STCServ stand-in (not the service): discovery over the records published in the shared folder.
using System;
using System.Threading;
using System.Xml.Linq;
using STCServLib;

namespace STCServ
{
    public class Sessions : STCSessions
    {
        private const int HeartbeatMS = 2000;
        private readonly Timer heartbeat;

        public event _ISTCDiscoveryEvents_SessionUpdateEventHandler SessionUpdate;

        /// <summary>
        /// Like a discovery service, it reports every session again at each heartbeat, so sessions
        /// published later arrive too.
        /// </summary>
        public Sessions()
        {
            heartbeat = new Timer(state => RefreshSessions(), null, HeartbeatMS, HeartbeatMS);
        }

        public void RefreshSessions()
        {
            foreach (XElement record in StandIn.Records())
            {
                string session = (string)record.Attribute("GUID");
                string xml = record.ToString();
                StandIn.Raise(() => SessionUpdate?.Invoke(session, xml));
            }
        }

        /// <summary>
        /// The records are always whole, so the filter changes nothing.
        /// </summary>
        public void SetSessionUpdateFilter(bool includeProperty, uint filterMask, string extendedPropertyName)
        {
        }

        public void GetSessionRecord(string sessionGUID, uint filterMask, out string sessionRecordXML, object extendedPropertyList)
        {
            XElement record = StandIn.Record(sessionGUID);
            sessionRecordXML = record == null ? null : record.ToString();
        }

        public UserAccess_t GetUserAccess(string remoteSessionGUID)
        {
            throw new NotImplementedException();
        }

        public void SetUserAccess(string remoteSessionGUID, bool setMask, UserAccess_t userAccessMask)
        {
            throw new NotImplementedException();
        }

        public void Dummy(UpdateFilter_t reserved)
        {
            throw new NotImplementedException();
        }
    }
}
