/*
 * Managed wrapper around a native IPC stub, created over TCP or copy-data, as client or server, on
 * a given port. Outgoing bytes are copied to unmanaged memory and passed to SendIpcData. Incoming
 * callbacks reach HandleIpcData, which passes payloads to a weakly held observer and turns
 * zero-size notifications into State changes that raise StateChanged.
 */
namespace Pritebex.Remoting {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using Pritebex.Remoting.Ipc;

    public class PodIpc : IIpc, IDisposable {
        private nint _ipc;
        /// <summary>
        /// Keeping the callback delegate in a field keeps it reachable while the native stub may
        /// still call it.
        /// </summary>
        private SafeNativeMethods.IpcAction _ipcAction;
        /// <summary>
        /// Held weakly so the IPC does not keep its observer alive; once the observer is collected,
        /// incoming data is dropped.
        /// </summary>
        private WeakReference _observer;
        private IpcState _state;

        public static PodIpc CreateTcpIpc(int port, bool isClient, IPodIpcObserver observer) {
            return new PodIpc(SafeNativeMethods.PROTOCAL_TYPE.PROTOCAL_TCP, port, isClient, observer);
        }

        public static PodIpc CreateCopyDataIpc(int port, bool isClient, IPodIpcObserver observer) {
            return new PodIpc(SafeNativeMethods.PROTOCAL_TYPE.PROTOCAL_COPYDATA, port, isClient, observer);
        }

        internal PodIpc(SafeNativeMethods.PROTOCAL_TYPE protocal, int port, bool isClient, IPodIpcObserver observer) {
            _ipcAction = HandleIpcData;
            _observer = new WeakReference(observer);

            // A zero handle means the native stub was not created, and construction fails with a
            // plain Exception.
            _ipc = SafeNativeMethods.CreateIpcStub(protocal, isClient, _ipcAction, IntPtr.Zero, port);
            if (_ipc == IntPtr.Zero) {
                throw new Exception("Unable to create the IPC.");
            }
        }

        ~PodIpc() {
            Dispose(false);
        }

        public IpcState State {
            get {
                return _state;
            }
            private set {
                // StateChanged fires only on a real change, so a restart notice that arrives while
                // already Connected raises nothing.
                if (_state != value) {
                    _state = value;
                    RaiseStateChanged();
                }
            }
        }

        public event EventHandler StateChanged;

        private void RaiseStateChanged() {
            var handler = StateChanged;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public bool Send(nint data, uint size) {
            return SafeNativeMethods.SendIpcData(_ipc, data, size);
        }

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public bool Send(byte[] bytes) {
            var len = bytes.Length;
            // The unmanaged copy is freed in finally once SendIpcData returns or throws; bytes
            // must not be null.
            var handle = Marshal.AllocHGlobal(len);
            try {
                Marshal.Copy(bytes, 0, handle, len);
                return SafeNativeMethods.SendIpcData(_ipc, handle, (uint)len);
            } finally {
                Marshal.FreeHGlobal(handle);
            }
        }

        public static readonly nint WM_EVENT_SERVER_LOST = IntPtr.Zero;
        public static readonly nint WM_EVENT_SERVER_RESTART = new IntPtr(-1);

        private IPodIpcObserver Observer {
            get { return (_observer != null && _observer.IsAlive) ? (IPodIpcObserver)_observer.Target : null; }
        }

        private void HandleIpcData(IntPtr data, uint dataSize, nint context) {
            // A non-zero size means data points to a payload. A zero size means data itself is a
            // signal: zero marks the server as lost, -1 marks a restart, and any other value is
            // ignored.
            if (dataSize > 0) {
                var observer = Observer;
                if (observer != null) {
                    observer.OnReceiveIpcData(data, dataSize);
                }
            } else {
                if (data == WM_EVENT_SERVER_LOST) {
                    State = IpcState.Unavailable;
                } else if (data == WM_EVENT_SERVER_RESTART) {
                    State = IpcState.Connected;
                }
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing) {
            // _disposed limits DestroyIpcStub to one call across repeated Dispose calls; only an
            // explicit Dispose also clears the delegate and the StateChanged subscribers.
            if (!_disposed) {
                SafeNativeMethods.DestroyIpcStub(_ipc);
                _ipc = IntPtr.Zero;
                if (disposing) {
                    _ipcAction = null;
                    StateChanged = null;
                }
                _disposed = true;
            }
        }

        private bool _disposed = false;
    }
}
