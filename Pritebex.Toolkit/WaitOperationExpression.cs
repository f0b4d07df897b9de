/*
 * Wraps one wait operation at a time from a WaitOperationManager. Activate creates the operation
 * with the current timeout, TryCancel cancels and drops it, TryWait blocks on it, and a timeout
 * also drops it. A lock guards the operation field against these racing one another, and the
 * manager is held only weakly.
 */
using System;

namespace Pritebex.Toolkit
{
  public sealed class WaitOperationExpression
  {
    public WaitOperationExpression(WaitOperationManager manager, int timeout)
    {
      if (manager == null)
      {
        throw new ArgumentNullException("manager");
      }

      _manager = new WeakReference(manager);
      _timeout = timeout;
    }

    /// <summary>
    /// A new value applies from the next Activate; an operation already running keeps its timeout.
    /// </summary>
    public int Timeout
    {
      get { return _timeout; }
      set { _timeout = value; }
    }

    public bool IsActive
    {
      get { return _operation != null; }
    }

    public void Activate()
    {
      lock (_syncRoot)
      {
        if (_operation != null)
        {
          throw new InvalidOperationException("There is an operation referenced already.");
        }

        _operation = OperationManager.CreateOperation(_timeout);
        _operation.TimedOut += WaitOperation_Timedout;
      }
    }

    public bool TryCancel()
    {
      lock (_syncRoot)
      {
        if (_operation != null)
        {
          _operation.Cancel();
          _operation.TimedOut -= WaitOperation_Timedout;

          _operation = null;
          return true;
        }
      }

      return false;
    }

    public bool TryWait()
    {
      // The field is read once and the wait happens outside the lock, so TryCancel and the timeout
      // handler can still take the lock while this blocks.
      var operation = _operation;
      if (operation != null)
      {
        operation.Wait();
        return true;
      }

      return false;
    }

    private WaitOperationManager OperationManager
    {
      // The manager is held weakly, so this object does not keep it alive.
      get { return (WaitOperationManager)_manager.Target; }
    }

    private void WaitOperation_Timedout(object sender, EventArgs e)
    {
      lock (_syncRoot)
      {
        // After a timeout the expression is inactive and Activate may be called again. A cancel
        // that came first has already dropped the operation, and a later one is not this.
        if (_operation == sender)
        {
          _operation.TimedOut -= WaitOperation_Timedout;
          _operation = null;
        }
      }
    }

    private readonly WeakReference _manager;
    private readonly object _syncRoot = new object();
    private int _timeout;
    private IWaitOperation _operation;
  }
}
