// Stand-in for the vendor's helper processes (see Program.cs): the server end of one IPC port.
// Incoming commands are queued from the channel's threads and handled one at a time on the main
// loop, which also polls this machine's facts every 2 seconds.
namespace Awic
{
    using System;
    using System.Collections.Concurrent;
    using System.Runtime.InteropServices;
    using Pritebex.Remoting;

    internal sealed class Host : IPodIpcObserver
    {
        private const int PollInterval = 2000;

        private readonly BlockingCollection<byte[]> _queue = new BlockingCollection<byte[]>();
        private readonly MarkupCommandProcessor<Host> _commandProcessor = new MarkupCommandProcessor<Host>();
        private PodIpc _ipc;
        private MarkupEventTransmitter<Host> _eventTransmitter;

        public Host(string role)
        {
            Role = role;
            Running = true;
            _commandProcessor.AddDataFilter((command, host) =>
            {
                Console.WriteLine("{0}: {1} from {2}", Role, command.GetType().Name, command.Source);
                return true;
            });
        }

        public string Role { get; private set; }

        /// <summary>
        /// Cleared by an exit command; the main loop then closes the port and the process ends.
        /// </summary>
        public bool Running { get; set; }

        public MarkupCommandProcessor<Host> CommandProcessor
        {
            get { return _commandProcessor; }
        }

        public void Start(int port)
        {
            _ipc = PodIpc.CreateTcpIpc(port, false, this);
            _eventTransmitter = new MarkupEventTransmitter<Host>(_ipc);
            _eventTransmitter.AddDataFilter((markupEvent, host) => { markupEvent.Source = Role; return true; });
            // An empty message marks a client that has just connected.
            _ipc.StateChanged += (sender, e) => { if (_ipc.State == IpcState.Connected) _queue.Add(new byte[0]); };
            if (_ipc.State == IpcState.Connected)
                _queue.Add(new byte[0]);
        }

        public void Run(ServiceBase service)
        {
            var nextPoll = DateTime.UtcNow;
            while (Running)
            {
                var wait = (int)Math.Max(0, (nextPoll - DateTime.UtcNow).TotalMilliseconds);
                byte[] message;
                try
                {
                    if (_queue.TryTake(out message, wait))
                    {
                        if (message.Length == 0)
                            service.OnConnected();
                        else
                            _commandProcessor.Process(message, this);
                        continue;
                    }
                    if (DateTime.UtcNow >= nextPoll)
                    {
                        service.Poll();
                        nextPoll = DateTime.UtcNow.AddMilliseconds(PollInterval);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("{0}: {1}", Role, ex.Message);
                }
            }
            _ipc.Dispose();
        }

        /// <summary>
        /// Answers a command: the event refers to the command's Uin.
        /// </summary>
        public void Reply(IMarkupCommand command, IMarkupEvent markupEvent)
        {
            markupEvent.Referrer = command.Uin;
            Send(markupEvent);
        }

        public void Send(IMarkupEvent markupEvent)
        {
            _eventTransmitter.SendData(markupEvent, this);
        }

        /// <summary>
        /// Port 7000 answers in the older FolksyEvent form, whose Data is sent as given.
        /// </summary>
        public void SendFolksy(string eventId, string data, string referrer)
        {
#pragma warning disable 618
            var folksyEvent = new FolksyEvent(eventId);
#pragma warning restore 618
            folksyEvent.Source = Role;
            folksyEvent.Referrer = referrer;
            folksyEvent.Data = data;
            _ipc.Send(Json.Arrayfy(folksyEvent));
        }

        public void OnReceiveIpcData(IntPtr data, uint dataSize)
        {
            var bytes = new byte[dataSize];
            Marshal.Copy(data, bytes, 0, (int)dataSize);
            _queue.Add(bytes);
        }
    }
}
