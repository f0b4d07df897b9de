using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Pritebex.Toolkit;
using Wcct.Infrastructure;
using Wcct.Tests.WirelessConfiguration;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;
using Xunit;

namespace Wcct.Tests.Awic
{
    /// <summary>
    /// The wireless module's proxies against the helper stand-in, built on a thread standing in for
    /// the UI thread, as the program builds them.
    /// </summary>
    [Collection("Ports")]
    public class WirelessConfigurationEndToEndTests : IDisposable
    {
        // The proxies keep their channels for the program's life; a test closes them, or Mono waits
        // at exit for the channels' threads.
        private sealed class ClosableSynopsisProxy : SynopsisProxy
        {
            /// <summary>
            /// Disposing the inherited Ipc channel closes the connection to the helper; each test
            /// calls this in finally.
            /// </summary>
            public void Close() { ((IDisposable)Ipc).Dispose(); }
        }

        private sealed class ClosableWirelessConfigurationProxy : WirelessConfigurationProxy
        {
            public void Close() { ((IDisposable)Ipc).Dispose(); }
        }

        private readonly WorkerSynchronizationContext _ui = new WorkerSynchronizationContext();
        // This machine's adapter as the helpers report it: up, wireless if there is one.
        private readonly NetworkInterface _adapter;
        /// <summary>
        /// Null when no interface is up or the chosen one has no IPv4 address; the tests then
        /// expect a disconnected state and a null IP address.
        /// </summary>
        private readonly string _ipv4;

        public WirelessConfigurationEndToEndTests()
        {
            // Registered before any proxy is built; Dispose undoes it with ServiceKit.Close.
            ServiceKit.Register<IAppClosable>(new FakeAppClosable());
            var up = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up).ToArray();
            _adapter = up.FirstOrDefault(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) ?? up.FirstOrDefault();
            _ipv4 = _adapter == null ? null : _adapter.GetIPProperties().UnicastAddresses
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Select(a => a.Address.ToString()).FirstOrDefault();
        }

        public void Dispose()
        {
            _ui.Dispose();
            ServiceKit.Close();
        }

        private void OnUi(Action action)
        {
            // Run takes a function, so the action is wrapped to return a dummy 0.
            _ui.Run(() => { action(); return 0; });
        }

        [Fact]
        public void Synopsis_gets_radio_connection_and_disable_status_and_toggles_the_radio_and_the_disable_flag()
        {
            // The expected state rests only on whether the adapter has an IPv4 address: Connected
            // with one, Disconnected without.
            var connected = _ipv4 != null ? ConnectionState.Connected : ConnectionState.Disconnected;
            using (new AwicProcess(Path.Combine("AWiC", "AWiC.exe")))
            {
                var proxy = _ui.Run(() => new ClosableSynopsisProxy());
                try
                {
                    var info = proxy.SynopsisInfo;
                    Assert.True(SpinWait.SpinUntil(() => proxy.HasRadioChanged && proxy.HasGetWifiInfo && proxy.CanRaiseDisableWlan, 10000));
                    Assert.True(info.IsRadioOn);
                    Assert.False(info.IsDisableWlan);
                    Assert.Equal(connected, info.ConnectionState);
                    // The adapter name the proxy reports is compared with the interface
                    // description, not its name.
                    Assert.Equal(_adapter == null ? null : _adapter.Description, info.AdapterName);
                    Assert.Equal(_ipv4, info.IPAddress);

                    // RadioAction toggles: the first call turns the radio off, which must also
                    // clear the IP address.
                    OnUi(proxy.RadioAction);
                    Assert.True(SpinWait.SpinUntil(() => !info.IsRadioOn && info.ConnectionState == ConnectionState.RadioOff, 10000));
                    Assert.Null(info.IPAddress);

                    OnUi(proxy.RadioAction);
                    // The second toggle must bring back the state seen at the start.
                    Assert.True(SpinWait.SpinUntil(() => info.IsRadioOn && info.ConnectionState == connected, 10000));

                    OnUi(() => proxy.DisableWifi(true));
                    // Each disable change is awaited until CanRaiseDisableWlan is true again as
                    // well as the flag, before the next request is sent.
                    Assert.True(SpinWait.SpinUntil(() => proxy.CanRaiseDisableWlan && info.IsDisableWlan, 10000));

                    OnUi(() => proxy.DisableWifi(false));
                    Assert.True(SpinWait.SpinUntil(() => proxy.CanRaiseDisableWlan && !info.IsDisableWlan, 10000));
                }
                finally
                {
                    proxy.Close();
                }
            }
        }

        [Fact]
        public void The_diagnostics_proxy_fills_the_current_status_and_wifi_information()
        {
            using (new AwicProcess(Path.Combine("ihvs", "AWiCDiag.exe")))
            {
                // WiFiInfor is set at construction because the test reads Chipset from it once the
                // replies are in.
                var proxy = _ui.Run(() => new ClosableWirelessConfigurationProxy { WiFiInfor = new WiFiInformation() });
                try
                {
                    var data = proxy.TroubleshootData;
                    Assert.True(SpinWait.SpinUntil(() => proxy.IsAvailable, 10000));
                    var initialStatus = data.CurrentStatusData;
                    // The replies come in the order asked, so the status reply comes last.
                    OnUi(() =>
                    {
                        proxy.GetWifiInfo();
                        proxy.GetCurrentStatus();
                    });
                    // CurrentStatusData differing from the value captured before the requests
                    // shows that the status reply, and so the Wi-Fi reply before it, has been
                    // applied.
                    Assert.True(SpinWait.SpinUntil(() => data.CurrentStatusData != initialStatus, 10000));

                    Assert.Equal(_ipv4, data.CurrentStatusData.IpAddress);
                    Assert.Equal(_adapter == null ? null : _adapter.Description, proxy.WiFiInfor.Chipset);
                }
                finally
                {
                    proxy.Close();
                }
            }
        }
    }
}
