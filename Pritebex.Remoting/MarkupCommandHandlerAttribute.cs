/*
 * Names a command type that a handler class or method handles; AllowMultiple lets one handler list
 * several types, each registered separately by MarkupCommandProcessor.
 */
namespace Pritebex.Remoting {
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MarkupCommandHandlerAttribute : Attribute {
        public MarkupCommandHandlerAttribute(Type commandType) {
            CommandType = commandType;
        }

        public Type CommandType {
            get;
            private set;
        }
    }
}
