using Pritebex.Remoting;

namespace DirectConnect
{
    /// <summary>
    /// Stops the invite in progress.
    /// </summary>
    [DCStateRegistration(DCState.P2PInviting)]
    public sealed class DCP2PCancelInvitingEvent : DCEventBase<Nil>
    {
        public override void OnEnter(Nil payload)
        {
            this.Context.Supplicant.Cancel();
        }
    }
}
