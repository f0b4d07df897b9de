using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Pritebex.Remoting;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;
using Xunit;

namespace Wcct.Tests.WirelessConfiguration
{
    [Collection("Ports")]
    public class WirelessConfigurationProxyTests : IDisposable
    {
        /// <summary>Feeds events to the proxy's own processor and keeps the commands it would send.</summary>
        private sealed class TestWirelessConfigurationProxy : WirelessConfigurationProxy
        {
            public readonly List<IMarkupCommand> Sent = new List<IMarkupCommand>();

            public TestWirelessConfigurationProxy()
            {
                CommandTransmitter.AddDataFilter((command, proxy) => { Sent.Add(command); return false; });
            }

            public void Feed(string eventId, object parameter)
            {
                EventProcessor.Process(MarkupEventBytes.Of(eventId, parameter), Context);
            }

            public void Close()
            {
                ((IDisposable)Ipc).Dispose();
            }
        }

        private readonly TestWirelessConfigurationProxy _proxy = new TestWirelessConfigurationProxy();

        public void Dispose()
        {
            _proxy.Close();
        }

        [Fact]
        public void WifiInfoFillsTheModelsLocation()
        {
            _proxy.WiFiInfor = new WiFiInformation();

            _proxy.Feed("GET_WIFI_INFO", new WifiInfo { Loacation = "US", Channel = "6", Chipset = "AR9285" });

            Assert.Equal("US", _proxy.WiFiInfor.Location);
            Assert.Equal("6", _proxy.WiFiInfor.Channel);
        }

        [Fact]
        public void ProfilesReplyReplacesTheList()
        {
            _proxy.Feed("GET_ADAPTER_PROFILES", new[] { new AdapterProfile { Name = "Home" }, new AdapterProfile { Name = "Work" } });
            var actions = new List<NotifyCollectionChangedAction>();
            ((INotifyCollectionChanged)_proxy.TroubleshootData.AdapterProfiles).CollectionChanged += (o, e) => actions.Add(e.Action);

            _proxy.Feed("GET_ADAPTER_PROFILES", new[] { new AdapterProfile { Name = "Cafe", IsCcxSupported = true } });

            Assert.Equal("Cafe", _proxy.TroubleshootData.AdapterProfiles.Single().Name);
            Assert.Equal("Reset Add", string.Join(" ", actions));
        }

        [Fact]
        public void TroubleshootingRunsFromStartToStop()
        {
            _proxy.TroubleshootData.TroubleshootingData.Add(new Troubleshoot.Troubleshooting { text = "old run" });

            _proxy.StartTroubleshooting(new TroubleshootProfile { ProfileName = "Home" });
            Assert.Empty(_proxy.TroubleshootData.TroubleshootingData);
            var start = Assert.IsType<StartTroubleshootingCommand>(_proxy.Sent.Single());
            Assert.Equal("Home", start.Parameter.ProfileName);
            Assert.Equal("WCCT", start.Source);

            _proxy.Feed("START_TROUBLESHOOTING", new Troubleshoot.Troubleshooting { outputType = 80, text = "Adapter found" });
            Assert.Equal("Adapter found", _proxy.TroubleshootData.TroubleshootingData.Single().text);
            Assert.Equal(TroubleShootingRunStaus.TroubleShootingRunning, _proxy.TroubleshootData.TroubleshootingRun);

            _proxy.Feed("STOP_TEST", null);
            Assert.Equal(TroubleShootingRunStaus.TroubleShootingComplete, _proxy.TroubleshootData.TroubleshootingRun);
        }

        [Fact]
        public void CardPlugOutIsAnnounced()
        {
            int raised = 0;
            _proxy.IsCardPlugOutChanged += (o, e) => raised++;
            Assert.True(_proxy.IsCardIn);

            _proxy.Feed("CARD_PLUG_OUT", null);

            Assert.False(_proxy.IsCardIn);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void StatusUpdateIsAKnownEvent()
        {
            _proxy.Feed("UPDATE_STATUS", new Troubleshoot());
        }

        [Fact]
        public void StatusRepliesReplaceTheSections()
        {
            _proxy.Feed("GET_CURRENT_STATUS", new Troubleshoot.CurrentStatus { ProfileName = "Home" });
            _proxy.Feed("GET_DC_STATISTICS", new Troubleshoot.DiaDiagnostics { CardName = "wlan0" });

            Assert.Equal("Home", _proxy.TroubleshootData.CurrentStatusData.ProfileName);
            Assert.Equal("wlan0", _proxy.TroubleshootData.DiaDiagnosticsData.CardName);
        }
    }
}
