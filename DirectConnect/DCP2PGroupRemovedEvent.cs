/*
 * Handles removal of the P2P group in nine connection-related states. While connecting, joining,
 * host-connecting or inviting, it cancels the pending attempt, reports a failed connect to the
 * wizard, and then tears down. In the other states it first steps out of a scanning sub-state and
 * then tears down. Teardown resets the connected context asynchronously and moves to P2PEnabled
 * when the reset completes. If there is no connected context, it moves to P2PEnabled at once.
 */
using Pritebex.DCWlan;
using Pritebex.Remoting;
using Pritebex.Toolkit;

namespace DirectConnect
{
    [DCStateRegistration(DCState.P2PInviting)]
    [DCStateRegistration(DCState.P2PHostedScanning)]
    [DCStateRegistration(DCState.P2PHostedConnecting)]
    [DCStateRegistration(DCState.P2PDisconnecting)]
    [DCStateRegistration(DCState.P2PConnectedScanning)]
    [DCStateRegistration(DCState.P2PConnecting)]
    [DCStateRegistration(DCState.P2PJoining)]
    [DCStateRegistration(DCState.P2PHosted)]
    [DCStateRegistration(DCState.P2PConnected)]
    public sealed class DCP2PGroupRemovedEvent : DCEventBase<Nil>
    {
        public override void OnEnter(Nil payload)
        {
            var dc = this.Context;

            var state = dc.State;
            if (state == DCState.P2PConnecting
                || state == DCState.P2PJoining
                || state == DCState.P2PHostedConnecting)
            {
                // The remote device is read before the cancel event fires, so the failure result
                // can name the target.
                var connectingContext = dc.GetP2PConnectingContext();
                var target = connectingContext.RemoteDevice;
                dc.FireEvent<DCP2PCancelConnectingEvent>();

                var connectResult = new DCP2PConnectResult(target, DCP2PConnectResultState.Failed);
                dc.FireWizardEvent<DCWizardConnectCompletedEvent>(connectResult);
                if (TryPerformDisconnect(dc) == false)
                {
                    dc.GoTo(DCState.P2PEnabled);
                }
            }
            else if (state == DCState.P2PInviting)
            {
                // Inviting keeps its target in a different context type, so this state is handled
                // in its own branch.
                var inviteContext = dc.GetStateContext<DCP2PInvitingContext>();
                var target = inviteContext.RemoteDevice;
                dc.FireEvent<DCP2PCancelInvitingEvent>();

                var connectResult = new DCP2PConnectResult(target, DCP2PConnectResultState.Failed);
                dc.FireWizardEvent<DCWizardConnectCompletedEvent>(connectResult);
                if (TryPerformDisconnect(dc) == false)
                {
                    dc.GoTo(DCState.P2PEnabled);
                }
            }
            else
            {
                // The scanning states return with GoBack to their parent state before teardown.
                // P2PDisconnecting, P2PHosted and P2PConnected go straight to teardown.
                if (state == DCState.P2PConnectedScanning)
                {
                    dc.GoBack(DCState.P2PConnected);
                }
                else if (state == DCState.P2PHostedScanning)
                {
                    dc.GoBack(DCState.P2PHosted);
                }

                if (TryPerformDisconnect(dc) == false)
                {
                    dc.GoTo(DCState.P2PEnabled);
                }
            }
        }

        /// <summary>
        /// Returns true when an asynchronous reset was started; the callback then does the move to
        /// P2PEnabled. Returns false when there is no connected context, and the caller must move
        /// to P2PEnabled itself.
        /// </summary>
        private static bool TryPerformDisconnect(IDCContext dc)
        {
            var connectedContext = dc.GetP2PConnectedContext();
            if (connectedContext != null)
            {
                connectedContext.TryResetAsync(() =>
                {
                    dc.GoTo(DCState.P2PEnabled);
                });
                return true;
            }
            return false;
        }
    }
}
