/*
 * Base for typed events that holds the payload as a T in Parameter and exposes Data as its JSON
 * text. Reading Data serializes Parameter; setting it parses the text into a new T, and null gives
 * default(T). The parameterless constructor stamps the local time.
 */
namespace Pritebex.Remoting {
    using System;

    public abstract class MarkupEventBase<T> : IMarkupEvent {
        private T _parameter;

        public MarkupEventBase() {
            Timestamp = DateTime.Now;
        }

        public MarkupEventBase(DateTime timestamp) {
            Timestamp = timestamp;
        }

        public string Source {
            get;
            set;
        }

        public string Referrer {
            get;
            set;
        }

        public DateTime Timestamp {
            get;
            set;
        }

        public string Data {
            get {
                return Json.Stringfy(_parameter);
            }
            set {
                _parameter = (value != null) ? Json.Parse<T>(value) : default(T);
            }
        }

        public T Parameter {
            get { return _parameter; }
            set { _parameter = value; }
        }
    }
}
