/*
 * Checks how the Wi-Fi information view model uses the proxy, through a fake that records each
 * request by name in call order. Each test registers a fresh fake in ServiceKit and installs a
 * plain SynchronizationContext. Dispose restores the earlier context.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Pritebex.Toolkit;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Services;
using Wcct.WirelessConfiguration.Views;
using Xunit;

namespace Wcct.Tests.WirelessConfiguration
{
    /// <summary>
    /// Shares an xUnit collection with the proxy tests, so the two classes never run in parallel
    /// against the shared ServiceKit registrations.
    /// </summary>
    [Collection("Ports")]
    public class WCWiFiInformationViewModelTests : IDisposable
    {
        private sealed class FakeProxy : IWirelessConfigurationProxy
        {
            /// <summary>
            /// Request names in call order; the tests compare it as an exact sequence.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public bool IsAvailable { get; set; }
            public event EventHandler IsAvailbleChanged;
            public bool IsCardIn { get { return true; } }
            /// <summary>
            /// Subscriptions are discarded, so this fake never reports the card being removed.
            /// </summary>
            public event EventHandler IsCardPlugOutChanged { add { } remove { } }
            public TroubleshootAllData TroubleshootData { get; } = new TroubleshootAllData();
            public WiFiInformation WiFiInfor { get; set; }

            public void RaiseIsAvailbleChanged() { IsAvailbleChanged?.Invoke(this, EventArgs.Empty); }

            public void GetAdapterlist() { Calls.Add("GetAdapterlist"); }
            public void GetAdpaterProfiles() { Calls.Add("GetAdpaterProfiles"); }
            public void GetCurrentStatus() { Calls.Add("GetCurrentStatus"); }
            public void GetAdvancedStatus() { Calls.Add("GetAdvancedStatus"); }
            public void StartTroubleshooting(TroubleshootProfile profile) { Calls.Add("StartTroubleshooting"); }
            public void GetDcStatistics() { Calls.Add("GetDcStatistics"); }
            public void StopTest() { Calls.Add("StopTest"); }
            public void GetWifiInfo() { Calls.Add("GetWifiInfo"); }
            public void GetIsCcxAdapter() { Calls.Add("GetIsCcxAdapter"); }
        }

        private readonly FakeProxy _proxy = new FakeProxy();
        private readonly WCWiFiInformationViewModel _model;
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the context from
        /// before the test replaced it.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public WCWiFiInformationViewModelTests()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            ServiceKit.Register<IWirelessConfigurationProxy>(_proxy);
            _model = new WCWiFiInformationViewModel();
        }

        public void Dispose()
        {
            // Leaves the page before ServiceKit is closed; the original context is restored last.
            _model.OnNavigatedFrom(null);
            ServiceKit.Close();
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        [Fact]
        public void ShowingThePageAsksForTheStatusAndTheWifiInfo()
        {
            _proxy.IsAvailable = true;

            _model.OnNavigatedTo(null);

            // Checks exact order and count: the two status requests first, then Wi-Fi info, and no
            // other request.
            Assert.Equal(new[] { "GetCurrentStatus", "GetAdvancedStatus", "GetWifiInfo" }, _proxy.Calls);
        }

        [Fact]
        public void LosingTheHelperClearsTheWifiInfo()
        {
            _proxy.IsAvailable = true;
            _model.OnNavigatedTo(null);
            // WiFiInfor starts null in the fake, so this line depends on the view model having
            // assigned it during navigation.
            _proxy.WiFiInfor.Location = "US";
            // Only calls caused by the availability change should remain.
            _proxy.Calls.Clear();

            _proxy.IsAvailable = false;
            _proxy.RaiseIsAvailbleChanged();

            // Cleared here means an empty string, not null.
            Assert.Equal(string.Empty, _model.WiFiInforData.Location);
            Assert.Empty(_proxy.Calls);
        }
    }
}
