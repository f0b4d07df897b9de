namespace Pritebex.Remoting {
    /// <summary>
    /// Delegate form of a filter; returning false stops the data.
    /// </summary>
    public delegate bool FilterHandler<T, TContext>(T data, TContext context);
}
