/*
 * Drives PodIpc TCP channels on loopback, with the client made by passing true and the server by
 * passing false for the same port. FrameObserver copies each delivered buffer into managed arrays.
 * Connecting, disconnecting and delivery happen while the test runs, so the tests poll with
 * WaitFor instead of asserting right away. Each test uses its own port, so a channel left over
 * from one test can't answer another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Pritebex.Remoting;
using Xunit;

namespace Wcct.Tests.Remoting
{
    /// <summary>Keeps each frame the channel delivers.</summary>
    public class FrameObserver : IPodIpcObserver
    {
        /// <summary>
        /// Add runs under a lock on the list itself, so deliveries that overlap can't corrupt it;
        /// the tests only read Count and the entries after waiting.
        /// </summary>
        public readonly List<byte[]> Frames = new List<byte[]>();

        public void OnReceiveIpcData(IntPtr data, uint dataSize)
        {
            var bytes = new byte[dataSize];
            // The uint size is cast to int, so a size above int.MaxValue would turn negative and
            // Marshal.Copy would throw.
            Marshal.Copy(data, bytes, 0, (int)dataSize);
            lock (Frames)
            {
                Frames.Add(bytes);
            }
        }
    }

    /// <summary>PodIpc over the native stand-in on loopback.</summary>
    [Collection("Ports")]
    public class PodIpcTests
    {
        /// <summary>
        /// Polls every 20 ms for up to 5 s. It then checks the condition once more inside
        /// Assert.True, so a timeout fails the test instead of returning quietly.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        [Fact]
        public void ClientFollowsItsServerDownAndUpAgain()
        {
            var observer = new FrameObserver();
            // The client exists before any server on 17101, so it starts Unavailable and Send
            // reports false.
            using (var client = PodIpc.CreateTcpIpc(17101, true, observer))
            {
                var changes = 0;
                // The increment is atomic, so the count stays correct whichever thread raises the
                // event.
                client.StateChanged += (s, e) => Interlocked.Increment(ref changes);
                Assert.Equal(IpcState.Unavailable, client.State);
                Assert.False(client.Send(new byte[] { 1 }));

                using (var server = PodIpc.CreateTcpIpc(17101, false, observer))
                {
                    WaitFor(() => client.State == IpcState.Connected && server.State == IpcState.Connected);
                    // Gives any extra StateChanged a moment to arrive before the test asserts
                    // exactly one change.
                    Thread.Sleep(100);
                    Assert.Equal(1, changes);
                }
                // Disposing the server must drop the client back to Unavailable without recreating
                // it.
                WaitFor(() => client.State == IpcState.Unavailable);
                Assert.False(client.Send(new byte[] { 1 }));

                // A fresh server on the same port must be picked up by the same client object.
                using (var server = PodIpc.CreateTcpIpc(17101, false, observer))
                {
                    WaitFor(() => client.State == IpcState.Connected);
                }
            }
        }

        [Fact]
        public void FramesArriveWholeBothWays()
        {
            var clientObserver = new FrameObserver();
            var serverObserver = new FrameObserver();
            // A 300000-byte payload filled with i % 251, so neighbouring bytes differ and a lost
            // or shifted chunk fails the comparison.
            var large = Enumerable.Range(0, 300000).Select(i => (byte)(i % 251)).ToArray();
            using (var server = PodIpc.CreateTcpIpc(17102, false, serverObserver))
            using (var client = PodIpc.CreateTcpIpc(17102, true, clientObserver))
            {
                WaitFor(() => client.State == IpcState.Connected && server.State == IpcState.Connected);

                Assert.True(client.Send(large));
                Assert.True(server.Send(new byte[] { 1, 2, 3 }));
                // One frame on each side shows the large payload arrives as a single whole frame,
                // not in pieces.
                WaitFor(() => serverObserver.Frames.Count == 1 && clientObserver.Frames.Count == 1);
                Assert.Equal(large, serverObserver.Frames[0]);
                Assert.Equal(new byte[] { 1, 2, 3 }, clientObserver.Frames[0]);
            }
        }

        [Fact]
        public void ServerOnATakenPortThrows()
        {
            var observer = new FrameObserver();
            using (var server = PodIpc.CreateTcpIpc(17103, false, observer))
            {
                // Assert.Throws matches the exact type, so the second server on the same port must
                // throw Exception itself, not a subclass.
                Assert.Throws<Exception>(() => PodIpc.CreateTcpIpc(17103, false, observer));
            }
        }
    }
}
