/*
 * Presses keys with keybd_event and returns a disposable that sends the matching key-up. A using
 * block therefore holds a key down for exactly its body.
 */
namespace Pritebex.Toolkit.Input
{
    using System;
    using Pritebex.Win32;

    /// <summary>
    /// Synthesizes key strokes.
    /// </summary>
    public static class Keyboard
    {
        /// <summary>
        /// Presses the key down; disposing the result releases it.
        /// </summary>
        public static IDisposable Press(Key key)
        {
            // Flags of 0 send a key-down. The key value is truncated to a byte and the scan code
            // is left 0.
            SafeNativeMethods.keybd_event((byte)key, 0, 0, UIntPtr.Zero);
            return new KeyRelease(key);
        }

        private sealed class KeyRelease : IDisposable
        {
            private readonly Key _key;
            private bool _released;

            public KeyRelease(Key key)
            {
                _key = key;
            }

            public void Dispose()
            {
                // The flag makes repeated Dispose calls send only one key-up.
                if (!_released)
                {
                    _released = true;
                    SafeNativeMethods.keybd_event((byte)_key, 0, SafeNativeMethods.KEYEVENTF_KEYUP, UIntPtr.Zero);
                }
            }
        }
    }
}
