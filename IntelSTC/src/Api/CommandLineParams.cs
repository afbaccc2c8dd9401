/*
 * Reads the process's command-line arguments to find a session GUID and a client flag, and derives
 * from them the role the application plays. A GUID after --sessionguid creates the session, which
 * makes the instance a server. --stc_client marks a client, and the client check wins when both
 * are present. DetermineRole can take an existing instance or build a fresh one from the current
 * process arguments.
 */
using System;

namespace Intel.STC.Api
{
    public sealed class CommandLineParams
    {
        /// <summary>
        /// Set only by the constructor when --sessionguid is parsed; stays null otherwise.
        /// </summary>
        private readonly STCSession _session;
        // the parameters on the command line contain the GUIDs for the momemnt we started
        public bool IsClient { get; set; }

        public STCSession Session
        {
            get { return _session; }
        }

        public Guid SessionGuid
        {
            get {
                if (Session != null)
                    return Session.Guid;
                else
                    return Guid.Empty;
            }
        }

        public void Release() { }

        // This is where all the command line param parsing will happen.
        public CommandLineParams()
        {
            var args = System.Environment.GetCommandLineArgs();
            IsClient = false;
            
            // Starts at 1 because element 0 of GetCommandLineArgs is the program name. Option
            // names are matched case-insensitively through ToLower, and a repeated --sessionguid
            // replaces the earlier session. --stc_debug_ignore ends parsing, so no option after it
            // is read.
            for(int i = 1; i < args.Length; i++)
                if (args[i].ToLower().CompareTo("--sessionguid") == 0)
                {
                    // Consumes the next argument as the GUID; the Guid constructor throws
                    // FormatException if it is not a valid GUID string.
                    if ((++i) < args.Length)
                    {                        
                        Guid g = new Guid(args[i]);
                        _session = new STCSession(g);
                    }
                    else
                        throw new Exception("--sessionguid must be followed by guid");
                }
                else if (args[i].ToLower().CompareTo("--stc_debug_ignore") == 0)
                    return;
                else if (args[i].ToLower().CompareTo("--stc_client") == 0)
                    IsClient = true;
        }

        /// <summary>
        /// Any instance that received a session GUID counts as a server.
        /// </summary>
        public bool IsServer { get { return !(Session == null); } }

        public static STCAppRole DetermineRole(CommandLineParams clp)
        {
            if (clp.IsClient) return STCAppRole.CLIENT;
            else if (clp.IsServer) return STCAppRole.SERVER;
            else return STCAppRole.UNKNOWN;
        }

        public STCAppRole Role()
        {
            return DetermineRole(this);
        }

        public static STCAppRole DetermineRole()
        {
            var clp = new CommandLineParams();
            return DetermineRole(clp);
        }
    }
}
