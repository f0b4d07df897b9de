namespace DirectConnect
{
    /// <summary>
    /// The states of the peer-to-peer connection; P2PEnabled is the state a new context starts in.
    /// </summary>
    public enum DCState
    {
        P2PEnabled,
        P2PConnecting,
        P2PJoining,
        P2PInviting,
        P2PReinvoking,
        P2PHostedConnecting,
        P2PHosted,
        P2PConnected,
        P2PConnectedScanning,
        P2PHostedScanning,
        P2PDisconnecting
    }
}
