using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Wcct.NetworkManagement;
using Wcct.Tests.NetworkManagement;
using Xunit;

namespace Wcct.Tests.Awic
{
    /// <summary>
    /// Tests in the Ports collection run one at a time, since each helper role listens on a fixed
    /// loopback port.
    /// </summary>
    [Collection("Ports")]
    public class NetworkMgrProxyEndToEndTests
    {
        [Fact]
        public void The_network_page_proxy_gets_the_adapter_list()
        {
            var expected = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select(n => n.Name).ToArray();
            var oldContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new InlineSynchronizationContext());
            try
            {
                using (new AwicProcess(Path.Combine("AWiC", "AWiCMgr.exe")))
                {
                    var proxy = new NetworkMgrProxy();
                    try
                    {
                        var stale = new Adapter { Guid = "stale" };
                        proxy.NetworkList.Add(stale);
                        // The seeded entry matters only through its removal: it is gone once the
                        // proxy has rewritten the list, which must happen within 10 seconds.
                        Assert.True(SpinWait.SpinUntil(() => !proxy.NetworkList.Contains(stale), 10000));
                        Assert.Equal(expected, proxy.NetworkList.Select(a => a.Name));
                        Assert.All(proxy.NetworkList, a => Assert.Equal("On", a.RadioState));
                    }
                    finally
                    {
                        NetworkMgrProxyTests.Close(proxy);
                    }
                }
            }
            finally
            {
                // The previous context is restored even when an assertion fails, so later tests on
                // this thread do not run under the inline one.
                SynchronizationContext.SetSynchronizationContext(oldContext);
            }
        }
    }
}
