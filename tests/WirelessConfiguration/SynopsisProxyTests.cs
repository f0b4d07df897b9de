/*
 * Tests SynopsisProxy through a subclass that feeds event bytes, shaped like the helper's,
 * straight into the proxy's EventProcessor and keeps every outgoing command instead of relying on
 * a peer. xUnit builds a new test class instance for each test. The constructor registers
 * FakeAppClosable with ServiceKit before the proxy is created, and Dispose closes the proxy's Ipc
 * and then ServiceKit, so no registration or channel carries into the next test. Each test changes
 * Synopsis fields directly or feeds replies, then checks the derived Synopsis state and the
 * command ids that were sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritebex.Remoting;
using Pritebex.Toolkit;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;
using Xunit;

namespace Wcct.Tests.WirelessConfiguration
{
    [Collection("Ports")]
    public class SynopsisProxyTests : IDisposable
    {
        /// <summary>Feeds events to the proxy's own processor and keeps the commands it would send.</summary>
        private sealed class TestSynopsisProxy : SynopsisProxy
        {
            public readonly List<IMarkupCommand> Sent = new List<IMarkupCommand>();

            public TestSynopsisProxy()
            {
                // Each command reaching the transmitter is added to Sent in order, and the filter
                // then returns false.
                CommandTransmitter.AddDataFilter((command, proxy) => { Sent.Add(command); return false; });
            }

            public void Feed(string eventId, object parameter)
            {
                // Processing happens within this call, so the tests can assert on SynopsisInfo as
                // soon as Feed returns.
                EventProcessor.Process(MarkupEventBytes.Of(eventId, parameter), Context);
            }

            public void LoseConnection()
            {
                // Calls the proxy's IPC state handler directly with its current Ipc; the test then
                // expects the synopsis to be reset.
                OnIpcStateChanged(Ipc);
            }

            public void Close()
            {
                ((IDisposable)Ipc).Dispose();
            }
        }

        private readonly TestSynopsisProxy _proxy;

        public SynopsisProxyTests()
        {
            // Registered before the proxy is built, so it is in place from the proxy's
            // construction on.
            ServiceKit.Register<IAppClosable>(new FakeAppClosable());
            _proxy = new TestSynopsisProxy();
        }

        public void Dispose()
        {
            // Closes the channel first; ServiceKit.Close then clears the registration for the next
            // test.
            _proxy.Close();
            ServiceKit.Close();
        }

        private IEnumerable<string> SentIds
        {
            // Reads CommandId from each command type's MarkupCommandAttribute; a type without the
            // attribute would throw at the [0] index.
            get { return _proxy.Sent.Select(c => ((MarkupCommandAttribute)c.GetType().GetCustomAttributes(typeof(MarkupCommandAttribute), false)[0]).CommandId); }
        }

        [Fact]
        public void WifiConnectionWithAnApIsConnectedOneBarAboveTheSignal()
        {
            // SignalStrength 3 with an AP name gives Connected and an Rssi of 4.
            _proxy.Feed("GET_WIFI_CONNECTION", new WifiNetwork { AdapterName = "wlan0", ApName = "Home", SignalStrength = 3, IPAddress = "10.0.0.2" });

            var info = _proxy.SynopsisInfo;
            Assert.Equal(ConnectionState.Connected, info.ConnectionState);
            Assert.Equal(4, info.Rssi);
            Assert.Equal("Home", info.SSID);
            Assert.Equal("wlan0", info.AdapterName);
        }

        [Fact]
        public void WifiConnectionWithoutAnApIsDisconnectedOrRadioOff()
        {
            // Without an AP name, Rssi is 0 and the state is RadioOff while the helper isn't up
            // and the switches are at their initial values.
            _proxy.Feed("GET_WIFI_CONNECTION", new WifiNetwork { SignalStrength = 3 });
            Assert.Equal(0, _proxy.SynopsisInfo.Rssi);
            Assert.Equal(ConnectionState.RadioOff, _proxy.SynopsisInfo.ConnectionState);

            _proxy.SynopsisInfo.IsBackAppOn = true;
            _proxy.SynopsisInfo.HardwareStatus = DCRadioState.DC_Radio_On;
            _proxy.SynopsisInfo.SoftwareStatus = DCRadioState.DC_Radio_On;
            // An AP name of only a space counts as no AP; with the helper up and both switches on,
            // the state is Disconnected.
            _proxy.Feed("GET_WIFI_CONNECTION", new WifiNetwork { ApName = " " });
            Assert.Equal(ConnectionState.Disconnected, _proxy.SynopsisInfo.ConnectionState);
        }

        [Fact]
        public void ConnStatusKeepsRadioOffUntilRadioOnArrives()
        {
            _proxy.SynopsisInfo.ConnectionState = ConnectionState.RadioOff;

            // A Disconnected status doesn't replace RadioOff; RadioOn does, and its ConnectString
            // becomes CurrentStatus.
            _proxy.Feed("GET_CONN_STATUS", new ConnectStatus { ConnectType = (int)ConnectionState.Disconnected, ConnectString = "Disconnected" });
            Assert.Equal(ConnectionState.RadioOff, _proxy.SynopsisInfo.ConnectionState);

            _proxy.Feed("GET_CONN_STATUS", new ConnectStatus { ConnectType = (int)ConnectionState.RadioOn, ConnectString = "Radio on" });
            Assert.Equal(ConnectionState.RadioOn, _proxy.SynopsisInfo.ConnectionState);
            Assert.Equal("Radio on", _proxy.SynopsisInfo.CurrentStatus);
        }

        [Fact]
        public void ConnectedStatusAsksForTheConnectionOthersClearIt()
        {
            _proxy.SynopsisInfo.IPAddress = "10.0.0.2";
            _proxy.SynopsisInfo.SSID = "Home";
            _proxy.SynopsisInfo.Rssi = 4;

            // A status other than Connected clears IPAddress, SSID and Rssi and sends nothing.
            _proxy.Feed("GET_CONN_STATUS", new ConnectStatus { ConnectType = (int)ConnectionState.Disconnected });
            Assert.Null(_proxy.SynopsisInfo.IPAddress);
            Assert.Null(_proxy.SynopsisInfo.SSID);
            Assert.Equal(0, _proxy.SynopsisInfo.Rssi);
            Assert.Empty(_proxy.Sent);

            // Connected asks for details with one GET_WIFI_CONNECTION command whose Source is
            // "WCCT".
            _proxy.Feed("GET_CONN_STATUS", new ConnectStatus { ConnectType = (int)ConnectionState.Connected });
            Assert.Equal(new[] { "GET_WIFI_CONNECTION" }, SentIds);
            Assert.Equal("WCCT", _proxy.Sent[0].Source);
        }

        [Fact]
        public void AllWifiStatusIsAnnouncedOnceAfterTheThreeFirstReplies()
        {
            int raised = 0;
            _proxy.IsOnGetAllWifiStatusChanged += (o, e) => raised++;

            // Nothing is raised until the disable, radio and Wi-Fi replies have all arrived. The
            // later disable reply raises nothing more but still sets IsDisableWlan.
            _proxy.Feed("GET_DISABLE_STATUS", false);
            _proxy.Feed("GET_RADIO_STATUS", new RadioStatus { HardwareStatus = DCRadioState.DC_Radio_On, SoftwareStatus = DCRadioState.DC_Radio_On });
            Assert.Equal(0, raised);

            _proxy.Feed("GET_WIFI_CONNECTION", new WifiNetwork { ApName = "Home" });
            _proxy.Feed("GET_DISABLE_STATUS", true);
            Assert.Equal(1, raised);
            Assert.True(_proxy.SynopsisInfo.IsDisableWlan);
        }

        [Fact]
        public void LostConnectionZeroesTheSynopsis()
        {
            int changed = 0;
            _proxy.IsAvailbleChanged += (o, e) => changed++;
            _proxy.SynopsisInfo.AdapterName = "wlan0";
            _proxy.SynopsisInfo.SSID = "Home";
            _proxy.SynopsisInfo.IsBackAppOn = true;

            // Expected afterwards: AdapterName and SSID empty, state Unknown, IsBackAppOn false,
            // and IsAvailbleChanged raised once.
            _proxy.LoseConnection();

            Assert.Equal(string.Empty, _proxy.SynopsisInfo.AdapterName);
            Assert.Equal(string.Empty, _proxy.SynopsisInfo.SSID);
            Assert.Equal(ConnectionState.Unknown, _proxy.SynopsisInfo.ConnectionState);
            Assert.False(_proxy.SynopsisInfo.IsBackAppOn);
            Assert.Equal(1, changed);
        }

        [Fact]
        public void RadioButtonsSendTheToggleAndRecordTheUsersChoice()
        {
            // Turning off sets HasUserChangeRadio and disables the on/off button; turning on
            // clears HasUserChangeRadio. Only the first two sent commands, both RADIO_CLICK, are
            // checked.
            _proxy.SynopsisInfo.RadioOffCommand.Execute(null);
            Assert.True(_proxy.HasUserChangeRadio);
            Assert.False(_proxy.SynopsisInfo.canRadioOnOffBtn);

            _proxy.SynopsisInfo.RadioOnCommand.Execute(null);
            Assert.False(_proxy.HasUserChangeRadio);

            Assert.Equal(new[] { "RADIO_CLICK", "RADIO_CLICK" }, SentIds.Take(2));
        }
    }
}
