/*
 * Represents one discovered session, local or remote, as a lock-guarded object that raises
 * PropertyChanged. It can also build such sessions from discovery XML. Parse reads the Session,
 * User, Gadget and Avatar elements into an instance made by the private constructor. It then
 * filters the parsed gadgets into the exposed Set, based on OS networking support, whether the
 * current Windows user is a guest, and whether a gadget with one fixed Guid is present. Both
 * public constructors subscribe to the neighborhood's DiscoveryEvent, so later discovery results
 * for the same Guid are copied in through Update. Hashing and ordering use only the session Guid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Security.Principal;
using System.ComponentModel;

namespace Intel.STC.Api
{
    public class STCSession : IComparable, INotifyPropertyChanged
    {
        /// <summary>
        /// _set is the filtered gadget set exposed through Set; _tempset collects every Gadget
        /// element that Parse reads, before filtering.
        /// </summary>
        private STCGadgetSet _set = new STCGadgetSet();
        private STCGadgetSet _tempset = new STCGadgetSet();

        public event PropertyChangedEventHandler PropertyChanged;

        private Guid guid;
        private STCDevice device;
        private STCUser user;
        private bool _bBlocked;
        private string _identityIssuer;
        private bool _isSelf;
        /// <summary>
        /// Starts true, and Parse clears it only when the Status attribute is exactly "Available",
        /// so a session whose status is missing or different stays expired.
        /// </summary>
        private bool _expired = true;
        private string _securityCode = "";
        string locale;
        private byte[] _avatar;
        /// <summary>
        /// Starts true; Parse and Update are the only writers, since HasCustomAvatar has no setter.
        /// </summary>
        private bool _hasCustomAvatar = true;
        private string _statustext = "";

        bool bKnown; 

        /// <summary>
        /// Takes the given device and user as they are, without consulting discovery, then
        /// subscribes so later discovery for this Guid still updates it.
        /// </summary>
        public STCSession(Guid guid, STCDevice device, STCUser user) 
        {
            this.guid = guid;
            this.device = device;
            this.user = user;
            AddDiscoveryDelegate();
        }

        /// <summary>
        /// Initializes a STCSession instance using existing discovery information.
        /// If there is none, a blank session with the given guid is created.
        /// </summary>
        /// <param name="guid">Guid of some running STC instance.</param>
        public STCSession(Guid guid)
        {
            // The guid is assigned before subscribing because the event handler filters on it.
            this.guid = guid;
            AddDiscoveryDelegate();
            // If the neighborhood lookup throws or finds nothing, the instance keeps only its guid
            // and default field values.
            try
            {
                STCSession session = STCNeighborhood.Instance.FindUser(guid);
                if (session != null)
                    Update(session);
            }
            catch  { }
        }

        /// <summary>
        /// Receives discovery events for every session, so it copies data only when the incoming
        /// session has this instance's Guid; exceptions raised by Update are ignored here.
        /// </summary>
        void Instance_DiscoveryEvent(STCNeighborhood hood, STCSession session, STCNeighborhoodUpdateType type)
        {
            try
            {
                // keep this STCSession object current with later discovery
                if (session != null && session.Guid == guid)
                  Update(session);
            }
            catch { }
        }

        /// <summary>
        /// Used only by Parse; it does not subscribe to discovery, so parsed sessions are snapshots
        /// that later events never change.
        /// </summary>
        private STCSession() {  }

        /// <summary>
        /// Each call adds one more handler, so calling it again on the same instance would make
        /// Update run once per subscription for each matching event.
        /// </summary>
        internal void AddDiscoveryDelegate()
        {
            try
            {
                STCNeighborhood.Instance.DiscoveryEvent += new STCNeighborhoodDelegate(Instance_DiscoveryEvent);
            }
            catch { }
        }        

        /// <summary>
        /// Copies through the public setters, so each value that actually differs raises its own
        /// PropertyChanged. User.Name is written onto this session's current User, which may first
        /// be fetched lazily by the User getter.
        /// </summary>
        public void Update(STCSession qs)
        {
            User.Name = qs.User.Name;
            Avatar = qs.Avatar;
            Expired = qs.Expired;
            Blocked = qs.Blocked;
            Known = qs.Known;
            StatusText = qs.StatusText;
            SecurityCode = qs.SecurityCode;
            IdentityIssuer = qs.IdentityIssuer;
            Set = qs.Set;

            bool isSelfChanged = false;
            bool hasCustomAvatarChanged = false;
            
            // IsSelf and HasCustomAvatar have no setters, so both are compared and copied here
            // under the same lock used by the property accessors.
            lock (this)
            {
                isSelfChanged = _isSelf != qs._isSelf;
                _isSelf = qs._isSelf;

                hasCustomAvatarChanged = _hasCustomAvatar != qs._hasCustomAvatar;
                _hasCustomAvatar = qs._hasCustomAvatar;
            }

            // Notifications are raised after the lock is released, so handlers never run while
            // this instance is locked.
            if(isSelfChanged)
                NotifyPropertyChanged("IsSelf");

            if (hasCustomAvatarChanged)
                NotifyPropertyChanged("HasCustomAvatar");

        }

        /// <summary>
        /// String != compares content, so assigning an equal string raises nothing, while changing
        /// between null and "" counts as a change. The other string and bool properties follow the
        /// same lock, compare and notify pattern.
        /// </summary>
        public string SecurityCode
        {
            get
            {
                String value = null;
                lock (this) { value = _securityCode; }
                return value;
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (value != _securityCode)
                    {
                        _securityCode = value;
                        changed = true;
                    }
                }
                if (changed)
                    NotifyPropertyChanged("SecurityCode");
            }
        }

        public string IdentityIssuer
        {
            get
            {
                String value = null;
                lock (this) { value = _identityIssuer; }
                return value;
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (value != _identityIssuer)
                    {
                        _identityIssuer = value;
                        changed = true;
                    }
                }
                if (changed)
                    NotifyPropertyChanged("IdentityIssuer");
            }
        }

        /// <summary>
        /// Return true when the STCSession represents the local user's STC instance.
        /// This is not necessarily to say that it is the primary instance.
        /// </summary>
        public bool IsSelf { get { return _isSelf; } }

        /// <summary>
        /// True unless the last discovery reported the station as available,
        /// or the property was set otherwise.
        /// </summary>
        public bool Expired 
        {
            get 
            {
                Boolean value = false;
                lock (this) { value = _expired; }
                return value;
            }
            set 
            {
                bool changed = false;
                lock (this)
                {
                    if (value != _expired)
                    {
                        _expired = value;
                        changed = true;
                    }
                }
                if (changed)
                    NotifyPropertyChanged("Expired");
            }
        }

        /// <summary>
        /// True if the remote session is blocked on the local system.
        /// </summary>
        public bool Blocked
        {
            get
            {
                Boolean value = false;
                lock (this) { value = _bBlocked; }
                return value;
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (value != _bBlocked)
                    {
                        _bBlocked = value;
                        changed = true;
                    }
                }
                if (changed)
                    NotifyPropertyChanged("Blocked");
            }
        }

        /// <summary>
        /// True if known bit is set in the last discovery message.
        /// </summary>
        public bool Known
        {
            get
            {
                Boolean value = false;
                lock (this) { value = bKnown; }
                return value;
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (value != bKnown)
                    {
                        bKnown = value;
                        changed = true;
                    }
                }
                if (changed)
                    NotifyPropertyChanged("Known");
            }
        }

        public string StatusText
        {
            get
            {
                String value = null;
                lock (this) { value = _statustext; }
                return value;                
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (value != _statustext)
                    {
                        _statustext = value;
                        changed = true;
                    }
                }
                if (changed)
                    NotifyPropertyChanged("StatusText");
            }
        }

        /// <summary>
        /// The setter compares contents with Util.CompareByteArray, so a new array with the same
        /// bytes raises no notification. The array is stored as given and not copied, so later
        /// writes by the caller show through this property.
        /// </summary>
        public Byte[] Avatar
        {
            get
            {
                Byte[] value = null;
                lock(this) { value = _avatar; }
                return value;
            }
            set
            {

                bool changed = false;
                lock (this)
                {
                    if (!Util.CompareByteArray(value, _avatar))
                    {
                        _avatar = value;
                        changed = true;
                    }
                }

                if(changed)
                    NotifyPropertyChanged("Avatar");
            }
        }

        /// <summary>
        /// Set only by Parse, from the Avatar IsCustom attribute, and by Update.
        /// </summary>
        public bool HasCustomAvatar
        {
            get { return _hasCustomAvatar; }
        }

        public Guid Guid
        {
            get { return guid; }
        }

        /// <summary>
        /// When no user was supplied, the first access fetches one through STCUser.GetFromSession
        /// and keeps it for later calls.
        /// </summary>
        public STCUser User
        {
            get 
            {
                if (user == null)
                {
                    user = STCUser.GetFromSession(guid);
                }

                return user;
            }
        }

        /// <summary>
        /// Guid.Empty when no Device attribute or device was supplied; Parse passes this value to
        /// GetManifestByDevice.
        /// </summary>
        public Guid DeviceGuid {
            get {
                if (device != null)
                    return device.guid;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// The getter returns the live set object, so adding to it, as Parse does, changes this
        /// session's gadgets without any notification.
        /// </summary>
        public STCGadgetSet Set
        {
            get 
            {
                STCGadgetSet s = null;
                lock (this) { s = _set; }
                return s;
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // STCGadget.CompareSets decides equality, so assigning an equivalent set keeps
                    // the old object and raises nothing.
                    if (!STCGadget.CompareSets(_set, value))
                    {
                        _set = value;
                        changed = true;
                    }
                }

                if (changed) NotifyPropertyChanged("Set");
            }
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call fails to compile; the body only
        /// returns null.
        /// </summary>
        [System.Obsolete("This method has had no defined behaviors since v1.0.",true)]
        public static STCSession QuerySTCService(Guid guid)
        {
            return null;
        }

        public static STCSession Parse(string xmlString) 
        {
            TextReader tr = new StringReader(xmlString);
            XmlTextReader r = new XmlTextReader(tr);
            // With no resolver, external resources referenced by the XML are not fetched while it
            // is read.
            r.XmlResolver = null;
            STCSession ns = new STCSession();
            // Set after reading an Avatar, because ReadBase64 leaves the reader already on the
            // next node; the loop then skips one Read so that node is not lost.
            bool doWeRepeat = false;
            // Held across elements because the User element builds its STCUser with the UserName
            // taken from the Session element, so Session must come before User or the name stays
            // "".
            String userName = "";

            // Determine if the user is a guest
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            // A guest user skips the per-device manifest check and the step that adds gadgets
            // found only in the local registry.
            bool isGuestUser = principal.IsInRole(WindowsBuiltInRole.Guest);

            try {
                bool os_isNetworkingSupported = STCUser.IsNetworkingSupported();
                while (doWeRepeat || r.Read()) 
                {
                    doWeRepeat = false;
                    // IsStartElement first moves to content, so whitespace and other non-element
                    // nodes are passed over.
                    if (r.IsStartElement()) 
                    {
                        string element = r.Name;
                        switch (element) 
                        {
                        case "Gadget":
                            // A missing GUID attribute makes the Guid constructor throw, which
                            // ends parsing through the outer catch. VERSION goes through
                            // Convert.ToInt16, so "3" becomes 3, a missing value gives 0, and
                            // values outside -32768 to 32767 throw.
                            Guid guid = new Guid(r.GetAttribute("GUID"));
                            string verString = r.GetAttribute("VERSION");
                            int verInt = 0;
                            if( verString != null )
                                verInt = Convert.ToInt16( verString );
                            STCGadget gd = new STCGadget(guid, verInt);
                            if (null != gd)
                                ns._tempset.Add(gd);
                            break;

                        case "Session":

                                // A missing or empty GUID leaves ns.guid at Guid.Empty, the
                                // default from the private constructor.
                                string sessionGuid = r.GetAttribute("GUID");
                                if (sessionGuid != null && sessionGuid.Length > 0)
                                    ns.guid = new Guid(sessionGuid);

                                string deviceGuid = r.GetAttribute("Device");
                                if (deviceGuid != null && deviceGuid.Length > 0)
                                    ns.device = new STCDevice(new Guid(deviceGuid));

                                ns._statustext = "";
                                string statusText = r.GetAttribute("StatusText");
                                if (!String.IsNullOrEmpty(statusText))
                                    ns._statustext = statusText;

                                userName = r.GetAttribute("UserName");
                                ns.locale = r.GetAttribute("Locale");
                                string known = r.GetAttribute("Known");
                                // Only the exact string "1" sets Known or Blocked; values such as
                                // "true" give false.
                                ns.Known = (known == "1");
                                string banned = r.GetAttribute("Banned");
                                ns.Blocked = (banned == "1");

                                string status = r.GetAttribute("Status");
                                switch (status) 
                                {
                                    case "Available":
                                        ns.Expired = false;
                                        break;
                                }

                                // SecurityCode and IdentityIssuer are set only for non-empty
                                // attributes, so otherwise they keep "" and null.
                                string securityCode = r.GetAttribute("SecurityCode");
                                if (!String.IsNullOrEmpty(securityCode))
                                    ns.SecurityCode = securityCode;

                                string identityIssuer = r.GetAttribute("IdentityIssuer");
                                if (!String.IsNullOrEmpty(identityIssuer))
                                    ns.IdentityIssuer = identityIssuer;

                                string isself = r.GetAttribute("IsSelf");
                                if (!String.IsNullOrEmpty(isself))
                                {
                                    // Compared ignoring case, so "TRUE" gives true, while "1" or
                                    // any other text gives false.
                                    ns._isSelf = isself.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                                }
                                else
                                    ns._isSelf = false;


                            break;
                        case "User":
                            // A later User element replaces an earlier one; its GUID attribute is
                            // required in the same way as the Gadget GUID.
                            ns.user = new STCUser(new Guid(r.GetAttribute("GUID")), userName);
                            break;
                        case "Avatar":
                                
                                // Only "false", in any case, clears the flag; a missing value or
                                // text such as "0" leaves it true.
                                string hasCustom = r.GetAttribute("IsCustom");
                                if (!String.IsNullOrEmpty(hasCustom))
                                    ns._hasCustomAvatar = !hasCustom.Equals( "false", StringComparison.InvariantCultureIgnoreCase );
                                else
                                    ns._hasCustomAvatar = true;

                            MemoryStream ms = new MemoryStream();
                            Byte[] cbuff = new Byte[100000];
                            Int32 cnt = 0;

                            // Decodes in chunks of up to 100000 bytes until ReadBase64 returns 0.
                            // For example, a 250000-byte avatar is read as 100000, 100000, 50000,
                            // then 0.
                            do
                            {
                                cnt = r.ReadBase64(cbuff, 0, cbuff.Length);
                                if (cnt > 0) ms.Write(cbuff, 0, cnt);
                            } while (cnt > 0 && r.Name == "Avatar");

                            ms.Seek(0, SeekOrigin.Begin);
                            // Goes through the setter, but a freshly parsed session has no
                            // subscribers, so the notification reaches nobody.
                            ns.Avatar = ms.ToArray();

                            doWeRepeat = true;
                            break;
                        }
                    }
                }

                // Whether a gadget with this Guid appears among the parsed gadgets selects between
                // the two filtering branches below.
                const string stcConfigAppName = "{51D6A3EA-C650-42C6-B4D7-9105A0C71151}";
                Guid appGuid = new Guid(stcConfigAppName);
                bool foundInElevationSet = false;
                foreach (STCGadget g in ns._tempset) 
                {
                    if (g.Guid == appGuid)
                    {
                        foundInElevationSet = true;
                    }
                }

                // The result of doing this means that we can filter out things we don't have access to
                // and then we can later just compare the sets to see which ones we have access to.
                if( foundInElevationSet ) 
                {
                    // Gadgets reported NotInstalled or InstalledLocallyNoManifest are kept, and
                    // their status rewritten, only when networking is supported or the gadget is
                    // GuestSupported. Any other status is kept only for non-guest users, and only
                    // when GetManifestByDevice succeeds for this session's device.
                    foreach (STCGadget g in ns._tempset) 
                    {
                        if (g.Installed == STCGadget.InstalledStatus.NotInstalled)
                        {
                            if (os_isNetworkingSupported || g.GuestSupported)
                            {
                                ns._set.Add(g);
                                g.Installed = STCGadget.InstalledStatus.InstalledLocallyAndRemotely;
                            }
                        }
                        else if (g.Installed == STCGadget.InstalledStatus.InstalledLocallyNoManifest)
                        {
                            if (os_isNetworkingSupported || g.GuestSupported)
                            {
                                ns._set.Add(g);
                                g.Installed = STCGadget.InstalledStatus.InstalledLocallyNoManifestAndRemotely;
                            }
                        }
                        else if (!isGuestUser)
                        {
                            if (g.GetManifestByDevice(ns.DeviceGuid))
                                ns._set.Add(g);
                        }
                    }
        
                    // Adds locally registered gadgets that are missing from the set. For example,
                    // if the registry lists A, B and C and the set holds B, new gadgets for A and
                    // C are built, and each one reporting NotInstalled is added as
                    // NotInstalledRemotely.
                    if (!isGuestUser)
                    {
                        // Here we fill in the STCGadgets that were not installed locally but installed remotely.
                        List<Guid> localGuids = GetLocalGadgetGuids();
                        foreach (STCGadget g in ns.Set)
                        {
                            localGuids.Remove(g.Guid);
                        }
                        foreach (Guid notinstalled in localGuids)
                        {
                            STCGadget g = new STCGadget(notinstalled, 0);
                            if( g.Installed == STCGadget.InstalledStatus.NotInstalled)
                            {
                                g.Installed = STCGadget.InstalledStatus.NotInstalledRemotely;
                                ns.Set.Add(g);
                            }
                        }
                    }
                } 
                else 
                {
                    // The result of doing this means that we can filter out things we don't have access to
                    // and then we can later just compare the sets to see which ones we have access to.
                    foreach (STCGadget g in ns._tempset) 
                    {
                        if (g.Installed == STCGadget.InstalledStatus.NotInstalled)
                        {
                            if (os_isNetworkingSupported || g.GuestSupported)
                            {
                                ns._set.Add(g);
                                g.Installed = STCGadget.InstalledStatus.InstalledLocallyAndRemotely;
                            }
                        }
                        else if (g.Installed == STCGadget.InstalledStatus.InstalledLocallyNoManifest)
                        {
                            if (os_isNetworkingSupported || g.GuestSupported)
                            {
                                ns._set.Add(g);
                                g.Installed = STCGadget.InstalledStatus.InstalledLocallyNoManifestAndRemotely;
                            }
                        }
                    }
                }
            } 
            catch (Exception e) 
            {
                // Any failure while reading or filtering is rethrown with the original as the
                // inner exception; the guest-role query above sits outside the try and is not
                // wrapped.
                throw new Exception("error parsing discovery XML", e);
            }
        
            // Without a User element the whole parse yields null, even when a Session element was
            // read.
            if (ns.user == null) 
            {
                return null;
            }

            return ns;
        }

        public override string ToString()
        {
            return guid.ToString();
        }

        /// <summary>
        /// This examines the installed status of the given gadget for the
        /// remote user.
        /// </summary>
        /// <param name="gadgetGuid">The Guid of the gadget.</param>
        /// <param name="version">The version of the gadget (currently not checked).</param>
        /// <returns>true if the gadget is installed for the remote user already.</returns>
        public bool ContainsGadget(Guid gadgetGuid, int version)
        {
            // The version argument is not used. The result is true only when a gadget with a
            // matching Guid has one of the two statuses that include "AndRemotely".
            bool retVal = false;

            foreach (STCGadget g in _set)
            {
                if (g.Guid == gadgetGuid)
                {
                    if(g.Installed == STCGadget.InstalledStatus.InstalledLocallyAndRemotely ||
                        g.Installed == STCGadget.InstalledStatus.InstalledLocallyNoManifestAndRemotely)
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Any non-empty IdentityIssuer counts as registered; null or "" gives false.
        /// </summary>
        public bool IsRegistered()
        {
            bool retVal = false;

            if (IdentityIssuer != null && 0 < IdentityIssuer.Length)
                retVal = true;

            return retVal;
        }

        /// <summary>
        /// Matches CompareTo, which also uses only the Guid.
        /// </summary>
        public override int GetHashCode()
        {
            return guid.GetHashCode();
        }

        /// <summary>
        /// Accepts another session or a boxed Guid; null or any other type throws
        /// ArgumentException, because neither type check matches.
        /// </summary>
        public int CompareTo(object o)
        {
            if (o is STCSession)
                return guid.CompareTo(((STCSession)o).guid);

            if (o is Guid)
                return guid.CompareTo(o);

            throw new ArgumentException("Argument must be of type STCSession or Guid");
        }

        /// <summary>
        /// Reads the Guids of the locally installed gadgets out of the registry
        /// without further checks. Without the key the list is empty.
        /// </summary>
        private static List<Guid> GetLocalGadgetGuids()
        {
            List<Guid> guids = new List<Guid>();
            // Opened read-only; when the key is absent the method returns an empty list.
            Microsoft.Win32.RegistryKey gadgets_key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Intel\STC\Gadgets",false);
            if( gadgets_key != null )
            {
                String[] subkeynames = gadgets_key.GetSubKeyNames();
                // The names have already been copied into the array, so the key can be closed
                // before they are parsed.
                gadgets_key.Close();
                
                foreach( string s in subkeynames )
                {
                    try
                    {
                        // Subkey names that do not parse as a Guid are skipped through the
                        // FormatException catch.
                        Guid g = new Guid(s);
                        guids.Add(g);
                    }
                    catch( FormatException ) { }
                }
            }
            return guids;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Runs the handlers on the calling thread and does nothing when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null) 
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        #endregion
    }
}
