/*
 * Window helpers built on native calls: restoring a minimized window, forcing a window to the
 * foreground, and showing a popup near the bottom-right of the work area that hides itself once it
 * loses activation. PopupAsync wires three handlers that remove themselves. Activated runs once:
 * it arms Deactivated, repositions the window and forces it forward. Deactivated removes itself
 * and the size handler, then hides the window later through the dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;
using Pritebex.Toolkit.Behaviors;
using Pritebex.Toolkit.Input;
using Pritebex.Win32;

namespace Pritebex.Toolkit.Controls {
	public static class WindowExtensions {
		public static Boolean Restore(this Window window) {
			if (window == null) {
				throw new ArgumentNullException("window");
			}
			// This needs the window's HwndSource, which exists only after the window has been
			// shown. Before that the cast yields null, and reading Handle throws
			// NullReferenceException.
			var hWnd = ((PresentationSource.FromVisual(window) as HwndSource).Handle);
			return SafeNativeMethods.ShowWindow(hWnd, SafeNativeMethods.ShowWindowCommand.SW_RESTORE);
		}

		public static Boolean ForceActivate(this Window window) {
			if (window == null) {
				throw new ArgumentNullException("window");
			}
			window.Activate();
			return window.ForceBringToForeground();
		}

		public static Boolean ForceBringToForeground(this Window window) {
			if (window == null) {
				throw new ArgumentNullException("window");
			}
			var foreground = SafeNativeMethods.GetForegroundWindow();
			var helper = new WindowInteropHelper(window);
			if (foreground != helper.Handle) {
				// SetForegroundWindow is called while Keyboard.Press holds Key.Menu (Alt), which
				// lasts only for this using block.
				using (Keyboard.Press(Key.Menu)) {
					return SafeNativeMethods.SetForegroundWindow(helper.Handle);
				}
			}
			return true;
		}

		public static void PopupAsync(this Window window, Point position) {
			if (window == null) {
				throw new ArgumentNullException("window");
			}

			if (!window.IsActive) {
				var activated = default(EventHandler);
				var deactivated = default(EventHandler);
				var sizeChanged = default(SizeChangedEventHandler);

				sizeChanged = (s2, e2) => RepositionTrayWindow(window, position);
				deactivated = delegate {
					window.Deactivated -= deactivated;
					window.SizeChanged -= sizeChanged;
					window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
						window.Hide();
					}));
				};
				activated = (s1, e1) => {
					window.Activated -= activated;
					window.Deactivated += deactivated;

					RepositionTrayWindow(window, position);
					window.ForceBringToForeground();
				};
				window.SizeChanged += sizeChanged;
				window.Activated += activated;
				try {
					window.Show();
				} catch (XamlParseException e) {
					Tracing.Error("Unexpected: The Xaml parse error when try to show window: {0}", e);
				}
			}
		}

		private static void RepositionTrayWindow(Window window, Point position) {
			var bounds = SystemParameters.WorkArea;
			var delta = WindowBehavior.GetIsAeroBorderEnabled(window) ? 10 : 0;
			var top = bounds.Bottom - window.ActualHeight - delta;
			var left = bounds.Right - window.ActualWidth - delta;

			// Example: work area 1920 wide, window 300 wide, no Aero delta. Left is capped at
			// 1620, so a position with X of 1800 gives 1620, and one with X of 1000 gives 850.
			window.Left = Math.Min(position.X - (window.ActualWidth / 2), left);
			window.Top = top;
		}
	}
}
