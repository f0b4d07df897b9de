/*
 * Sends commands through the channel given to the constructor. WriteData wraps the command in a
 * private adapter whose properties read through to it. It serializes the adapter to bytes with
 * Json.Arrayfy and passes them to IIpc.Send. The adapter's property names and orders match
 * MarkupCommandReader's holder, so the reader can read these bytes back.
 */
namespace Pritebex.Remoting {
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Serializes a command into the wire shape, the same as FolksyCommand's, and sends it over the
    /// given channel.
    /// </summary>
    public class MarkupCommandWriter<TConfiguration> : IDataWriter<IMarkupCommand, TConfiguration> {
        /// <summary>
        /// Set once in the constructor and never null.
        /// </summary>
        private readonly IIpc _ipc;

        public MarkupCommandWriter(IIpc ipc) {
            if (ipc == null) {
                throw new ArgumentNullException("ipc");
            }
            _ipc = ipc;
        }

        public void WriteData(IMarkupCommand data, TConfiguration configuration) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            // The adapter fixes which members are written and in what order. It adds CommandId,
            // which the command itself does not expose.
            var bytes = Json.Arrayfy(new JsonizableMarkupCommand(data));
            _ipc.Send(bytes);
        }

        /// <summary>
        /// OptIn writes only the members marked JsonProperty, in ascending Order: CommandId,
        /// Source, Target, Timestamp, Authorization, Uin, Data.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        private class JsonizableMarkupCommand {
            private readonly IMarkupCommand _markupCommand;

            public JsonizableMarkupCommand(IMarkupCommand markupCommand) {
                _markupCommand = markupCommand;
            }

            /// <summary>
            /// Required.Always also holds during serialization, so Newtonsoft throws if this value
            /// is null.
            /// </summary>
            [JsonProperty(Required = Required.Always, Order = 0)]
            public string CommandId {
                get {
                    // Id comes from the class attribute; a class without MarkupCommandAttribute
                    // throws IndexOutOfRangeException here.
                    var type = _markupCommand.GetType();
                    var ca = (MarkupCommandAttribute)type.GetCustomAttributes(typeof(MarkupCommandAttribute), false)[0];
                    return ca.CommandId;
                }
            }

            [JsonProperty(Order = 1)]
            public string Source {
                get { return _markupCommand.Source; }
            }

            [JsonProperty(Order = 2)]
            public string Target {
                get { return _markupCommand.Target; }
            }

            /// <summary>
            /// Written as ISO 8601 text, the form the reader's converter expects.
            /// </summary>
            [JsonConverter(typeof(IsoDateTimeConverter))]
            [JsonProperty(Required = Required.Always, Order = 3)]
            public DateTime Timestamp {
                get { return _markupCommand.Timestamp; }
            }

            [JsonProperty(Order = 4)]
            public string Authorization {
                get { return _markupCommand.Authorization; }
            }

            /// <summary>
            /// A null Uin makes serialization throw because it is Required.Always.
            /// </summary>
            [JsonProperty(Required = Required.Always, Order = 5)]
            public string Uin {
                get { return _markupCommand.Uin; }
            }

            [JsonProperty(Order = 6)]
            public string Data {
                // Already JSON text, so it is written as an escaped string value and not as a
                // nested object.
                get { return _markupCommand.Data; }
            }
        }
    }
}
