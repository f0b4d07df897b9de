// Stand-in for the vendor's AWiCDiag process (port 7001, see Program.cs): the adapter details
// that the Wi-Fi information page asks for, read from the adapter this machine has up.
namespace Awic
{
    using System.Globalization;
    using System.Net.Sockets;
    using Pritebex.Remoting;

    internal sealed class AwicDiagService : ServiceBase
    {
        public override void Configure(Host host)
        {
            base.Configure(host);
            host.CommandProcessor.AddCommandHandler(OnGetCurrentStatus);
            host.CommandProcessor.AddCommandHandler(OnGetAdvancedStatus);
            host.CommandProcessor.AddCommandHandler(OnGetWifiInfo);
        }

        [MarkupCommandHandler(typeof(GetCurrentStatusCommand))]
        private void OnGetCurrentStatus(IMarkupCommand command, Host host)
        {
            var adapter = Machine.Adapter();
            var status = new CurrentStatus();
            if (adapter != null)
            {
                // The stub takes the profile name, and with it the network name, from the
                // adapter's name, and only when the adapter has an IPv4 address. No wireless
                // profile is read.
                status.ProfileName = Machine.IPv4(adapter) == null ? null : adapter.Name;
                status.NetworkName = status.ProfileName;
                status.LinkStatus = adapter.OperationalStatus.ToString();
                status.NetworkType = adapter.NetworkInterfaceType.ToString();
                status.IpAddress = Machine.IPv4(adapter);
                status.IpV6Address = Machine.Address(adapter, AddressFamily.InterNetworkV6);
                status.MacAddress = Machine.Mac(adapter);
                status.LocalMacAddress = status.MacAddress;
            }
            host.Reply(command, new GetCurrentStatusEvent { Parameter = status });
        }

        [MarkupCommandHandler(typeof(GetAdvancedStatusCommand))]
        private void OnGetAdvancedStatus(IMarkupCommand command, Host host)
        {
            var adapter = Machine.Adapter();
            var status = new AdvancedStatus();
            if (adapter != null)
            {
                status.NetworkName = Machine.IPv4(adapter) == null ? null : adapter.Name;
                status.MacAddress = Machine.Mac(adapter);
                // One link speed stands for both rates here.
                status.ReceiveRate = Machine.Speed(adapter);
                status.TransmitRate = status.ReceiveRate;
            }
            host.Reply(command, new GetAdvancedStatusEvent { Parameter = status });
        }

        /// <summary>
        /// No radio channel is known here; the location is this machine's region.
        /// </summary>
        [MarkupCommandHandler(typeof(GetWifiInfoCommand))]
        private void OnGetWifiInfo(IMarkupCommand command, Host host)
        {
            var adapter = Machine.Adapter();
            host.Reply(command, new GetWifiInfoEvent
            {
                Parameter = new WifiInfo
                {
                    Chipset = adapter == null ? null : adapter.Description,
                    Loacation = RegionInfo.CurrentRegion.TwoLetterISORegionName,
                },
            });
        }
    }
}
