/*
 * Exercises STCGadget against gadgets that InstalledGadget writes to the machine. The tests cover
 * loading name, description, type, players and icon from the installed XML, and overriding them
 * from a fetched manifest. They also cover launching the registered command with session values
 * filled in, choosing localized strings by UI culture, and the static helpers for manifests,
 * command lines and gadget sets. Each InstalledGadget is disposed to remove its registry key and
 * files again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Intel.STC.Api;
using Xunit;

namespace IntelSTC.Tests
{
    public class GadgetTests
    {
        /// <summary>
        /// Shared with SessionTests. GadgetType is read from the Category inside Strings, not from
        /// the top-level one.
        /// </summary>
        public const string GadgetXml = "<Gadget><Players>4</Players><Category>Games</Category>" +
            "<Strings Locale=\"en\"><Name>Chess</Name><Description>Board game</Description><Category>Board</Category></Strings></Gadget>";

        public GadgetTests()
        {
            Host.Start();
        }

        [Fact]
        public void InstalledGadgetLoadsAndAManifestFetchedBySessionParses()
        {
            Guid guid = Guid.NewGuid();
            string manifest = "<Gadget GUID=\"" + guid + "\" installed=\"1\"><application name=\"Chess Online\" description=\"Play chess\" maxusers=\"2\" />" +
                "<image type=\"png\">BQYH</image><asset name=\"board\" file=\"board.png\" length=\"10\" /></Gadget>";
            // With both the XML and the manifest file present, the gadget counts as
            // InstalledLocally. The language test writes no manifest and gets
            // InstalledLocallyNoManifest.
            using (new InstalledGadget(guid, xml: GadgetXml, manifest: manifest, icon: new byte[] { 1, 2, 3, 4 }))
            {
                STCGadget gadget = new STCGadget(guid, 1);
                Assert.Equal("Chess", gadget.Name);
                Assert.Equal("Board game", gadget.Description);
                Assert.Equal("Board", gadget.GadgetType);
                Assert.Equal(4, gadget.Players);
                Assert.Equal(STCGadget.InstalledStatus.InstalledLocally, gadget.Installed);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, gadget.Icon);

                // The finally makes sure Stop runs even when an assertion inside fails.
                STCGadget.Start();
                try
                {
                    Assert.True(gadget.GetManifestBySession(Host.LocalSession));
                    Assert.False(gadget.GetManifestBySession(Guid.NewGuid()));
                }
                finally
                {
                    STCGadget.Stop();
                }
                // These values now come from the fetched manifest. Its application name and
                // maxusers replace Chess and 4, and its image replaces the icon. GetAsset matches
                // names without regard to case, so BOARD finds board.
                Assert.Equal("Chess Online", gadget.Name);
                Assert.Equal(2, gadget.Players);
                Assert.Equal(new byte[] { 5, 6, 7 }, gadget.Icon);
                Assert.Equal("board.png", gadget.GetAsset("BOARD").file);
            }
        }

        [Fact]
        public void LaunchFillsTheServerParametersAndTheTransferGadgetReportsItsExitCode()
        {
            Guid guid = Guid.NewGuid();
            string output = Path.Combine(Host.Folder, "launched.txt");
            STCSession session = new STCSession(Guid.NewGuid(), null, new STCUser(Guid.NewGuid(), "ann"));
            // The command runs under /bin/sh with %1 and %2 expected to become the braced session
            // GUID and the user name. The output is written to a .tmp file and then moved, so the
            // polling loop never reads a half-written file.
            using (new InstalledGadget(guid, gadgetPath: "/bin/sh", serverParams: "-c \"echo %1 %2 > " + output + ".tmp; mv " + output + ".tmp " + output + "\""))
            {
                new STCGadget(guid, 1).Launch(session, null);
                // Polls for at most 200 × 50 ms, about 10 seconds, because the launched process
                // runs on its own.
                for (int i = 0; i < 200 && !File.Exists(output); i++)
                    Thread.Sleep(50);
                Assert.Equal(session.Guid.ToString("B") + " ann", File.ReadAllText(output).Trim());
                File.Delete(output);
            }

            // For this fixed GUID, the test expects the process exit to be reported through
            // ProcessDoneEvent. The GUID that follows /nossn in the launch text comes back as
            // invitedGadget.
            Guid transfer = new Guid("{51D6A3EA-C650-42C6-B4D7-9105A0C71151}");
            Guid invited = Guid.NewGuid();
            using (new InstalledGadget(transfer, gadgetPath: "/bin/sh", serverParams: "-c \"exit 3\""))
            {
                STCGadget gadget = new STCGadget(transfer, 1);
                TaskCompletionSource<STCGadget.ProcessDoneEventArgs> done = new TaskCompletionSource<STCGadget.ProcessDoneEventArgs>();
                gadget.ProcessDoneEvent += (sender, e) => done.SetResult(e);
                gadget.Launch(session, " /nossn " + invited.ToString("B"));
                STCGadget.ProcessDoneEventArgs exited = Host.Await(done);
                // An exit status of 3 must arrive as errorCode 3, together with the very session
                // object passed to Launch.
                Assert.Equal(3, exited.errorCode);
                Assert.Equal(invited, exited.invitedGadget);
                Assert.Same(session, exited.session);
            }
        }

        [Fact]
        public void LoadXmlPrefersTheUserLanguageAndFallsBackToEnglish()
        {
            Guid french = Guid.NewGuid();
            Guid german = Guid.NewGuid();
            string english = "<Strings Locale=\"en\"><Name>Chess</Name><Description>Board game</Description></Strings>";
            CultureInfo saved = CultureInfo.CurrentUICulture;
            // A French UI culture makes loading pick the fr Strings block. The finally restores
            // the saved culture for later tests.
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            try
            {
                using (new InstalledGadget(french, xml: "<Gadget><Category>Games</Category>" + english + "<Strings Locale=\"fr\"><Name>Echecs</Name><Description>Jeu</Description><Category>Plateau</Category></Strings></Gadget>"))
                using (new InstalledGadget(german, xml: "<Gadget><Category>Games</Category>" + english + "<Strings Locale=\"de\"><Name>Schach</Name><Description>Spiel</Description></Strings></Gadget>"))
                {
                    STCGadget inFrench = new STCGadget(french, 1);
                    Assert.Equal("Echecs", inFrench.Name);
                    Assert.Equal("Plateau", inFrench.GadgetType);
                    // The German gadget has no fr block, so it falls back to en. That block has no
                    // Category, so GadgetType is empty rather than the top-level Games.
                    STCGadget inEnglish = new STCGadget(german, 1);
                    Assert.Equal("Chess", inEnglish.Name);
                    Assert.Equal("", inEnglish.GadgetType);
                    Assert.Equal(STCGadget.InstalledStatus.InstalledLocallyNoManifest, inEnglish.Installed);
                }
            }
            finally
            {
                CultureInfo.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void ParseManifestNeedsANameADescriptionAndAnAsset()
        {
            STCGadget gadget = new STCGadget(Guid.NewGuid(), 1);
            string application = "<application name=\"A\" description=\"B\" />";
            // This manifest has a matching GUID but no installed attribute and no asset, and it is
            // rejected.
            Assert.False(gadget.ParseManifest("<Gadget GUID=\"" + gadget.Guid + "\">" + application + "</Gadget>"));

            STCGadget other = new STCGadget(Guid.NewGuid(), 1);
            // A GUID other than the gadget's own is rejected, and Installed stays NotInstalled.
            Assert.False(other.ParseManifest("<Gadget GUID=\"" + Guid.NewGuid() + "\" installed=\"0\">" + application + "<asset name=\"x\" /></Gadget>"));
            Assert.Equal(STCGadget.InstalledStatus.NotInstalled, other.Installed);

            // A matching GUID, installed="0" and one asset parse successfully even without an
            // application element, and the gadget becomes InstalledRemotely.
            Assert.True(gadget.ParseManifest("<Gadget GUID=\"" + gadget.Guid + "\" installed=\"0\"><asset name=\"x\" /></Gadget>"));
            Assert.Equal(STCGadget.InstalledStatus.InstalledRemotely, gadget.Installed);
        }

        [Fact]
        public void SplitFilenameAndCompareSets()
        {
            string path, arguments;
            // Leading spaces and the quotes are removed from the path. Everything after the
            // closing quote, including its leading space, becomes the arguments.
            STCGadget.SplitFilename("  \"C:\\My Apps\\g.exe\" /a /b", out path, out arguments);
            Assert.Equal("C:\\My Apps\\g.exe", path);
            Assert.Equal(" /a /b", arguments);
            STCGadget.SplitFilename("g.exe", out path, out arguments);
            Assert.Equal("g.exe", path);
            Assert.Equal("", arguments);

            STCGadget a = new STCGadget(Guid.NewGuid(), 1);
            STCGadget b = new STCGadget(Guid.NewGuid(), 1);
            // Duplicates don't count: {a,a,b} and {a,b,b} hold the same gadgets. {a} lacks b, and
            // {a,a} and {b,b} share none.
            Assert.True(STCGadget.CompareSets(new STCGadgetSet { a, a, b }, new STCGadgetSet { a, b, b }));
            Assert.False(STCGadget.CompareSets(new STCGadgetSet { a }, new STCGadgetSet { a, b }));
            Assert.False(STCGadget.CompareSets(new STCGadgetSet { a, a }, new STCGadgetSet { b, b }));
        }
    }
}
