namespace Pritebex.Remoting {
    /// <summary>
    /// The first step of the receive path: turns received bytes into an item.
    /// </summary>
    public interface IDataReader<T, TContext> {
        T ReadData(byte[] buffer, TContext context);
    }
}
