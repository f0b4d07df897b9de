/*
 * Runs the real wireless configuration proxy and pushes encoded event replies straight into its
 * event processor, without going through the IPC channel. It then checks that the replies land in
 * WiFiInfor and TroubleshootData. An IAppClosable fake is registered before the proxy is built,
 * and Dispose disposes the proxy's Ipc object before closing ServiceKit.
 */
using System;
using Pritebex.Remoting;
using Pritebex.Toolkit;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;
using Xunit;

namespace Wcct.Tests.WirelessConfiguration
{
    [Collection("Ports")]
    public class WirelessConfigurationProxyTests : IDisposable
    {
        /// <summary>Feeds events to the proxy's own processor.</summary>
        private sealed class TestWirelessConfigurationProxy : WirelessConfigurationProxy
        {
            public void Feed(string eventId, object parameter)
            {
                // Encodes the id and parameter into the byte form the processor takes, and
                // processes it with the proxy's own Context.
                EventProcessor.Process(MarkupEventBytes.Of(eventId, parameter), Context);
            }

            public void Close()
            {
                ((IDisposable)Ipc).Dispose();
            }
        }

        private readonly TestWirelessConfigurationProxy _proxy;

        public WirelessConfigurationProxyTests()
        {
            ServiceKit.Register<IAppClosable>(new FakeAppClosable());
            _proxy = new TestWirelessConfigurationProxy();
        }

        public void Dispose()
        {
            _proxy.Close();
            ServiceKit.Close();
        }

        [Fact]
        public void WifiInfoFillsTheModelsLocation()
        {
            // Gives the proxy a WiFiInformation before the reply arrives.
            _proxy.WiFiInfor = new WiFiInformation();

            // The reply's Loacation field is expected to show up as Location; Chipset is sent but
            // not checked.
            _proxy.Feed("GET_WIFI_INFO", new WifiInfo { Loacation = "US", Channel = "6", Chipset = "AR9285" });

            Assert.Equal("US", _proxy.WiFiInfor.Location);
            Assert.Equal("6", _proxy.WiFiInfor.Channel);
        }

        [Fact]
        public void StatusRepliesReplaceTheSections()
        {
            _proxy.Feed("GET_CURRENT_STATUS", new Troubleshoot.CurrentStatus { ProfileName = "Home" });
            _proxy.Feed("GET_ADVANCED_STATUS", new Troubleshoot.AdvancedStatus { NetworkName = "Home" });

            Assert.Equal("Home", _proxy.TroubleshootData.CurrentStatusData.ProfileName);
            Assert.Equal("Home", _proxy.TroubleshootData.AdvancedStatusData.NetworkName);
        }
    }
}
