/*
 * STCServ: a plain stand-in of the local STC service, so that the project runs under Mono on Linux.
 * It is not the service. The host calls StandIn.Register(); from then on every coclass that the
 * API creates through STCServLib gets an object of this library (through stubs/ole32). The
 * stand-ins of this machine share a folder (STCSERV_FOLDER, default $TMPDIR/STCServ) where each
 * process publishes its session record, and invitations travel between processes over loopback.
 * Only the members that the API calls do work; the rest throw NotImplementedException. Cloud
 * sign-in is not rebuilt: every authorization request is answered StcUserAuthenticationRequired.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using STCServLib;

namespace STCServ
{
    public static class StandIn
    {
        private delegate int ClassFactory(ref Guid clsid, out IntPtr ppv);

        [DllImport("ole32.dll")]
        private static extern void SetClassFactory(ClassFactory factory);

        // Kept in a field: native code holds the pointer made from it.
        private static ClassFactory factory;
        private static TcpListener listener;
        private static int lastHandle;

        /// <summary>
        /// The folder this machine's stand-ins share: STCSERV_FOLDER, else STCServ in the temp folder.
        /// </summary>
        private static string Folder { get; set; }

        /// <summary>
        /// The session this process published.
        /// </summary>
        public static Guid LocalSession { get; private set; }

        /// <summary>
        /// Publishes this process's session and makes COM creation reach the stand-in. The user's
        /// name is STCSERV_USERNAME, else the login name. Calling it again does nothing.
        /// </summary>
        public static void Register()
        {
            lock (typeof(StandIn))
            {
                if (listener != null)
                    return;
                listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                new Thread(Listen) { IsBackground = true, Name = "STCServ invitations" }.Start();

                Folder = Environment.GetEnvironmentVariable("STCSERV_FOLDER") ?? Path.Combine(Path.GetTempPath(), "STCServ");
                string userName = Environment.GetEnvironmentVariable("STCSERV_USERNAME") ?? Environment.UserName;
                LocalSession = Guid.NewGuid();
                XElement record = new XElement("Session",
                    new XAttribute("GUID", LocalSession),
                    new XAttribute("Device", NameGuid("device:" + Environment.MachineName)),
                    new XAttribute("UserName", userName),
                    new XAttribute("Status", "Available"),
                    new XAttribute("Port", ((IPEndPoint)listener.LocalEndpoint).Port),
                    new XAttribute("Pid", Process.GetCurrentProcess().Id),
                    new XElement("User", new XAttribute("GUID", NameGuid("user:" + userName)), new XAttribute("Name", userName)));
                Directory.CreateDirectory(Folder);
                string path = RecordPath(LocalSession);
                File.WriteAllText(path + ".tmp", record.ToString());
                File.Move(path + ".tmp", path);
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(path);

                factory = Create;
                SetClassFactory(factory);
            }
        }

        private static int Create(ref Guid clsid, out IntPtr ppv)
        {
            object created = null;
            if (clsid == typeof(STCSessionsClass).GUID)
                created = new Sessions();
            else if (clsid == typeof(STCServiceClass).GUID)
                created = new Service();
            else if (clsid == typeof(STCInviteClass).GUID)
                created = new Invite();
            else if (clsid == typeof(STCGadgetClass).GUID)
                created = new Gadget();
            else if (clsid == typeof(STCRegistrarClass).GUID)
                created = new Registrar();

            if (created == null)
            {
                ppv = IntPtr.Zero;
                return unchecked((int)0x80040154); // REGDB_E_CLASSNOTREG
            }
            ppv = Marshal.GetIUnknownForObject(created);
            return 0;
        }

        private static void Listen()
        {
            while (true)
            {
                Socket socket = listener.AcceptSocket();
                new Thread(() => Gadget.Receive(socket)) { IsBackground = true }.Start();
            }
        }

        internal static uint NextHandle()
        {
            return (uint)Interlocked.Increment(ref lastHandle);
        }

        /// <summary>
        /// Raises an event on a pool thread, as the service would. What a handler throws stays on
        /// this side, as it would at a COM boundary.
        /// </summary>
        internal static void Raise(Action raise)
        {
            ThreadPool.QueueUserWorkItem(state => Call(raise));
        }

        internal static void Call(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("STCServ: an event handler threw " + e);
            }
        }

        private static Guid NameGuid(string name)
        {
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
        }

        private static string RecordPath(Guid session)
        {
            return Path.Combine(Folder, session + ".xml");
        }

        /// <summary>
        /// The published record of a session, or null when none is published or its process ended.
        /// </summary>
        internal static XElement Record(string sessionGuid)
        {
            Guid session;
            if (!Guid.TryParse(sessionGuid, out session))
                return null;
            return Load(RecordPath(session));
        }

        internal static IEnumerable<XElement> Records()
        {
            return Directory.GetFiles(Folder, "*.xml").Select(Load).Where(record => record != null).ToList();
        }

        private static XElement Load(string path)
        {
            XElement record;
            try
            {
                record = XElement.Load(path);
            }
            catch (IOException)
            {
                return null;
            }
            XAttribute pid = record.Attribute("Pid");
            if (pid != null)
            {
                // Disposed at once: Mono answers later lookups of a pid whose Process is still
                // open from that Process, even after the process has ended.
                try
                {
                    using (Process process = Process.GetProcessById((int)pid))
                        if (process.HasExited)
                            return null;
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
            return record;
        }

        internal static void WriteLine(Socket socket, string line)
        {
            socket.Send(Encoding.ASCII.GetBytes(line + "\n"));
        }

        /// <summary>
        /// Reads one line byte by byte, so nothing after it is taken from the socket. Null when the
        /// peer closed first.
        /// </summary>
        internal static string ReadLine(Socket socket)
        {
            StringBuilder line = new StringBuilder();
            byte[] b = new byte[1];
            while (socket.Receive(b) == 1)
            {
                if (b[0] == '\n')
                    return line.ToString();
                line.Append((char)b[0]);
            }
            return null;
        }
    }
}
