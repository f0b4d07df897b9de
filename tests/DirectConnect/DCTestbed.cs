using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DCWpaSupplicantLib;
using DirectConnect;
using Pritebex.DCWlan;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Logging;
using Pritebex.Toolkit.Wizards;

namespace Wcct.Tests.DirectConnect
{
    /// <summary>
    /// Real DCContexts over the wpa_supplicant stand-in, with a queued synchronization context that
    /// the test pumps as the UI thread would, and recording services in the service locator.
    /// </summary>
    public sealed class DCTestbed : IDisposable
    {
        /// <summary>
        /// The logger is one instance for the whole process, so later testbeds register the same
        /// object again, and tests can read it through the static field.
        /// </summary>
        public static readonly RecordingLogger Logger = new RecordingLogger();

        /// <summary>
        /// The field is captured at construction, before the constructor replaces the current
        /// context, so Dispose restores the context that was current before.
        /// </summary>
        private readonly SynchronizationContext _previous = SynchronizationContext.Current;
        private readonly QueueSynchronizationContext _queue = new QueueSynchronizationContext();
        private readonly List<DCContext> _contexts = new List<DCContext>();
        /// <summary>
        /// This is true only when this testbed registered the logger, so Dispose removes only a
        /// registration that it made.
        /// </summary>
        private readonly bool _loggerRegistered;

        public readonly RecordingWizardService Wizard = new RecordingWizardService();
        public readonly RecordingMainClosable MainClosable = new RecordingMainClosable();

        public DCTestbed()
        {
            ServiceKit.Configure();
            // DirectConnect's Logging reads the logger once, so it is registered before anything logs.
            if (ServiceLocator.GetInstance<ILogger>(null) == null)
            {
                ServiceKit.Register<ILogger>(Logger);
                _loggerRegistered = true;
            }
            ServiceKit.Register<IWizardService>(Wizard);
            ServiceKit.Register<IMainClosable>(MainClosable);
            // The context is installed after the services are registered. Current is per thread,
            // so only work posted through this thread's context is queued for Pump.
            SynchronizationContext.SetSynchronizationContext(_queue);
        }

        public DCContext CreateContext(string name, int goIntent)
        {
            // Every context gets the same primary device type and the GO intent given by the test,
            // which decides the group owner when two contexts connect. Each context is tracked so
            // that Dispose can dispose it.
            var dc = new DCContext(new DCWpaSupplicant(name, "1-0050F204-1", goIntent));
            _contexts.Add(dc);
            return dc;
        }

        /// <summary>
        /// Registers the context the pages resolve.
        /// </summary>
        public void Register(IDCContext dc)
        {
            ServiceKit.Register<IDCContext>(dc);
        }

        /// <summary>
        /// Runs the posted callbacks until the condition holds; each callback is followed by
        /// the observer.
        /// </summary>
        public void Pump(Func<bool> until, Action afterEach = null, int timeoutMs = 5000)
        {
            // The condition is checked before every wait, so Pump runs nothing if it already
            // holds. The timeout is checked only when a 50 ms wait finds the queue empty; example:
            // with timeoutMs 5000 and an empty queue, the TimeoutException comes shortly after 5
            // s.
            var watch = Stopwatch.StartNew();
            while (!until())
            {
                Action action;
                if (_queue.Items.TryTake(out action, 50))
                {
                    action();
                    if (afterEach != null)
                    {
                        afterEach();
                    }
                }
                else if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    throw new TimeoutException("The condition did not hold in time.");
                }
            }
        }

        /// <summary>
        /// Finds the peer of the given name, scanning from the context.
        /// </summary>
        public DCP2PDevice Find(DCContext dc, string name)
        {
            // If no peer with that name appears, Pump throws after its default 5 seconds, and the
            // scan is left running.
            dc.StartScanning();
            Pump(() => dc.Peers.Any(p => p.name == name));
            dc.StopScanning();
            return dc.Peers.First(p => p.name == name);
        }

        public void Dispose()
        {
            // The contexts are disposed first, while the synchronization context is still in
            // place, before the services they resolve are removed.
            foreach (var dc in _contexts)
            {
                dc.Dispose();
            }
            ServiceKit.TryPopInstance<IWizardService>();
            ServiceKit.TryPopInstance<IMainClosable>();
            ServiceKit.TryPopInstance<IDCContext>();
            if (_loggerRegistered)
            {
                ServiceKit.TryPopInstance<ILogger>();
            }
            SynchronizationContext.SetSynchronizationContext(_previous);
        }

        private sealed class QueueSynchronizationContext : SynchronizationContext
        {
            /// <summary>
            /// These are the callbacks posted and not yet run; Pump takes them in the order they
            /// were posted.
            /// </summary>
            public readonly BlockingCollection<Action> Items = new BlockingCollection<Action>();

            /// <summary>
            /// Only Post is queued. Send is inherited from SynchronizationContext and runs its
            /// callback directly on the caller.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                Items.Add(() => d(state));
            }
        }
    }

    public sealed class RecordingLogger : ILogger
    {
        /// <summary>
        /// A concurrent queue lets entries be added from any thread while a test reads them.
        /// </summary>
        public readonly ConcurrentQueue<Tuple<Category, string>> Entries = new ConcurrentQueue<Tuple<Category, string>>();

        public void Log(Category category, string message)
        {
            Entries.Enqueue(Tuple.Create(category, message));
        }
    }

    public sealed class RecordingMainClosable : IMainClosable
    {
        /// <summary>
        /// This counts close requests; it is not reset, so each testbed starts with its own count
        /// at 0.
        /// </summary>
        public int Closes;

        public void TryCloseApplication()
        {
            Closes++;
        }
    }

    public sealed class RecordingWizardService : IWizardService
    {
        /// <summary>
        /// Each entry is the method name, the page id and the navigation state. Activate records
        /// null for both the id and the state.
        /// </summary>
        public readonly List<Tuple<string, string, object>> Calls = new List<Tuple<string, string, object>>();

        public IEnumerable<DCP2PConnectResult> Results
        {
            // Connect results are not stored separately; they are the navigation states that are
            // DCP2PConnectResult objects, in call order.
            get { return Calls.Select(c => c.Item3).OfType<DCP2PConnectResult>(); }
        }

        public void WizardTo(string id, object state)
        {
            Calls.Add(Tuple.Create("WizardTo", id, state));
        }

        public void WizardTo(string id)
        {
            WizardTo(id, null);
        }

        public void GoTo(string id, object state)
        {
            Calls.Add(Tuple.Create("GoTo", id, state));
        }

        public void GoTo(string id)
        {
            GoTo(id, null);
        }

        public string CurrentPageId
        {
            get { return null; }
        }

        public void Activate()
        {
            Calls.Add(Tuple.Create("Activate", (string)null, (object)null));
        }
    }
}
