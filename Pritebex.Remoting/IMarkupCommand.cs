namespace Pritebex.Remoting {
    using System;

    /// <summary>
    /// A command as it travels on the wire; Data holds the parameter as JSON text.
    /// </summary>
    public interface IMarkupCommand {
        string Source {
            get;
            set;
        }

        string Target {
            get;
            set;
        }

        DateTime Timestamp {
            get;
            set;
        }

        string Authorization {
            get;
            set;
        }

        string Uin {
            get;
            set;
        }

        string Data {
            get;
            set;
        }
    }
}
