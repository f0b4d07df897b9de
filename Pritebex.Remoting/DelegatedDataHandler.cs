/*
 * Adapts a DataHandler delegate to the IDataHandler interface, so TypedDataDispatcher can keep
 * delegate handlers and class handlers in one table and call both through Process.
 */
namespace Pritebex.Remoting {
    using System;

    public sealed class DelegatedDataHandler<T, TContext> : IDataHandler<T, TContext> {
        private readonly DataHandler<T, TContext> _handler;

        public DelegatedDataHandler(DataHandler<T, TContext> handler) {
            if (handler == null) {
                throw new ArgumentNullException("handler");
            }
            _handler = handler;
        }

        public void Process(T data, TContext context) {
            _handler.Invoke(data, context);
        }
    }
}
