using System;
using System.Collections.Generic;
using System.Threading;

namespace Pritebex.Toolkit
{
    /// <summary>
    /// Specifies a manager, that is used for manipulation <see cref="WaitOperation"/> objects.
    /// </summary>
    public sealed class WaitOperationManager : IDisposable
    {
        private sealed class WaitOperation : IWaitOperation, IDisposable
        {
            #region Fields

            private readonly object _syncRoot;
            /// <summary>
            /// Weak reference, so an outstanding operation does not keep its manager alive. Cancel
            /// throws InvalidOperationException once the manager has been collected.
            /// </summary>
            private readonly WeakReference _manager;
            private readonly DateTime _creationTime;
            private readonly TimeSpan _waitTime;
            private ManualResetEvent _event;
            private bool _isReset;
            private EventHandler _timedOut;

            #endregion

            #region Constructors

            internal WaitOperation(int time, WaitOperationManager manager)
            {
                if (manager == null)
                {
                    throw new ArgumentNullException("manager");
                }

                _manager = new WeakReference(manager);
                _syncRoot = new object();
                _creationTime = DateTime.Now;
                _waitTime = TimeSpan.FromMilliseconds(time);
            }

            #endregion

            #region Events

            /// <summary>
            /// Occurs when timeout has expired.
            /// </summary>
            public event EventHandler TimedOut
            {
                // Lock-free add and remove. The delegate is combined and swapped with
                // CompareExchange, and the loop retries if another thread changed _timedOut in
                // between.
                add
                {
                    EventHandler handler = _timedOut;
                    while (true)
                    {
                        var currentHandler = handler;
                        var newHandler = (EventHandler)Delegate.Combine(currentHandler, value);
                        handler = Interlocked.CompareExchange(ref _timedOut, newHandler, currentHandler);
                        if (handler == currentHandler)
                        {
                            break;
                        }
                    }
                }
                remove
                {
                    EventHandler handler = _timedOut;
                    while (true)
                    {
                        var currentHandler = handler;
                        var newHandler = (EventHandler)Delegate.Remove(currentHandler, value);
                        handler = Interlocked.CompareExchange(ref _timedOut, newHandler, currentHandler);
                        if (handler == currentHandler)
                        {
                            break;
                        }
                    }
                }
            }

            #endregion

            #region Methods

