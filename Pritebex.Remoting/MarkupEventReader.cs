/*
 * Turns UTF-8 JSON bytes into the concrete event class named by their EventId. ReadData parses the
 * bytes into a plain TemporaryMarkupEvent. The private factory then finds the class registered for
 * that id, creates it with Activator and copies the fields across. Classes must first be
 * registered through RegisterEvent, which takes the id from each class's MarkupEventAttribute.
 */
namespace Pritebex.Remoting {
    using System;

    public class MarkupEventReader<TContext> : IDataReader<IMarkupEvent, TContext> {
        /// <summary>
        /// Holds the id-to-class table used by both RegisterEvent and ReadData; each reader has its
        /// own, so registrations are not shared between processors.
        /// </summary>
        private readonly MarkupEventFactory _markupEventFactory = new MarkupEventFactory();

        public void RegisterEvent(Type eventType) {
            _markupEventFactory.RegisterEvent(eventType);
        }

        /// <summary>
        /// For example, JSON whose EventId is "ping" yields a new instance of whichever class was
        /// registered with MarkupEvent("ping"); an unregistered id throws
        /// InvalidOperationException.
        /// </summary>
        public IMarkupEvent ReadData(byte[] buffer, TContext configuration) {
            // Because EventId and Timestamp are Required.Always, Json.NET throws if either is
            // missing, before any lookup is made.
            var tempMarkupEvent = Json.Parse<TemporaryMarkupEvent>(buffer);
            return _markupEventFactory.CreateEvent(tempMarkupEvent);
        }

        [Obsolete]
        [Newtonsoft.Json.JsonObject]
        private class JsonizableMarkupEventHelper {
            private readonly IMarkupEventFactory _factory;
            private IMarkupEvent _markupEvent;

            public JsonizableMarkupEventHelper(IMarkupEventFactory factory) {
                _factory = factory;
            }

            [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always, Order = 0)]
            public string EventId {
                set {
                    _markupEvent = _factory.CreateEvent(value);
                }
            }

            [Newtonsoft.Json.JsonProperty(Order = 1)]
            public string Source {
                set {
                    _markupEvent.Source = value;
                }
            }

            [Newtonsoft.Json.JsonProperty(Order = 2)]
            public string Referrer {
                set {
                    _markupEvent.Referrer = value;
                }
            }

            [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always, Order = 3)]
            [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
            public DateTime Timestamp {
                set {
                    _markupEvent.Timestamp = value;
                }
            }

            [Newtonsoft.Json.JsonProperty(Order = 4)]
            public string Data {
                set {
                    _markupEvent.Data = value;
                }
            }

            [Newtonsoft.Json.JsonProperty(Order = 1)]
            public IMarkupEvent MarkupEvent {
                get { return _markupEvent; }
            }
        }


        /// <summary>
        /// Its property names, orders and date converter match MarkupEventWriter's
        /// JsonizableMarkupEvent, so each field the writer emits reads back here.
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        private class TemporaryMarkupEvent {
            [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always, Order = 0)]
            public string EventId {
                get;
                set;
            }

            [Newtonsoft.Json.JsonProperty(Order = 1)]
            public string Source {
                get;
                set;
            }

            [Newtonsoft.Json.JsonProperty(Order = 2)]
            public string Referrer {
                get;
                set;
            }

            [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always, Order = 3)]
            [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
            public DateTime Timestamp {
                get;
                set;
            }

            [Newtonsoft.Json.JsonProperty(Order = 4)]
            public string Data {
                get;
                set;
            }
        }


        /// <summary>
        /// Instances are made with Activator, so registered classes need a public parameterless
        /// constructor and must implement IMarkupEvent for the cast.
        /// </summary>
        private class MarkupEventFactory : IMarkupEventFactory {
            private System.Collections.Generic.Dictionary<string, Type> _markupEventTypes = new System.Collections.Generic.Dictionary<string, Type>();

            public void RegisterEvent(Type eventType) {
                // The class must carry MarkupEventAttribute; with none, the [0] index throws
                // IndexOutOfRangeException.
                var ea = (MarkupEventAttribute)eventType.GetCustomAttributes(typeof(MarkupEventAttribute), false)[0];
                var eventId = ea.EventId;
                // Dictionary.Add throws ArgumentException on an id that is already present, so no
                // two classes can share an id.
                _markupEventTypes.Add(eventId, eventType);
            }

            public IMarkupEvent CreateEvent(string eventId) {
                Type eventType = null;
                if (_markupEventTypes.TryGetValue(eventId, out eventType)) {
                    return (IMarkupEvent)Activator.CreateInstance(eventType);
                }
                throw new InvalidOperationException("Unable to resolve the event with the specified event id");
            }

            public IMarkupEvent CreateEvent(TemporaryMarkupEvent temporaryEvent) {
                if (temporaryEvent == null) {
                    throw new ArgumentNullException("temporaryEvent");
                }

                Type eventType = null;
                if (_markupEventTypes.TryGetValue(temporaryEvent.EventId, out eventType)) {
                    // Fields are set after construction, so the sender's Timestamp replaces the
                    // one the constructor stamped; setting Data runs the class's own setter, which
                    // in MarkupEventBase parses the payload into Parameter.
                    var markupEvent = (IMarkupEvent)Activator.CreateInstance(eventType);
                    markupEvent.Source = temporaryEvent.Source;
                    markupEvent.Referrer = temporaryEvent.Referrer;
                    markupEvent.Timestamp = temporaryEvent.Timestamp;
                    markupEvent.Data = temporaryEvent.Data;
                    return markupEvent;
                }
                throw new InvalidOperationException("Unable to resolve the event with the specified event id");
            }
        }

        private interface IMarkupEventFactory {
            IMarkupEvent CreateEvent(string eventId);
        }
    }
}
