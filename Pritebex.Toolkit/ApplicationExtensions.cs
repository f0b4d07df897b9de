/*
 * Extension methods on a WPF Application that find one of its windows and either bring it forward
 * or return it or its native handle. Activate prefers MainWindow and falls back to the first
 * window in Application.Windows, while ActivateWindow picks the first window that matches a
 * caller's predicate. Both show the window, restore it through WindowExtensions.Restore if it is
 * minimized, and return the result of Window.Activate, or false when no window is found. Each
 * handle method wraps its window counterpart and returns IntPtr.Zero when that finds nothing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Pritebex.Toolkit.Controls;

namespace Pritebex.Toolkit {
	public static class ApplicationExtensions {
		public static Boolean Activate(this Application application) {
			if (application == null) {
				throw new ArgumentNullException("application");
			}

			var window = application.MainWindow ?? application.Windows.OfType<Window>().FirstOrDefault();
			if (window != null) {
				// Show comes before Restore because Restore needs the window's HwndSource, which
				// exists only once the window has been shown.
				window.Show();
				if (window.WindowState == WindowState.Minimized) {
					window.Restore();
				}
				return window.Activate();
			}
			return false;
		}

		public static Boolean ActivateWindow(this Application application, Func<Window, Boolean> predicate) {
			if (application == null) {
				throw new ArgumentNullException("application");
			}

			var window = application.Windows.OfType<Window>().FirstOrDefault(predicate);
			if (window != null) {
				window.Show();
				if (window.WindowState == WindowState.Minimized) {
					window.Restore();
				}
				return window.Activate();
			}
			return false;
		}

		public static Window GetActiveWindow(this Application application) {
			if (application == null) {
				throw new ArgumentNullException("application");
			}

			// SingleOrDefault returns null when no window is active and throws
			// InvalidOperationException if more than one window reports IsActive.
			return application.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
		}

		public static IntPtr GetActiveWindowHandle(this Application application) {
			var window = application.GetActiveWindow();
			return (window != null) ? new WindowInteropHelper(window).Handle : IntPtr.Zero;
		}

		public static Window GetFirstVisibleWindow(this Application application) {
			if (application == null) {
				throw new ArgumentNullException("application");
			}

			return application.Windows.OfType<Window>().FirstOrDefault(x => x.IsVisible);
		}

		public static IntPtr GetFirstVisibleWindowHandle(this Application application) {
			var window = application.GetFirstVisibleWindow();
			return (window != null) ? new WindowInteropHelper(window).Handle : IntPtr.Zero;
		}

		public static Window GetFirstWindow(this Application application) {
			if (application == null) {
				throw new ArgumentNullException("application");
			}

			return application.Windows.OfType<Window>().FirstOrDefault();
		}

		public static IntPtr GetFirstWindowHandle(this Application application) {
			var window = application.GetFirstWindow();
			return (window != null) ? new WindowInteropHelper(window).Handle : IntPtr.Zero;
		}
	}
}
