using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Wcct.NetworkManagement;
using Xunit;

namespace Wcct.Tests.NetworkManagement
{
    /// <summary>Records the commands sent; its availability is set by the test.</summary>
    internal sealed class FakeNetworkMgrProxy : INetworkMgrProxy
    {
        public readonly List<string> Sent = new List<string>();

        public FakeNetworkMgrProxy()
        {
            NetworkList = new ObservableCollection<Adapter>();
        }

        public bool IsAvailable { get; set; }

        public event EventHandler IsAvailbleChanged;

        public void RaiseIsAvailbleChanged(bool isAvailable)
        {
            IsAvailable = isAvailable;
            var handler = IsAvailbleChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void SendCommand(string requestType, string data) { Sent.Add(requestType); }

        public void SendCommand<T>(string requestType, T data) { Sent.Add(requestType); }

        public void SendCommand(string requestType) { Sent.Add(requestType); }

        public ObservableCollection<Adapter> NetworkList { get; private set; }
    }

    public class NetworkMgrProxyExtensionsTests
    {
        [Fact]
        public void Each_helper_sends_its_own_command()
        {
            var proxy = new FakeNetworkMgrProxy();
            proxy.Refresh();
            proxy.SetRadioStatus(new Adapter.RadioStatus());
            proxy.SetPopups(Guid.NewGuid());
            proxy.GetStatusAsync();
            proxy.ExitAsync();
            Assert.Equal(new[] { "REFRESH", "SET_RADIO_STATUS", "SET_POPUPS", "GET_STATUS", "EXIT" }, proxy.Sent);
        }

        [Fact]
        public void A_null_proxy_throws()
        {
            INetworkMgrProxy proxy = null;
            Assert.Throws<ArgumentNullException>(() => proxy.Refresh());
            Assert.Throws<ArgumentNullException>(() => proxy.SetRadioStatus(null));
            Assert.Throws<ArgumentNullException>(() => proxy.SetPopups(Guid.Empty));
            Assert.Throws<ArgumentNullException>(() => proxy.GetStatusAsync());
            Assert.Throws<ArgumentNullException>(() => proxy.ExitAsync());
        }
    }
}
