/*
 * Final stage of a processor: it routes each item to the handler registered for its exact runtime
 * type, so a subclass of a registered type finds no handler. Items with no handler are dropped
 * without error.
 */
namespace Pritebex.Remoting {
    using System;
    using System.Collections.Generic;

    public class TypedDataDispatcher<T, TConfiguration> : IDataWriter<T, TConfiguration> where T : class where TConfiguration : class {
        private readonly Dictionary<Type, IDataHandler<T, TConfiguration>> _handlers = new Dictionary<Type, IDataHandler<T, TConfiguration>>();

        public void AddDataHandler(Type dataType, IDataHandler<T, TConfiguration> dataHandler) {
            if (dataType == null) {
                throw new ArgumentNullException("dataType");
            }
            if (dataHandler == null) {
                throw new ArgumentNullException("dataHandler");
            }
            // Only one handler is allowed per type; adding a second one for the same type throws
            // ArgumentException from Dictionary.Add.
            _handlers.Add(dataType, dataHandler);
        }

        public void AddDataHandler(Type dataType, DataHandler<T, TConfiguration> handler) {
            // A null handler throws ArgumentNullException from DelegatedDataHandler.
            var dataHandler = new DelegatedDataHandler<T, TConfiguration>(handler);
            _handlers.Add(dataType, dataHandler);
        }

        public void WriteData(T data, TConfiguration configuration) {
            // data must not be null, because GetType is called on it.
            var dataType = data.GetType();
            IDataHandler<T, TConfiguration> dataHandler = null;
            if (_handlers.TryGetValue(dataType, out dataHandler)) {
                dataHandler.Process(data, configuration);
            }
        }
    }
}
