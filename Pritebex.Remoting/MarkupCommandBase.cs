/*
 * Base for typed commands that holds the payload as a T in Parameter and exposes Data as its JSON
 * text. Reading Data serializes Parameter on every call; setting Data parses the text into a new
 * T, and null resets Parameter to default(T). The parameterless constructor stamps a fresh Guid
 * Uin and the local time.
 */
namespace Pritebex.Remoting {
    using System;
    public abstract class MarkupCommandBase<T> : IMarkupCommand {
        private T _parameter;

        public MarkupCommandBase() {
            Uin = Guid.NewGuid().ToString();
            Timestamp = DateTime.Now;
        }

        public MarkupCommandBase(string uin, DateTime timestamp) {
            Uin = uin;
            Timestamp = timestamp;
        }

        public string Source {
            get;
            set;
        }

        public string Target {
            get;
            set;
        }

        public DateTime Timestamp {
            get;
            set;
        }

        public string Authorization {
            get;
            set;
        }

        public string Uin {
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
