// STCServ stand-in (not the service): discovery over the records published in the shared folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using STCServLib;

namespace STCServ
{
    public class Sessions : STCSessions
    {
        private const int HeartbeatMS = 2000;
        private readonly Timer heartbeat;
        // The last record reported of each session, by its GUID.
        private readonly Dictionary<string, XElement> reported = new Dictionary<string, XElement>();

        public event _ISTCDiscoveryEvents_SessionUpdateEventHandler SessionUpdate;

        /// <summary>
        /// Like a discovery service, it reports every session again at each heartbeat, so sessions
        /// published later arrive too. A heartbeat that fails is only written out, as a service's
        /// would stay on its side.
        /// </summary>
        public Sessions()
        {
            heartbeat = new Timer(state => StandIn.Call(RefreshSessions), null, HeartbeatMS, HeartbeatMS);
        }

        /// <summary>
        /// A reported session that is no longer published (its process ended or its record is gone)
        /// is reported once more with its last record, no longer "Available", and then forgotten.
        /// </summary>
        public void RefreshSessions()
        {
            lock (reported)
            {
                List<XElement> records = StandIn.Records().ToList();
                foreach (string gone in reported.Keys.Except(records.Select(record => (string)record.Attribute("GUID"))).ToList())
                {
                    reported[gone].SetAttributeValue("Status", "Offline");
                    Report(gone, reported[gone]);
                    reported.Remove(gone);
                }
                foreach (XElement record in records)
                {
                    string session = (string)record.Attribute("GUID");
                    reported[session] = record;
                    Report(session, record);
                }
            }
        }

        private void Report(string session, XElement record)
        {
            string xml = ForThisProcess(record);
            StandIn.Raise(() => SessionUpdate?.Invoke(session, xml));
        }

        /// <summary>
        /// The service marks the receiver's own session with IsSelf.
        /// </summary>
        private static string ForThisProcess(XElement record)
        {
            Guid session;
            if (Guid.TryParse((string)record.Attribute("GUID"), out session) && session == StandIn.LocalSession)
                record.SetAttributeValue("IsSelf", "TRUE");
            return record.ToString();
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
            sessionRecordXML = record == null ? null : ForThisProcess(record);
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
