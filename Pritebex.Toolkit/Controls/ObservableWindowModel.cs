using System;
using System.ComponentModel;
using System.Windows;

namespace Pritebex.Toolkit.Controls
{
    /// <summary>
    /// View model that attaches to a window, becomes its DataContext and gates closing through
    /// weakly held Closing handlers.
    /// </summary>
    public class ObservableWindowModel : ObservableObject, IClosable
    {
        private Window _view;

        private readonly WeakDelegateManager WeakDelegateManager = new WeakDelegateManager();

        /// <summary>
        /// Closed has the same delegate type as Disposing, so its handlers are kept apart.
        /// </summary>
        private readonly WeakDelegateManager ClosedDelegateManager = new WeakDelegateManager();

        private bool _isClosing;

        public Window View
        {
            get
            {
                return _view;
            }
            set
            {
                // Reassigning the same window is a no-op, so handlers are never attached twice.
                if (!ReferenceEquals(_view, value))
                {
                    var oldView = _view;
                    if (oldView != null)
                    {
                        oldView.Closing -= OnViewClosing;
                        oldView.Closed -= OnViewClosed;

                        // Detaching clears the old window's DataContext so it no longer binds to
                        // this model.
                        oldView.DataContext = null;
                    }

                    _view = value;

                    if (_view != null)
                    {
                        _view.Closing += OnViewClosing;
                        _view.Closed += OnViewClosed;

                        _view.DataContext = this;
                    }

                    // Runs after the new window is wired, so overrides see the final state.
                    OnViewChanged(_view, oldView);
                }
            }
        }

        protected virtual void OnViewChanged(Window newView, Window oldView)
        {
        }

        protected virtual void OnViewClosing(object sender, CancelEventArgs e)
        {
            // A close that did not come through Close(), such as the title bar button, is gated
            // by the Closing handlers first.
            if (!_isClosing && !TryClose())
            {
                e.Cancel = true;
                return;
            }

            // Disposing fires on every window Closing event the handlers agreed to, even when a
            // later window handler cancels the close.
            RaiseDisposing();
        }

        protected virtual void OnViewClosed(object sender, EventArgs e)
        {
            // Once the window has closed, this unhooks its events and releases it.
            View = null;
            RaiseClosed();
        }

        public event CancelEventHandler Closing
        {
            add
            {
                WeakDelegateManager.Add(value);
            }
            remove
            {
                WeakDelegateManager.Remove(value);
            }
        }

        public event EventHandler Disposing
        {
            add
            {
                WeakDelegateManager.Add(value);
            }
            remove
            {
                WeakDelegateManager.Remove(value);
            }
        }

        public event EventHandler Closed
        {
            add
            {
                ClosedDelegateManager.Add(value);
            }
            remove
            {
                ClosedDelegateManager.Remove(value);
            }
        }

        private void RaiseDisposing()
        {
            foreach (var disposing in WeakDelegateManager.Enumerate<EventHandler>())
            {
                disposing(this, EventArgs.Empty);
            }
        }

        private void RaiseClosed()
        {
            foreach (var closed in ClosedDelegateManager.Enumerate<EventHandler>())
            {
                closed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops at the first handler that sets Cancel, so later handlers are not called.
        /// </summary>
        private bool TryClose()
        {
            var args = new CancelEventArgs();
            foreach (var closing in WeakDelegateManager.Enumerate<CancelEventHandler>())
            {
                closing(this, args);
                if (args.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanClose()
        {
            return !_isClosing;
        }

        /// <summary>
        /// The _isClosing flag blocks reentry while the Closing handlers and the window's close
        /// run; it is reset once they return, whether the close went through or was cancelled.
        /// </summary>
        public void Close()
        {
            if (_isClosing)
            {
                return;
            }

            _isClosing = true;

            if (TryClose())
            {
                var view = View;
                if (view != null)
                {
                    // The window is closed only after every Closing handler agreed; with no window
                    // attached nothing more happens.
                    view.Close();
                }
            }

            _isClosing = false;
        }
    }
}
