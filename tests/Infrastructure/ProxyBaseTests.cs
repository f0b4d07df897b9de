/*
 * Drives ProxyBase over a loopback TCP channel to check two behaviours. First, IPC state changes
 * reach OnIpcStateChanged through the current SynchronizationContext, and only once construction
 * is done. Second, incoming markup events reach attributed handlers, while unknown ones are
 * logged. QueueContext holds posted callbacks until the test pumps them with RunUntil, so the test
 * decides when they run and on which thread. TestProxy records each callback in Calls, noting
 * whether it ran in or after its constructor and whether it ran on the thread stored in the static
 * ThreadId.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Pritebex.Remoting;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Logging;
using Wcct.Infrastructure;
using Xunit;

namespace Wcct.Tests.Infrastructure
{
    [MarkupEvent("PROXY_EVENT")]
    public class ProxyEvent : MarkupEventBase<string>
    {
    }

    [MarkupEvent("UNKNOWN_EVENT")]
    public class UnknownEvent : MarkupEventBase<string>
    {
    }

    /// <summary>A UI context stand-in: posted calls wait in a queue until the test runs them.</summary>
    public sealed class QueueContext : SynchronizationContext
    {
        /// <summary>
        /// A BlockingCollection lets channel threads add while the test thread takes, with no extra
        /// locking.
        /// </summary>
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        public override void Post(SendOrPostCallback d, object state)
        {
            _queue.Add(() => d(state));
        }

        /// <summary>
        /// Runs queued callbacks on the calling thread until the condition holds. Each take waits
        /// up to 20 ms, and the loop gives up after 5 seconds. The final assert makes a timeout
        /// fail the test instead of hanging it.
        /// </summary>
        public void RunUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            Action action;
            while (!condition() && watch.ElapsedMilliseconds < 5000)
            {
                if (_queue.TryTake(out action, 20))
                {
                    action();
                }
            }
            Assert.True(condition());
        }
    }

    public sealed class TestProxy : ProxyBase<TestProxy>
    {
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Set only after Initialize returns, so OnIpcStateChanged can tell a callback raised
        /// during construction from a later one.
        /// </summary>
        private readonly bool _constructed;

        public TestProxy(int port) : base(port)
        {
            // _constructed is still false throughout this call, so any state change handled inside
            // it is recorded as "in ctor".
            Initialize();
            _constructed = true;
        }

        public void Close()
        {
            ((IDisposable)Ipc).Dispose();
        }

        protected override TestProxy Context
        {
            get { return this; }
        }

        /// <summary>Holds Initialize until the channel is up, so it is up before the base hooks StateChanged.</summary>
        protected override void ConfigureCommandTransmitter()
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms for up to 5 seconds. On timeout it returns anyway, and the test's
            // later asserts report the failure.
            while (Ipc.State != IpcState.Connected && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
        }

        protected override void ConfigureEventProcessor()
        {
            EventProcessor.AddEventHandler(OnProxyEvent);
        }

        [MarkupEventHandler(typeof(ProxyEvent))]
        private static void OnProxyEvent(IMarkupEvent markupEvent, TestProxy proxy)
        {
            // Records "event " plus the parameter, e.g. "event one", which the second test waits
            // for.
            proxy.Calls.Add("event " + ((ProxyEvent)markupEvent).Parameter);
        }

        protected override void OnIpcStateChanged(IIpc ipc)
        {
            // Produces entries such as "Connected after ctor". " off thread" is appended only when
            // the callback runs on a thread other than ThreadId, so the expected strings prove the
            // call came through the test thread's queue.
            Calls.Add(ipc.State + (_constructed ? " after ctor" : " in ctor") + (Thread.CurrentThread.ManagedThreadId == ThreadId ? "" : " off thread"));
        }

        /// <summary>
        /// Static because the handler has no link to the test class; the test class constructor
        /// sets it to the test's thread.
        /// </summary>
        public static int ThreadId;
    }

    /// <summary>ProxyBase over the PodIpc stand-in, with a peer server on loopback.</summary>
    [Collection("Ports")]
    public class ProxyBaseTests : IDisposable
    {
        /// <summary>
        /// A fixed loopback port shared by both tests, which the Ports collection keeps from
        /// running at the same time.
        /// </summary>
        private const int Port = 17201;
        private readonly SynchronizationContext _previous = SynchronizationContext.Current;
        private readonly QueueContext _context = new QueueContext();

        public ProxyBaseTests()
        {
            // Installed before either test creates its proxy, so callbacks the proxy posts land in
            // the queue the test pumps.
            SynchronizationContext.SetSynchronizationContext(_context);
            TestProxy.ThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public void Dispose()
        {
            // Puts back the context the thread had before, because the thread may run other tests
            // afterwards.
            SynchronizationContext.SetSynchronizationContext(_previous);
        }

        [Fact]
        public void StateChangesArePostedToTheContextOnlyAfterConstruction()
        {
            var server = PodIpc.CreateTcpIpc(Port, false, null);
            var proxy = new TestProxy(Port);
            try
            {
                // Posted callbacks wait until RunUntil pumps them, so Calls is still empty right
                // after construction.
                Assert.Empty(proxy.Calls);
                _context.RunUntil(() => proxy.Calls.Count == 1);

                // Dropping the server side is expected to produce the second entry, "Unavailable
                // after ctor".
                server.Dispose();
                _context.RunUntil(() => proxy.Calls.Count == 2);
                Assert.Equal(new[] { "Connected after ctor", "Unavailable after ctor" }, proxy.Calls);
            }
            finally
            {
                proxy.Close();
                // Also covers an assertion failing before the server was disposed above.
                server.Dispose();
            }
        }

        [Fact]
        public void RegisteredEventReachesItsHandlerAndAnUnknownOneIsLogged()
        {
            var logger = new LoggingTests.RecordingLogger();
            ServiceKit.Register<ILogger>(logger);
            var server = PodIpc.CreateTcpIpc(Port, false, null);
            var proxy = new TestProxy(Port);
            try
            {
                // Waits for the server side to report Connected before sending, pumping queued
                // proxy callbacks meanwhile.
                _context.RunUntil(() => server.State == IpcState.Connected);
                var transmitter = new MarkupEventTransmitter<TestProxy>(server);
                // Sent before the known event on the same channel, so by the time "event one" is
                // seen, the unknown event is expected to have been handled already.
                transmitter.SendData(new UnknownEvent { Parameter = "lost" }, null);
                transmitter.SendData(new ProxyEvent { Parameter = "one" }, null);

                _context.RunUntil(() => proxy.Calls.Contains("event one"));
                // Exactly one log entry is expected: an Error whose text contains "Unable to
                // resolve the event".
                var entry = Assert.Single(logger.Entries);
                Assert.Equal(Category.Error, entry.Item1);
                Assert.Contains("Unable to resolve the event", entry.Item2);
            }
            finally
            {
                proxy.Close();
                server.Dispose();
                // Removes the recording logger from ServiceKit.
                ServiceKit.Close();
            }
        }
    }
}
