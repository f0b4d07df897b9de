/*
 * Ordered list of filters that decides whether an item goes on. Process runs the filters in the
 * order they were added and stops at the first one that returns false. An empty list returns true,
 * so every item passes. Delegates are wrapped in DelegateFilter so both kinds share the one list.
 */
namespace Pritebex.Remoting {
    using System;
    using System.Collections.Generic;

    public class PipelineManager<T, TContext> where T : class where TContext : class {
        private readonly List<IFilter<T, TContext>> _filters = new List<IFilter<T, TContext>>();

        /// <summary>
        /// A null handler is rejected by the DelegateFilter constructor, so both overloads throw
        /// ArgumentNullException on null.
        /// </summary>
        public void AddFilter(FilterHandler<T, TContext> handler) {
            var filter = new DelegateFilter(handler);
            _filters.Add(filter);
        }

        public void AddFilter(IFilter<T, TContext> filter) {
            if (filter == null) {
                throw new ArgumentNullException("filter");
            }
            _filters.Add(filter);
        }

        public bool Process(T data, TContext context) {
            foreach (var filter in _filters) {
                if (!filter.Process(data, context)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the live list itself, so any change made through it affects the next Process
        /// call.
        /// </summary>
        public IList<IFilter<T, TContext>> Filters {
            get { return _filters; }
        }

        private sealed class DelegateFilter : IFilter<T, TContext> {
            private readonly FilterHandler<T, TContext> _handler;

            public DelegateFilter(FilterHandler<T, TContext> handler) {
                if (handler == null) {
                    throw new ArgumentNullException("handler");
                }
                _handler = handler;
            }

            public bool Process(T data, TContext context) {
                return _handler.Invoke(data, context);
            }
        }
    }
}
