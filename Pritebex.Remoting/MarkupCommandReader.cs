/*
 * Keeps a table from command id to command class, filled by RegisterCommand, and uses it in
 * ReadData. ReadData first parses the bytes into a private holder, because the concrete class is
 * known only after CommandId is read. It then creates the registered class and copies the holder's
 * fields into it. The holder's property names and orders match MarkupCommandWriter's wire shape,
 * so a command written there reads back here.
 */
namespace Pritebex.Remoting {
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Turns JSON bytes into the concrete command class registered under the command id in the
    /// payload.
    /// </summary>
    public class MarkupCommandReader<TContext> : IDataReader<IMarkupCommand, TContext> {
        /// <summary>
        /// Keyed by the CommandId of each class's MarkupCommandAttribute, compared with the default
        /// case-sensitive ordinal comparer.
        /// </summary>
        private readonly Dictionary<string, Type> _markupCommandTypes = new Dictionary<string, Type>();

        public void RegisterCommand(Type commandType) {
            // Throws IndexOutOfRangeException if the type lacks MarkupCommandAttribute.
            var ca = (MarkupCommandAttribute)commandType.GetCustomAttributes(typeof(MarkupCommandAttribute), false)[0];
            // Dictionary.Add throws ArgumentException when a second class carries an id that is
            // already registered.
            _markupCommandTypes.Add(ca.CommandId, commandType);
        }

        public IMarkupCommand ReadData(byte[] buffer, TContext context) {
            // Holds only the raw wire fields until CommandId selects the concrete class.
            var temporaryCommand = Json.Parse<TemporaryMarkupCommand>(buffer);

            Type commandType = null;
            // CommandId is never null here, because Required.Always makes Newtonsoft reject a
            // missing or null value during deserialization.
            if (_markupCommandTypes.TryGetValue(temporaryCommand.CommandId, out commandType)) {
                // Needs a public parameterless constructor, and the registered class must
                // implement IMarkupCommand or the cast throws InvalidCastException.
                var markupCommand = (IMarkupCommand)Activator.CreateInstance(commandType);
                markupCommand.Source = temporaryCommand.Source;
                markupCommand.Target = temporaryCommand.Target;
                markupCommand.Timestamp = temporaryCommand.Timestamp;
                markupCommand.Authorization = temporaryCommand.Authorization;
                markupCommand.Uin = temporaryCommand.Uin;
                // Data is assigned last; for typed commands this parses the JSON payload into
                // Parameter.
                markupCommand.Data = temporaryCommand.Data;
                return markupCommand;
            }
            // Reached for any id that was not registered, e.g. a payload with "B" when only "A"
            // was registered.
            throw new InvalidOperationException("Unable to resolve the command with the specified command id");
        }

        /// <summary>
        /// Plain holder for the raw wire fields before the concrete command type is known.
        /// </summary>
        [JsonObject]
        private class TemporaryMarkupCommand {
            /// <summary>
            /// CommandId, Timestamp and Uin are Required.Always, so a payload that lacks one of
            /// them fails before the lookup.
            /// </summary>
            [JsonProperty(Required = Required.Always, Order = 0)]
            public string CommandId {
                get;
                set;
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

            /// <summary>
            /// Parses the ISO 8601 text that the writer's IsoDateTimeConverter produces.
            /// </summary>
            [JsonProperty(Required = Required.Always, Order = 3)]
            [JsonConverter(typeof(IsoDateTimeConverter))]
            public DateTime Timestamp {
                get;
                set;
            }

            [JsonProperty(Order = 4)]
            public string Authorization {
                get;
                set;
            }

            [JsonProperty(Required = Required.Always, Order = 5)]
            public string Uin {
                get;
                set;
            }

            /// <summary>
            /// Kept as raw JSON text; it is parsed only when assigned to the concrete command.
            /// </summary>
            [JsonProperty(Order = 6)]
            public string Data {
                get;
                set;
            }
        }
    }
}
