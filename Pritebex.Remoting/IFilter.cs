namespace Pritebex.Remoting {
    /// <summary>
    /// A pipeline step; returning false stops the data.
    /// </summary>
    public interface IFilter<T, TContext> {
        bool Process(T data, TContext context);
    }
}
