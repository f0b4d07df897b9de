/*
 * Receiving pipeline: Process decodes the bytes with the reader, runs the filters, and passes the
 * item to the writer only if every filter returns true. The reader, the writer and the filter list
 * are protected, so subclasses such as MarkupCommandProcessor can register types on them.
 */
namespace Pritebex.Remoting {
    using System;

    public class TypedDataProcessor<T, TContext> where T : class where TContext : class {
        protected readonly PipelineManager<T, TContext> _pipelineManager = new PipelineManager<T, TContext>();
        protected readonly IDataReader<T, TContext> _dataReader;
        protected readonly IDataWriter<T, TContext> _dataWriter;

        public TypedDataProcessor(IDataReader<T, TContext> dataReader, IDataWriter<T, TContext> dataWriter) {
            if (dataReader == null) {
                throw new ArgumentNullException("dataReader");
            }
            if (dataWriter == null) {
                throw new ArgumentNullException("dataWriter");
            }
            _dataReader = dataReader;
            _dataWriter = dataWriter;
        }

        public void AddDataFilter(FilterHandler<T, TContext> handler) {
            _pipelineManager.AddFilter(handler);
        }

        public void AddDataFilter(IFilter<T, TContext> filter) {
            _pipelineManager.AddFilter(filter);
        }

        public void Process(byte[] bytes, TContext context) {
            // An exception from the reader stops processing before any filter runs; the filters
            // and the writer all get the same context.
            var obj = _dataReader.ReadData(bytes, context);
            if (_pipelineManager.Process(obj, context)) {
                _dataWriter.WriteData(obj, context);
            }
        }
    }
}
