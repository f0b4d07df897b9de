/*
 * Adapts a delegate and an optional predicate to the WPF ICommand interface. Each parameter is
 * cast to T before either delegate is called.
 */
using System;
using System.Windows.Input;

namespace Pritebex.Toolkit
{
    /// <summary>
    /// Command that runs a delegate. Its state is not polled: CanExecuteChanged is raised only by
    /// RaiseCanExecuteChanged.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            // A null predicate is allowed and means the command can always execute.
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // (T)parameter throws InvalidCastException for a parameter of another type, and
            // NullReferenceException for null when T is a value type.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            // Copying the event to a local keeps an unsubscribe between the check and the call
            // from leaving it null.
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
