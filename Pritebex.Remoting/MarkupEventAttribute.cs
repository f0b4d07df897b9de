/*
 * Tags an event class with its string id; MarkupEventWriter writes this id as EventId, and the
 * reader's factory maps it back to the class.
 */
namespace Pritebex.Remoting {
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MarkupEventAttribute : Attribute {
        public MarkupEventAttribute(string eventId) {
            if (eventId == null) {
                throw new ArgumentNullException("eventId");
            }
            EventId = eventId;
        }

        public string EventId {
            get;
            private set;
        }
    }
}
