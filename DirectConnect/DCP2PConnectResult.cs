using Pritebex.DCWlan;

namespace DirectConnect
{
    public enum DCP2PConnectResultState
    {
        Success,
        Failed
    }

    /// <summary>
    /// The outcome of a connect attempt, handed to the scanning page.
    /// </summary>
    public sealed class DCP2PConnectResult
    {
        public DCP2PConnectResult(DCP2PDevice target, DCP2PConnectResultState state)
        {
            this.Target = target;
            this.State = state;
        }

        public DCP2PDevice Target { get; private set; }

        public DCP2PConnectResultState State { get; private set; }
    }
}
