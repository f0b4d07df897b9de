namespace Pritebex.Remoting.Ipc {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Entry points of the native IPC library. A callback with size 0 carries a signal in data:
    /// -1 when the peer connects, 0 when it is lost.
    /// </summary>
    internal static class SafeNativeMethods {
        internal enum PROTOCAL_TYPE {
            PROTOCAL_TCP = 0,
            PROTOCAL_COPYDATA = 1
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void IpcAction(IntPtr data, uint dataSize, IntPtr context);

        [DllImport("PodIpc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CreateIpcStub(PROTOCAL_TYPE protocal, bool isClient, IpcAction action, IntPtr context, int port);

        /// <summary>
        /// The data is copied or sent before the call returns.
        /// </summary>
        [DllImport("PodIpc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool SendIpcData(IntPtr ipc, IntPtr data, uint size);

        [DllImport("PodIpc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DestroyIpcStub(IntPtr ipc);
    }
}
