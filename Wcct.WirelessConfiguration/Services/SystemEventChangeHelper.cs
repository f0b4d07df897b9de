/*
 * Delivers power-mode notifications (suspend, resume, status change) by creating its own hidden
 * window and turning WM_POWERBROADCAST messages into PowerModeChanged events. The static
 * constructor requires an STA thread, then registers a window class whose procedure is WindowProc
 * and creates the window once. Subscribers are stored per event key in a dictionary guarded by a
 * lock, each paired with the synchronization context current when it subscribed. RaiseEvent copies
 * the list and posts each call to that context. Window messages reach WindowProc on the thread
 * that created the window, so that thread needs a running message loop.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using System.Collections.Generic;
using Wcct.Infrastructure;

namespace Wcct.WirelessConfiguration.Services
{
    /// <summary>
    /// This class is just to modify standard microsoft lib: microsoft.win32
    /// it only supplys power mode change event for detecting sleep/hibernate,wake.
    /// </summary>
    public static class SystemEventChangeHelper
    {
        /// <summary>
        /// Created once by the WndClass getter and kept for the life of the process.
        /// </summary>
        private static NativeMethods.WNDCLASS staticwndclass;

        private static string className;

        /// <summary>
        /// The static reference keeps the delegate alive while native code holds a pointer to it; a
        /// collected delegate would fault on the next window message.
        /// </summary>
        private static NativeMethods.WndProc windowProc;

        /// <summary>
        /// Identity key for the power-mode list in handlers; only reference equality matters.
        /// </summary>
        private static readonly object OnPowerModeChangedEvent;

        /// <summary>
        /// Set before the window is created, so a failed creation is not tried again.
        /// </summary>
        private static bool hasRegisterPowerModeChanged;
        /// <summary>
        ///     We slot this event handler coming in, and then correlate it
        ///     with a sync context to be called back on later.  The correct
        ///     sync context is "captured" at the timer the user hooks the event.
        /// </summary>
        private class SystemEventInvokeInfo
        {
            /// <summary>
            /// The subscribed delegate; Equals compares it so that Remove finds the entry added for
            /// an equal delegate.
            /// </summary>
            private Delegate delegateFunction;

            /// <summary>
            /// Context of the subscribing thread; when none is installed, AsyncOperationManager
            /// supplies a default context whose Post runs on the thread pool.
            /// </summary>
            private SynchronizationContext syncContext;

            public SystemEventInvokeInfo(Delegate d)
            {
                this.delegateFunction = d;
                this.syncContext = AsyncOperationManager.SynchronizationContext;
            }

            /// <summary>
            /// Equality depends only on the delegate, so two entries for the same handler are
            /// equal, and one Remove takes out one of them.
            /// </summary>
            public override bool Equals(object other)
            {
                SystemEventInvokeInfo info = other as SystemEventInvokeInfo;
                if (info == null)
                {
                    return false;
                }
                return info.delegateFunction.Equals(this.delegateFunction);
            }

            /// <summary>
            /// List.Remove, the only comparison these entries go through, uses Equals and not this
            /// hash code.
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// With a delegate present, the call is posted, so RaiseEvent returns before the
            /// handler runs and the handler's own exceptions do not reach it.
            /// </summary>
            public void Invoke(object arg)
            {
                if (this.delegateFunction == null)
                {
                    this.InvokeCallback(arg);
                }
                else
                {
                    this.syncContext.Post(new SendOrPostCallback(this.InvokeCallback), arg);
                }
            }

            private void InvokeCallback(object arg)
            {
                // arg must be the object[] built by OnPowerModeChanged; its elements become the
                // handler's sender and e arguments.
                this.delegateFunction.DynamicInvoke((object[])arg);
            }
        }
        static SystemEventChangeHelper()
        {
            
           // Throws on a thread that is not STA; because this is a static constructor, every later
           // use of the class then throws TypeInitializationException.
           if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                throw new Exception("Please use it in WPF/Winform UI thread!");
            }
          hasRegisterPowerModeChanged = false;
          OnPowerModeChangedEvent = new object();
           eventLockObject = new object();

            // Creates the hidden window during type initialization, so the window belongs to the
            // thread that first touched the class.
            SystemEventChangeHelper.EnsurePowerModeChangedEvents();
        }
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.InteropServices.SafeHandle.DangerousGetHandle", Justification = "This assert allows us to call the HandleRef constructor without getting a security warning.")]
        private static IntPtr CreateBroadcastWindow()
        {
            // Module handle of the process executable, used as the window's owning instance.
            IntPtr hInstance = UnsafeNativeMethods.GetModuleHandle(null);

                // A zero return means registration failed. The delegate reference is dropped and
                // windowHandle becomes IntPtr.Zero, leaving PowerModeChanged with no source of
                // events.
                if (UnsafeNativeMethods.RegisterClass(SystemEventChangeHelper.WndClass) == 0)
                {

                    windowProc = null;
                    Logging.Info("PowerModeChangeHelper RegisterClass fail");
                    return IntPtr.Zero;
                }
                // No parent window or menu is given; the generated class name serves as both class
                // and window name.
                return UnsafeNativeMethods.CreateWindowEx(0, WndClass.lpszClassName, WndClass.lpszClassName, -2147483648, 0, 0, 0, 0, new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero), new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero), new System.Runtime.InteropServices.HandleRef(null, hInstance), null);
               
           
       }


        /// <summary>
        /// Subscriptions go into the handlers table under OnPowerModeChangedEvent instead of a
        /// delegate field, capturing the caller's synchronization context when the handler is
        /// added.
        /// </summary>
        public static event PowerModeChangedEventHandler PowerModeChanged
        {
            add
            {
                AddEventHandler(OnPowerModeChangedEvent, value);
            }
            remove
            {
                RemoveEventHandler(OnPowerModeChangedEvent, value);
            }
        }
        static IntPtr windowHandle;
        /// <summary>
        /// Stays null until the first AddEventHandler, which is why removing and raising check it
        /// for null.
        /// </summary>
        static Dictionary<object, List<SystemEventInvokeInfo>> handlers;//用于保存事件类型和事件处理函数句柄的对应
        readonly static object eventLockObject;//保证事件处理函数添加和删除的线程安全
        /// <summary>
        /// Adding the same delegate twice creates two entries, and that handler is then called
        /// twice per event.
        /// </summary>
        private static void AddEventHandler(object key, Delegate value)
        {
            List<SystemEventInvokeInfo> list;
            lock (eventLockObject)
            {
                if (handlers == null)
                {
                    handlers = new Dictionary<object, List<SystemEventInvokeInfo>>();
                }

                if (!handlers.TryGetValue(key, out list))
                {
                    list = new List<SystemEventInvokeInfo>();
                    handlers[key] = list;
                }
                else
                {
                    list = handlers[key];
                }
                list.Add(new SystemEventInvokeInfo(value));
            }
        }

        /// <summary>
        /// Builds a temporary entry only for comparison; List.Remove deletes the first equal entry,
        /// and an unknown key or delegate is ignored.
        /// </summary>
        private static void RemoveEventHandler(object key, Delegate value)
        {
            lock (eventLockObject)
            {
                if (handlers != null && handlers.ContainsKey(key))
                {
                    handlers[key].Remove(new SystemEventInvokeInfo(value));
                }
            }
        }
        private static void EnsurePowerModeChangedEvents()
        { 
            if (!SystemEventChangeHelper.hasRegisterPowerModeChanged)//防止窗口的句柄被重复创建 只维护一个实例
            {
                SystemEventChangeHelper.hasRegisterPowerModeChanged = true;
                windowHandle = CreateBroadcastWindow();
            }
        }

        /// <summary>
        /// Maps the broadcast code to a PowerModes value: for example, wParam 7 gives Resume and 10
        /// gives StatusChange. Any code outside 4 to 11 returns without raising anything.
        /// </summary>
        private static void OnPowerModeChanged(IntPtr wParam)
        {
            PowerModes mode;
            switch ((int)wParam)
            {
                case 4: // PBT_APMSUSPEND
                case 5: // PBT_APMSTANDBY
                    mode = PowerModes.Suspend;
                    break;

                case 6: // PBT_APMRESUMECRITICAL
                case 7: // PBT_APMRESUMESUSPEND
                case 8: // PBT_APMRESUMESTANDBY
                    mode = PowerModes.Resume;
                    break;

                case 9:  // PBT_APMBATTERYLOW
                case 10: // PBT_APMPOWERSTATUSCHANGE
                case 11: // PBT_APMOEMEVENT
                    mode = PowerModes.StatusChange;
                    break;
                default:
                    return;
            }

            // The sender passed to handlers is the class-name string.
            RaiseEvent(OnPowerModeChangedEvent, new object[] { className, new PowerModeChangedEventArgs(mode) });
        }

        /// <summary>
        /// Copies the list under the lock and invokes outside it, so handlers can subscribe or
        /// unsubscribe without deadlock. It then removes from the live list each entry whose Invoke
        /// threw.
        /// </summary>
        private static void RaiseEvent(object key, object[] args)
        {
            SystemEventInvokeInfo[] invokeItems = null;
            List<SystemEventInvokeInfo> invocationList;//引用类型

            lock (eventLockObject)
            {
                if (handlers != null && handlers.ContainsKey(key))
                {
                    invocationList = handlers[key];

                    if (invocationList != null)
                    {
                        invokeItems = invocationList.ToArray();
                    }
                }
            }

            if (invokeItems != null)
            {
                for (int i = 0; i < invokeItems.Length; i++)
                {
                    try
                    {
                        invokeItems[i].Invoke(args);
                        // Clearing the slot marks success; only entries still non-null are removed
                        // afterwards, so a subscriber whose Invoke throws is dropped.
                        invokeItems[i] = null;
                    }
                    catch (Exception e)
                    {
                        Logging.Info("SystemEventChangeHelper RaiseEvent exception="+e.Message);
                    }
                }

                lock (eventLockObject)
                {
                    // We assume that most of the time we've invoked the same list, so we won't 
                    // allocate an array here.  If this isn't true, we'll allocate one in the loop.
                    //
                    invocationList = null;

                    for (int i = 0; i < invokeItems.Length; i++)
                    {
                        SystemEventInvokeInfo info = invokeItems[i];
                        // Non-null slots are the entries whose Invoke threw. The live list is
                        // fetched once, and if the key is gone, nothing is removed.
                        if (info != null)
                        {
                            // Verify that the handlers table hasn't been modifed.
                            //
                            if (invocationList == null && !handlers.TryGetValue(key, out invocationList))
                            {
                                break;
                            }

                            // Remove this entry.
                            //
                            invocationList.Remove(info);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Only message 536 is acted on, and DefWindowProc still runs for it afterwards, so default
        /// handling is unchanged.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg != 536) // WM_POWERBROADCAST
            {

                return UnsafeNativeMethods.DefWindowProc(hWnd, msg, wParam, lParam);

            }
            OnPowerModeChanged(wParam);
            return UnsafeNativeMethods.DefWindowProc(hWnd, msg, wParam, lParam);
            
        }
        /// <summary>
        /// Builds the window class lazily on first access, which happens inside the static
        /// constructor through CreateBroadcastWindow, so className is set before any event is
        /// raised.
        /// </summary>
        private static NativeMethods.WNDCLASS WndClass
        {
            get
            {
                 if (staticwndclass == null)
                {
                    IntPtr hInstance = UnsafeNativeMethods.GetModuleHandle(null);

                    // The AppDomain hash code in hexadecimal makes the name unique per domain; for
                    // a hash of 255 the suffix is ff.
                    SystemEventChangeHelper.className = string.Format(CultureInfo.InvariantCulture, ".NET-BroadcastEventChangeWindow.{0}.{1}", new object[] { "CombineTools", Convert.ToString(AppDomain.CurrentDomain.GetHashCode(), 16) });
                    SystemEventChangeHelper.staticwndclass = new NativeMethods.WNDCLASS();
                    SystemEventChangeHelper.staticwndclass.hbrBackground = (IntPtr)6;//add for background color
                    SystemEventChangeHelper.staticwndclass.style = 0;
                    SystemEventChangeHelper.windowProc = new NativeMethods.WndProc(WindowProc);
                    SystemEventChangeHelper.staticwndclass.lpszClassName = SystemEventChangeHelper.className;
                    SystemEventChangeHelper.staticwndclass.lpfnWndProc = SystemEventChangeHelper.windowProc;
                    SystemEventChangeHelper.staticwndclass.hInstance = hInstance;
                }

                return SystemEventChangeHelper.staticwndclass;
            }
        }
    }
}
