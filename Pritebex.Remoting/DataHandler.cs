namespace Pritebex.Remoting {
    /// <summary>
    /// Delegate form of a handler; its target method carries the handler attributes.
    /// </summary>
    public delegate void DataHandler<T, TContext>(T data, TContext context);
}
