using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Wcct.Tests.Awic
{
    /// <summary>
    /// Runs posted work in order on one thread of its own, as a UI thread would; what throws there
    /// is kept, not lost on the channel's thread.
    /// </summary>
    internal sealed class WorkerSynchronizationContext : SynchronizationContext, IDisposable
    {
        private readonly BlockingCollection<Tuple<SendOrPostCallback, object>> _work = new BlockingCollection<Tuple<SendOrPostCallback, object>>();
        private readonly Thread _thread;
        public readonly ConcurrentQueue<Exception> Errors = new ConcurrentQueue<Exception>();

        public WorkerSynchronizationContext()
        {
            _thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var item in _work.GetConsumingEnumerable())
                {
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception ex)
                    {
                        Errors.Enqueue(ex);
                    }
                }
            });
            _thread.IsBackground = true;
            _thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            try
            {
                _work.Add(Tuple.Create(d, state));
            }
            catch (InvalidOperationException)
            {
                // Disposed: the work is dropped, as a closed window's would be.
            }
        }

        /// <summary>Runs the function on the worker thread and waits for its result.</summary>
        public T Run<T>(Func<T> function)
        {
            var result = default(T);
            using (var done = new ManualResetEventSlim())
            {
                Post(state => { try { result = function(); } finally { done.Set(); } }, null);
                done.Wait(10000);
            }
            return result;
        }

        public void Dispose()
        {
            _work.CompleteAdding();
            _thread.Join(5000);
        }
    }
}
