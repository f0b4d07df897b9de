using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace Pritebex.Toolkit.Win32
{
    /// <summary>
    /// Encapsulates a Windows registry key.
    /// </summary>
    public sealed class RegistryKey : IDisposable
    {
        private const string HKEY_CLASSES_ROOT = "HKEY_CLASSES_ROOT";
        private const string HKEY_CURRENT_USER = "HKEY_CURRENT_USER";
        private const string HKEY_LOCAL_MACHINE = "HKEY_LOCAL_MACHINE";

        private readonly SynchronizationContext _synchronizationContext;
        private readonly SafeRegistryHandle _handle;
        private EventHandler _changed;
        private Thread _thread;
        private ManualResetEvent _notifyEvent;

        /// <summary>
        /// Initializes a new instance of the RegistryKey class.
        /// </summary>
        /// <param name="key">The top-level registry key that contains the sub-key to access.</param>
        /// <param name="samDesired">Specifies the desired security access for the given registry key.</param>
        public RegistryKey(string key, RegistryKeyAccessMask samDesired)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // The limit of 2 splits only at the first backslash, so the whole remaining path stays
            // as one subkey.
            string[] parts = key.Split(new char[] {'\\'},
                                       2,
                                       System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                throw new ArgumentException("Invalid key", "key");
            }

            IntPtr rootKeyHandle = IntPtr.Zero;
            string subKey = parts.Length > 1 ? parts[1] : null;

            switch (parts[0])
            {
                case HKEY_LOCAL_MACHINE:
                    // The unchecked int cast keeps the 0x8000000x bit pattern. On 64-bit this
                    // becomes a sign-extended pointer, which is the form the registry API expects
                    // for predefined keys.
                    rootKeyHandle = new IntPtr(unchecked((int)UnsafeNativeMethods.HKEY_LOCAL_MACHINE));
                    break;
                case HKEY_CURRENT_USER:
                    rootKeyHandle = new IntPtr(unchecked((int)UnsafeNativeMethods.HKEY_CURRENT_USER));
                    break;
                case HKEY_CLASSES_ROOT:
                    rootKeyHandle = new IntPtr(unchecked((int)UnsafeNativeMethods.HKEY_CLASSES_ROOT));
                    break;
                default:
                    throw new ArgumentException("Invalid registry key", "key");
            }

            IntPtr registryKeyHandle = IntPtr.Zero;
            int errorCode = UnsafeNativeMethods.RegOpenKeyEx(rootKeyHandle,
                                                             subKey,
                                                             0,
                                                             (int)samDesired,
                                                             out registryKeyHandle);

            if (errorCode != UnsafeNativeMethods.ERROR_SUCCESS)
            {
                string message =
                    string.Format(CultureInfo.CurrentCulture,
                                  "RegistryKey -> RegOpenKeyEx failed with error code {0}",
                                  errorCode);

                throw new InvalidOperationException(message);
            }

            _handle = new SafeRegistryHandle(registryKeyHandle);
            // Captured on the constructing thread. Changed notifications are posted to it; a key
            // built with no context posts them to the thread pool.
            _synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        /// <summary>
        /// Gets a valid handle to a registry key.
        /// </summary>
        public SafeHandle Handle
        {
            get
            {
                return _handle;
            }
        }

        private IntPtr RawHandle
        {
            get
            {
                return _handle.DangerousGetHandle();
            }
        }

        /// <summary>
        /// A key without a backslash reads a value directly under this key. Otherwise the text
        /// before the last backslash is a subkey and the text after it is the value name. Example:
        /// "A\B\C" reads value "C" in subkey "A\B". Returns fallback if the read fails.
        /// </summary>
        public object GetValue(string key, object fallback)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (key.Length == 0)
            {
                throw new ArgumentException("Invalid registry value key", "key");
            }

            int i = key.LastIndexOf('\\');

            if (key.Length - 1 == i)
            {
                throw new ArgumentException("Invalid registry value key", "key");
            }

            if (i < 0)
            {
                return UnsafeNativeMethods.RegQueryValue(RawHandle, key, fallback);
            }
            
            string subKey = key.Substring(0, i);
            string valueKey = key.Substring(i + 1);
            return UnsafeNativeMethods.RegGetValue(RawHandle, subKey, valueKey, fallback);
        }

        /// <summary>
        /// Uses the same key parsing as GetValue. Only int, long and string are supported, and
        /// failures throw InvalidOperationException.
        /// </summary>
        public void SetValue(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (key.Length == 0)
            {
                throw new ArgumentException("Invalid registry value key", "key");
            }

            int i = key.LastIndexOf('\\');

            if (key.Length - 1 == i)
            {
                throw new ArgumentException("Invalid registry value key", "key");
            }

            if (i < 0)
            {
                UnsafeNativeMethods.RegSetValue(RawHandle, key, value);
            }
            else
            {
                string subKey = key.Substring(0, i);
                string valueKey = key.Substring(i + 1);
                UnsafeNativeMethods.RegSetKeyValue(RawHandle, subKey, valueKey, value);
            }
        }

        /// <summary>
        /// The first subscriber starts one background watcher thread, and later subscribers reuse
        /// it. Unsubscribing does not stop the thread; it stops only after a change arrives while
        /// no handlers remain, or when the notification call fails.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                _changed += value;
                TryMonitorKeyValueChange();
            }

            remove
            {
                _changed -= value;
            }
        }

        private bool TryMonitorKeyValueChange()
        {
            if (_notifyEvent != null)
            {
                return false;
            }

            _notifyEvent = new ManualResetEvent(false);

            _thread = new Thread(OnMonitorKeyValueProc);
            _thread.IsBackground = true;
            _thread.Start(_notifyEvent);
            return true;
        }

        /// <summary>
        /// Loops, re-arming an asynchronous notification on the whole subtree for all change
        /// kinds, until the field no longer holds this thread's event. Each signal posts
        /// OnKeyValueChanged to the captured context.
        /// </summary>
        private void OnMonitorKeyValueProc(object state)
        {
            // The thread owns its event and closes it when it exits, so the event is never closed
            // while the thread waits on it.
            ManualResetEvent notifyEvent = (ManualResetEvent)state;
            while (true)
            {
                if (_notifyEvent != notifyEvent)
                {
                    notifyEvent.Close();
                    return;
                }

                IntPtr handle = notifyEvent.SafeWaitHandle.DangerousGetHandle();
                int errorCode =
                    UnsafeNativeMethods.RegNotifyChangeKeyValue(RawHandle,
                                                                true,
                                                                UnsafeNativeMethods
                                                                    .REG_NOTIFY_CHANGE_ALL,
                                                                handle,
                                                                true);
                if (errorCode == UnsafeNativeMethods.ERROR_SUCCESS)
                {
                    notifyEvent.WaitOne();
                    // The ManualResetEvent must be reset by hand, or the next WaitOne would return
                    // immediately.
                    notifyEvent.Reset();
                    _synchronizationContext.Post(
                        (s) => OnKeyValueChanged(),
                        null);
                }
                else
                {
                    // A failure, such as a key opened without notify access, would repeat on every
                    // pass, so the watcher stops; a later subscriber starts a new one.
                    Interlocked.CompareExchange(ref _notifyEvent, null, notifyEvent);
                }
            }
        }

        /// <summary>
        /// Runs on the captured context. When no handlers remain, it clears the field and sets the
        /// event, and the watcher closes it and exits on its next loop check.
        /// </summary>
        private void OnKeyValueChanged()
        {
            EventHandler handler = _changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            else
            {
                ManualResetEvent notifyEvent = _notifyEvent;
                if (notifyEvent != null)
                {
                    _notifyEvent = null;
                    notifyEvent.Set();
                }
            }
        }

        public void Dispose()
        {
            // Clearing the field and then setting the event wakes the watcher, which sees null,
            // closes the event and returns.
            _changed = null;

            if (_notifyEvent != null)
            {
                ManualResetEvent notifyEvent = _notifyEvent;
                _notifyEvent = null;
                notifyEvent.Set();              
            }
         
            _handle.Dispose();
        }
    }
}
