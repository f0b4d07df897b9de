namespace Pritebex.Remoting {
    using System;

    /// <summary>
    /// Receives the payloads of a channel; data is valid only during the call.
    /// </summary>
    public interface IPodIpcObserver {
        void OnReceiveIpcData(IntPtr data, uint dataSize);
    }
}
