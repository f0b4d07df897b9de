using Pritebex.Remoting;

namespace DirectConnect
{
    /// <summary>
    /// The peer joined the group this side owns, which completes the connect.
    /// </summary>
    [DCStateRegistration(DCState.P2PHostedConnecting)]
    public sealed class DCP2PPeerJoinedEvent : DCEventBase<Nil>
    {
        public override void OnEnter(Nil payload)
        {
            var dc = this.Context;
            var connectingContext = dc.GetP2PConnectingContext();
            var target = connectingContext.RemoteDevice;
            dc.GoTo(DCState.P2PHosted, connectingContext.Connected);

            var connectResult = new DCP2PConnectResult(target, DCP2PConnectResultState.Success);
            dc.FireWizardEvent<DCWizardConnectCompletedEvent>(connectResult);
        }
    }
}
