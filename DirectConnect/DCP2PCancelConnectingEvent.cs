using Pritebex.Remoting;

namespace DirectConnect
{
    /// <summary>
    /// Stops the connect or join in progress.
    /// </summary>
    [DCStateRegistration(DCState.P2PConnecting)]
    [DCStateRegistration(DCState.P2PJoining)]
    [DCStateRegistration(DCState.P2PHostedConnecting)]
    public sealed class DCP2PCancelConnectingEvent : DCEventBase<Nil>
    {
        public override void OnEnter(Nil payload)
        {
            this.Context.Supplicant.Cancel();
        }
    }
}
