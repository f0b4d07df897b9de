/*
 * Receiving side for events. Bytes pass through MarkupEventReader, then the filters, then a
 * TypedDataDispatcher keyed by the event's runtime type. Both AddEventHandler overloads read
 * MarkupEventHandlerAttribute from a handler class or a delegate's method, register each listed
 * type with the reader and map it to the handler.
 */
namespace Pritebex.Remoting {
    using System;

    public class MarkupEventProcessor<TContext> : TypedDataProcessor<IMarkupEvent, TContext> where TContext : class {
        public MarkupEventProcessor()
            : base(new MarkupEventReader<TContext>(), new TypedDataDispatcher<IMarkupEvent, TContext>()) {
        }

        public void AddEventHandler<THandler>() where THandler : IDataHandler<IMarkupEvent, TContext> {
            // These casts hold because the constructor passes exactly these types to the base.
            var dataReader = (MarkupEventReader<TContext>)_dataReader;
            var dataWriter = (TypedDataDispatcher<IMarkupEvent, TContext>)_dataWriter;

            // A single instance serves every event type listed on the class; THandler needs a
            // public parameterless constructor.
            var dataHandler = Activator.CreateInstance<THandler>();
            var type = typeof(THandler);
            var attributes = type.GetCustomAttributes(typeof(MarkupEventHandlerAttribute), false);
            foreach (MarkupEventHandlerAttribute attribute in attributes) {
                var eventType = attribute.EventType;
                dataReader.RegisterEvent(eventType);
                dataWriter.AddDataHandler(eventType, dataHandler);
            }
        }

        public void AddEventHandler(DataHandler<IMarkupEvent, TContext> handler) {
            if (handler == null) {
                throw new ArgumentNullException("handler");
            }

            var dataReader = (MarkupEventReader<TContext>)_dataReader;
            var dataWriter = (TypedDataDispatcher<IMarkupEvent, TContext>)_dataWriter;

            // Attributes come from the delegate's target method, so a method without them
            // registers nothing and raises no error.
            var attributes = handler.Method.GetCustomAttributes(typeof(MarkupEventHandlerAttribute), false);
            foreach (MarkupEventHandlerAttribute attribute in attributes) {
                var eventType = attribute.EventType;
                dataReader.RegisterEvent(eventType);
                dataWriter.AddDataHandler(eventType, handler);
            }
        }
    }
}
