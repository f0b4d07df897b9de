/*
 * Serializes an event to indented UTF-8 JSON and sends the bytes through IIpc in a single Send
 * call. The private JsonizableMarkupEvent wraps the event so the JSON holds an EventId taken from
 * the class's MarkupEventAttribute, followed by its Source, Referrer, Timestamp and Data in that
 * order. This is the shape that MarkupEventReader parses back.
 */
namespace Pritebex.Remoting {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class MarkupEventWriter<TConfiguration> : IDataWriter<IMarkupEvent, TConfiguration> {
        private readonly IIpc _ipc;

        public MarkupEventWriter(IIpc ipc) {
            if (ipc == null) {
                throw new ArgumentNullException("ipc");
            }
            _ipc = ipc;
        }

        public void WriteData(IMarkupEvent data, TConfiguration configuration) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            var bytes = Json.Arrayfy(new JsonizableMarkupEvent(data));
            _ipc.Send(bytes);
        }

        /// <summary>
        /// OptIn limits the output to the five JsonProperty members, whose names and orders match
        /// the reader's TemporaryMarkupEvent.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        private class JsonizableMarkupEvent {
            private readonly IMarkupEvent _markupEvent;

            public JsonizableMarkupEvent(IMarkupEvent markupEvent) {
                _markupEvent = markupEvent;
            }

            /// <summary>
            /// EventId is computed from the runtime type each time it is read; an event class
            /// without MarkupEventAttribute makes the [0] index throw IndexOutOfRangeException
            /// during serialization.
            /// </summary>
            [JsonProperty(Required = Required.Always, Order = 0)]
            public string EventId {
                get {
                    var type = _markupEvent.GetType();
                    var ea = (MarkupEventAttribute)type.GetCustomAttributes(typeof(MarkupEventAttribute), false)[0];
                    return ea.EventId;
                }
            }

            [JsonProperty(Order = 1)]
            public string Source {
                get { return _markupEvent.Source; }
            }
            
            [JsonProperty(Order = 2)]
            public string Referrer {
                get { return _markupEvent.Referrer; }
            }

            /// <summary>
            /// Written through IsoDateTimeConverter as an ISO 8601 string, the same converter the
            /// reader uses to parse it.
            /// </summary>
            [JsonProperty(Required = Required.Always, Order = 3)]
            [JsonConverter(typeof(IsoDateTimeConverter))]
            public DateTime Timestamp {
                get { return _markupEvent.Timestamp; }
            }
            
            [JsonProperty(Order = 4)]
            public string Data {
                get { return _markupEvent.Data; }
            }
        }
    }
}
