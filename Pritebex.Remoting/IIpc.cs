namespace Pritebex.Remoting {
    using System;

    /// <summary>
    /// A channel to the peer process; StateChanged is raised when State changes.
    /// </summary>
    public interface IIpc {
        IpcState State {
            get;
        }

        event EventHandler StateChanged;

        bool Send(byte[] bytes);
    }
}
