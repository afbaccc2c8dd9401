/*
 * Tests three utility areas after the constructor runs Host.Start: debug log lines arriving on a
 * named pipe, exception logging into a Mono event log redirected to a folder, and the ordering and
 * empty-queue timeouts of two blocking queues.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Intel.STC.Api;
using Intel.STC.Utils;
using Xunit;

namespace IntelSTC.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Host.Start runs before each one.
        /// </summary>
        public UtilsTests()
        {
            Host.Start();
        }

        [Fact]
        public void DebugLogLinesReachTheEventPipe()
        {
            using (NamedPipeServerStream server = new NamedPipeServerStream("STCEventPipe", PipeDirection.In))
            {
                Task connected = Task.Run(() => server.WaitForConnection());
                // The logger waits 1 ms for the pipe, so it tries again with each line.
                for (int i = 0; i < 200 && !connected.IsCompleted; i++)
                {
                    STCLogging.DebugLog("waiting");
                    Thread.Sleep(20);
                }
                STCLogging.DebugLog("hello pipe");

                Task<string> read = Task.Run(() =>
                {
                    MemoryStream bytes = new MemoryStream();
                    byte[] buffer = new byte[4096];
                    int count;
                    // Bytes are decoded as UTF-16, and reading stops once the marker and its CRLF
                    // are present or the pipe ends, so no extra Read blocks after the line
                    // arrives.
                    while (!Encoding.Unicode.GetString(bytes.ToArray()).Contains("hello pipe\r\n") && (count = server.Read(buffer, 0, buffer.Length)) > 0)
                        bytes.Write(buffer, 0, count);
                    return Encoding.Unicode.GetString(bytes.ToArray());
                });
                // The 20 second limit keeps a missing line from hanging the run; the leading " - "
                // checks the separator written before the message.
                Assert.True(read.Wait(TimeSpan.FromSeconds(20)));
                Assert.Contains(" - hello pipe\r\n", read.Result);
            }
        }

        [Fact]
        public void LogEventWritesTheExceptionAndItsInnerExceptions()
        {
            string folder = Path.Combine(Host.Folder, "eventlog");
            // A "local:" value makes Mono's EventLog store entries as files under this folder.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            try
            {
                Exception error = new InvalidOperationException("outer fault", new ArgumentException("inner fault"));
                EventLogger.LogEvent("IntelSTC.Tests", error, EventLogEntryType.Error, 7);

                // Every file is read, recursively, so the test relies on no particular layout.
                string logged = string.Join("\n", Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.Contains("System.InvalidOperationException(outer fault)", logged);
                Assert.Contains("inner fault", logged);
            }
            finally
            {
                // Cleared in finally so later code does not log into the deleted folder.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void QueuesHandOutInOrderAndByPriorityAndTimeOutWhenEmpty()
        {
            ThreadMessageQueue<string> messages = new ThreadMessageQueue<string>();
            messages.Push("first");
            messages.Push("second");
            Assert.Equal("first", messages.GetNext(0));
            Assert.Equal("second", messages.GetNext(0));
            Stopwatch waited = Stopwatch.StartNew();
            Assert.Null(messages.GetNext(100));
            // Using 90 rather than 100 allows for timer slack.
            Assert.True(waited.ElapsedMilliseconds >= 90);

            ThreadPriorityQueue<string, int> priorities = new ThreadPriorityQueue<string, int>(new IntPriorityConverter());
            priorities.push("low", 3);
            priorities.push("high", 0);
            priorities.push("middle", 1);
            priorities.push("high again", 0);
            // Lower numbers pop first and equal priorities keep push order: pushed 3, 0, 1, 0 come
            // out as 0, 0, 1, 3.
            Assert.Equal(new[] { "high", "high again", "middle", "low" }, Enumerable.Range(0, 4).Select(i => priorities.popOrWait(0)));
            waited.Restart();
            Assert.Null(priorities.popOrWait(100));
            Assert.True(waited.ElapsedMilliseconds >= 90);
        }
    }
}
