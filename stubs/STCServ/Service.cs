// STCServ stand-in (not the service): the service's state, the local session and its user's properties.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using STCServLib;

namespace STCServ
{
    public class Service : STCService
    {
        private static readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public event _ISTCServiceEvents_StateChangedEventHandler StateChanged;
        public event _ISTCServiceEvents_NotifyEventHandler Notify;

        public ServiceState_t state
        {
            get { return ServiceState_t.Available; }
        }

        public string LocalSessionGUID
        {
            get { return StandIn.LocalSession.ToString(); }
        }

        public void ConvertSessionID(string sessionID, IdentifierType_t type, out string otherID)
        {
            XElement record = StandIn.Record(sessionID);
            if (record == null)
                throw new ArgumentException("no session " + sessionID);
            switch (type)
            {
                case IdentifierType_t.UserIDType:
                    otherID = (string)record.Element("User").Attribute("GUID");
                    break;
                case IdentifierType_t.DeviceIDType:
                    otherID = (string)record.Attribute("Device");
                    break;
                default:
                    otherID = (string)record.Attribute("GUID");
                    break;
            }
        }

        public void SetLocalUserExtendedProperty(string PropertyName, object propertyValue)
        {
            lock (properties)
                properties[PropertyName] = propertyValue;
        }

        public object GetLocalUserExtendedProperty(string PropertyName)
        {
            object value;
            lock (properties)
                properties.TryGetValue(PropertyName, out value);
            return value;
        }

        public void SetLocalUserState(LocalUserState_t state, string filterGuid, FilterGuidType_t guidType)
        {
            throw new NotImplementedException();
        }

        public LocalUserState_t GetLocalUserState()
        {
            throw new NotImplementedException();
        }

        public string GetSubsystemList()
        {
            throw new NotImplementedException();
        }

        public void QuerySubsystemState(string subsystemID, out string stateXML, object @params)
        {
            throw new NotImplementedException();
        }
    }
}
