namespace Pritebex.Remoting {
    using System;

    /// <summary>
    /// An event as it travels on the wire; Referrer names the command it answers.
    /// </summary>
    public interface IMarkupEvent {
        string Source {
            get;
            set;
        }

        string Referrer {
            get;
            set;
        }

        DateTime Timestamp {
            get;
            set;
        }

        string Data {
            get;
            set;
        }
    }
}
