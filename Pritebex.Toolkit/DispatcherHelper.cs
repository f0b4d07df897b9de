using System;
using System.Windows.Threading;

namespace Pritebex.Toolkit
{
    public static class DispatcherHelper
    {
        /// <summary>
        /// Runs a nested message loop that nothing here ever ends, so it returns only when the
        /// dispatcher shuts down.
        /// </summary>
        public static void WaitForShutdown()
        {
            var frame = new DispatcherFrame();
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Keeps the UI responsive while blocking the caller for timeout milliseconds in a nested
        /// loop.
        /// </summary>
        public static void Wait(int timeout)
        {
            var frame = new DispatcherFrame();
            var timer = new DispatcherTimer();
            EventHandler wait = null;
            wait = (s, e) =>
                   {
                       // Unhooking and stopping first makes the timer fire only once.
                       timer.Tick -= wait;
                       timer.Stop();
                       frame.Continue = false;
                   };
            timer.Tick += wait;
            timer.Interval = TimeSpan.FromMilliseconds(timeout);
            timer.Start();
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Repeats the specified action until the interval and wait for end.
        /// </summary>
        /// <param name="interval">The interval in millisecond.</param>
        /// <param name="action">The action to be repeated.</param>
        public static void RepeatAndWait(int interval, Func<bool> action)
        {
            RepeatAndWait(interval, action, 0);
        }

        /// <summary>
        /// Repeats the specified action for a certain times until the interval.
        /// If there are no more repeat, wait for end.
        /// </summary>
        /// <param name="interval">The interval in millisecond.</param>
        /// <param name="action">The action to be repeated.</param>
        /// <param name="times">The number of times to repeat.</param>
        public static void RepeatAndWait(int interval, Func<bool> action, int times)
        {
            // Calls action at once and repeats every interval until it returns true; times counts
            // the first call, and 0 or less repeats without end.
            if(action == null)
            {
                throw new ArgumentNullException("action");
            }
            if (!action())
            {
                // times of 1 allows only the call already made; 3 leaves 2 further calls for the
                // operation.
                if (times <= 0 || times > 1)
                {
                    var operation = new DispatcherRepeatOperation(action, interval, --times);
                    operation.StartAndWait();
                }
            }
        }

        /// <summary>
        /// Repeats the specified action until the interval.
        /// </summary>
        /// <param name="interval">The interval in millisecond.</param>
        /// <param name="action">The action to be repeated.</param>
        /// <returns>The repeat operation.</returns>
        public static DispatcherRepeatOperation Repeat(int interval, Func<bool> action)
        {
            return Repeat(interval, action, 0);
        }

        /// <summary>
        /// Repeats the specified action for a certain times until the interval.
        /// </summary>
        /// <param name="interval">The interval in millisecond.</param>
        /// <param name="action">The action to be repeated.</param>
        /// <param name="times">The number of times to repeat.</param>
        /// <returns>The repeat operation.</returns>
        public static DispatcherRepeatOperation Repeat(int interval, Func<bool> action, int times)
        {
            return Repeat(interval, action, times, null);
        }

        /// <summary>
        /// Repeats the specified action for a certain times until the interval.
        /// </summary>
        /// <param name="interval">The interval in millisecond.</param>
        /// <param name="action">The action to be repeated.</param>
        /// <param name="times">The number of times to repeat.</param>
        /// <param name="exitAction">The exit action when loop should end.</param>
        /// <returns>The repeat operation.</returns>
        public static DispatcherRepeatOperation Repeat(int interval, Func<bool> action, int times, Action exitAction)
        {
            if(action == null)
            {
                throw new ArgumentNullException("action");
            }
            // Returns null after the action has already succeeded or its single call is used up;
            // exitAction runs then too.
            if (!action() && (times <= 0 || times > 1))
            {
                var operation = new DispatcherRepeatOperation(action, interval, times -= 1, exitAction);
                operation.Start();
                return operation;
            }
            if (exitAction != null)
            {
                exitAction();
            }
            return null;
        }

        /// <summary>
        /// Invokes the specified action after the timeout.
        /// </summary>
        /// <param name="timeout">The timeout in millisecond.</param>
        /// <param name="action">The action to be invoked.</param>
        /// <returns>The delay operation.</returns>
        public static DispatcherDelayOperation DelayInvoke(int timeout, Action action)
        {
            return new DispatcherDelayOperation(action, timeout);
        }
    }

    /// <summary>
    /// Timer-driven repetition that stops when the action returns true or the remaining count
    /// reaches zero.
    /// </summary>
    public sealed class DispatcherRepeatOperation
    {
        private DispatcherFrame _dispatcherFrame;
        private DispatcherTimer _timer;
        private Func<bool> _action;
        private int _repeat;
        private Action _exitAction;

        public DispatcherRepeatOperation(Func<bool> action, int interval, int repeat)
            : this(action, interval, repeat, null)
        { }

        public DispatcherRepeatOperation(Func<bool> action, int interval, int repeat, Action exitAction)
        {
            if(action == null)
            {
                throw new ArgumentNullException("action");
            }
            _action = action;
            _repeat = repeat;
            _exitAction = exitAction;
            _timer = new DispatcherTimer();
            _timer.Tick += Timer_Tick;
            _timer.Interval = TimeSpan.FromMilliseconds(interval);
        }

        public void StartAndWait()
        {
            // Each operation starts only once and cannot restart after Cancel.
            if(_timer == null || _dispatcherFrame != null)
            {
                throw new InvalidOperationException();
            }
            _dispatcherFrame = new DispatcherFrame();
            _timer.Start();
            Dispatcher.PushFrame(_dispatcherFrame);
        }

        public void Start()
        {
            if (_timer == null || _dispatcherFrame != null)
            {
                throw new InvalidOperationException();
            }
            _timer.Start();
        }

        /// <summary>
        /// Returns true only when it ended a frame pushed by StartAndWait.
        /// </summary>
        public bool Cancel()
        {
            if (_timer != null)
            {
                _timer.Tick -= Timer_Tick;
                _timer.Stop();
                _timer = null;
            }
            
            if (_dispatcherFrame != null)
            {
                _dispatcherFrame.Continue = false;
                _dispatcherFrame = null;
                return true;
            }
            else
            {
                // Without a waiting frame the callbacks are released as well.
                _action = null;
                _exitAction = null;
            }
            return false;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            bool res = _action();

            // A count of 0 or below never decrements, so only a true result stops the loop.
            if (_repeat > 0)
            {
                _repeat--;
            }

            // exitAction runs before Cancel.
            if (res || _repeat == 0)
            {
                if (_exitAction != null)
                {
                    _exitAction();
                }
                Cancel();
            }
        }
    }

    /// <summary>
    /// Runs an action once after timeout milliseconds unless cancelled first.
    /// </summary>
    public sealed class DispatcherDelayOperation
    {
        private DispatcherTimer _timer;
        private Action _action;

        public DispatcherDelayOperation(Action action, int timeout)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            if (timeout <= 0)
            {
                throw new ArgumentException("The timeout is invalid.");
            }

            _action = action;
            _timer = new DispatcherTimer();
            _timer.Tick += Timer_Tick;
            _timer.Interval = TimeSpan.FromMilliseconds(timeout);
            _timer.Start();
        }

        /// <summary>
        /// Returns true when a pending timer was stopped; a second call returns false.
        /// </summary>
        public bool Cancel()
        {
            if (_timer != null)
            {
                _timer.Tick -= Timer_Tick;
                _timer.Stop();
                _timer = null;
                return true;
            }
            else
            {
                _action = null;
            }
            return false;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            _action();
            Cancel();
        }
    }
}
