/*
 * Receiving side for commands. Bytes pass through MarkupCommandReader, then the filter pipeline,
 * then a TypedDataDispatcher that picks a handler by the command's runtime type. Both
 * AddCommandHandler overloads read MarkupCommandHandlerAttribute from a handler class or a
 * delegate's method, and for each listed type they register it with the reader and map it to the
 * handler in the dispatcher.
 */
namespace Pritebex.Remoting {
    using System;

    public class MarkupCommandProcessor<TContext> : TypedDataProcessor<IMarkupCommand, TContext> where TContext : class {
        public MarkupCommandProcessor()
            : base(new MarkupCommandReader<TContext>(), new TypedDataDispatcher<IMarkupCommand, TContext>()) {
        }

        public void AddCommandHandler<THandler>() where THandler : IDataHandler<IMarkupCommand, TContext> {
            // These casts hold because the constructor passes exactly these types to the base.
            var dataReader = (MarkupCommandReader<TContext>)_dataReader;
            var dataWriter = (TypedDataDispatcher<IMarkupCommand, TContext>)_dataWriter;

            // A single instance serves every command type listed on the class; Activator needs
            // THandler to have a public parameterless constructor.
            var dataHandler = Activator.CreateInstance<THandler>();
            var type = typeof(THandler);
            var attributes = type.GetCustomAttributes(typeof(MarkupCommandHandlerAttribute), false);
            foreach (MarkupCommandHandlerAttribute attribute in attributes) {
                var commandType = attribute.CommandType;
                dataReader.RegisterCommand(commandType);
                dataWriter.AddDataHandler(commandType, dataHandler);
            }
        }

        public void AddCommandHandler(DataHandler<IMarkupCommand, TContext> handler) {
            if (handler == null) {
                throw new ArgumentNullException("handler");
            }

            var dataReader = (MarkupCommandReader<TContext>)_dataReader;
            var dataWriter = (TypedDataDispatcher<IMarkupCommand, TContext>)_dataWriter;
            
            // Attributes come from the delegate's target method, so a method without them
            // registers nothing and raises no error.
            var attributes = handler.Method.GetCustomAttributes(typeof(MarkupCommandHandlerAttribute), false);
            foreach (MarkupCommandHandlerAttribute attribute in attributes) {
                var commandType = attribute.CommandType;
                dataReader.RegisterCommand(commandType);
                dataWriter.AddDataHandler(commandType, handler);
            }
        }
    }
}
