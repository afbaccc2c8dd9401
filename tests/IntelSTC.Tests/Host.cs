/*
 * Gives every test class the same environment. Host points the service at a per-process temporary
 * folder and a user name through environment variables, and registers STCServ.StandIn. It also
 * offers waits capped at 20 seconds and can run the STCChat program as a peer process on the same
 * folder. InstalledGadget writes a gadget's registry key and files to machine-wide locations, and
 * on Dispose removes them along with any parent key or folder left empty. Parallel test runs are
 * turned off, so tests sharing the folder, the registry and the registration never overlap.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IntelSTC.Tests
{
    /// <summary>
    /// Does the host's part, as the example does: the stand-in service, in a folder of this run.
    /// </summary>
    internal static class Host
    {
        public const string UserName = "tester";
        /// <summary>
        /// The process id in the name keeps separate test runs on one machine in separate folders.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "stc-tests-" + Process.GetCurrentProcess().Id);

        static Host()
        {
            // The variables are set before Register is called. StartExample passes the same folder
            // to each peer process.
            Environment.SetEnvironmentVariable("STCSERV_FOLDER", Folder);
            Environment.SetEnvironmentVariable("STCSERV_USERNAME", UserName);
            STCServ.StandIn.Register();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Makes sure the stand-in is registered before a test reaches the API.
        /// </summary>
        public static void Start()
        {
        }

        public static Guid LocalSession
        {
            get { return STCServ.StandIn.LocalSession; }
        }

        public static T Await<T>(TaskCompletionSource<T> source)
        {
            // On timeout the assertion fails. If the source was faulted, Result rethrows its
            // exception wrapped in an AggregateException.
            Assert.True(source.Task.Wait(TimeSpan.FromSeconds(20)), "timed out");
            return source.Task.Result;
        }

        /// <summary>
        /// Starts the example as a peer process with the stand-in's folder and the given user.
        /// </summary>
        public static Process StartExample(string arguments, string userName)
        {
            // Stdin, stdout and stderr are redirected so the test can read the peer's output and
            // drive its input.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(STCChat.Program).Assembly.Location + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["STCSERV_FOLDER"] = Folder;
            start.EnvironmentVariables["STCSERV_USERNAME"] = userName;
            return Process.Start(start);
        }

        /// <summary>
        /// Reads the peer's output until a line that starts with the prefix.
        /// </summary>
        public static string ReadUntil(Process process, string prefix)
        {
            // Reading runs on a task so a peer that stops writing is bounded by the 20-second
            // wait. Lines before the match are discarded.
            Task<string> read = Task.Run(() =>
            {
                string line;
                // The loop stops at the first matching line or at end of output. At end of output
                // the line is null and the NotNull assertion fails.
                while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith(prefix))
                {
                }
                return line;
            });
            Assert.True(read.Wait(TimeSpan.FromSeconds(20)), "no line starting " + prefix);
            Assert.NotNull(read.Result);
            return read.Result;
        }
    }

    /// <summary>
    /// A gadget installed on this machine: its registry key and its files in the shared
    /// application data folder, removed again with whatever parents were made for them.
    /// </summary>
    internal sealed class InstalledGadget : IDisposable
    {
        private const string KeyPath = @"Software\Intel\STC\Gadgets";
        private static readonly string FolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Intel", "STC", "Gadgets");
        private readonly Guid guid;

        public InstalledGadget(Guid guid, string gadgetPath = null, string serverParams = null, string xml = null, string manifest = null, byte[] icon = null)
        {
            this.guid = guid;
            // CreateSubKey makes any missing parents and opens the key if it already exists.
            // Values are written only for the arguments given.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath + "\\" + guid.ToString("B")))
            {
                if (gadgetPath != null)
                    key.SetValue("gadgetPath", gadgetPath);
                if (serverParams != null)
                    key.SetValue("serverParams", serverParams);
            }
            Directory.CreateDirectory(FolderPath);
            if (xml != null)
                File.WriteAllText(FilePath(".xml"), xml);
            if (manifest != null)
                File.WriteAllText(FilePath(".manifest.xml"), manifest);
            if (icon != null)
                File.WriteAllBytes(FilePath(".png"), icon);
        }

        private string FilePath(string extension)
        {
            return Path.Combine(FolderPath, guid.ToString("B") + extension);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(KeyPath + "\\" + guid.ToString("B"));
            // Walks upward from Gadgets through STC and Intel to Software, deleting each key that
            // has neither subkeys nor values. It stops at the first key still in use. For example,
            // if STC holds only Gadgets and Intel holds only STC, both go, and the walk stops at
            // Software if Software has other keys.
            for (string key = KeyPath; key != null; key = key.Contains("\\") ? key.Substring(0, key.LastIndexOf('\\')) : null)
            {
                using (RegistryKey opened = Registry.LocalMachine.OpenSubKey(key))
                {
                    if (opened.SubKeyCount > 0 || opened.ValueCount > 0)
                        break;
                }
                Registry.LocalMachine.DeleteSubKey(key);
            }
            foreach (string extension in new[] { ".xml", ".manifest.xml", ".png" })
                File.Delete(FilePath(extension));
            // Climbs from the Gadgets folder, deleting each empty folder, and stops at the first
            // folder that has entries or is named share.
            for (DirectoryInfo folder = new DirectoryInfo(FolderPath); folder.Name != "share" && folder.GetFileSystemInfos().Length == 0; folder = folder.Parent)
                folder.Delete();
        }
    }
}
