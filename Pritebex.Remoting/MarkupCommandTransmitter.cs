/*
 * Sending side for commands: commands that pass the filters are written to the given IIpc by
 * MarkupCommandWriter.
 */
namespace Pritebex.Remoting {
    public sealed class MarkupCommandTransmitter<TContext> : TypedDataTransmitter<IMarkupCommand, TContext> where TContext : class {
        public MarkupCommandTransmitter(IIpc ipc)
            : base(new MarkupCommandWriter<TContext>(ipc)) {
        }
    }
}
