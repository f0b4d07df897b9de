/*
 * Builds FolksyCommand instances that all carry the Source given at construction, leaving Target
 * and Authorization unset.
 */
namespace Pritebex.Remoting {
    using System;

    [Obsolete("Please use MarkupCommand instead of FolksyCommand.")]
    public class FolksyCommandFactory {
        public FolksyCommandFactory(string source) {
            Source = source;
        }

        public string Source {
            get;
            private set;
        }

        public IFolksyCommand CreateCommand(string commandId, string data) {
            var command = new FolksyCommand(commandId);
            command.Source = Source;
            command.Data = data;
            return command;
        }

        /// <summary>
        /// Data holds the indented JSON text of data from Json.Stringfy; for example, a null data
        /// becomes the text null.
        /// </summary>
        public IFolksyCommand CreateCommand<T>(string commandId, T data) {
            var command = new FolksyCommand(commandId);
            command.Source = Source;
            command.Data = Json.Stringfy(data);
            return command;
        }
    }
}
