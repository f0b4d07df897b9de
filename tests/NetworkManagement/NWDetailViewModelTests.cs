using System;
using System.Collections.Generic;
using System.Threading;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Navigability;
using Wcct.NetworkManagement;
using Wcct.NetworkManagement.Views;
using Xunit;

namespace Wcct.Tests.NetworkManagement
{
    /// <summary>Registers a service in ServiceKit, which is shared, so these run alone.</summary>
    [Collection("Ports")]
    public class NWDetailViewModelTests : IDisposable
    {
        private readonly SynchronizationContext _oldContext = SynchronizationContext.Current;
        private readonly FakeNetworkMgrProxy _proxy = new FakeNetworkMgrProxy();

        public NWDetailViewModelTests()
        {
            SynchronizationContext.SetSynchronizationContext(new InlineSynchronizationContext());
            ServiceKit.Register<INetworkMgrProxy>(_proxy);
        }

        public void Dispose()
        {
            ServiceKit.Close();
            SynchronizationContext.SetSynchronizationContext(_oldContext);
        }

        [Fact]
        public void The_constructor_refreshes_only_when_the_proxy_is_available()
        {
            new NWDetailViewModel();
            Assert.Empty(_proxy.Sent);

            _proxy.IsAvailable = true;
            new NWDetailViewModel();
            Assert.Equal(new[] { "REFRESH" }, _proxy.Sent);
        }

        [Fact]
        public void While_navigated_to_it_follows_the_proxy()
        {
            var model = new NWDetailViewModel();
            var changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            var context = new NavigationContext(new Uri("toolkit://Detail/View/NWDetailView"));
            model.OnNavigatedTo(context);

            _proxy.RaiseIsAvailbleChanged(true);
            Assert.Equal(new[] { "REFRESH" }, _proxy.Sent);
            Assert.Equal(new[] { "IsAvailble" }, changed);

            _proxy.NetworkList.Add(new Adapter { Guid = "a" });
            _proxy.RaiseIsAvailbleChanged(false);
            Assert.Empty(model.NetworkList);
            Assert.Equal(2, changed.Count);

            model.OnNavigatedFrom(context);
            _proxy.RaiseIsAvailbleChanged(true);
            Assert.Single(_proxy.Sent);
            Assert.Equal(2, changed.Count);
        }
    }
}
