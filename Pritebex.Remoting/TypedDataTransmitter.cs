/*
 * Sending pipeline: SendData runs the filters on an item and hands it to the writer only if each
 * filter returns true. With no filters, every item is written.
 */
namespace Pritebex.Remoting {
    using System;

    public class TypedDataTransmitter<T, TContext> where T : class where TContext : class {
        protected readonly PipelineManager<T, TContext> _pipelineManager = new PipelineManager<T, TContext>();
        protected readonly IDataWriter<T, TContext> _dataWriter;

        public TypedDataTransmitter(IDataWriter<T, TContext> dataWriter) {
            if (dataWriter == null) {
                throw new ArgumentNullException("dataWriter");
            }
            _dataWriter = dataWriter;
        }

        public void AddDataFilter(FilterHandler<T, TContext> handler) {
            _pipelineManager.AddFilter(handler);
        }

        public void AddDataFilter(IFilter<T, TContext> filter) {
            _pipelineManager.AddFilter(filter);
        }

        public void SendData(T data, TContext context) {
            // A false from any filter drops the item, and SendData reports nothing back.
            if (_pipelineManager.Process(data, context)) {
                _dataWriter.WriteData(data, context);
            }
        }
    }
}
