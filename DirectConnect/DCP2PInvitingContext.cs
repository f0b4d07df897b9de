using Pritebex.DCWlan;

namespace DirectConnect
{
    /// <summary>
    /// The context of an invite in progress.
    /// </summary>
    public sealed class DCP2PInvitingContext
    {
        public DCP2PInvitingContext(DCP2PDevice remoteDevice)
        {
            this.RemoteDevice = remoteDevice;
        }

        public DCP2PDevice RemoteDevice { get; private set; }
    }
}
