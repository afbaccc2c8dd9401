/*
 * Describes installed sharing gadgets and launches them. Each STCGadget is built from a GUID and
 * version: it reads the launch command and argument templates from a machine-wide registry key,
 * loads a PNG icon and a localized XML description from the shared Gadgets folder, and works out
 * its install status. Remote manifests come through one static COM registrar shared by every
 * instance; Start creates it, Stop releases it, and ParseManifest merges the XML it returns.
 * Launch turns the stored command line and a session into a process; only app-transfer launches
 * are watched, and their exit is reported through ProcessDoneEvent. Equality compares most
 * descriptive fields plus icon bytes, and CompareSets applies it to whole sets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Xml;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace Intel.STC.Api
{
    /// <summary>
    /// Observable so that bound views see gadgets being added and removed; CompareSets compares two
    /// of these by gadget value, not by reference.
    /// </summary>
    public class STCGadgetSet : ObservableCollection<STCGadget>    
    {
    }

    public class STCGadget : INotifyPropertyChanged
    {
        #region Private Data Members

        /// <summary>
        /// Launches of this gadget are the only ones tracked until they exit, and it counts as
        /// installed locally even without a manifest file.
        /// </summary>
        private static Guid APPXFERGUID = new Guid("{51D6A3EA-C650-42C6-B4D7-9105A0C71151}");

        /// <summary>
        /// Like APPXFERGUID, this gadget counts as InstalledLocally in the constructor when it has
        /// no manifest file.
        /// </summary>
        static public Guid CHATGUID = new Guid("{D8D00710-ED33-4666-85A5-2D089E6D69F5}");
        static public Guid FILEDROPGUID = new Guid("{6952297D-3617-4C6B-81D9-C89BC5E73ED1}");

        /// <summary>
        /// Builds the registry key path and every file name, always in the braced "B" format.
        /// </summary>
        private Guid _guid = Guid.Empty;
        private int _dwVersion;
        private byte[] _icon;
        private string _name = "";
        private string _description = "";
        /// <summary>
        /// Default category. LoadXML replaces it from Category, from the third child of a matching
        /// Strings element, or from the English fallback.
        /// </summary>
        private string _type = "Others";
        /// <summary>
        /// Default of 2 until the XML Players element or a manifest maxusers attribute sets it.
        /// </summary>
        private int _players = 2;
        /// <summary>
        /// Raw command line from the registry gadgetPath value, possibly quoted and followed by
        /// arguments; an empty value makes Launch do nothing.
        /// </summary>
        private String _filename = "";
        /// <summary>
        /// Template used when launching into a session: %1 becomes the session GUID and %2 the
        /// escaped user name.
        /// </summary>
        private String _serverArgs = "";
        /// <summary>
        /// Arguments used instead of _serverArgs when Launch gets no session at all.
        /// </summary>
        private String _STCLaunchArgs = "";
        /// <summary>
        /// Set once localized strings load in LoadXML or a manifest parses successfully.
        /// </summary>
        private bool _bAvailable;
        private bool _bLaunching;
        /// <summary>
        /// Set true by a successful LoadXML; a manifest's installed attribute can later change it
        /// either way.
        /// </summary>
        private bool _bInstalled;
        /// <summary>
        /// Stays true unless a GuestSupport element in the local XML has Supported exactly "false".
        /// </summary>
        private bool _bGuestSupported = true;
        /// <summary>
        /// Stays NotInstalled when the registry key or the local XML fails to load.
        /// </summary>
        private InstalledStatus _Installed = InstalledStatus.NotInstalled;
        /// <summary>
        /// One registrar shared by all gadgets: null until Start and null again after Stop, and the
        /// GetManifestBy methods return false while it is null.
        /// </summary>
        private static STCServLib.STCRegistrar _qr = null;

        /// <summary>
        /// Raised only for app-transfer launches, from the Process Exited callback, so handlers may
        /// run off the UI thread.
        /// </summary>
        public event ProcessDoneEventHandler ProcessDoneEvent;

        #endregion

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Guid
        {
            get { return _guid; }
            set
            {
                // Each setter raises PropertyChanged only on a real change; Icon compares array
                // references, so a new array with equal bytes still notifies.
                if (value != _guid)
                {
                    _guid = value;
                    NotifyPropertyChanged("Guid");
                }
            }
        }

        public int Version
        {
            get { return _dwVersion; }
            set
            {
                if (value != _dwVersion)
                {
                    _dwVersion = value;
                    NotifyPropertyChanged("Version");
                }
            }
        }

        public byte[] Icon
        {
            get { return _icon; }
            set
            {
                if (value != _icon)
                {
                    _icon = value;
                    NotifyPropertyChanged("Icon");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public string GadgetType
        {
            get { return _type; }
            set
            {
                if (value != _type)
                {
                    _type = value;
                    NotifyPropertyChanged("GadgetType");
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (value != _description)
                {
                    _description = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }

        public int Players
        {
            get { return _players; }
            set
            {
                if (value != _players)
                {
                    _players = value;
                    NotifyPropertyChanged("Players");
                }
            }
        }

        public bool IsAvailable
        {
            get { return _bAvailable; }
            set
            {
                if (value != _bAvailable)
                {
                    _bAvailable = value;
                    NotifyPropertyChanged("IsAvailable");
                }
            }
        }

        public bool IsLaunching
        {
            get { return _bLaunching; }
            set
            {
                if (value != _bLaunching)
                {
                    _bLaunching = value;
                    NotifyPropertyChanged("IsLaunching");
                }
            }
        }

        /// <summary>
        /// Read-only; only LoadXML changes it.
        /// </summary>
        public bool GuestSupported
        {
            get { return _bGuestSupported; }
        }

        /// <summary>
        /// Read-only; written directly by the constructor and ParseManifest, so changes to it raise
        /// no notification.
        /// </summary>
        public bool bInstalled
        {
            get { return _bInstalled; }
        }

        public InstalledStatus Installed
        {
            get { return _Installed; }
            set
            {
                if (value != _Installed)
                {
                    _Installed = value;
                    NotifyPropertyChanged("Installed");
                }
            }
        }

	    /// <summary>
	    /// Created on first access through Assets.
	    /// </summary>
	    private List<Asset> _assets= null;

        /// <summary>
        /// Never returns null. ParseManifest only appends to it, nothing in this class clears it,
        /// and GetAsset returns the first entry with a matching name.
        /// </summary>
        public List<Asset> Assets
        {
		get
		{
			if (_assets == null)
			{
				_assets = new List<Asset>();
			}
			return _assets;
		}
	}

        /// <summary>
        /// Loaders write backing fields directly and raise nothing. LoadIcon goes through the Icon
        /// setter, but during construction no handler is attached yet.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: without the registry key nothing else loads, so the gadget keeps its
        /// defaults (NotInstalled, no icon, not available). The icon loads before the XML, and
        /// install status is decided only when the XML loads.
        /// </summary>
        public STCGadget(Guid guid, int dwVersion)
        {
            _guid = guid;
            _dwVersion = dwVersion;

            if (LoadRegistry())
            {
                LoadIcon();

                if (LoadXML())
                {
                    _bInstalled = true;

                    // if there's a manifest on disk, then it is installed, otherwise, only gadget is present.
                    bool fileExists = File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Intel\\STC\\Gadgets\\" + guid.ToString("B") + ".manifest.xml");

                    // Path built like BuildName with a ".manifest.xml" extension.
                    if (fileExists)
                    {
                        _Installed = STCGadget.InstalledStatus.InstalledLocally;
                    }
                    else if (guid == APPXFERGUID || guid == CHATGUID || guid == FILEDROPGUID)
                    {
                        _Installed = STCGadget.InstalledStatus.InstalledLocally;
                    }
                    else
                    {
                        // Registry entry and description present but no manifest on disk.
                        _Installed = STCGadget.InstalledStatus.InstalledLocallyNoManifest;
                    }
                }
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Reads ExitCode before disposing, because the exit data can't be read after Dispose. The
        /// process is disposed even when no handler is attached. Launch attaches this handler only
        /// to InviteProcess instances.
        /// </summary>
        void _process_Exited(object sender, EventArgs e)
        {
            if (ProcessDoneEvent != null && sender != null && sender is InviteProcess)
            {
                InviteProcess process = sender as InviteProcess;

                ProcessDoneEvent(sender, new ProcessDoneEventArgs(this,
                    process.originalInviteGadgetGuid,
                    process.originalInviteSession,
                    process.ExitCode));
            }
            (sender as System.Diagnostics.Process).Dispose();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Success means only that the key exists; each of the three values is optional and keeps
        /// its default when absent.
        /// </summary>
        private bool LoadRegistry()
        {
            bool bSucceed = false;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Intel\STC\Gadgets\" + _guid.ToString("B"));
            if (key != null)
            {
                object val = key.GetValue("gadgetPath");
                if (val != null)
                    _filename = val as string;

                val = key.GetValue("serverParams");
                if (val != null)
                    _serverArgs = val as string;

                val = key.GetValue("STCLaunchParams");
                if (val != null)
                    _STCLaunchArgs = val as string;
                bSucceed = true;
            }
            return bSucceed;
        }
        
       /// <summary>
       /// Picks the Strings block for the user's language and falls back to English. For example,
       /// with UI culture zh-TW the tags are "zh" and "zh-HanT", and the first Strings element
       /// whose Locale matches either one (case-insensitively) wins. Any exception is swallowed and
       /// the method returns false, but fields already assigned before the throw keep their new
       /// values.
       /// </summary>
       private bool LoadXML()
        {
            bool loadSuccess = false;

            string xmlFilePath = BuildName(_guid, ".xml");
            FileInfo fileInfo = new FileInfo(xmlFilePath);
            if (fileInfo.Exists == false)
            {
                // failure.
                return loadSuccess;
            }

            try
            {
                // get user's language.
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentUICulture;
                // Two-letter code, e.g. "de" for de-DE; GetFullLanguageName supplies the longer
                // form.
                string ietfLanguageTag = currentCulture.TwoLetterISOLanguageName;

                string ietfLanguageFullTag = GetFullLanguageName();

                // now parse XML, looking for user's language.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlFilePath);

                XmlNodeList nodeList = null;
                // Convert.ToInt16 turns "4" into 4; non-numeric text throws, the catch below takes
                // it, and LoadXML returns false.
                nodeList = xmlDoc.SelectNodes("/Gadget/Players");
                if (nodeList != null && nodeList.Count > 0)
                    _players = Convert.ToInt16(nodeList.Item(0).InnerText);

                nodeList = xmlDoc.SelectNodes("/Gadget/Category");
                if (nodeList != null && nodeList.Count > 0)
                    _type = nodeList.Item(0).InnerText;

                nodeList = xmlDoc.SelectNodes("/Gadget/GuestSupport");
                if (nodeList != null && nodeList.Count > 0)
                {
                    foreach (XmlNode node in nodeList)
                    {
                        // The first GuestSupport element whose Supported is "false" clears the
                        // flag and ends the scan; the comparison is case-sensitive.
                        if (node.Attributes != null && node.Attributes.GetNamedItem("Supported").Value == "false")
                        {
                            _bGuestSupported = false;
                            break;
                        }
                    }
                }

                String strEN_name = "";
                String strEN_description = "";
                String strEN_category = "";
                // Child 0 is the name, child 1 the description, and an optional child 2 the
                // category. English values are remembered in case no block matches the user's
                // language.
                nodeList = xmlDoc.SelectNodes("/Gadget/Strings");
                    foreach (XmlNode node in nodeList)
                    {
                        if (node.Attributes != null)
                        {
                            if (node.Attributes.GetNamedItem("Locale").Value.ToLower() == "en")
                            {
                                strEN_name = node.ChildNodes.Item(0).InnerText;
                                strEN_description = node.ChildNodes.Item(1).InnerText;
                                if (2 < node.ChildNodes.Count)
                                    strEN_category = node.ChildNodes.Item(2).InnerText;
                            }

                            // When the user's language is English, the "en" block matches here too
                            // and is used directly.
                            if (node.Attributes.GetNamedItem("Locale").Value.ToLower() == ietfLanguageTag.ToLower()
                                || node.Attributes.GetNamedItem("Locale").Value.ToLower() == ietfLanguageFullTag.ToLower() )
                            {
                                _name = node.ChildNodes.Item(0).InnerText;
                                _description = node.ChildNodes.Item(1).InnerText;
                                if (2 < node.ChildNodes.Count)
                                    _type = node.ChildNodes.Item(2).InnerText;

                                _bAvailable = true;
                                loadSuccess = true;
                                break;
                            }
                        }
                    }

                    // Fallback only when no locale matched. If the English block has no third
                    // child, _type becomes "" and overwrites any Category value read above.
                    if( !_bAvailable && 0 < strEN_name.Length )
                    {
                        _name = strEN_name;
                        _description = strEN_description;
                        _type = strEN_category;

                        _bAvailable = true;
                        loadSuccess = true;
                    }
            }
            catch
            {
            }

            return loadSuccess;
        }

        /// <summary>
        /// Returns CommonApplicationData plus the Gadgets folder plus the braced GUID and ext, e.g.
        /// "{…}.png"; LoadXML, LoadIcon and, in effect, the constructor's manifest check all depend
        /// on this layout.
        /// </summary>
        private static string BuildName(Guid guid, string ext)
        {
            string name = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            name += @"\Intel\STC\Gadgets\";
            name += guid.ToString("B") + ext;

            return name;
        }

        /// <summary>
        /// Tries the gadget's own PNG, then the shared PNG named after Guid.Empty; if neither
        /// exists, Icon stays null.
        /// </summary>
        private void LoadIcon()
        {
            byte[] buffer;
            if (LoadAvatarFromFile(BuildName(_guid, ".png"), out buffer))
            {
                Icon = buffer;
            }
            else
                // load STC's icon
                if (LoadAvatarFromFile(BuildName(Guid.Empty, ".png"), out buffer))
                {
                    Icon = buffer;
                }
        }

        /// <summary>
        /// Returns false only when the file is missing; read errors propagate up to the
        /// constructor. The buffer is sized from FileInfo.Length and filled with a single Read
        /// call.
        /// </summary>
        private static bool LoadAvatarFromFile(string filename, out byte[] buffer)
        {
            bool found = false;

            // init to null
            buffer = null;

            // get file info
            FileInfo fileInfo = new FileInfo(filename);
            if (fileInfo.Exists)
            {
                FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                byte[] b = new byte[fileInfo.Length];
                fileStream.Read(b, 0, (int)(fileInfo.Length));
                fileStream.Close();
                buffer = b;
                found = true;
            }

            return found;
        }

       
        /// <summary>
        /// Carries the invite context across to the Exited handler; Launch sets the GUID and
        /// session before starting it.
        /// </summary>
        class InviteProcess : Process
        {
            public STCGadget originalInviteGadget { get; set; }
            public Guid originalInviteGadgetGuid{ get; set; }
            public STCSession originalInviteSession {get; set;}
        }
        public class ProcessDoneEventArgs : EventArgs
        {
            public Guid invitedGadget { get; set; }
            public STCGadget gadget { get; set; }
            public STCSession session { get; set; }
            public int errorCode { get; set; }

            /// <summary>
            /// errorCode carries the exit code of the launched process.
            /// </summary>
            public ProcessDoneEventArgs(STCGadget _gadget, Guid _invitedgadget, STCSession _session, Int32 _errorcode)
            {
                invitedGadget = _invitedgadget;
                gadget = _gadget;
                session = _session;
                errorCode = _errorcode;
            }
        }

        public delegate void ProcessDoneEventHandler(object sender, ProcessDoneEventArgs e);

        #endregion

        #region Public Methods

        /// <summary>
        /// Must run before the GetManifestBy methods can return anything; later calls reuse the
        /// existing registrar.
        /// </summary>
        public static void Start()
        {
            if (_qr == null)
            {
               _qr = new STCServLib.STCRegistrarClass();
            }
        }
        
        /// <summary>
        /// Releases the COM reference and clears the field, so a later Start creates a fresh
        /// registrar.
        /// </summary>
        public static void Stop()
        {
            if (_qr != null)
            {
                Marshal.ReleaseComObject(_qr);
                _qr = null;
            }
        }



        /// <summary>
        /// May return null when Start has not been called or Stop has run.
        /// </summary>
        private static STCServLib.STCRegistrar GetSTCRegistrar()
        {
            return _qr;
        }

        // given a STC file name, split it into path and argument names.  Handles paths with embedded spaces.
        public static void SplitFilename(string filename, out string pathname, out string argnames)
        {
            // filename must not be null. Example: "C:\My Apps\g.exe" /a (with the quotes) gives
            // pathname C:\My Apps\g.exe and argnames " /a". Unquoted C:\g.exe -x gives C:\g.exe
            // and " -x". The leading space is kept in argnames.
            StringBuilder pathnameSb = new StringBuilder();
            filename = filename.Trim(); // Trim to eliminate the leading white space.
            // disentangle pathname and arguments.
            {
                Boolean quote = false;
                foreach (Char c in filename)
                {
                    // Only a space outside quotes ends the path; the quote characters themselves
                    // are copied and stripped afterwards.
                    if (c == ' ' && !quote) break;
                    if (c == '\"') quote = !quote;
                    pathnameSb.Append(c);
                } // foreach char
                pathname = pathnameSb.ToString().Trim(new char[] { '\"' });
                // Get the arguments based on the parsed filename
                argnames = filename.Replace(pathnameSb.ToString(), "");
            }
        } // splitFilename


        // extraParams are currently used for sending multiple filenames to the filedrop
        public void Launch(STCSession qs, string extraParams)
        {
            // No registry path means nothing can be launched.
            if (_filename.Length == 0)
            {
                return;
            }
            string pathname;
            string argnames;
            // disentangle pathname and arguments.
            SplitFilename(_filename, out pathname, out argnames);

            // If the executable is missing, the method returns without starting anything or
            // raising an error.
            if (File.Exists(pathname))
            {
                string parameters = "";
                // Session launch. For example, the template /s %1 /u "%2" becomes /s
                // {session-guid} /u "bob".
                if (qs != null && qs.Guid != Guid.Empty)
                {
                    parameters = _serverArgs;
                    parameters = parameters.Replace("%1", (qs.Guid.ToString("B")));
                    // Backslashes before a quote, and trailing ones that a closing quote placed
                    // after %2 in the template follows, are doubled, and each quote becomes \", so
                    // the name stays one quoted argument. The session's user name is not changed.
                    string userName = Regex.Replace(qs.User.Name, @"(\\*)""", @"$1$1\""");
                    // For example, a"b becomes a\"b, and x\ becomes x\\ so that the template's
                    // closing quote after %2 stays a real quote.
                    userName = Regex.Replace(userName, @"(\\+)$", "$1$1");
                    parameters = parameters.Replace("%2", userName);
                    // Separates the template part from argnames and extraParams.
                    parameters += " ";
                }
                else if (qs == null && _STCLaunchArgs != null)
                {
                    parameters = _STCLaunchArgs;
                    parameters += " ";
                }

                // argnames usually starts with a space from SplitFilename; extraParams is appended
                // with no space added.
                parameters += argnames;
                if (extraParams != null)
                    parameters += extraParams;
               
                ProcessStartInfo processToStart = new ProcessStartInfo(pathname, parameters);

               
                // With shell execute off, pathname must be an executable that is started directly,
                // not a document opened through a file association.
                processToStart.UseShellExecute = false;

                // force working dir to be the gadget's dir, not the user's working dir.
                try
                {
                    // GetDirectoryName throws on invalid path characters; the catch leaves
                    // WorkingDirectory empty, and the child then starts in this process's current
                    // directory.
                    processToStart.WorkingDirectory = System.IO.Path.GetDirectoryName(pathname);
                }
                catch (Exception)
                {
                }

                // if invite is for APPXFER then make sure original gadget is part of contructor.
                if (Guid == APPXFERGUID)
                {
                    // args should be something like /nossn {guid} /personIndex:5 /showProgress
                    String guid = extraParams.Substring(extraParams.IndexOf('{') + 1, extraParams.IndexOf('}') - extraParams.IndexOf('{') - 1);
                    Guid invitedGadgetGuid = new System.Guid(guid);
                    InviteProcess process = new InviteProcess();

                    process.originalInviteGadgetGuid =invitedGadgetGuid;
                    process.originalInviteSession=qs;

                    // Must be set before Start, or Exited never fires and the process is never
                    // disposed.
                    process.EnableRaisingEvents = true;
                    process.Exited += new EventHandler(_process_Exited);
                    process.StartInfo = processToStart;
                    // Not disposed here; _process_Exited disposes it once it exits.
                    process.Start();
                }
                else
                {

                    // Other gadgets are started without any exit tracking, so their Process is
                    // let go at once.
                    Process.Start(processToStart).Dispose();
                }
            }

          
        }

        /// <summary>
        /// Merges a remote manifest into this gadget. A missing GUID attribute or a non-numeric
        /// maxusers throws out of this method; the GetManifestBy methods catch it. A manifest
        /// whose GUID is another gadget's fails before anything is merged.
        /// </summary>
        public bool ParseManifest(String manifest)
        {
           
            // Walks start elements in order. Gadget checks the GUID and install flag; application
            // updates properties through their setters, so it notifies; image replaces the icon;
            // each asset is appended. Success needs a non-empty Name and Description and at least
            // one asset, and these may come from the local XML or earlier parses.
            bool _bSucceed = false;

            if (manifest != null && 0 < manifest.Length)
            {
                TextReader textReader = new StringReader(manifest);

                // With no resolver, external entities and DTD references in the manifest are not
                // fetched.
                XmlTextReader reader = new XmlTextReader(textReader) { XmlResolver = null };
                // After ReadBase64 the reader has already moved past the image content, so the
                // next pass inspects the current node without calling Read again.
                bool bDontRead = false;

                while (bDontRead || reader.Read())
                {
                    bDontRead = false;
                    if (reader.IsStartElement())
                    {
                        string element = reader.Name;

                        switch (element)
                        {
                            case "Gadget":
                                {
                                    // The Guid constructor accepts both braced and plain GUID
                                    // text, so either form matches.
                                    Guid guid = new Guid(reader.GetAttribute("GUID"));
                                    if (guid != Guid)
                                    {
                                        _bSucceed = false;
                                        // A manifest of another gadget is not merged at all.
                                        return _bSucceed;
                                    }
                                }

                                // "0" sets _bInstalled false and the status to InstalledRemotely;
                                // any other value sets _bInstalled true and leaves the status
                                // unchanged. No notifications are raised for either field.
                                String strInstalled = reader.GetAttribute("installed");

                                if (strInstalled != null)
                                {
                                    _bInstalled = (strInstalled != "0");

                                    if (strInstalled == "0")
                                        _Installed = STCGadget.InstalledStatus.InstalledRemotely;
                                }

                                break;
                            case "application":
                                {
                                    String strName = reader.GetAttribute("name");
                                    if (strName != null)
                                    {
                                        Name = strName;
                                    }

                                    String strDescription = reader.GetAttribute("description");
                                    if (strDescription != null)
                                    {
                                        Description = strDescription;
                                    }

                                    String strCategory = reader.GetAttribute("category");
                                    if (strCategory != null)
                                    {
                                        GadgetType = strCategory;
                                    }

                                    String strMaxUsers = reader.GetAttribute("maxusers");
                                    if (strMaxUsers != null)
                                    {
                                        Players = Convert.ToInt32(strMaxUsers);
                                    }

                                }
                                break;
                            case "image":
                                {
                                    // The image type is read but not used.
                                    reader.GetAttribute("type");
                                // Only the first 32768 decoded bytes are kept; a larger image is
                                // cut off at that size.
                                byte[] buffer = new byte[32768];
                                int cb = reader.ReadBase64(buffer, 0, buffer.Length);
                                
                                if(0 < cb)
                                {
                                    byte[] icon = new byte[cb];
                                    System.Array.Copy(buffer, icon, cb);
                                Icon = icon;
                                }
                                }
                                bDontRead = true;

                                break;
                            case "asset":
                                {
                                    // Attributes that are missing stay null on the asset; length
                                    // stays text and is never parsed.
                                    Asset asset = new Asset();
                                    {
                                        String strName = reader.GetAttribute("name");
                                        if (strName != null)
                                        {
                                            asset.name = strName;
                                        }
                                    }
                                    {
                                        String strHash = reader.GetAttribute("hash");
                                        if (strHash != null)
                                        {
                                            asset.hash = strHash;
                                        }
                                    }
                                    {
                                        String strUri = reader.GetAttribute("uri");
                                        if (strUri != null)
                                        {
                                            asset.uri = strUri;
                                        }
                                    }
                                    {
                                        String strFile = reader.GetAttribute("file");
                                        if (strFile != null)
                                        {
                                            asset.file = strFile;
                                        }
                                    }
                                    {
                                        String strCB = reader.GetAttribute("length");
                                        if (strCB != null)
                                        {
                                            asset.length = strCB;
                                        }
                                    }
                                    Assets.Add(asset);
                                }
                                break;
                        }
                    }
                }
            }

            if (Name != null && 0 < Name.Length &&
                Description != null && 0 < Description.Length &&
                Assets != null && 0 < Assets.Count)
            {
                _bAvailable = true; // legacy
                _bSucceed = true;
            }

            return _bSucceed;
        }

        /// <summary>
        /// Returns false when the registrar is not started, the manifest is empty, or anything
        /// throws, including the COM call and ParseManifest. Values merged before a throw remain.
        /// The GUIDs are sent in default hyphenated form without braces.
        /// </summary>
        public bool GetManifestByDevice(Guid deviceGuid)
        {
            bool bSucceed = false;

            if (GetSTCRegistrar() != null)
            {
                try
                {
                    String manifest = GetSTCRegistrar().GetRemoteManifestByDevice(deviceGuid.ToString(), _guid.ToString());
                    if (manifest != null && 0 < manifest.Length)
                    {
                        bSucceed = ParseManifest(manifest);
                    }
                }
                catch
                {
                }
            }
            
            return bSucceed;
        }

        /// <summary>
        /// Same flow as GetManifestByDevice, but looks up the manifest by session.
        /// </summary>
        public bool GetManifestBySession(Guid sessionGuid)
        {
            bool bSucceed = false;

            if (GetSTCRegistrar() != null)
            {
                try
                {
                    String manifest = GetSTCRegistrar().GetRemoteManifestBySession(sessionGuid.ToString(), _guid.ToString());
                    if (manifest != null && 0 < manifest.Length)
                    {
                        bSucceed = ParseManifest(manifest);
                    }
                }
                catch
                {
                }
            }

            return bSucceed;
        }


        /// <summary>
        /// Case-insensitive match through ToLower; returns the first match, or null for a null or
        /// empty name or when nothing matches.
        /// </summary>
        public Asset GetAsset(string name)
        {
            Asset asset = null;

            if (name != null && 0 < name.Length)
            {

                foreach (Asset item in Assets)
                {
                    if (item.name != null && item.name.ToLower() == name.ToLower())
                    {
                        asset = item;
                        break;
                    }
                }
            }

            return asset;
        }

        #endregion

        #region Get/Set Functions

        /// <summary>
        /// Plain holder filled from manifest asset attributes; all values stay as text.
        /// </summary>
        public class Asset
        {
            public Asset()
            {
            }
            public string name { get; set; }
            public string hash { get; set; }
            public string file { get; set; }
            public string length { get; set; }
            public string uri { get; set; }
        }

        /// <summary>
        /// This class itself assigns only InstalledLocally, InstalledLocallyNoManifest,
        /// InstalledRemotely and NotInstalled.
        /// </summary>
        public enum InstalledStatus
        {
            InstalledLocally = 0,
            InstalledLocallyNoManifest = 1,
            InstalledRemotely = 2,
            InstalledLocallyAndRemotely = 3,
            InstalledLocallyNoManifestAndRemotely = 4,
            NotInstalledRemotely = 5,
            NotInstalled = 6,
        }

        #endregion

        #region Object Comparetors

        /// <summary>
        /// Value equality through operator ==, so two separately loaded gadgets with identical data
        /// are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is STCGadget) && (this == obj as STCGadget);
        }

        public override int GetHashCode()
        {
            // Equal gadgets have the same GUID, so they hash alike.
            return _guid.GetHashCode();
        }

        /// <summary>
        /// Leaves out install state, guest support, STC launch args and assets, so gadgets that
        /// differ only in those compare equal. Icons are compared by content through
        /// Util.CompareByteArray, and only when every other field already matches.
        /// </summary>
        public static bool operator ==(STCGadget set1, STCGadget set2)
        {
            bool bRes = true;

            // The object casts use reference comparison and avoid calling this operator
            // recursively.
            if ((object)set1 == null && (object)set2 == null)
            {
                bRes = true;
            }
            else if ((object)set1 == null)
            {
                bRes = false;
            }
            else if ((object)set2 == null)
            {
                bRes = false;
            }

            else
            {
                bRes = set1._bAvailable == set2._bAvailable
                    && set1._bLaunching == set2._bLaunching
                    && set1._description == set2._description
                    && set1._dwVersion == set2._dwVersion
                    && set1._filename == set2._filename
                    && set1._guid == set2._guid
                    && set1._name == set2._name
                    && set1._players == set2._players
                    && set1._serverArgs == set2._serverArgs
                    && set1._type == set2._type;

                if (bRes == true)
                {
                    bRes = Util.CompareByteArray(set1._icon, set2._icon);
                }
            }

            return bRes;
        }

        public static bool operator !=(STCGadget set1, STCGadget set2)
        {
            return !(set1 == set2);
        }

        /// <summary>
        /// True when the counts match and every gadget in set1 has an == match in set2. Matches are
        /// not consumed, so {A, A} against {A, B} also returns true.
        /// </summary>
        public static bool CompareSets(STCGadgetSet set1, STCGadgetSet set2)
        {
            if (set1.Count != set2.Count)
                return false;

            foreach (STCGadget gadget in set1)
            {
                bool bFound = set2.Any<STCGadget>(gadget2 => gadget == gadget2);
                if (bFound == false)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Maps Chinese UI cultures to the Locale tags used in gadget XML: zh-CN and zh-SG give
        /// "zh-HanS", other zh cultures such as zh-TW give "zh-HanT", and any other culture returns
        /// its own name, e.g. "fr-FR".
        /// </summary>
        static public string GetFullLanguageName()
        {
            System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentUICulture;

            if ("zh" == currentCulture.TwoLetterISOLanguageName.ToLower())
            {
                string full = currentCulture.Name;

                if ("zh-cn" == full.ToLower() || "zh-sg" == full.ToLower())
                    return "zh-HanS";
                return "zh-HanT";
            }
            return currentCulture.Name;
        }
    } // end of class STCGadget
} // end of namespace Intel.STC.Api
