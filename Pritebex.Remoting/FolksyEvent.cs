/*
 * Serializable event message with a required EventId and Timestamp and optional Source, Referrer
 * and string Data. The one-argument constructor is for senders and stamps the local time. Json.NET
 * uses the JsonConstructor when reading, so the sender's timestamp is kept. With
 * MemberSerialization.OptIn only the JsonProperty members are written, in their Order.
 */
namespace Pritebex.Remoting {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [Obsolete("Please use MarkupEvent.")]
    [JsonObject(MemberSerialization.OptIn)]
    public class FolksyEvent : IFolksyEvent {
        public FolksyEvent(string eventId) {
            if (eventId == null) {
                throw new ArgumentNullException("eventId");
            }

            EventId = eventId;
            Timestamp = DateTime.Now;
        }

        /// <summary>
        /// Parameter names match the JSON property names so Json.NET can bind each field; a null
        /// eventId is still rejected here.
        /// </summary>
        [JsonConstructor]
        public FolksyEvent(string eventId, string source, string referrer, DateTime timestamp, string data) {
            if (eventId == null) {
                throw new ArgumentNullException("eventId");
            }

            EventId = eventId;

            Source = source;
            Referrer = referrer;
            Timestamp = timestamp;
            Data = data;
        }

        [JsonProperty(Required = Required.Always, Order = 0)]
        public string EventId {
            get;
            private set;
        }

        [JsonProperty(Order = 1)]
        public string Source {
            get;
            set;
        }

        [JsonProperty(Order = 2)]
        public string Referrer {
            get;
            set;
        }

        [JsonConverter(typeof(IsoDateTimeConverter))]
        [JsonProperty(Required = Required.Always, Order = 3)]
        public DateTime Timestamp {
            get;
            private set;
        }

        [JsonProperty(Order = 4)]
        public string Data {
            get;
            set;
        }
    }
}
