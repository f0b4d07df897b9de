namespace Pritebex.Remoting {
    /// <summary>
    /// The last step of a pipeline: sends or dispatches the item.
    /// </summary>
    public interface IDataWriter<T, TContext> {
        void WriteData(T data, TContext context);
    }
}
