/*
 * Holds at most one window at a time, created on demand by a factory and dropped when it closes.
 * Execute builds the window only while none exists, runs the optional init callback, and hooks
 * Closing and Closed. Show and Close act on the current window and return false when there is
 * none. On Closed, the data context is unloaded if it implements IUnloadable, and View becomes
 * null so the next Execute builds a fresh window. A collection is then queued on the thread pool.
 */
using System;
using System.Threading;
using System.Windows;

namespace Pritebex.Toolkit.Controls {
	public class WindowExpression {
		private readonly Func<Object[], Window> _creator;
		private readonly Action<Window> _init;
		private readonly Action<Window> _closing;

		public static WindowExpression Build<TWindow, TData>() where TWindow : Window {
			return new WindowExpression(CreateWindow<TWindow, TData>);
		}

		public static WindowExpression Build<TWindow>() where TWindow : Window {
			return new WindowExpression(CreateWindow<TWindow>);
		}

		public static WindowExpression Build<TWindow>(Action<Window> init, Action<Window> closing) where TWindow : Window {
			return new WindowExpression(CreateWindow<TWindow>, init, closing);
		}

		private static Window CreateWindow<TWindow, TData>(Object[] args) where TWindow : Window {
			var window = Activator.CreateInstance<TWindow>();
			// The args go to the constructor of the data context, not of the window. Activator
			// throws MissingMethodException when no constructor of TData matches them.
			var datacontext = Activator.CreateInstance(typeof(TData), args);
			window.DataContext = datacontext;
			return window;
		}

		private static Window CreateWindow<TWindow>(Object[] args) where TWindow : Window {
			var window = (Window)Activator.CreateInstance(typeof(TWindow), args);
			return window;
		}

		public WindowExpression(Func<Object[], Window> creator) {
			if (creator == null) {
				throw new ArgumentNullException("creator");
			}
			_creator = creator;
		}

		public WindowExpression(Func<Object[], Window> creator, Action<Window> init, Action<Window> closing) {
			if (creator == null) {
				throw new ArgumentNullException("creator");
			}

			_creator = creator;
			_init = init;
			_closing = closing;
		}

		public Window View {
			get;
			private set;
		}

		public Boolean IsInvalid {
			get {
				return View == null;
			}
		}

		public Boolean Execute(params Object[] args) {
			if (View == null) {
				View = _creator(args);
				if (_init != null) {
					_init(View);
				}

				View.Closed += Window_Closed;
				View.Closing += Window_Closing;
				return true;
			}
			return false;
		}

		public Boolean Show() {
			if (View == null) {
				return false;
			}

			// A visible window that is minimized is only restored; the Activate call below is
			// skipped in that case.
			if (View.IsVisible && View.WindowState == WindowState.Minimized) {
				return View.Restore();
			}

			View.Show();
			return View.Activate();
		}

		public Boolean ExecuteAndShow(params Object[] args) {
			Execute(args);
			return Show();
		}

		public Boolean Close() {
			if (View == null) {
				return false;
			}

			View.Close();
			return true;
		}

		private void Window_Closed(Object sender, EventArgs e) {
			var unloadable = View.DataContext as IUnloadable;
			View.Closed -= Window_Closed;
			if (unloadable != null) {
				unloadable.Unload();
			}
			View = null;

			ThreadPool.QueueUserWorkItem(s => ExperimentalGC.Collect());
		}

		private void Window_Closing(Object sender, EventArgs e) {
			if (_closing != null) {
				_closing(View);
			}
			// Unsubscribing on the first Closing means _closing runs once per window, even if that
			// close is later cancelled.
			View.Closing -= Window_Closing;
		}
	}
}
