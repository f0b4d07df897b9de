namespace Wcct.Infrastructure
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Pritebex.Remoting;

    /// <summary>
    /// Client end of one IPC channel: sends markup commands and turns the markup events it
    /// receives into handler calls. State changes and events arrive on the channel's own thread
    /// and are posted to the synchronization context of the thread that called Initialize.
    /// </summary>
    public abstract class ProxyBase<TContext> : IPodIpcObserver where TContext : class
    {
        private readonly int _port;
        private SynchronizationContext _synchronizationContext;

        protected ProxyBase(int port)
        {
            _port = port;
        }

        protected IIpc Ipc { get; private set; }

        protected MarkupCommandTransmitter<TContext> CommandTransmitter { get; private set; }

        protected MarkupEventProcessor<TContext> EventProcessor { get; private set; }

        protected abstract TContext Context { get; }

        protected abstract void ConfigureCommandTransmitter();

        protected abstract void ConfigureEventProcessor();

        protected abstract void OnIpcStateChanged(IIpc ipc);

        /// <summary>
        /// The event handlers are in place before the channel opens, so no event is lost. A state
        /// change is always posted, never handled inline: the subclass constructor goes on after
        /// this call.
        /// </summary>
        protected void Initialize()
        {
            _synchronizationContext = SynchronizationContext.Current;

            EventProcessor = new MarkupEventProcessor<TContext>();
            ConfigureEventProcessor();

            Ipc = PodIpc.CreateTcpIpc(_port, true, this);
            CommandTransmitter = new MarkupCommandTransmitter<TContext>(Ipc);
            ConfigureCommandTransmitter();

            Ipc.StateChanged += OnStateChanged;
            // The channel may have connected before the handler was added.
            if (Ipc.State != IpcState.Unavailable)
            {
                Post(() => OnIpcStateChanged(Ipc));
            }
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            Post(() => OnIpcStateChanged(Ipc));
        }

        /// <summary>
        /// The data is copied before returning, since the native buffer is only valid during the
        /// call. An event that cannot be read or handled (an unknown event id throws) is logged.
        /// </summary>
        public void OnReceiveIpcData(IntPtr data, uint dataSize)
        {
            var bytes = new byte[dataSize];
            Marshal.Copy(data, bytes, 0, (int)dataSize);

            Post(() =>
            {
                try
                {
                    EventProcessor.Process(bytes, Context);
                }
                catch (Exception ex)
                {
                    Logging.Error(ex.ToString());
                }
            });
        }

        /// <summary>
        /// With no synchronization context the action runs inline, on the calling thread.
        /// </summary>
        private void Post(Action action)
        {
            var synchronizationContext = _synchronizationContext;
            if (synchronizationContext != null)
            {
                synchronizationContext.Post(state => action(), null);
            }
            else
            {
                action();
            }
        }
    }
}
