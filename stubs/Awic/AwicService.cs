// Stand-in for the vendor's AWiC process (port 7002, see Program.cs): the radio switch, the
// disable flag and the connection, which is up while the radio is on and the adapter has an IPv4
// address.
namespace Awic
{
    using System;
    using Pritebex.Remoting;

    internal sealed class AwicService : ServiceBase
    {
        // The program's ConnectionState values.
        private const int Disconnected = 1, Connected = 3, RadioOn = 4, RadioOff = 5;
        // The program's DCRadioState values.
        private const int DC_Radio_Off = 1, DC_Radio_On = 2;

        private bool _radioOn = true;
        private bool _disable;
        private bool? _lastConnected;

        public override void Configure(Host host)
        {
            base.Configure(host);
            host.CommandProcessor.AddCommandHandler(OnGetRadioStatus);
            host.CommandProcessor.AddCommandHandler(OnRadioClick);
            host.CommandProcessor.AddCommandHandler(OnGetWifiConnection);
            host.CommandProcessor.AddCommandHandler(OnDisableStatus);
        }

        private bool IsConnected
        {
            get { return _radioOn && Machine.IPv4(Machine.Adapter()) != null; }
        }

        public override void OnConnected()
        {
            SendConnStatus(IsConnected ? Connected : (_radioOn ? Disconnected : RadioOff));
        }

        public override void Poll()
        {
            var connected = IsConnected;
            if (_lastConnected != connected)
                SendConnStatus(connected ? Connected : (_radioOn ? Disconnected : RadioOff));
        }

        private void SendConnStatus(int connectType)
        {
            _lastConnected = connectType == Connected;
            var statusEvent = new GetConnStatusEvent();
            statusEvent.Parameter = new ConnectStatus
            {
                ConnectType = connectType,
                ConnectString = connectType == Connected ? "Connected" : connectType == Disconnected ? "Disconnected"
                    : connectType == RadioOn ? "Radio On" : "Radio Off",
            };
            Host.Send(statusEvent);
        }

        private RadioStatus CurrentRadioStatus()
        {
            return new RadioStatus
            {
                HardwareStatus = DC_Radio_On,
                SoftwareStatus = _radioOn ? DC_Radio_On : DC_Radio_Off,
                RadioText = _radioOn ? "Radio On" : "Radio Off",
            };
        }

        [MarkupCommandHandler(typeof(GetRadioStatusCommand))]
        private void OnGetRadioStatus(IMarkupCommand command, Host host)
        {
            host.Reply(command, new GetRadioStatusEvent { Parameter = CurrentRadioStatus() });
        }

        /// <summary>
        /// Toggles the radio, then tells the new radio state and what became of the connection.
        /// </summary>
        [MarkupCommandHandler(typeof(RadioClickCommand))]
        private void OnRadioClick(IMarkupCommand command, Host host)
        {
            // Only this in-memory flag flips and no adapter's radio is switched, so turning the
            // radio off only changes what IsConnected reports.
            _radioOn = !_radioOn;
            host.Reply(command, new GetRadioStatusEvent { Parameter = CurrentRadioStatus() });
            if (!_radioOn)
            {
                SendConnStatus(RadioOff);
                return;
            }
            SendConnStatus(RadioOn);
            SendConnStatus(IsConnected ? Connected : Disconnected);
        }

        [MarkupCommandHandler(typeof(GetWifiConnectionCommand))]
        private void OnGetWifiConnection(IMarkupCommand command, Host host)
        {
            var adapter = Machine.Adapter();
            var connected = IsConnected;
            host.Reply(command, new GetWifiConnectionEvent
            {
                Parameter = new WifiNetwork
                {
                    ComputerName = Environment.MachineName,
                    IPAddress = connected ? Machine.IPv4(adapter) : null,
                    AdapterName = adapter == null ? null : adapter.Description,
                    SignalStrength = connected ? 4 : 0,
                    ApName = connected ? adapter.Name : null,
                    IsLanActive = Machine.IsLanActive(),
                },
            });
        }

        [MarkupCommandHandler(typeof(GetDisableStatusCommand))]
        [MarkupCommandHandler(typeof(DisableWifiCommand))]
        private void OnDisableStatus(IMarkupCommand command, Host host)
        {
            var disableCommand = command as DisableWifiCommand;
            if (disableCommand != null)
                _disable = disableCommand.Parameter;
            host.Reply(command, new GetDisableStatusEvent { Parameter = _disable });
        }
    }
}
