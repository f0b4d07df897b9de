/*
 * Serializable command message with a required CommandId, Timestamp and Uin and optional Source,
 * Target, Authorization and string Data. The two short constructors are for senders and stamp a
 * fresh Guid and the local time. Json.NET uses the JsonConstructor when reading, taking every
 * field from the JSON so the sender's Uin and Timestamp survive the round trip. With
 * MemberSerialization.OptIn only the JsonProperty members are written, in their Order.
 */
namespace Pritebex.Remoting {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [Obsolete("Please use MarkupCommand.")]
    [JsonObject(MemberSerialization.OptIn)]
    public class FolksyCommand : IFolksyCommand {
        private string _commandId;

        public FolksyCommand(string commandId) {
            // Every constructor rejects a null id, because CommandId is Required.Always and
            // Json.NET would refuse to write a null there.
            if (commandId == null) {
                throw new ArgumentNullException("commandId");
            }

            CommandId = commandId;
            // Each new command gets its own Guid string, so two commands built with the same id
            // still differ by Uin.
            Uin = Guid.NewGuid().ToString();
            Timestamp = DateTime.Now;
        }

        public FolksyCommand(string commandId, string target) {
            if (commandId == null) {
                throw new ArgumentNullException("commandId");
            }

            CommandId = commandId;

            Target = target;
            Uin = Guid.NewGuid().ToString();
            Timestamp = DateTime.Now;
        }

        /// <summary>
        /// Parameter names match the property names so Json.NET can bind each JSON field; timestamp
        /// and uin are kept as given rather than regenerated.
        /// </summary>
        [JsonConstructor]
        public FolksyCommand(string commandId, string source, string target, DateTime timestamp, string authorization, string uin, string data) {
            if (commandId == null) {
                throw new ArgumentNullException("commandId");
            }

            CommandId = commandId;

            Source = source;
            Target = target;
            Timestamp = timestamp;
            Authorization = authorization;
            Uin = uin;
            Data = data;
        }

        [JsonProperty(Required = Required.Always, Order = 0)]
        public string CommandId {
            get { return _commandId; }
            private set { _commandId = value; }
        }

        [JsonProperty(Order = 1)]
        public string Source {
            get;
            set;
        }

        [JsonProperty(Order = 2)]
        public string Target {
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
        public string Authorization {
            get;
            set;
        }

        [JsonProperty(Required = Required.Always, Order = 5)]
        public string Uin {
            get;
            private set;
        }

        [JsonProperty(Order = 6)]
        public string Data {
            get;
            set;
        }
    }
}
