/*
 * Runs the chat example as a separate peer process next to a Communicator in the test process, and
 * checks the example's role parsing, a two-way message exchange, send completion and the end of a
 * session. Host starts the shared environment and launches the example with arguments and a user
 * name ("peer" here, which the peer's messages then carry). The tests talk to the peer through its
 * standard input and read its output until a line with a given start appears. The last test has
 * this process invite itself through an STCInitiator, then writes raw bytes to see how the
 * Communicator treats bad message headers.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Intel.STC.Api;
using Intel.STC.Net;
using Xunit;

namespace IntelSTC.Tests
{
    public class CommunicatorTests
    {
        public CommunicatorTests()
        {
            // xUnit makes a new instance of the class for every test, so this runs ahead of each
            // one.
            Host.Start();
        }

        private static string RoleLine(string arguments)
        {
            using (Process example = Host.StartExample(arguments, "peer"))
            {
                // Takes the first line the example prints that starts with "role:". Closing its
                // input afterwards is what the test relies on to make the example exit within 20
                // seconds.
                string line = Host.ReadUntil(example, "role:");
                example.StandardInput.Close();
                Assert.True(example.WaitForExit(20000));
                return line;
            }
        }

        [Fact]
        public void TheExampleTakesItsRoleFromTheCommandLine()
        {
            Guid session = Guid.NewGuid();
            Assert.Equal("role: SERVER " + session, RoleLine("--sessionguid " + session));
            Assert.Equal("role: CLIENT", RoleLine("--stc_client"));
            Assert.Equal("role: UNKNOWN", RoleLine(""));
            // "--sessionguid" with no value after it must make the example fail with a nonzero
            // exit code instead of printing a role.
            using (Process example = Host.StartExample("--sessionguid", "peer"))
            {
                example.StandardInput.Close();
                Assert.True(example.WaitForExit(20000));
                Assert.NotEqual(0, example.ExitCode);
            }
        }

        /// <summary>
        /// Data that wants to know when it has been sent.
        /// </summary>
        private sealed class Completion : ISendComplete
        {
            /// <summary>
            /// The test takes Release as the sign that Send is done with the data; AddRef does
            /// nothing, since no count is kept.
            /// </summary>
            public readonly TaskCompletionSource<bool> Released = new TaskCompletionSource<bool>();

            public void AddRef()
            {
            }

            public void Release()
            {
                Released.TrySetResult(true);
            }
        }

        [Fact]
        public void CommunicatorsInTwoProcessesExchangeMessagesUntilOneCloses()
        {
            Communicator communicator = new Communicator(STCChat.Program.GadgetGuid);
            TaskCompletionSource<STCSession> started = new TaskCompletionSource<STCSession>();
            TaskCompletionSource<string> received = new TaskCompletionSource<string>();
            TaskCompletionSource<Guid> disconnected = new TaskCompletionSource<Guid>();
            // Counted so that the test can check that ending the peer raises SessionDisconnect
            // exactly once, not only at least once.
            int disconnects = 0;
            communicator.CommStarted += session => started.TrySetResult(session);
            communicator.MessageReceived += (sender, e) => received.TrySetResult(e.qu.User.Name + ": " + Encoding.UTF8.GetString(e.data));
            communicator.SessionDisconnect += (sender, e) =>
            {
                Interlocked.Increment(ref disconnects);
                disconnected.TrySetResult(e.qsGuid);
            };
            communicator.Start(new CommandLineParams());

            // The peer is given this process's session, so it invites this Communicator;
            // CommStarted then hands over the session that was set up.
            using (Process peer = Host.StartExample("--sessionguid " + Host.LocalSession, "peer"))
            {
                STCSession session = Host.Await(started);
                communicator.Send(Encoding.UTF8.GetBytes("ping"), 0, guid => true);
                // The peer prints each message it gets prefixed with the sender's user name, here
                // the name Host reports for this process.
                Assert.Equal(Host.UserName + ": ping", Host.ReadUntil(peer, Host.UserName + ":"));
                peer.StandardInput.WriteLine("pong");
                peer.StandardInput.Flush();
                Assert.Equal("peer: pong", Host.Await(received));
                // Data for no open stream is complete at once.
                Completion unsent = new Completion();
                // A predicate that picks no session, so the data reaches no stream; Release must
                // still come at once.
                communicator.Send(unsent, 0, guid => false);
                Assert.True(Host.Await(unsent.Released));

                // Closing the peer's input ends it, and the session must then be reported as
                // disconnected under the same GUID that CommStarted gave.
                peer.StandardInput.Close();
                Assert.Equal(session.Guid, Host.Await(disconnected));
                Assert.True(peer.WaitForExit(20000));
                Assert.Equal(1, disconnects);
            }
            communicator.UnregisterGadget();
        }

        [Fact]
        public void AWrongVersionOrAShortLengthEndsTheSession()
        {
            // Five header bytes, then "ok". The last header byte, 7, equals the whole message
            // length with the header included, so exactly "ok" is delivered. The two bad headers
            // change the first byte to 2, or give a length of 4, which is shorter than the header
            // itself.
            byte[] message = { 1, 0, 0, 0, 7, (byte)'o', (byte)'k' };
            foreach (byte[] header in new[] { new byte[] { 2, 0, 0, 0, 7 }, new byte[] { 1, 0, 0, 0, 4 } })
            {
                Guid gadget = Guid.NewGuid();
                Communicator communicator = new Communicator(gadget);
                TaskCompletionSource<string> received = new TaskCompletionSource<string>();
                TaskCompletionSource<Guid> disconnected = new TaskCompletionSource<Guid>();
                communicator.MessageReceived += (sender, e) => received.TrySetResult(Encoding.ASCII.GetString(e.data));
                communicator.SessionDisconnect += (sender, e) => disconnected.TrySetResult(e.qsGuid);
                communicator.Start(new CommandLineParams());
                // The initiator uses the same gadget GUID and targets this process's own session,
                // so this process invites itself and gets the sending end as a NetStream.
                STCInitiator initiator = new STCInitiator(gadget);
                TaskCompletionSource<NetStream> started = new TaskCompletionSource<NetStream>();
                initiator.CommunicationStarted += (session, stream) => started.SetResult(stream);
                initiator.Start(new STCSession(Host.LocalSession));
                NetStream sent = Host.Await(started);

                sent.Write(message, message.Length);
                Assert.Equal("ok", Host.Await(received));
                // A valid message must leave the session open. Only the bad header that follows
                // may end it, and SessionDisconnect then names this process's own session.
                Assert.False(disconnected.Task.IsCompleted);
                sent.Write(header, header.Length);
                Assert.Equal(Host.LocalSession, Host.Await(disconnected));

                sent.Close();
                communicator.UnregisterGadget();
                initiator.Dispose();
            }
        }
    }
}
