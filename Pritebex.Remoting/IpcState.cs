namespace Pritebex.Remoting {
    /// <summary>
    /// State of a channel. Available and ConnectionEstablished are other names of Connected.
    /// </summary>
    public enum IpcState {
        Unavailable = 0,
        Connected = 1,
        Available = Connected,
        ConnectionEstablished = Connected
    }
}
