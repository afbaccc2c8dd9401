/*
 * Represents a user as a GUID plus a display name, and builds users or sessions by scanning
 * API-returned XML for elements named User or Session. Static factories fetch that XML from the
 * STCServer singleton, either for a given session GUID or for the local session, and pass it to
 * the parsers. They return null when nothing usable is found, and the local lookups also return
 * null when a call throws. The Name and Guid setters raise PropertyChanged only on a real change,
 * using a handler list that is updated by compare-and-swap. Extended properties are forwarded to
 * the server singleton rather than kept on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using STCServLib;


using System.ComponentModel;
using System.Xml.Linq;

using System.Xml;
using System.IO;
namespace Intel.STC.Api
{
    /// <summary>
    /// Class describes a users unique identifier and any metadata to go with him.
    /// </summary>
    public class STCUser : INotifyPropertyChanged
    {

        #region Fields & Properties
        /// <summary>
        /// Unique identifier of user  GUID should not change between sessions or between devices.
        /// </summary>
        protected Guid _guid;

        /// <summary>
        /// The name of the this.
        /// </summary>
        protected string _name;

        /// <summary>
        /// Registered PropertyChanged event handler
        /// </summary>
        private PropertyChangedEventHandler m_PropertyChangedEventHandler;

        #endregion

        #region Events
        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: combine with the handler last read, and install the result only
            // if the field still holds that value. If another thread changed it in between,
            // CompareExchange returns the newer value and the loop retries from it, so no
            // concurrent subscription is lost.
            add
            {
                PropertyChangedEventHandler prevHandler;
                PropertyChangedEventHandler newHandler = m_PropertyChangedEventHandler;
                do
                {
                    prevHandler = newHandler;
                    PropertyChangedEventHandler nextHandler = (PropertyChangedEventHandler)Delegate.Combine(prevHandler, value);
                    newHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref m_PropertyChangedEventHandler, nextHandler, prevHandler);
                } while (newHandler != prevHandler);
            }
            // Same compare-and-swap loop, using Delegate.Remove. Removing a handler that was never
            // added leaves the list unchanged.
            remove
            {
                PropertyChangedEventHandler prevHandler;
                PropertyChangedEventHandler newHandler = m_PropertyChangedEventHandler;
                do
                {
                    prevHandler = newHandler;
                    PropertyChangedEventHandler nextHandler = (PropertyChangedEventHandler)Delegate.Remove(prevHandler, value);
                    newHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref m_PropertyChangedEventHandler, nextHandler, prevHandler);
                } while (newHandler != prevHandler);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves _guid as Guid.Empty and _name as null.
        /// </summary>
        internal STCUser()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the property name and value go to the server, with no user identifier, so the call
        /// itself does not tie the value to this instance. The server's result is returned
        /// unchanged.
        /// </summary>
        public bool SetExtendedProperty(string propertyName, object property)
        {
            return STCServer.Instance.SetExtendedProperty(propertyName, property);
        }

        public object GetExtendedProperty(string propertyName)
        {
            return STCServer.Instance.GetExtendedProperty(propertyName);
        }

        #region Statics
        /// <summary>
        /// No validation: an empty GUID or a null name is stored as given.
        /// </summary>
        public STCUser(Guid userGuid, string name)
        {
            _guid = userGuid;
            _name = name;
        }
        /// <summary>
        /// Gets the user object from the XML returned from the API.
        /// </summary>
        /// <param name="xml">The XML representing a session.</param>
        /// <returns>An initialized STCUser object or null.</returns>
        public static STCUser GetFromXml(string xml)
        {
            if (xml == null) { return null; }

            // A null XmlResolver keeps the reader from fetching external resources that the
            // document refers to.
            XmlReader r = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
            while (r.Read())
            {
                // End tags carry no attributes, so they produce null values and are skipped. The
                // first element whose GUID gives a non-empty Guid wins, and the rest of the XML is
                // not read.
                if (r.Name == "User" || r.Name == "Session")
                {
                    String guid = r.GetAttribute("GUID");
                    String UserName = r.GetAttribute("Name");

                    // Falls back to the UserName attribute when Name is absent.
                    if (UserName == null)
                        UserName = r.GetAttribute("UserName");

                    if (guid != null || UserName != null)
                    {
                        Guid guidValue = Util.CreateGuidSafe(guid);
                        // An element whose GUID yields Guid.Empty is skipped and scanning
                        // continues with the next node.
                        if (guidValue != Guid.Empty)
                        {
                            return new STCUser(guidValue, UserName);
                        }
                    }
                }
                // Reached for a User node only when it did not produce a user, including its end
                // tag.
                if (r.Name == "User")
                {
                    Console.WriteLine("WARNING WARNING WARNING: STCUser.GetFromXml parsing User record. Please revisit code.");
                }

            }

            // No element gave a non-empty GUID.
            return null;
        }

        /// <summary>
        /// Gets the STCSession object from the XML returned from the API.
        /// </summary>
        /// <param name="xml">The XML representing a session.</param>
        /// <returns>An initialized STCSession object or null.</returns>
        public static STCSession GetSessionFromXml(string xml)
        {
            if (xml == null) { return null; }

            XmlTextReader r = new XmlTextReader(new StringReader(xml)) { XmlResolver = null };
            STCSession session = null;
            // Unlike GetFromXml, scanning continues after a match. A later element with a valid
            // GUID replaces the session, and a later Avatar element fills the avatar.
            while (r.Read())
            {
                if (r.Name == "User" || r.Name == "Session")
                {
                    String guid = r.GetAttribute("GUID");
                    String UserName = r.GetAttribute("Name");
                    String statusText = r.GetAttribute("StatusText");

                    if (UserName == null)
                        UserName = r.GetAttribute("UserName");

                    if (guid != null || UserName != null)
                    {
                        Guid guidValue = Util.CreateGuidSafe(guid);
                        if (guidValue != Guid.Empty)
                        {
                            // The same GUID serves as both the session id and the user's GUID. The
                            // second argument is left null.
                            session = new STCSession(guidValue, null, new STCUser(guidValue, UserName));
                        }

                        // Because session may still hold an object from an earlier element, a
                        // StatusText on an element whose GUID gives Guid.Empty is applied to that
                        // earlier session.
                        if (statusText != null && session != null)
                        {
                            session.StatusText = statusText;
                        }
                    }
                }

                // An Avatar element is read only after a session exists; one that appears before
                // any valid User or Session is ignored.
                if (r.Name == "Avatar" && session != null)
                {
                    MemoryStream memStream = new MemoryStream();
                    int readBytes = 0;
                    Byte[] avatarBytesBuffer = new Byte[100000];
                    do
                    {
                        // ReadBase64 decodes the element's content in chunks of up to 100000
                        // bytes. For example, 250000 decoded bytes arrive as 100000, 100000 and
                        // 50000, then 0 ends the loop.
                        readBytes = r.ReadBase64(avatarBytesBuffer, 0, avatarBytesBuffer.Length);
                        if (readBytes > 0)
                            memStream.Write(avatarBytesBuffer, 0, readBytes);
                    } while (readBytes > 0 && r.Name == "Avatar");
                    memStream.Seek(0, SeekOrigin.Begin);
                    // ToArray copies the whole stream content into a new array.
                    session.Avatar = memStream.ToArray();
                }
                if (r.Name == "User")
                {
                    Console.WriteLine("WARNING WARNING WARNING: STCUser.GetFromXml parsing User record. Please revisit code.");
                }

            }

            return session;
        }

        /// <summary>
        /// Returns an STCUser object populated with data from the session guid.
        /// </summary>
        /// <param name="guid">UserSession Id</param>
        /// <returns>Populated STCUser object</returns>
        public static STCUser GetFromSession(Guid guid)
        {
            // A null reply gives null. Exceptions from the server are not caught here, unlike in
            // GetLocalUser.
            string xml = STCServer.Instance.UserXml(guid);

            return STCUser.GetFromXml(xml);
        }

        /// <summary>
        /// Returns an STCUser object populated with data from the session guid.
        /// </summary>
        /// <param name="guid">UserSession Id</param>
        /// <param name="filterMask">Filter Mask</param>
        /// <returns>Populated STCUser object</returns>
        public static STCUser GetFromSession(Guid guid, uint filterMask)
        {
            // Same as the overload above, with filterMask passed straight to the server.
            string xml = STCServer.Instance.UserXml(guid, filterMask);

            return STCUser.GetFromXml(xml);
        }

        /// <summary>
        /// Gets the "local user".
        /// </summary>
        /// <returns>An STCUser object</returns>
        public static STCUser GetLocalUser()
        {
            // Any exception, a null reply or an empty reply all yield null.
            try
            {
                string xml = STCServer.Instance.UserXml(STCServer.Instance.LocalUserSession);
                if (xml != null && xml.Length > 0)
                    return STCUser.GetFromXml(xml);
                else
                    return null;
            }
            catch 
            {
                return null;
            }
        }


        /// <summary>
        /// Parses with STCSession.Parse instead of GetSessionFromXml, then registers discovery. If
        /// Parse returns null, the call on it throws and is caught, so null is returned. If
        /// AddDiscoveryDelegate itself throws, the already parsed session is still returned.
        /// </summary>
        public static STCSession GetLocalSession()
        {
            STCSession ourSession = null;
            try
            {
                string xml = STCServer.Instance.UserXml(STCServer.Instance.LocalUserSession);
                if (xml != null && xml.Length > 0)
                {

                    ourSession = STCSession.Parse(xml);
                    ourSession.AddDiscoveryDelegate();
                }
            }
            catch
            {
            }
            return ourSession;
        }
        #endregion  //Statics

        #endregion  //Methods

        #region Properties

        /// <summary>
        /// The friendly name of the user.
        /// </summary>
        public string Name
        {
            get
            {
                string returnString;
                // Reads and writes of _name are serialized on this instance.
                lock (this)
                {
                    returnString = _name;
                }
                return returnString;
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // String inequality compares contents, so assigning an equal string raises no
                    // event.
                    if (value != _name)
                    {
                        _name = value;
                        changed = true;
                    }
                }
                // The event is raised after the lock is released, so handlers run without holding
                // it.
                if (changed == true)
                {
                    NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The guid of this user.
        /// </summary>
        public Guid Guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                // Unlike Name, this setter takes no lock. It notifies only when the value actually
                // differs.
                if (value != _guid)
                {
                    _guid = value;
                    NotifyPropertyChanged("Guid");
                }
            }
        }

        #endregion  //Properties

        #region Support

        /// <summary>
        /// This method is called by the Set accessor of each property
        /// and raises the PropertyChanged event for the given property name.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            // No event arguments are created when there are no subscribers.
            if (m_PropertyChangedEventHandler != null)
            {
                m_PropertyChangedEventHandler(this, new PropertyChangedEventArgs(info));
            }
        }

        public static bool IsNetworkingSupported()
        {

            bool hasNetworking = true;

            try
            {
                // A socket is only constructed and closed, with no connection made. Only
                // UnauthorizedAccessException turns the result to false; any other exception
                // propagates to the caller.
                System.Net.Sockets.TcpClient dummy = (new System.Net.Sockets.TcpClient());
                dummy.Close();
            }
            catch (UnauthorizedAccessException)
            {
                hasNetworking = false;
            }

            return hasNetworking;
        }
        #endregion  //Support
    }
}
