namespace Pritebex.Remoting {
    /// <summary>
    /// Handles one item that the dispatcher routed to it by type.
    /// </summary>
    public interface IDataHandler<T, TContext> {
        void Process(T data, TContext context);
    }
}
