using Pritebex.DCWlan;

namespace DirectConnect
{
    /// <summary>
    /// The context of a connect or join in progress.
    /// </summary>
    public sealed class DCP2PConnectingContext
    {
        public DCP2PConnectingContext(DCP2PDevice remoteDevice)
        {
            this.RemoteDevice = remoteDevice;
        }

        public DCP2PDevice RemoteDevice { get; private set; }

        /// <summary>
        /// The group this side owns while the peer has still to join it.
        /// </summary>
        public DCP2PConnectedContext Connected { get; private set; }

        public void Push(DCP2PConnectedContext connectedContext)
        {
            this.Connected = connectedContext;
        }
    }
}
