/*
 * Names an event type that a handler class or method handles; repeated attributes let one handler
 * take several event types in MarkupEventProcessor.
 */
namespace Pritebex.Remoting {
    using System;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MarkupEventHandlerAttribute : Attribute {
        public MarkupEventHandlerAttribute(Type eventType) {
            EventType = eventType;
        }

        public Type EventType {
            get;
            private set;
        }
    }
}
