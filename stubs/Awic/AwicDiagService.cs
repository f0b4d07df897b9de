// Stand-in for the vendor's AWiCDiag process (port 7001, see Program.cs): adapter details,
// statistics and troubleshooting runs, all read from the adapter this machine has up.
namespace Awic
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using Pritebex.Remoting;

    internal sealed class AwicDiagService : ServiceBase
    {
        private const int Pass = 80, Fail = 50;

        private readonly Queue<Troubleshooting> _pendingChecks = new Queue<Troubleshooting>();
        private string _runUin;
        private string _lastAdapterId;

        public override void Configure(Host host)
        {
            base.Configure(host);
            host.CommandProcessor.AddCommandHandler(OnUpdate);
            host.CommandProcessor.AddCommandHandler(OnGetAdapterList);
            host.CommandProcessor.AddCommandHandler(OnGetAdapterProfiles);
            host.CommandProcessor.AddCommandHandler(OnGetCurrentStatus);
            host.CommandProcessor.AddCommandHandler(OnGetAdvancedStatus);
            host.CommandProcessor.AddCommandHandler(OnStartTroubleshooting);
            host.CommandProcessor.AddCommandHandler(OnGetDCStatistics);
            host.CommandProcessor.AddCommandHandler(OnStopTest);
            host.CommandProcessor.AddCommandHandler(OnGetWifiInfo);
            var adapter = Machine.Adapter();
            _lastAdapterId = adapter == null ? null : adapter.Id;
        }

        /// <summary>
        /// Sends CARD_PLUG_OUT once the adapter seen before is gone.
        /// </summary>
        public override void Poll()
        {
            if (_lastAdapterId != null && !Machine.Interfaces().Any(n => n.Id == _lastAdapterId))
                Host.Send(new CardPlugOutEvent { Parameter = _lastAdapterId });
            var adapter = Machine.Adapter();
            _lastAdapterId = adapter == null ? null : adapter.Id;
        }

        public override bool HasWork
        {
            get { return _runUin != null; }
        }

        /// <summary>
        /// A run sends one check at a time, then STOP_TEST.
        /// </summary>
        public override void DoWork()
        {
            if (_pendingChecks.Count > 0)
            {
                Host.Send(new StartTroubleshootingEvent { Parameter = _pendingChecks.Dequeue(), Referrer = _runUin });
                return;
            }
            Host.Send(new StopTestEvent { Parameter = "Complete", Referrer = _runUin });
            _runUin = null;
        }

        [MarkupCommandHandler(typeof(UpdateCommand))]
        private void OnUpdate(IMarkupCommand command, Host host)
        {
            host.Reply(command, new StatusEvent { Parameter = new Troubleshoot() });
        }

        [MarkupCommandHandler(typeof(GetAdapterListCommand))]
        private void OnGetAdapterList(IMarkupCommand command, Host host)
        {
            host.Reply(command, new GetAdapterListEvent
            {
                Parameter = string.Join("\n", Machine.Interfaces().Select(n => n.Name)),
            });
        }

        /// <summary>
        /// The one network known here is the adapter's own connection, named after the adapter.
        /// </summary>
        [MarkupCommandHandler(typeof(GetAdapterProfilesCommand))]
        private void OnGetAdapterProfiles(IMarkupCommand command, Host host)
        {
            var adapter = Machine.Adapter();
            host.Reply(command, new GetAdapterProfilesEvent
            {
                Parameter = Machine.IPv4(adapter) == null ? new AdapterProfile[0]
                    : new[] { new AdapterProfile { Name = adapter.Name } },
            });
        }

        [MarkupCommandHandler(typeof(GetCurrentStatusCommand))]
        private void OnGetCurrentStatus(IMarkupCommand command, Host host)
        {
            var adapter = Machine.Adapter();
            var status = new CurrentStatus();
            if (adapter != null)
            {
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
                status.ReceiveRate = Machine.Speed(adapter);
                status.TransmitRate = status.ReceiveRate;
            }
            host.Reply(command, new GetAdvancedStatusEvent { Parameter = status });
        }

        [MarkupCommandHandler(typeof(StartTroubleshootingCommand))]
        private void OnStartTroubleshooting(IMarkupCommand command, Host host)
        {
            _pendingChecks.Clear();
            var adapter = Machine.Adapter();
            _pendingChecks.Enqueue(Check(adapter != null, "Adapter: " + (adapter == null ? "none is up" : adapter.Description)));
            if (adapter != null)
            {
                _pendingChecks.Enqueue(Check(adapter.OperationalStatus == OperationalStatus.Up, "Link: " + adapter.OperationalStatus));
                var address = Machine.IPv4(adapter);
                _pendingChecks.Enqueue(Check(address != null, "IPv4 address: " + (address ?? "none")));
                var gateway = Machine.Gateway(adapter);
                _pendingChecks.Enqueue(Check(gateway != null, "Default gateway: " + (gateway ?? "none")));
            }
            _runUin = command.Uin;
        }

        private static Troubleshooting Check(bool passed, string text)
        {
            return new Troubleshooting { outputType = passed ? Pass : Fail, text = text };
        }

        [MarkupCommandHandler(typeof(StopTestCommand))]
        private void OnStopTest(IMarkupCommand command, Host host)
        {
            var stopped = _runUin != null;
            _pendingChecks.Clear();
            _runUin = null;
            host.Reply(command, new StopTestEvent { Parameter = stopped ? "Stopped" : "Complete" });
        }

        [MarkupCommandHandler(typeof(GetDCStatisticsCommand))]
        private void OnGetDCStatistics(IMarkupCommand command, Host host)
        {
            var adapter = Machine.Adapter();
            var diagnostics = new DiaDiagnostics { ClientName = Environment.MachineName };
            if (adapter != null)
            {
                diagnostics.MacAddress = Machine.Mac(adapter);
                diagnostics.CardName = adapter.Description;
                var statistics = adapter.GetIPv4Statistics();
                var counters = diagnostics.DC_Statistics;
                counters.ullXmitUnicastFrames = statistics.UnicastPacketsSent;
                counters.ullXmitFramesOK = statistics.UnicastPacketsSent + statistics.NonUnicastPacketsSent;
                counters.ullXmitTotalBytes = statistics.BytesSent;
                counters.ullXmitFramesDropped = statistics.OutgoingPacketsDiscarded;
                counters.ullRcvUnicastFrames = statistics.UnicastPacketsReceived;
                counters.ullRcvFramesOK = statistics.UnicastPacketsReceived + statistics.NonUnicastPacketsReceived;
                counters.ullRcvTotalBytes = statistics.BytesReceived;
                counters.ullRcvFramesWithErrors = statistics.IncomingPacketsWithErrors;
            }
            host.Reply(command, new GetDCStatisticsEvent { Parameter = diagnostics });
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
