/*
 * Sending side for events: events that pass the filters are sent as JSON over the given IIpc by
 * MarkupEventWriter.
 */
namespace Pritebex.Remoting {
    public class MarkupEventTransmitter<TContext> : TypedDataTransmitter<IMarkupEvent, TContext> where TContext : class {
        public MarkupEventTransmitter(IIpc ipc)
            : base(new MarkupEventWriter<TContext>(ipc)) {
        }
    }
}
