/*
 * These tests send the two DirectConnect commands over TCP on port 7010 and check what their
 * handlers do to the wizard and to the main window. A transmitter sends each command from an IPC
 * client to an IPC server. Both ends report incoming data to this class, which queues a copy of
 * the bytes. The test then hands those bytes to the command processor together with a management
 * context over a testbed DCContext. The Ports collection keeps these tests from running in
 * parallel with the other tests that use the same ports.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using DirectConnect;
using Pritebex.Remoting;
using Xunit;

namespace Wcct.Tests.DirectConnect
{
    /// <summary>
    /// The two commands as another process sends them on port 7010, handled by the command processor
    /// with the handlers DirectConnect registers.
    /// </summary>
    [Collection("Ports")]
    public class DCCommandChannelTests : IPodIpcObserver, IDisposable
    {
        private const int CommandPort = 7010;

        private readonly BlockingCollection<byte[]> _received = new BlockingCollection<byte[]>();
        private readonly DCTestbed _bed = new DCTestbed();
        private readonly MarkupCommandProcessor<IDCManagamentContext> _processor = new MarkupCommandProcessor<IDCManagamentContext>();
        private readonly PodIpc _server;
        private readonly PodIpc _client;
        private readonly MarkupCommandTransmitter<IDCManagamentContext> _transmitter;
        private readonly DCContext _dc;
        private readonly IDCManagamentContext _managamentContext;

        public DCCommandChannelTests()
        {
            // The context is created before the processor and the IPC ends, so the handlers act on
            // a testbed context whose wizard and main-window services record each call.
            _dc = _bed.CreateContext("command-dc", 7);
            _managamentContext = new DCManagamentContext(_dc, _bed.Wizard);
            _processor.AddCommandHandler<DCScanDevicesUICommandHandler>();
            _processor.AddCommandHandler<DCExitApplicationCommandHandler>();

            _server = PodIpc.CreateTcpIpc(CommandPort, false, this);
            _client = PodIpc.CreateTcpIpc(CommandPort, true, this);
            _transmitter = new MarkupCommandTransmitter<IDCManagamentContext>(_client);
            var watch = Stopwatch.StartNew();
            // The wait for the client to connect gives up after 5 seconds without failing; a
            // missing connection then shows up as the "did not arrive" assertion in
            // SendAndProcess.
            while (_client.State != IpcState.Connected && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
        }

        void IPodIpcObserver.OnReceiveIpcData(IntPtr data, uint dataSize)
        {
            // The data is copied out of the native buffer into a managed array before it is
            // queued, so the test thread can read it after the callback returns.
            var bytes = new byte[dataSize];
            Marshal.Copy(data, bytes, 0, (int)dataSize);
            _received.Add(bytes);
        }

        private void SendAndProcess(IMarkupCommand command)
        {
            _transmitter.SendData(command, _managamentContext);
            byte[] bytes;
            // The command is processed on the test thread, not in the IPC callback. Any change it
            // makes to the wizard or the context is therefore visible as soon as this returns.
            Assert.True(_received.TryTake(out bytes, 5000), "The command did not arrive.");
            _processor.Process(bytes, _managamentContext);
        }

        [Fact]
        public void ScanShowsTheScanningPageWhenAScanCanStartAndOtherwiseOnlyBringsTheWizardForward()
        {
            SendAndProcess(new DCScanDevicesUICommand());
            // A fresh context can start a scan, so the command navigates with GoTo to the scanning
            // page and passes no state.
            Assert.Equal(Tuple.Create("GoTo", "ScanningView", (object)null), _bed.Wizard.Calls[0]);

            _dc.GoTo(DCState.P2PConnecting);
            SendAndProcess(new DCScanDevicesUICommand());
            Assert.Equal("Activate", _bed.Wizard.Calls[1].Item1);
            // Exactly two calls in total shows that the second command, sent while connecting,
            // added only an Activate call and no navigation.
            Assert.Equal(2, _bed.Wizard.Calls.Count);
        }

        [Fact]
        public void ExitClosesOnlyForTheCurrentAccount()
        {
            SendAndProcess(new DCExitApplicationCommand { Authorization = "someone-else" });
            Assert.Equal(0, _bed.MainClosable.Closes);

            // The authorization is compared with the current Windows account name. Only a match
            // closes the application, so Closes goes from 0 to 1.
            SendAndProcess(new DCExitApplicationCommand { Authorization = WindowsIdentity.GetCurrent().Name });
            Assert.Equal(1, _bed.MainClosable.Closes);
        }

        public void Dispose()
        {
            _client.Dispose();
            _server.Dispose();
            _bed.Dispose();
        }
    }
}