            private void RaiseTimedOut()
            {
                var handler = _timedOut;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Blocks the current thread until timeout has expired or the <see cref="Cancel()"/> method has called.
            /// </summary>
            public void Wait()
            {
                // Returns at once if the timeout has already passed, or if the operation was
                // already reset, since nothing would ever set a new event then. The event is
                // created lazily under the lock so that concurrent waiters share one instance.
                if (!this.IsTimedOut)
                {
                    ManualResetEvent temp = _event;
                    lock (_syncRoot)
                    {
                        if (_isReset)
                        {
                            return;
                        }
                        if (_event == null)
                        {
                            _event = new ManualResetEvent(false);
                        }
                        temp = _event;
                    }
                    // Waits outside the lock, so that Reset can take the lock while waiters are
                    // blocked. Reset closes the event only after setting it, so a closed event
                    // means the wait is over.
                    try
                    {
                        temp.WaitOne();
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }

            /// <summary>
            /// Cancels wait operation.
            /// </summary>
            /// <returns>true if this operation succeeded; otherwise, false.</returns>
            public bool Cancel()
            {
                WaitOperationManager manager = (WaitOperationManager)_manager.Target;
                if (manager != null)
                {
                    return manager.CancelOperation(this);
                }
                throw new InvalidOperationException();
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets a value indicating whether the <see cref="WaitTime"/> has expired.
            /// </summary>
            public bool IsTimedOut
            {
                // Expiry is checked against the wall clock, and the timer only observes it on its
                // ticks. The actual release can therefore lag by up to TIMER_INTERVAL.
                get { return (DateTime.Now - this.CreationTime) >= this.WaitTime; }
            }

            /// <summary>
            /// Drops the event and marks the operation reset, so a later Wait returns at once, then
            /// releases every blocked waiter. If requested, it raises TimedOut once and then clears
            /// all handlers. It runs for a timeout, for a cancel, and for Dispose.
            /// </summary>
            internal void Reset(bool raiseTimedout)
            {
                ManualResetEvent temp;
                lock (_syncRoot)
                {
                    temp = _event;
                    _event = null;
                    _isReset = true;
                }

                if (temp != null)
                {
                    temp.Set();
                    temp.Close();
                }

                if (raiseTimedout)
                {
                    RaiseTimedOut();
                }
                _timedOut = null;
            }

            public void Dispose()
            {
                this.Reset(false);
            }

            /// <summary>
            /// Gets the creation time of this wait operation.
            /// </summary>
            public DateTime CreationTime
            {
                get { return _creationTime; }
            }
            /// <summary>
            /// Gets the wait time of this wait operation.
            /// </summary>
            public TimeSpan WaitTime
            {
                get { return _waitTime; }
            }

            #endregion
        }

        #region Fields

        /// <summary>
        /// Polling period in ms for checking expiry.
        /// </summary>
        private const int TIMER_INTERVAL = 1000;
        private readonly object _syncRoot;
        private readonly Timer _timer;
        private readonly List<WaitOperation> _operations;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WaitOperationManager"/> class.
        /// </summary>
        public WaitOperationManager()
        {
            _syncRoot = new object();
            _timer = new Timer(TimerProc);
            _operations = new List<WaitOperation>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates new <see cref="IWaitOperation"/> object.
        /// </summary>
        /// <param name="timeout">The <see cref="IWaitOperation.WaitTime"/> property.</param>
        /// <returns>A new <see cref="IWaitOperation"/> object.</returns>
        public IWaitOperation CreateOperation(int timeout)
        {
            WaitOperation operation = new WaitOperation(timeout, this);
            lock (_syncRoot)
            {
                // The first operation starts the timer, with an immediate first tick. TimerProc
                // stops it again when the list empties.
                if (_operations.Count == 0)
                {
                    _timer.Change(0, TIMER_INTERVAL);
                }
                _operations.Add(operation);
            }
            return operation;
        }

        /// <summary>
        /// Returns false if the operation was already removed by a timeout or an earlier cancel, so
        /// it is disposed at most once through this path.
        /// </summary>
        private bool CancelOperation(WaitOperation operation)
        {
            if (operation == null)
            {
                throw new ArgumentNullException("operation");
            }

            lock (_syncRoot)
            {
                if (_operations.Remove(operation))
                {
                    operation.Dispose();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Iterates backward so that removing an item does not skip the next one. Reset runs after
        /// the manager lock is released, so TimedOut handlers may take locks held by a thread that
        /// is cancelling.
        /// </summary>
        private void TimerProc(Object state)
        {
            List<WaitOperation> timedOut = new List<WaitOperation>();
            lock (_syncRoot)
            {
                for (int i = _operations.Count - 1; i >= 0; i--)
                {
                    WaitOperation op = _operations[i];
                    if (op.IsTimedOut)
                    {
                        _operations.Remove(op);
                        timedOut.Add(op);
                    }
                }

                // Stops the timer when no operations remain. CreateOperation restarts it.
                if (_operations.Count == 0)
                {
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }

            foreach (WaitOperation op in timedOut)
            {
                op.Reset(true);
            }
        }

        /// <summary>
        /// Releases all resources used by the <see cref="WaitOperationManager"/>.
        /// </summary>
        public void Dispose()
        {
            _timer.Dispose();
            // Releases the waiters of the operations still pending, which no timer tick resets
            // any more.
            lock (_syncRoot)
            {
                foreach (WaitOperation op in _operations)
                {
                    op.Dispose();
                }
            }
        }

        #endregion
    }
}
