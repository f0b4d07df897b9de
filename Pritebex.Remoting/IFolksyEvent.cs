namespace Pritebex.Remoting {
    /// <summary>
    /// A legacy event: its id and its payload as JSON text.
    /// </summary>
    public interface IFolksyEvent {
        string EventId {
            get;
        }

        string Data {
            get;
        }
    }
}
