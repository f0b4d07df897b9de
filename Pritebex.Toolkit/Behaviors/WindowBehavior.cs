/*
 * Attached properties give WPF windows a DWM glass frame and custom title-bar handling.
 * IsAutoAeroBorder and AeroBorderThickness each create a per-window behavior object. That object
 * is stored in a private attached property and removed when the window closes. Each behavior hooks
 * the window's message loop once its HWND exists, and rebuilds the frame on theme or composition
 * messages. IsWin7ExtendedAeroArea lets Border elements join the recolored area list of their
 * window's AeroBorderBehavior, and IsTitlebar turns any element into a drag and
 * double-click-maximize area.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Collections.Generic;
using Pritebex.Win32;

namespace Pritebex.Toolkit.Behaviors
{
	public static class WindowBehavior
	{
		private const int WM_THEMECHANGED = 0x031A;
		private const int WM_DWMCOMPOSITIONCHANGED = 0x031E;
		/// <summary>
		/// This hit-test code is returned in place of every sizing edge, so the user cannot resize
		/// the window by dragging, even though ResizeMode is CanResize.
		/// </summary>
		private const int HTBORDER = 18;

		/// <summary>
		/// Setting true on a Window attaches a NoResizeFrameBorderBehavior, and setting false
		/// detaches and disposes it. Values set on other element types are ignored.
		/// </summary>
		public static readonly DependencyProperty IsAutoAeroBorderProperty =
			DependencyProperty.RegisterAttached(
			"IsAutoAeroBorder",
			typeof(bool),
			typeof(WindowBehavior),
			new PropertyMetadata(
				false,
				OnIsAutoAeroBorderChanged));
		
		/// <summary>
		/// Only the major version is checked, so version 6 and above counts as supported. It does
		/// not ask whether composition is on; IsAeroEnabled does that.
		/// </summary>
		public static bool IsAeroSupported
		{
			get
			{
				return (Environment.OSVersion.Version.Major > 5);
			}
		}

		public static bool GetIsAutoAeroBorder(DependencyObject obj)
		{
			return (bool) obj.GetValue(IsAutoAeroBorderProperty);
		}

		public static void SetIsAutoAeroBorder(DependencyObject obj, bool value)
		{
			obj.SetValue(IsAutoAeroBorderProperty, value);
		}

		/// <summary>
		/// True only when IsAutoAeroBorder has attached a behavior (which requires IsAeroSupported)
		/// and composition is on at this moment. Turning composition off later flips the result
		/// without touching the behavior.
		/// </summary>
		public static bool GetIsAeroBorderEnabled(Window window)
		{
			NoResizeFrameBorderBehavior behavior = GetNoResizeFrameBorderBehavior(window);
			return behavior != null && BehaviorBase.IsAeroEnabled;
		}

		#region NoResizeFrameBorderBehavior

		/// <summary>
		/// Holds the behavior per window, so later property changes and the Closed handler can find
		/// it, and keeps it reachable as long as the window is.
		/// </summary>
		private static readonly DependencyProperty NoResizeFrameBorderBehaviorProperty =
			DependencyProperty.RegisterAttached(
				"NoResizeFrameBorderBehavior",
				typeof(NoResizeFrameBorderBehavior),
				typeof(WindowBehavior),
				new PropertyMetadata((PropertyChangedCallback) null));

		/// <summary>
		/// Keeps a glass frame around a window that cannot be resized. ResizeMode follows the
		/// composition state, and the message hook blocks sizing at the edges.
		/// </summary>
		private sealed class NoResizeFrameBorderBehavior : BehaviorBase, IDisposable
		{
			public NoResizeFrameBorderBehavior(Window window)
				: base(window)
			{
				// The mode is applied now so it is right before the HWND exists. ResetFrameBorder
				// repeats the same check once the hook is in place.
				if (IsAeroEnabled)
				{
					window.ResizeMode = ResizeMode.CanResize;
				}
				else
				{
					window.ResizeMode = ResizeMode.NoResize;
				}

				window.SourceInitialized += OnWindowSourceInitialized;
				// A window that already has its handle raises no further SourceInitialized, so the
				// hook is added now.
				if (new WindowInteropHelper(window).Handle != IntPtr.Zero)
				{
					OnWindowSourceInitialized(window, EventArgs.Empty);
				}
			}

			private void OnWindowSourceInitialized(object sender, EventArgs e)
			{
				var window = (Window)sender;
				// The handler is removed on both paths, the event and the direct call from the
				// constructor, so the hook is added only once.
				window.SourceInitialized -= OnWindowSourceInitialized;
				IntPtr wnd = new WindowInteropHelper(window).Handle;
				_hwndSource = HwndSource.FromHwnd(wnd);
				_hwndSource.AddHook(WndProc);

				ResetFrameBorder();
			}

			private void ResetFrameBorder()
			{
				// Does nothing before SourceInitialized and after Dispose, when there is no
				// HwndSource to work with.
				if (_hwndSource == null)
				{
					return;
				}

				Window window = TargetWindow;
				if (IsAeroEnabled)
				{
					window.ResizeMode = ResizeMode.CanResize;

					// A transparent composition background lets the glass show where the client
					// area does not paint.
					_hwndSource.CompositionTarget.BackgroundColor = Colors.Transparent;

					// A fixed 10-pixel band on every side, passed as raw pixels with no DPI
					// conversion, unlike AeroBorderBehavior.
					SafeNativeMethods.MARGINS margins = new SafeNativeMethods.MARGINS
					{
						cxLeftWidth = 10, cxRightWidth = 10, cyTopHeight = 10, cyBottomHeight = 10,
					};
					SafeNativeMethods.DwmExtendFrameIntoClientArea(_hwndSource.Handle, ref margins);
				}
				else
				{
					window.ResizeMode = ResizeMode.NoResize;
				}
			}

			private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
			{
				// handled is set only for this message; every other message still reaches the
				// window's normal processing.
				if (msg == SafeNativeMethods.WM_NCHITTEST)
				{
					handled = true;
					// DefWindowProc supplies the standard hit-test code for the point. Only the
					// eight sizing codes are replaced: for example, HTBOTTOMRIGHT becomes
					// HTBORDER, while caption, client and button hits pass through unchanged.
					int result = SafeNativeMethods.DefWindowProc(hwnd, msg, wParam, lParam).ToInt32();
					switch (result)
					{
						case SafeNativeMethods.HTLEFT:
						case SafeNativeMethods.HTRIGHT:
						case SafeNativeMethods.HTTOP:
						case SafeNativeMethods.HTTOPLEFT:
						case SafeNativeMethods.HTTOPRIGHT:
						case SafeNativeMethods.HTBOTTOM:
						case SafeNativeMethods.HTBOTTOMLEFT:
						case SafeNativeMethods.HTBOTTOMRIGHT:
							result = HTBORDER;
							break;
					}
					return new IntPtr(result);
				}

				// Composition can be switched or the theme replaced at run time, so the mode and
				// margins are recomputed against the current state.
				if ((msg == WM_THEMECHANGED) || (msg == WM_DWMCOMPOSITIONCHANGED))
				{
					ResetFrameBorder();
				}

				// Returning zero without setting handled leaves these messages to default
				// processing.
				return IntPtr.Zero;
			}

			#region IDisposable Members

			public void Dispose()
			{
				// Clearing the field makes a second call do nothing.
				if (_hwndSource != null)
				{
					// The source belongs to the window, so only the hook is removed; disposing it
					// would destroy a window that is still open.
					_hwndSource.RemoveHook(WndProc);
					_hwndSource = null;
				}
			}

			#endregion

			private HwndSource _hwndSource;
		}

		private static NoResizeFrameBorderBehavior GetNoResizeFrameBorderBehavior(DependencyObject obj)
		{
			return (NoResizeFrameBorderBehavior) obj.GetValue(NoResizeFrameBorderBehaviorProperty);
		}

		private static void SetNoResizeFrameBorderBehavior(DependencyObject obj, NoResizeFrameBorderBehavior value)
		{
			obj.SetValue(NoResizeFrameBorderBehaviorProperty, value);
		}

		/// <summary>
		/// A second true reuses the existing behavior through GetOrCreate.
		/// </summary>
		private static void OnIsAutoAeroBorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Window window = d as Window;
			if (window != null)
			{
				if ((bool)e.NewValue)
				{
					if (IsAeroSupported)
					{
						GetOrCreateNoResizeBorderBehavior(window);
					}
					else
					{
						// Without DWM there is no glass to keep, so the window is made
						// non-resizable and no behavior is attached.
						window.ResizeMode = ResizeMode.NoResize;
					}
				}
				else
				{
					NoResizeFrameBorderBehavior behavior = GetNoResizeFrameBorderBehavior(window);
					if (behavior != null)
					{
						// The property is cleared before Dispose, so GetIsAeroBorderEnabled and
						// NoResizeWindow_Closed both see no behavior afterwards.
						SetNoResizeFrameBorderBehavior(window, null);
						behavior.Dispose();
					}
				}
			}
		}

		private static NoResizeFrameBorderBehavior GetOrCreateNoResizeBorderBehavior(Window window)
		{
			NoResizeFrameBorderBehavior behavior =
				GetNoResizeFrameBorderBehavior(window);
			if (behavior == null)
			{
				behavior = new NoResizeFrameBorderBehavior(window);
				SetNoResizeFrameBorderBehavior(window, behavior);
				// Subscribed only when a behavior is created; closing the window then unhooks that
				// behavior and clears the property.
				window.Closed += NoResizeWindow_Closed;
			}
			return behavior;
		}

		private static void NoResizeWindow_Closed(object sender, EventArgs e)
		{
			Window window = (Window)sender;
			window.Closed -= NoResizeWindow_Closed;
			NoResizeFrameBorderBehavior behavior = GetNoResizeFrameBorderBehavior(window);
			if (behavior != null)
			{
				behavior.Dispose();
				window.ClearValue(NoResizeFrameBorderBehaviorProperty);
			}
		}

		#endregion

		#region AeroBorderBehavior

		/// <summary>
		/// A change on a Window creates its AeroBorderBehavior on first use and passes the
		/// thickness in WPF units. Assigning a value equal to the current one, such as the zero
		/// default, raises no change callback and creates nothing.
		/// </summary>
		public static readonly DependencyProperty AeroBorderThicknessProperty =
			DependencyProperty.RegisterAttached(
				"AeroBorderThickness",
				typeof(Thickness),
				typeof(WindowBehavior),
				new PropertyMetadata(
					default(Thickness),
					OnAeroBorderThicknessChanged));

		private static readonly DependencyProperty AeroBorderBehaviorProperty =
			DependencyProperty.RegisterAttached(
				"AeroBorderBehavior",
				typeof(AeroBorderBehavior),
				typeof(WindowBehavior),
				new PropertyMetadata((PropertyChangedCallback) null));

		/// <summary>
		/// Extends glass by a configurable thickness and hides the system caption and icon. It also
		/// recolors registered Border elements: transparent under composition, otherwise one of two
		/// fixed brushes chosen by window activation.
		/// </summary>
		private sealed class AeroBorderBehavior : BehaviorBase, IDisposable
		{
			/// <summary>
			/// These static brushes are shared by every window that uses this behavior.
			/// </summary>
			public static readonly SolidColorBrush Win7NoAeroBorderActiveBackground =
				new SolidColorBrush(Color.FromRgb(185, 209, 234));
			public static readonly SolidColorBrush Win7NoAeroBorderInactiveBackground =
				new SolidColorBrush(Color.FromRgb(215, 228, 242));

			public AeroBorderBehavior(Window window)
				: base(window)
			{
				// The hook and margins are installed only from SourceInitialized. A thickness set
				// earlier is stored and applied there.
				window.SourceInitialized += OnWindowSourceInitialized;
			}

			public Thickness BorderThickness
			{
				get
				{
					return _thickness;
				}
				set
				{
					_thickness = value;
					// Before SourceInitialized there is no HwndSource; the value is kept, and
					// OnWindowSourceInitialized assigns it again.
					if (_hwndSource == null)
					{
						return;
					}

					ResetFrameBorder();
				}
			}

			public void AddExtendedAeroArea(Border area)
			{
				_extendedAeroAreas.Add(area);
				// The border is colored at once, because it will not be recolored until the next
				// activation or theme message.
				ResetExtendedAeroArea(area);
			}

			public bool RemoveExtendedAeroArea(Border area)
			{
				// Returns false if the border was never added. The border keeps its current
				// Background either way.
				return _extendedAeroAreas.Remove(area);
			}

			private static void SetWindowThemeAttribute(IntPtr hwnd, bool showCaption, bool showIcon)
			{
				// dwMask names both flags as the ones being set, so a flag left out of dwFlags
				// turns that element back on; passing true for both restores the caption and the
				// icon.
				SafeNativeMethods.WTA_OPTIONS wtaOptions = new SafeNativeMethods.WTA_OPTIONS
				{
					dwMask = SafeNativeMethods.WTNCA.NODRAWCAPTION | SafeNativeMethods.WTNCA.NODRAWICON
				};

				if (!showCaption)
				{
					wtaOptions.dwFlags |= SafeNativeMethods.WTNCA.NODRAWCAPTION;
				}
				if (!showIcon)
				{
					wtaOptions.dwFlags |= SafeNativeMethods.WTNCA.NODRAWICON;
				}

				SafeNativeMethods.SetWindowThemeAttribute(
					hwnd,
					SafeNativeMethods.WINDOWTHEMEATTRIBUTETYPE.WTA_NONCLIENT,
					ref wtaOptions,
					8);
			}

			private void OnWindowSourceInitialized(object sender, EventArgs e)
			{
				var window = (Window)sender;
				IntPtr wnd = new WindowInteropHelper(window).Handle;
				_hwndSource = HwndSource.FromHwnd(wnd);
				_hwndSource.AddHook(WndProc);

				// With both arguments false, the system draws neither caption text nor icon.
				SetWindowThemeAttribute(wnd, false, false);

				// The setter now sees _hwndSource and applies the stored thickness.
				BorderThickness = _thickness;

				window.SourceInitialized -= OnWindowSourceInitialized;
			}

			private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
			{
				if ((msg == WM_THEMECHANGED) || (msg == WM_DWMCOMPOSITIONCHANGED))
				{
					ResetFrameBorder();

					// Areas are painted with the inactive brush here, whatever the real activation
					// state, until the next WM_NCACTIVATE corrects them.
					ResetExtendedAeroAreas(false);
				}
				else if (msg == SafeNativeMethods.WM_NCACTIVATE)
				{
					// A nonzero wParam means the frame is being drawn as active.
					ResetExtendedAeroAreas(wParam.ToInt32() > 0);
				}

				return IntPtr.Zero;
			}
			
			private void ResetFrameBorder()
			{
				Window window = TargetWindow;

				// Set to transparent for "see through" glass
				if (IsAeroEnabled)
				{
					window.Background = Brushes.Transparent;
					_hwndSource.CompositionTarget.BackgroundColor = Colors.Transparent;

					// TransformFromDevice maps device pixels to WPF units, so dividing by its
					// scale turns the thickness back into pixels. At 144 DPI, M11 is 96/144 ≈
					// 0.667, so a Left of 10 gives 15 pixels; the int cast truncates, so 7.5
					// becomes 7.
					var deviceToWpfTransform = _hwndSource.CompositionTarget.TransformFromDevice;
					var margins = new SafeNativeMethods.MARGINS()
					{
						cxLeftWidth = (int)(this._thickness.Left / deviceToWpfTransform.M11),
						cxRightWidth = (int)(this._thickness.Right / deviceToWpfTransform.M11),
						cyTopHeight = (int)(this._thickness.Top / deviceToWpfTransform.M22),
						cyBottomHeight = (int)(this._thickness.Bottom / deviceToWpfTransform.M22)
					};
					SafeNativeMethods.DwmExtendFrameIntoClientArea(_hwndSource.Handle, ref margins);
				}
				else
				{
					// Without composition the margins are not touched, and the window takes the
					// system control color.
					window.Background = SystemColors.ControlBrush;
					_hwndSource.CompositionTarget.BackgroundColor = SystemColors.ControlColor;
				}
			}
			
			private void ResetExtendedAeroAreas(bool active)
			{
				if (IsAeroEnabled)
				{
					_extendedAeroAreas.ForEach(border => { border.Background = Brushes.Transparent; });
				}
				else if (active)
				{
					_extendedAeroAreas.ForEach(
						border => { border.Background = Win7NoAeroBorderActiveBackground; });
				}
				else
				{
					_extendedAeroAreas.ForEach(
						border => { border.Background = Win7NoAeroBorderInactiveBackground; });
				}
			}

			/// <summary>
			/// Used for a single newly added border, when no activation message is at hand, so it
			/// reads IsActive directly.
			/// </summary>
			private void ResetExtendedAeroArea(Border border)
			{
				if (IsAeroEnabled)
				{
					border.Background = Brushes.Transparent;
				}
				else
				{
					Window window = TargetWindow;
					if (window.IsActive)
					{
						border.Background = Win7NoAeroBorderActiveBackground;
					}
					else
					{
						border.Background = Win7NoAeroBorderInactiveBackground;
					}
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
				if (_hwndSource != null)
				{
					_hwndSource.RemoveHook(WndProc);
					_hwndSource.Dispose();
					_hwndSource = null;
				}
			}

			#endregion

			/// <summary>
			/// Holds strong references to the registered borders. Entries leave only through
			/// RemoveExtendedAeroArea.
			/// </summary>
			private readonly List<Border> _extendedAeroAreas = new List<Border>();
			private HwndSource _hwndSource;
			private Thickness _thickness;
		}

		public static Thickness GetAeroBorderThickness(DependencyObject obj)
		{
			return (Thickness) obj.GetValue(AeroBorderThicknessProperty);
		}

		public static void SetAeroBorderThickness(DependencyObject obj, Thickness value)
		{
			obj.SetValue(AeroBorderThicknessProperty, value);
		}

		private static AeroBorderBehavior GetAeroBorderBehavior(DependencyObject obj)
		{
			return (AeroBorderBehavior) obj.GetValue(AeroBorderBehaviorProperty);
		}

		private static void SetAeroBorderBehavior(DependencyObject obj, AeroBorderBehavior value)
		{
			obj.SetValue(AeroBorderBehaviorProperty, value);
		}

		/// <summary>
		/// Non-window targets are ignored. The first change on a window creates the behavior; later
		/// changes only update its thickness.
		/// </summary>
		private static void OnAeroBorderThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Window window = d as Window;
			if (window != null)
			{
				AeroBorderBehavior behavior = GetOrCreateAeroBorderBehavior(window);
				behavior.BorderThickness = (Thickness) e.NewValue;
			}
		}

		private static AeroBorderBehavior GetOrCreateAeroBorderBehavior(Window window)
		{
			AeroBorderBehavior behavior = GetAeroBorderBehavior(window);
			if (behavior == null)
			{
				behavior = new AeroBorderBehavior(window);
				SetAeroBorderBehavior(window, behavior);
				window.Closed += AeroBorderWindow_Closed;
			}
			return behavior;
		}

		private static void AeroBorderWindow_Closed(object sender, EventArgs e)
		{
			Window window = (Window)sender;
			window.Closed -= AeroBorderWindow_Closed;
			AeroBorderBehavior behavior = GetAeroBorderBehavior(window);
			if (behavior != null)
			{
				behavior.Dispose();
				window.ClearValue(AeroBorderBehaviorProperty);
			}
		}

		#endregion

		#region IsWin7ExtendedAeroArea

		/// <summary>
		/// Meant for a Border inside a window whose AeroBorderThickness is set; other element types
		/// are ignored.
		/// </summary>
		public static readonly DependencyProperty IsWin7ExtendedAeroAreaProperty =
			DependencyProperty.RegisterAttached(
				"IsWin7ExtendedAeroArea",
				typeof(bool),
				typeof(WindowBehavior),
				new PropertyMetadata(
					false,
					OnIsWin7ExtendedAeroAreaChanged));

		public static bool GetIsWin7ExtendedAeroArea(DependencyObject obj)
		{
			return (bool) obj.GetValue(IsWin7ExtendedAeroAreaProperty);
		}

		public static void SetIsWin7ExtendedAeroArea(DependencyObject obj, bool value)
		{
			obj.SetValue(IsWin7ExtendedAeroAreaProperty, value);
		}

		private static void OnIsWin7ExtendedAeroAreaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Border border = d as Border;
			if (border != null)
			{
				if ((bool)e.NewValue)
				{
					// Registration waits for Loaded, when the border sits in a window's visual
					// tree. A border that is already loaded is registered only on its next Loaded.
					border.Loaded += Win7ExtendedAeroArea_Loaded;
				}
				else
				{
					// Clearing removes the border from the list, but its Background stays as last
					// set.
					border.Loaded -= Win7ExtendedAeroArea_Loaded;
					Window window = UIHelper.FindVisualParent<Window>(border);
					if (window != null)
					{
						AeroBorderBehavior behavior = GetAeroBorderBehavior(window);
						if (behavior != null)
						{
							behavior.RemoveExtendedAeroArea(border);
						}
					}
				}
			}
		}

		private static void Win7ExtendedAeroArea_Loaded(object sender, RoutedEventArgs e)
		{
			Border border = (Border)sender;
			// The handler is one-shot, so a later Loaded does not add the border a second time.
			border.Loaded -= Win7ExtendedAeroArea_Loaded;
			Window window = UIHelper.FindVisualParent<Window>(border);
			// If the window has no AeroBorderBehavior yet, which only AeroBorderThickness creates,
			// the border is skipped and not retried.
			if (window != null)
			{
				AeroBorderBehavior behavior = GetAeroBorderBehavior(window);
				if (behavior != null)
				{
					behavior.AddExtendedAeroArea(border);
				}
			}
		}

		#endregion

		#region IsTitlebar

		/// <summary>
		/// Works on any FrameworkElement: true subscribes a left-button handler that drags the
		/// window or toggles maximize, and false unsubscribes it.
		/// </summary>
		public static readonly DependencyProperty IsTitlebarProperty =
			DependencyProperty.RegisterAttached(
				"IsTitlebar",
				typeof(bool),
				typeof(WindowBehavior),
				new FrameworkPropertyMetadata(
					false,
					OnIsTitlebarChanged));

		public static bool GetIsTitlebar(DependencyObject obj)
		{
			return (bool) obj.GetValue(IsTitlebarProperty);
		}

		public static void SetIsTitlebar(DependencyObject obj, bool value)
		{
			obj.SetValue(IsTitlebarProperty, value);
		}

		/// <summary>
		/// Per-element time of the last left press, in DateTime ticks. The default of 0 makes the
		/// first press always count as a single click.
		/// </summary>
		private static readonly DependencyProperty MouseLeftButtonDownTicksProperty =
			DependencyProperty.RegisterAttached(
				"MouseLeftButtonDownTicks",
				typeof(long),
				typeof(WindowBehavior),
				new PropertyMetadata(0L));

		private static long GetMouseLeftButtonDownTicks(DependencyObject obj)
		{
			return (long) obj.GetValue(MouseLeftButtonDownTicksProperty);
		}

		private static void SetMouseLeftButtonDownTicks(DependencyObject obj, long value)
		{
			obj.SetValue(MouseLeftButtonDownTicksProperty, value);
		}

		private static void OnIsTitlebarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement element = d as FrameworkElement;
			if (element != null)
			{
				if ((bool) e.NewValue)
				{
					element.MouseLeftButtonDown += OnTitlebarMouseLeftButtonDown;
				}
				else
				{
					element.MouseLeftButtonDown -= OnTitlebarMouseLeftButtonDown;
				}
			}
		}

		private static void OnTitlebarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DependencyObject element = (DependencyObject) sender;
			// A tick is 100 ns, so 2,310,000 ticks equals the 231 ms interval. Presses 2,000,000
			// ticks apart toggle the window; presses 3,000,000 apart drag it.
			long currentTicks = DateTime.Now.Ticks;
			long previousTicks = GetMouseLeftButtonDownTicks(element);
			Window window = UIHelper.FindVisualParent<Window>(element);

			// Double Left Click Interval shall be 231 ms. 
			// Ref: http://msdn.microsoft.com/en-us/library/aa969478(VS.85).aspx
			if ((currentTicks - previousTicks) <= 2310000)
			{
				// Only resizable windows toggle. A minimized window, or a NoResize or CanMinimize
				// one, ignores the double click.
				if ((window.ResizeMode == ResizeMode.CanResize)
					|| (window.ResizeMode == ResizeMode.CanResizeWithGrip))
				{
					if (window.WindowState == WindowState.Normal)
					{
						window.WindowState = WindowState.Maximized;
					}
					else if (window.WindowState == WindowState.Maximized)
					{
						window.WindowState = WindowState.Normal;
					}
				}
			}
			else
			{
				// DragMove keeps control until the button is released, so the time stored below is
				// the press time, not the release time.
				window.DragMove();
			}
			// The time is stored on both branches, so a third quick press toggles the window back.
			SetMouseLeftButtonDownTicks(element, currentTicks);
		}

		#endregion

		private class BehaviorBase
		{
			public BehaviorBase(Window window)
			{
				// TargetWindow returns null once the window has been collected.
				_target = new WeakReference(window);
			}

			public Window TargetWindow
			{
				get
				{
					if (!_target.IsAlive)
					{
						return null;
					}
					return (Window)_target.Target;
				}
			}

			/// <summary>
			/// DWM is asked on every read instead of caching the answer, so the result tracks
			/// composition being switched while the program runs.
			/// </summary>
			public static bool IsAeroEnabled
			{
				get
				{
					bool result;
					SafeNativeMethods.DwmIsCompositionEnabled(out result);
					return result;
				}
			}
			
			private WeakReference _target;
		}
	}
}
