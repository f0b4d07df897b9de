/*
 * Tags a command class with its string id, which is read through reflection to map the class to
 * that id; a null id is rejected.
 */
namespace Pritebex.Remoting {
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MarkupCommandAttribute : Attribute {
        public MarkupCommandAttribute(string commandId) {
            if (commandId == null) {
                throw new ArgumentNullException("commandId");
            }
            CommandId = commandId;
        }

        public string CommandId {
            get;
            private set;
        }
    }
}
