// Stand-in for the vendor's helper processes (see Program.cs): what every role does.
namespace Awic
{
    using Pritebex.Remoting;

    internal abstract class ServiceBase
    {
        protected Host Host { get; private set; }

        /// <summary>
        /// Registers the role's command handlers; every role exits on EXIT_PROCESS.
        /// </summary>
        public virtual void Configure(Host host)
        {
            Host = host;
            host.CommandProcessor.AddCommandHandler(OnExitProcess);
        }

        /// <summary>
        /// A client has connected.
        /// </summary>
        public virtual void OnConnected()
        {
        }

        /// <summary>
        /// Runs every 2 seconds to send what changed on this machine since the last look.
        /// </summary>
        public virtual void Poll()
        {
        }

        [MarkupCommandHandler(typeof(ExitProcessCommand))]
        private void OnExitProcess(IMarkupCommand command, Host host)
        {
            // The client sees the channel go down.
            host.Running = false;
        }
    }
}
