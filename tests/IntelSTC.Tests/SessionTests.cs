/*
 * Tests session and user discovery. STCNeighborhood reads session records that tests write into
 * Host.Folder, and STCSession.Parse and STCUser.GetFromXml turn record XML into objects. The local
 * user and local session come from the service. Records are plain files named by GUID, so a test
 * makes a peer appear by writing one and disappear by deleting it. A later FindUsers call is then
 * expected to raise arrival, update or departure events.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Intel.STC.Api;
using Xunit;

namespace IntelSTC.Tests
{
    public class SessionTests
    {
        public SessionTests()
        {
            Host.Start();
        }

        private static string User()
        {
            // Parse returns null for a session without a User element, so most records here
            // include this one.
            return "<User GUID=\"" + Guid.NewGuid() + "\" />";
        }

        [Fact]
        public void PublishedPeerArrivesThenUpdatesAndIsFound()
        {
            Guid peer = Guid.NewGuid();
            string record = Path.Combine(Host.Folder, peer + ".xml");
            File.WriteAllText(record, "<Session GUID=\"" + peer + "\" Device=\"" + Guid.NewGuid() + "\" UserName=\"peer\" Status=\"Available\">" + User() + "</Session>");
            STCNeighborhood hood = new STCNeighborhood();
            TaskCompletionSource<STCSession> arrival = new TaskCompletionSource<STCSession>();
            TaskCompletionSource<STCSession> update = new TaskCompletionSource<STCSession>();
            TaskCompletionSource<STCSession> departure = new TaskCompletionSource<STCSession>();
            hood.DiscoveryEvent += (neighborhood, session, type) =>
            {
                if (session.Guid == peer)
                    (type == STCNeighborhoodUpdateType.ARRIVAL ? arrival : session.Expired ? departure : update).TrySetResult(session);
            };

            hood.Start();
            hood.FindUsers();
            Assert.Equal("peer", Host.Await(arrival).User.Name);
            // A second scan of the unchanged record raises a non-arrival event for the peer
            // already known.
            hood.FindUsers();
            Host.Await(update);
            Assert.NotNull(hood.FindUser(peer));

            // With the record deleted, the next scan reports the peer as expired.
            File.Delete(record);
            hood.FindUsers();
            Host.Await(departure);
            hood.Dispose();
        }

        [Fact]
        public void AFailedRefreshMakesTheSharedNeighborhoodNew()
        {
            STCNeighborhood shared = STCNeighborhood.Instance;
            string unreadable = Path.Combine(Host.Folder, "unreadable.xml");
            // This truncated XML makes the refresh fail. FindUsers is not expected to throw, and
            // the shared Instance is expected to be replaced afterwards.
            File.WriteAllText(unreadable, "<Session");
            try
            {
                shared.FindUsers();
            }
            finally
            {
                File.Delete(unreadable);
            }
            Assert.NotSame(shared, STCNeighborhood.Instance);
        }

        [Fact]
        public void ParseReadsAFullRecordAndFiltersItsGadgetsAgainstThoseInstalledHere()
        {
            Guid installedHere = Guid.NewGuid();
            Guid remoteOnly = Guid.NewGuid();
            Guid session = Guid.NewGuid();
            Guid device = Guid.NewGuid();
            Guid user = Guid.NewGuid();
            // Only installedHere is installed on this machine, and only remoteOnly survives in the
            // parsed set.
            using (new InstalledGadget(installedHere, xml: GadgetTests.GadgetXml, manifest: "<Gadget />"))
            {
                STCSession parsed = STCSession.Parse(
                    "<Session GUID=\"" + session + "\" Device=\"" + device + "\" UserName=\"ann\" Status=\"Available\" Known=\"1\" Banned=\"1\"" +
                    " SecurityCode=\"1234\" IdentityIssuer=\"issuer\" IsSelf=\"TRUE\" StatusText=\"busy\">" +
                    "<Avatar IsCustom=\"false\">AQID</Avatar><Gadget GUID=\"" + installedHere + "\" VERSION=\"2\" /><Gadget GUID=\"" + remoteOnly + "\" />" +
                    "<User GUID=\"" + user + "\" /></Session>");

                Assert.Equal(session, parsed.Guid);
                Assert.Equal(device, parsed.DeviceGuid);
                Assert.Equal(user, parsed.User.Guid);
                Assert.Equal("ann", parsed.User.Name);
                Assert.False(parsed.Expired);
                Assert.True(parsed.Known);
                Assert.True(parsed.Blocked);
                Assert.True(parsed.IsSelf);
                Assert.True(parsed.IsRegistered());
                Assert.Equal("1234", parsed.SecurityCode);
                Assert.Equal("busy", parsed.StatusText);
                Assert.Equal(new byte[] { 1, 2, 3 }, parsed.Avatar);
                Assert.False(parsed.HasCustomAvatar);
                STCGadget gadget = Assert.Single(parsed.Set);
                Assert.Equal(remoteOnly, gadget.Guid);
                Assert.True(parsed.ContainsGadget(remoteOnly, 0));
                // remoteOnly is found, while the filtered installedHere is not, even at its listed
                // version 2.
                Assert.False(parsed.ContainsGadget(installedHere, 2));
            }
        }

        [Fact]
        public void ParseRules()
        {
            string session = "<Session GUID=\"" + Guid.NewGuid() + "\"";
            // Neither true nor 01 is read as set, and a Status of Away makes the session expired.
            STCSession loose = STCSession.Parse(session + " Known=\"true\" Banned=\"01\" Status=\"Away\">" + User() + "</Session>");
            Assert.False(loose.Known);
            Assert.False(loose.Blocked);
            Assert.True(loose.Expired);

            Assert.Null(STCSession.Parse(session + " Status=\"Available\" />"));
            // The configuration gadget listed, and no gadget installed here.
            Assert.NotNull(STCSession.Parse(session + "><Gadget GUID=\"{51D6A3EA-C650-42C6-B4D7-9105A0C71151}\" />" + User() + "</Session>"));
            // A gadget GUID that can't be parsed, or a VERSION of 40000, makes Parse throw a plain
            // Exception rather than skip the gadget.
            Assert.Throws<Exception>(() => STCSession.Parse(session + "><Gadget GUID=\"bad\" />" + User() + "</Session>"));
            Assert.Throws<Exception>(() => STCSession.Parse(session + "><Gadget GUID=\"" + Guid.NewGuid() + "\" VERSION=\"40000\" />" + User() + "</Session>"));
        }

        [Fact]
        public void GetFromXmlSkipsBadGuidsAndFallsBackToUserName()
        {
            Guid guid = Guid.NewGuid();
            // The Session element's bad GUID is passed over for the User element. Its UserName
            // supplies the name, and the Session's Name is not used.
            STCUser fallback = STCUser.GetFromXml("<Session GUID=\"bad\" Name=\"x\"><User GUID=\"" + guid + "\" UserName=\"ann\" /></Session>");
            Assert.Equal(guid, fallback.Guid);
            Assert.Equal("ann", fallback.Name);
            // With both present, Name wins over UserName. A bad GUID and no other element give
            // null.
            Assert.Equal("bob", STCUser.GetFromXml("<User GUID=\"" + guid + "\" Name=\"bob\" UserName=\"ann\" />").Name);
            Assert.Null(STCUser.GetFromXml("<User GUID=\"bad\" Name=\"bob\" />"));
        }

        [Fact]
        public void LocalUserAndSessionComeFromTheServiceAndKeepProperties()
        {
            STCUser user = STCUser.GetLocalUser();
            // Matches the STCSERV_USERNAME value that Host sets.
            Assert.Equal(Host.UserName, user.Name);
            STCSession session = STCUser.GetLocalSession();
            Assert.Equal(Host.LocalSession, session.Guid);
            Assert.False(session.Expired);

            Assert.True(user.SetExtendedProperty("color", "blue"));
            Assert.Equal("blue", user.GetExtendedProperty("color"));
        }
    }
}
