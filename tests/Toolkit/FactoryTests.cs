/*
 * Covers three toolkit pieces: the cache modes of Factory, the cancel, time-out and dispose rules
 * of WaitOperationManager, and the lazy type mappings of ServiceKit resolved through
 * ServiceLocator. ServiceKitTests changes static registrations, so it sits in the "Ports"
 * collection, which xUnit never runs in parallel with the other classes there.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Extensibility;
using Xunit;

namespace Wcct.Tests.Toolkit
{
    public class FactoryTests
    {
        [Fact]
        public void CacheModesDecideWhetherAnInstanceIsReused()
        {
            // The creator lambda returns a new object on each call, so any reuse must come from
            // the cache mode.
            var factory = new Factory<object, string>(m => new object(), "metadata");

            // GC.KeepAlive at the end keeps this instance reachable through the Clr comparison, so
            // a collection between the calls can't change the result.
            object clr = factory.GetOrCreate(FactoryCacheMode.Clr);

            Assert.NotSame(factory.GetOrCreate(FactoryCacheMode.None), factory.GetOrCreate(FactoryCacheMode.None));
            Assert.Same(factory.GetOrCreate(FactoryCacheMode.Singleton), factory.GetOrCreate(FactoryCacheMode.Singleton));
            Assert.Same(clr, factory.GetOrCreate(FactoryCacheMode.Clr));
            GC.KeepAlive(clr);
        }
    }

    public class WaitOperationManagerTests
    {
        [Fact]
        public void TimedOutHandlerMayWaitForTheThreadThatCancelsTheOperation()
        {
            var manager = new WaitOperationManager();
            // Reads the private _syncRoot field so the test can hold the manager's own lock.
            object managerLock = typeof(WaitOperationManager).GetField("_syncRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            object expressionLock = new object();
            var entered = new ManualResetEventSlim();
            // Holding expressionLock, this thread subscribes a handler that blocks on that lock,
            // waits until the handler has started, and then cancels. If Cancel waited for the
            // running handler, the two threads would wait on each other.
            var canceller = new Thread(() =>
            {
                lock (expressionLock)
                {
                    IWaitOperation operation;
                    // Holds back the first tick until the handler is subscribed.
                    lock (managerLock)
                    {
                        operation = manager.CreateOperation(0);
                        operation.TimedOut += (s, e) =>
                        {
                            entered.Set();
                            lock (expressionLock)
                            {
                            }
                        };
                    }
                    // At this point the handler is running and stuck on expressionLock, so Cancel
                    // must return without waiting for it.
                    entered.Wait();
                    operation.Cancel();
                }
            });
            // A background thread can't keep the test process alive if it deadlocks.
            canceller.IsBackground = true;
            canceller.Start();

            // The 5 s limit turns a deadlock into a test failure.
            Assert.True(canceller.Join(5000));
            manager.Dispose();
        }

        [Fact]
        public void WaitReturnsForAnOperationCancelledBeforeIt()
        {
            var manager = new WaitOperationManager();
            IWaitOperation operation = manager.CreateOperation(60000);

            Assert.True(operation.Cancel());
            // Wait on the already cancelled operation must return at once instead of running out
            // its 60000 ms timeout.
            Assert.True(Task.Run(() => operation.Wait()).Wait(5000));
            manager.Dispose();
        }

        [Fact]
        public void DisposeReleasesTheWaitersOfPendingOperations()
        {
            var manager = new WaitOperationManager();
            IWaitOperation operation = manager.CreateOperation(60000);
            Task waiter = Task.Run(() => operation.Wait());

            // Dispose must release the blocked Wait well before its 60000 ms timeout.
            manager.Dispose();

            Assert.True(waiter.Wait(5000));
        }
    }

    public interface IPendingService
    {
    }

    /// <summary>
    /// IsDisposed lets the test see that ServiceKit.Close disposes the instance it created.
    /// </summary>
    public sealed class PendingService : IPendingService, IDisposable
    {
        public bool IsDisposed;

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    [Collection("Ports")]
    public class ServiceKitTests
    {
        [Fact]
        public void PendingTypeMappingIsCreatedOnlyByTheLookupWithoutFallback()
        {
            // Clears any registrations left by other tests before this one registers its own
            // mapping.
            ServiceKit.Close();
            ServiceKit.Register<IPendingService, PendingService>();

            // The overload taking an argument, here null, doesn't create the pending instance and
            // returns null. Only the parameterless call below creates it, and later lookups then
            // return that same object.
            IPendingService beforeCreation = ServiceLocator.GetInstance<IPendingService>(null);
            var created = (PendingService)ServiceLocator.GetInstance<IPendingService>();
            IPendingService afterCreation = ServiceLocator.GetInstance<IPendingService>(null);
            // Close must dispose the created instance and drop the mapping, as the last two
            // asserts check.
            ServiceKit.Close();

            Assert.Null(beforeCreation);
            Assert.Same(created, afterCreation);
            Assert.True(created.IsDisposed);
            Assert.Null(ServiceLocator.GetInstance<IPendingService>(null));
        }
    }
}
