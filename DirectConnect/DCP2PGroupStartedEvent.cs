/*
 * Reacts to a started P2P group while reinvoking, connecting or joining. It wraps the host virtual
 * interface in a new connected context. In group-owner mode it pushes that context onto the
 * connecting context and moves to P2PHostedConnecting, so the connect stays pending. Otherwise it
 * moves to P2PConnected and reports success to the wizard.
 */
using Pritebex.DCWlan;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Logging;

namespace DirectConnect
{
    [DCStateRegistration(DCState.P2PReinvoking)]
    [DCStateRegistration(DCState.P2PConnecting)]
    [DCStateRegistration(DCState.P2PJoining)]
    public sealed class DCP2PGroupStartedEvent : DCEventBase<P2PProfile>
    {
        public override void OnEnter(P2PProfile profile)
        {
            Logging.Info("DCP2PGroupStartedEvent.OnEnter");

            var dc = this.Context;
            var connectingContext = dc.GetStateContext<DCP2PConnectingContext>();
            var hostedConnectedVInterface = dc.WlanVInterface.hostInterface;
            var connectedContext = new DCP2PConnectedContext(dc, hostedConnectedVInterface);
            if (profile.goMode == true)
            {
                connectingContext.Push(connectedContext);
                dc.GoTo(DCState.P2PHostedConnecting, connectingContext);
            }
            else
            {
                // The target is taken from the connecting context before GoTo replaces the state
                // context.
                var target = connectingContext.RemoteDevice;
                dc.GoTo(DCState.P2PConnected, connectedContext);

                var connectResult = new DCP2PConnectResult(target, DCP2PConnectResultState.Success);
                dc.FireWizardEvent<DCWizardConnectCompletedEvent>(connectResult);
            }
        }
    }
}
