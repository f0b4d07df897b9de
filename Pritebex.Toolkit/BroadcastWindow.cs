/*
 * Creates hidden native windows whose messages are re-raised as .NET events. BroadcastWndClass
 * registers one window class per AppDomain, lazily through the static WndClass holder. Its window
 * procedure raises WindowMessageProcessing for each message to any window of that class before
 * passing the message to DefWindowProc. Each BroadcastWindow creates one zero-sized window of that
 * class, listens to the shared event, keeps only the messages addressed to its own handle, and
 * forwards them to its MessageProcessing subscribers through a WeakDelegateManager.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Pritebex.Win32;

namespace Pritebex.Toolkit {
	internal class BroadcastWindow : IDisposable {
		private IntPtr _hWnd;

		public BroadcastWindow() {
			WndClass.Broadcast.WindowMessageProcessing += OnBroadcastWindowMessageProcessing;
			// The shared event is subscribed before the window exists. Messages sent during
			// creation do not pass the handle filter, because _hWnd is still zero.
			var hWnd = WndClass.Broadcast.CreateWindow(
				typeof(BroadcastWindow).FullName, 
				unchecked((int)0x80000000), 
				0, 
				0, 
				0, 
				0, 
				0, 
				IntPtr.Zero, 
				IntPtr.Zero, 
				null
			);
			if (hWnd == IntPtr.Zero) {
				// On failure the subscription is removed again, so the shared class event holds no
				// handler for an instance whose constructor threw.
				WndClass.Broadcast.WindowMessageProcessing -= OnBroadcastWindowMessageProcessing;
				throw new InvalidOperationException("Failed to create broadcase window.");
			}
			_hWnd = hWnd;
		}

		~BroadcastWindow() {
			Dispose(false);
		}

		public IntPtr Handle {
			get {
				return _hWnd;
			}
		}

		public event WindowsMessageEventHandler MessageProcessing {
			add {
				_delegateManager.Add(value);
			}
			remove {
				_delegateManager.Remove(value);
			}
		}

		private void RaiseMessageProcessing(Int32 msg, IntPtr wParam, IntPtr lParam) {
			var invocationList = _delegateManager.Enumerate<WindowsMessageEventHandler>();
			foreach (var target in invocationList) {
				target(this, msg, wParam, lParam);
			}
		}

		private void OnBroadcastWindowMessageProcessing(Object sender, IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam) {
			// Every window of the shared class reaches this handler, so the handle comparison
			// keeps out messages meant for other instances. After Dispose, _hWnd is zero and
			// nothing matches.
			if (hWnd == _hWnd) {
				RaiseMessageProcessing(msg, wParam, lParam);
			}
		}


		#region IDisposable

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(Boolean disposing) {
			if (disposing) {
				// The handle check skips the unsubscribe on a second Dispose, when the handle is
				// already zero.
				if (_hWnd != IntPtr.Zero) {
					WndClass.Broadcast.WindowMessageProcessing -= OnBroadcastWindowMessageProcessing;
				}
			}
			// Runs on both paths, so the handle is destroyed even when Dispose is never called.
			// DestroyWindow fails on a thread that does not own the window, such as the finalizer
			// thread; the window is then closed by its own thread through WM_CLOSE.
			if (_hWnd != IntPtr.Zero) {
				if (!SafeNativeMethods.DestroyWindow(_hWnd)) {
					SafeNativeMethods.PostMessage(_hWnd, SafeNativeMethods.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
				}
				_hWnd = IntPtr.Zero;
			}
		} 

		#endregion

		#region Helpers

		private class WndClass {
			[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "<Pending>")]
			static WndClass() {
				Broadcast = new BroadcastWndClass(
					String.Format(
						CultureInfo.InvariantCulture,
						".NET-BroadcastEventChangeWindow.{0}.{1}",
						"Pritebex.Tookit",
						Convert.ToString(AppDomain.CurrentDomain.GetHashCode(), 16)
					)
				);
			}

			internal static readonly BroadcastWndClass Broadcast;
		}

		#endregion

		private readonly WeakDelegateManager _delegateManager = new WeakDelegateManager();
	}


	internal class BroadcastWndClass : IDisposable {
		[SuppressMessage("Microsoft.Design", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "<Pending>")]
		private SafeNativeMethods.WndProc _wndProc;

		public BroadcastWndClass(String className) {
			var hInstance = SafeNativeMethods.GetModuleHandle(null);
			var wndProc = new SafeNativeMethods.WndProc(OnWndProc);
			var wndClass = new SafeNativeMethods.WNDCLASS {
				style = 0,
				lpfnWndProc = wndProc,
				cbClsExtra = 0,
				cbWndExtra = 0,
				hInstance = hInstance,
				hbrBackground = new IntPtr(6),
				lpszClassName = className
			};
			// RegisterClass returns the class atom, or zero on failure.
			var result = SafeNativeMethods.RegisterClass(ref wndClass);
			if (result == 0) {
				throw new InvalidOperationException("Failed to register a wnd class.");
			}
			_wndProc = wndProc;
			Atom = result;
			Name = className;
			Instance = hInstance;
		}

		~BroadcastWndClass() {
			Dispose(false);
		}

		public event BroadcastWindowsMessageEventHandler WindowMessageProcessing {
			add {
				_delegateManager.Add(value);
			}
			remove {
				_delegateManager.Remove(value);
			}
		}

		private void RaiseWindowMessageProcessing(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam) {
			var invocationList = _delegateManager.Enumerate<BroadcastWindowsMessageEventHandler>();
			foreach (var target in invocationList) {
				target(this, hWnd, msg, wParam, lParam);
			}
		}

		public IntPtr CreateWindow(String windowName, Int32 style, Int32 exStyle, Int32 x, Int32 y, Int32 width, Int32 height, IntPtr hWndParent, IntPtr hMenu, Object parameter) {
			return SafeNativeMethods.CreateWindowEx(exStyle, Name, windowName, style, x, y, width, height, hWndParent, hMenu, Instance, parameter);
		}

		public Int16 Atom {
			get;
			private set;
		}

		public String Name {
			get;
			private set;
		}

		public IntPtr Instance {
			get;
			private set;
		}

		private IntPtr OnWndProc(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam) {
			RaiseWindowMessageProcessing(hWnd, msg, wParam, lParam);
			// Subscribers only observe messages: each message still goes to DefWindowProc, and its
			// result is what the window returns.
			return SafeNativeMethods.DefWindowProc(hWnd, msg, wParam, lParam);
		}


		#region IDisposable

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(Boolean disposing) {
			// Atom is zero after the first Dispose, so later calls and the finalizer do nothing
			// more.
			if (Atom != 0) {
				SafeNativeMethods.UnregisterClass(Name, Instance);
				_wndProc = null;
				Atom = 0;
				Instance = IntPtr.Zero;
				Name = null;
			}
		} 

		#endregion

		private readonly WeakDelegateManager _delegateManager = new WeakDelegateManager();
	}
}
