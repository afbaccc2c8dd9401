/*
 * Runs invitations end to end within one process, which invites its own local session for a fresh
 * application GUID. From the inviting side it checks the InviteResponse. From the answering side
 * it checks the questions, streams and duplicate reports of STCResponder, STCSingleApp and
 * STCMultiAppServer. Every outcome arrives through an event, so handlers complete a
 * TaskCompletionSource or feed a BlockingCollection, which the test waits on for up to 20 seconds.
 * Handlers are attached before Start, so no event can come before its handler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Intel.STC.Api;
using Intel.STC.App;
using Intel.STC.Cloud;
using Intel.STC.Net;
using STCServLib;
using Xunit;

namespace IntelSTC.Tests
{
    public class InvitationTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test has its own application GUID
        /// and never meets another test's responders.
        /// </summary>
        private readonly Guid app = Guid.NewGuid();
        private readonly STCSession local;

        public InvitationTests()
        {
            Host.Start();
            // Wraps the service's local session, so every invitation goes from this process to
            // itself.
            local = new STCSession(Host.LocalSession);
        }

        private STCApplicationId AppId()
        {
            return new STCApplicationId { AppTypeId = app.ToString() };
        }

        private STCResponder StartResponder(bool accept, bool multiple = false)
        {
            STCResponder responder = new STCResponder(AppId(), multiple);
            // Each question is answered with the same fixed choice. The multiple flag is passed
            // straight to the responder.
            responder.InviteReceived += (session, handle) => responder.RespondToInvite(handle, accept);
            responder.Start();
            return responder;
        }

        /// <summary>
        /// Invites this process's own session for the app and returns how the invitation ended.
        /// </summary>
        private InviteResponse Invite(uint timeout = 60000)
        {
            // The default 60000 leaves room for a slow answer.
            // InvitationsThatFindNoGadgetOrNoAnswer passes 300 so that a responder that never
            // answers yields TIMEDOUT.
            STCInitiator initiator = new STCInitiator(app) { InviteTimeout = timeout };
            TaskCompletionSource<InviteResponse> responded = new TaskCompletionSource<InviteResponse>();
            initiator.InviteeResponded += (session, response) => responded.SetResult(response);
            // Closes the initiator's end of any stream at once, since callers of Invite check only
            // the response.
            initiator.CommunicationStarted += (session, stream) => stream.Close();
            initiator.Start(local);
            InviteResponse result = Host.Await(responded);
            // Disposed once the answer has come, so each call works with a fresh initiator.
            initiator.Dispose();
            return result;
        }

        [Fact]
        public void InitiatorIsAcceptedWithAStreamThatCarriesBytes()
        {
            STCResponder responder = StartResponder(true);
            TaskCompletionSource<NetStream> received = new TaskCompletionSource<NetStream>();
            responder.CommunicationStarted += (session, stream) => received.SetResult(stream);
            STCInitiator initiator = new STCInitiator(app);
            TaskCompletionSource<InviteResponse> responded = new TaskCompletionSource<InviteResponse>();
            TaskCompletionSource<NetStream> started = new TaskCompletionSource<NetStream>();
            initiator.InviteeResponded += (session, response) => responded.SetResult(response);
            initiator.CommunicationStarted += (session, stream) => started.SetResult(stream);

            initiator.Start(local);

            Assert.Equal(InviteResponse.ACCEPTED, Host.Await(responded));
            NetStream sent = Host.Await(started);
            NetStream arrived = Host.Await(received);
            // The three bytes written on the initiator's stream must come out of the responder's
            // stream in order, and all in one Read.
            sent.Write(new byte[] { 1, 2, 3 }, 3);
            byte[] buffer = new byte[3];
            Assert.Equal(3, arrived.Read(buffer, 3));
            Assert.Equal(new byte[] { 1, 2, 3 }, buffer);
            sent.Close();
            arrived.Close();
            responder.Dispose();
            initiator.Dispose();
        }

        [Fact]
        public void ResponderAsksAndItsRejectionReachesTheInviter()
        {
            STCResponder responder = new STCResponder(AppId(), false);
            TaskCompletionSource<STCSession> asked = new TaskCompletionSource<STCSession>();
            responder.InviteReceived += (session, handle) =>
            {
                asked.SetResult(session);
                responder.RespondToInvite(handle, false);
            };
            responder.Start();

            Assert.Equal(InviteResponse.REJECTED, Invite());
            // The responder was asked about this process's own local session, because the process
            // invited itself.
            Assert.Equal(Host.LocalSession, Host.Await(asked).Guid);
            responder.Dispose();
        }

        [Fact]
        public void InvitationsThatFindNoGadgetOrNoAnswer()
        {
            // Nothing is registered for the fresh GUID yet, so the first invitation reports
            // NOTINSTALLED.
            Assert.Equal(InviteResponse.NOTINSTALLED, Invite());

            STCResponder silent = new STCResponder(AppId(), false);
            // This handler never calls RespondToInvite, so the 300 timeout runs out and the
            // inviter sees TIMEDOUT.
            silent.InviteReceived += (session, handle) => { };
            silent.Start();
            Assert.Equal(InviteResponse.TIMEDOUT, Invite(300));
            silent.Dispose();
        }

        [Fact]
        public void AcceptOneResponderStopsAfterItsFirstInvitation()
        {
            // Without an InviteReceived handler the invitation is accepted at once.
            STCResponder responder = new STCResponder(AppId(), false);
            TaskCompletionSource<NetStream> completed = new TaskCompletionSource<NetStream>();
            responder.CommunicationStarted += (session, stream) => completed.SetResult(stream);
            responder.Start();

            Assert.Equal(InviteResponse.ACCEPTED, Invite());
            Host.Await(completed).Close();
            // The responder lets go of the gadget right after raising CommunicationStarted.
            Thread.Sleep(500);
            // The responder was built with multiple set to false and has already handled its one
            // invitation, so the same GUID is no longer found.
            Assert.Equal(InviteResponse.NOTINSTALLED, Invite());
            responder.Dispose();
        }

        [Fact]
        public void SingleAppIsAcceptedAndASecondForTheSameSessionIsADuplicate()
        {
            STCResponder responder = StartResponder(true);
            STCSingleApp first = new STCSingleApp(app);
            TaskCompletionSource<InviteResponse> responded = new TaskCompletionSource<InviteResponse>();
            TaskCompletionSource<NetStream> started = new TaskCompletionSource<NetStream>();
            first.InviteeResponded += (session, response) => responded.SetResult(response);
            first.CommunicationStarted += (session, stream, server) => started.SetResult(stream);

            // Start returns the very session it was asked to invite.
            Assert.Same(local, first.Start(true, local));
            Assert.Equal(InviteResponse.ACCEPTED, Host.Await(responded));
            Host.Await(started).Close();

            STCSingleApp second = new STCSingleApp(app);
            TaskCompletionSource<STCSession> duplicate = new TaskCompletionSource<STCSession>();
            second.DuplicateSession += session => duplicate.SetResult(session);
            // The first app has not been disposed and still holds this session, so the second
            // reports DuplicateSession.
            second.Start(true, local);
            Assert.Same(local, Host.Await(duplicate));

            second.Dispose();
            first.Dispose();
            responder.Dispose();
        }

        [Fact]
        public void SingleAppLetsGoOfEachInvitationWhenItCompletes()
        {
            // Accepting many: after a rejected and an accepted invitation, the next is asked too.
            STCSingleApp many = new STCSingleApp(app) { Rules = InviteRules_t.AcceptMany };
            int asked = 0;
            // asked++ > 0 rejects the first question and accepts every later one. After the three
            // invitations below, asked is 3.
            many.InviteReceived += session => many.RespondToInvite(asked++ > 0);
            BlockingCollection<NetStream> streams = new BlockingCollection<NetStream>();
            many.CommunicationStarted += (session, stream, server) => streams.Add(stream);
            // Started with false and no session, the app only answers the invitations made by
            // Invite below.
            many.Start(false, null);
            Assert.Equal(InviteResponse.REJECTED, Invite());
            for (int accepted = 0; accepted < 2; accepted++)
            {
                Assert.Equal(InviteResponse.ACCEPTED, Invite());
                NetStream stream;
                Assert.True(streams.TryTake(out stream, TimeSpan.FromSeconds(20)));
                Assert.NotNull(stream);
                stream.Close();
            }
            Assert.Equal(3, asked);
            many.Dispose();

            // Accepting one: a rejected invitation ends it as well, with a stream handler there.
            STCSingleApp single = new STCSingleApp(app);
            single.InviteReceived += session => single.RespondToInvite(false);
            single.CommunicationStarted += (session, stream, server) => { };
            single.Start(false, null);
            Assert.Equal(InviteResponse.REJECTED, Invite());
            // Gives the app time to let go of the GUID after the rejection, as in
            // AcceptOneResponderStopsAfterItsFirstInvitation.
            Thread.Sleep(500);
            Assert.Equal(InviteResponse.NOTINSTALLED, Invite());
            single.Dispose();
        }

        [Fact]
        public void SingleAppChecksEachSessionAgainstItsOwnMutex()
        {
            // A published session that never answers keeps the app's own invitation out.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Guid invited = Guid.NewGuid();
            string record = Path.Combine(Host.Folder, invited + ".xml");
            // The record in the service folder gives the invited session a loopback port that
            // accepts connections, but nothing there ever reads or answers.
            File.WriteAllText(record, "<Session GUID=\"" + invited + "\" Port=\"" + ((IPEndPoint)silent.LocalEndpoint).Port + "\" />");
            STCSingleApp single = new STCSingleApp(app);
            TaskCompletionSource<STCSession> duplicate = new TaskCompletionSource<STCSession>();
            single.DuplicateSession += session => duplicate.TrySetResult(session);
            single.Start(true, new STCSession(invited));

            // Another instance holds this process's session, so its invitation is a duplicate.
            STCAppMutex other = new STCAppMutex(app.ToString() + Host.LocalSession.ToString());
            STCInitiator initiator = new STCInitiator(app);
            initiator.Start(local);
            Assert.Equal(Host.LocalSession, Host.Await(duplicate).Guid);

            initiator.Dispose();
            // Released before the single app is disposed, so no mutex outlives the test.
            other.releaseMutex();
            single.Dispose();
            silent.Stop();
            File.Delete(record);
        }

        [Fact]
        public void MultiAppServerDispatchesQueuedInvitationsInTurn()
        {
            STCResponder responder = StartResponder(true, true);
            STCMultiAppServer server = new STCMultiAppServer(app);
            STCSession one = new STCSession(Host.LocalSession);
            STCSession two = new STCSession(Host.LocalSession);
            BlockingCollection<string> events = new BlockingCollection<string>();
            // Sessions one and two wrap the same GUID but are told apart by reference.
            server.InviteeResponded += (session, response) => events.Add((session == one ? "one " : "two ") + response);
            server.CommunicationStarted += (session, stream, isServer) =>
            {
                events.Add(session == one ? "one stream" : "two stream");
                stream.Close();
            };

            // Both invitations are queued at once. The expected order shows that each session's
            // answer and stream finish before the next session starts.
            Assert.True(server.Invite(one));
            Assert.True(server.Invite(two));

            foreach (string expected in new[] { "one ACCEPTED", "one stream", "two ACCEPTED", "two stream", "one ACCEPTED", "one stream" })
            {
                string happened;
                Assert.True(events.TryTake(out happened, TimeSpan.FromSeconds(20)), "no " + expected);
                Assert.Equal(expected, happened);
                // A session is invited again once its first invitation has finished.
                if (expected == "two stream")
                    Assert.True(server.Invite(one));
            }
            server.Dispose();
            responder.Dispose();
        }

        [Fact]
        public void GetRightAppGivesASingleAppOnlyForSingleCastAndTheServerAnswersNothing()
        {
            // For SingleCast, GetRightApp returns an STCSingleApp set to AcceptMany. For SERVER it
            // returns an STCMultiAppServer, whose RespondToInvite throws a plain Exception.
            STCApp single = STCMultiAppServer.GetRightApp(app, STCAppRole.SingleCast);
            Assert.Equal(InviteRules_t.AcceptMany, Assert.IsType<STCSingleApp>(single).Rules);
            STCApp server = STCMultiAppServer.GetRightApp(app, STCAppRole.SERVER);
            Assert.IsType<STCMultiAppServer>(server);
            Assert.Throws<Exception>(() => server.RespondToInvite(true));
            single.Dispose();
            server.Dispose();
        }

        [Fact]
        public void CloudAuthorizationAndRegistrationReachEveryHandler()
        {
            STCInitiator initiator = new STCInitiator(AppId());
            STCResponder responder = new STCResponder(AppId());
            BlockingCollection<string> reached = new BlockingCollection<string>();
            // Two handlers of each kind on each side show that every subscriber is called.
            foreach (string handler in new[] { "first", "second" })
            {
                initiator.CloudAuthorizationRequired += message => reached.Add("initiator " + handler + " " + message.Reason);
                responder.CloudAuthorizationRequired += message => reached.Add("responder " + handler + " " + message.Reason);
                initiator.ApplicationRegistrationRequired += message => reached.Add("initiator " + handler + " registration");
                responder.ApplicationRegistrationRequired += message => reached.Add("responder " + handler + " registration");
            }

            initiator.StartCloudAuthorization();
            responder.StartCloudAuthorization();
            // With null passed in, the call still returns true and reaches both registration
            // handlers.
            Assert.True(initiator.CallApplicationRegistrationRequired(null));
            Assert.True(responder.CallApplicationRegistrationRequired(null));

            string[] expected =
            {
                "initiator first StcUserAuthenticationRequired", "initiator first registration",
                "initiator second StcUserAuthenticationRequired", "initiator second registration",
                "responder first StcUserAuthenticationRequired", "responder first registration",
                "responder second StcUserAuthenticationRequired", "responder second registration"
            };
            List<string> happened = new List<string>();
            string line;
            // Stops after eight events, or after 20 seconds with no new event.
            while (happened.Count < expected.Length && reached.TryTake(out line, TimeSpan.FromSeconds(20)))
                happened.Add(line);
            // Sorted ordinally because handlers may fire in any order. The expected array is
            // already in ordinal order: S sorts before r, first before second, and initiator
            // before responder.
            Assert.Equal(expected, happened.OrderBy(reach => reach, StringComparer.Ordinal));
        }
    }
}
